/*
 * Particle spawn settings; count defaults to 10 and acceleration to Physics.gravity as read when
 * the instance is constructed.
 */
using UnityEngine;

[System.Serializable]
public class ZEmitter {
	public GameObject[] objs;
	public int count;
	public FloatRange life;
	public FloatRange emissionAngle;
	public FloatRange emissionSpeed;
	public Vector3 acceleration;
	public FloatRange torque;
	public VectorRange[] scales;
	public ColorRange[] colors;
	public bool align;
	
	public ZEmitter() {
		count = 10;
		acceleration = Physics.gravity;
	}
}

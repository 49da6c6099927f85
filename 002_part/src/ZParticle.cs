/*
 * State of one particle: object, mesh, lifetime and start time, motion starting at zero, torque,
 * scales and colours.
 */
using UnityEngine;

[System.Serializable]
public class ZParticle {
	public GameObject obj;
	public Mesh mesh;
	public float life;
	public float startTime;
	public Vector3 velocity;
	public Vector3 acceleration;
	public float torque;
	public Vector3[] scales;
	public Color[] colors;
	public bool align;
	
	public ZParticle() {
		velocity = Vector3.zero;
		acceleration = Vector3.zero;
	}
}

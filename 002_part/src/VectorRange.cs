/*
 * A min/max Vector3 pair, both defaulting to zero.
 */
using UnityEngine;

[System.Serializable]
public class VectorRange {
	public Vector3 vectorMin;
	public Vector3 vectorMax;
	
	public VectorRange() {
		vectorMin = Vector3.zero;
		vectorMax = Vector3.zero;
	}
}

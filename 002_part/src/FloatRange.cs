/*
 * A min/max float pair, defaulting to 0 and 1.
 */
using UnityEngine;

[System.Serializable]
public class FloatRange {
	public float fmin;
	public float fmax;
	
	public FloatRange() {
		fmax = 1.0f;
	}
}

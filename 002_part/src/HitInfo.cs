/*
 * Carries one hit: its source, damage, an impulse vector and a priority flag. Every constructor
 * sets damage; impulse otherwise stays zero and priority false.
 */
using UnityEngine;

[System.Serializable]
public class HitInfo {
	public GameObject hitter;
	public float damage = 1.0f;
	public Vector3 impulsion = Vector3.zero;
	public bool priorityAttack;
	
	public HitInfo(GameObject obj, float d) {
		hitter = obj;
		damage = d;
	}
	
	public HitInfo(GameObject obj, float d, Vector3 v) {
		hitter = obj;
		damage = d;
		impulsion = v;
	}
	
	public HitInfo(GameObject obj, float d, Vector3 v, bool p) {
		hitter = obj;
		damage = d;
		impulsion = v;
		priorityAttack = p;
	}
}

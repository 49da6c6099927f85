/*
 * Static physics helpers that limit velocity, give a signed angle between vectors, and make one
 * object ignore every collider under other objects.
 */
using System;
using UnityEngine;

[Serializable]
public class Util :  MonoBehaviour
{
	public static void  clampVelocity (Rigidbody rigidbody, float maxVelocity)
	{
		// Keeps the direction and rescales the speed; e.g. velocity (6,8,0) with max 5 becomes
		// (3,4,0).
		if (rigidbody.velocity.magnitude > maxVelocity)
			rigidbody.velocity = maxVelocity * rigidbody.velocity.normalized;
	}

	public static void  safeVelocity (Rigidbody rigidbody)
	{
		Vector3 velocity = rigidbody.velocity;
		// Clamps x and y to ±20 each; z is left unchanged.
		velocity.x = Mathf.Clamp(velocity.x,-20,20);
		velocity.y = Mathf.Clamp(velocity.y,-20,20);
		rigidbody.velocity = velocity;
	}

	public static float  Angle2D (Vector3 p1, Vector3 p2)
	{
		// The result is negated when the cross product points along +z; e.g. p1 right and p2 up
		// give -z, so the result is +90.
		return Mathf.Acos(Vector3.Dot(p2.normalized,p1.normalized))*Mathf.Rad2Deg*(( Vector3.Dot(Vector3.Cross(p2.normalized,p1.normalized),Vector3.forward) >= 0)?-1:1);
	}

	public static void  IgnoreAllColliders (GameObject obj, GameObject objB)
	{
		if (objB.collider)
		{
			// Both objects are activated for IgnoreCollision, then restored to their saved states.
			var status = obj.gameObject.activeSelf;
			var status_b = objB.gameObject.activeSelf;
			
			obj.SetActive(true);
			objB.SetActive(true);
			
			obj.collider.gameObject.SetActive(true);
			objB.collider.gameObject.SetActive(true);
		
			Physics.IgnoreCollision(obj.collider,objB.collider,true);
			
			obj.SetActive(status);
			objB.SetActive(status_b);
		}
		
		foreach (Transform transform in objB.transform)
		{
			IgnoreAllColliders(obj,transform.gameObject);
		}
	}

	public static void  IgnoreCollidersWithTag (GameObject obj, string tag_name)
	{
		var arr = GameObject.FindGameObjectsWithTag(tag_name);
		
		foreach(var tagged in arr)
		{
			IgnoreAllColliders(obj,tagged);
		}
	}

	public virtual void  Main ()
	{
	}

}

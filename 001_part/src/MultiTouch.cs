/*
 * Handles up to ten touches by index each frame, raycasting from the main camera when a touch
 * begins. A hit stores the touched transform in picked. A miss clears picked and stores a ground
 * point in target, with this object's position in origine. Ending or cancelled touches clear their
 * picked entry.
 */
using System;
using UnityEngine;

[Serializable]
public class MultiTouch :  MonoBehaviour
{
	public Transform[] picked = new Transform[10];

	public Vector3[] lag_picked = new Vector3[10];

	private Vector3 moveDirection = Vector3.zero;

	private Vector3[] target = new Vector3[10];

	private Vector3[] origine = new Vector3[10];

	private Vector2[] first_touch = new Vector2[10];

	private float[] first_touch_time = new float[10];

	public float test;

	public virtual void  Update ()
	{
		var hit = new RaycastHit();
		var pos = new Vector3();
		
		for(var i = 0; i < Input.touchCount; i++)
		{
			var touch = Input.GetTouch(i);
			var ray = Camera.main.ScreenPointToRay(touch.position);
			
			if(touch.phase == TouchPhase.Began)
			{
				// Deactivated so the raycast skips this object's own colliders, then reactivated
				// below.
				gameObject.SetActive(false);
				var did_hit = Physics.Raycast(ray,out hit,5000); //Ray from the camera, with an established direction via the camera, with 5000 length down range, hit::RaycastHit
				// With no hit the distance is 0, so this object's position is used; otherwise the
				// point is one unit back along the ray from the hit.
				var ground_pos = hit.distance <= 1 ? transform.position : hit.point - ray.direction;
				float elapsed_time = Time.time - first_touch_time[i];
				float distance = Vector2.Distance(touch.position,first_touch[i]);
				bool is_dash = elapsed_time > 0.04f && elapsed_time < 0.5f && distance < 50;
		
				if(did_hit && touch.phase == TouchPhase.Began)
				{
					picked[i] = hit.transform;
				}
				else
				{
					picked[i] = null;
					pos = ground_pos;
					ray.origin = pos;
					ray.direction = -Vector3.up;
					
					// Probes 2 units straight down; on a hit, the target sits 2 units above that
					// surface.
					if(Physics.Raycast(ray,out hit,2))
						pos = hit.point + Vector3.up * 2;
		
					target[i] = pos;
					origine[i] = transform.position;
				}
				
				gameObject.SetActive(true);
				first_touch[i] = touch.position;
				first_touch_time[i] = Time.time;
			}
			else if(touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
			{
				Vector2 delta = touch.position - first_touch[i];
		
				if(picked[i] != null)
				{
				}
			}
			else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				if(picked[i] != null)
					picked[i] = null;
			}
		}
	}

	public virtual void  Main ()
	{
	}

}

/*
 * Moves a platform and its follower transforms in one of two modes chosen in Awake. When
 * directionX is zero and notABox is set, the rigidbody is kinematic and FixedUpdate lerps the
 * local position between two end points, one leg per period. Followers shift by the same step, and
 * the player and main camera are parented to the platform while they touch it. Otherwise
 * FixedUpdate sets a sinusoidal velocity from refTime and copies it to each follower's rigidbody.
 * OnEnable puts the platform and followers back at their Awake positions once the frame ends.
 */
using UnityEngine;
using System.Collections;

public class MovingPlatform : MonoBehaviour
{
	public Transform[] followers;
	private Vector3 posInit;
	private Vector3[] followersPosInit;
	public float period = 1;
	private float refTime;
	public Vector3 directionX = new Vector3(6,0,0);
	public Vector3 directionY = new Vector3(0,6,0);
	private Transform mCachedTransform;
	
	public bool notABox = true;
	
	private Vector3 amplitudeOfMove;
	private Vector3 extremPosition1;
	private Vector3 extremPosition2;
	private Vector3 targetPosition;
	private Vector3 fromPosition;
	private float currentTime = 0;
	
	private bool platformTypeMovevertical = false;
	
	private Transform defaultParent;
	
	private void Awake()
	{
		mCachedTransform = transform;	
		posInit = mCachedTransform.localPosition;
		followersPosInit = new Vector3[followers.Length];

		for (int i = 0; i < followers.Length; i++) {
			followersPosInit[i] = followers[i].position;
		}
		
		// The lerp mode applies only when there is no horizontal direction; boxes always use the
		// velocity mode.
		platformTypeMovevertical = directionX == Vector3.zero && notABox;
		if (platformTypeMovevertical) {
			rigidbody.isKinematic = true;
			// Here directionX is zero, so the ends are posInit plus or minus directionY; with the
			// default (0,6,0) the first leg rises 6 units and later legs span 12 in the same
			// period.
			extremPosition1 = posInit + directionX + directionY;
			extremPosition2 = posInit - directionX - directionY;
			targetPosition = extremPosition1;
			fromPosition = mCachedTransform.localPosition;
			
			transform.rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
		} else if (notABox) {
			transform.rigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;		
		} else {
			transform.rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;		
		}
		
	}
	
	private IEnumerator ResetPosition()
	{
		yield return new WaitForEndOfFrame();

		refTime = Time.time;		
		transform.localPosition = posInit;
		
		for (int i = 0; i < followers.Length; i++) {
			followers[i].position = followersPosInit[i];
		}
	}
	
	void OnEnable()
	{
		StartCoroutine(ResetPosition());
	}
	
	void OnDisable() 
	{
	}
	
	private Vector3 MultiplyVector3(Vector3 v1, Vector3 v2)
	{
		return new Vector3(v1.x * v2.x, v1.y * v2.y, v1.z * v2.z); 
	}
	
	private Vector3 DivideVector3(Vector3 v1, Vector3 v2)
	{
		return new Vector3(v1.x / v2.x, v1.y / v2.y, v1.z / v2.z); 
	}
	
	void OnCollisionEnter(Collision collision) 
	{
		if(platformTypeMovevertical == false)
			return;
		
		if((collision.transform.rigidbody)&&(collision.transform.tag=="Player"))
		{
			// Parenting makes the player and camera ride with the platform; OnCollisionExit hands
			// both back to the GameManager transform.
			defaultParent = GameObject.Find("GameManager").transform;
			collision.transform.parent = transform;
			Camera.main.gameObject.transform.parent = transform;
		}
	}
	
	void OnCollisionExit(Collision collision) 
	{
		if(platformTypeMovevertical == false)
			return;
		
		if((collision.transform.rigidbody)&&(collision.transform.tag=="Player"))
		{
			collision.transform.parent = defaultParent;
			Camera.main.gameObject.transform.parent = defaultParent;
		}
	}
	
	private void FixedUpdate()
	{
		if(platformTypeMovevertical)
		{
			currentTime += Time.deltaTime;
			
			Vector3 offsetPosition = mCachedTransform.localPosition;
			mCachedTransform.localPosition = Vector3.Lerp(fromPosition, targetPosition, currentTime / period);
		
			for (int i = 0; i < followers.Length; i++) {
				followers[i].localPosition = followers[i].localPosition + (mCachedTransform.localPosition - offsetPosition);
			}
		
			if(currentTime >= period)
			{
				mCachedTransform.localPosition = targetPosition;
			
				targetPosition = targetPosition == extremPosition1 ? extremPosition2 : extremPosition1;
			
				fromPosition = mCachedTransform.localPosition;
				currentTime=0;
			}
		}
		else
		{
			float theta = Time.time - refTime;
			
			// This is the derivative of an offset directionY·sin(ωθ) + directionX·(cos(ωθ) − 1)
			// with ω = π/period, so one full swing takes 2·period. With the default directionX and
			// Y frozen, only x moves, from the start to 12 units left and back.
			rigidbody.velocity = (directionY) * Mathf.Cos(theta * Mathf.PI / period)*Mathf.PI / period
							- (directionX) * Mathf.Sin(theta * Mathf.PI / period)*Mathf.PI / period;
			
			for (int i = 0; i < followers.Length; i++) {
				followers[i].rigidbody.velocity = rigidbody.velocity;
			}
		}
	}
}

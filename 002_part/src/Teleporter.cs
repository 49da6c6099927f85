/*
 * Teleports the player to TeleportPoint after it walks into this trigger. OnTriggerEnter raises
 * checkForTeleportation and starts a coroutine that checks each frame whether the
 * NinjaController's target position is within 5 units of this object. OnTriggerExit clears the
 * flag, which ends that coroutine. When the check passes, Teleport plays effects and moves the
 * ninja and the main camera, either at once or behind a two-second zoom out and back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class Teleporter : MonoBehaviour
{
	public Transform FX_Teleport;
	public AudioClip SFX_Teleport;
	public Transform TeleportPoint;
	public bool CameraCut = true;
	private bool checkForTeleportation;
	private float oldTimeScale;

	public virtual void Awake() 
	{
		// Seeded so the first trigger callback compares against the time scale in effect at load.
		oldTimeScale = Time.timeScale;
	}

	// Kept each frame, so only the trigger events of the frame the time scale changes are dropped.
	public virtual void Update() 
	{
		oldTimeScale = Time.timeScale;
	}

	public virtual void OnTriggerEnter( Collider other ) 
	{
		// A change in Time.timeScale since the last frame makes this call return early, so only
		// the events of the frame of a change are dropped.
		float previousTimeScale = oldTimeScale;
		oldTimeScale = Time.timeScale;
		if ( Time.timeScale != previousTimeScale )
			return;

		if (other.gameObject.tag == "Player") 
		{
			checkForTeleportation = true;
			StartCoroutine_Auto( DoCheckForTeleportation( other ) );
		}
	}

	public virtual void OnTriggerExit( Collider other ) 
	{
		float previousTimeScale = oldTimeScale;
		oldTimeScale = Time.timeScale;
		if ( Time.timeScale != previousTimeScale )
			return;
		
		if (other.gameObject.tag == "Player") 
		{
			// The polling coroutine reads this flag each frame and stops once it is false.
			checkForTeleportation = false;
		}
	}

	public virtual IEnumerator DoCheckForTeleportation( Collider other ) 
	{
		NinjaController nc = null;
		nc = (NinjaController)other.gameObject.GetComponent("NinjaController");

		while ( checkForTeleportation ) 
		{
			// Within 5 units counts as arriving: a distance of 4.9 starts Teleport, while 5.0
			// keeps polling.
			if( ( nc.GetTargetPosition() - transform.position ).magnitude < 5 ) 
			{
				StartCoroutine_Auto( Teleport( other ) );
				checkForTeleportation = false;
				break;
			}
			yield return null;
		}
	}

	public virtual IEnumerator Teleport( Collider other ) 
	{
		if( other.gameObject.tag == "Player" ) {
			NinjaController nc = null;
			nc = (NinjaController)other.gameObject.GetComponent("NinjaController");

			if (FX_Teleport)
				Instantiate( FX_Teleport, transform.position + new Vector3(0,-0.5f,-0.5f), Quaternion.identity );
			if (SFX_Teleport)
				SoundManager.Instance().PlayOneShot( SFX_Teleport, 1 );

			if ( CameraCut ) 
			{
				CameraController cameraController = (CameraController)Camera.main.GetComponent(typeof(CameraController));
				nc.SetNewPosition( TeleportPoint.position );
				// Only x and y follow the point, and z keeps the camera's depth.
				Camera.main.transform.position = new Vector3(TeleportPoint.position.x, TeleportPoint.position.y, Camera.main.transform.position.z);
			}
			else 
			{
				CameraController cameraController = (CameraController)Camera.main.GetComponent(typeof(CameraController));
				float currentOrtographicSize = cameraController.GetTargetOrtograhicSize();
				// Zooms out to orthographic size 10 and keeps the previous target, which is
				// restored after the second two-second wait.
				cameraController.SetTargetOrtograhicSize( 10 );
				yield return new WaitForSeconds( 2 );
				nc.SetNewPosition( TeleportPoint.position );
				Camera.main.transform.position = new Vector3(TeleportPoint.position.x, Camera.main.transform.position.y, Camera.main.transform.position.z);
				Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, TeleportPoint.position.y, Camera.main.transform.position.z);
				yield return new WaitForSeconds( 2 );
				cameraController.SetTargetOrtograhicSize( currentOrtographicSize );
			}
		}
	}

	public virtual void Main() {}
}

/*
 * Launches a Player that enters the trigger: it spawns the effect and plays the sound, then adds
 * Impulsion to the player's velocity on each of ImpulseDuration fixed steps. Update records the
 * time scale every frame, so an entry in a frame where the time scale changed is ignored.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class JumpPad : MonoBehaviour
{
	public Transform FX_Jump;
	public AudioClip SFX_Jump;
	public Vector3 Impulsion = new Vector3(0, 10, 0);
	public int ImpulseDuration = 20;
	private float oldTimeScale;
	
	public virtual void Awake()
	{
	    oldTimeScale = Time.timeScale;
	}

	public virtual void Update()
	{
	    oldTimeScale = Time.timeScale;
	}

	public virtual IEnumerator OnTriggerEnter (Collider other)
	{
	    // Ignores entries in the frame where Time.timeScale has changed since the last frame, such
	    // as after a pause or resume.
	    float previousTimeScale = oldTimeScale;
	    oldTimeScale = Time.timeScale;
	    if (Time.timeScale != previousTimeScale) yield break;
	
	    if (other.gameObject.tag == "Player")
	    {
	        if (FX_Jump) Instantiate(FX_Jump, transform.position + new Vector3(0, -0.5f, -0.5f), Quaternion.identity);
	        if (SFX_Jump) SoundManager.Instance().PlayOneShot(SFX_Jump, 1.0f);
	        for (int i = 0; i < ImpulseDuration; i++)
	        {
	            // With the defaults, 20 additions of (0,10,0) add 200 units/s upward in total.
	            other.gameObject.rigidbody.velocity += Impulsion;
	            yield return new WaitForFixedUpdate();
	        }
	    }
	}
}

/*
 * Pushes the player's rigidbody while a caller keeps calling Propulse, burning a fuel timer and
 * playing flame, smoke and sound effects through StartFlame. Each Propulse call sets
 * propulsionFlame to 0.2 s, and StartFlame keeps looping while that counter stays positive. About
 * 0.2 s after the calls stop, the effects are reset. When the fuel runs out, the object spawns its
 * destruction effects and is destroyed. Start must run first to cache the emitters and sound
 * source.
 */
using System;
using System.Collections;
using UnityEngine;

public class Propeller : MonoBehaviour
{
	public Transform[] FX_Destroyed;
	public AudioClip SFX_Destroyed;
	public Vector3 Modifier = Vector3.one;
	public float FuelTime = 5;
	GameObject ninja;
	float propulsionFlame;
	Vector3 baseScale = Vector3.one;
	ParticleEmitter FlameEmitter;
	ParticleEmitter SmokeEmitter;
	AudioSource SFX;

	public new void  Start ()
	{
		ninja = GameObject.FindWithTag ("Player");
		baseScale = transform.localScale;
		Transform flame = transform.Find ("Flame");
		if (flame != null) {
			FlameEmitter = flame.GetComponent ("ParticleEmitter") as ParticleEmitter;
			FlameEmitter.emit = false;
		}
		Transform smoke = transform.Find ("Smoke");
		if (smoke != null) {
			SmokeEmitter = smoke.GetComponent ("ParticleEmitter") as ParticleEmitter;
			SmokeEmitter.emit = false;
		}
		Transform sfx = transform.Find ("SFX");
		if (sfx != null) {
			SFX = sfx.GetComponent ("AudioSource") as AudioSource;
			// Scales the volume by the stored setting over 3, so a setting of 3 keeps the volume
			// and 0 mutes it.
			if (SFX != null) SFX.volume = SFX.volume * PreviewLabs.PlayerPrefs.GetInt ("_soundsVolume") / 3f;
		}
	}

	public IEnumerator Propulse (Vector3 v)
	{
		// Modifier is scaled per axis by v and z is left unchanged; for example, Modifier (2,3,1)
		// and v (1,-1,0) give (2,-3,1).
		var targetVelocity = Modifier;
		targetVelocity.x *= v.x;
		targetVelocity.y *= v.y;
		ninja = GameObject.FindWithTag ("Player");
		// Subtracting gravity adds an upward offset, and the lerp moves the velocity 10% toward
		// the target on each call.
		ninja.rigidbody.velocity = Vector3.Lerp (ninja.rigidbody.velocity, targetVelocity - Physics.gravity * Time.deltaTime * 10, 0.1f);
		FuelTime -= Time.deltaTime;
		// Only the call that burns the last fuel starts the burnout.
		if(FuelTime<0 && FuelTime+Time.deltaTime>=0){
			foreach(var o in FX_Destroyed){
				Transform t= Instantiate(o, transform.position+new Vector3(0,0,0), Quaternion.identity) as Transform;
			}
			if(SFX_Destroyed) SoundManager.Instance().PlayOneShot(SFX_Destroyed, 2);
			// The object is destroyed after this delay.
			yield return new WaitForSeconds (0.2f);
			Destroy(gameObject);
		}
		// Only starts a new flame when none is running; otherwise the call just extends the
		// current one.
		if(propulsionFlame<=0){
			propulsionFlame=.2f;
			StartCoroutine(StartFlame());
		}else
			propulsionFlame=.2f;
	}

	public IEnumerator StartFlame ()
	{
		if (SFX)SFX.Play();
		while (propulsionFlame > 0) {
				propulsionFlame -= Time.deltaTime;
			transform.localScale = new Vector3 (baseScale.x * UnityEngine.Random.Range (1, 1.5f), baseScale.y * UnityEngine.Random.Range (1, 1.5f), baseScale.z);
			// Forces the z scale to 1 whatever baseScale.z was.
			transform.localScale =new Vector3 (transform.localScale.x, transform.localScale.y, 1);
			if (FlameEmitter) FlameEmitter.emit = true;
			// Smoke and the lower pitch mark the last 2 seconds of fuel.
			if (SmokeEmitter) SmokeEmitter.emit = FuelTime < 2;
			if (FuelTime < 2 && SFX) SFX.pitch = .5f;
			yield return null;
		}
		propulsionFlame = 0;
		transform.localScale = baseScale;
		if (FlameEmitter) FlameEmitter.emit = false;
		if (SmokeEmitter) SmokeEmitter.emit = false;
		if (SFX) SFX.Stop ();
	}
}

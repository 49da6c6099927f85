/*
 * Drives an archer enemy as a set of state methods (idle, walk, shoot, receive, teleport,
 * disappear, dead) that the StateMachineAndMesh base calls with ENTER, UPDATE and EXIT events.
 * ReceiveHit and Bumped only stamp the current frame; the idle, walk, shoot and receive states
 * read those stamps on their next update and switch state. Every update is bracketed by
 * PreStateUpdate, which copies the rigidbody velocity into the velocity field, and
 * PostStateUpdate, which writes it back, so states change motion only through that field.
 * Accumulated damage can make the archer teleport to a Tower, split into two smaller copies,
 * disappear or die.
 */
using System;

#pragma warning disable 109, 114, 219, 429, 168, 162
[System.Serializable]
public class ArcherController : StateMachineAndMesh
{
	public float z = 0f;

	public int ReceiveMax = 20;

	public bool Disappearing = true;

	private int ReceiveCount;

	public UnityEngine.Transform[] Targets;

	public float TargetSize = 3f;

	public float Accuracy;

	public float actSmallJump = 2f;

	public float actShoot = 10f;

	public float actWalking = 1f;

	public float WalkSpeed;

	public float SmallJumpSpeed = 5f;

	public UnityEngine.Transform FX_HitEnemy;

	public UnityEngine.Transform[] FX_Die;

	public UnityEngine.Transform[] FX_Disappear;

	public UnityEngine.AudioClip[] SFX_Hit;

	public UnityEngine.AudioClip SFX_Dead;

	public UnityEngine.AudioClip SFX_Disappear;

	public UnityEngine.AudioClip SFX_Shoot;

	public UnityEngine.Transform Arrow;

	public int split = 1;

	public UnityEngine.Transform[] FX_Split;

	public UnityEngine.AudioClip SFX_Split;

	public float GrowingFactor = 1f;

	public float GrowLimitMax = 4f;

	public float GrowLimitMin = 1f;

	public UnityEngine.Transform[] SpawnEscapePoints;

	/// <summary>
	/// Window in frames: a hit or bump stamped fewer than this many frames ago counts as fresh.
	/// </summary>
	private int MinimalFrameCount = 6;

	private int FrameReceiveHit = -5;

	private int FrameBumped = -5;

	private object swordStrikeForce;

	private UnityEngine.Vector3 BaseScale;

	private bool repostionZ = true;

	private UnityEngine.Vector3 velocity = UnityEngine.Vector3.zero;

	private UnityEngine.Vector3 position = UnityEngine.Vector3.zero;

	private float floor;

	private UnityEngine.Vector3 initScale = UnityEngine.Vector3.one;

	private UnityEngine.Vector3 targetScale = UnityEngine.Vector3.one;

	private UnityEngine.Transform bow;

	private UnityEngine.Transform pelvis;

	private UnityEngine.Transform torso;

	private bool isShooting;

	private HitInfo ReceiveHitInfo;

	private UnityEngine.ConfigurableJoint configurableJoint;

	private UnityEngine.CapsuleCollider capsuleCollider;

	public override int GetReceiveMax()
	{
		return ReceiveMax;
	}

	public override int GetReceiveCount()
	{
		return ReceiveCount;
	}

	/// <summary>
	/// With the default ReceiveMax of 20 this gives 2000.
	/// </summary>
	public override int GetScoreValue()
	{
		return ReceiveMax * 100;
	}

	public virtual void AnimationIdle()
	{
		animation.Stop();
		animation.CrossFade("Idle", 2f);
	}

	public virtual void AnimationWalk()
	{
		animation.Stop();
		animation.CrossFade("Aiming", 0.1f);
	}

	public virtual void AnimationReceiveSmall()
	{
		animation.Stop();
		animation["ReceiveSmall"].wrapMode = UnityEngine.WrapMode.ClampForever;
		animation.CrossFade("ReceiveSmall", 0.1f);
	}

	public virtual void AnimationReceiveBig()
	{
		animation.Stop();
		animation["ReceiveBig"].wrapMode = UnityEngine.WrapMode.ClampForever;
		animation.CrossFade("ReceiveBig", 0.1f);
	}

	public virtual void AnimationShoot()
	{
		animation.Stop();
		animation["Shoot"].wrapMode = UnityEngine.WrapMode.ClampForever;
		animation.CrossFade("Shoot", 0.1f);
	}

	/// <summary>
	/// Coroutine: the Disappear clip starts now, and one second later each FX_Disappear prefab
	/// spawns just below and in front of the archer, plus the optional sound.
	/// </summary>
	public virtual System.Collections.IEnumerator AnimationDisappear()
	{
		animation.Stop();
		animation["Disappear"].wrapMode = UnityEngine.WrapMode.ClampForever;
		animation.CrossFade("Disappear", 0.1f);
		yield return new UnityEngine.WaitForSeconds(1f);
		foreach (UnityEngine.Transform fx in FX_Disappear)
		{
			UnityEngine.Object.Instantiate(fx, transform.position + new UnityEngine.Vector3(0f, -0.5f, -0.5f), UnityEngine.Quaternion.identity);
		}
		if (SFX_Disappear)
		{
			SoundManager.Instance().PlayOneShot(SFX_Disappear, 2f);
		}
	}

	/// <summary>
	/// The arrow is released once, on the first update at or after 0.75 seconds; isShooting keeps
	/// later updates from firing again, and the state returns to idle at 2.66 seconds unless a
	/// fresh hit interrupts it first.
	/// </summary>
	public virtual void StateShoot(int evt)
	{
		float dist = (ninja.transform.position - transform.position).magnitude;
		if (evt == ENTER)
		{
			AnimationShoot();
			SoundManager.Instance().MusicLevel(0.05f, 0.1f);
			isShooting = false;
		}
		else if (evt == UPDATE)
		{
			UnityEngine.Vector3 position = bow.position;
			if (!isShooting && stateTime >= 0.75f)
			{
				isShooting = true;
				if (SFX_Shoot)
				{
					SoundManager.Instance().PlaySound(transform.position, SFX_Shoot, 1f);
				}
				UnityEngine.Transform arrow = (UnityEngine.Transform)UnityEngine.Object.Instantiate(Arrow, bow.transform.position, bow.transform.rotation);
				arrow.parent = transform.parent;
				// The arrow takes the archer's scale, then has x forced positive and z set to 1,
				// so facing is set below rather than inherited from a mirrored archer.
				arrow.localScale = transform.localScale;
				UnityEngine.Vector3 localScale = arrow.localScale;
				localScale.x = UnityEngine.Mathf.Abs(localScale.x);
				localScale.z = 1f;
				arrow.localScale = localScale;
				// With the ninja to the right, the bow's z rotation is mirrored; otherwise both
				// arrow sprites are flipped on x instead.
				if (ninja.transform.position.x > transform.position.x)
				{
					UnityEngine.Quaternion rotation = arrow.transform.rotation;
					UnityEngine.Vector3 eulerAngles = rotation.eulerAngles;
					eulerAngles.z = rotation.eulerAngles.z * -1f;
					rotation.eulerAngles = eulerAngles;
					arrow.transform.rotation = rotation;
				}
				else
				{
					UnityEngine.Vector3 arrowScale = arrow.Find("SpriteArrow").localScale;
					arrowScale.x *= -1f;
					arrow.Find("SpriteArrow").localScale = arrowScale;
					UnityEngine.Vector3 plantedScale = arrow.Find("SpriteArrowPlanted").localScale;
					plantedScale.x *= -1f;
					arrow.Find("SpriteArrowPlanted").localScale = plantedScale;
				}
				arrow.Find("SpriteArrowPlanted").renderer.gameObject.SetActive(false);
				// Speed is a fixed 20 along the torso-to-bow direction, so the current torso tilt
				// from LateUpdate sets the aim.
				arrow.rigidbody.velocity = (bow.transform.position - torso.transform.position).normalized * 20f;
			}
			else if (UnityEngine.Time.frameCount - FrameReceiveHit < MinimalFrameCount)
			{
				ChangeState(StateReceive);
			}
			else if (stateTime >= 2.66f)
			{
				ChangeState(StateIdle);
			}
		}
		else if (evt == EXIT)
		{
			isShooting = false;
		}
	}

	public virtual void StateJump(int evt)
	{
	}

	public virtual void StateFall(int evt)
	{
	}

	public virtual void StateDisappear(int evt)
	{
		if (evt == ENTER)
		{
			// The coroutine spawns its effects at one second and the object is destroyed at 1.2
			// seconds.
			StartCoroutine(AnimationDisappear());
			UnityEngine.Object.Destroy(gameObject, 1.2f);
		}
	}

	public virtual void StateTeleportStart(int evt)
	{
		if (evt == ENTER)
		{
			StartCoroutine(AnimationDisappear());
		}
		else if (evt == UPDATE)
		{
			// Waits one second, matching the disappear effects started on entry.
			if (!(stateTime > 1f))
			{
				return;
			}
			UnityEngine.Vector3 position = transform.position;
			UnityEngine.Component[] towers = transform.parent.gameObject.GetComponentsInChildren(typeof(Tower));
			// Picks a random Tower among the parent's children; CheckForEscape enters this state
			// only when at least one exists.
			UnityEngine.Component tower = towers[UnityEngine.Random.Range(0, towers.Length)];
			if (tower)
			{
				position = tower.transform.position;
			}
			// Subtracting a negative y offset places the archer two units above the chosen tower.
			transform.position = position - new UnityEngine.Vector3(0f, -2f, 0f);
			ChangeState(StateTeleportEnd);
		}
	}

	public virtual void StateTeleportEnd(int evt)
	{
		if (evt == ENTER)
		{
			int i = 0;
			UnityEngine.Transform[] fX_Disappear = FX_Disappear;
			for (int length = fX_Disappear.Length; i < length; i++)
			{
				UnityEngine.Object.Instantiate(fX_Disappear[i], transform.position + new UnityEngine.Vector3(0f, -0.5f, -0.5f), UnityEngine.Quaternion.identity);
			}
			if (SFX_Disappear)
			{
				SoundManager.Instance().PlayOneShot(SFX_Disappear, 2f);
			}
			// Damage is forgiven after the teleport.
			ReceiveCount = 0;
		}
		else if (evt == UPDATE)
		{
			if (stateTime > 1f)
			{
				ChangeState(StateIdle);
			}
		}
	}

	public virtual void StateWalk(int evt)
	{
		float dist = (ninja.transform.position - transform.position).magnitude;
		if (evt == ENTER)
		{
			AnimationWalk();
		}
		else if (evt == UPDATE)
		{
			// Hit checks come first, so a fresh hit overrides a bump, a shot or walking.
			if (UnityEngine.Time.frameCount - FrameReceiveHit < MinimalFrameCount)
			{
				ChangeState(StateReceive);
			}
			else if (UnityEngine.Time.frameCount - FrameBumped < MinimalFrameCount)
			{
				Reorient(ninja.transform.position);
				ChangeState(StateShoot);
			}
			else if (!(dist >= 8f) && RandomAction(actShoot))
			{
				Reorient(ninja.transform.position);
				ChangeState(StateShoot);
			}
			else if (!(dist >= 20f) && !(dist <= 1f))
			{
				// Between 1 and 20 units it eases velocity.x toward WalkSpeed in the ninja's
				// direction; for example WalkSpeed 3, velocity 0 and a lerp factor of 1 give 0.3
				// after one update.
				velocity.x = UnityEngine.Mathf.Lerp(velocity.x, (ninja.transform.position.x >= transform.position.x) ? WalkSpeed : (0f - WalkSpeed), 0.1f * GetLerpFactor());
				Reorient(ninja.transform.position);
			}
		}
	}

	/// <summary>
	/// True when any non-null entry of Targets lies closer than TargetSize to the ninja; with an
	/// empty array it returns false.
	/// </summary>
	public virtual bool OnTarget()
	{
		UnityEngine.Transform theTarget = null;
		UnityEngine.Vector3 targetPosition = UnityEngine.Vector3.zero;
		foreach (UnityEngine.Transform target in Targets)
		{
			if (target && !((ninja.transform.position - target.position).magnitude >= TargetSize))
			{
				theTarget = target;
				targetPosition = UnityEngine.Vector3.Lerp(theTarget.position, ninja.transform.position, Accuracy * GetLerpFactor());
			}
		}
		return theTarget != null;
	}

	public virtual void StateIdle(int evt)
	{
		float dist = (ninja.transform.position - transform.position).magnitude;
		if (evt == ENTER)
		{
			AnimationIdle();
		}
		else if (evt == UPDATE)
		{
			if (UnityEngine.Time.frameCount - FrameReceiveHit < MinimalFrameCount)
			{
				ChangeState(StateReceive);
			}
			else if (UnityEngine.Time.frameCount - FrameBumped < MinimalFrameCount)
			{
				Reorient(ninja.transform.position);
				ChangeState(StateShoot);
			}
			else if (RandomAction(actShoot))
			{
				if (OnTarget())
				{
					Reorient(ninja.transform.position);
					ChangeState(StateShoot);
				}
			}
			else if (RandomAction(actWalking))
			{
				ChangeState(StateWalk);
			}
		}
	}

	/// <summary>
	/// Multiplies the target size by GrowingFactor within GrowLimitMin to GrowLimitMax; from y 1
	/// with factor 1.2, hits give 1.2, 1.44 and so on up to 4. PostStateUpdate eases the real scale
	/// toward it.
	/// </summary>
	public virtual void Grow()
	{
		float scale = UnityEngine.Mathf.Clamp(targetScale.y * GrowingFactor, GrowLimitMin, GrowLimitMax);
		targetScale = new UnityEngine.Vector3(scale, scale, scale);
	}

	/// <summary>
	/// Called on every receive update below ReceiveMax, so any non-lethal hit teleports the archer
	/// away when a Tower is present.
	/// </summary>
	public virtual void CheckForEscape()
	{
		UnityEngine.Component[] towers = transform.parent.gameObject.GetComponentsInChildren(typeof(Tower));
		if (towers.Length > 0)
		{
			ChangeState(StateTeleportStart);
		}
	}

	public virtual void StateReceive(int evt)
	{
		if (evt == ENTER)
		{
			AnimationReceiveSmall();
			// The hit's impulsion is added to the velocity field, which PostStateUpdate writes
			// back to the rigidbody.
			velocity += ReceiveHitInfo.impulsion;
			FrameReceiveHit = 0;
			Grow();
		}
		else if (evt == UPDATE)
		{
			// The knock-back lasts half a second before the archer goes back to idle.
			if (stateTime > 0.5f)
			{
				ChangeState(StateIdle);
			}
			else if (ReceiveCount < ReceiveMax)
			{
				if (UnityEngine.Time.frameCount - FrameReceiveHit < MinimalFrameCount)
				{
					// A newer hit restarts the receive state, reapplying impulsion and growth.
					TriggerState(StateReceive);
				}
				CheckForEscape();
			}
			else if (split > 1)
			{
				split--;
				UnityEngine.Transform[] fX_Split = FX_Split;
				for (int i = 0; i < fX_Split.Length; i++)
				{
					UnityEngine.Object.Instantiate(fX_Split[i], transform.position + new UnityEngine.Vector3(0f, 0f, -2f), UnityEngine.Quaternion.identity);
				}
				if (SFX_Split)
				{
					SoundManager.Instance().PlaySound(transform.position, SFX_Split, 1f);
				}
				ReceiveCount = 0;
				WalkSpeed *= 2f;
				transform.localScale /= UnityEngine.Mathf.Sqrt(2f);
				UnityEngine.Vector3 localScale = transform.localScale;
				localScale.z = 1f;
				transform.localScale = localScale;
				targetScale = localScale;
				float oldX = transform.position.x;
				UnityEngine.Vector3 position = transform.position;
				// Shifts left by half the new width and places the clone one width to the right,
				// so the two halves straddle the old centre.
				position.x = transform.position.x - transform.localScale.x / 2f;
				transform.position = position;
				UnityEngine.Transform clone = (UnityEngine.Transform)UnityEngine.Object.Instantiate(transform, transform.position + new UnityEngine.Vector3(transform.localScale.x, 0f, 0f), UnityEngine.Quaternion.identity);
				clone.parent = transform.parent;
				// Each half is pushed 20 units away from the old x and 20 units up.
				velocity += new UnityEngine.Vector3(UnityEngine.Mathf.Sign(transform.position.x - oldX) * 20f, 20f, 0f);
				clone.rigidbody.velocity += new UnityEngine.Vector3(UnityEngine.Mathf.Sign(clone.position.x - oldX) * 20f, 20f, 0f);
			}
			else if (Disappearing)
			{
				ChangeState(StateDisappear);
			}
			else
			{
				ChangeState(StateDead);
			}
		}
	}

	public virtual void StateDead(int evt)
	{
		if (evt == ENTER)
		{
			// On death, x and y rotation and z position are frozen, and the joint is rebuilt so
			// the body can spin about z and move freely in x and y.
			transform.rigidbody.constraints = UnityEngine.RigidbodyConstraints.FreezePositionZ | UnityEngine.RigidbodyConstraints.FreezeRotationX | UnityEngine.RigidbodyConstraints.FreezeRotationY;
			UnityEngine.Object.Destroy(configurableJoint);
			configurableJoint = (UnityEngine.ConfigurableJoint)gameObject.AddComponent(typeof(UnityEngine.ConfigurableJoint));
			configurableJoint.angularXMotion = UnityEngine.ConfigurableJointMotion.Locked;
			configurableJoint.angularYMotion = UnityEngine.ConfigurableJointMotion.Locked;
			configurableJoint.angularZMotion = UnityEngine.ConfigurableJointMotion.Free;
			configurableJoint.zMotion = UnityEngine.ConfigurableJointMotion.Locked;
			configurableJoint.yMotion = UnityEngine.ConfigurableJointMotion.Free;
			configurableJoint.xMotion = UnityEngine.ConfigurableJointMotion.Free;
			velocity.z = 0f;
			// Knocked away from the ninja at five times their offset plus 20 upward.
			velocity += (transform.position - ninja.transform.position) * 5f;
			velocity.y += 20f;
			velocity.z = -1.2f;
			int j = 0;
			UnityEngine.Transform[] fX_Die = FX_Die;
			while (j < fX_Die.Length)
			{
				UnityEngine.Object.Instantiate(fX_Die[j], transform.position + new UnityEngine.Vector3(0f, 0f, -2f), UnityEngine.Quaternion.identity);
				j++;
			}
			SoundManager.Instance().PlaySound(transform.position, SFX_Dead, 1f);
			AnimationReceiveBig();
			repostionZ = false;
			// Becoming a trigger lets the body fall through other colliders.
			collider.isTrigger = true;
			ninja.SendMessage("KilledEnemy", gameObject);
		}
		else if (evt == UPDATE)
		{
			// A large z torque, signed by which side the ninja is on, tumbles the body.
			rigidbody.AddTorque(0f, 0f, rigidbody.mass * 1000f * ((ninja.transform.position.x - transform.position.x <= 0f) ? (-1f) : 1f));
			velocity.z = (transform.position.z >= -8f) ? (-4f) : 0f;
			// The body is removed once it is more than 20 units above or below the ninja.
			if (UnityEngine.Mathf.Abs(ninja.transform.position.y - transform.position.y) > 20f)
			{
				UnityEngine.Object.Destroy(gameObject);
			}
		}
	}

	/// <summary>
	/// Only records the hit and adds its damage; reaction happens on the next state update through
	/// the frame stamp.
	/// </summary>
	public virtual void ReceiveHit(HitInfo hit)
	{
		FrameReceiveHit = UnityEngine.Time.frameCount;
		ReceiveHitInfo = hit;
		ReceiveCount = (int)(ReceiveCount + ReceiveHitInfo.damage);
		// Reaching ReceiveMax forces the receive state even from shooting or walking. A
		// disappearing or dead archer is left alone.
		if (ReceiveCount >= ReceiveMax && !IsState(StateDisappear) && !IsState(StateDead))
		{
			TriggerState(StateReceive);
		}
	}

	/// <summary>
	/// Records the bump frame; idle or walk answers with a shot within MinimalFrameCount frames.
	/// </summary>
	public virtual void Bumped(UnityEngine.GameObject obj)
	{
		FrameBumped = UnityEngine.Time.frameCount;
	}

	/// <summary>
	/// Keeps the archer on the gameplay plane: position z is pinned to -1, collider centre z to 1
	/// and z velocity to 0.
	/// </summary>
	public virtual void ResetPositions()
	{
		UnityEngine.Vector3 position = transform.position;
		position.z = -1f;
		transform.position = position;
		UnityEngine.Vector3 center = capsuleCollider.center;
		center.z = 1f;
		capsuleCollider.center = center;
		velocity.z = 0f;
	}

	public virtual void PreStateUpdate()
	{
		velocity = rigidbody.velocity;
		ResetPositions();
	}

	/// <summary>
	/// Eases the scale toward targetScale while keeping the current sign of x, so growth never
	/// undoes facing; z is held at 1 and the loop stops within 0.01 of the target.
	/// </summary>
	public virtual void PostStateUpdate()
	{
		if (!(UnityEngine.Mathf.Abs(transform.localScale.x - targetScale.x) <= 0.01f))
		{
			targetScale.x = UnityEngine.Mathf.Sign(transform.localScale.x) * UnityEngine.Mathf.Abs(targetScale.x);
			transform.localScale = UnityEngine.Vector3.Lerp(transform.localScale, targetScale, 0.1f * GetLerpFactor());
			UnityEngine.Vector3 localScale = transform.localScale;
			localScale.z = 1f;
			transform.localScale = localScale;
		}
		ResetPositions();
		rigidbody.velocity = velocity;
	}

	/// <summary>
	/// Tilts the torso toward the ninja by the angle between the torso-to-ninja and torso-to-bow
	/// directions, negative when the ninja is below the torso, clamped to 40 degrees either way.
	/// </summary>
	public virtual void LateUpdate()
	{
		if (ninja && !IsState(StateDisappear))
		{
			UnityEngine.Vector3 position = ninja.transform.position + UnityEngine.Vector3.zero;
			float angle = UnityEngine.Vector3.Angle(position - torso.transform.position, bow.transform.position - torso.transform.position);
			if (!(position.y >= torso.transform.position.y))
			{
				angle = 0f - angle;
			}
			angle = UnityEngine.Mathf.Clamp(angle, -40f, 40f);
			UnityEngine.Vector3 eulerAngles = torso.transform.eulerAngles;
			eulerAngles.z = torso.transform.eulerAngles.z - angle;
			torso.transform.eulerAngles = eulerAngles;
		}
	}

	public virtual void Start()
	{
		floor = transform.position.y;
		initScale = transform.localScale;
		position = transform.position;
		bow = transform.Find("Base/Pelvis/Torso/ForeArmL/HandL/Bow");
		torso = transform.Find("Base/Pelvis/Torso");
		BaseScale = transform.localScale;
		targetScale = BaseScale;
		// Hooks are registered before the first state is triggered so every update gets the
		// velocity round trip.
		SetPreStateUpdate(PreStateUpdate);
		SetPostStateUpdate(PostStateUpdate);
		TriggerState(StateIdle);
		// Rotation stays frozen until StateDead replaces these constraints.
		transform.rigidbody.constraints = UnityEngine.RigidbodyConstraints.FreezeRotation;
		capsuleCollider = (UnityEngine.CapsuleCollider)gameObject.GetComponent("CapsuleCollider");
	}
}

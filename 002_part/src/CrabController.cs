/// <summary>
/// Runs a crab enemy as a state machine of idle, walk, attack, claw strike, hit reaction,
/// upside-down, flip-back and death states. PreStateUpdate copies the rigidbody velocity into the
/// velocity field, the current state changes it, and PostStateUpdate writes it back and pins the
/// crab to the z = 0 plane. ReceiveHit and Bumped only record frame numbers, and the states poll
/// them, so a hit or bump counts for MinimalFrameCount frames. The crab takes no damage until its
/// head has been struck up close upSideDownLimit times; then it flips, takes damage for a while,
/// and dies once ReceiveCount reaches ReceiveMax. Start must run first, because it finds the child
/// transforms and registers the update hooks.
/// </summary>
[System.Serializable]
public class CrabController : StateMachineAndMesh {

	/// <summary>
	/// Damage total that kills the crab; it also sets the score, so 20 gives 200.
	/// </summary>
	public int ReceiveMax = 20;
	/// <summary>
	/// Adds up damage only while the crab is vulnerable, truncated to int after each hit.
	/// </summary>
	private int ReceiveCount;

	/// <summary>
	/// Weights passed to RandomAction when Idle and Walk choose to jump, attack or start walking.
	/// </summary>
	public float actSmallJump = 2f;
	public float actAttack = 2;
	public float actWalking = 1;

	public float WalkSpeed = 7;
	public float SmallJumpSpeed = 5;
	public UnityEngine.Transform FX_HitEnemy;
	public UnityEngine.Transform[] FX_Die;
	public UnityEngine.AudioClip[] SFX_Hit;
	public UnityEngine.AudioClip SFX_Dead;

	/// <summary>
	/// Number of frames during which a recorded hit or bump still triggers a reaction.
	/// </summary>
	private int MinimalFrameCount = 6;

	/// <summary>
	/// Seconds spent upside down before flipping back, close head hits needed to flip, and height
	/// of the flip arc.
	/// </summary>
	public int upSideDownDT = 5;
	public int upSideDownLimit = 4;
	public int upSideDownDY = 8;
	private int upSideDownCounter;

	public float attackDamage = 1;
	public float attackImpulseModifier = 1;

	/// <summary>
	/// Time.frameCount at the last hit and the last bump, compared against the current frame by the
	/// states.
	/// </summary>
	int FrameReceiveHit = -5, FrameBumped = -5;

	object swordStrikeForce;
	UnityEngine.Vector3 BaseScale;
	
	bool repostionZ = true;
	
	UnityEngine.Vector3 velocity = UnityEngine.Vector3.zero, position = UnityEngine.Vector3.zero;

	float floor;

	UnityEngine.Vector3 initScale = UnityEngine.Vector3.one;
	UnityEngine.Transform clawR, clawL, legs, head;
	UnityEngine.Material bodyMaterial;
	/// <summary>
	/// While true, ReceiveHit records hits but adds no damage; only StateUpSideDown clears it.
	/// </summary>
	bool unvulnerable = true;
	HitInfo ReceiveHitInfo;
	/// <summary>
	/// Time of the last claw strike; a new strike needs crabAttackDt seconds to pass.
	/// </summary>
	float lastNinjaHitTime;
	float crabAttackDt = 1;

	UnityEngine.Vector3 flipInitPos;
	int flipDT = 1;
	float upSideDownHitAnimTime;
	float upSideDownHitAnimDuration = 0.2f;
	UnityEngine.Vector3 upSideDownHitAnimInitScale, upSideDownHitTargetScale;
	float upSideDownHitScaleFactor = 0.7f;
	float turtleFlipDt = 0.35f;

	public override int GetReceiveMax() {
		return ReceiveMax;
	}

	public override int GetReceiveCount() {
		return ReceiveCount;
	}

	public override int GetScoreValue() {
		return ReceiveMax * 10;
	}

	public override void AnimationIdle() {
		animation.Stop();
		animation.CrossFade("Idle", 2);
	}
	
	public override void AnimationWalk() {
		animation.Stop();
		animation["Walk"].speed = 1;
		animation.CrossFade("Walk", 0.1f);
	}
	
	public override void AnimationFastWalk() {
		animation.Stop();
		animation["Walk"].speed = 4;
		animation.CrossFade("Walk", 0.1f);
	}
	
	public override void AnimationReceiveSmall() {
		animation.Stop();
		animation["ReceiveSmall"].wrapMode = UnityEngine.WrapMode.PingPong;
		animation.CrossFade("ReceiveSmall", 0.1f);
	}
	
	public override void AnimationReceiveBig() {
		animation.Stop();
		animation["ReceiveBig"].wrapMode = UnityEngine.WrapMode.PingPong;
		animation.CrossFade("ReceiveBig", 0.1f);
	}

	public override void AnimationAttack() {
		animation.Stop();
		animation["Attack"].wrapMode = UnityEngine.WrapMode.Once;
		animation.CrossFade("Attack", 0.1f);
	}

	public override void AnimationFastAttack() {
		float time = 0.5f;
		// Sets the speed so the clip lasts 0.5 s whatever its length, e.g. a 1.5 s clip plays at
		// speed 3.
		animation["Attack"].speed = animation["Attack"].length/time;
		AnimationAttack();
	}

	public override void AnimationNormalAttack() {
		animation["Attack"].speed = 1;
		AnimationAttack();
	}

	/// <summary>
	/// Claw reach is 3/(2·scale.y)·|scale.x|, which is 1.5 for any uniform scale, e.g. scale 2
	/// gives 0.75·2. The current time is taken as stateStartTime plus stateTime. A claw strike
	/// takes priority over a pending hit.
	/// </summary>
	public override void VerifyState() {
		float clawRDist = (clawR.position - ninja.rigidbody.position).magnitude;
		float clawLDist = (clawL.position - ninja.rigidbody.position).magnitude;
		float footDist = (3f/(2*transform.localScale.y));
		float groundDist = footDist*UnityEngine.Mathf.Abs(transform.localScale.x);

		if((clawRDist < groundDist) || (clawLDist < groundDist)) {
			if((stateTime+stateStartTime-lastNinjaHitTime > crabAttackDt)) {
				ChangeState(StateFastAttack);
				return;
			}
		}
		
		if(UnityEngine.Time.frameCount - FrameReceiveHit < MinimalFrameCount) 	 
			ChangeState(StateReceive);

	}

	public override void StateFastAttack(int evt)  {
		switch(evt) {
		case ENTER:
			AnimationFastAttack();
			// The cooldown counts from the moment the strike begins.
			lastNinjaHitTime = stateStartTime;
			UnityEngine.Object.Instantiate( FX_HitEnemy, ninja.transform.position + new UnityEngine.Vector3(0,0,-2), UnityEngine.Quaternion.identity );
			SoundManager.Instance().PlaySound( transform.position, SFX_Hit[ UnityEngine.Random.Range(0, SFX_Hit.Length) ], 1 );
			// Pushes the ninja along the line from the crab's legs to the ninja, scaled by
			// attackImpulseModifier.
			ninja.SendMessage("ReceiveHit",new HitInfo(gameObject,attackDamage,attackImpulseModifier*(ninja.transform.position - legs.transform.position),true));
			// The lock is released in EXIT, so every way out of this state unlocks the camera.
			cameraController.SetCameraLock(true);
			break;
		case UPDATE:
			VerifyState();
			if(!animation.isPlaying)
				ChangeState(StateIdle);
			break;
		case EXIT:
			cameraController.SetCameraLock(false);
			break;
		}
	}

	public override void StateAttack(int evt)  {
		float dist = (ninja.transform.position - transform.position).magnitude;
		switch(evt) {
		case ENTER:
			Reorient(ninja.transform.position);
			AnimationNormalAttack();
			SoundManager.Instance().MusicLevel(0.05f,0.1f);
			break;
		case UPDATE:
			VerifyState();
			// Ends after a fixed 1.1 s, however long the clip is.
			if(stateTime >= 1.1f) {
				ChangeState(StateIdle);
			}
			break;
		case EXIT:
			break;
		}
	}

	public override void StateWalk(int evt)  {
		float dist = (ninja.transform.position - transform.position).magnitude;
		switch(evt) {
		case ENTER:
			AnimationWalk();
			break;
		case UPDATE:
			VerifyState();
			// A claw strike or a hit that VerifyState started (it answers every pending hit) ends
			// this update.
			if (!IsState(StateWalk)) break;
			if (UnityEngine.Time.frameCount - FrameReceiveHit < MinimalFrameCount) 
				ChangeState(StateReceive);
			if (UnityEngine.Time.frameCount - FrameBumped < MinimalFrameCount) 
				ChangeState(StateAttack);
			else if (RandomAction(actAttack))
				ChangeState(StateAttack);
			else if(dist < 20 && dist > 1){
				// Eases velocity.x toward ±WalkSpeed on the ninja's side, e.g. from 0 with a lerp
				// factor of 1 it becomes 0.7 after one update.
				velocity.x = UnityEngine.Mathf.Lerp(velocity.x, ninja.transform.position.x >= transform.position.x ? WalkSpeed : -WalkSpeed, 0.1f * GetLerpFactor());
				Reorient(ninja.transform.position);
				if(RandomAction(actSmallJump))
					velocity.y += SmallJumpSpeed;
			}
			break;
		case EXIT:
			break;
		}
	}
	
	public override void StateIdle(int evt)  {
		float dist = (ninja.transform.position - transform.position).magnitude;
		switch(evt) {
		case ENTER:
			AnimationIdle();
			break;
		case UPDATE:
			VerifyState();
			if (!IsState(StateIdle)) break;
			if (UnityEngine.Time.frameCount - FrameReceiveHit < MinimalFrameCount) 
				ChangeState(StateReceive);
			if (UnityEngine.Time.frameCount - FrameBumped < MinimalFrameCount) 
				ChangeState(StateAttack);
			else if (dist < 15 && RandomAction(actAttack))
				ChangeState(StateAttack);
			else if (RandomAction(actWalking))
				ChangeState(StateWalk);
			break;
		case EXIT:
			break;
		}
	}

	/// <summary>
	/// Every hit is recorded for the frame window. Damage counts only when vulnerable, e.g. 19 +
	/// 1.5 truncates to 20, which reaches a ReceiveMax of 20 and enters StateReceive at once.
	/// </summary>
	public override void ReceiveHit(HitInfo hit) {
		FrameReceiveHit = UnityEngine.Time.frameCount;
		ReceiveHitInfo = hit;
		if(!unvulnerable) {
			ReceiveCount = (int)(ReceiveCount + ReceiveHitInfo.damage);
			if(ReceiveCount >= ReceiveMax)
				TriggerState(StateReceive);
		}
	}

	public override void StateReceive( int evt ) {
		switch(evt) {
		case ENTER:
			// Added to velocity, which PostStateUpdate hands to the rigidbody.
			velocity += ReceiveHitInfo.impulsion;

			if(unvulnerable) {
				// While invulnerable, a hit counts toward flipping only if the ninja is within
				// 3·scale.y of the head.
				float minDist = 3*transform.localScale.y;
				if((ninja.transform.position-head.transform.position).magnitude < minDist) {
					AnimationReceiveSmall();
					upSideDownCounter++;
					// The tint brightens from 0.5 toward 1, e.g. with a limit of 4 it goes 0.625,
					// 0.75, 0.875, then 1 as the crab flips; 1f forces float division.
					float lerp = UnityEngine.Mathf.Lerp(0.5f, 1f, 1f*upSideDownCounter/upSideDownLimit);
					bodyMaterial.SetColor("_TintColor", new UnityEngine.Color(lerp,lerp,lerp,1));
					if(upSideDownCounter >= upSideDownLimit)
						ChangeState(StateUpSideDown);
				}
			}
			break;
		case UPDATE:
			// For the first 0.5 s a lethal count leads to death and a new hit restarts this state;
			// after that the crab returns to idle.
			if(stateTime <= 0.5f) {
				if(ReceiveCount >= ReceiveMax) {
					ChangeState(StateDead);
				}else if (UnityEngine.Time.frameCount - FrameReceiveHit < MinimalFrameCount) {
					TriggerState(StateReceive);
				}
			}else
				ChangeState( StateIdle );
			break;
		case EXIT:
			// Clears the hit so the next state does not react to it again.
			FrameReceiveHit = 0;
			break;
		}
	}

	public override void StateUpSideDown( int evt ) {
		switch(evt) {
		case ENTER:
			// The crab is vulnerable and free to rotate only while upside down.
			unvulnerable = false;
			AnimationFastWalk();
			flipInitPos = transform.position;
			rigidbody.freezeRotation = false;
			upSideDownHitAnimInitScale = transform.localScale;
			break;
		case UPDATE:
			// Over the first flipDT seconds z turns from 0 to 180 while the height follows
			// sin(πx), e.g. at x = 0.5 the angle is 90 and the crab is upSideDownDY above its
			// start.
			float x = stateTime/flipDT;
			float lerpSeno = UnityEngine.Mathf.Sin(UnityEngine.Mathf.PI*x); 
			if(x < 1) {
				float lerpAngle = UnityEngine.Mathf.LerpAngle(0,180,x);
				UnityEngine.Vector3 v3 = transform.localEulerAngles;
				v3.z = lerpAngle;
				transform.localEulerAngles = v3;
				float lerp = UnityEngine.Mathf.Lerp(flipInitPos.y, flipInitPos.y+upSideDownDY, lerpSeno);
				UnityEngine.Vector3 lerpV3 = transform.position;
				lerpV3.y = lerp;
				transform.position = lerpV3;
			}else{
				UnityEngine.Vector3 v3 = transform.localEulerAngles;
				v3.z = 180;
				transform.localEulerAngles = v3;
				//Pequeno scale do crab quando atacado
				if (UnityEngine.Time.frameCount - FrameReceiveHit < MinimalFrameCount) {
					//Guarda o tempo inicial da animacao
					upSideDownHitAnimTime = stateTime;
					//Calcula a direcao da escala
					upSideDownHitTargetScale = (ninja.transform.position-transform.position).normalized;
					//Passo para a primeira dimensao da escala
					upSideDownHitTargetScale.x = UnityEngine.Mathf.Abs(upSideDownHitTargetScale.x);
					upSideDownHitTargetScale.y = UnityEngine.Mathf.Abs(upSideDownHitTargetScale.y);
					// Only x and y of this target are ever applied; z is set to 1 so its computed
					// scale stays at 0.7.
					upSideDownHitTargetScale.z = 1;
					//Interpolo para impossibilitar a escala de 0
					upSideDownHitTargetScale = UnityEngine.Vector3.one-(1-upSideDownHitScaleFactor)*upSideDownHitTargetScale;
					//Faco a interpolacao com a escala inicial
					upSideDownHitTargetScale.Scale(upSideDownHitAnimInitScale);
				}
				if(stateTime <= upSideDownHitAnimTime + upSideDownHitAnimDuration) {
					// The sine rises from 0 to 1 and back over 0.2 s, so each hit squashes the
					// crab and restores it, fully squashed 0.1 s in.
					float lerpSize = UnityEngine.Mathf.Sin(UnityEngine.Mathf.PI*(stateTime - upSideDownHitAnimTime)/upSideDownHitAnimDuration);
					float lerpH = UnityEngine.Mathf.Lerp(upSideDownHitAnimInitScale.x,upSideDownHitTargetScale.x,lerpSize);
					UnityEngine.Vector3 lerpV3 = transform.localScale;
					lerpV3.x = lerpH;
					transform.localScale = lerpV3;
					float lerpV = UnityEngine.Mathf.Lerp(upSideDownHitAnimInitScale.y,upSideDownHitTargetScale.y,lerpSize);
					UnityEngine.Vector3 lerpV3Y = transform.localScale;
					lerpV3Y.y = lerpV;
					transform.localScale = lerpV3Y;
				}else{
					// Zeroing the start time keeps the squash from replaying, since by now
					// stateTime is past 1.
					upSideDownHitAnimTime = 0;
				}
			}
			// After upSideDownDT seconds the crab rights itself.
			if(stateTime > upSideDownDT)
				ChangeState(StateTurtleFlip);
			break;
		case EXIT:
			// Restores invulnerability, the hit counter, the original scale with z = 1, and the
			// base tint of 0.5.
			upSideDownHitAnimTime = 0;
			unvulnerable = true;
			upSideDownCounter = 0;
			transform.localScale = upSideDownHitAnimInitScale;
			UnityEngine.Vector3 v3Scale = transform.localScale;
			v3Scale.z = 1;
			transform.localScale = v3Scale;
			bodyMaterial.SetColor("_TintColor", new UnityEngine.Color(.5f,.5f,.5f,1));
			break;
		}
	}

	public override void StateTurtleFlip( int evt ) {
		switch(evt) {
		case ENTER:
			break;
		case UPDATE:
			if(UnityEngine.Mathf.Abs(transform.localEulerAngles.z) > 5) {
				// Turns z from 180 back to 0 over 0.35 s, e.g. 90 at 0.175 s, and ends once within
				// 5 degrees of 0.
				float f = UnityEngine.Mathf.Lerp(180,0,stateTime/turtleFlipDt);
				UnityEngine.Vector3 v3 = transform.localEulerAngles;
				v3.z = f;
				transform.localEulerAngles = v3;
			}else{
				ChangeState(StateIdle);
			}
			break;
		case EXIT:
			// Refreezes rotation and clears any leftover angle.
			rigidbody.freezeRotation = true;
			transform.localEulerAngles = UnityEngine.Vector3.zero;
			break;
		}
	}

	public override void StateDead( int evt ) {
		switch(evt) {
		case ENTER:
			// The body becomes a trigger and is thrown away from the ninja at 5× their offset plus
			// 20 upward. repostionZ is turned off so it can leave the z = 0 plane.
			rigidbody.freezeRotation = false;
			collider.isTrigger = true;
			velocity.z = 0;
			velocity += ( transform.position-ninja.transform.position )*5f;
			velocity.y += 20;
			velocity.z = -1.2f;
			foreach(UnityEngine.Transform t in FX_Die)
				UnityEngine.Object.Instantiate( t, transform.position + new UnityEngine.Vector3(0,0,-2), UnityEngine.Quaternion.identity );
			SoundManager.Instance().PlaySound(transform.position, SFX_Dead, 1);
			AnimationReceiveBig();
			repostionZ = false;

			ninja.SendMessage("KilledEnemy", gameObject);
			break;
		case UPDATE:
			// Spins away from the ninja's side, drifts back in z until past −8, and is destroyed
			// once more than 20 units above or below the ninja.
			rigidbody.AddTorque(0,0,rigidbody.mass*1000f*((ninja.transform.position-transform.position).x <= 0 ? -1f : 1f));
			velocity.z = transform.position.z >= -8 ? -4 : 0;
			if(UnityEngine.Mathf.Abs(ninja.transform.position.y - transform.position.y) > 20)
				UnityEngine.Object.Destroy(gameObject);
			break;
		case EXIT:
			break;
		}
	}
	public override void Bumped(UnityEngine.GameObject obj) {
		// Only records the frame; Idle and Walk answer it with an attack within the frame window.
		FrameBumped = UnityEngine.Time.frameCount;
	}
	public override void PreStateUpdate() {
		// States edit this copy, and PostStateUpdate writes it back.
		velocity = rigidbody.velocity;
	}

	public override void PostStateUpdate() {
		rigidbody.velocity = velocity;
		// The crab is held on the z = 0 plane, until it dies, and may rotate only around z, which
		// keeps it in the side-scrolling plane.
		if (repostionZ)
			transform.position = new UnityEngine.Vector3(transform.position.x, transform.position.y, 0);

		transform.localEulerAngles = new UnityEngine.Vector3(0,transform.localEulerAngles.y,transform.localEulerAngles.z);
		transform.localEulerAngles = new UnityEngine.Vector3(transform.localEulerAngles.x,0,transform.localEulerAngles.z);
	}

	/// <summary>
	/// Caches the start pose and finds the claws, legs, head and body material by child path;
	/// Transform.Find returns null for a missing path. It then registers the velocity hooks and
	/// enters idle.
	/// </summary>
	public override void Start() {
		floor = transform.position.y;
		initScale = transform.localScale;
		position = transform.position;
		
		clawR = transform.Find("Body/ArmR/ClawR");
		clawL = transform.Find("Body/ArmL/ClawL");
		legs = transform.Find("Body/PattesB");
		head = transform.Find("Body/Head");
		bodyMaterial = transform.Find("Body").renderer.material;
		
		BaseScale = transform.localScale;
		SetPreStateUpdate(this.PreStateUpdate);
		SetPostStateUpdate(this.PostStateUpdate);
		TriggerState(StateIdle);
	}
}

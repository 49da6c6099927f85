/*
 * Runs a player character as a state machine with a sprite. Each State* method handles ENTER,
 * UPDATE and EXIT events: it picks animations, sets rigidbody velocity and tunes the camera
 * controller's damping and lock. Goto, Going, Attack and Throw only store targets and raise flags,
 * and the active state acts on them at its next update. PostStateUpdate clears isGoto and isGoing
 * after every state update, so callers must keep sending them. Collision callbacks refresh ground
 * and wall timers, which PreStateUpdate turns into isGrounded and touchedWall, and they turn enemy
 * contacts into HitInfo messages. Abilities are stored as expiry times, and the coin, score,
 * energy and life counters drive HUD meshes that PostStateUpdate slides in and out.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class NinjaController : StateMachineAndSprite 
{
	// Abilities List
	public float[] Abilities = new float[20];
	
	// Public References to Gameobjects (Initialized on Editor).
	public Transform Shuriken;

	/// <summary>
	/// Effect prefabs cloned at runtime. FX_FeatherFall is cloned once in Start and kept as a
	/// child. FX_Invincible is reused by the pink glass, shrink and speed pickups and by the
	/// level-end sequence.
	/// </summary>
	public Transform FX_HitEnemy;
	public Transform FX_HitEnemySword;
	public Transform FX_HitEnemySuperAttack;
	public Transform FX_Invincible;
	public Transform FX_FeatherFall;
	public Transform FX_Shield;
	public Transform FX_Clouds;
	public Transform FX_Poison;
	public Transform FX_LevelEnd;
  
    // Public References to Sounds (Initialized on Editor).
	public AudioClip SFX_Jump;
	/// <summary>
	/// These arrays are indexed with Random.Range(0, Length), so each needs at least one clip.
	/// SFX_Run is used for footsteps, SFX_Land for landings and wall kicks, and SFX_Hit in ShowHit.
	/// </summary>
	public AudioClip[] SFX_Run;
	public AudioClip SFX_Slide;
	public AudioClip[] SFX_Land;
	public AudioClip SFX_Punch;
	public AudioClip SFX_Punch2;
	public AudioClip SFX_Uppercut;
	public AudioClip SFX_JumpKick;
	public AudioClip SFX_KickDown;
	public AudioClip SFX_ReverseKick;
	public AudioClip SFX_Sword;
	public AudioClip SFX_Invincible;
	public AudioClip[] SFX_Hit;
	public AudioClip SFX_StartLevel;
	
	// Public References to Hud Components (Initialized on Editor).
	public TextMesh HUD_Coin;
 	public TextMesh HUD_Score;
	/// <summary>
	/// ModifyEnergy sets this bar's x scale, x position and tint. PostStateUpdate slides its parent
	/// in and out, not the bar itself.
	/// </summary>
	public Transform HUD_Energy;
	public TextMesh HUD_Lifes;
	public Transform HUD_PauseMenu;
	/// <summary>
	/// When false, PostStateUpdate keeps every HUD element in its hidden offset position, whatever
	/// the timers say. ActivateHUD sets it.
	/// </summary>
	bool HUD_Activated = true;

	// Private gloabal vars
	
	Vector3 targetPosition = Vector3.zero;
	/// <summary>
	/// Horizontal steering goal. Going sets it, StateWalk and the in-air steering in StateJump read
	/// it, and isGoing only gates it for one update.
	/// </summary>
	Vector3 targetGoingPosition = Vector3.zero;
	/// <summary>
	/// Snapshot of targetPosition taken when a strike starts. StateStrike chases this fixed point
	/// instead of the moving target object.
	/// </summary>
	Vector3 targetStrikingPosition = Vector3.zero;
	/// <summary>
	/// Aim point stored by Throw and read once when StateThrow enters.
	/// </summary>
	Vector3 targetThrow = Vector3.zero;

	/// <summary>
	/// Enemy being struck right now. It is null outside strike states because both strike EXITs
	/// clear it. ReceiveHit, Eaten and OnCollisionEnter compare against it.
	/// </summary>
	GameObject targetStriking = null;
	
	/// <summary>
	/// Set by OnEnemyCollision on the first damaging contact and cleared when a strike enters.
	/// While it is set, the current strike deals no more damage and its chase stops.
	/// </summary>
	bool strikeContact = false;
	/// <summary>
	/// Raised by Attack and cleared when a strike enters. If it is still set when a strike
	/// finishes, StateStrike re-enters itself to chain the next blow.
	/// </summary>
	bool newStrike = false;
	GameObject newStrikeTarget = null;
	/// <summary>
	/// Blows in the current combo. Strike ENTER increments it, and it resets to 0 only when a combo
	/// ends without a chained strike. Its remainder picks punches and finishers.
	/// </summary>
	int strikeCount = 0;

	/// <summary>
	/// Time of the last accepted enemy contact. OnEnemyCollision ignores striking contacts that
	/// come within 0.1 s of it.
	/// </summary>
	float contactTime = 0.0f;

	/// <summary>
	/// Details of the last hit taken, stored by ReceiveHit or OnHurtCollision before
	/// StateReceiveHit enters, which reads them. attackingHitInfo stays null for hurt collisions.
	/// </summary>
	GameObject attackingEnemy = null;
	float attackingDamage = 0.0f;
	HitInfo attackingHitInfo = null;
	Vector3 attackingPoint = new Vector3();
	
	/// <summary>
	/// Seconds since the last floor contact. PostStateUpdate adds deltaTime, and a platform touched
	/// from below the feet resets it to 0. PreStateUpdate treats under 0.1 s as grounded.
	/// </summary>
	float noSupport = 0.0f;
	bool isStriking = false;
	bool isThrowing = false;
	bool isGrounded = false;

	bool isGoto = false;
	bool isGoing = false;
	bool isRunning = false;
	/// <summary>
	/// Time of the last Goto call. States react to a goto only while Time.time minus this is under
	/// 0.4 s. Starting at -20 keeps that window closed at startup.
	/// </summary>
	float isGotoTime = -20f;
	float isStrikingTime = 0.0f;
	float isGoingTime = 0.0f;

	Vector3 JumpStartPosition = Vector3.zero;
	int JumpCount = 0;
	/// <summary>
	/// Jumps allowed without jump abilities. StateJump takes the larger of this value and the
	/// ability-based count.
	/// </summary>
	int JumpCountMax = 1;

    bool touchedWall = false;
    /// <summary>
    /// Set to 0.5 on a side contact with a platform, then lowered by deltaTime in PostStateUpdate
    /// and clamped to 0 to 1. touchedWall stays true for 0.5 s after the last side contact.
    /// </summary>
    float wallSupport = 0.0f;
	Vector3 wallContactPoint = Vector3.zero;

	float WalkStepTimer = 0.0f;
	
	float JumpMultiplierTime = 0.0f;
	Vector3 JumpMultplierEnergy = Vector3.zero;

	Vector3 scaleBase = Vector3.one;
	/// <summary>
	/// Offset added to scaleBase as the scale target. Pickups and StateEaten set it, and
	/// PostStateUpdate eases the transform toward it.
	/// </summary>
	Vector3 scaleEnlarge = Vector3.zero;

	// counter stats
	int CoinCount = 0;
	/// <summary>
	/// Each *Time field records when a counter last changed. PostStateUpdate shows the matching HUD
	/// element for 4 s (coins, score) or 8 s (lives, energy) after that time.
	/// </summary>
	float PickedCoinTime = 0.0f;
	Vector3 initPositionHUD_Coin = Vector3.zero;

	int Score = 0;
	float ScoredTime = 0.0f;
	Vector3 initPositionHUD_Score = Vector3.zero;

	/// <summary>
	/// Kept within 0 to EnergyMax by ModifyEnergy. StateReceiveHit moves to StateDie when it is 0
	/// after a hit.
	/// </summary>
	float Energy = 5;
	float EnergyMax = 5;
	float EnergyChangedTime = 0.0f;
	Vector3 initPositionHUD_Energy = Vector3.zero;

	/// <summary>
	/// Lost lives are counted here. ChangeLifes asks for game over when it reaches exactly 0, and
	/// death states respawn only while it is above 0.
	/// </summary>
	int Lifes = 5;
	float ChangedLifesTime = 0.000f;
	Vector3 initPositionHUD_Lifes = Vector3.zero;

	Vector3 initPositionHUD_PauseMenu = Vector3.zero;

	Transform Backpack = null;
	/// <summary>
	/// The "Collider" child of the last equipped item. Equip parks it under WorldRoot at y 1000,
	/// and Unequip gives it back to the item being dropped.
	/// </summary>
	Transform BackpackCacheCollider = null;
	
	/// <summary>
	/// Item just dropped by Unequip. Equip ignores it until one second after IgnoreTime.
	/// </summary>
	GameObject IgnoreEquip = null;
	float IgnoreTime = 0.0f;
	
	Transform Trail = null;
	
	/// <summary>
	/// Feather-fall particles, cloned in Start. PreStateUpdate turns emission off every update, and
	/// StateJump turns it back on only while feather fall slows a descent.
	/// </summary>
	Transform FeatherFallEmitter = null;
	Transform LevelEndEmitter = null;

	// On Platform
	Transform OnPlatform = null;
	Vector3 OnPlatformPosition = Vector3.zero;

	/// <summary>
	/// Respawn position. Start sets it to the starting position, and SetSpawnPoint can replace it.
	/// </summary>
	Vector3 SpawnPoint;

	/// <summary>
	/// The walk and idle loops start through sprite.PlayAnimation. The Set*Frames methods only pass
	/// a frame list to sprite.SetFrames, which StateWalk and StateIdle use to change pose while
	/// moving.
	/// </summary>
	public override void AnimationWalk() { sprite.PlayAnimation(0.4f, _animationWalkData, (int) FrameAnim.Loop); }

	/// <summary>
	/// Each _animation*Data array lists sprite frame indices in play order. Repeating an index
	/// holds that frame for extra steps.
	/// </summary>
	int[] _animationWalkData = new int[] { 5, 4, 3, 2, 1, 0 };
	public override void SetWalkFrames() { sprite.SetFrames( _animationWalkData );}
	int[] _animationRunData = new int[] { 6, 7, 8, 9, 10, 11 };
	public override void SetRunFrames() { sprite.SetFrames( _animationRunData );}
	int[] _animationIdleData = new int[] { 12 };
	public override void SetIdleFrames() { sprite.SetFrames( _animationIdleData );}
	public override void AnimationIdle() { sprite.PlayAnimation(0.4f, _animationIdleData, (int) FrameAnim.Loop); }
	int[] _animationSmallSlideData = new int[] { 30 };
	public override void SetSmallSlideFrames() { sprite.SetFrames( _animationSmallSlideData );}
	int[] _animationBigSlideData = new int[] { 32, 33, 34, 35 };
	public override void SetBigSlideFrames() { sprite.SetFrames( _animationBigSlideData );}
	
	/// <summary>
	/// Takeoff frames come first, and the long run of frame 40 at the end holds the falling pose
	/// while the jump lasts.
	/// </summary>
	int[] _animationJumpData = new int[] { 36, 36, 41, 42, 43, 44, 41, 42, 43, 44, 40, 40, 40, 40, 40, 40, 40, 40, 40, 40, 40, 40 };
	public override void AnimationJump() { sprite.PlayAnimation(2.0f, _animationJumpData, (int) FrameAnim.Loop); }
	
	int[] _animationJumpFlyData = new int[] { 36, 36, 41, 42, 43, 44, 44, 44, 44, 44, 44, 44, 44, 44 };
	public override void AnimationJumpFly() { sprite.PlayAnimation(4.0f, _animationJumpFlyData, (int) FrameAnim.Loop); }

	int[] _animationFallData = new int[] { 40, 40, 40, 40, 40, 40, 40, 40, 40, 40, 40, 40 };
	public override void AnimationFall() { sprite.PlayAnimation(2.0f, _animationFallData, (int) FrameAnim.Loop); }

	int[] _animationLandData = new int[] { 13 };
	public override void AnimationLand() { sprite.PlayAnimation(1.0f, _animationLandData, (int) FrameAnim.Loop); }

	int[] _animationLandBouceData = new int[] { 13 };
	public override void AnimationLandBounce() { sprite.PlayAnimation(1.0f, _animationLandBouceData, (int) FrameAnim.Loop); }

   	/// <summary>
   	/// Every attack animation method also plays its sound at volume 1 at the player's position.
   	/// Calling one of them both starts the pose and makes the strike sound.
   	/// </summary>
   	int[] _animationPunchData = new int[] { 15, 16, 17, 17, 15 };
   	public override void AnimationPunch() { 
   		sprite.PlayAnimation(0.5f, _animationPunchData, (int) FrameAnim.Loop); 
   		SoundManager.Instance().PlaySound(transform.position, SFX_Punch, 1.0f); 
   	}
   	int[] _animationPunch2Data = new int[] { 18, 20, 20, 18 };
   	public override void AnimationPunch2() { 
   		sprite.PlayAnimation(0.5f, _animationPunch2Data, (int) FrameAnim.Loop); 
   		SoundManager.Instance().PlaySound(transform.position, SFX_Punch2, 1.0f); 
   	}
   	int[] _animationUppercutData = new int[] { 50, 50, 50, 51, 52, 52, 50 };
   	public override void AnimationUppercut() { 
   		sprite.PlayAnimation(0.5f, _animationUppercutData, (int) FrameAnim.Loop); 
   		SoundManager.Instance().PlaySound(transform.position, SFX_Uppercut, 1.0f); 
   	}
   	int[] _animationUppercutFlyData = new int[] { 50, 50, 50, 51, 52, 52, 52, 52, 52, 52, 52, 52, 52, 52, 52, 52, 52, 52, 52, 52, 52, 52, 52, 52 };
   	public override void AnimationUppercutFly() { 
   		sprite.PlayAnimation(4.0f, _animationUppercutFlyData, (int) FrameAnim.Loop); 
   		SoundManager.Instance().PlaySound(transform.position, SFX_Uppercut, 1.0f); 
   	}
	int[] _animationJumpKickData = new int[] { 37, 38, 39, 39, 38 };
	public override void AnimationJumpKick() { 
		sprite.PlayAnimation(0.5f, _animationJumpKickData, (int) FrameAnim.Loop); 
   		SoundManager.Instance().PlaySound(transform.position, SFX_JumpKick, 1.0f); 
	}
	int[] _animationKickDownData = new int[] { 26, 26, 27, 28, 28, 27 };
	public override void AnimationKickDown() { 
		sprite.PlayAnimation(0.5f, _animationKickDownData, (int) FrameAnim.Loop); 
   		SoundManager.Instance().PlaySound(transform.position, SFX_KickDown, 1.0f); 	
	}
	int[] _animationReverseKickData = new int[] { 21, 22, 23, 24, 24, 38 };
	public override void AnimationReverseKick() { 
		sprite.PlayAnimation(0.5f, _animationReverseKickData, (int) FrameAnim.Loop); 
   		SoundManager.Instance().PlaySound(transform.position, SFX_ReverseKick, 1.0f); 
   	}
	int[] _animationSwordData = new int[] { 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 63 };
	public override void AnimationSword() { 
		sprite.PlayAnimation(0.8f, _animationSwordData, (int) FrameAnim.Loop); 
   		SoundManager.Instance().PlaySound(transform.position, SFX_Sword, 1.0f); 
   	}
	int[] _animationWallKickData = new int[] { 28, 28, 27, 26, 40, 40 };
	/// <summary>
	/// The wall kick and the receive pose use FrameAnim.Stop, while every other animation here uses
	/// Loop.
	/// </summary>
	public override void AnimationWallKick() { sprite.PlayAnimation(0.3f, _animationWallKickData, (int) FrameAnim.Stop); }
	int[] _animationReceiveData = new int[] { 69 };
	
	public override void AnimationReceive(){ sprite.PlayAnimation(1.0f, _animationReceiveData, (int) FrameAnim.Stop); }
	int[] _animationThrowData = new int[] { 26 };
	public override void AnimationThrow() { 
		sprite.PlayAnimation(0.5f, _animationThrowData, (int) FrameAnim.Loop); 
   		SoundManager.Instance().PlaySound(transform.position, SFX_Punch, 1.0f); 
	}

	/// <summary>
	/// One melee blow. ENTER snapshots the target and picks a move from its direction. UPDATE
	/// chases the target for a short window, then chains, damps or leaves. EXIT clears strike data
	/// and restores the camera.
	/// </summary>
	public override void StateStrike( int evt ) {
   		switch( evt ) {
   			//////////
   			// Enter.
   			case ENTER: {
				// there is not target, go back or fall
				if (!newStrikeTarget) {
					// With no target no strike starts, so the player falls back to idle on the
					// ground or falls in the air.
					if (isGrounded) {
   						ChangeState( StateIdle );
   					} else {
   						ChangeState( StateFall );
   					}
					return;
				}

				// set state
		   		isStriking = true;
		   		targetStriking = newStrikeTarget;
		   		targetStrikingPosition = targetPosition;
		   	
	   			// relative position
	   			float angle = Mathf.Abs(Vector3.Angle(targetPosition - transform.position, -Vector3.up));
	   		
		   		// choose animation
		   		if (angle < 55)  	{ AnimationKickDown();} 
		   		else { 
		   			// angle is measured between the target offset and straight down. A target
		   			// below gives under 55 and a kick down. A level target gives 55 to 100 and
		   			// punches. A target up and ahead gives 100 to 150 and a jump kick. A target
		   			// overhead gives an uppercut.
		   			if (angle < 100)  	{ 
			   			// strikeCount has not been incremented yet, so the third, sixth and later
			   			// blows of a combo take this branch (values 2, 5, and so on). With Sword
			   			// active, StateSwordStrike takes over and counts the blow itself.
			   			if (strikeCount % 3 == 2 || IsFinishingBlow()) {
			   				if (IsActiveAbility(Ability.Sword)) {
			   					ChangeState(StateSwordStrike);
			   					return;
			   				} else {
			   					AnimationReverseKick();
			   				}
			   			} else {
			   				// On the ground, even counts punch and odd counts use the second
			   				// punch. In the air, side blows are reverse kicks.
			   				if (isGrounded) {
				   				if (strikeCount % 2 == 0) {
				   					AnimationPunch(); 
				   				} else { 
				   					AnimationPunch2(); 
				   				}
				   			} else {
			   					AnimationReverseKick();
				   			}
				   		}
			   		} 
		   			else { if (angle < 150) { AnimationJumpKick(); } 
		   			else { AnimationUppercut(); }}
		   		}

				// camera
	   			cameraController._cameraDampingY = 0.01f;
	   			cameraController._cameraDampingX = 0.01f;

				// compute force to apply for smooth sensation
				rigidbody.velocity = (targetStriking.transform.position - transform.position).normalized * -10;

				// if there is diffence of height, approximate to target
				if (targetStrikingPosition.y - transform.position.y > 1 && angle < 150) {
					// Velocity now points 10 units/s away from the target. If the target is more
					// than 1 above and not overhead, the y speed becomes sqrt(1 + |dy·3·g|). For
					// example, dy 2 with gravity -9.81 gives sqrt(59.86), about 7.7, upward.
					var velocityH = Mathf.Sqrt(1 + Mathf.Abs((targetStrikingPosition.y - transform.position.y) * 3 * Physics.gravity.y)) * (targetPosition.y <= transform.position.y ? -1 : 1);
					var velocity = rigidbody.velocity;
					velocity.y = velocityH;
					rigidbody.velocity = velocity;
				}

				// look to actual position
				// camera sets its script to look this position
				Reorient(targetStrikingPosition);
				cameraController.SetCameraLock(true);

				// init strike
				strikeContact = false;
				// A fresh strike allows one damaging contact again, and it consumes the pending
				// Attack request.
				newStrike = false;

				// count the strike
				strikeCount += 1;
   			}
			break;

   			//////////
   			// Update.
   			case UPDATE: {   				
   				// if lost its target, go back to idle or fall down
				if (!targetStriking) {
					// The target object was destroyed or cleared mid-strike, so the strike ends.
					if (isGrounded) {
   						ChangeState( StateIdle );
   					} else {
   						ChangeState( StateFall );
   					}
					return;
				}

  				SoundManager.Instance().MusicLevel(0.05f, 0.1f);

		   		// look to actual target position
		   		if (stateTime < 0.1f) {
		   			// During the first 0.1 s the player keeps turning toward the snapshot
		   			// position.
		   			Reorient(targetStrikingPosition);
   		   		}

				// while is striking, chase after its target
				if (stateTime > 0.1f && stateTime < 0.4f && !strikeContact) {
					if (targetStriking) {
		   				// Acceleration of 200 toward the snapshot point, from 0.1 s to 0.4 s,
		   				// until the first contact. The pull is skipped while the target's
		   				// rigidbody moves vertically faster than 8, for example when it has just
		   				// been knocked up.
		   				if (!targetStriking.rigidbody || (Mathf.Abs(targetStriking.rigidbody.velocity.y) < 8)) {
			   				rigidbody.AddForce((targetStrikingPosition - transform.position).normalized * 200, ForceMode.Acceleration);
			   			}
			   		}
					Util.clampVelocity(rigidbody, 30);
				}

		   		// camera look to the right o left
		   		if (Mathf.Abs(transform.position.x - cameraController.transform.position.x) > 2) {
		   			// Releases the camera lock once the player is more than 2 units from the
		   			// camera horizontally.
		   			cameraController.SetCameraLock(false);
		   		}

		   		// animation for strike complete or breaked atack
   				if (stateTime > 0.4f || strikeContact) {
   					// if there is a new strike then iterate
   					if (newStrike) {
						// Attack arrived during this blow, so TriggerState re-enters StateStrike
						// and ENTER takes the new target without resetting strikeCount.
						TriggerState(StateStrike);
					} else {
						// With no follow-up, speed is cut by 30% on each update. After 0.5 s the
						// combo count resets and the state is left.
						rigidbody.velocity = rigidbody.velocity * 0.7f;
   				
						// else go back to normal
						if (stateTime > 0.5f) {
							strikeCount = 0;
						
							if (isGrounded) {
   								ChangeState( StateIdle );
   							} else {
   								ChangeState( StateFall );
   							}
   						}
   					}
   				}
   			}
			break;

   			//////////
   			// Exit.
   			case EXIT: {
		   		// Clears strike data so ReceiveHit and OnCollisionEnter stop treating this enemy
		   		// as the strike target.
		   		isStriking = false;
		   		targetStriking = null;
		   		
		   		cameraController._cameraDampingY = 0.1f;
		   		cameraController._cameraDampingX = 0.1f;
		   		cameraController.SetCameraLock(false);
   			}
			break;
		}
	}
	
	/// <summary>
	/// A heavier strike entered from StateStrike when a finisher is due and Sword is active. It
	/// runs longer, chases the live target position and never chains.
	/// </summary>
	public override void StateSwordStrike( int evt ) {
   		switch( evt ) {
   			
   			//////////
   			// Enter.
   			case ENTER: {
				// there is not target, go back or fall
				if (!newStrikeTarget) {
					if (isGrounded) {
   						ChangeState( StateIdle );
   					} else {
   						ChangeState( StateFall );
   					}
					return;
				}

				// set state
		   		isStriking = true;
		   		targetStriking = newStrikeTarget;
		   		targetStrikingPosition = targetPosition;
		   		
			   	AnimationSword();

				// if there is diffence of height, approximate to target
				if (targetStriking.transform.position.y - transform.position.y > 1) {
					var velocityH = Mathf.Sqrt(1 + Mathf.Abs((targetStrikingPosition.y - transform.position.y) * 3 * Physics.gravity.y)) * (targetPosition.y <= transform.position.y ? -1 : 1);
					var velocity = rigidbody.velocity;
					velocity.y = velocityH;
					rigidbody.velocity = velocity;
				}

				// look to actual position
				// camera sets its script to look this position
				Reorient(targetStriking.transform.position);
				cameraController.SetCameraLock(true);

				// init strike
				strikeContact = false;
				newStrike = false;

				// count the strike
				strikeCount += 1;
   			}
			break;

   			//////////
   			// Update.
   			case UPDATE: {   				
				// if lost its target, go back to idle or fall down
				if (!targetStriking) {
					if (isGrounded) {
   						ChangeState( StateIdle );
   					} else {
   						ChangeState( StateFall );
   					}
					return;
				}

		   		// look to actual target position
		   		if (stateTime < 0.1f) {
		   			Reorient(targetStrikingPosition);
		   		}
		   		
  				SoundManager.Instance().MusicLevel(0.05f, 0.1f);
		   	
				// while is striking, chase after its target, adn jump twise umbral
		   		if (stateTime < 0.16f) {
		   			// Any contact registered in the first 0.16 s is cleared, so the chase from
		   			// 0.16 to 0.64 s can still land a hit.
		   			strikeContact = false;
		   		} else {
					if (stateTime > 0.16f && stateTime < 0.64f && !strikeContact) {
						if (targetStriking) {
			   				if (!targetStriking.rigidbody || (Mathf.Abs(targetStriking.rigidbody.velocity.y) < 8)) {
				   				// Acceleration of 250 toward where the target is now, not the
				   				// snapshot.
				   				rigidbody.AddForce((targetStriking.transform.position - transform.position).normalized * 250, ForceMode.Acceleration);
				   			}
				   		}
						Util.clampVelocity(rigidbody, 30);
					}
				}
				
				// After the chase window, or once a hit lands, speed is cut by 30% on each update
				// until the state ends at 0.8 s.
				if (stateTime > 0.64f || strikeContact) {
					rigidbody.velocity = rigidbody.velocity * 0.7f;
				}

		   		// animation for strike complete or breaked atack
   				if (stateTime > 0.8f) {
					strikeCount = 0;
				
					if (isGrounded) {
						ChangeState( StateIdle );
					} else {
						ChangeState( StateFall );
					}
   				}
   			}
			break;

   			//////////
   			// Exit.
   			case EXIT: {
		   		isStriking = false;
		   		targetStriking = null;
		   		
		   		cameraController.SetCameraLock(false);
   			}
			break;
		}
	}

	/// <summary>
	/// Throws a shuriken toward targetThrow. If the target is closer than 2 units, nothing is
	/// thrown and the state is left at once. The state otherwise lasts 0.5 s.
	/// </summary>
	public override void StateThrow( int evt ) {
   		switch( evt ) {
   			//////////
   			// Enter.
   			case ENTER: {
		   		isThrowing = true;

	   			// init position of shuriken
	   			var throwTarget = targetThrow;

	   			// compute trajectory
	   			var direction = (throwTarget - transform.position).normalized;
	   			// Depth is dropped from the direction so the throw stays in the play plane.
	   			direction.z = 0;
	   		
	   			if ((throwTarget - transform.position).magnitude > 2) {
		   			// instantiate shuriken
					Transform instancedTransform = (Transform) Instantiate(Shuriken, transform.position + 0.3f * direction, Quaternion.identity);	
					// Each shuriken is destroyed after 8 s, hit or miss.
					Destroy(instancedTransform.gameObject, 8);
					
					// put shuriken in background
					var instancedPosition = instancedTransform.transform.position;
					// The clone starts 0.3 units out along the aim, and its z is then fixed at
					// -0.2.
					instancedPosition.z = -0.2f;
					instancedTransform.transform.position = instancedPosition;
					
					// init shuriken trajectory and velocity
					instancedTransform.rigidbody.velocity = (throwTarget - transform.position).magnitude * 4 * direction;
					Util.clampVelocity(instancedTransform.rigidbody, 25);
		   			// Spins the shuriken about z, at +20 for targets to the left (or level) and
		   			// -20 for targets to the right.
		   			instancedTransform.rigidbody.AddTorque(0, 0, (throwTarget - transform.position).x <= 0 ? 20 : -20);

					// ignore colliders between shuriken and ninja
					Physics.IgnoreCollision(instancedTransform.collider, transform.collider);
					Physics.IgnoreCollision(transform.collider, instancedTransform.collider);

					// animate ninja
					AnimationThrow();
		
					// ninja and camera look to target
					Reorient(targetThrow);
					cameraController.SetCameraLock(true);
				} else {			
					if (isGrounded) {
						ChangeState( StateIdle );
					} else {
						ChangeState( StateFall );
					}
				}
   			}
			break;

   			//////////
   			// Update.
   			case UPDATE: {
		   		// The throw pose lasts 0.5 s, then the player returns to idle or falling.
		   		if (stateTime > 0.5f) {
					if (isGrounded) {
						ChangeState( StateIdle );
					} else {
						ChangeState( StateFall );
					}
				}
   			}
			break;

   			//////////
   			// Exit.
   			case EXIT: {
		   		isThrowing = false;
		   	
		   		cameraController.SetCameraLock(false);
   			}
			break;
		}
	}
	
	public override void StateJump( int evt ) {
		// The Speed ability doubles launch height, air steering and walk speed.
		float velMultiplier = !IsActiveAbility(Ability.Speed) ? 1 : 2;
		switch( evt ) {
   			//////////
   			// Enter.
   			case ENTER: {
		   		// keep jump data here
				JumpCount++;
   				// JumpCount was just incremented. Air jumps re-enter this state through
   				// TriggerState, so each jump adds 1 to it.
   				AnimationJump();
				JumpStartPosition = transform.position;

				// apply velocity of fly to target
				var velocityH = Mathf.Sqrt(Mathf.Abs((2 + targetPosition.y - transform.position.y) * 2 * velMultiplier * Physics.gravity.y)) * (targetPosition.y + 2 <= transform.position.y ? -1 : 1);
				// velocityH = sqrt(|(2 + dy)·2·m·g|), negative when the target is 2 or more below.
				// For example, dy 3 with m 1 and g -9.81 gives sqrt(98.1), about 9.9, upward. dy
				// -4 gives -6.3.
				var velocity = rigidbody.velocity;
				velocity.y = velocityH;
				rigidbody.velocity = velocity;
		   		// Horizontal launch is 1.2 · m · dx, plus half the current x speed when it already
		   		// points toward the target. For example, dx 5 with vx 4 gives 6 + 2 = 8. With vx
		   		// -4 it gives 6.
		   		var velocityX = velMultiplier * (targetPosition.x - transform.position.x) * 1.2f + (rigidbody.velocity.x * (targetPosition.x - transform.position.x) < 0 ? 0 : rigidbody.velocity.x * 0.5f);
		   		var v = rigidbody.velocity;
		   		v.x = velocityX;
		   		rigidbody.velocity = v;
		   		
		   		// rotate
		   		Reorient(targetPosition);
	   		
		   		// init camera
		   		cameraController.SetCameraLock(false);
				cameraController._cameraDampingY = 0.02f;
	   			cameraController._cameraDampingX = 0.05f;	   	
		   		// Volume grows with the square of launch speed: speed 10 gives 0.1.
		   		SoundManager.Instance().PlaySound(transform.position, SFX_Jump, rigidbody.velocity.magnitude*rigidbody.velocity.magnitude*0.001f); 	

		   		// init
		   		strikeContact = false;
   			}
			break;

   			//////////
   			// Update.
   			case UPDATE: {
		   		SoundManager.Instance().MusicLevel(0.1f, 0.02f);

	   			// In-air steering moves 10% toward 1.2·dx on each update, within ±10·m. With vx 0
	   			// and dx 10 the first step gives 1.2.
	   			if (isGoing) {
					var vx = Mathf.Clamp(Mathf.Lerp(rigidbody.velocity.x, (targetGoingPosition.x - transform.position.x) * 1.2f, 0.1f), -10 * velMultiplier, 10 * velMultiplier);
					var vxv = rigidbody.velocity;
					vxv.x = vx;
					rigidbody.velocity = vxv;

		   			// if ninja have featherfall, reduce fall velocity
		   			if (IsActiveAbility(Ability.FeatherFall)){
		   				// Feather fall keeps 70% of a downward speed on each update, but only
		   				// during the first 2 s and while the target is not below the player.
		   				// Particles show only in the first 1.4 s.
		   				if (rigidbody.velocity.y < 0 && stateTime < 2) {
							if(!(targetPosition.y - transform.position.y < 0)){
				   				var vy = rigidbody.velocity.y * 0.7f;
								var vvy = rigidbody.velocity;
								vvy.y = vy;
								rigidbody.velocity = vvy;
				   			
								if (stateTime < 1.4f) FeatherFallEmitter.particleEmitter.emit = true;
			   				}
		   				}
		   			}

		   			// propulse audiovisual
		   			BroadcastMessage("Propulse", targetGoingPosition - transform.position, SendMessageOptions.DontRequireReceiver);
		   	
		   			// when desired height, dampiang the camera shake.
		   			if (stateTime > 1.0f) {
			   			cameraController._cameraDampingY = Mathf.Lerp(cameraController._cameraDampingY, 0.1f, 0.1f);
			   		}
				}

		   		if (touchedWall) {
		   			// A wall touched more than 0.2 s into the jump gives a wall kick. JumpCount is
		   			// zeroed, so the full set of air jumps is available again.
		   			if (stateTime > 0.2f) {
			   			JumpCount = 0;
			   			wallSupport = 0;

		 				// sound audiovisual
						SoundManager.Instance().PlaySound(transform.position, SFX_Land[Random.Range(0, SFX_Land.Length)], 1);

			   			AnimationWallKick();
			   			
			   			// Bounce factor is 1.5, then 3.5 with WallBounce, then 5 with
			   			// WallBounceCannon, which wins. The y speed gains 4.5, 10.5 or 15, and the
			   			// x speed gains 3, 7 or 10 away from the wall contact.
			   			var multiplyBounce = !IsActiveAbility(Ability.WallBounceCannon) ? (!IsActiveAbility(Ability.WallBounce) ? 1.5f : 3.5f) : 5f;
						var vy = rigidbody.velocity.y + 3 * multiplyBounce;
						var vyv = rigidbody.velocity;
						vyv.y = vy;
						rigidbody.velocity = vyv;
						var vx = rigidbody.velocity.x + Mathf.Sign(transform.position.x - wallContactPoint.x) * 2 * multiplyBounce;
						var vxv = rigidbody.velocity;
						vxv.x = vx;
						rigidbody.velocity = vxv;

			   			cameraController._cameraDampingY = 0.1f;
			   			cameraController._cameraDampingX = 0.025f;
		   			}
		   		}

		   		// A pending throw or strike takes priority over every jump logic below.
		   		if (isThrowing) {
   					ChangeState( StateThrow );
		   		} else if (isStriking) {
		   			ChangeState( StateStrike );
		   		} else if (isGoto) {
			   		// Jump limit: 100 with InfiniteJump, else 3 with TripleJump, else 2 with
			   		// DoubleJump, else JumpCountMax. Any extra jump more than 0.3 s into the jump
			   		// spawns a cloud effect parented to the player.
			   		int maxJumpCount = Mathf.Max(JumpCountMax, IsActiveAbility(Ability.InfiniteJump) ? 100 : (IsActiveAbility(Ability.TripleJump) ? 3 : (IsActiveAbility(Ability.DoubleJump) ? 2 : JumpCountMax)));
			   		if (stateTime > 0.3f && JumpCount < maxJumpCount) { 
  						TriggerState( StateJump );
  						if ( maxJumpCount > JumpCountMax) {
							Transform instancedTransform = (Transform) Instantiate(FX_Clouds, transform.position + new Vector3(0, -0.5f, -0.5f), Quaternion.identity);	
							instancedTransform.parent = transform;
						}
			   		} else {
				   		// With no air jump left, a goto at least 2 below that is more vertical
				   		// than horizontal still re-enters the jump. JumpCount is lowered first so
				   		// the ENTER increment cancels out. For example, dx 1 and dy -3 qualify.
				   		if (targetPosition.y - transform.position.y <= -2) {		
							if (Mathf.Abs(targetPosition.y - transform.position.y) > Mathf.Abs(targetPosition.x - transform.position.x)){
  				   				JumpCount--;
  								TriggerState( StateJump );
  							}
				   		}
		 			}
		   		} else {
		   			// Without a goto, touching ground 0.2 s or more into the jump lands.
		   			if ( stateTime > 0.2f && isGrounded ) {  				
		   				ChangeState( StateLand );
		   			}
		   		}
				
				Util.clampVelocity(rigidbody, 30);

				// Below the takeoff height, vertical speed is kept within ±15, and camera y
				// damping grows by 0.1 per unit fallen, up to 1.
				if (transform.position.y < JumpStartPosition.y) {
					var vy = Mathf.Clamp(rigidbody.velocity.y, -15f, 15f);
					var newVelocity = rigidbody.velocity;
					newVelocity.y = vy;
					rigidbody.velocity = newVelocity;
					cameraController._cameraDampingY = Mathf.Min(1, (JumpStartPosition.y - transform.position.y) * 0.1f);
				}
   			}
			break;

   			//////////
   			// Exit.
   			case EXIT: {
		   		// Re-entering through TriggerState keeps JumpCount and camera damping. They reset
		   		// only when IsChangingForDifferentState reports true.
		   		if (IsChangingForDifferentState()) {
					JumpCount = 0;
		   		
					cameraController._cameraDampingY = 0.1f;
					cameraController._cameraDampingX = 0.1f;
				}
   			}
			break;
   		}
	}
   	
	public override void StateFall( int evt ) {
   		switch( evt ) {
   			//////////
   			// Enter.
   			case ENTER: {
   		 		// init camera
		   		cameraController._cameraDampingY = 0.3f;
		   		cameraController._cameraDampingX = 0.1f;
		   	
				// keep falling data here
				JumpStartPosition = transform.position;

				// JumpStartPosition now holds the point where the fall began, so the camera
				// damping below grows with distance fallen. For example, 4 units below gives 0.4.
				AnimationFall();
				
				// Pending actions take over at once. A goto while falling starts a jump through
				// StateJump ENTER.
				if (isThrowing) {
   					ChangeState( StateThrow );
		   		} else if (isStriking) {
		   			ChangeState( StateStrike );
		   		} else if (isGoto) {
   		 			TriggerState( StateJump );
		 		}

		   		// init
		   		strikeContact = false;
   			}
			break;

   			//////////
   			// Update.
   			case UPDATE: {
   				// Vertical speed is kept within ±15 on each update while falling.
   				var vy = Mathf.Clamp(rigidbody.velocity.y, -15f, 15f);
   				var newVelocity = rigidbody.velocity;
   				newVelocity.y = vy;
   				rigidbody.velocity = newVelocity;
   				
				cameraController._cameraDampingY = Mathf.Min(1, (JumpStartPosition.y - transform.position.y) * 0.1f);

				if (isThrowing) {
   					ChangeState( StateThrow );
		   		} else if (isStriking) {
		   			ChangeState( StateStrike );
		   		} else if (isGoto) {
   		 			TriggerState( StateJump );
		 		} else {
		   			if ( stateTime > 0.1f && isGrounded ) {  				
		   				ChangeState( StateLand );
		   			}
		 		}
   			}
			break;

   			//////////
   			// Exit.
   			case EXIT: {
		   		cameraController._cameraDampingY = 0.1f;
   			}
			break;
		}
	}
	
	/// <summary>
	/// Short transition after touching down. Pending actions or movement take over, otherwise the y
	/// speed is damped and idle follows.
	/// </summary>
	public override void StateLand( int evt ) {
   		switch( evt ) {
   			//////////
   			// Enter.
   			case ENTER: {
   				// Stores the landing velocity with y made positive.
   				JumpMultplierEnergy = rigidbody.velocity;
   				JumpMultplierEnergy.y = Mathf.Abs(JumpMultplierEnergy.y);

				if (isThrowing) {
   					ChangeState( StateThrow );
		   		} else if (isStriking) {
		   			ChangeState( StateStrike );
		   		} else {

					// A goto from the last 0.4 s redirects: a jump if the target is more than 2
					// above, otherwise a walk. break leaves the ENTER case so no landing effect
					// plays.
					if (Time.time - isGotoTime < 0.4f) {
						if (targetPosition.y - transform.position.y > 2) {
							ChangeState(StateJump);
							break;
						}
					}
					
					if (Time.time - isGotoTime < 0.4f) {
						if (targetPosition.y - transform.position.y <= 2) { 
							ChangeState(StateWalk);
							break;
						}
					}
					
					if (isGoing) {
						ChangeState(StateWalk);
					} else {
			   			// A y speed above 6 plays the full landing with sound, and above 3 the
			   			// bounce landing. Both keep 30% of it, so 8 becomes 2.4. Smaller speeds go
			   			// straight to idle.
			   			if (rigidbody.velocity.y > 6) { 
		   		 			AnimationLand();
							SoundManager.Instance().PlaySound(transform.position, SFX_Land[Random.Range(0, SFX_Land.Length)], 1);
				
				
							var vy = rigidbody.velocity.y * 0.3f;
							var newVelocity = rigidbody.velocity;
							newVelocity.y = vy;
							rigidbody.velocity = newVelocity;
					   					
			   			} else { if (rigidbody.velocity.y > 3) { 
		   		 			AnimationLandBounce();
							SoundManager.Instance().PlaySound(transform.position, SFX_Land[Random.Range(0, SFX_Land.Length)], 1);
		   		 			
							var vy = rigidbody.velocity.y * 0.3f;
							var newVelocity = rigidbody.velocity;
							newVelocity.y = vy;
							rigidbody.velocity = newVelocity;
	   					} else ChangeState(StateIdle); }
					}
				}
			}
			break;

   			//////////
   			// Update.
   			case UPDATE: {
		   		if (isThrowing) {
   					ChangeState( StateThrow );
		   		} else if (isStriking) {
		   			ChangeState( StateStrike );
		   		} else {

					if (Time.time - isGotoTime < 0.4f) {
						if (targetPosition.y - transform.position.y > 2) {
							ChangeState(StateJump);
							break;
						}
					}
					
					if (Time.time - isGotoTime < 0.4f) {
						if (targetPosition.y - transform.position.y <= 2) { 
							ChangeState(StateWalk);
							break;
						}
					}
					
					if (isGoing) {
						ChangeState(StateWalk);
					} else {
						// Without movement, the y speed keeps 80% on each update, and the state
						// turns into idle after 0.2 s.
						SoundManager.Instance().MusicLevel(0.3f, 0.1f);
						var vy = rigidbody.velocity.y * 0.8f;
						var newVelocity = rigidbody.velocity;
						newVelocity.y = vy;
						rigidbody.velocity = newVelocity;
						if (stateTime > 0.2f) {
							ChangeState( StateIdle );
						}
					}
				}
			}
			break;

   			//////////
   			// Exit.
   			case EXIT: {
		   		JumpMultiplierTime = Time.time;
   			}
			break;
   		}
	}
	
	/// <summary>
	/// Ground movement toward targetGoingPosition. It switches between walk and run frames by
	/// speed, and leaves for jump, fall or idle.
	/// </summary>
	public override void StateWalk( int evt ) {
   		switch( evt ) {
   			//////////
   			// Enter.
   			case ENTER: {
   				cameraController.SetCameraLock(false);
   		 		cameraController._cameraDampingY = 0.1f;
   		 		cameraController._cameraDampingX = 0.1f;
   		 		
   		 		AnimationWalk();

				// The first x speed equals the horizontal distance to the goal, so far goals start
				// faster.
				var vx = (targetGoingPosition.x - transform.position.x) * 1.0f;
				var vxv = rigidbody.velocity;
				vxv.x = vx;
				rigidbody.velocity = vxv;
				isGoingTime = Time.time;
				isRunning = false;
			}
			break;

   			//////////
   			// Update.
   			case UPDATE: {
		   		SoundManager.Instance().MusicLevel(0.3f, 0.02f);

   				if (isThrowing) {
   					ChangeState( StateThrow );
		   		} else if (isStriking) {
		   			ChangeState( StateStrike );
   				} else {
   					if (isGoto) { 
						if (targetPosition.y - transform.position.y > 2) { 
   							ChangeState(StateJump);
   							break;
   						}
   					}

		 			// A downward speed beyond 8 means the player left the ground, so the state
		 			// changes to fall.
		 			if (rigidbody.velocity.y < -8) {  			
		   				ChangeState( StateFall );
		   			} else { 	
		   				if (isGoing) { 
   							isGoingTime = Time.time;
							// x speed is the distance times 1 or 2 (Speed), recomputed on each
							// update, so the player slows near the goal. Above 5 the run frames
							// play at 0.12·|vx|, within ±10·multiply. Below 4 the walk frames play
							// at 0.36·|vx|. Between 4 and 5 the current frames stay.
							var multiply = !IsActiveAbility(Ability.Speed) ? 1 : 2;
							var vx = (targetGoingPosition.x - transform.position.x) * multiply;
							var vxv = rigidbody.velocity;
							vxv.x = vx;
							rigidbody.velocity = vxv;
							
							if (Mathf.Abs(rigidbody.velocity.x) > 5)  { 
							
								var clampedVx = Mathf.Clamp(rigidbody.velocity.x, -10* multiply, 10 * multiply);
								var clampedVelocity = rigidbody.velocity;
								clampedVelocity.x = clampedVx;
								rigidbody.velocity = clampedVelocity;
								sprite.SetAnimSpeed(0.12f *  Mathf.Abs(rigidbody.velocity.x));
								if (!isRunning) {SetRunFrames();}
								isRunning = true;
							} else { if( Mathf.Abs(rigidbody.velocity.x) < 4 ) {
								sprite.SetAnimSpeed(0.36f *  Mathf.Abs(rigidbody.velocity.x));
								if (isRunning) {SetWalkFrames();}
								isRunning = false;
							} }
							
				   			Reorient(targetGoingPosition);
				   		} else {
				   			// Going must arrive every update. Once 0.1 s passes without it,
				   			// walking ends in idle.
				   			if ( Time.time - isGoingTime > 0.1f ) {  				
		   						ChangeState( StateIdle );
		   					}
				   		}
				   	}
				}
			}
			break;

   			//////////
   			// Exit.
   			case EXIT: {
   			}
			break;
   		}
	}
	
	/// <summary>
	/// Resting state. It hands off to throw, strike, jump or walk as requests arrive, and otherwise
	/// picks a standing or sliding frame from speed.
	/// </summary>
	public override void StateIdle( int evt ) {
   		switch( evt ) {
   			//////////
   			// Enter.
   			case ENTER: {
   		 		AnimationIdle();
   		 	
				if (isThrowing) {
   					ChangeState( StateThrow );
		   		} else if (isStriking) {
		   			ChangeState( StateStrike );
				} else {
			   		// if snow mets goto, then jump to goto
			   		if (Time.time - isGotoTime < 0.4f) {
						if (targetPosition.y - transform.position.y > 2) {
   							ChangeState( StateJump );
						}
			   		}
				}
			}
			break;

   			//////////
   			// Update.
   			case UPDATE: {
		   		SoundManager.Instance().MusicLevel(1.0f, 0.02f);

				// Horizontal speed above 3 shows the big slide, above 2.5 the small slide, else
				// the idle frame. For example, 2.8 gives the small slide.
				var speedX = Mathf.Abs(rigidbody.velocity.x);
   		 		if (isThrowing) { 
   					ChangeState( StateThrow );
		   		} else if (isStriking) {
		   			ChangeState( StateStrike );
				} else {
			   		// if snow mets goto, then jump to goto
			   		if (Time.time - isGotoTime < 0.4f) {
						if (targetPosition.y - transform.position.y > 2) {
   							ChangeState( StateJump );
   							break;
						}
			   		}
					
					if (Time.time - isGotoTime < 0.4f) {
						if (targetPosition.y - transform.position.y <= 2) { 
							ChangeState(StateWalk);
							break;
						}
					}
					
		   			if (isGoing) {
		   				ChangeState( StateWalk );
		   			} else { 	
		   				if (rigidbody.velocity.y < -10) {  			
		   					ChangeState( StateFall );
		   				} else { 	
		   					
	   		 				if (speedX > 3) { SetBigSlideFrames(); }
		   					else { if (speedX > 2.5f) { SetSmallSlideFrames(); }
		   					else SetIdleFrames(); } 
				   		}
				   	}
		   		}

		   		// After 3 s in idle, camera damping returns to 0.1 on both axes.
		   		if (stateTime > 3) {
		   			cameraController._cameraDampingY = 0.1f;
		   			cameraController._cameraDampingX = 0.1f;
		   		}
				}
   			break;

   			//////////
   			// Exit.
   			case EXIT: {
   			}
			break;
		}
	}
	
	/// <summary>
	/// Damage reaction. ENTER needs attackingEnemy set, because it turns toward it. It applies the
	/// damage, drops every equipped item and adds any impulsion. UPDATE leaves after 0.3 s for idle
	/// or death.
	/// </summary>
	public override void StateReceiveHit( int evt ) {
   		switch( evt ) {
   			//////////
   			// Enter.
   			case ENTER: {
   				// camera reset
	   			cameraController._cameraDampingY = 0.1f;
	   			cameraController._cameraDampingX = 0.25f;
	   			cameraController.SetCameraLock(false);
	   			
	   			// animation for touch
	   			AnimationReceive();
   			
   				// look to atacker
   				Reorient(attackingEnemy.transform.position);
   			
   				// apply damage
   				ModifyEnergy(-attackingDamage);
   			
   				// get off accesories
   				UnequipAll();
   			
				// compute force for aceleration
				if (attackingHitInfo != null) {
					// Hurt collisions leave attackingHitInfo null, so they add no impulsion here.
					rigidbody.velocity = rigidbody.velocity + attackingHitInfo.impulsion;
				}
   			}
			break;

   			//////////
   			// Update.
   			case UPDATE: {
   				// stop strike
				isStriking = false;
				isThrowing = false;

  				SoundManager.Instance().MusicLevel(1.0f, 0.02f);

				// rebote
				if (attackingHitInfo != null && attackingHitInfo.impulsion == Vector3.zero) {
					if (stateTime < 0.1f) {
						// A hit with zero impulsion gets a fallback knock for 0.1 s: (x -100 when
						// the sprite is not flipped, +100 when it is, y 200) times deltaTime,
						// added on each update.
						rigidbody.velocity = rigidbody.velocity + new Vector3(!sprite.GetFlipX() ? -100 : 100, 200, 0) * Time.deltaTime;
					}
				}

				// animation for receive hit complete
				if (stateTime > 0.3f) {
					// Energy at 0 after the 0.3 s reaction means death, otherwise idle.
					if (Energy > 0) {   					
						ChangeState( StateIdle );
					} else {
						ChangeState( StateDie );
					}
				}
   			}
			break;

   			//////////
   			// Exit.
   			case EXIT: {
   				// settings
	   			cameraController._cameraDampingY = 0.1f;
	   			cameraController._cameraDampingX = 0.1f;
   			
   				// strike not longer valid
				isStriking = false;
				isThrowing = false;
   			}
			break;
		}
	}
	
	/// <summary>
	/// Death. ENTER spends a life and freezes the camera. After 2 s, a player with lives left
	/// returns to idle, full energy and the spawn point. With no lives left it stays here.
	/// </summary>
	public override void StateDie( int evt ) {
   		switch( evt ) {
   			//////////
   			// Enter.
   			case ENTER: {
   				// ninja is dead, update lifes count.
		   		ChangeLifes(-1);

				// camera doesnt move
				cameraController._cameraDampingY = 0;
				// Damping 0 with the lock on holds the camera still while the body falls.
				cameraController._cameraDampingX = 0;
				cameraController.SetCameraLock(true);
   			}
			break;

   			//////////
   			// Update.
   			case UPDATE: {
   				// strike not longer valid
				isStriking = false;
				isThrowing = false;

  				SoundManager.Instance().MusicLevel(1.0f, 0.02f);

				// animation
				// reduce gravity for reduce die y falling
				if (stateTime > 1) { collider.isTrigger = true; }
				
				// After 1 s the collider becomes a trigger so the body drops through the level.
				// Vertical speed is kept within ±8.
				var vy = Mathf.Clamp(rigidbody.velocity.y, -8f, 8f);
					var newVelocity = rigidbody.velocity;
				newVelocity.y = vy;
				rigidbody.velocity = newVelocity;
							
				// ChangeState runs first, so this state's EXIT restores the collider before energy
				// is reset and the player is moved to the spawn point.
				if (stateTime > 2) {
					
					// if has enough lifes respawn
					if (Lifes > 0) {
						// reset state
						ChangeState( StateIdle );
						ResetEnergy();
						Spawn();
					}					
				}
   			}
			break;

   			//////////
   			// Exit.
   			case EXIT: {
   				// reset state
	   			cameraController.SetCameraLock(false);
	   			cameraController._cameraDampingY = 0.1f;
	   			cameraController._cameraDampingX = 0.1f;
	   			
	   			isStriking = false;
	   			isThrowing = false;
	   			
	   			collider.isTrigger = false;
   			}
			break;
		}
	}
	
	/// <summary>
	/// Swallowed by an enemy. A life is lost and the player shrinks and follows the eater. Respawn
	/// after 2 s matches StateDie.
	/// </summary>
	public override void StateEaten( int evt ) {
   		switch( evt ) {
   			//////////
   			// Enter.
   			case ENTER: {
   				// ninja is dead, update lifes count.
		   		ChangeLifes(-1);
		   	   	
				// camera doesnt move
				cameraController._cameraDampingY = 0;
				cameraController._cameraDampingX = 0;
				cameraController.SetCameraLock(true);
				
				collider.isTrigger = true;
				// With the scale at scaleBase, the target becomes 10% of it. For example, scale 1
				// gives an offset of -0.9 and a target of 0.1.
				scaleEnlarge = -transform.localScale * 0.9f;
				cameraController.SetCameraLock(true);
   			}
			break;

   			//////////
   			// Update.
   			case UPDATE: {
   				// strike not longer valid
				isStriking = false;
				isThrowing = false;
				
  				SoundManager.Instance().MusicLevel(1.0f, 0.02f);

				// animation
				if (attackingEnemy && attackingEnemy.rigidbody) {
					// Copies the eater's velocity on each update so the player travels with it.
					rigidbody.velocity = attackingEnemy.rigidbody.velocity;
				}
				
				if (stateTime > 2) {
					// if has enough lifes respawn
					if (Lifes > 0) {
						// reset state
						ChangeState( StateIdle );
						ResetEnergy();
						Spawn();
					}					
				}
   			}
			break;

   			//////////
   			// Exit.
   			case EXIT: {
   				// reset state
	   			cameraController.SetCameraLock(false);
	   			cameraController._cameraDampingY = 0.1f;
	   			cameraController._cameraDampingX = 0.1f;
	   			
	   			isStriking = false;
	   			isThrowing = false;
	   			
	   			collider.isTrigger = false;
	   			scaleEnlarge = Vector3.zero;

				// camera
				cameraController.SetCameraLock(false);

				// scale
	   			transform.localScale = scaleBase + scaleEnlarge;
	   			// With scaleEnlarge zeroed, the scale snaps straight back to scaleBase instead of
	   			// easing, and z is forced to 1.
	   			Vector3 v3 = transform.localScale; v3.z = 1; transform.localScale = v3;
   			}
			break;
		}
	}
	
	/// <summary>
	/// Level end. The camera is released and LevelEndCoroutine plays, and nothing in this state
	/// leaves on its own.
	/// </summary>
	public override void StateEndLevel( int evt ) {
   		switch( evt ) {
   			//////////
   			// Enter.
   			case ENTER: {
				// camera
				cameraController.SetCameraLock(false);
		   		cameraController._cameraDampingY = 0.1f;
		   		cameraController._cameraDampingX = 0.1f;

		   		// start animation
		   		StartCoroutine( LevelEndCoroutine() );
   			}
			break;

   			//////////
   			// Update.
   			case UPDATE: {
   			}
			break;

   			//////////
   			// Exit.
   			case EXIT: {
   			}
			break;
		}
	}
	
	/// <summary>
	/// Punch, second punch and flying uppercut, 0.5 s, 0.5 s and 0.2 s apart. A 180° rotated
	/// FX_Invincible is then attached, and the player rises for 300 frames.
	/// </summary>
	public override IEnumerator LevelEndCoroutine(){
		AnimationPunch();
		yield return new WaitForSeconds(0.5f);
		
		AnimationPunch2();
		yield return new WaitForSeconds(0.5f);
		
		AnimationUppercutFly();
		yield return new WaitForSeconds(0.2f);
		
		// activate effect
		Transform instancedTransform = (Transform) Instantiate(FX_Invincible, transform.position, Quaternion.Euler(0, 0, 180));	
		instancedTransform.parent = transform;

		// rise animation
		for (var i = 0 ; i < 300 ; i++){
			// For frames 0 to 159, -2·g·deltaTime is added to the y speed. That outweighs gravity
			// by its own size, giving a net upward push. Util.clampVelocity is applied with 8 on
			// every frame.
			if (i < 160) {
				var velocityH = rigidbody.velocity.y - 2 * Physics.gravity.y * Time.deltaTime;
				var velocity = rigidbody.velocity;
				velocity.y = velocityH;
				rigidbody.velocity = velocity;
			}
			Util.clampVelocity(rigidbody, 8);
			// Particle emission stops from frame 161, and the effect object is destroyed 1 s after
			// the loop.
			if (i > 160 && instancedTransform != null) instancedTransform.particleEmitter.emit = false;
			yield return null;
		}
		
		// destroy effect
		Destroy(instancedTransform.gameObject, 1);
	}
	
	/// <summary>
	/// A brief display move. The coroutine sets an upward speed of 10 at 1.2 s, and the state
	/// returns to idle at 1.5 s.
	/// </summary>
	public override void StateShowOff( int evt ) {
   		switch( evt ) {
   			//////////
   			// Enter.
   			case ENTER: {
   				StartCoroutine( ShowOffCoroutine() );
   			}
			break;

   			//////////
   			// Update.
   			case UPDATE: {
				if (stateTime > 1.5f) {
					ChangeState( StateIdle );
				}
   			}
			break;

   			//////////
   			// Exit.
   			case EXIT: {
   			}
			break;
		}
	}	
	
	public override IEnumerator ShowOffCoroutine(){
		AnimationPunch();
		yield return new WaitForSeconds(0.5f);
		
		AnimationPunch2();
		yield return new WaitForSeconds(0.5f);
		
		AnimationUppercut();
		yield return new WaitForSeconds(0.2f);
		
		// Only the y speed is replaced, so horizontal motion is kept.
		var velocity = 10.0f;
		var v = rigidbody.velocity;
		v.y = velocity;
		rigidbody.velocity = v;
	}
	
	/// <summary>
	/// A short hop: uppercut pose, y speed 10 after 0.2 s, and idle at 0.5 s.
	/// </summary>
	public override void StateCelebrate( int evt ) {
   		switch( evt ) {
   			//////////
   			// Enter.
   			case ENTER: {
   				StartCoroutine( CelebrateCoroutine() );
   			}
			break;

   			//////////
   			// Update.
   			case UPDATE: {
				if (stateTime > 0.5f) {
					ChangeState( StateIdle );
				}
   			}
			break;

   			//////////
   			// Exit.
   			case EXIT: {
   			}
			break;
		}
	}	
	
	public override IEnumerator CelebrateCoroutine(){
		AnimationUppercut();
		yield return new WaitForSeconds(0.2f);
		
		var velocity = 10.0f;
		var v = rigidbody.velocity;
		v.y = velocity;
		rigidbody.velocity = v;
	}

	/// <summary>
	/// Knocked back in surprise: x speed -3 and y speed 6 at once, then idle after 0.8 s. The
	/// coroutine's final one-second wait sets nothing more.
	/// </summary>
	public override void StateRecoilInSurprise( int evt ) {
   		switch( evt ) {
   			//////////
   			// Enter.
   			case ENTER: {
   				StartCoroutine( RecoilInSurpriseCoroutine() );
   			}
			break;

   			//////////
   			// Update.
   			case UPDATE: {
				if (stateTime > 0.8f) {
					ChangeState( StateIdle );
				}
   			}
			break;

   			//////////
   			// Exit.
   			case EXIT: {
   			}
			break;
		}
	}	
	
	public override IEnumerator RecoilInSurpriseCoroutine(){
		AnimationReceive();
		var velocityX = -3.0f;
		var v = rigidbody.velocity;
		v.x = velocityX;
		rigidbody.velocity = v;

		var velocityY = 6.0f;
		var vy = rigidbody.velocity;
		vy.y = velocityY;
		rigidbody.velocity = vy;

		yield return new WaitForSeconds(1);
	}

	////////////////
	// Quick Gets...

	public override bool IsNinjaDead(){
		// True in StateDie, or while still in StateReceiveHit with energy at 0, before that state
		// hands over to StateDie.
		var isDead = IsState(StateDie);
		if (!isDead) {
			isDead = IsState(StateReceiveHit);
			if (isDead) {
				isDead = Energy <= 0;
			}
		}
		return isDead;
	}
	
	/// <summary>
	/// Exact comparison works because ModifyEnergy clamps to EnergyMax, and ResetEnergy assigns it
	/// directly.
	/// </summary>
	public override bool IsEnergyFull() { return Energy == EnergyMax; }

	/// <summary>
	/// Opens the 0.4 s goto window that idle, land and walk check. isGoto itself lasts only until
	/// the next PostStateUpdate.
	/// </summary>
	public override void Goto( Vector3 pos ) {
		targetPosition = pos;
		isGoto = true;
		isGotoTime = Time.time;
	}

	/// <summary>
	/// Must be called on every update to keep walking or steering, since PostStateUpdate clears
	/// isGoing.
	/// </summary>
	public override void Going( Vector3 pos ) { targetGoingPosition = pos; isGoing = true; }
	
	/// <summary>
	/// Requests a strike. Calls within 0.2 s of the last accepted one are dropped. An accepted call
	/// sets newStrike, which a running strike uses to chain.
	/// </summary>
	public override void Attack( AttackTarget at ) {
		if (Time.time - isStrikingTime > 0.2f) {
			isStriking = true;
			newStrike = true;
			newStrikeTarget = at.obj;
			targetPosition = at.point;
			isStrikingTime = Time.time;
		}
	}
	
	/// <summary>
	/// Without the Shuriken ability the request is ignored.
	/// </summary>
	public override void Throw( Vector3 pos ) {
		if (IsActiveAbility(Ability.Shuriken)) {
			isThrowing = true;
			targetThrow = pos;
		}
	}

	/////////////
	// Messages

	public override void OutOfWorld( float v ) { ChangeState( StateDie ); }

	/// <summary>
	/// Each of these messages switches state at once, whatever state is active.
	/// </summary>
	public override void ShowOff( ) { ChangeState (StateShowOff); }

	public override void EndLevel( ) { ChangeState (StateEndLevel); }
	
	public override void Celebrate( ) { ChangeState (StateCelebrate); }
	
	public override void RecoilInSurprise( ) { ChangeState (StateRecoilInSurprise); }

	/// <summary>
	/// Hits are ignored while already reacting. A hit is also ignored from the enemy currently
	/// being struck once the current state is past 0.1 s, unless priorityAttack is set.
	/// </summary>
	public override void ReceiveHit( HitInfo enemyHit ) {
		if (IsState(StateReceiveHit)) return;

		var enemy = enemyHit.hitter;
		if (!isStriking || !(enemy == targetStriking) || stateTime <= 0.1f || enemyHit.priorityAttack) {
			if (IsActiveAbility(Ability.Invincibility)) {
				// Invincibility returns a damage-2 hit to the attacker and the player takes
				// nothing.
				enemy.SendMessage("ReceiveHit", new HitInfo(gameObject, 2), SendMessageOptions.DontRequireReceiver);
			} else {
				if (IsActiveAbility(Ability.Shield)) {
					// Shield only spawns its effect and absorbs the hit, so energy is untouched.
					Instantiate(FX_Shield, transform.position + new Vector3(0, 0, -5), Quaternion.identity);
				} else {
					if (IsState(StateDie)) {
					} else {
						attackingEnemy = enemy;
						attackingDamage = enemyHit.damage;
						attackingHitInfo = enemyHit;
						
						ChangeState(StateReceiveHit);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Same filter as ReceiveHit but without priorityAttack. Invincibility returns a damage-1 hit
	/// instead of being eaten.
	/// </summary>
	public override void Eaten( GameObject eater ) {
		if (IsState(StateEaten)) return;
		
		var enemy = eater;
		if (!isStriking || !(enemy == targetStriking) || stateTime <= 0.1f) {
			if (IsActiveAbility(Ability.Invincibility)) {
				enemy.SendMessage("ReceiveHit", new HitInfo(gameObject, 1), SendMessageOptions.DontRequireReceiver);
			} else {
				if (IsActiveAbility(Ability.Shield)) {
					Instantiate(FX_Shield, transform.position + new Vector3(0, 0, -5), Quaternion.identity);
				} else {
					if (IsState(StateDie)) {
					} else {
						attackingEnemy = enemy;
						
						ChangeState(StateEaten);
					}
				}
			}
		}
	}

	/// <summary>
	/// Spawns hit effects at the first contact point, turned so +x points along the contact normal
	/// and moved 2 along -z, then plays a random hit sound.
	/// </summary>
	public override void ShowHit( Collision collision ) {
		ContactPoint contact = collision.contacts[0];
		Quaternion rotation = Quaternion.FromToRotation(Vector3.right, contact.normal);        
		Vector3 position = contact.point + new Vector3(0, 0, -2);
		Instantiate(FX_HitEnemy, position, rotation);
		
		// The super-attack effect is added only for normal strikes. The sword effect appears in
		// sword strikes, or in normal strikes while invincible.
		if (IsActiveAbility(Ability.SuperAttack) && IsState(StateStrike)) {
			Instantiate(FX_HitEnemySuperAttack, position, rotation);
		}

		if (IsState(StateSwordStrike) || (IsActiveAbility(Ability.Invincibility) && IsState(StateStrike))) {
			Instantiate(FX_HitEnemySword, position, rotation);
		}

		SoundManager.Instance().PlaySound(transform.position, SFX_Hit[Random.Range(0, SFX_Hit.Length)], 1);
	}

	/// <summary>
	/// The next blow counts as a finisher when the target's remaining hits are at or below 1, times
	/// 3 with Sword, times 2 with SuperAttack, times 2 with Invincibility. For example, with max 5
	/// and count 3, 2 remain: false at base, true with Sword. Targets without a StateMachine
	/// component give false.
	/// </summary>
	public override bool IsFinishingBlow() {
		var res = false;
		var sm = null as StateMachine;
		
		sm = targetStriking.GetComponent("StateMachine") as StateMachine;
		if (sm) {
			var receiveCountLeft = sm.GetReceiveMax() - sm.GetReceiveCount();
			res = receiveCountLeft <= (!IsActiveAbility(Ability.Sword) ? 1 : 3) * (!IsActiveAbility(Ability.SuperAttack) ? 1 : 2) * (!IsActiveAbility(Ability.Invincibility) ? 1 : 2);
		}
		
		return res;
	}

	/// <summary>
	/// Turns contact with an enemy into damage or a bump. A strike contact counts if the object is
	/// the strike target or lies under the feet (angle under 45). Contacts come at most once per
	/// 0.1 s.
	/// </summary>
	public override void OnEnemyCollision( Collision collision, float contactDownAngle ) {
		// Any enemy contact restores all air jumps.
		JumpCount = 0;
		
		GameObject enemy = GetCollisionMasterObject(collision);
		
		
   		if (Time.time - contactTime > 0.1f && (collision.gameObject == targetStriking || Mathf.Abs(contactDownAngle) < 45)) {
   			contactTime = Time.time;
   				
   					
   			// Only the first contact of a strike deals damage. strikeContact also ends the chase
   			// in the strike states.
   			if (!strikeContact) {
   				
   				ShowHit(collision);
   				strikeContact = true;
   				
   				var hit = new HitInfo(gameObject, 1);    
   				var direction = (enemy.transform.position - transform.position).normalized;
   					
   				// Damage starts at 1, or 3 in a sword strike. SuperAttack doubles it and
   				// Invincibility triples it, so all three give 18. Impulsion adds 8·dir + (0,12),
   				// 3·dir + (0,3) and 3·dir + (0,3) for each.
   				if (IsState(StateSwordStrike)){
   					hit.damage = 3;
   					hit.impulsion = hit.impulsion + 8 * direction + new Vector3(0, 12, 0);
				}

   				if (IsActiveAbility(Ability.SuperAttack)){
   					hit.damage = hit.damage * 2;
   					hit.impulsion = hit.impulsion + 3 * direction + new Vector3(0, 3, 0);
				}

   				if (IsActiveAbility(Ability.Invincibility)){
   					hit.damage = hit.damage * 3;
   					hit.impulsion = hit.impulsion + 3 * direction + new Vector3(0, 3, 0);
				}
				
				enemy.SendMessage("ReceiveHit", hit, SendMessageOptions.DontRequireReceiver);
			}
		} else {
			// ignore hurting by avoid trigers if inmunity is activated.
			if (IsActiveAbility(Ability.Invincibility)) {
   				ShowHit(collision);
   				strikeContact = true;
				enemy.SendMessage("ReceiveHit", new HitInfo(gameObject, 1), SendMessageOptions.DontRequireReceiver);
			} else {
				// Without invincibility, a non-striking touch only sends Bumped to the enemy.
				enemy.SendMessage("Bumped", gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Contact with a hurting object costs 0.5 energy, unless the player is invincible, already
	/// reacting or dead. Hurt is sent to the object.
	/// </summary>
	public override void OnHurtCollision( Collision collision ) {
		if (collision.gameObject) {
			// ignore hurting by avoid trigers if inmunity is activated.
			if (!IsActiveAbility(Ability.Invincibility)) {
				if (!IsState(StateReceiveHit)) {
					if (!IsState(StateDie)) {
						attackingEnemy = collision.gameObject;
						attackingDamage = 0.5f;
						attackingHitInfo = null;
				   				
						collision.gameObject.SendMessage("Hurt", gameObject, SendMessageOptions.DontRequireReceiver);
						ChangeState(StateReceiveHit);
					}
				}
			}
		}
	}

	/// <summary>
	/// Climbs the parent chain until an object tagged Enemy is found or there is no parent. If no
	/// ancestor is tagged, the object that was hit is returned, so a child of an enemy root
	/// resolves to that root.
	/// </summary>
	public static GameObject GetCollisionMasterObject( Collision collision ) {
		var currObject = collision.gameObject;
		while (currObject.tag != "Enemy" && currObject.transform.parent) {
			currObject = currObject.transform.parent.gameObject;
		}
		currObject = currObject.tag == "Enemy" ? currObject : collision.gameObject;

		return currObject;
	}

	/// <summary>
	/// OnCollisionEnter uses these checks in the order hurt, platform, enemy, so an object matching
	/// several is handled by the first.
	/// </summary>
	public static bool IsEnemy( GameObject obj ) { return obj.layer == 9; }
	public static bool IsPlatform( GameObject obj ) { return obj.tag == "Platform"; }
	public static bool IsPoison( GameObject obj ) { return obj.tag == "Poison"; }
	public static bool IsHurt( GameObject obj ) { return obj.layer == 10; }
	
	public override void OnCollisionEnter( Collision collision ) {
		int contactDownAngle = 0;
		// Angle between the first contact point and straight down: near 0 under the feet, near 90
		// at the side, near 180 overhead. With no contacts it stays 0.
		if (collision.contacts.Length > 0) contactDownAngle = (int) Vector3.Angle(collision.contacts[0].point - transform.position, -Vector3.up);

		if (IsHurt(collision.gameObject)) { 
			OnHurtCollision(collision);
		} else if (IsPlatform(collision.gameObject)) {
			// Under-foot contact refreshes ground support and records the platform and its
			// position when it changes.
			if (Mathf.Abs(contactDownAngle) < 45) {
				noSupport = 0; 
				if (OnPlatform != collision.gameObject.transform) {
					OnPlatform = collision.gameObject.transform;
					OnPlatformPosition = collision.gameObject.transform.position;
				}
			} 
			// Side contacts between 45 and 130 mark a wall for 0.5 s. The angle is 0 without
			// contacts, so contacts[0] exists here.
			if (Mathf.Abs(contactDownAngle) > 45 && Mathf.Abs(contactDownAngle) < 130) {
                wallSupport = 0.5f;
                wallContactPoint = collision.contacts[0].point;
            }
			// A platform that is also the strike target, or an enemy-layer platform while
			// invincible, is treated as an enemy hit as well.
			if (collision.gameObject == targetStriking || (IsEnemy(collision.gameObject) && IsActiveAbility(Ability.Invincibility))) {
				OnEnemyCollision(collision, contactDownAngle);
			}
		} else if (IsEnemy(collision.gameObject)) {
			OnEnemyCollision(collision, contactDownAngle);
		}
	}
	
	/// <summary>
	/// Runs the enter logic on every contact step, which keeps noSupport at 0 while standing and
	/// lets strikes register on enemies already being touched.
	/// </summary>
	public override void OnCollisionStay( Collision collisionInfo ) {
		OnCollisionEnter(collisionInfo);
	}

	/// <summary>
	/// True after more than 4 s in idle with speed under 0.1. PostStateUpdate then shows the whole
	/// HUD, including the pause menu.
	/// </summary>
	public override bool IdleShowHud() { 
		var res = IsState(StateIdle);
		if (res) res = stateTime > 4;
		if (res) res = rigidbody.velocity.magnitude < 0.1f;
		return res;
	}
	
	public override void PreStateUpdate() {
		// Derives this update's ground and wall flags from the timers kept by the collision
		// callbacks and PostStateUpdate. Leaving the ground forgets the platform.
		isGrounded = noSupport < 0.1f;
		
		if (!isGrounded) OnPlatform = null;
		touchedWall = wallSupport > 0;
		
		// Emission is turned off before every state update, so it shows only while StateJump keeps
		// turning it on.
		FeatherFallEmitter.particleEmitter.emit = false;
	}
	
	public override void ActivateHUD(bool v) { HUD_Activated = v; }
	/// <summary>
	/// Component-wise helpers. Dividing by a zero component gives infinity, so a parent scale with
	/// a zero axis breaks the scale easing.
	/// </summary>
	public override Vector3 DivideVector3( Vector3 v1, Vector3 v2 ) { return new Vector3( v1.x / v2.x, v1.y / v2.y, v1.z / v2.z); }
	public override Vector3 MultiplyVector3( Vector3 v1, Vector3 v2 ) { return new Vector3( v1.x * v2.x, v1.y * v2.y, v1.z * v2.z); }
	
	public override void PostStateUpdate() {
		// One-shot input flags: Goto and Going must be sent again before the next update to stay
		// in effect.
		isGoing = false;
		isGoto = false;

		// noSupport grows while no floor contact resets it, and wallSupport runs down toward 0.
		noSupport += Time.deltaTime;
		wallSupport = Mathf.Clamp( wallSupport - Time.deltaTime, 0, 1);

		Util.safeVelocity(rigidbody);

		// Enlarge by powerups
		transform.localScale = Vector3.Lerp( transform.localScale, DivideVector3( scaleBase + scaleEnlarge, transform.parent.localScale), 0.1f );
		// The local scale eases 10% per update toward (scaleBase + scaleEnlarge) divided by the
		// parent's scale, which needs a parent. z is then forced to 1.
		Vector3 v3 = transform.localScale; v3.z = 1; transform.localScale = v3;
		
		// HUD position control...
		var idle = IdleShowHud(); 
		var	now = Time.time;
		float backpackValue;

		// Each HUD element eases toward its rest position when enabled and recently changed or
		// idle, else toward an offset. Coin and score hide 1.5 up, lives 1.5 down, energy 1 down
		// and the pause menu 1.5 down.
		HUD_Coin.transform.localPosition =
			Vector3.Lerp( HUD_Coin.transform.localPosition, 
				initPositionHUD_Coin + new Vector3(0, (HUD_Activated && (now - PickedCoinTime < 4 || idle) ? 0 : 1.5f), 0)
				, 0.1f );

		HUD_Score.transform.localPosition =
			Vector3.Lerp( HUD_Score.transform.localPosition, 
				initPositionHUD_Score + new Vector3(0, (HUD_Activated && (now - ScoredTime < 4 || idle) ? 0 : 1.5f), 0)
				, 0.1f );

		HUD_Lifes.transform.localPosition =
			Vector3.Lerp( HUD_Lifes.transform.localPosition, 
				initPositionHUD_Lifes + new Vector3(0, (HUD_Activated && (now - ChangedLifesTime < 8 || idle) ? 0 : -1.5f), 0)
				, 0.1f );

		HUD_Energy.transform.parent.localPosition =
			Vector3.Lerp( HUD_Energy.transform.parent.localPosition, 
				initPositionHUD_Energy + new Vector3(0, (HUD_Activated && (now - EnergyChangedTime < 8 ||idle) ? 0 : -1f), 0)
				, 0.1f );

		HUD_PauseMenu.transform.localPosition =
			Vector3.Lerp( HUD_PauseMenu.transform.localPosition, 
				initPositionHUD_PauseMenu + new Vector3(0, (HUD_Activated && idle ? 0 : -1.5f), 0)
				, 0.1f );

		// Falling below y -50 kills the player.
		if (transform.position.y < -50) {
			ChangeState(StateDie);
		}
		
		// backpack flips
		backpackValue = (!sprite.GetFlipX() ? -1 : 1) * Mathf.Abs(Backpack.localPosition.x);
		// The backpack sits on the -x side when the sprite is not flipped and on the +x side when
		// it is, keeping its distance.
		var backpackPosition = Backpack.localPosition;
		backpackPosition.x = backpackValue;
		Backpack.localPosition = backpackPosition;

		// Backpack tilt eases toward -2·vx degrees. For example, vx 5 tilts toward -10.
		backpackValue = Mathf.LerpAngle( Backpack.localEulerAngles.z, - 2 * rigidbody.velocity.x, 0.1f);
		var backpackAngles = Backpack.localEulerAngles;
		backpackAngles.z = backpackValue;
		Backpack.localEulerAngles  = backpackAngles;
	}
	
	/// <summary>
	/// Plays a footstep on frames 2 and 5 of the walk cycle and 6 and 9 of the run cycle. Frame 33
	/// of the big slide plays the slide sound only in the first 0.3 s of a state.
	/// </summary>
	public override void FrameChanged( int f ) {		
		// footsteps
		switch (f) {
			case 2: { SoundManager.Instance().PlaySound(transform.position, SFX_Run[Random.Range(0, SFX_Run.Length)], 0.2f); } break;
			case 5: { SoundManager.Instance().PlaySound(transform.position, SFX_Run[Random.Range(0, SFX_Run.Length)], 0.2f); } break;
			case 6: { SoundManager.Instance().PlaySound(transform.position, SFX_Run[Random.Range(0, SFX_Run.Length)], 0.2f); } break;
			case 9: { SoundManager.Instance().PlaySound(transform.position, SFX_Run[Random.Range(0, SFX_Run.Length)], 0.2f); } break;
			case 33: { if (!(stateTime >= 0.3f)) SoundManager.Instance().PlaySound(transform.position, SFX_Slide, 0.25f); } break;
		}
	}

	public override Vector3 GetTargetPosition () { return targetPosition; }

	/// <summary>
	/// targetPosition is reset too, so states comparing against the goto target measure from the
	/// new place, and velocity is zeroed.
	/// </summary>
	public override void SetNewPosition(Vector3 p) { transform.position = p; targetPosition = p; rigidbody.velocity = Vector3.zero; }

	/// <summary>
	/// Resets the counters for a new player. The HUD texts update only on the next coin, score or
	/// life change.
	/// </summary>
	public override void NewPlayer() { CoinCount = 0; Score = 0; Lifes = 5; scaleEnlarge = Vector3.zero; }
	
	/// <summary>
	/// Resets energy, abilities, state, coins and size. The start sound plays after 1.1 s, and the
	/// level music 3 s later.
	/// </summary>
	public override IEnumerator StartLevel( string levelName ){
		// reset vars
		ResetEnergy();
		DeactivateAbilities();

   		// set state
   		TriggerState( StateIdle );
   		
   		// reset coin count
   		CoinCount = 0;
   		// A change of 0 only refreshes the lives text and timer, so the lives HUD shows for 8 s.
   		ChangeLifes(0);
   		
   		scaleEnlarge = Vector3.zero;

		// wait to spawn sound
		yield return new WaitForSeconds(1.1f);

		// make spawn sound
		SoundManager.Instance().PlaySound(transform.position, SFX_StartLevel, 2);

		// wait to music        
		yield return new WaitForSeconds(3);

		// make level music
		SoundManager.Instance().PlayMusic(levelName);
	}
	
	/// <summary>
	/// Refills energy, redraws the bar through ModifyEnergy(0), and undoes any size change
	/// including Shrink.
	/// </summary>
	public override void ResetEnergy() { Energy = EnergyMax; ModifyEnergy(0); scaleEnlarge = Vector3.zero; DeactivateAbility(Ability.Shrink); }
	
	/// <summary>
	/// Applies a change within 0 to EnergyMax and redraws the bar. A full bar of 5 has x scale 5 at
	/// x 2.5. Energy 2.5 tints it halfway from red to green.
	/// </summary>
	public override void ModifyEnergy( float v ) {
		Energy = Mathf.Clamp(Energy + v, 0, EnergyMax);

		// spring in the band
		var v3 = HUD_Energy.transform.localPosition;
		var vx = Energy * 0.5f;
		v3.x = vx;
		HUD_Energy.transform.localPosition = v3;

		// bar resize
		var v3x = HUD_Energy.transform.localScale;
		v3x.x = Energy;
		HUD_Energy.transform.localScale = v3x;
		
		// suavisado color
		HUD_Energy.renderer.material.SetColor("_TintColor", Color.Lerp( Color.red, Color.green, Energy / EnergyMax)); 

		// mark energy change time
		EnergyChangedTime = Time.time;
	}
	
	public override void Equip( GameObject obj ) {
		// The block on re-equipping a dropped item expires one second after it was dropped.
		if (Time.time - IgnoreTime > 1) {
			IgnoreEquip = null;
		}
		
		if (obj == IgnoreEquip) return;
		
		// chek if has equiped any olther with the same Slot to substitute
		var item = (ItemEquip) obj.GetComponent("ItemEquip");
		foreach (Transform equipped in Backpack) {
			var equippedItem = (ItemEquip) equipped.GetComponent("ItemEquip");
			// An equipped item in the same slot is dropped before the new one is attached.
			if (equippedItem && equippedItem.Slot == item.Slot) {
				Unequip(equipped.gameObject);
				continue;
			}
		}
		
		obj.transform.parent = Backpack.transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localEulerAngles = Vector3.zero;

		// The item's "Collider" child is moved out under WorldRoot to y 1000 and cached, so only
		// the cached one comes back on Unequip.
		var backpackCollider = obj.transform.Find("Collider");
		if (backpackCollider) {
			BackpackCacheCollider = backpackCollider;
			backpackCollider.parent = GameObject.FindWithTag("WorldRoot").transform;
			backpackCollider.transform.position = new Vector3(0, 1000, 0);
		}
	}
	
	/// <summary>
	/// Drops an item to WorldRoot at its current place. If a collider is cached it is attached back
	/// to this item, and the item is ignored by Equip for one second.
	/// </summary>
	public override void Unequip( GameObject obj ) {
		obj.transform.parent = GameObject.FindWithTag("WorldRoot").transform;
		obj.transform.localEulerAngles = Vector3.zero;

		if (BackpackCacheCollider) {
			BackpackCacheCollider.parent = obj.transform;
			BackpackCacheCollider.transform.localPosition = Vector3.zero;
			BackpackCacheCollider = null;
			IgnoreEquip = obj;
			IgnoreTime = Time.time;
		}
	}
	
	public override void UnequipAll( ) {
		// Each item leaves the backpack, so the first child is always the next one.
		while (Backpack.childCount > 0) { 
			Unequip(Backpack.GetChild(0).gameObject);  
			continue;
		}
	}
	
	/// <summary>
	/// Abilities hold expiry times indexed by the Ability value, so an ability is on while
	/// Time.time is below its entry. Values must stay under the array length of 20.
	/// </summary>
	public override bool IsActiveAbility( Ability n ) { return Time.time < Abilities[(int) n]; }
	
	/// <summary>
	/// The duration counts from now, and a new pickup replaces the previous expiry rather than
	/// extending it.
	/// </summary>
	public override void ActivateAbility( Ability n, float duration ) {
		Abilities[(int) n] = Time.time + duration;
	}
	
	public override void DeactivateAbility( Ability n ) {
		Abilities[(int) n] = 0;
	}

	/// <summary>
	/// Zero is always in the past, so every slot turns off.
	/// </summary>
	public override void DeactivateAbilities() {
		for (var i = 0 ; i < Abilities.Length ; i++)			
			DeactivateAbility((Ability) i);
	}

	// counters
	
	public override void PickedCoin( float v ) {
		// Every 100th coin, 200th and so on, grants a life and shows "extra life". Each coin adds
		// 10 through AddScore, which is 100 points.
		CoinCount++;

		// check extra life
		if (CoinCount % 100 == 0){
			ChangeLifes(1);
			GameObject.Find("Message").SendMessage("StartShowMessage", "extra life");
		}
	
		if (HUD_Coin) { HUD_Coin.text = "x " + CoinCount; }

		// mark coin pick time
		PickedCoinTime = Time.time;
		
		AddScore(10);
	}
	
	public override void AddScore( float v ) {
		// Points are ten times v, truncated to int: v 2.5 adds 25. The same amount is sent as
		// ListenerAddScore to this object's components.
		Score = (int) (Score + v * 10);
				
		// notify to palyerprogress to record the change
		SendMessage("ListenerAddScore", v * 10);
	
		if (HUD_Score) { HUD_Score.text = Score.ToString();}

		// mark score time
		ScoredTime = Time.time;
	}
	
	public override void ChangeLifes( float v ) {
		// Only a change of exactly -1 reports a used life. Reaching exactly 0 asks
		// LevelManagerSingleton, if found, for the game-over screen.
		Lifes = (int) (Lifes + v);
	
		// notify to palyerprogress to record the change
		if (v == -1) SendMessage("ListenerUsedLife");
	
		// game over
		if ( Lifes == 0 ) {
			var levelManager = null as GameObject;
			
			levelManager = GameObject.Find("LevelManagerSingleton");
			if (levelManager) levelManager.SendMessage("ShowGameOver");			
		}
		
		if (HUD_Lifes) { HUD_Lifes.text = Lifes.ToString() + " x"; }
		
		// init change lifes
		ChangedLifesTime = Time.time;
	}
	
	public override void PickedGreenGlass( float v ) { ResetEnergy(); }
	/// <summary>
	/// 600000 seconds is about 6.9 days, so these pickups stay on until DeactivateAbilities or
	/// DeactivateAbility clears them.
	/// </summary>
	public override void PickedDoubleJump( float v ) { ActivateAbility(Ability.DoubleJump, 600000); }
	public override void PickedTripleJump( float v ) { ActivateAbility(Ability.TripleJump, 600000); }
	public override void PickedInfiniteJump( float v ) { ActivateAbility(Ability.InfiniteJump, 600000); }
	public override void PickedFeatherFall( float v ) { ActivateAbility(Ability.FeatherFall, 600000); FeatherFallEmitter.gameObject.SetActive(true); }
	public override void PickedWallBounce( float v ) { ActivateAbility(Ability.WallBounce, 600000); }
	public override void PickedWallBounceCannon( float v ) { ActivateAbility(Ability.WallBounceCannon, 600000); }

	/// <summary>
	/// 16 s of invincibility with an attached effect, full energy and a scale 2 larger on each
	/// axis. Afterwards the scale and energy are reset and the effect fades and is destroyed after
	/// 1 s.
	/// </summary>
	public override IEnumerator PickedPinkGlass( float v ) {
		ActivateAbility(Ability.Invincibility, 16);

		Transform instancedTransform = (Transform) Instantiate(FX_Invincible, transform.position, Quaternion.identity);	
		instancedTransform.parent = transform;
		SoundManager.Instance().PlaySound(transform.position, SFX_Invincible, 1);

   		ResetEnergy();
		scaleEnlarge = new Vector3(2, 2, 2);

		yield return new WaitForSeconds(16);
	
		scaleEnlarge = Vector3.zero;
		instancedTransform.particleEmitter.emit = false;
   		ResetEnergy();

		Destroy(instancedTransform.gameObject, 1);
	}

	public override IEnumerator PickedShrink( float v ) {
		ActivateAbility(Ability.Shrink, 600000);

		Transform instancedTransform = (Transform) Instantiate(FX_Invincible, transform.position, Quaternion.identity);	
		instancedTransform.parent = transform;
		// Shrinks x and y by 1.5: a base of 2 eases toward 0.5. ResetEnergy undoes it on respawn
		// or healing.
		scaleEnlarge = new Vector3(-1.5f, -1.5f, 0);

		yield return new WaitForSeconds(1);
	
		instancedTransform.particleEmitter.emit = false;
		Destroy(instancedTransform.gameObject, 1);
	}

	/// <summary>
	/// Speed lasts 30 s. An effect shows for the first second, and a second one appears at 26 s and
	/// stops emitting at 31 s.
	/// </summary>
	public override IEnumerator PickedSpeed( float v ) {
		ActivateAbility(Ability.Speed, 30);

		Transform instancedTransform = (Transform) Instantiate(FX_Invincible, transform.position, Quaternion.identity);	
		instancedTransform.parent = transform;

		yield return new WaitForSeconds(1);
   
		instancedTransform.particleEmitter.emit = false;
		Destroy(instancedTransform.gameObject, 1);

		yield return new WaitForSeconds(25);

		instancedTransform = (Transform) Instantiate(FX_Invincible, transform.position, Quaternion.identity);	
		instancedTransform.parent = transform;

		yield return new WaitForSeconds(5);
   
		instancedTransform.particleEmitter.emit = false;
		Destroy(instancedTransform.gameObject, 1);
	}

	public override void PickedShield( float v ) { ActivateAbility(Ability.Shield, 600000); }
	public override void PickedShuriken( float v ) { ActivateAbility(Ability.Shuriken, 600000); }
	public override void PickedSword( float v ) { ActivateAbility(Ability.Sword, 600000); }
	public override void PickedSuperAttack( float v ) { ActivateAbility(Ability.SuperAttack, 600000); }
	public override void PickedSpirit1( float v ) { ActivateAbility(Ability.Spirit1, 600000); }
	/// <summary>
	/// Adds the enemy's score value, multiplied by 10 in AddScore, if it has a StateMachine
	/// component, and always reports the kill.
	/// </summary>
	public override void KilledEnemy( GameObject obj ) {
		var sm = null as StateMachine;
		
		sm = obj.GetComponent("StateMachine") as StateMachine;
		if (sm) AddScore(sm.GetScoreValue());
		
		SendMessage("ListenerAddKill");
	}

	///////////////////////////////////
	public override void SetSpawnPoint( Vector3 p ) { this.SpawnPoint = p; }
	/// <summary>
	/// Velocity is cleared before moving, so the player does not carry momentum from the death into
	/// the respawn.
	/// </summary>
	public override void Spawn() { rigidbody.velocity = Vector3.zero; transform.position = this.SpawnPoint; }

	// Initialization
	
	public override void Start() {
		// InitSM runs first. The HUD rest positions are captured before PostStateUpdate starts
		// easing them, and ModifyEnergy(0) draws the starting bar.
		this.InitSM();
		
		scaleBase = transform.localScale;
		initPositionHUD_Coin = HUD_Coin.transform.localPosition;
		initPositionHUD_Score = HUD_Score.transform.localPosition;
		initPositionHUD_Energy = HUD_Energy.transform.parent.localPosition;
		initPositionHUD_Lifes = HUD_Lifes.transform.localPosition;
		initPositionHUD_PauseMenu = HUD_PauseMenu.transform.localPosition;
		ModifyEnergy(0);

		// Registers the hooks that run around each state update. They use Backpack and
		// FeatherFallEmitter, which are set up below.
		SetPreStateUpdate( PreStateUpdate );
		SetPostStateUpdate( PostStateUpdate );
		
		TriggerState( StateIdle );
	
		sprite.SetAllFrameAnchor(0.5f, 0.5f);

		Backpack = transform.Find("Backpack");
		Trail = transform.Find("TrailWind");
		// Feather-fall particles sit 0.75 below the player at z -3. They start inactive with
		// emission off until PickedFeatherFall activates the object.
		FeatherFallEmitter = (Transform) Instantiate(FX_FeatherFall, transform.position + new Vector3(0, -0.75f, -3), Quaternion.identity);
		FeatherFallEmitter.parent = transform;
		FeatherFallEmitter.particleEmitter.emit = false;	
		FeatherFallEmitter.gameObject.SetActive(false);
		
		SetSpawnPoint(transform.position);
	}
}

/*
 * Extends StateMachine for characters drawn with an AnimatedSprite on the same GameObject, and
 * faces them by flipping that sprite instead of negating localScale.x. The sprite component is
 * looked up on first use and cached. The class then declares empty virtual hooks for animations,
 * states, pickups, abilities and collisions. Their defaults do nothing: bools return false,
 * vectors return Vector3.zero, and coroutines end at once. Subclasses override the hooks they
 * need.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// A character drawn with an AnimatedSprite on the same object; it faces by the sprite's flip.
/// </summary>
[System.Serializable]
public class StateMachineAndSprite : StateMachine
{
	/// <summary>
	/// Cache behind the sprite property; it stays null until the first successful lookup.
	/// </summary>
	AnimatedSprite _sprite;

	protected AnimatedSprite sprite
	{
		get
		{
			// While no AnimatedSprite is found, every access repeats GetComponent and returns
			// null, so callers must check for null, as Reorient does.
			if (_sprite == null) _sprite = GetComponent(typeof(AnimatedSprite)) as AnimatedSprite;
			return _sprite;
		}
	}

	/// <summary>Faces the target: the sprite is flipped when it faces left.</summary>
	public override void Reorient(Vector3 target)
	{
		// Only the horizontal offset decides facing. For example, a target at x 3 seen from x 5
		// gives dx -2, so the sprite is flipped and faces left.
		float dx = target.x - transform.position.x;
		// A target at exactly the same x keeps the current facing, and a missing sprite leaves
		// nothing to flip.
		if (dx == 0.0f || sprite == null) return;
		// SetFlipX redraws only when the flag actually changes, so calling this every frame costs
		// nothing while the facing holds.
		sprite.SetFlipX(dx < 0.0f);
	}

	/// <summary>
	/// Frame-list hooks that a subclass fills with AnimatedSprite.SetFrames or PlayAnimation calls.
	/// </summary>
	public virtual void SetWalkFrames() { }
	public virtual void SetRunFrames() { }
	public virtual void SetIdleFrames() { }
	public virtual void SetSmallSlideFrames() { }
	public virtual void SetBigSlideFrames() { }
	public virtual void AnimationJump() { }
	public virtual void AnimationJumpFly() { }
	public virtual void AnimationFall() { }
	public virtual void AnimationLand() { }
	public virtual void AnimationLandBounce() { }
	public virtual void AnimationPunch() { }
	public virtual void AnimationPunch2() { }
	public virtual void AnimationUppercut() { }
	public virtual void AnimationUppercutFly() { }
	public virtual void AnimationJumpKick() { }
	public virtual void AnimationKickDown() { }
	public virtual void AnimationReverseKick() { }
	public virtual void AnimationSword() { }
	public virtual void AnimationWallKick() { }
	public virtual void AnimationReceive() { }
	public virtual void AnimationThrow() { }
	/// <summary>
	/// State methods take StateMachine.ENTER, UPDATE or EXIT and match StateHandler, so they can be
	/// passed to ChangeState, TriggerState or IsState.
	/// </summary>
	public virtual void StateStrike(int evt) { }
	public virtual void StateSwordStrike(int evt) { }
	public virtual void StateThrow(int evt) { }
	public virtual void StateJump(int evt) { }
	public virtual void StateFall(int evt) { }
	public virtual void StateLand(int evt) { }
	public virtual void StateReceiveHit(int evt) { }
	public virtual void StateDie(int evt) { }
	public virtual void StateEaten(int evt) { }
	public virtual void StateEndLevel(int evt) { }
	/// <summary>
	/// The default coroutine yields nothing, so StartCoroutine on it finishes in the same call.
	/// </summary>
	public virtual IEnumerator LevelEndCoroutine() { yield break; }
	public virtual void StateShowOff(int evt) { }
	public virtual IEnumerator ShowOffCoroutine() { yield break; }
	public virtual void StateCelebrate(int evt) { }
	public virtual IEnumerator CelebrateCoroutine() { yield break; }
	public virtual void StateRecoilInSurprise(int evt) { }
	public virtual IEnumerator RecoilInSurpriseCoroutine() { yield break; }
	public virtual bool IsNinjaDead() { return false; }
	public virtual bool IsEnergyFull() { return false; }
	public virtual void Goto(Vector3 pos) { }
	public virtual void Going(Vector3 pos) { }
	public virtual void Attack(AttackTarget at) { }
	public virtual void Throw(Vector3 pos) { }
	public virtual void OutOfWorld(float v) { }
	public virtual void ShowOff() { }
	public virtual void EndLevel() { }
	public virtual void Celebrate() { }
	public virtual void RecoilInSurprise() { }
	public virtual void Eaten(GameObject eater) { }
	public virtual void ShowHit(Collision collision) { }
	public virtual bool IsFinishingBlow() { return false; }
	public virtual void OnEnemyCollision(Collision collision, float contactDownAngle) { }
	public virtual void OnHurtCollision(Collision collision) { }
	/// <summary>
	/// Unity calls these by name on collision events; because they are virtual, an override in a
	/// subclass replaces the empty default.
	/// </summary>
	public virtual void OnCollisionEnter(Collision collision) { }
	public virtual void OnCollisionStay(Collision collisionInfo) { }
	public virtual bool IdleShowHud() { return false; }
	public virtual void ActivateHUD(bool v) { }
	public virtual Vector3 DivideVector3(Vector3 v1, Vector3 v2) { return Vector3.zero; }
	public virtual Vector3 MultiplyVector3(Vector3 v1, Vector3 v2) { return Vector3.zero; }
	/// <summary>
	/// The AnimatedSprite on this object sends FrameChanged through SendMessage with the new frame
	/// number each time the shown frame changes, so an override can time effects to specific
	/// frames.
	/// </summary>
	public virtual void FrameChanged(int f) { }
	public virtual Vector3 GetTargetPosition() { return Vector3.zero; }
	public virtual void SetNewPosition(Vector3 p) { }
	public virtual void NewPlayer() { }
	public virtual IEnumerator StartLevel(string levelName) { yield break; }
	public virtual void ResetEnergy() { }
	public virtual void ModifyEnergy(float v) { }
	public virtual void Equip(GameObject obj) { }
	public virtual void Unequip(GameObject obj) { }
	public virtual void UnequipAll() { }
	public virtual bool IsActiveAbility(Ability n) { return false; }
	public virtual void ActivateAbility(Ability n, float duration) { }
	public virtual void DeactivateAbility(Ability n) { }
	public virtual void DeactivateAbilities() { }
	/// <summary>
	/// The pickup hooks take the pickup's value, and three of them run as coroutines so an override
	/// can wait out an effect's duration.
	/// </summary>
	public virtual void PickedCoin(float v) { }
	public virtual void AddScore(float v) { }
	public virtual void ChangeLifes(float v) { }
	public virtual void PickedGreenGlass(float v) { }
	public virtual void PickedDoubleJump(float v) { }
	public virtual void PickedTripleJump(float v) { }
	public virtual void PickedInfiniteJump(float v) { }
	public virtual void PickedFeatherFall(float v) { }
	public virtual void PickedWallBounce(float v) { }
	public virtual void PickedWallBounceCannon(float v) { }
	public virtual IEnumerator PickedPinkGlass(float v) { yield break; }
	public virtual IEnumerator PickedShrink(float v) { yield break; }
	public virtual IEnumerator PickedSpeed(float v) { yield break; }
	public virtual void PickedShield(float v) { }
	public virtual void PickedShuriken(float v) { }
	public virtual void PickedSword(float v) { }
	public virtual void PickedSuperAttack(float v) { }
	public virtual void PickedSpirit1(float v) { }
	public virtual void KilledEnemy(GameObject obj) { }
	public virtual void SetSpawnPoint(Vector3 p) { }
	public virtual void Spawn() { }
}

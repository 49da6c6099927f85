using UnityEngine;

/// <summary>
/// A character drawn with a mesh; it faces by the sign of localScale.x (StateMachine.Reorient).
/// </summary>
[System.Serializable]
public class StateMachineAndMesh : StateMachine
{
	public virtual void AnimationFastWalk() { }
	public virtual void AnimationReceiveSmall() { }
	public virtual void AnimationReceiveBig() { }
	public virtual void AnimationAttack() { }
	public virtual void AnimationFastAttack() { }
	public virtual void AnimationNormalAttack() { }
	public virtual void VerifyState() { }
	public virtual void StateFastAttack(int evt) { }
	public virtual void StateAttack(int evt) { }
	public virtual void StateReceive(int evt) { }
	public virtual void StateUpSideDown(int evt) { }
	public virtual void StateTurtleFlip(int evt) { }
	public virtual void StateDead(int evt) { }
	public virtual void Bumped(GameObject obj) { }
}

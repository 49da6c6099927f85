using UnityEngine;
using System.Collections;

/// <summary>
/// Base of the characters: a state machine whose states are methods called with ENTER, UPDATE
/// or EXIT. Update runs the pre-update hook, the current state with UPDATE and the post-update
/// hook once a frame. Subclasses override Start without calling it, so the base sets itself up
/// lazily (EnsureInit) and not in its own Start.
/// </summary>
[System.Serializable]
public class StateMachine : MonoBehaviour
{
	public const int ENTER = 0;
	public const int UPDATE = 1;
	public const int EXIT = 2;

	public delegate void StateHandler(int evt);
	public delegate void StateUpdateHandler();

	// Seconds in the current state, and Time.time when it was entered.
	protected float stateTime = 0.0f;
	protected float stateStartTime = 0.0f;

	// The player (the object tagged "Player") and the main camera's CameraController.
	protected GameObject ninja;
	protected CameraController cameraController;

	StateHandler _state;
	StateUpdateHandler _preStateUpdate;
	StateUpdateHandler _postStateUpdate;
	bool _changingForDifferentState = false;

	public void InitSM()
	{
		EnsureInit();
		stateStartTime = Time.time;
		stateTime = 0.0f;
	}

	protected void EnsureInit()
	{
		if (ninja == null) ninja = GameObject.FindWithTag("Player");
		if (cameraController == null && Camera.main != null) {
			cameraController = Camera.main.GetComponent(typeof(CameraController)) as CameraController;
		}
	}

	void Update()
	{
		EnsureInit();
		stateTime = Time.time - stateStartTime;
		if (_preStateUpdate != null) _preStateUpdate();
		if (_state != null) _state(UPDATE);
		if (_postStateUpdate != null) _postStateUpdate();
	}

	/// <summary>Leaves the current state (EXIT) and enters s (ENTER); nothing when already in s.</summary>
	public void ChangeState(StateHandler s)
	{
		EnsureInit();
		if (_state != null && _state == s) return;
		SwitchState(s);
	}

	/// <summary>EXIT and ENTER even when s is the current state.</summary>
	public void TriggerState(StateHandler s)
	{
		EnsureInit();
		SwitchState(s);
	}

	void SwitchState(StateHandler s)
	{
		if (_state != null) {
			_changingForDifferentState = _state != s;
			_state(EXIT);
			_changingForDifferentState = false;
		}
		_state = s;
		stateStartTime = Time.time;
		stateTime = 0.0f;
		_state(ENTER);
	}

	public bool IsState(StateHandler s)
	{
		EnsureInit();
		return _state != null && _state == s;
	}

	/// <summary>During a state's EXIT: true unless the same state is being triggered again.</summary>
	public bool IsChangingForDifferentState()
	{
		return _changingForDifferentState;
	}

	public void SetPreStateUpdate(StateUpdateHandler f)
	{
		_preStateUpdate = f;
	}

	public void SetPostStateUpdate(StateUpdateHandler f)
	{
		_postStateUpdate = f;
	}

	/// <summary>True rate times a second on average.</summary>
	public bool RandomAction(float rate)
	{
		return Random.Range(0.0f, 1.0f) < rate * Time.deltaTime;
	}

	/// <summary>
	/// Scales a per-frame lerp factor to the frame time: the frame time in 60ths of a second, so 1
	/// at 60 fps and 2 at 30 fps.
	/// </summary>
	public float GetLerpFactor()
	{
		return Time.deltaTime * 60.0f;
	}

	/// <summary>Faces the target: a positive localScale.x faces right.</summary>
	public virtual void Reorient(Vector3 target)
	{
		float dx = target.x - transform.position.x;
		if (dx == 0.0f) return;
		Vector3 scale = transform.localScale;
		scale.x = Mathf.Sign(dx) * Mathf.Abs(scale.x);
		transform.localScale = scale;
	}

	// Overridden by the characters.

	public virtual void AnimationWalk() { }
	public virtual void AnimationIdle() { }
	public virtual void StateWalk(int evt) { }
	public virtual void StateIdle(int evt) { }
	public virtual void ReceiveHit(HitInfo hit) { }
	public virtual void PreStateUpdate() { }
	public virtual void PostStateUpdate() { }
	public virtual void Start() { }
	public virtual int GetReceiveMax() { return 0; }
	public virtual int GetReceiveCount() { return 0; }
	public virtual int GetScoreValue() { return 0; }
}

/*
 * Ends the level when the player reaches this object. That can happen through a trigger event,
 * through the player coming within 2 units during FixedUpdate, or through a Pick message. Every
 * route goes through FakeOnTriggerEnter, which acts only once. It disables the player with an
 * Enable message, then calls LevelManager's LevelComplete after _delay seconds.
 */
using UnityEngine;

public class EndLevelTrigger : MonoBehaviour
{
    public float _delay;
    private GameObject _player;
    private Transform _playerTransform;
    private Transform _transform;

	private bool _triggered;
	
    void Start()
    {
        // If no Player-tagged object exists, _playerTransform stays null and the distance check
        // never runs.
        _player = GameObject.FindWithTag("Player");
        if (_player != null)
        {
            _playerTransform = _player.transform;
        }
        _transform = this.transform;
		
		_triggered = false;
    }

    private float oldTimeScale;

    void Awake()
    {
        oldTimeScale = Time.timeScale;
    }

    // Kept each frame, so only the trigger events of the frame the time scale changes are dropped.
    void Update()
    {
        oldTimeScale = Time.timeScale;
    }
	
	void FixedUpdate()
	{
        if (_playerTransform != null)
        {
            // A squared distance below 4 means the player is less than 2 units away, with no
            // square root needed.
            if( ( _playerTransform.position - _transform.position ).sqrMagnitude < 4.0f )
            {
                FakeOnTriggerEnter();
            }
        }
	}

    void Pick()
    {
        FakeOnTriggerEnter();
    }

    void OnTriggerEnter(Collider other)
    {
        // Ignore this trigger if the level has just loaded
        float previousTimeScale = oldTimeScale;
        oldTimeScale = Time.timeScale;
        // The scale is stored before the comparison, so only the event in the frame the scale
        // changes is dropped.
        if (Time.timeScale != previousTimeScale)
        {
            return;
        }

        if (!other.gameObject.CompareTag("Player"))
        {
            return;
        }

        FakeOnTriggerEnter();
    }

    void FakeOnTriggerEnter()
    {
        if (!_triggered)
        {
            // The flag is set before Invoke, so contacts in later frames cannot schedule
            // LevelComplete again.
            _triggered = true;
            // This messages the player found by tag in Start, not the collider that triggered.
            _player.SendMessage("Enable", false);
            Invoke("LevelComplete", _delay);
        }
    }

    void LevelComplete()
    {
        LevelManager.Instance().LevelComplete();
    }
}

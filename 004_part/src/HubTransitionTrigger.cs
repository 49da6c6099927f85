using UnityEngine;

public class HubTransitionTrigger : MonoBehaviour
{
    public enum HubTransitionDestination
    {
        none, previous, next
    };
    public HubTransitionDestination destination;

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

    void OnTriggerEnter(Collider other)
    {
        // Ignore this trigger if the level has just loaded
        float previousTimeScale = oldTimeScale;
        oldTimeScale = Time.timeScale;
        if (Time.timeScale != previousTimeScale)
        {
            return;
        }

        if (other.gameObject.tag == "Player")
        {
            other.gameObject.SendMessage("Enable", false);
            
            // The player is disabled for either destination, but only next finishes the level.
            if (destination == HubTransitionDestination.previous)
            {
            }
            else if (destination == HubTransitionDestination.next)
            {
                LevelManager.Instance().LevelComplete();
            }
        }
    }
}

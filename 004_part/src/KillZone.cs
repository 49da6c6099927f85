using UnityEngine;

/// <summary>
/// Destroys enemies entering the trigger; other objects pass through unharmed.
/// </summary>
public class KillZone : MonoBehaviour
{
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

        if (other.gameObject.CompareTag("Enemy"))
        {
            Destroy(other.gameObject);
        }
    }
}

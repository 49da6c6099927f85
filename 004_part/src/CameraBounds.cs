using UnityEngine;

/// <summary>
/// A trigger zone whose collider box becomes part of the camera limits while the player is inside
/// it.
/// </summary>
public class CameraBounds : MonoBehaviour
{
    public bool _forceBoundsOnStart = false;

    private Vector3 _min;
    private Vector3 _max;
    private bool _dirty = true;

    private float oldTimeScale;

    /// <summary>
    /// Bounds are cached once; moving or resizing the collider later is not picked up.
    /// </summary>
    private void SetMinMax()
    {
        _min = this.collider.bounds.min;
        _max = this.collider.bounds.max;
        _dirty = false;
    }

    void Start()
    {
        SetMinMax();

        if (_forceBoundsOnStart)
        {
            GameObject main = GameObject.FindWithTag("MainCamera");
            if( main != null )
            {
                main.SendMessage("SetCameraMin", GetMin());
                main.SendMessage("SetCameraMax", GetMax());
            }
        }
    }

    void Awake()
    {
        oldTimeScale = Time.timeScale;
    }

    // Kept each frame, so only the trigger events of the frame the time scale changes are dropped.
    void Update()
    {
        oldTimeScale = Time.timeScale;
    }

    /// <summary>
    /// If the time scale changed since the last frame, the event is dropped and only the stored
    /// scale is updated.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        // Ignore this bounds if the level has just loaded
        float previousTimeScale = oldTimeScale;
        oldTimeScale = Time.timeScale;
        if (Time.timeScale != previousTimeScale)
        {
            return;
        }

        if (other.gameObject.tag == "Player")
        {
            BoundsManager.Instance().AddCameraBounds(this);
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Ignore this bounds if the level has just loaded
        float previousTimeScale = oldTimeScale;
        oldTimeScale = Time.timeScale;
        if (Time.timeScale != previousTimeScale)
        {
            return;
        }

        if (other.gameObject.tag == "Player")
        {
            // Leaving the zone shrinks the merged limits back to the remaining zones.
            BoundsManager.Instance().RemoveCameraBounds(this);
        }
    }

    public Vector3 GetMin()
    {
        if (_dirty)
        {
            SetMinMax();
        }
        return _min;
    }

    public Vector3 GetMax()
    {
        if (_dirty)
        {
            SetMinMax();
        }
        return _max;
    }
}

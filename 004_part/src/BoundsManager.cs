/*
 * Keeps the merged box of the camera-bounds volumes the player is inside, and passes it to the
 * main camera. CameraBounds triggers call AddCameraBounds and RemoveCameraBounds, and each call
 * rebuilds the box from the whole list. The result is sent as SetCameraMin and SetCameraMax to the
 * object tagged MainCamera, and BoundsEnforcer reads the same box through GetMin and GetMax. A box
 * with zero min and zero max means no bounds.
 */
using UnityEngine;
using System.Collections;

public class BoundsManager : MonoBehaviour
{
    private static BoundsManager _instance = null;
    /// <summary>
    /// Built on first use. AddComponent runs Awake at once, so the list exists before any caller
    /// adds to it.
    /// </summary>
    public static BoundsManager Instance()
    {
        if( _instance == null )
        {
            GameObject singletonObject = new GameObject("BoundsManagerSingleton");
            _instance = (BoundsManager) singletonObject.AddComponent("BoundsManager");
        }
        return _instance;
    }

    private ArrayList _activeCameraBounds;
    private Vector3 _cameraMin;
    private Vector3 _cameraMax;

    void Awake()
    {
        _activeCameraBounds = new ArrayList();
        _cameraMin = Vector3.zero;
        _cameraMax = Vector3.zero;
    }

    public void AddCameraBounds(CameraBounds cameraBounds)
    {
        _activeCameraBounds.Add(cameraBounds);
        RecomputeCameraBounds();
    }

    public void RemoveCameraBounds(CameraBounds cameraBounds)
    {
        // ArrayList.Remove takes out only the first match, and Add does not check for duplicates,
        // so each enter needs its own exit.
        _activeCameraBounds.Remove(cameraBounds);
        RecomputeCameraBounds();
    }

    private void RecomputeCameraBounds()
    {
        GameObject mainCamera = GameObject.FindWithTag("MainCamera");
        // The reset means an empty list leaves the zero box, which BoundsEnforcer skips.
        _cameraMin = Vector3.zero;
        _cameraMax = Vector3.zero;
        foreach (object o in _activeCameraBounds)
        {
            CameraBounds cameraBounds = (CameraBounds) o;
            Vector3 otherMin = cameraBounds.GetMin();
            Vector3 otherMax = cameraBounds.GetMax();

            // While the box is all zero, the next volume is copied in. After that, volumes are
            // merged: (0,0)–(10,5) with (8,-2)–(20,4) gives (0,-2)–(20,5).
            if (_cameraMin == Vector3.zero && _cameraMax == Vector3.zero)
            {
                _cameraMin = otherMin;
                _cameraMax = otherMax;
            }
            else
            {
                _cameraMin = Vector3.Min(otherMin, _cameraMin);
                _cameraMax = Vector3.Max(otherMax, _cameraMax);
            }
        }

        // Notify the camera of the changes
        mainCamera.SendMessage("SetCameraMin", _cameraMin);
        mainCamera.SendMessage("SetCameraMax", _cameraMax);
    }

    public Vector3 GetMin()
    {
        return _cameraMin;
    }

    public Vector3 GetMax()
    {
        return _cameraMax;
    }
}

using UnityEngine;

public class BoundsEnforcer : MonoBehaviour
{
    public float _buffer = 1.0f;

    /// <summary>
    /// Runs after all Update calls so the clamp applies to this frame's final movement.
    /// </summary>
    void LateUpdate()
    {
        Vector3 min = BoundsManager.Instance().GetMin();
        Vector3 max = BoundsManager.Instance().GetMax();

        // The values of Zero mean that the cameraMin and cameraMax values don't contain
        // bounds yet... skip all calculations
        if (min == Vector3.zero && max == Vector3.zero)
        {
            return;
        }

        Vector3 position = gameObject.transform.position;
        bool changed = false;

        // Sometimes the 'CameraMin' value get's put way off screen. If this is the case, we should
        // ignore the camera min/maxes...
        if (position.x < min.x && Mathf.Abs(position.x - min.x) > 10.0f)
        {
            return;
        }
        if (position.x > max.x && Mathf.Abs(position.x - max.x) > 10.0f)
        {
            return;
        }
        if (position.y < min.y && Mathf.Abs(position.y - min.y) > 10.0f)
        {
            return;
        }
        if (position.y > max.y && Mathf.Abs(position.y - max.y) > 10.0f)
        {
            return;
        }

        // Keeps _buffer units inside horizontally; with min.x 0 and buffer 1, x 0.5 becomes 1.
        if (position.x - _buffer < min.x)
        {
            position.x = min.x + _buffer;
            changed = true;
        }

        if (position.x + _buffer > max.x)
        {
            position.x = max.x - _buffer;
            changed = true;
        }

        // Only the top edge is clamped vertically, so the object can still fall below min.y.
        if (position.y > max.y)
        {
            position.y = max.y;
            changed = true;
        }

        if (changed)
        {
            gameObject.transform.position = position;
        }
    }
}

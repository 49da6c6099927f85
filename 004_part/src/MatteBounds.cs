/*
 * On first use, reads this object's collider box and widens each side by 0.08 × aspect/1.5 of its
 * size. It then destroys the collider, and GetMin and GetMax return the cached values from then
 * on.
 */
using UnityEngine;

public class MatteBounds : MonoBehaviour
{
    private Vector3 _min;
    private Vector3 _max;
    private bool _dirty = true;

    private void SetMinMax()
    {
        float aspect = (float)Screen.width / (float)Screen.height;
        // At a 3:2 screen this is 8%, and at 16:9 it is about 9.5%.
        float bufferPercent = 0.08f * aspect / 1.5f;
        Vector3 boundsSize = this.collider.bounds.max - this.collider.bounds.min;
        _min = this.collider.bounds.min - bufferPercent * boundsSize;
        _max = this.collider.bounds.max + bufferPercent * boundsSize;
        // Once the collider is gone the box cannot be read again. _dirty stops a second attempt.
        Object.Destroy(this.collider);

        _dirty = false;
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

/*
 * Moves this object within the area of the MatteBounds object, following the main camera. Start
 * reads the bounds and, at iPhone 5 resolution, widens them by 8% per side. It then scales this
 * object by aspect/1.5 and uses the rendered size to work out the range its centre may take.
 * LateUpdate finds how far the camera is through its possible travel, and places the object at the
 * same fraction of its own range.
 */
using UnityEngine;

public class Matte : MonoBehaviour
{
    private GameObject _camera;
    private float _xmin;
    private float _xmax;
    private float _ymin;
    private float _ymax;

    private Vector3 _boundsMin = Vector3.zero;
    private Vector3 _boundsMax = Vector3.zero;

    private float _sizex;
    private float _sizey;

    public MatteAlignment matteAlignment;

    void Start()
    {
        // Find the matte bounds object.
        GameObject matteBounds = GameObject.Find("MatteBounds");
        if( matteBounds == null )
        {
            Debug.LogError("No object named 'MatteBounds' found in scene!");
            // Debug.Break pauses the editor. Returning here leaves _camera null, so LateUpdate
            // does nothing.
            Debug.Break();
            return;
        }

        // Get the matte bounds.
        MatteBounds bounds = (MatteBounds)matteBounds.GetComponent("MatteBounds");
        if( bounds == null )
        {
            Debug.LogError("The 'MatteBounds' object should have the 'MatteBounds' script");
            Debug.Break();
            return;
        }

        float bufferPercent = 0;
        if (DeviceTest.GetDeviceResolutionType() == DeviceTest.DeviceResolutionType.eResolutionIphone5)
        {
            bufferPercent = 0.08f;
        }

        Vector3 boundsSize = bounds.GetMax() - bounds.GetMin();
        // For example, bounds 100 units wide with bufferPercent 0.08 become 116 wide, with 8 added
        // to each side.
        _boundsMin = bounds.GetMin() - boundsSize * bufferPercent;
        _boundsMax = bounds.GetMax() + boundsSize * bufferPercent;

        float aspect = (float)Screen.width / (float)Screen.height;

        // Uniform scale relative to a 3:2 screen. At 16:9 (about 1.778) the object grows by about
        // 1.185, and at 3:2 it stays the same.
        Vector3 scaleCorrection = new Vector3(aspect / 1.5f, aspect / 1.5f, aspect / 1.5f);
        Debug.Log("Correction = " + aspect / 1.5f);
        scaleCorrection.Scale(this.transform.localScale);
        this.transform.localScale = scaleCorrection;

        // Figure out the size of the model
        Vector3 size = this.renderer.bounds.max - this.renderer.bounds.min;
        _sizex = size.x;
        _sizey = size.y;

        // The centre stays half the object's size inside the widened bounds, so its edges meet the
        // bounds at either limit. At iPhone 5 resolution, x gets an extra bufferPercent of the
        // width each way.
        _xmin = _boundsMin.x + _sizex / 2 - bufferPercent * _sizex;
        _xmax = _boundsMax.x - _sizex / 2 + bufferPercent * _sizex;
        _ymin = _boundsMin.y + _sizey / 2;
        _ymax = _boundsMax.y - _sizey / 2;
        _camera = GameObject.FindWithTag("MainCamera");
    }

    void LateUpdate()
    {
        // Keep it updated with the camera
        if (_camera != null && _camera.transform != null && Camera.main != null)
        {
            Vector3 camPos = _camera.transform.position;
            float orthoSize = Camera.main.orthographicSize;
            float ratio = (float) Screen.width / (float) Screen.height;
            // An orthographic camera sees orthoSize×aspect to each side and orthoSize above and
            // below. These limits are where the camera's view touches the bounds.
            float cameraXMin = _boundsMin.x + orthoSize * ratio;
            float cameraXMax = _boundsMax.x - orthoSize * ratio;
            float cameraYMin = _boundsMin.y + orthoSize;
            float cameraYMax = _boundsMax.y - orthoSize;

            // For example, with limits 10 and 30 and the camera at 25, this gives 0.75, so the
            // object sits 75% of the way from _xmin to _xmax.
            float xlerp = Mathf.Clamp((camPos.x - cameraXMin) / (cameraXMax - cameraXMin), 0,1);
            float ylerp = Mathf.Clamp((camPos.y - cameraYMin) / (cameraYMax - cameraYMin), 0,1);

            float position_x = _xmin + (_xmax - _xmin) * xlerp;
            // Any other alignment leaves y at 0.
            float position_y = 0;
            if (matteAlignment == MatteAlignment.top)
            {
                position_y = _ymin + (_ymax - _ymin) * ylerp;
            }
            else if (matteAlignment == MatteAlignment.bottom)
            {
                // This follows the camera's lower edge. At ylerp 0 the object's bottom edge sits
                // on that edge. At ylerp 1 its top edge does, so the object rises into view as the
                // camera goes lower.
                position_y = camPos.y - orthoSize - 0.5f * _sizey + (1 - ylerp) * _sizey;
            }
            
            this.transform.position = new Vector3(position_x, position_y, this.transform.position.z);
        }
    }
}

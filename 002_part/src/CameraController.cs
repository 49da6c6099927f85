/*
 * Follows a target GameObject with an orthographic camera, easing Y, leading X by the target's
 * rigidbody X velocity, easing zoom toward a target size and clamping to level bounds. LateUpdate
 * runs UpdateCamera first, then centres and scales the HUD on the result and sends UpdateMatte to
 * every object tagged Matte. With the lock on, X only moves once the target drifts far from
 * centre. Start must run before the other methods, since it sets the shared camera reference.
 */
using UnityEngine;

[System.Serializable]
public class CameraController : MonoBehaviour {
	public bool _cameraLock;
	public float _cameraDampingX;
	public float _cameraDampingY;
	public Transform HUD;
	public Transform HUD_TL;
	public Transform HUD_TR;
	public Transform HUD_BL;
	public Transform HUD_BR;
	private GameObject _targetObject;
	private float _cameraOffsetX;
	private float _targetVelocity;
	private float _targetOrtograhicSize;
	private float _offsetY;
	/// <summary>
	/// Limits HUD corner placement to the first LateUpdate.
	/// </summary>
	private bool _mustSetupHUDPosition;
	[System.NonSerialized]
	public static Camera _camera;
	/// <summary>
	/// Both left at zero means no level bounds, and UpdateCamera falls back to fixed wide limits.
	/// </summary>
	private Vector3 cameraMin;
	private Vector3 cameraMax;
	
	public CameraController() {
		_cameraDampingX = 0.2f;
		_cameraDampingY = 0.05f;
		_targetOrtograhicSize = 5.0f;
		_offsetY = 1.0f;
		_mustSetupHUDPosition = true;
		cameraMin = Vector3.zero;
		cameraMax = Vector3.zero;
	}
	
	// Use this for initialization
	public virtual void Start() {
		// Clears any target set before Start ran, so SetTarget has to come after it.
		_targetObject = null;
		_camera = camera;
	}
	
	public virtual void SetTarget(GameObject target) {
		_targetObject = target;
	}
	
	public virtual void SnapToTarget() {
		if (_targetObject) {
			// CAMERA POSITION
			Vector3 position = transform.position;
			position.x = _targetObject.transform.position.x;
			transform.position = position;
			position = transform.position;
			position.y = _targetObject.transform.position.y + _offsetY;
			transform.position = position;
		}
	
		_camera.orthographicSize = _targetOrtograhicSize;
	}
	
	public virtual void LateUpdate() {
		UpdateCamera();
		float cameraZoom = _camera.orthographicSize;
		float cameraZRotation = transform.eulerAngles.z;
		Vector3 cameraPosition = transform.position;
		HUD.transform.position = cameraPosition;
		// Scale is 1 at orthographic size 5.5, so the HUD grows and shrinks with zoom.
		HUD.transform.localScale = new Vector3(cameraZoom / 5.5f, cameraZoom / 5.5f, 1);
		if (_mustSetupHUDPosition) {
			// Corners sit 1.35 × size out horizontally, ±size vertically and 2 units further along
			// Z; later zoom changes don't move them here.
			float hudOffsetX = cameraZoom * 1.35f;
			HUD_TL.transform.position = cameraPosition + new Vector3(-hudOffsetX, cameraZoom, 2);
			HUD_TR.transform.position = cameraPosition + new Vector3(hudOffsetX, cameraZoom, 2);
			HUD_BL.transform.position = cameraPosition + new Vector3(-hudOffsetX, -cameraZoom, 2);
			HUD_BR.transform.position = cameraPosition + new Vector3(hudOffsetX, -cameraZoom, 2);
			_mustSetupHUDPosition = false;
		}
		foreach (GameObject matte in GameObject.FindGameObjectsWithTag("Matte"))
			matte.SendMessage("UpdateMatte", SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void UpdateCamera() {
		if (_targetObject) {
			Vector3 targetPos = _targetObject.transform.position;
			Vector3 position;
			if (!_cameraLock) {
				// Y AXIS
				float newY = Mathf.Lerp(transform.position.y, targetPos.y + _offsetY, _cameraDampingY);
				position = transform.position;
				position.y = newY;
				transform.position = position;
	
				// XVELOCITY CAMERA OFFSET
				_targetVelocity = 0;
				if (_targetObject.rigidbody)
					_targetVelocity = Mathf.Lerp(_targetVelocity, _targetObject.rigidbody.velocity.x, 0.1f);
				_cameraOffsetX = Mathf.Lerp(_cameraOffsetX, _targetVelocity * 8.0f * 0.65f, 0.1f);
				//CAMERA X AXIS ( with velocity offset )
				float xTarget = targetPos.x + _cameraOffsetX;
				float newX = Mathf.Lerp(transform.position.x, xTarget, _cameraDampingX);
				position = transform.position;
				position.x = newX;
				transform.position = position;
			} else {
				// Locked, the camera holds still until the target is more than 0.8 × orthographic
				// size away horizontally, then chases it at a rate scaled by frame time.
				if (Mathf.Abs(targetPos.x - transform.position.x) > (_camera.orthographicSize * 0.8f)) {
					float newX = Mathf.Lerp(transform.position.x, targetPos.x, 5.0f * Time.deltaTime);
					position = transform.position;
					position.x = newX;
					transform.position = position;
				}
			}
			_camera.orthographicSize = Mathf.Lerp(_camera.orthographicSize, _targetOrtograhicSize, 0.05f);
			// A zero vector in either bound counts as unset.
			if (cameraMin == Vector3.zero || cameraMax == Vector3.zero) {
				position = transform.position;
				position.x = Mathf.Clamp(transform.position.x, -1000.0f, 1000.0f);
				transform.position = position;
				position = transform.position;
				position.y = Mathf.Clamp(transform.position.y, -30.0f, 400.0f);
				transform.position = position;
				return;
			}
			// Visible half-width is size × aspect. If the bounds are narrower than the view, size
			// shrinks by half the overlap and both limits meet at the middle: bounds 0..10, size
			// 5, aspect 1.5 give limits 7.5 and 2.5, then size 2.5 and both limits 5.
			float aspect = ((float)Screen.width) / Screen.height;
			float fCameraMinX = cameraMin.x + _camera.orthographicSize * aspect;
			float fCameraMaxX = cameraMax.x - _camera.orthographicSize * aspect;
			if (fCameraMaxX < fCameraMinX) {
				float gap = fCameraMinX - fCameraMaxX;
				_camera.orthographicSize -= (gap / 2.0f);
				fCameraMinX = fCameraMaxX = (fCameraMinX + fCameraMaxX) / 2;
			}
			// Uses the size possibly reduced above; the next frame's lerp toward the target size
			// starts from it.
			float fCameraMinY = cameraMin.y + _camera.orthographicSize;
			float fCameraMaxY = cameraMax.y - _camera.orthographicSize;
			if (fCameraMaxY < fCameraMinY) {
				float gap = fCameraMinY - fCameraMaxY;
				_camera.orthographicSize -= (gap / 2.0f);
				fCameraMinY = fCameraMaxY = (fCameraMinY + fCameraMaxY) / 2;
			}
			position = transform.position;
			position.x = Mathf.Clamp(transform.position.x, fCameraMinX, fCameraMaxX);
			transform.position = position;
			position = transform.position;
			position.y = Mathf.Clamp(transform.position.y, fCameraMinY, fCameraMaxY);
			transform.position = position;
		}
	}
	
	public virtual void SetCameraLock(bool @lock) {
		_cameraLock = @lock;
		// Clears the velocity lead, so unlocking later starts without a stale offset.
		if (@lock)
			_cameraOffsetX = 0;
	}
	
	public virtual void SetTargetOrtograhicSize(float v) {
		_targetOrtograhicSize = v;
	}
	
	public virtual float GetTargetOrtograhicSize() {
		return _targetOrtograhicSize;
	}
	
	public virtual void SetCameraMin(Vector3 min) {
		cameraMin = min;
	}
	
	public virtual void SetCameraMax(Vector3 max) {
		cameraMax = max;
	}
	
	/// <summary>
	/// Zero means unset, restoring the fixed wide clamp.
	/// </summary>
	public virtual void ResetCameraBounds() {
		cameraMin = Vector3.zero;
		cameraMax = Vector3.zero;
	}
}

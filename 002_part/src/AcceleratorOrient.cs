/*
 * Rotates this object about Z to follow device tilt from the accelerometer, snapped to quarter
 * turns. Update runs whichever method UpdateCamera holds; a left mouse press swaps in
 * EditorCamera, which holds rotation at zero until SetPlayerCamera restores tilt tracking.
 */
using UnityEngine;

[System.Serializable]
public class AcceleratorOrient : MonoBehaviour {
	public float acceleratorDamping;
	public float rotationDamping;
	public float angularDamping;
	private System.Action UpdateCamera;
	private Vector3 accRaw;
	private Vector3 accVec;
	private Vector3 upVector;
	private float angleCompass;
	private float angleElevation;
	private float angleRoll;
	/// <summary>
	/// While true, the next compass update jumps straight to the measured angle instead of easing;
	/// PlayerCamera clears it after that update.
	/// </summary>
	private bool lostAngle;
	private float moveFast;
	private bool UsingMouse;
	
	public AcceleratorOrient() {
		acceleratorDamping = 0.05f;
		rotationDamping = 0.05f;
		angularDamping = 0.05f;
		UpdateCamera = new System.Action(this.PlayerCamera);
		lostAngle = true;
	}
	
	/// <summary>
	/// Wraps angle into [min, max] by adding or subtracting the range width, e.g. ClampAngle(-30,
	/// 0, 360) gives 330 and ClampAngle(400, 0, 360) gives 40.
	/// </summary>
	public virtual float ClampAngle(float angle, float min, float max) {
		float deltaAngle = max - min;
		while (angle < min)
			angle += deltaAngle;
		while (angle > max)
			angle -= deltaAngle;
		return angle;
	}
	
	public virtual void Awake() {
	}
	
	public virtual void Update() {
		// The delegate runs before the mouse check, so a switch made this frame takes effect next
		// frame.
		UpdateCamera();
	
		// cancel angle if mouse is used
		if (Input.GetMouseButton(0))
			SetEditorCamera();
	}
	
	public virtual void PlayerCamera() {
		Vector3 lastAcc = accRaw;
		// Android filters
		accRaw = Input.acceleration.normalized;
		Vector3 lowPassFilter = (accRaw - lastAcc);
		moveFast = 1.0f;
	
		accVec = Vector3.Slerp(accVec, new Vector3(accRaw.x, -accRaw.z, accRaw.y), acceleratorDamping);
	
		angleElevation = Mathf.Lerp(angleElevation, ClampAngle(Vector3.Angle(Vector3.forward, accRaw) - 90, -90, 90), moveFast * angularDamping);
	
		Quaternion lastRotation = transform.rotation;
		// At 60 degrees or more of smoothed elevation, the compass angle and rotation keep their
		// last values.
		if (angleElevation >= 60.0f)
			return;
		angleCompass = ClampAngle(Mathf.LerpAngle(angleCompass, Vector3.Angle(Vector3.up, new Vector3(accRaw.x, accRaw.y, 0)) * (accRaw.x >= 0 ? -1 : 1), lostAngle ? 1 : moveFast * angularDamping), 0, 360);
		// Nearest quarter turn: a compass of 100 snaps to 90, giving Z rotation 0; 170 snaps to
		// 180, giving -90.
		float snappedCompass = Mathf.Round(angleCompass / 90f) * 90f;
		angleRoll = ClampAngle(90 - angleCompass, 0, 360);
		lostAngle = false;
		transform.rotation = Quaternion.Euler(0.0f, 0.0f, -snappedCompass+90);
	}
	
	public virtual void EditorCamera() {
		transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
	}
	
	public virtual void SetPlayerCamera() {
		UpdateCamera = new System.Action(this.PlayerCamera);
	}
	
	public virtual void SetEditorCamera() {
		UpdateCamera = new System.Action(this.EditorCamera);
	}
}

using UnityEngine;

[System.Serializable]
public class TriggerEnterToParent : MonoBehaviour {
	private float oldTimeScale;
	
	public virtual void Awake() {
		oldTimeScale = Time.timeScale;
	}
	
	public virtual void Update() {
		oldTimeScale = Time.timeScale;
	}
	
	/// <summary>
	/// Forwards only when the time scale is unchanged since the last frame, so a hit in the frame a
	/// pause ends is dropped.
	/// </summary>
	public virtual void OnTriggerEnter(Collider other) {
		float lastTimeScale = oldTimeScale;
		oldTimeScale = Time.timeScale;
		if (Time.timeScale != lastTimeScale)
			return;
		transform.parent.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
	}
}

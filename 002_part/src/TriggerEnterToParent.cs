using UnityEngine;

[System.Serializable]
public class TriggerEnterToParent : MonoBehaviour {
	private float oldTimeScale;
	
	public virtual void Awake() {
		oldTimeScale = Time.timeScale;
	}
	
	/// <summary>
	/// Forwards only when the time scale is unchanged since the last trigger or Awake, so the first
	/// hit after a pause is dropped.
	/// </summary>
	public virtual void OnTriggerEnter(Collider other) {
		float lastTimeScale = oldTimeScale;
		oldTimeScale = Time.timeScale;
		if (Time.timeScale != lastTimeScale)
			return;
		transform.parent.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
	}
}

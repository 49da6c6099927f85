using UnityEngine;

/// <summary>
/// calls a script when triggered by ninja 
/// </summary>
public class ScriptDetector : MonoBehaviour
{
	/// <summary>
	/// true if the detector should only trigger once
	/// </summary>
	public bool triggerOnce = true;
	
	/// <summary>
	/// name of the script to trigger
	/// </summary>
	public string scriptName = "RunScript";
	
	/// <summary>
	/// true if the script has already been triggered
	/// </summary>
	private bool triggered = false;
	
	/// <summary>
	/// Remembers the time scale of the last frame so a change can be detected on a trigger.
	/// </summary>
	private float oldTimeScale = 0.0f;
	
	private void Awake()
	{
		oldTimeScale = Time.timeScale;		
	}
	
	private void Update()
	{
		oldTimeScale = Time.timeScale;
	}
	
	void OnTriggerEnter(Collider other)
	{
		float previousTimeScale = oldTimeScale;
		// Stored before the checks so the skipped frame still updates the remembered scale.
		oldTimeScale = Time.timeScale;

		// Ignore triggers on the frame the time scale changes
		if(Time.timeScale != previousTimeScale)
		{
			return;
		}
		
		if(other.gameObject.tag != "Player")
		{
			return;
		}
		
		// triggered is set even when the message is not sent, so a one-shot detector fires at most
		// once.
		if(!triggerOnce || !triggered)
		{
			// Call the method named scriptName on the object
			SendMessage(scriptName, SendMessageOptions.RequireReceiver);
		}
		
		triggered = true;		
	}
}

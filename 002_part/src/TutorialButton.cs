/*
 * Pulses a marker's scale and optionally pins it at a HUD-scaled offset; it hides while the object
 * linked at Start still exists.
 */
using UnityEngine;

[System.Serializable]
public class TutorialButton : MonoBehaviour
{
	public bool FixToScreen;
	public Vector3 ScreenPosition = Vector3.zero;
	public Transform LinkedObject;
	private bool hasLinkedObject = false;
	private Vector3 initScale = Vector3.one;
	private GameObject HUD;
	
	// Use this for initialization
	public void Start ()
	{
		initScale = transform.localScale;
		HUD = GameObject.Find("HUD");
		if(LinkedObject)
			hasLinkedObject = true;
	}
	
	public void OnEnable ()
	{
		Vector3 position = transform.position;
		position.z = -4f;
		transform.position = position;
		// On the first enable this runs before Start, so hasLinkedObject is still false and the
		// renderer shows.
		renderer.enabled = !hasLinkedObject || LinkedObject == null;
	}
	
	public void OnDisable ()
	{
		
	}
	
	// Update is called once per frame
	public void LateUpdate ()
	{
		renderer.enabled = !hasLinkedObject || LinkedObject == null;
		if(FixToScreen && HUD)
		{
			Vector3 position = HUD.transform.position + HUD.transform.localScale.x * ScreenPosition;
			position.z = -4f;
			transform.position = position;
		}
		
		// One-second sine cycle: at Time.time 0.25 the scale peaks at 1.1 times initScale.
		transform.localScale = Mathf.Sin(Time.time*Mathf.PI*2)*0.1f*initScale + initScale;
		Vector3 scale = transform.localScale;
		scale.z = 1f;
		transform.localScale = scale;
	}
}

using UnityEngine;

/// <summary>
/// Forces this camera to a 4:3 aspect whatever the screen shape.
/// </summary>
public class IntroCamera : MonoBehaviour {
	// Use this for initialization
	void Start () {
		Camera thisCamera = gameObject.camera;
		if (thisCamera != null)
		{
			thisCamera.aspect = 4.0f/3.0f;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

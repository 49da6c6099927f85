/*
 * Plays the intro until a touch, a mouse press, the PlayStation X, Circle or Start button, or the
 * end of its animation. It then shows a localized loading label and loads NotificationScene.
 * Update only raises _startLoading; OnGUI draws the label and starts the load, and _isLoading
 * stops LoadLevel from being called again on later GUI passes.
 */
using UnityEngine;

public class IntroScreen : MonoBehaviour {
	GameObject _camera;
	private bool _firstFrame;
	
	private bool _startLoading;
	
	private bool _isLoading;
	
	public Font _font;
	public Font _FontHD;
	public Font _FontVeryHD;

	GUIStyle MediumCenteredLabelText( Color color ){
		GUIStyle style= new GUIStyle(GUI.skin.label);	
		style.alignment= TextAnchor.MiddleCenter;
		style.normal.textColor = color;
		// IsHDDevice is tested first, so a device for which both checks hold gets the HD font.
		if (DeviceTest.IsHDDevice ()) {
			style.font = _FontHD;
		} else if(DeviceTest.IsVeryHDDevice ()){
			style.font = _FontVeryHD;
		}else{
			style.font = _font;
		}
		return style;
	}
		
	void Start () {
		_camera = GameObject.FindWithTag("MainCamera");
		_firstFrame = true;
		_startLoading = false;
		_isLoading = false;
	}
	
	void Update () {
		if(_firstFrame) {
			_camera.SendMessage("FadeIn", 10);
		}
		_firstFrame = false;
		
		if (Input.touchCount > 0 || Input.GetMouseButton(0)) {
			Done();
		}
		
		if (Input.GetKeyDown(PlayStationInput.XButton) || Input.GetKeyDown(PlayStationInput.CircleButton) || Input.GetKeyDown(PlayStationInput.StartButton)) {
			Done();
		}
		
		if(!animation.isPlaying) {
			Done();
		}
	}
	
	private void Done() {
		_startLoading = true;
	}
	
	private void OnGUI() {
		if(_startLoading) {
			GUI.Label(MenuPage.ScaledRect(100,274, 280, 40, true), Localization.Translate("LOADING..."), MediumCenteredLabelText(Color.black));
			
			if (!_isLoading) {
				Application.LoadLevel("NotificationScene");
			}
			_isLoading = true;
		}
	}
}

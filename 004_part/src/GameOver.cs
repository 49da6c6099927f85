/*
 * Runs the game-over screen. Start fades the camera, the game-over texture appears after 1 second,
 * and 2 seconds later the state becomes touch. That state shows a blinking prompt and a
 * full-screen invisible button that calls LevelFailed.
 */
using System.Collections;
using UnityEngine;

public class GameOver : MonoBehaviour 
{
	public Texture _gameOver;
	
	public Font _font;
	public Font _FontHD;
	public Font _FontVeryHD;

	private State state = State.none;
	
	void Start ()
	{
		StartCoroutine(NinjaDropDead());
	}
	
	private IEnumerator NinjaDropDead()
	{
		GameObject camera = GameObject.FindWithTag("MainCamera");
		camera.SendMessage("FadeOut");

		yield return new WaitForSeconds(1);

		state = State.text;

		yield return new WaitForSeconds(2);

		state = State.touch;

		yield return new WaitForFixedUpdate();
	}

	private enum State {none, text, touch};

	private GUIStyle MediumCenteredLabelText()
	{
		GUIStyle style = new GUIStyle(GUI.skin.label);
		style.alignment = TextAnchor.MiddleCenter;
		
		// IsHDDevice is checked first, so the very-HD font is used only when that check is false.
		if(DeviceTest.IsHDDevice())
			style.font = _FontHD;
		else if(DeviceTest.IsVeryHDDevice())
			style.font = _FontVeryHD;
		else			
			style.font = _font;
		
		return style;
	}

	private GUIStyle InvisibleButton()
	{
		return new GUIStyle(GUI.skin.button) {normal = {background = null}, hover={background = null}, active = {background = null}};
	}
	
	private void OnGUI()
	{
		if (state == State.text || state == State.touch)
		{
			GUI.DrawTexture(MenuPage.ScaledRect(0, 40, 480, 240, false), _gameOver, ScaleMode.StretchToFill, true);
		}

		if (state == State.touch)
		{
			// Shown during the first second of each 2-second cycle: at 3.4 s the remainder is 1.4,
			// so the prompt is hidden.
			if (Time.time % 2 < 1)
			{
				if(!PlayStationInput.PSPhoneSlided)
				{
					GUI.Label(MenuPage.ScaledRect(60, 274, 360, 40, false), Localization.Translate("Touch anywhere to continue"), MediumCenteredLabelText());
				}
				else
				{
					GUI.Label(MenuPage.ScaledRect(60, 274, 360, 40, false), Localization.Translate("Press Start to continue"), MediumCenteredLabelText());
				}
			}

			if (GUI.Button(MenuPage.ScaledRect(0, 0, 480, 320, false), string.Empty, InvisibleButton()))
			{
				LevelManager.Instance().LevelFailed();
			}
		}
	}

	void Update()
	{
		// Unlike the button, these keys are read in every state, including before the prompt
		// appears.
		if (Input.GetKeyDown(PlayStationInput.XButton) || Input.GetKeyDown(PlayStationInput.StartButton))
		{
			LevelManager.Instance().LevelFailed();
		}
	}
}

/*
 * Title screen page that starts the menu music and registers no buttons, so the base key selection
 * finds nothing to act on. Start or X, or a click anywhere on the screen, replaces this page with
 * the level browser; circle pushes a quit page above it. OnGUI draws menu texture 0 over the whole
 * screen and, only when the menu object is named "MainMenu", a bobbing prompt whose text depends
 * on PSPhoneSlided.
 */
using UnityEngine;

public class SplashScreenMenuPage : MenuPage
{
	
	public SplashScreenMenuPage(Menu menu) : base(menu)
	{
		GetMenu().PlayMusic();
	}

	public override void Update()
	{
		base.Update();
		
		if (Input.GetKeyDown(PlayStationInput.StartButton) || Input.GetKeyDown(PlayStationInput.XButton))
		{
			StartButtonAction();
		} 
		else if(Input.GetKeyDown(PlayStationInput.CircleButton))
		{
			
			QuitButtonAction();
		}
		
	}

	public override void OnGUI()
	{
		base.OnGUI();

		// Drawn before the logo and with an empty label, so the full-screen button is hidden under
		// it yet still takes clicks.
		if (GUI.Button(ScaledRect(0, 0, 480, 320, false), string.Empty))
		{
			StartButtonAction();
		}
		
		Texture logoTex = GetMenu().GetTexture(0);
		if (logoTex != null)
		{
			GUI.DrawTexture(ScaledRect(0, 0, 480, 320, false), logoTex, ScaleMode.StretchToFill, true);
		}
		
		if(GetMenu().name == "MainMenu")
		{
			// Bobs the prompt by up to 5 layout units either way, about 0.79 seconds per cycle.
			float yOff = Mathf.Cos(Time.time * 8f) * 5f;
			if(PlayStationInput.PSPhoneSlided){
				GUI.Label(ScaledRect(60f, 240f + yOff, 360f, 80f, false), 
				          Localization.Translate("Press Start"), 
				          MediumCenteredLabelText( Color.black ) );
			}else {
				GUI.Label(ScaledRect(60f, 240f + yOff, 360f, 80f, false), 
				          Localization.Translate("Touch anywhere to start" ), 
				          MediumCenteredLabelText( Color.black ) );
			}
		}
	}
	
	public void StartButtonAction()
	{
		GetMenu().PlaySoundOnButtonPressed(0);
		// Replaces rather than pushes, so this page leaves the stack; the quit page is pushed on
		// top instead.
		GetMenu().ReplaceMenuPage(new LevelBrowserMenuPage(GetMenu()));
	}
	
	public void QuitButtonAction()
	{
		GetMenu().PlaySoundOnButtonPressed(0);
		
		Debug.Log("Flurry: menu_quit_pressed");
		FlurryAndroid.logEvent("menu_quit_pressed");

		GetMenu().PushMenuPage(new QuitMenuPage(GetMenu()));		
	}

	public override string Label ()
	{
		return "Main Menu";
	}
	
}

/*
 * Pause page with resume and quit buttons; it is the only page Menu draws while paused, found by
 * its Label.
 */
using UnityEngine;

public class PauseMenuPage : MenuPage
{
     public PauseMenuPage(Menu menu) : base(menu)
     {
     }

	public override void LoadButtons()
	{
		AddButton(0.5f, 0.4f, 0.25f, 3.0f, ResumeButtonAction);
		AddButton(0.5f, 0.7f, 0.25f, 3.0f, QuitButtonAction);
		
		cancel = 0; // equal to resume
	}
	
	public override void Update()
	{
		base.Update();

		// The controller's start button resumes the game as well.
		if(Input.GetKeyDown(PlayStationInput.StartButton))
		{
			ResumeButtonAction();
		}
	}
	
	public override void OnGUI()
	{
		base.OnGUI ();	
		
		if (RenderButton(0, GetMenu()._buttonResume))
			ResumeButtonAction();
		
		if (RenderButton(1, GetMenu()._buttonQuit))
			QuitButtonAction();
	}
	
	public void ResumeButtonAction()
	{
		GetMenu().PlaySoundOnButtonPressed(0);
		GetMenu().HidePauseMenu();
	}
	
	public void QuitButtonAction()
	{
		LevelType levelType = LevelManager.Instance().GetCurrentLevel()._levelType;
		// The quit event is logged only for gameplay and challenge levels and is named after the
		// level.
		if (levelType==LevelType.gameplay || levelType==LevelType.challenge)
		{
			Debug.Log("Flurry: " + LevelManager.Instance().GetCurrentLevel()._levelName + "_quit");
			FlurryAndroid.logEvent(LevelManager.Instance().GetCurrentLevel()._levelName + "_quit");
		}
		GetMenu().PlaySoundOnButtonPressed(0);
		// The pause is lifted first, restoring the time scale and the player, and only then is the
		// level failed.
		GetMenu().HidePauseMenu();
		LevelManager.Instance().LevelFailed();
	}
	
	public override string Label()
	{
		return "Pause Menu";
	}
}

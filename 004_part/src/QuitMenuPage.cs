/*
 * Asks the player to confirm leaving the game. The left button (index 0) exits the application;
 * the right one (index 1, also the cancel button) pops back to the previous page. Both buttons log
 * an analytics event and play a click sound.
 */
using UnityEngine;

public class QuitMenuPage : MenuPage
{
     public QuitMenuPage(Menu menu) : base(menu)
     {
     }

	public override void LoadButtons()
	{
		AddButton(0.25f, 0.5f, 0.175f, 2, QuitButtonAction);
		AddButton(0.75f, 0.5f, 0.175f, 2, BackButtonAction);

		cancel = 1;
	}
	
	public override void Update()
	{
		base.Update();
	}
	
	public override void OnGUI()
	{
		base.OnGUI ();	
		
		if (GetMenu().GetOptionsBackgroundTexture() != null)
			GUI.DrawTexture(ScaledRect(0, 0, 480, 320), GetMenu().GetOptionsBackgroundTexture());

		if (RenderButton(0, GetMenu()._buttonQuit))
			QuitButtonAction();

		if (RenderButton(1, GetMenu()._buttonBack))
			BackButtonAction();

	}

	private void QuitButtonAction()
	{
		Debug.Log("Flurry: menu_quit_confirmed");
		FlurryAndroid.logEvent("menu_quit_confirmed");
		GetMenu().PlaySoundOnButtonPressed(0);
		// In the editor, Application.Quit has no effect.
		Application.Quit();
	}

	private void BackButtonAction()
	{
		Debug.Log("Flurry: menu_quit_canceled");
		FlurryAndroid.logEvent("menu_quit_canceled");
		GetMenu().PlaySoundOnButtonPressed(1);
		GetMenu().PopMenuPage();
	}

	public override string Label()
	{
		return "Are you sure you want to quit?";
	}
}

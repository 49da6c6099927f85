/*
 * Confirmation page, reached from the options page, that wipes saved progress and also offers save
 * and load buttons tied to cloud sync. LoadButtons fixes the button order, and those indices are
 * what OnGUI passes to RenderButton: 0 clear, 1 cancel, 2 save, 3 load. The cancel field points at
 * index 1. The cloud calls report back through the callbacks below, and each callback rereads
 * level data.
 */
using UnityEngine;

public class ConfirmClearDataMenuPage : MenuPage
{
     public ConfirmClearDataMenuPage(Menu menu) : base(menu)
     {
     }

	public override void LoadButtons()
	{
		AddButton(0.5f, 0.6f, 0.175f, 4, ClearDataButtonAction);
		AddButton(0.5f, 0.8f, 0.175f, 2, CancelButtonAction);
		AddButton(0.5f, 0.2f, 0.175f, 4, SaveButtonAction);
		AddButton(0.5f, 0.4f, 0.175f, 4, LoadButtonAction);
		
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

		if (RenderButton(0, GetMenu()._buttonClearData))
			ClearDataButtonAction();

		if (RenderButton(1, GetMenu()._buttonBack))
			CancelButtonAction();

		// The sign-in check comes first, so for signed-out players the save and load buttons are
		// neither drawn nor clickable.
		if (PlayGameServices.isSignedIn() && RenderButton(2, GetMenu()._buttonSave))
			SaveButtonAction();

		if (PlayGameServices.isSignedIn() && RenderButton(3, GetMenu()._buttonLoad))
			LoadButtonAction();
	}

	public void ClearDataButtonAction()
	{
		Debug.Log("Flurry: options_cleardata_confirmed");
		FlurryAndroid.logEvent("options_cleardata_confirmed");
		GetMenu().PlaySoundOnButtonPressed(0);
		LevelManager.Instance().ClearAllSavedData();
        // After the wipe, the object counter is pointed at the tutorial level.
        ObjectCounterManager.SetCurrentLevel("tutorial");
        // This page is replaced rather than a new one pushed, so Back on the report page pops
        // straight to the page beneath this one.
        GetMenu().ReplaceMenuPage(new ReportDataClearedMenuPage(GetMenu()));
	}
	
	public void CancelButtonAction()
	{
		Debug.Log("Flurry: options_cleardata_canceled");
		FlurryAndroid.logEvent("options_cleardata_canceled");
		GetMenu().PlaySoundOnButtonPressed(1);
		GetMenu().PopMenuPage();
	}


	public void SaveButtonAction()
	{
		Debug.Log("Flurry: menu_save_pressed");
		FlurryAndroid.logEvent ("menu_save_pressed");
		GetMenu().PlaySoundOnButtonPressed(0);
		GPGCloudConnect.ForceSaveToCloud (ForceSaveSucceeded, ForceSaveCanceled);
	}
	
	public void LoadButtonAction()
	{
		Debug.Log("Flurry: menu_load_pressed");
		FlurryAndroid.logEvent ("menu_load_pressed");
		GetMenu().PlaySoundOnButtonPressed(0);
		GPGCloudConnect.LoadDataFromCloud(ForceLoadCanceled);
	}

	public void ForceSaveSucceeded()
	{
		Debug.Log ("OptionsMenuPage: Force save succeeded");
		// Preferences are flushed to storage before level data is reread.
		PreviewLabs.PlayerPrefs.Flush ();
		LevelManager.Instance ().RefreshLevelData ();
	}
	
	public void ForceSaveCanceled()
	{
		Debug.Log ("OptionsMenuPage: Force save canceled");
		LevelManager.Instance ().RefreshLevelData ();
	}
	
	public void ForceLoadSucceeded()
	{
		Debug.Log ("OptionsMenuPage: Force load succeeded");
		LevelManager.Instance ().RefreshLevelData ();
	}
	
	public void ForceLoadCanceled()
	{
		Debug.Log ("OptionsMenuPage: Force load canceled");
		LevelManager.Instance ().RefreshLevelData ();
	}


	public override string Label()
	{
		return "This will clear all your saved game data!";
	}
}

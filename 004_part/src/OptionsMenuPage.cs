/*
 * Options page with buttons for sound volume, music volume, language, data, credits, more games
 * and back; both volumes are kept in persistent preferences. Volumes are read on construction and
 * on each focus, default to 2 and are written back at once. A language change does not happen in
 * the click handler. It starts a state machine in _loadingLanguageState that OnGUI advances one
 * step per call: switch the language, show a loading label for several calls, then reload
 * localized assets.
 */
using UnityEngine;

public class OptionsMenuPage : MenuPage
{
	private int _soundsVolume;
	private int _musicVolume;
	private int _language;
	/// <summary>
	/// Never assigned, so it is 0; states 1 to 6 are the language-loading steps.
	/// </summary>
	private readonly int _normalState;
	private int _loadingLanguageState;
	private readonly int _beforeLoading=1;
	private readonly int _currentlyLoading=6;
	/// <summary>
	/// Refreshed only when the device check in OnGUI passes; otherwise it keeps this value.
	/// </summary>
	private bool isConnected = true;

     public OptionsMenuPage(Menu menu) : base(menu)
     {
		LoadSettings();
     }

	private void LoadSettings() 
	{
        if (PreviewLabs.PlayerPrefs.HasKey(LevelManager._soundsVolumeKey))
		{
            _soundsVolume = PreviewLabs.PlayerPrefs.GetInt(LevelManager._soundsVolumeKey);
		}
		else
		{
			_soundsVolume = 2;
		}

        if (PreviewLabs.PlayerPrefs.HasKey(LevelManager._musicVolumeKey))
        {
            _musicVolume = PreviewLabs.PlayerPrefs.GetInt(LevelManager._musicVolumeKey);
        }
        else
        {
			_musicVolume = 2;
        }

		// If the current language is not in the supported list this gives -1, and the first
		// language press then moves to index 0.
		_language = System.Array.IndexOf<string>(Localization._supportedLanguages, LocalizationManager.Instance().GetCurrentLanguage());
		
		// Writing back at once stores any defaults, so the keys exist on the next load.
		SaveSettings();
	}

	private void SaveSettings()
	{
		PreviewLabs.PlayerPrefs.SetInt(LevelManager._soundsVolumeKey, _soundsVolume);
		PreviewLabs.PlayerPrefs.SetInt(LevelManager._musicVolumeKey, _musicVolume);		
		PreviewLabs.PlayerPrefs.Flush();
	}

	public override void OnFocus()
	{
		LoadSettings();
	}

	public override void LoadButtons()
	{
		AddButton(0.50f, 0.10f, 0.175f, 4.0f, SoundButtonAction);
		AddButton(0.50f, 0.30f, 0.175f, 4.0f, MusicButtonAction);
		AddButton(0.50f, 0.50f, 0.175f, 4.0f, LanguageButtonAction);
		AddButton(0.50f, 0.70f, 0.175f, 4.0f, ClearDataButtonAction);
		AddButton(0.875f, 0.80f, 0.3f, 1.0f, CreditsButtonAction);
		AddButton(0.125f, 0.80f, 0.3f, 1.0f, OtherGamesButtonAction);
		AddButton(0.50f, 0.9f, 0.175f, 2.0f, BackButtonAction);
		
		// Index 6 is the back button, the last one added.
		cancel = 6;

		if (!ContentLockConstants.MonetizationAllowed())
		{
			ButtonData buyUnlockButton;
			// Index 5 is the more-games button; its entry is read out, disabled and stored back so
			// the change reaches the list.
			buyUnlockButton = buttons[5];
			buyUnlockButton.Enabled = false;
			buttons[5] = buyUnlockButton;
		}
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

		if (_loadingLanguageState==_normalState)
		{
			// The volume value indexes the texture arrays directly, so each array needs at least
			// four textures, one for each level 0 to 3.
			if (RenderButton(0, GetMenu()._buttonsSound[_soundsVolume]))
				SoundButtonAction();
			
			if (RenderButton(1, GetMenu()._buttonsVolume[_musicVolume]))
				MusicButtonAction();
			
			if (RenderButton(2, GetMenu()._buttonLanguage))
				LanguageButtonAction();

			if (RenderButton(3, GetMenu()._buttonDataOptions))
				ClearDataButtonAction();
			
			if (RenderButton(4, GetMenu()._buttonCredits))
				CreditsButtonAction();

			if (DeviceTest.IsPlayHavenSupport())
			{
				if (Application.internetReachability == NetworkReachability.NotReachable)
				{
					isConnected = false;
				}
				else
				{
					isConnected = true;
				}
			}
			if (buttons[5].Enabled && isConnected && RenderButton(5, GetMenu()._buttonOtherGames))
				OtherGamesButtonAction();
			
			if (RenderButton(6, GetMenu()._buttonBack))
				BackButtonAction();
		}
		else if (_loadingLanguageState==_beforeLoading)
		{
			// State 1 switches and saves the language, shows the loading label and moves to state
			// 2.
			LocalizationManager.Instance().ChangeLanguage(Localization._supportedLanguages[_language]);
			SaveSettings();

            GUI.Label(ScaledRect(0, 0, 480, 320, true), Localization.Translate("LOADING..."), BigCenteredLabelText(Color.white));
			_loadingLanguageState++;
		}
		else if (_loadingLanguageState<_currentlyLoading)
		{
			// States 2 to 5 only redraw the label, so, counting state 1, it stays up for five
			// OnGUI calls.
			GUI.Label(ScaledRect(0, 0, 480, 320, true), Localization.Translate("LOADING..."), BigCenteredLabelText(Color.white));
			_loadingLanguageState++;
		}
		else if (_loadingLanguageState==_currentlyLoading)
		{
			// State 6 reloads the assets and returns to the normal state, where the buttons
			// reappear.
			LocalizedAssetsObserver.Instance().ReloadAllAssets();

			_loadingLanguageState = _normalState;
		}
	}
	
	public void SoundButtonAction()
	{
		Debug.Log("Flurry: options_sound_volume_changed");
		FlurryAndroid.logEvent("options_sound_volume_changed");
		_soundsVolume++;
		// Cycles 0 to 3: at 3 the increment gives 4 and the modulo wraps it to 0.
		_soundsVolume %= 4;
		SaveSettings();
		// The new value is saved before the sound manager is told to reload its volume settings.
		GetMenu().UpdateSoundsSettings();
		GetMenu().PlaySoundOnButtonPressed(0);
	}

	public void MusicButtonAction()
	{
		Debug.Log("Flurry: options_music_volume_changed");
		FlurryAndroid.logEvent("options_music_volume_changed");
		_musicVolume++;
		_musicVolume %= 4;
		SaveSettings();
		GetMenu().UpdateSoundsSettings();
		GetMenu().PlaySoundOnButtonPressed(0);
	}
	
	public void LanguageButtonAction()
	{
		Debug.Log("Flurry: options_language_changed");
		FlurryAndroid.logEvent("options_language_changed");
		_language++;
		_language %= Localization._supportedLanguages.Length;
		// Moves the state from 0 to 1; OnGUI applies the language on its next call.
		_loadingLanguageState++;
		GetMenu().PlaySoundOnButtonPressed(0);
	}
	
	public void ClearDataButtonAction()
	{
		Debug.Log("Flurry: options_cleardata_pressed");
		FlurryAndroid.logEvent("options_cleardata_pressed");
		GetMenu().PlaySoundOnButtonPressed(0);
		GetMenu().PushMenuPage(new ConfirmClearDataMenuPage(GetMenu()));
	}
	
	public void CreditsButtonAction()
	{
		Debug.Log("Flurry: options_credits_pressed");
		FlurryAndroid.logEvent("options_credits_pressed");
		GetMenu().PlaySoundOnButtonPressed(0);
        LevelManager.Instance().LoadLevel("Credits");
	}

	public void OtherGamesButtonAction()
	{
		Debug.Log("Flurry: options_moregames_pressed");
		FlurryAndroid.logEvent("options_moregames_pressed");
		GetMenu().PlaySoundOnButtonPressed(0);		

		ChartBoostConnect.instance.ShowMoreGames();
        
	}

    public void BackButtonAction()
    {
        Debug.Log("Flurry: menu_options_closed");
        FlurryAndroid.logEvent("menu_options_closed");
        GetMenu().PlaySoundOnButtonPressed(1);
        GetMenu().PopMenuPage();
    }
	
	public override string Label()
	{
		return "Options Menu";
	}
}

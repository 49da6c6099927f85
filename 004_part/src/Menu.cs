/*
 * Owns a stack of menu pages and forwards each frame's Update and OnGUI to the top page only.
 * Push, pop and replace run as coroutines. Each one fades the current page out through the alpha
 * of _guiColor, changes the stack, calls OnFocus on the new top page and fades it in. While one
 * runs, _stackLock makes any new request do nothing. After Awake requests an ad, fuseDisplayed
 * keeps Update and OnGUI returning early until EndOfFuse clears it. Pausing stops time, disables
 * the player and pushes the pause page; resuming restores time and pops that page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Menu : MonoBehaviour
{
	private Color _guiColor = Color.white;
	/// <summary>
	/// Static, so every Menu instance shares one pause flag, and while it is set each menu draws
	/// nothing but the pause page.
	/// </summary>
	private static bool _paused = false;
	public bool _isPauseMenu;

	private Stack _menuPageStack;

	public AudioClip[] _soundOnButtonPressed;
	
	public bool MayHaveGameFeed;
	
	public Texture[] _GUITextures;
	
	public Font _bigFont;
	public Font _mediumFont;
	public Font _smallFont;

	public Font _bigFontHD;
	public Font _mediumFontHD;
	public Font _smallFontHD;
	
	public Font _bigFontVeryHD;
	public Font _mediumFontVeryHD;
	public Font _smallFontVeryHD;

	public Texture _optionsTexture;
	public Texture _startLevelTexture;
	public Texture _buyNowTexture;

	public Texture _buttonCancel;
	public Texture _buttonBack;
	public Texture _buttonClearData;
	public Texture _buttonCredits;
	public Texture _buttonOtherGames;
	public Texture _buttonUnlockAll;
	public Texture _buttonResume;
	public Texture _buttonQuit;
	public Texture[] _buttonsSound;
	public Texture[] _buttonsVolume;
	public Texture _buttonLanguage;
	public Texture _buttonBuyNow;
	public Texture _buttonNoThanks;
	public Texture _buttonStart;
	public Texture _buttonOptions;
	public Texture _buttonExit;
	public Texture _buttonAchievements;
	public Texture _buttonLeaderboard;
	public Texture _buttonLeftArrow;
	public Texture _buttonRightArrow;
	public Texture _buttonSignIn;
	public Texture _buttonSignOut;
	public Texture _buttonSave;
	public Texture _buttonLoad;
	public Texture _buttonDataOptions;
	public Texture _networkLogo;
	public Texture _openFeintLogo;
	public Texture _runnerIcon;
	public Texture _tennisIcon;
	
	/// <summary>
	/// True while a push, pop or replace coroutine runs; a request that starts meanwhile finds it
	/// set and is dropped, not queued.
	/// </summary>
	private bool _stackLock = false;

	private GameObject _soundManager;

	/// <summary>
	/// Static and set in Awake, which also subscribes EndOfFuse to the wrapper's resume event, so
	/// page updates and drawing wait for that event.
	/// </summary>
	public static bool fuseDisplayed;


	private void FindSoundManagerSingleton()
	{
		if (_soundManager == null)
		{
			_soundManager = GameObject.Find("SoundManagerSingleton");
		}
	}

	public void UpdateSoundsSettings()
	{
		FindSoundManagerSingleton();
		if (_soundManager != null)
		{
			_soundManager.SendMessage("LoadVolumeSettings");
		}
	}

	public void PlaySoundOnButtonPressed(int sound)
	{
		FindSoundManagerSingleton();
		if (_soundManager != null)
		{
			// Indices at or beyond the array length are ignored without a sound.
			if (_soundOnButtonPressed.Length > sound)
			{
				_soundManager.SendMessage("SimplePlaySound", _soundOnButtonPressed[sound]);
			}
		}
	}

	public void PlayMusic()
	{
		FindSoundManagerSingleton ();
		if (_soundManager != null) 
		{
			_soundManager.SendMessage ("PlayMusic", "MainMenu");
		}
	}

	/// <summary>
	/// Time scale in force before pausing; HidePauseMenu puts it back.
	/// </summary>
	static float _timeScaleBackup = 1.0f;

	public void ShowPauseMenu()
	{
		if (!_paused)
		{
            // Story levels cannot be paused; for them the call does nothing.
            if (LevelManager.Instance().GetCurrentLevel()._levelType != LevelType.story)
            {
                _paused = true;
                Debug.Log("Flurry: gameplay_pause_pressed");
                FlurryAndroid.logEvent("gameplay_pause_pressed");
                _timeScaleBackup = Time.timeScale;
                Time.timeScale = 0f;
                // The Player-tagged object is told to disable itself while time is stopped.
                GameObject.FindWithTag("Player").SendMessage("Enable", false);
                PushMenuPage(new PauseMenuPage(this));
            }
		}
	}
	
	public void HidePauseMenu()
	{
		if (_paused)
		{
			_paused=false;
			Debug.Log("Flurry: gameplay_pause_closed");
			FlurryAndroid.logEvent("gameplay_pause_closed");
			Time.timeScale = _timeScaleBackup;
			GameObject.FindWithTag("Player").SendMessage("Enable", true);
			StartCoroutine(HidePauseMenuSafe());
		}
	}
	
	/// <summary>
	/// The lock is cleared first, so this pop goes ahead even if another transition holds it. Once
	/// the page has faded out, the whole pause menu object is deactivated.
	/// </summary>
	IEnumerator HidePauseMenuSafe()
	{
		_stackLock = false;
		yield return StartCoroutine(PopMenuPageCoroutine());
		gameObject.SetActive(false);
	}
	
	public void ShowLevelBrowser(string levelName)
	{
		PushMenuPage(new LevelBrowserMenuPage(this, levelName));
	}

	public void ShowBuyNowPage()
	{
		PushMenuPage(new BuyNowMenuPage(this));
	}

	void StartPlayHaven()
	{
		ManagerSingleton<PlayHavenWrapper>.Instance.OpenRequest();
		FuseWrapper.ResumeEvent -= StartPlayHaven;
	}

	void MaybeAskForRating()
	{
	}

	public static void EndOfFuse()
	{
		fuseDisplayed = false;
	}
	
	private void Awake()
	{
		LocalizationManager.Instance().LoadLanguagePref();
		_menuPageStack = new Stack();
		FuseWrapper.ResumeEvent += EndOfFuse;
		fuseDisplayed = true;
		ManagerSingleton<FuseWrapper>.Instance.ShowAd (true);
	}

	private void OnDestroy()
	{

	}
	
	void Update()
	{

		if( fuseDisplayed )
		{
			return;
		}

		if (_menuPageStack != null && _menuPageStack.Count > 0)
		{
			MenuPage menuPage = (MenuPage) _menuPageStack.Peek();
			menuPage.Update();
		}
		
	}
	
	void OnApplicationPause (bool pause)
	{
	}

	IEnumerator Start()
	{
		if (LevelManager.Instance().JustBooted)
		{
			// After boot, the splash page is pushed directly, with no fade coroutine or lock, and
			// given focus at once.
			_menuPageStack.Push(new SplashScreenMenuPage(this));
			((MenuPage) _menuPageStack.Peek()).OnFocus();
		}
		else if (!_isPauseMenu && LevelManager.Instance().GetPreviousLevel() != null)
		{
			// After a level, one frame late so that SlideshowContainer.Start does not undo the
			// browser's range: the browser opens on the next level after a success, else on the same
			// one; after a special level (the credits), on the level browsed before.
			yield return null;
			Level played = LevelManager.Instance().GetPreviousLevel();
			if (played._levelType == LevelType.special)
				PushMenuPage(new LevelBrowserMenuPage(this));
			else
				ShowLevelBrowser(LevelManager.Instance().LevelSucces ? played._nextLevelName : played._levelName);
		}
		
		if (_isPauseMenu)
		{
			// A pause-menu instance switches itself off two seconds after starting.
			StartCoroutine(DeactivatePauseMenu());
		}

	}
	
	IEnumerator DeactivatePauseMenu()
	{
		// This uses scaled time, so with Time.timeScale at 0 the wait would not finish.
		yield return new WaitForSeconds(2.0f);
		gameObject.SetActive(false);
	}
	
	public void PopMenuPage()
	{
		StartCoroutine(PopMenuPageCoroutine());
	}
	
	IEnumerator PopMenuPageCoroutine()
	{
		if (_stackLock==false)
		{
			_stackLock = true;
			yield return StartCoroutine(FadeoutCurrentMenu());
			// The page is popped only after the fade-out, so the leaving page is still drawn while
			// it fades.
			_menuPageStack.Pop();
			// If the stack empties, no page gets focus and nothing is drawn afterwards.
			if (_menuPageStack.Count > 0)
			{
				((MenuPage) _menuPageStack.Peek()).OnFocus();
				yield return StartCoroutine(FadeinCurrentMenu());
			}
			_stackLock = false;		
		}
	}
	
	public void PushMenuPage(MenuPage menuPage)
	{
		StartCoroutine(PushMenuPageCoroutine(menuPage));
	}
	
	IEnumerator PushMenuPageCoroutine(MenuPage menuPage)
	{
		if (_stackLock==false)
		{
			_stackLock = true;
			// A page pushed onto an empty stack skips the fade-out and only fades in.
			if (_menuPageStack.Count > 0) 
			{
				yield return StartCoroutine(FadeoutCurrentMenu());
			}
			_menuPageStack.Push(menuPage);
			((MenuPage) _menuPageStack.Peek()).OnFocus();
			yield return StartCoroutine(FadeinCurrentMenu());
			_stackLock = false;
		}
	}
	
	public void ReplaceMenuPage(MenuPage menuPage)
	{
		StartCoroutine(ReplaceMenuPageCoroutine(menuPage));
	}
	
	IEnumerator ReplaceMenuPageCoroutine(MenuPage menuPage)
	{
		if (_stackLock==false)
		{
			_stackLock = true;
			if (_menuPageStack.Count > 0) 
			{
				yield return StartCoroutine(FadeoutCurrentMenu());
			}
			_menuPageStack.Pop();
			_menuPageStack.Push(menuPage);
			((MenuPage) _menuPageStack.Peek()).OnFocus();
			yield return StartCoroutine(FadeinCurrentMenu());
			_stackLock = false;
		}
	}

	/// <summary>
	/// Each fade step moves alpha 10% of the remaining distance. Fading out from 1 leaves 0.9^12 ≈
	/// 0.28 after 12 frames, and the value is then snapped to 0. Fading in ends near 0.72 and snaps
	/// to 1. With the opening yield, a fade lasts 13 frames.
	/// </summary>
	int fadeDurationInFrames = 12;

	IEnumerator FadeoutCurrentMenu()
	{
		_guiColor = Color.white;
		
		yield return null;
		
		Color transparent = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		
		for (int i=0; i<fadeDurationInFrames; i++)
		{
			_guiColor = Color.Lerp(_guiColor, transparent, 0.1f);
			yield return null;
		}
		
		_guiColor = transparent;
	}
	
	IEnumerator FadeinCurrentMenu()
	{
		_guiColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		
		yield return null;
		
		Color visible = Color.white;
		
		for (int i=0; i<fadeDurationInFrames; i++)
		{
			_guiColor = Color.Lerp(_guiColor, visible, 0.1f);
			yield return null;
		}
		
		_guiColor = visible;
	}
	
	public Texture GetTexture(int i)
	{
		// Returns null when the array is missing or the index falls outside it.
		if (_GUITextures != null && _GUITextures.Length>i && i>=0)
		{
			return _GUITextures[i];
		}
		return null;
	}
	
	public Texture GetOptionsBackgroundTexture()
	{
		return _optionsTexture;
	}
	
	public Texture GetStartLevelBackgroundTexture()
	{
		return _startLevelTexture;
	}

	public Texture GetBuyNowBackgroundTexture()
	{
		return _buyNowTexture;
	}

	public Font GetBigFont()
	{
		// The very-HD check runs first, so a device passing both checks gets the very-HD font; the
		// two getters below keep the same order.
		if(DeviceTest.IsVeryHDDevice())
		{
			return _bigFontVeryHD;
		}
		else if(DeviceTest.IsHDDevice())
		{
			return _bigFontHD;
		}
		return _bigFont;
	}
	
	public Font GetMediumFont()
	{
		if(DeviceTest.IsVeryHDDevice())
		{
			return _mediumFontVeryHD;
		}
		else if(DeviceTest.IsHDDevice())
		{
			return _mediumFontHD;
		}
		return _mediumFont;
	}
	
	public Font GetSmallFont()
	{
		if(DeviceTest.IsVeryHDDevice())
		{
			return _smallFontVeryHD;
		}
		else if(DeviceTest.IsHDDevice())
		{
			return _smallFontHD;
		}
		return _smallFont;
	}

	void OnGUI()
	{
		if (fuseDisplayed)
		{
			return;
		}

		GUI.skin.font = _mediumFont;
		GUI.color = _guiColor;
		GUI.skin.button.normal.background = null;
		GUI.skin.button.hover.background = null;
		GUI.skin.button.active.background = null;

		if (_menuPageStack != null && _menuPageStack.Count > 0)
		{
			MenuPage menuPage = (MenuPage) _menuPageStack.Peek();
			// The pause page is recognised by its Label text, so that text must stay "Pause Menu"
			// for the page to draw while paused.
			if ((!_paused) || (menuPage.Label()=="Pause Menu"))
			{
				menuPage.OnGUI();
			}
		}
	}

	public void UnlockLevels()
	{
        Debug.Log("Unlock the levels please");

		LevelManager.Instance ().RefreshLevelData ();

		SlideshowContainer slideshowContainer = GetComponent<SlideshowContainer> ();

        if (slideshowContainer != null)
		{
			// Walks level indices 1 to 17 and stops at the first one whose level is missing or
			// locked.
			int i = 1;
			for (;i<18;i++)
			{
				string levelName = LevelBrowserMenuPage.GetLevelForIndex(i);
				Level l = LevelManager.Instance().GetLevel(levelName);
				if (l == null) 
				{
					Debug.Log (levelName + " does not exist");
					break;
				}
				else
				{
                    if (l._levelStatus == LevelStatus.locked)
					{
						Debug.Log(levelName + " is locked");
						break;
					}
				}
			}
            // i - 1 is the last reachable index. If level 6 is the first locked one, the loop
            // breaks with i = 6 and the last index is 5; with none locked or missing, i ends at 18
            // and the last index is 17.
            slideshowContainer.SetLastIndex(i - 1);
            slideshowContainer.CheckBounds();
			
			Debug.Log("Last index = " + (i-1));
		}
	}
}

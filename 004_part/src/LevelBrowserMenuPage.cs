/*
 * Level-selection menu page: it keeps the chosen level's name, stores it in
 * PreviewLabs.PlayerPrefs under "_currentLevelName", and converts between names and slideshow
 * slide indices 0 to 17 through two matching lookup tables. The constructors and OnFocus restore
 * that name, point the slideshow at its slide and limit scrolling to the last unlocked level. Each
 * OnGUI pass reads the current slide back into the name, then draws the buttons, the level
 * description and that level's records. Button actions save the name before leaving the page, and
 * Google Play sign-in events switch the achievement and leaderboard buttons (indices 3 and 4) on
 * or off.
 */
using UnityEngine;
using PreviewLabs;

public class LevelBrowserMenuPage : MenuPage {
	private string _currentLevelName;
	/// <summary>
	/// Restores the last saved level, or "tutorial" if none was saved, so the browser reopens on
	/// the slide the player last used.
	/// </summary>
	public LevelBrowserMenuPage(Menu menu) : base(menu) {
		_currentLevelName = GetCurrentLevelName();
		ActivateSlideshow();
		GetMenu().PlayMusic();
		RegisterGooglePlayEvents();

	}
	/// <summary>
	/// Stores the given level at once, so that GetCurrentLevelName and OnFocus return it from now
	/// on.
	/// </summary>
	public LevelBrowserMenuPage(Menu menu,string levelName) : base(menu) {
		_currentLevelName = levelName;
		SaveCurrentLevelName();
		ActivateSlideshow();
		GetMenu().PlayMusic();
		RegisterGooglePlayEvents();
	}
	
	/// <summary>
	/// Inverse of GetLevelForIndex; the two tables must be edited together. Any unknown name falls
	/// back to 0, the tutorial slide.
	/// </summary>
	private int GetIndexForLevel(string levelName) {
		if (levelName == "tutorial") 		return 0;
		if (levelName == "garden1") 		return 1;
		if (levelName == "level1-1") 		return 2;
		if (levelName == "level1-2") 		return 3;
		if (levelName == "level1-3") 		return 4;
		if (levelName == "garden2") 		return 5;
		if (levelName == "level2-1") 		return 6;
		if (levelName == "level2-2") 		return 7;
		if (levelName == "level2-3") 		return 8;
		if (levelName == "garden3") 		return 9;
		if (levelName == "level3-1") 		return 10;
		if (levelName == "level3-2") 		return 11;
		if (levelName == "level3-3") 		return 12;
		if (levelName == "garden4") 		return 13;
		if (levelName == "level4-1") 		return 14;
		if (levelName == "level4-2") 		return 15;
		if (levelName == "level4-3") 		return 16;
		if (levelName == "EclipseFinal") 	return 17;
		 								return 0;
	}
	
	/// <summary>
	/// Returns string.Empty for any index outside 0 to 17.
	/// </summary>
	public static string GetLevelForIndex(int i) {
		switch (i) {
		case 0:		return "tutorial";	
		case 1:		return "garden1";	
		case 2:		return "level1-1";	
		case 3:		return "level1-2";	
		case 4:		return "level1-3";	
		case 5:		return "garden2";	
		case 6:		return "level2-1";	
		case 7:		return "level2-2";	
		case 8:		return "level2-3";	
		case 9:		return "garden3";	
		case 10:	return "level3-1";	
		case 11:	return "level3-2";	
		case 12:	return "level3-3";	
		case 13:	return "garden4";	
		case 14:	return "level4-1";	
		case 15:	return "level4-2";	
		case 16:	return "level4-3";	
		case 17:	return "EclipseFinal";
		}
		return string.Empty;
	}
		
	/// <summary>
	/// Falls back to "tutorial" when nothing has been saved yet.
	/// </summary>
	public string GetCurrentLevelName() {
		if(PreviewLabs.PlayerPrefs.HasKey("_currentLevelName"))
			return PreviewLabs.PlayerPrefs.GetString("_currentLevelName");
		return "tutorial";	
	}
	
	public void SaveCurrentLevelName() {
		PreviewLabs.PlayerPrefs.SetString("_currentLevelName",_currentLevelName);

	}
	
	/// <summary>
	/// Moves the slideshow to the current level's slide and sets the highest slide the player may
	/// reach.
	/// </summary>
	public void ActivateSlideshow() {
		SlideshowContainer slideshow = GetSlideshowContainer();
		if(slideshow != null) {
			slideshow.SetIndex(GetIndexForLevel(_currentLevelName));
		
			// Scans from index 1 upward and stops at the first level that is missing or locked.
			// Example: if slides 1 to 3 are unlocked and 4 is locked, the loop breaks at 4 and the
			// decrement gives 3. If all are unlocked it ends at 18 and gives 17. If slide 1 is
			// locked the result is 0, so only the tutorial can be shown.
			int lastVisibleIndex=1;
			// 18 is the number of entries in the lookup tables.
			while (lastVisibleIndex<18) {
			 	Level level = LevelManager.Instance().GetLevel(GetLevelForIndex(lastVisibleIndex));
				if(level==null || level._levelStatus == LevelStatus.locked)
					break;
				lastVisibleIndex++;
			}
			lastVisibleIndex--;
			slideshow.SetLastIndex(lastVisibleIndex);
			// Runs only after both the current index and the last index have been set.
			slideshow.CheckBounds();
		}
	}
	
	private SlideshowContainer GetSlideshowContainer() {
		return (SlideshowContainer) GetMenu().gameObject.GetComponent("SlideshowContainer");
	}
	
	/// <summary>
	/// Has no null check. OnGUI checks the container first, but StartButtonAction does not.
	/// </summary>
	private int GetSlideshowFrame() {
		SlideshowContainer slideshow = GetSlideshowContainer();
		return slideshow.GetIndex();
	}
	
	~LevelBrowserMenuPage() {

	}
	private void StopMenuMusic() {
		GameObject soundManager = GameObject.Find("SoundManagerSingleton");
		if(soundManager!=null)
				soundManager.SendMessage("StopMusic");
	}
	/// <summary>
	/// Re-reads the saved name, so returning from the options or quit page restores the level those
	/// actions saved.
	/// </summary>
	public override void OnFocus() {
		_currentLevelName = GetCurrentLevelName();
		ActivateSlideshow();
	}
	/// <summary>
	/// The order of the calls fixes each button's index: 0 start, 1 options, 2 exit, 3
	/// achievements, 4 leaderboard, 5 sign-in, 6 previous, 7 next. OnGUI's selected checks and the
	/// Enable/Disable helpers rely on these indices.
	/// </summary>
	public override void LoadButtons() {
		AddButton(0.900f, 0.920f, 0.1f, 2.36f, new ButtonAction(this.StartButtonAction));
		AddButton(0.900f, 0.780f, 0.1f, 2.36f, new ButtonAction(this.OptionsButtonAction));
		AddButton(0.900f, 0.680f, 0.1f, 2.36f, new ButtonAction(this.ExitButtonAction));
		//Network Buttons (index 3,4,5)
		
		
		AddButton(0.900f, 0.410f, 0.1f, 1f, new ButtonAction(this.AchievementButtonAction));
		AddButton(0.900f, 0.550f, 0.1f, 1f, new ButtonAction(this.LeaderboardButtonAction));
		AddButton(0.900f, 0.060f, 0.0f, 0f, new ButtonAction(this.SignInButtonAction));
		
		AddButton(0.030f, 0.680f, 0.0f, 0f, new ButtonAction(this.PreviousButtonAction));
		AddButton(0.760f, 0.680f, 0.0f, 0f, new ButtonAction(this.NextButtonAction));
		
		// Points cancel at index 2, the Exit button.
		cancel = 2;
		
		if(!PlayGameServicesManager.Instance.IsSignedIn) {
			DisableGooglePlayButtons();
		}
		
		// When monetization is not allowed, the sign-in button at index 5 is also disabled. Each
		// element is read out, changed and written back into buttons.
		if(!ContentLockConstants.MonetizationAllowed()) {
			DisableGooglePlayButtons();
			ButtonData sign = buttons[5];
			sign.Enabled = false;
			buttons[5] = sign;
		}
	}
	
	/// <summary>
	/// The shoulder buttons page through the slides in addition to the arrow buttons.
	/// </summary>
	public override void Update() {
		base.Update();		
		if(GetSlideshowContainer()!=null) {
			if(Input.GetKeyDown(PlayStationInput.LeftShoulderButton))
				GetSlideshowContainer().GoToPreviousSlide();
			if(Input.GetKeyDown(PlayStationInput.RightShoulderButton))
				GetSlideshowContainer().GoToNextSlide();
		}
	}
	
	public override void OnGUI() {
		if(GetSlideshowContainer()!=null) {
			// The name is derived from the visible slide on every pass. If no level matches, it
			// resets to the tutorial and saves it, so level is never null below.
			_currentLevelName = GetLevelForIndex(GetSlideshowFrame());
			Level level = LevelManager.Instance().GetLevel(_currentLevelName);
			if(level==null) {
				_currentLevelName = "tutorial";
				SaveCurrentLevelName();
				level = LevelManager.Instance().GetLevel(_currentLevelName);			
			}
			
			// Points the record lookups used further down at this level.
			ObjectCounterManager.SetCurrentLevel(level._levelName);		
			GetSlideshowContainer().Render();
			// The button whose index equals selected is drawn enlarged by selectButtonScaling; the
			// others keep a factor of 1.
			float startScaling = selected == 0 ? selectButtonScaling : 1f;
			if(CenteredButton(430, 295, 100*startScaling, 50*startScaling, GetMenu()._buttonStart, false))
				StartButtonAction();
			float optionsScaling = selected == 1 ? selectButtonScaling : 1f;
			if(CenteredButton(430, 248, 100*optionsScaling, 36*optionsScaling, GetMenu()._buttonOptions, false))
				OptionsButtonAction();
			float exitScaling = selected == 2 ? selectButtonScaling : 1f;
			if(CenteredButton(430, 218, 100*exitScaling, 36*exitScaling, GetMenu()._buttonExit, false))
				ExitButtonAction();		
		
			float leftArrowScaling = selected == 6 ? selectButtonScaling : 1f;
			if(CenteredButton( 24, 218, 48*leftArrowScaling, 36*leftArrowScaling, GetMenu()._buttonLeftArrow, false)) {
				PreviousButtonAction();
			}
		
			float rightArrowScaling = selected == 7 ? selectButtonScaling : 1f;
			if(CenteredButton( 356, 218, 48*rightArrowScaling, 36*rightArrowScaling, GetMenu()._buttonRightArrow, false)) {
				NextButtonAction();
			}
			
			if(ContentLockConstants.MonetizationAllowed()) {
				// Sign-in and sign-out share button index 5; only the texture and the action
				// depend on the sign-in state.
				float signScaling = selected == 5 ? selectButtonScaling : 1f;
				if(PlayGameServicesManager.Instance.IsSignedIn) {
					if(CenteredButton(430, 20, 100*signScaling, 40*signScaling, GetMenu()._buttonSignOut, false))
						SignOutButtonAction();
				} else {
					if(CenteredButton(430, 20, 100*signScaling, 40*signScaling, GetMenu()._buttonSignIn, false))
						SignInButtonAction();
				} 
		
				float achievementsScaling = selected == 3 ? selectButtonScaling : 1f;
				// The Enabled flag decides whether the button is drawn at all.
				if(buttons[3].Enabled && CenteredButton(430, 130, 100*achievementsScaling, 50*achievementsScaling, GetMenu()._buttonAchievements, false))
					AchievementButtonAction();
			
				float leaderboardScaling = selected == 4 ? selectButtonScaling : 1f;
				if(buttons[4].Enabled && CenteredButton(430, 175, 100*leaderboardScaling, 50*leaderboardScaling, GetMenu()._buttonLeaderboard, false))
					LeaderboardButtonAction();
		
				Rect networkRect = ScaledRect(400, 52, 60, 42, false);
				GUI.DrawTexture(networkRect, GetMenu()._networkLogo, ScaleMode.ScaleToFit, true);
			}
			GUI.Label(ScaledRect( 32, 196, 316, 36, false),
				Localization.Translate(level._description), 
				BigCenteredLabelText(Color.white));
		    // The LITE version shows a buy prompt in place of the records.
		    if(LevelManager.IsLITEVersion()) {
				GUI.Label(ScaledRect( 100, 230, 280, 80, true),
					Localization.Translate("GET FULL VERSION!"), 
					BigCenteredLabelText(Color.white));
				if(GUI.Button(ScaledRect( 100, 240, 280, 80, true), string.Empty)) {
					GetMenu().ShowBuyNowPage();
				}	
			} else {    
				string highScore=Localization.Translate("High Score");
				string bestTime=Localization.Translate("Best Time");
				string mostCoins=Localization.Translate("Most Coins");
				string mostKills=Localization.Translate("Most Kills");
					
				if(level._levelType == LevelType.gameplay) {
					GUI.Label(ScaledRect( 12, 234, 200, 28, true),
						highScore+": "+ObjectCounterManager.GetRecord(CountedObjectType.score), 
						MediumLeftLabelText(Color.white));
					GUI.Label(ScaledRect( 12, 252, 200, 28, true),
						bestTime+": "+FormatRecordTime(ObjectCounterManager.GetRecordTime()), 
						MediumLeftLabelText(Color.white));
					GUI.Label(ScaledRect( 12, 270, 200, 28, true),
						mostCoins+": "+ObjectCounterManager.GetRecord(CountedObjectType.coin), 
						MediumLeftLabelText(Color.white));
					GUI.Label(ScaledRect( 12, 288, 200, 28, true),
						mostKills+": "+ObjectCounterManager.GetRecord(CountedObjectType.kill), 
						MediumLeftLabelText(Color.white));
					
					// Each flag is 1 if that mask was collected at least once, else 0. The texture
					// index 4-3*flag gives 1 or 4 for gold, 2 or 5 for blue, and 3 or 6 for green.
					int hasGoldMask = ObjectCounterManager.GetRecord(CountedObjectType.maskgold)>=1?1:0;
					int hasBlueMask = ObjectCounterManager.GetRecord(CountedObjectType.maskblue)>=1?1:0;
					int hasGreenMask = ObjectCounterManager.GetRecord(CountedObjectType.maskgreen)>=1?1:0;
					
					GUI.DrawTexture(ScaledRect(266, 244, 64, 64, true), GetMenu().GetTexture(4-3*hasGoldMask), ScaleMode.ScaleToFit, true);
					GUI.DrawTexture(ScaledRect(214, 244, 64, 64, true), GetMenu().GetTexture(5-3*hasBlueMask), ScaleMode.ScaleToFit, true);
					GUI.DrawTexture(ScaledRect(318, 244, 64, 64, true), GetMenu().GetTexture(6-3*hasGreenMask), ScaleMode.ScaleToFit, true);
				}
			}
		}
	}
	
	/// <summary>
	/// A zero time shows as "-". Hours appear only from 3600 s and minutes only from 60 s. Minutes
	/// are padded after hours, and seconds are always two digits. Example: 3725 gives "1:" + "02:"
	/// + "05" = "1:02:05"; 75 gives "1:15"; 45 gives "45".
	/// </summary>
	public static string FormatRecordTime(float time) {
		if(time==0)
			return "-";
		
		string hr = time>=3600?((int)(time/3600)).ToString()+":":string.Empty;
		string min = time>=60?((int)(time%3600/60)).ToString()+":":string.Empty;
		string sec = (time%60)!=0?((int)(time%60)).ToString():"0";
		if(hr.Length>0&&min.Length<3)
			min = "0"+min;
		if(sec.Length<2)
			sec = "0"+sec;
		return hr+min+sec;
	}
	
	/// <summary>
	/// Uses the same slide-to-level fallback as OnGUI. It then stops the menu music, saves the name
	/// and pops this page before loading the level.
	/// </summary>
	public void StartButtonAction() {
		
		_currentLevelName = GetLevelForIndex(GetSlideshowFrame());
		Level level = LevelManager.Instance().GetLevel(_currentLevelName);
		if(level==null) {
			_currentLevelName = "tutorial";
			SaveCurrentLevelName();
			level = LevelManager.Instance().GetLevel(_currentLevelName);			
		}

		StopMenuMusic();
		SaveCurrentLevelName();
		GetMenu().PopMenuPage();
		
		Debug.Log("Flurry: menu_start_pressed");
		FlurryAndroid.logEvent("menu_start_pressed");
		
		LevelManager.Instance().LoadLevel(level._levelName);

	}
	
	/// <summary>
	/// Saves first so OnFocus restores this level when the options page is closed.
	/// </summary>
	public void OptionsButtonAction() {
		GetMenu().PlaySoundOnButtonPressed(0);
		SaveCurrentLevelName();

		Debug.Log("Flurry: menu_options_pressed");
		FlurryAndroid.logEvent("menu_options_pressed");
		GetMenu().PushMenuPage(new OptionsMenuPage(GetMenu()));
	}
		
	/// <summary>
	/// Saves first so OnFocus restores this level if the quit page is closed.
	/// </summary>
	public void ExitButtonAction() {
		GetMenu().PlaySoundOnButtonPressed(0);
		SaveCurrentLevelName();
		
		Debug.Log("Flurry: menu_quit_pressed");
		FlurryAndroid.logEvent("menu_quit_pressed");
		GetMenu().PushMenuPage(new QuitMenuPage(GetMenu()));
	}

	public void AchievementButtonAction() {	
		
		Debug.Log("Flurry: menu_achievements_pressed");
		FlurryAndroid.logEvent("menu_achievements_pressed");
		PlayGameServices.showAchievements();
	}
	public void LeaderboardButtonAction() {
		
		Debug.Log("Flurry: menu_leaderboard_pressed");
		FlurryAndroid.logEvent("menu_leaderboard_pressed");
		PlayGameServices.showLeaderboards();
	}	
	
	/// <summary>
	/// If the player is already signed in, this acts as a sign-out; the two actions forward to each
	/// other according to IsSignedIn.
	/// </summary>
	public void SignInButtonAction() {
		if(PlayGameServicesManager.Instance.IsSignedIn) {
			SignOutButtonAction();
		} else {
			Debug.Log("Flurry: menu_signin_pressed");
			FlurryAndroid.logEvent("menu_signin_pressed");
			PlayGameServices.authenticate();
		}
	}	

	/// <summary>
	/// Clears the sign-in flag locally and calls the sign-out handler directly, so the achievement
	/// and leaderboard buttons are disabled right away.
	/// </summary>
	public void SignOutButtonAction() {
		if(PlayGameServicesManager.Instance.IsSignedIn) {
			Debug.Log("Flurry: menu_signout_pressed");
			FlurryAndroid.logEvent("menu_signout_pressed");
			PlayGameServices.signOut();
			PlayGameServicesManager.Instance.IsSignedIn = false;
			userSignedOutEvent();
		} else {
			SignInButtonAction();
		}
	}
	public void PreviousButtonAction() {
		GetSlideshowContainer().GoToPreviousSlide();
	}
	public void NextButtonAction() {
		GetSlideshowContainer().GoToNextSlide();
	}
	
	/// <summary>
	/// Re-enables the achievement and leaderboard buttons once sign-in succeeds.
	/// </summary>
	void authenticationSucceededEvent(string param) {
		Debug.Log("LevelBrowserMenuPage: Authentication succeeded: "+param);
		EnableGooglePlayButtons();
	}
		
	void userSignedOutEvent() {
		Debug.Log("LevelBrowserMenuPage: Signed out");
		DisableGooglePlayButtons();
	}
	
	/// <summary>
	/// Called from both constructors, so each new page adds its own handlers to the static
	/// GPGManager events.
	/// </summary>
	void RegisterGooglePlayEvents() {
		Debug.Log("LevelBrowserMenuPage: RegisterGooglePlayEvents");
		GPGManager.authenticationSucceededEvent += authenticationSucceededEvent;
		GPGManager.userSignedOutEvent += userSignedOutEvent;
	}
	
	void UnregisterGooglePlayEvents() {
		Debug.Log("LevelBrowserMenuPage: UnregisterGooglePlayEvents");
		GPGManager.authenticationSucceededEvent -= authenticationSucceededEvent;
		GPGManager.userSignedOutEvent -= userSignedOutEvent;
	}
		
	/// <summary>
	/// Changes only buttons 3 and 4; the sign-in button at 5 is left as it is.
	/// </summary>
	void EnableGooglePlayButtons() {
		ButtonData achievement = buttons[3];
		achievement.Enabled = true;
		buttons[3] = achievement;
		ButtonData leaderboard = buttons[4];
		leaderboard.Enabled = true;
		buttons[4] = leaderboard;
	}
	
	void DisableGooglePlayButtons() {
		ButtonData achievement = buttons[3];
		achievement.Enabled = false;
		buttons[3] = achievement;
		ButtonData leaderboard = buttons[4];
		leaderboard.Enabled = false;
		buttons[4] = leaderboard;
	}
	
	public override string Label() {
		return "Level Browser";
	}
}

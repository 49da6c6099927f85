/*
 * Drives the menu scenes as a player would, through an engine host that steps frames, records
 * draws, labels and a log, and fakes taps, keys and swipes. MenuTest holds the shared helpers.
 * StartMenu registers the scenes and starts the splash, and the other helpers build on it: they
 * tap where a texture was drawn or press a key, then step enough frames for the page fade to end.
 * PlayedLevel11 and Play write level progress through the game's own managers before the menu
 * starts, so the browser reads it. The test classes check the browser, options, cloud save,
 * unlocking, the buy page and the rating prompt against labels, shown textures, player prefs and
 * log lines.
 */
using System.Linq;
using PreviewLabs;
using UnityEngine;
using Xunit;

/// <summary>Starts at the main menu the way the example does and presses what the player sees.</summary>
public abstract class MenuTest : EngineTest
{
	/// <summary>Frames a page change takes: the fade-out, then the fade-in.</summary>
	protected const int PageChange = 30;

	protected static void StartMenu()
	{
		// The scenes must be registered before StartScene can find the splash scene by name; one
		// Step then lets the first page draw.
		Scenes.Register();
		Host.StartScene("NotificationScene");
		Host.Step();
	}

	protected static void ToBrowser()
	{
		StartMenu();
		// A tap anywhere on the splash starts the fade, so the screen centre is enough; PageChange
		// frames let both fades finish.
		Host.Tap(240, 160);
		Host.Step(PageChange);
	}

	protected static bool Shown(string texture)
	{
		// Only texture draws count, so a button drawn with the same text does not make this true.
		return Host.Drawn.Exists(d => d.Kind == "Texture" && d.Text == texture);
	}

	/// <summary>Taps the middle of the drawn texture (a button lies under each) or of the button that shows it.</summary>
	protected static void Press(string texture, int framesAfter = PageChange)
	{
		// Last picks the most recent draw with that name, so a later draw over an earlier one
		// wins, and Last throws if none was drawn.
		Host.Draw t = Host.Drawn.Last(d => (d.Kind == "Texture" || d.Kind == "Button") && d.Text == texture);
		Host.Tap(t.X + t.Width / 2, t.Y + t.Height / 2);
		Host.Step(framesAfter);
	}

	protected static void Key(KeyCode key, int framesAfter = PageChange)
	{
		Host.PressKey(key);
		// One frame lets the press be read, then framesAfter more run; with framesAfter 0 only the
		// press frame runs.
		Host.Step(1 + framesAfter);
	}

	/// <summary>A swipe from right to left across the screen, then time for the slides to settle.</summary>
	protected static void Swipe()
	{
		Host.SetTouches(TouchPhase.Began, new Vector2(300, 100));
		Host.Step();
		// x takes 260, 220, 180, 140, 100 and 60: six Moved frames after the Began at 300, ending
		// where the Ended touch lifts.
		for (float x = 260; x >= 60; x -= 40)
		{
			Host.SetTouches(TouchPhase.Moved, new Vector2(x, 100));
			Host.Step();
		}
		Host.SetTouches(TouchPhase.Ended, new Vector2(60, 100));
		// Sixty frames is twice PageChange, enough for the slides to stop.
		Host.Step(60);
	}

	protected static GameObject Ninja { get { return GameObject.FindWithTag("Player"); } }

	/// <summary>From the menu, the level as the browser starts it, until the ninja has control.</summary>
	protected static void Play(string level)
	{
		// As for a player who got there: the levels before it completed.
		foreach (string done in new[] { "tutorial", "garden1" }.TakeWhile(l => l != level))
			PlayerPrefs.SetInt(done + "_levelStatus", (int)LevelStatus.completed);
		// The level itself is only unlocked, not completed. For example, Play("level1-1") marks
		// tutorial and garden1 completed, Play("garden1") marks only tutorial, and
		// Play("tutorial") marks none.
		PlayerPrefs.SetInt(level + "_levelStatus", (int)LevelStatus.unlocked);
		StartMenu();
		LevelManager.Instance().LoadLevel(level);
		// LoadLevel is called after StartMenu, so the menu's managers exist when the level loads.
		Host.Wait(5f);
	}

	protected static void MoveTo(string name)
	{
		Ninja.SendMessage("SetNewPosition", GameObject.Find(name).transform.position);
	}

	/// <summary>Records of level1-1 as a played level leaves them, and the levels up to it unlocked.</summary>
	protected static void PlayedLevel11()
	{
		LevelManager levels = LevelManager.Instance();
		// garden1 must be unlocked before level1-1 for the browser to let the player step through
		// to it.
		levels.UnlockLevel(levels.GetLevel("garden1"));
		levels.UnlockLevel(levels.GetLevel("level1-1"));
		// SetCurrentLevel must come first: the Add calls and ReportLevelTime are booked under the
		// current level.
		ObjectCounterManager.SetCurrentLevel("level1-1");
		ObjectCounterManager.Add(CountedObjectType.score, 1200);
		ObjectCounterManager.Add(CountedObjectType.coin, 30);
		ObjectCounterManager.Add(CountedObjectType.kill, 12);
		ObjectCounterManager.Add(CountedObjectType.maskgold, 1);
		ObjectCounterManager.SaveAll();
		// 125 seconds is what the browser later shows as "Best Time: 2:05".
		ObjectCounterManager.ReportLevelTime(125f);
	}
}

public class MainMenuTests : MenuTest
{
	[Fact]
	public void ATapOnTheSplashFadesToTheLevelBrowserWithMusic()
	{
		StartMenu();
		Assert.Contains("Touch anywhere to start", Host.Labels);
		Assert.True(Shown("logo"));

		Host.Tap(240, 160);
		// After 6 frames the fade-out is under way: the splash text still shows and the GUI alpha
		// lies strictly between 0 and 1.
		Host.Step(6);
		Assert.Contains("Touch anywhere to start", Host.Labels);
		Assert.InRange(GUI.color.a, 0.01f, 0.99f);
		Host.Step(PageChange);
		Assert.Equal(1f, GUI.color.a);
		Assert.DoesNotContain("Touch anywhere to start", Host.Labels);
		Assert.Contains("Tutorial", Host.Labels);
		Assert.True(Shown("buttonStart"));
		Assert.True(SoundManager.Instance().IsMusicPlaying());
	}

	[Fact]
	public void TheLevelBrowserShowsRecordsAndStartsTheLevel()
	{
		PlayedLevel11();
		ToBrowser();
		// On the browser this key moves one level on, from the tutorial to garden1, whose page
		// shows the story text and no records.
		Key(KeyCode.JoystickButton5);
		Assert.Contains("Once upon a time...", Host.Labels);
		Assert.DoesNotContain(Host.Labels, l => l.StartsWith("High Score"));

		Press("buttonRightArrow");
		Assert.Contains("Level 1-1", Host.Labels);
		Assert.Contains("High Score: 1200", Host.Labels);
		Assert.Contains("Best Time: 2:05", Host.Labels);
		Assert.Contains("Most Coins: 30", Host.Labels);
		Assert.Contains("Most Kills: 12", Host.Labels);
		Assert.True(Shown("goldMask") && Shown("noBlueMask") && Shown("noGreenMask"));

		// level1-2 is locked: the browser stays.
		Key(KeyCode.JoystickButton5);
		Press("buttonRightArrow");
		Assert.Contains("Level 1-1", Host.Labels);
		// One tap on the left arrow, over the slideshow's own, goes one level back.
		Press("buttonLeftArrow");
		Assert.Contains("Once upon a time...", Host.Labels);
		// Back on garden1, the key moves on to level1-1, so the start button below starts
		// level1-1.
		Key(KeyCode.JoystickButton5);

		AudioSource music = GameObject.Find("MusicPlayer").GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		// Zero frames after the press: the music stops and the analytics line is written in the
		// press frame itself.
		Press("buttonStart", 0);
		Assert.False(music.isPlaying);
		Assert.True(Logged("Flurry: level1-1_played"));
	}

	[Fact]
	public void KeysSelectPressAndCancelAndSwipesStopAtLockedLevels()
	{
		// The splash page has no buttons: arrows there select nothing.
		StartMenu();
		Key(KeyCode.RightArrow, 0);
		Key(KeyCode.RightArrow, 0);
		Assert.False(Logged("Exception"));
		Host.Tap(240, 160);
		Host.Step(PageChange);
		Key(KeyCode.RightArrow, 0);
		Key(KeyCode.UpArrow, 0);
		Key(KeyCode.JoystickButton0);
		// RightArrow then UpArrow select the sound button, and JoystickButton0 presses it, so its
		// texture moves on from the default.
		Assert.True(Shown("buttonsSound2"));
		Key(KeyCode.Escape);
		Assert.Contains("Tutorial", Host.Labels);
		// JoystickButton1 on the browser asks to quit; pressed again on the quit page it goes
		// back.
		Key(KeyCode.JoystickButton1);
		Assert.True(Shown("buttonQuit"));
		Key(KeyCode.JoystickButton1);
		Assert.Contains("Tutorial", Host.Labels);

		// garden1 is still locked, so the swipe leaves the tutorial showing.
		Swipe();
		Assert.Contains("Tutorial", Host.Labels);
		LevelManager.Instance().UnlockLevel(LevelManager.Instance().GetLevel("garden1"));
		// Going to options and back makes the browser show garden1 unlocked, so the next swipe
		// moves on to it.
		Press("buttonOptions");
		Press("buttonBack");
		Swipe();
		Assert.Contains("Once upon a time...", Host.Labels);
	}

	[Fact]
	public void OptionsSetVolumesLanguageAndOpenCreditsAndOtherGames()
	{
		ToBrowser();
		Press("buttonOptions");
		// Each press moves a setting from k to (k + 1) mod 4, starting at 2, so 2 becomes 3 and 3
		// becomes 0, which shows buttonsSound0 and stores 0.
		Press("buttonsSound2", 1);
		Press("buttonsSound3", 1);
		Assert.True(Shown("buttonsSound0"));
		Assert.Equal(0, PlayerPrefs.GetInt("_soundsVolume"));
		int sounds = Host.Log.Count(l => l.StartsWith("PlayClipAtPoint"));
		Press("buttonsVolume2", 1);
		// With sounds at 0 the volume press plays no click, so the count of clips is unchanged.
		Assert.Equal(sounds, Host.Log.Count(l => l.StartsWith("PlayClipAtPoint")));
		// Music at 3 maps to a menu option of 1; pressing again gives 0 and an option of 0.
		Assert.Equal(1f, SoundManager.Instance().GetMusicMenuOption());
		Press("buttonsVolume3", 1);
		Assert.Equal(0, PlayerPrefs.GetInt("_musicVolume"));
		Assert.Equal(0f, SoundManager.Instance().GetMusicMenuOption());
		// Round to full volume again (SoundManager keeps it in static fields, past this test).
		for (int step = 0; step < 3; step++)
		{
			// Pressing 0, 1 and 2 for each setting takes both back to 3.
			Press("buttonsSound" + step, 1);
			Press("buttonsVolume" + step, 1);
		}
		Assert.Equal(1f, SoundManager.Instance().GetMusicMenuOption());

		Press("buttonLanguage", 1);
		// The loading label is already French while the new textures load; 10 frames later the _fr
		// textures show.
		Assert.Contains("CHARGEMENT...", Host.Labels);
		Host.Step(10);
		Assert.True(Shown("buttonBack_fr") && Shown("buttonsVolume3_fr"));
		Press("buttonLanguage_fr", 1);
		Assert.Contains("LOADING...", Host.Labels);
		Host.Step(10);
		Assert.True(Shown("buttonBack"));

		Press("buttonOtherGames", 1);
		Assert.True(Logged("ChartBoostConnect.ShowMoreGames()"));
		Press("buttonBack");
		Assert.Contains("Tutorial", Host.Labels);

		// The Credits scene comes later: a stand-in tells that it is loaded.
		Host.AddScene(20, "Credits", () => new GameObject("Credits scene"));
		Press("buttonOptions");
		// 80 frames cover the fade and the load of the Credits scene added under index 20.
		Press("buttonCredits", 80);
		Assert.NotNull(GameObject.Find("Credits scene"));
	}

	[Fact]
	public void ClearingDataLocksTheLevelsButKeepsTheSettings()
	{
		PlayedLevel11();
		PlayerPrefs.SetInt("_soundsVolume", 3);
		PlayerPrefs.SetInt("_userRateTheApp", 1);
		LocalizationManager.Instance().ChangeLanguage("french");
		ToBrowser();
		Press("buttonOptions_fr");
		Press("buttonDataOptions_fr");
		Press("buttonBack_fr");
		Assert.True(Shown("buttonsSound3_fr"));
		Press("buttonDataOptions_fr");
		Press("buttonClearData_fr");
		// Clearing data shows a confirmation page; going back lands on the data page with the
		// sound setting still at 3.
		Assert.Contains("Toutes les données ont été effacées", Host.Labels);
		Press("buttonBack_fr");
		Assert.True(Shown("buttonsSound3_fr"));
		Press("buttonBack_fr");

		Assert.Contains("Tutoriel", Host.Labels);
		// With garden1 locked again, the next-level key stays on the tutorial.
		Key(KeyCode.JoystickButton5);
		Assert.Contains("Tutoriel", Host.Labels);
		// Restart shows what was written to storage: progress is gone, while the sound volume, the
		// rating flag and the language remain.
		Host.Restart();
		Assert.Equal(0, PlayerPrefs.GetInt("score|level1-1"));
		Assert.Equal(0, PlayerPrefs.GetInt("garden1_levelStatus"));
		Assert.Equal(3, PlayerPrefs.GetInt("_soundsVolume"));
		Assert.Equal(1, PlayerPrefs.GetInt("_userRateTheApp"));
		Assert.Equal("french", LocalizationManager.Instance().GetCurrentLanguage());
	}

	[Fact]
	public void TheLanguageAndVolumesChosenInOptionsSurviveARestart()
	{
		ToBrowser();
		Press("buttonOptions");
		// 12 frames give the French textures time to load before the restart.
		Press("buttonLanguage", 12);
		Host.Restart();
		ToBrowser();
		Press("buttonOptions_fr");
		// To full volume (SoundManager keeps it in static fields, past this test).
		Press("buttonsSound2_fr", 1);
		Press("buttonsVolume2_fr", 1);
		Host.Restart();
		Assert.Equal(3, PlayerPrefs.GetInt("_soundsVolume"));
		Assert.Equal(3, PlayerPrefs.GetInt("_musicVolume"));
	}

	[Fact]
	public void GooglePlaySignInShowsAchievementsAndLeaderboards()
	{
		ToBrowser();
		Assert.False(Shown("buttonAchievements") || Shown("buttonLeaderboard"));
		Press("buttonSignIn", 1);
		Assert.True(Shown("buttonSignOut"));
		Press("buttonAchievements", 1);
		Assert.True(Logged("PlayGameServices.showAchievements()"));
		Press("buttonLeaderboard", 1);
		Assert.True(Logged("PlayGameServices.showLeaderboards()"));
		Press("buttonSignOut", 1);
		Assert.True(Shown("buttonSignIn"));
		Assert.False(Shown("buttonAchievements") || Shown("buttonLeaderboard"));
		Assert.False(PlayGameServices.isSignedIn());
	}

	[Fact]
	public void QuitAsksFirst()
	{
		ToBrowser();
		Press("buttonExit");
		Press("buttonBack");
		Assert.Contains("Tutorial", Host.Labels);
		Press("buttonExit");
		Press("buttonQuit", 1);
		Assert.True(Host.QuitRequested);
		Assert.True(Logged("Flurry: started!") && Logged("GameCenterWrapper - InitGame") && Logged("ChartBoostConnect.ShowAdIfReady(main)"));
		Assert.True(Logged("Flurry: ended!"));
	}
}

public class CloudSaveTests : MenuTest
{
	/// <summary>
	/// The sign-in comes first because the save and load buttons are hidden while signed out.
	/// </summary>
	static void ToDataPage()
	{
		ToBrowser();
		Press("buttonSignIn", 1);
		Press("buttonOptions");
		Press("buttonDataOptions");
	}

	[Fact]
	public void SaveUploadsAndLoadKeepsTheBetterValues()
	{
		PlayedLevel11();
		ToDataPage();
		Press("buttonSave", 1);
		// The record holds the level name, status 1, three mask flags with gold set, score 1200,
		// time 125, coins 30 and kills 12.
		Assert.Contains("level1-1\t1\t0\t0\t1\t1200\t125\t30\t12\t0\t0\t\n", PlayGameServices.stateDataForKey(0));

		// Another device: more score and a blue mask, but a slower time and fewer coins, after a
		// level that this table lacks.
		PlayGameServices.setStateData("level9-9\t1\t0\t0\t0\t0\t0\t0\t0\t0\t0\t\nlevel1-1\t2\t1\t0\t0\t1500\t130\t10\t12\t0\t0\t\n", 0);
		PlayGameServices.updateCloudDataForKey(0, false);
		// Each field keeps the better value: status 2 over 1, score 1500 over 1200, the blue mask
		// set, the time 125 under 130, and coins 30 over 10. The merged record is then written
		// back, and the cloud's level9-9 row is ignored.
		Press("buttonLoad", 1);
		Assert.Equal(1500, PlayerPrefs.GetInt("score|level1-1"));
		Assert.Equal(1, PlayerPrefs.GetInt("bluemask|level1-1"));
		Assert.Equal(2, PlayerPrefs.GetInt("level1-1_levelStatus"));
		Assert.Equal(30, PlayerPrefs.GetInt("coin|level1-1"));
		Assert.Contains("level1-1\t2\t1\t0\t1\t1500\t125\t30\t12\t0\t0\t\n", PlayGameServices.stateDataForKey(0));
	}

	[Fact]
	public void LoadWithAnEmptyCloudIsCanceledAndSignedOutHidesSaveAndLoad()
	{
		ToDataPage();
		// An empty cloud cancels the load and logs it, leaving local data as it is.
		Press("buttonLoad", 1);
		Assert.True(Logged("OptionsMenuPage: Force load canceled"));
		PlayGameServices.signOut();
		// One Step after sign-out lets the page redraw without the save and load buttons.
		Host.Step();
		Assert.False(Shown("buttonSave") || Shown("buttonLoad"));
	}
}

public class LevelProgressTests : MenuTest
{
	[Fact]
	public void UnlockEverythingOpensAllLevelsWithoutUndoingCompletion()
	{
		ToBrowser();
		Menu menu = GameObject.Find("MainMenu").GetComponent<Menu>();
		// Before any progress, garden1 is locked and the last unlocked index is 0.
		menu.UnlockLevels();
		Assert.True(Logged("garden1 is locked") && Logged("Last index = 0"));
		PlayerPrefs.SetInt("tutorial_levelStatus", (int)LevelStatus.completed);
		// RefreshLevelData makes the manager read the status written to prefs just before it.
		LevelManager.Instance().RefreshLevelData();
		LevelManager.Instance().UnlockEverything();
		menu.UnlockLevels();
		// After UnlockEverything the last unlocked index is 17, and the completed tutorial keeps
		// its status.
		Assert.True(Logged("Last index = 17"));
		Assert.Equal((int)LevelStatus.completed, PlayerPrefs.GetInt("tutorial_levelStatus"));
	}
}

public class BuyNowTests : MenuTest
{
	[Fact]
	public void TheBuyNowPageOpensTheStoreOrCloses()
	{
		StartMenu();
		Application.LoadLevel("BuyNow");
		// One frame for the load, then PageChange for the fade-in.
		Host.Step(PageChange + 1);
		Press("buttonBuyNow", 1);
		Assert.True(Logged("OpenURL http://www.studio.example/games/"));
		Press("buttonNoThanks");
		Assert.False(Shown("buttonBuyNow") || Shown("buttonNoThanks"));
	}
}

public class RatingPromptTests : MenuTest
{
	[Fact]
	public void ThePromptAsksInTheLanguageUntilRatedOrRefused()
	{
		StartMenu();
		LocalizationManager.Instance().ChangeLanguage("french");
		GoodRatingTool tool = ManagerSingleton2<GoodRatingTool>.Instance;
		tool.ShowTool();
		tool.ShowTool();
		// Each call asks again, in French, until the player rates or refuses.
		Assert.Equal(2, Host.Log.Count(l => l.StartsWith("EtceteraAndroid.askForReview: Nous évaluer?")));
		Assert.False(GoodRatingTool.IsRating);

		EtceteraAndroid.ReviewAnswer = EtceteraAndroid.Answer.RateNow;
		tool.ShowTool();
		tool.ShowTool();
		// Three prompts in all: the third is answered with rate now, and the fourth call asks
		// nothing.
		Assert.Equal(3, Host.Log.Count(l => l.StartsWith("EtceteraAndroid.askForReview")));
		Assert.Equal(1, PlayerPrefs.GetInt("_userRateTheApp"));
	}

	[Fact]
	public void NeverAlsoStopsThePrompt()
	{
		StartMenu();
		EtceteraAndroid.ReviewAnswer = EtceteraAndroid.Answer.DontAskAgain;
		GoodRatingTool tool = ManagerSingleton2<GoodRatingTool>.Instance;
		tool.ShowTool();
		tool.ShowTool();
		Assert.Single(Host.Log, l => l.StartsWith("EtceteraAndroid.askForReview: Rate us?"));
	}
}

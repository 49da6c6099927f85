/*
 * Drives the game through its scene changes on a simulated host by stepping frames or waiting
 * simulated seconds. After each step it checks the shown labels, the loaded scene index, saved
 * level statuses in PlayerPrefs and logged calls. Each case starts from the menu or a level
 * through the base class helpers, acts by taps, keys, touches or messages, and asserts on what
 * follows. Cases that cover two situations call Host.Reset between them. Scene index 2 goes with
 * the browser labels and index 4 with a running level, and Loading and Status read the loading
 * texture and the saved status for these checks.
 */
using System.Linq;
using PreviewLabs;
using UnityEngine;
using Xunit;

/// <summary>The level flow (issue 6): from the menu into the placeholder level and back, game over, pause, story levels, credits, intro.</summary>
public class LevelFlowTests : MenuTest
{
	/// <summary>
	/// True while any drawn texture's text starts with "loading". It looks only at what the host
	/// has drawn, not at scene state.
	/// </summary>
	static bool Loading()
	{
		return Host.Drawn.Exists(d => d.Kind == "Texture" && d.Text.StartsWith("loading"));
	}

	/// <summary>
	/// Reads the status saved under the level name plus "_levelStatus", for comparison with
	/// LevelStatus values cast to int. Unity's PlayerPrefs.GetInt gives 0 for a key never set.
	/// </summary>
	static int Status(string level)
	{
		return PlayerPrefs.GetInt(level + "_levelStatus");
	}

	// ---------------------------------------------------------------- the jobs

	[Fact]
	public void StartLoadsTheLevelAndDropsTheNinjaAtTheStartWithItsMusic()
	{
		ToBrowser();
		Press("buttonStart", 5);
		Assert.True(Loading());
		// Steps one frame at a time, up to 200 frames, until the level title shows, so the check
		// does not hang on exact load time. The assert after the loop fails if the cap is reached.
		for (int i = 0; i < 200 && Message() != "Tutorial"; i++)
			Host.Step();
		Assert.Equal("Tutorial", Message());
		Assert.Equal(4, Application.loadedLevel);
		Assert.InRange(Ninja.transform.position.y, 19f, 20f);
		// The loading screen still covers the level when the title appears and clears only after
		// about another second.
		Assert.True(Loading());
		Host.Wait(1.2f);
		Assert.False(Loading());
		Assert.Null(GameObject.Find("Black"));

		// After the first tap the ninja is at x 0, y 0: he has dropped from the start height of 19
		// to 20 onto the floor instead of heading for x 5. Only the second tap moves him to the
		// right.
		TapAt(new Vector3(5f, 0f, 0f));
		Host.Wait(1f);
		Assert.InRange(Ninja.transform.position.x, -0.01f, 0.01f);
		Assert.InRange(Ninja.transform.position.y, -0.1f, 0.1f);
		TapAt(new Vector3(10f, 0f, 0f));
		Host.Wait(2f);
		// The wide ranges for the ninja and the camera allow for walking speed and camera lag over
		// two seconds.
		Assert.InRange(Ninja.transform.position.x, 3f, 11f);
		Assert.InRange(Camera.main.transform.position.x, 1f, 11f);
		AudioSource music = GameObject.Find("MusicPlayer").audio;
		Assert.True(music.isPlaying);
		Assert.Equal("BasicMusic", music.clip.name);
	}

	[Fact]
	public void TheEndCompletesTheLevelSavesItAndTheBrowserOpensOnTheNext()
	{
		Play("level1-1");
		// The coin is taken first so that a coin count for level1-1 exists to be checked after the
		// restart.
		MoveTo("Coin");
		Host.Wait(0.5f);
		MoveTo("EndLevel");
		Host.Wait(1.5f);
		Assert.Equal("Level Complete!", Message());
		Assert.Equal((int)LevelStatus.completed, Status("level1-1"));
		Assert.Equal((int)LevelStatus.unlocked, Status("level1-2"));
		Assert.True(Logged("ReportAchievement"));
		Host.Wait(3f);
		Assert.True(Ninja.transform.position.y > 2f);
		Host.Wait(3f);
		Assert.True(Logged("ReportHighScore"));
		Assert.Equal(2, Application.loadedLevel);
		Host.Step(PageChange);
		Assert.Contains("Level 1-2", Host.Labels);
		Assert.False(Loading());
		// Exactly one Flurry start appears in the whole log, so coming back to the browser does
		// not start it a second time.
		Assert.Single(Host.Log, l => l.Contains("Flurry: started!"));
		// level1-3 is locked: the browser stays.
		Press("buttonRightArrow");
		Assert.Contains("Level 1-2", Host.Labels);

		// The restart checks what persists: the unlock, the coin count and the positive time
		// record all survive a new run.
		Host.Restart();
		Assert.Equal((int)LevelStatus.unlocked, Status("level1-2"));
		Assert.True(PlayerPrefs.GetInt("coin|level1-1") >= 1);
		Assert.True(PlayerPrefs.GetFloat("level1-1|timerecord") > 0f);
	}

	[Fact]
	public void LosingTheLastLifeShowsGameOverAndATapFailsTheLevel()
	{
		Play("level1-1");
		// Five falls to y -8, three seconds apart, use up the lives so that the GameOver object
		// and its image appear.
		for (int i = 0; i < 5; i++)
		{
			Ninja.SendMessage("SetNewPosition", new Vector3(-10f, -8f, 0f));
			Host.Wait(3f);
		}
		Assert.NotNull(GameObject.Find("GameOver"));
		Assert.True(Shown("gameOver"));
		Host.Wait(3f);
		// The continue prompt comes some frames after the game over screen, so up to 100 frames
		// are stepped for it before the tap that leaves.
		for (int i = 0; i < 100 && !Host.Labels.Contains("Touch anywhere to continue"); i++)
			Host.Step();
		Assert.Contains("Touch anywhere to continue", Host.Labels);
		Host.Tap(240, 160);
		Host.Wait(3f);
		Assert.Equal(2, Application.loadedLevel);
		Host.Step(PageChange);
		Assert.Contains("Level 1-1", Host.Labels);
		// A failed level stays unlocked and the next one stays locked, unlike the completion case.
		Assert.Equal((int)LevelStatus.unlocked, Status("level1-1"));
		Assert.Equal((int)LevelStatus.locked, Status("level1-2"));
	}

	[Fact]
	public void ThePauseButtonStopsTimeResumeGoesOnAndQuitFailsTheLevel()
	{
		Play("level1-1");
		// Tapping the pause button's world position opens the pause page. With time scale 0, a
		// later tap leaves the ninja exactly where he was.
		TapAt(GameObject.Find("ButtonPause").transform.position);
		Host.Step(PageChange);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Shown("buttonResume") && Shown("buttonQuit"));
		Vector3 before = Ninja.transform.position;
		TapAt(before + new Vector3(5f, 0f, 0f));
		Assert.Equal(before, Ninja.transform.position);
		Press("buttonResume");
		Assert.Equal(1f, Time.timeScale);

		// Three fingers held for 0.6 s and then lifted is the second way into pause checked here.
		// Quit then restores time scale 1 and logs the quit.
		Host.SetTouches(TouchPhase.Stationary, new Vector2(100, 100), new Vector2(200, 100), new Vector2(300, 100));
		Host.Wait(0.6f);
		Host.SetTouches(TouchPhase.Ended);
		Host.Step(PageChange);
		Assert.Equal(0f, Time.timeScale);
		Press("buttonQuit");
		Assert.Equal(1f, Time.timeScale);
		Host.Wait(2f);
		Host.Step(PageChange);
		Assert.Contains("Level 1-1", Host.Labels);
		Assert.True(Logged("Flurry: level1-1_quit"));
	}

	[Fact]
	public void LeavingAStoryLevelAsksForARatingFirstThenGoesOn()
	{
		Play("garden1");
		MoveTo("EndLevel");
		Host.Wait(1.5f);
		// A story level asks for a review on completion, is marked completed, and three seconds
		// later still returns to the browser.
		Assert.True(Logged("EtceteraAndroid.askForReview"));
		Assert.Equal((int)LevelStatus.completed, Status("garden1"));
		Host.Wait(3f);
		Host.Step(PageChange);
		Assert.Contains("Level 1-1", Host.Labels);
	}

	[Fact]
	public void TheCreditsRollTranslatedLinesWithMusicUntilATap()
	{
		// garden1 browsed last, as the browser saves it when Options opens.
		PlayedLevel11();
		PlayerPrefs.SetString("_currentLevelName", "garden1");
		StartMenu();
		// As the Options page's Credits button does.
		LevelManager.Instance().LoadLevel("Credits");
		Host.Wait(2f);
		// Collects the text of every CreditText mesh, so the checks do not depend on the order of
		// the lines.
		string[] lines = Object.FindObjectsOfType(typeof(CreditText)).Select(c => ((CreditText)c).GetComponent<TextMesh>().text).ToArray();
		Assert.Contains("Game Director", lines);
		Assert.Contains("All Rights Reserved.", lines);
		Assert.Equal("ShadowMusic", GameObject.Find("MusicPlayer").audio.clip.name);
		Transform content = GameObject.Find("Credits Content").transform;
		float y = content.position.y;
		Host.Wait(1f);
		// The credits content climbs about 3 units in one simulated second.
		Assert.InRange(content.position.y - y, 2.9f, 3.1f);
		Host.Tap(240, 160);
		Host.Wait(2f);
		Assert.Equal(2, Application.loadedLevel);
		Host.Step(PageChange);
		// The browser label after leaving the credits follows the saved current level name, not
		// level 1-1.
		Assert.Contains("Once upon a time...", Host.Labels);
	}

	[Fact]
	public void TheIntroFadesInAndAPadKeyLoadsTheMenu()
	{
		Scenes.Register();
		Host.StartScene("Intro");
		Host.Step();
		// The Black fade object exists one frame in and is gone after half a second.
		Assert.NotNull(GameObject.Find("Black"));
		Host.Wait(0.5f);
		Assert.Null(GameObject.Find("Black"));
		// Pad button 0 skips the intro: one frame later the loading label shows, and two frames
		// after that the menu prompt.
		Host.PressKey(KeyCode.JoystickButton0);
		Host.Step();
		Assert.Contains("LOADING...", Host.Labels);
		Host.Step(2);
		Assert.Contains("Touch anywhere to start", Host.Labels);
	}

	[Fact]
	public void ALevelOpenedWithoutTheGameManagerReloadsItselfThroughTheLevelManager()
	{
		Scenes.Register();
		Host.StartScene("level1-1");
		Host.Step(2);
		// Starting level1-1 directly still ends with scene 4 loaded and the level title shown.
		// Exactly one WorldRoot exists, so the reload does not duplicate the world.
		Assert.True(Loading());
		Host.Wait(2f);
		Assert.Equal(4, Application.loadedLevel);
		Assert.Equal("Level 1-1", Message());
		Assert.Single(GameObject.FindGameObjectsWithTag("WorldRoot"));
	}

	// ---------------------------------------------------------------- rules and branches

	[Fact]
	public void AfterASuccessAnUnlockedStoryLevelOrTheCreditsLoadDirectly()
	{
		Play("tutorial");
		MoveTo("EndLevel");
		Host.Wait(10f);
		Assert.Equal("Once upon a time...", Message());
		// After the tutorial the next story level loads without passing through the browser, since
		// no LevelBrowserMenuPage is logged.
		Assert.False(Logged("LevelBrowserMenuPage"));

		Host.Reset();
		// Completing EclipseFinal loads the credits directly and saves Credits as unlocked.
		Play("EclipseFinal");
		MoveTo("EndLevel");
		Host.Wait(5f);
		Assert.NotNull(GameObject.Find("Credits"));
		Assert.Equal((int)LevelStatus.unlocked, Status("Credits"));
	}

	[Fact]
	public void EscapePausesStartResumesAndStoryLevelsDoNotPause()
	{
		Play("level1-1");
		// Escape toggles pause on and off, and pad button 7 also resumes. In a story level Escape
		// leaves time at 1 and shows no resume button.
		Key(KeyCode.Escape);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Shown("buttonResume"));
		Key(KeyCode.Escape);
		Assert.Equal(1f, Time.timeScale);
		Key(KeyCode.Escape);
		Assert.Equal(0f, Time.timeScale);
		Key(KeyCode.JoystickButton7);
		Assert.Equal(1f, Time.timeScale);

		Host.Reset();
		Play("garden1");
		Key(KeyCode.Escape);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Shown("buttonResume"));
	}

	[Fact]
	public void AHubTransitionToNextCompletesTheLevelAndToPreviousOnlyStopsThePlayer()
	{
		Play("level1-1");
		foreach (var hub in new[] { (-3f, HubTransitionTrigger.HubTransitionDestination.previous), (8f, HubTransitionTrigger.HubTransitionDestination.next) })
		{
			// Each object is named "Hub" plus the destination's enum text, which gives Hubprevious
			// and Hubnext, the names passed to MoveTo below.
			GameObject go = new GameObject("Hub" + hub.Item2);
			go.transform.position = new Vector3(hub.Item1, 0f, 0f);
			go.AddComponent<BoxCollider>().isTrigger = true;
			go.AddComponent<HubTransitionTrigger>().destination = hub.Item2;
		}
		MoveTo("Hubprevious");
		Host.Wait(0.5f);
		// After the previous hub a tap at x 2 does not move the ninja: he stays near x -3 and the
		// level stays only unlocked. The next hub completes it.
		TapAt(new Vector3(2f, 0f, 0f));
		Host.Wait(1f);
		Assert.InRange(Ninja.transform.position.x, -3.5f, -2.5f);
		Assert.Equal((int)LevelStatus.unlocked, Status("level1-1"));
		MoveTo("Hubnext");
		Host.Wait(0.5f);
		Assert.Equal((int)LevelStatus.completed, Status("level1-1"));
	}

	[Fact]
	public void ThePadsXLeavesTheGameOverScreenEvenBeforeItsPrompt()
	{
		Play("level1-1");
		// Game over is raised by a message to the level manager object, and pad button 0 is
		// pressed two frames later, before the prompt. The browser still loads.
		GameObject.Find("LevelManagerSingleton").SendMessage("ShowGameOver");
		Host.Step(2);
		Key(KeyCode.JoystickButton0, 0);
		Host.Wait(2f);
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void TheCreditsLeaveOnEscapeAndAtTheEndOfTheRoll()
	{
		StartMenu();
		LevelManager.Instance().LoadLevel("Credits");
		Host.Wait(2f);
		Key(KeyCode.Escape, 0);
		Host.Wait(2f);
		Assert.Equal(2, Application.loadedLevel);

		Host.Reset();
		StartMenu();
		LevelManager.Instance().LoadLevel("Credits");
		// After 40 s the credits are still loaded, and within 6 s more the browser is. No
		// Credits_died is logged on that exit.
		Host.Wait(40f);
		Assert.NotNull(GameObject.Find("Credits"));
		Host.Wait(6f);
		Assert.Equal(2, Application.loadedLevel);
		Assert.False(Logged("Credits_died"));
	}

	[Fact]
	public void TheIntroLoadsTheMenuOnATapOrAtTheEndOfItsAnimation()
	{
		Scenes.Register();
		Host.StartScene("Intro");
		// With no input the menu loads only at the end of the intro animation, between 7 and 8
		// simulated seconds.
		Host.Wait(7f);
		Assert.DoesNotContain("LOADING...", Host.Labels);
		Host.Wait(1f);
		Assert.Contains("Touch anywhere to start", Host.Labels);

		Host.Reset();
		Scenes.Register();
		Host.StartScene("Intro");
		Host.Step();
		// A tap one frame in skips the animation and opens the menu.
		Host.Tap(240, 160);
		Host.Step(PageChange);
		Assert.Contains("Touch anywhere to start", Host.Labels);
	}
}

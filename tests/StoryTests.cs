/*
 * Drives the story levels through the static host and checks what the player would see. Each test
 * loads a level with Play. It walks the ninja with MoveTo and advances time with Host.Wait or
 * Host.Step. It then asserts on the camera's x, renderer flags, which objects exist or are shown,
 * and whether the ninja still answers a tap. Read, Moves, Hub and LooksAtTheArcher are shared
 * steps. They assume the world that the EngineTest constructor resets before each test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The story levels (issue 8): script detectors, slideshows, the gardens' and the finale's scripts, the intro, localized art.</summary>
public class StoryTests : MenuTest
{
	/// <summary>
	/// The tests use this x to tell where the camera looks: thresholds near 12 mean toward the
	/// archer at x = 20, and below 8 mean back near the detector at x = 3.
	/// </summary>
	static float CameraX { get { return Camera.main.transform.position.x; } }

	static Renderer Shape(string name)
	{
		// GameObject.Find returns null for a missing or inactive object, so this throws rather
		// than returning null.
		return GameObject.Find(name).renderer;
	}

	/// <summary>Waits for the slideshow, pages to its last slide and presses Done.</summary>
	static void Read(string slideshow)
	{
		// Steps until the first slide, named like "SlideshowSpell0", is shown, giving up after
		// 1000 steps; after that the keys are sent either way.
		for (int i = 0; i < 1000 && !Shown(slideshow + "0"); i++)
			Host.Step();
		// For SlideshowSpell one right arrow is enough to bring up buttonDone, as the slideshow
		// test below shows.
		Key(KeyCode.RightArrow);
		Press("buttonDone", 1);
	}

	/// <summary>Whether a tap ahead moves the ninja, i.e. he has control.</summary>
	static bool Moves()
	{
		float x = Ninja.transform.position.x;
		TapAt(Ninja.transform.position + Vector3.right * 3f);
		Host.Wait(0.5f);
		// The ninja must travel more than half a unit toward a point 3 units ahead; a drift from
		// 2.0 to 2.3 counts as no control.
		return Mathf.Abs(Ninja.transform.position.x - x) > 0.5f;
	}

	/// <summary>A hub's look at the archer, 17 units ahead of its detector "Hub" at x = 3, in the placeholder level.</summary>
	static ScriptDetector Hub()
	{
		GameObject world = GameObject.FindWithTag("WorldRoot");
		Scenes.Place(world, "Archer", 20f, 0f);
		ScriptDetector detector = Scenes.Detector<Hub1_LookAtArcherThenBack>(world, "RunScript", 3f);
		// The name lets MoveTo("Hub") and GameObject.Find("Hub") locate the detector.
		detector.name = "Hub";
		return detector;
	}

	/// <summary>Enters the hub from the start point, then whether the camera turned to the archer.</summary>
	static bool LooksAtTheArcher()
	{
		// Returning to the start point first takes the ninja out of the detector, so the next
		// MoveTo is a fresh entry; the 3 s also let an earlier look finish.
		MoveTo("StartPoint");
		Host.Wait(3f);
		MoveTo("Hub");
		Host.Wait(1.5f);
		// 12 lies past the midpoint, 11.5, between the detector and the archer.
		return CameraX > 12f;
	}

	// ---------------------------------------------------------------- the jobs

	[Fact]
	public void ADetectorRunsItsScriptWhenThePlayerEntersOnceOrEachTime()
	{
		Play("level1-1");
		ScriptDetector detector = Hub();
		Assert.True(LooksAtTheArcher());
		// The second entry does nothing, so a detector fires once by default.
		Assert.False(LooksAtTheArcher());
		// Switched after it has already fired; the next two entries both fire again.
		detector.triggerOnce = false;
		Assert.True(LooksAtTheArcher());
		Assert.True(LooksAtTheArcher());
	}

	[Fact]
	public void ASlideshowCoversTheLevelPagesEveryWayAndHandsBackOnDone()
	{
		Play("garden1");
		GameObject.Find("SlideshowSpell").SendMessage("Show");
		Host.Wait(1f);
		Assert.True(Shown("SlideshowSpell0") && GameObject.Find("Black") != null);
		// While the slideshow covers the level, a tap does not move the ninja.
		Assert.False(Moves());
		Key(KeyCode.RightArrow);
		Assert.True(Shown("buttonDone"));
		// JoystickButton4 pages back and JoystickButton5 pages forward, like the swipe and the
		// previous button.
		Key(KeyCode.JoystickButton4);
		Assert.False(Shown("buttonDone"));
		Swipe();
		Assert.True(Shown("buttonDone"));
		Press("previous");
		Assert.False(Shown("buttonDone"));
		Key(KeyCode.JoystickButton5);
		Press("buttonDone", 1);
		Assert.False(Shown("SlideshowSpell0"));
		Host.Wait(1.5f);
		// The black cover fades out after Done rather than vanishing at once.
		Assert.Null(GameObject.Find("Black"));
		Assert.True(Moves());
	}

	[Fact]
	public void Garden1TheIntroOpensItsWallAndTheTransformationTurnsTheGeishaAndOpensTheGate()
	{
		Play("garden1");
		MoveTo("IntroScript");
		Host.Wait(1f);
		Assert.InRange(CameraX, 8f, 10f);
		Host.Wait(1.5f);
		Assert.True(Ninja.transform.position.y > 1f);
		Host.Wait(1.5f);
		Assert.Null(GameObject.Find("StoryWallIntroduction"));

		MoveTo("TransformationScript");
		Read("SlideshowSpell");
		Host.Wait(3f);
		Assert.False(Shape("Geisha").enabled);
		Assert.True(Shape("Statue").enabled);
		// Checked 3 s after the slideshow, while the falling energy is low in the scene.
		Assert.InRange(GameObject.Find("FX_FallingGreenEnergy").transform.position.y, 0f, 1f);
		Host.Wait(8f);
		Assert.True(Shape("OldMaster").enabled);
		Assert.Null(GameObject.Find("GateGrill"));
		// The gate collision is raised to y = 13, checked to three decimals.
		Assert.Equal(13f, GameObject.Find("GateCollision").transform.position.y, 3);
		Assert.Null(GameObject.Find("StoryWallTransformation"));
		Assert.True(Shown("SlideshowStory0"));
	}

	[Fact]
	public void Gardens2And3MixTheElixirAndGrowOrShrinkTheStatue()
	{
		// Each pair holds the expected scale of the statue: garden2 doubles it and garden3 shrinks
		// it to a quarter.
		foreach (var garden in new[] { ("garden2", 2f), ("garden3", 0.25f) })
		{
			// The constructor resets the world only once per test, so each garden in the loop
			// needs its own reset.
			Host.Reset();
			Play(garden.Item1);
			MoveTo("EntryScript");
			Host.Wait(1f);
			Assert.True(CameraX > 8f && Shown("EntrySlideshow0"));
			Host.Wait(2f);
			Assert.Null(GameObject.Find("EntryStoryWall"));
			Read("EntrySlideshow");

			MoveTo("MixingScript");
			Host.Wait(5f);
			Assert.True(Shape("Elixir").enabled);
			Host.Wait(10f);
			// Allows ±20%: 1.6–2.4 for garden2 and 0.2–0.3 for garden3.
			Assert.InRange(GameObject.Find("Statue").transform.localScale.x, garden.Item2 * 0.8f, garden.Item2 * 1.2f);
			Assert.False(Shape("Elixir").enabled);
			Assert.True(Shown("MixingSlideshow0"));
			Assert.Null(GameObject.Find("GateRight/GateGrill"));
			Assert.Null(GameObject.Find("MixingStoryWall"));
		}
	}

	[Fact]
	public void Garden4GivesTheGeishaBackThenTheArcherCarriesHerOffBeforeControlReturns()
	{
		Play("garden4");
		MoveTo("IntroScript");
		Read("IntroFinaleSlideshow");
		Assert.Null(GameObject.Find("IntroFinaleStoryWall"));

		MoveTo("TransformationScript");
		Host.Wait(3f);
		Assert.True(Shape("Scepter").enabled);
		Read("TransformationSlideshow");
		Assert.True(Shape("Geisha").enabled);
		Assert.False(Shape("Statue").enabled);
		Assert.True(Logged("SFX_Uppercut"));
		Read("ArcherSlideshow");
		Read("FinalSlideshow");
		Assert.InRange(GameObject.Find("Geisha").transform.position.x, -10f, -4f);
		Read("PostFinalSlideshow");
		// Control is still held right after the last slideshow closes and returns about a second
		// later.
		Assert.False(Moves());
		Host.Wait(1f);
		Assert.True(Moves());
	}

	[Fact]
	public void TheConfrontationFloatsAndLaunchesThePrincessThenCompletesTheLevel()
	{
		Play("EclipseFinal");
		Transform geisha = GameObject.Find("Geisha").transform;
		Assert.Null(GameObject.Find("FlyingCloud"));
		MoveTo("IntroStory");
		Read("IntroStorySlideshow");
		Read("StopItSlideshow");
		// The flying cloud exists only once the confrontation has started.
		Assert.NotNull(GameObject.Find("FlyingCloud"));
		Assert.True(geisha.position.y > 5f);
		Read("NoooSlideshow");
		// After the last shout the geisha has been launched far to the right.
		Assert.True(geisha.position.x > 15f);
		Host.Wait(1.5f);
		Assert.Equal("To be continued...", Message());
		Host.Wait(5f);
		Assert.NotNull(GameObject.Find("Credits"));
	}

	[Fact]
	public void TheHubLooksAtTheArcherThenBackBeforeControlReturns()
	{
		Play("level1-1");
		Hub();
		MoveTo("Hub");
		Host.Wait(1.2f);
		// 1.2 s after entering, the camera looks at the archer and control is held. About 2.7 s
		// after entering, counting the wait inside Moves, it is back and control returns.
		Assert.True(CameraX > 12f);
		Assert.False(Moves());
		Host.Wait(1f);
		Assert.True(CameraX < 8f);
		Assert.True(Moves());
	}

	[Fact]
	public void TheTitleAnimationIsHeldAtTheMusicsTimeAtTheMusicsVolume()
	{
		// Set before the Intro scene starts.
		PreviewLabs.PlayerPrefs.SetInt("_musicVolume", 2);
		Scenes.Register();
		Host.StartScene("Intro");
		Host.Wait(3f);
		AudioSource music = GameObject.Find("Music").audio;
		// Single throws unless the title page has exactly one animation state.
		AnimationState title = GameObject.Find("TitlePage").animation.Cast<AnimationState>().Single();
		Assert.True(music.isPlaying);
		Assert.Equal(2f / 3f, music.volume, 3);
		// The title animation is expected one frame ahead of the music, within three decimals.
		Assert.Equal(music.time + Time.deltaTime, title.time, 3);
	}

	[Fact]
	public void ArtIsLoadedInTheLanguageAtStartAndAgainAfterAChange()
	{
		// Switched before the level loads, so the art is loaded in French from the start.
		LocalizationManager.Instance().ChangeLanguage("french");
		Play("garden1");
		Scenes.Story("tutorial", GameObject.FindWithTag("WorldRoot"));
		Scenes.Build(() => Scenes.LoadingScene("loadingNinja"));
		GameObject.Find("LevelManagerSingleton").SendMessage("ShowGameOver");
		Host.Step(2);
		Renderer sign = Shape("ControlsSign");
		GameObject slideshow = GameObject.Find("SlideshowSpell");
		// A function rather than an array, so the names are read again after the language changes.
		System.Func<string[]> names = () => new[] { sign.material.mainTexture.name,
			GameObject.Find("GameOver").GetComponent<GameOver>()._gameOver.name,
			slideshow.GetComponent<SlideshowContainer>()._textures[1].name, slideshow.GetComponent<Slideshow>()._textureDone.name };
		Assert.All(names(), n => Assert.EndsWith("_fr", n));
		Assert.Equal("loadingNinja_fr", GameObject.Find("LoadingScreen").GetComponent<LoadingScreen>()._texture.name);
		// The loading screen is gone after its fade; the others still change language.
		GameObject.Find("LoadingScreen").SendMessage("FadeOutAndDestroy");
		Host.Wait(3f);
		Assert.Null(GameObject.Find("LoadingScreen"));
		LocalizationManager.Instance().ChangeLanguage("english");
		LocalizedAssetsObserver.Instance().ReloadAllAssets();
		// After the reload the English art carries no language suffix.
		Assert.Equal(new[] { "controlsTouch", "gameOver", "SlideshowSpell1", "buttonDone" }, names());

		PlayStationInput.PSPhoneSlided = true;
		Host.Step();
		// Read before the flag is cleared; each flag change needs a step before the sign swaps
		// between pad and touch art.
		string pad = sign.material.mainTexture.name;
		PlayStationInput.PSPhoneSlided = false;
		Host.Step();
		Assert.Equal("controlsPad", pad);
		Assert.Equal("controlsTouch", sign.material.mainTexture.name);
	}

	// ---------------------------------------------------------------- rules and branches

	[Fact]
	public void ADetectorIgnoresOthersButNotAnEntryFramesAfterTheTimeScaleChanged()
	{
		Play("level1-1");
		Hub();
		GameObject box = new GameObject("Box");
		box.AddComponent<BoxCollider>();
		box.AddComponent<Rigidbody>().useGravity = false;
		// A non-player body sitting in the detector must not trigger it; the camera stays below 6.
		box.transform.position = GameObject.Find("Hub").transform.position;
		Host.Wait(1.5f);
		Assert.True(CameraX < 6f);
		Object.Destroy(box);
		// Player entries must still be detected after the time scale changes.
		Time.timeScale = 0.5f;
		Host.Step();
		Assert.True(LooksAtTheArcher());
	}

	[Fact]
	public void EscapeOrXClosesOnlyTheLastSlideAndArrowKeysPageOnlyWithArrowsShown()
	{
		Play("garden1");
		GameObject show = GameObject.Find("SlideshowSpell");
		// With the arrows hidden, the right arrow must not page.
		show.GetComponent<SlideshowContainer>()._showArrows = false;
		show.SendMessage("Show");
		// Escape does nothing before the last slide.
		Key(KeyCode.Escape);
		Key(KeyCode.RightArrow);
		Assert.True(Shown("SlideshowSpell0") && !Shown("buttonDone"));
		Key(KeyCode.JoystickButton5);
		// JoystickButton5 reaches the last slide, where JoystickButton0 closes the slideshow.
		Key(KeyCode.JoystickButton0);
		Assert.False(Shown("SlideshowSpell0"));
	}
}

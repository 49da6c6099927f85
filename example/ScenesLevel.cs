// The scenes of the level flow, under LevelManager's full table ids: the three loading screens, GameOver
// (loaded over the level), Credits, the intro, and one placeholder level that serves every level id. Each
// level is loaded additively over the GameManager scene (id 4), which brings the ninja, camera and HUD.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>Every level of the full table: tutorial, the gameplay levels and the story levels.</summary>
	static readonly (int id, string name)[] _levels =
	{
		(5, "tutorial"), (15, "garden1"), (6, "level1-1"), (7, "level1-2"), (8, "level1-3"), (16, "garden2"),
		(9, "level2-1"), (10, "level2-2"), (11, "level2-3"), (17, "garden3"), (12, "level3-1"),
		(13, "level3-2"), (14, "level3-3"), (18, "garden4"), (24, "level4-1"), (25, "level4-2"),
		(26, "level4-3"), (27, "EclipseFinal")
	};

	static partial void RegisterLevelScenes()
	{
		// Nothing loads the intro: it is the first scene of the build, outside the table's ids.
		Host.AddScene(0, "Intro", () => Build(IntroScene));
		Host.AddScene(19, "GameOver", () => Build(GameOverScene));
		Host.AddScene(20, "Credits", () => Build(CreditsScene));
		Host.AddScene(21, "LoadingNinja", () => Build(() => LoadingScene("loadingNinja")));
		Host.AddScene(22, "LoadingGeisha", () => Build(() => LoadingScene("loadingGeisha")));
		Host.AddScene(23, "LoadingOldDude", () => Build(() => LoadingScene("loadingOldDude")));
		foreach (var level in _levels)
			Host.AddScene(level.id, level.name, () => Build(() => Story(level.name, LevelScene())));
	}

	/// <summary>A loading scene: its full-screen picture, kept over the next scene until faded out.</summary>
	public static void LoadingScene(string texture)
	{
		GameObject loading = Root("LoadingScreen");
		loading.AddComponent<LoadingScreen>()._texture = Tex(texture);
		loading.AddComponent<LocalizedLoadingScreen>();
	}

	/// <summary>GameOver, loaded additively over the level: the picture, the prompt's fonts and its translation.</summary>
	public static void GameOverScene()
	{
		GameObject gameOver = Root("GameOver");
		GameOver component = gameOver.AddComponent<GameOver>();
		component._gameOver = Tex("gameOver");
		component._font = Font("gameOverFont");
		component._FontHD = Font("gameOverFontHD");
		component._FontVeryHD = Font("gameOverFontVeryHD");
		gameOver.AddComponent<LocalizedGameOver>();
	}

	/// <summary>Credits, over the GameManager scene: the lines are made by the script itself.</summary>
	public static void CreditsScene()
	{
		// The ground a level holds under the start point, where the ninja stands while the credits roll.
		Ground(Root("Ground"), 10f).transform.position = new Vector3(0f, -1f, 0f);
		Credits credits = Root("Credits").AddComponent<Credits>();
		credits._creditsBackground = Tex("creditsBackground");
		credits._fontBig = Font("creditsBig");
		credits._fontSmall = Font("creditsSmall");
		credits._TitlesColor = Color.white;
	}

	/// <summary>
	/// The intro: its own camera fading in, the title page whose animation follows the music, and the
	/// IntroScreen on the title page that loads NotificationScene when done.
	/// </summary>
	public static void IntroScene()
	{
		GameObject camera = MainCamera();
		camera.AddComponent<IntroCamera>();
		camera.AddComponent<FadeToBlack>();
		Root("Music").AddComponent<AudioSource>().clip = Clip("IntroMusic", 8f);
		GameObject title = Root("TitlePage");
		title.AddComponent<MeshRenderer>();
		title.AddComponent<Animation>().AddClip("TitlePage", 7.5f);
		IntroScreen intro = title.AddComponent<IntroScreen>();
		intro._font = Font("introFont");
		intro._FontHD = Font("introFontHD");
		intro._FontVeryHD = Font("introFontVeryHD");
		Root("IntroSynchro").AddComponent<IntroScreenSynchro>();
	}

	/// <summary>
	/// The placeholder level under its WorldRoot: ground from x = -6 to 40 over a pit that costs a life,
	/// the "StartPoint" at the origin, three coins, a crab at x = 24 and the EndLevelTrigger at 30.
	/// </summary>
	public static GameObject LevelScene()
	{
		GameObject world = Root("World");
		world.AddComponent<WorldRoot>();
		GameObject prefabs = Child(world, "Prefabs");
		prefabs.SetActive(false);

		Place(world, "StartPoint", 0f, 0f);
		Ground(Place(world, "Ground", 17f, -1f), 46f);
		GameObject pit = Place(world, "Pit", 0f, -12f);
		pit.transform.localScale = new Vector3(200f, 4f, 1f);
		pit.AddComponent<BoxCollider>().isTrigger = true;
		pit.AddComponent<MessageTrigger>();

		for (int i = 0; i < 3; i++)
		{
			GameObject coin = Place(world, "Coin", 5f + i, 0f);
			coin.AddComponent<MeshRenderer>();
			ItemPickup pickup = coin.AddComponent<ItemPickup>();
			pickup.Message = "PickedCoin";
			pickup.Value = 1f;
			pickup.FX_PickedUp = Prefab(prefabs, "FX_Coin");
			pickup.SFX_PickedUp = Clip("SFX_Coin", 0.3f);
			coin.AddComponent<CountedPickup>();
		}

		Crab(world, prefabs, 24f);
		Place(world, "EndLevel", 30f, 0f).AddComponent<EndLevelTrigger>()._delay = 1f;
		return world;
	}

	/// <summary>Solid ground that wide (tag Platform: the ninja lands on it).</summary>
	static GameObject Ground(GameObject ground, float width)
	{
		ground.tag = "Platform";
		ground.transform.localScale = new Vector3(width, 1f, 1f);
		ground.AddComponent<BoxCollider>();
		return ground;
	}

	public static GameObject Place(GameObject parent, string name, float x, float y)
	{
		GameObject go = Child(parent, name);
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	/// <summary>A crab (tag Enemy, layer 9: a target of attacks) with the bones and clips CrabController uses.</summary>
	public static CrabController Crab(GameObject world, GameObject prefabs, float x)
	{
		GameObject crab = Place(world, "Crab", x, 0f);
		crab.tag = "Enemy";
		crab.layer = 9;
		Animation animation = crab.AddComponent<Animation>();
		foreach (string clip in new[] { "Idle", "Walk", "ReceiveSmall", "ReceiveBig", "Attack" })
			animation.AddClip(clip, 1f);
		crab.AddComponent<Rigidbody>().freezeRotation = true;
		crab.AddComponent<BoxCollider>().size = new Vector3(2f, 1f, 1f);
		GameObject body = Place(crab, "Body", 0f, 0f);
		body.AddComponent<MeshRenderer>();
		Place(Place(body, "ArmR", 0f, 0f), "ClawR", 1f, 0f);
		Place(Place(body, "ArmL", 0f, 0f), "ClawL", -1f, 0f);
		Place(body, "PattesB", 0f, -0.5f);
		Place(body, "Head", 0f, 0.5f);
		CrabController controller = crab.AddComponent<CrabController>();
		controller.FX_HitEnemy = Prefab(prefabs, "FX_CrabHit");
		controller.FX_Die = new[] { Prefab(prefabs, "FX_CrabDie") };
		controller.SFX_Hit = new[] { Clip("SFX_CrabHit", 0.3f) };
		controller.SFX_Dead = Clip("SFX_CrabDead", 0.5f);
		// As a level sets it: a hop now and then, not two a second, which would outpace gravity.
		controller.actSmallJump = 0.5f;
		return controller;
	}
}

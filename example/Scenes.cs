// The example's scene table: for each scene the game loads, the objects its scripts look up, built the
// way the scene file would hold them, with blank placeholder art. Scene files are not part of the
// sources; these builders stand in for them. Tests reuse them.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static readonly List<GameObject> _loading = new List<GameObject>();

	/// <summary>Registers every scene the game loads by name or id.</summary>
	public static void Register()
	{
		Host.AddScene(2, "NotificationScene", () => Build(MenuScene));
		Host.AddScene(3, "MainMenu", () => Build(MenuScene));
		RegisterMenuScenes();
		RegisterGameScenes();
		RegisterLevelScenes();
	}

	/// <summary>The other front-end scenes (BuyNow, Credits, GameOver, loading screens, intro): ScenesMenu.cs.</summary>
	static partial void RegisterMenuScenes();
	/// <summary>GameManager (id 4): the player, camera and HUD: ScenesGame.cs.</summary>
	static partial void RegisterGameScenes();
	/// <summary>The placeholder level that serves every level id: ScenesLevel.cs; the story levels' additions: ScenesStory.cs.</summary>
	static partial void RegisterLevelScenes();

	/// <summary>
	/// Runs a builder with its root objects inactive, then activates them, as a scene load does:
	/// every object and field is in place before the first Awake.
	/// </summary>
	public static void Build(Action builder)
	{
		builder();
		foreach (GameObject go in _loading.ToArray())
			go.SetActive(true);
		_loading.Clear();
	}

	public static GameObject Root(string name)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		_loading.Add(go);
		return go;
	}

	public static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	public static Texture Tex(string name)
	{
		return new Texture2D(1, 1) { name = name };
	}

	public static Texture[] Texs(string name, int count)
	{
		var textures = new Texture[count];
		for (int i = 0; i < count; i++)
			textures[i] = Tex(name + i);
		return textures;
	}

	public static Font Font(string name)
	{
		return new Font { name = name };
	}

	public static AudioClip Clip(string name, float length = 1f)
	{
		return new AudioClip(name, length);
	}

	/// <summary>The main camera, a root of the scene or under the parent.</summary>
	public static GameObject MainCamera(GameObject parent = null)
	{
		GameObject camera = parent == null ? Root("Main Camera") : Child(parent, "Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioListener>();
		camera.transform.position = new Vector3(0f, 0f, -10f);
		return camera;
	}

	/// <summary>The sound manager with its two players, kept across scenes by the game itself.</summary>
	public static void SoundManagerObject()
	{
		GameObject sound = Root("SoundManagerSingleton");
		Child(sound, "SoundPlayer").AddComponent<AudioSource>();
		Child(sound, "MusicPlayer").AddComponent<AudioSource>();
		SoundManager manager = sound.AddComponent<SoundManager>();
		manager.BasicMusic = Clip("BasicMusic", 60f);
		manager.ShadowMusic = Clip("ShadowMusic", 60f);
	}

	/// <summary>
	/// The menu scene: "MainMenu" with Menu, its slideshow of the 18 levels and LocalizedMenu, and the
	/// analytics session, the Game Center init and the ad on load, each on its own object.
	/// </summary>
	public static void MenuScene()
	{
		MainCamera();
		SoundManagerObject();
		Root("FlurryConnect").AddComponent<FlurryConnect>();
		Root("InitGameCenter").AddComponent<InitGameCenter>();
		Root("ChartboostDisplayOnLoad").AddComponent<ChartboostDisplayOnLoad>();
		GameObject menuObject = Root("MainMenu");
		Menu menu = menuObject.AddComponent<Menu>();
		FillMenu(menu);
		SlideshowContainer slideshow = menuObject.AddComponent<SlideshowContainer>();
		slideshow._textures = Texs("slide", 18);
		slideshow._texturePrevious = Tex("previous");
		slideshow._textureNext = Tex("next");
		slideshow._textureBackground = Tex("slideBackground");
		slideshow._sounds = new[] { Clip("slide") };
		menuObject.AddComponent<LocalizedMenu>();
	}

	/// <summary>Every texture, font and sound of a Menu, named after its field.</summary>
	public static void FillMenu(Menu menu)
	{
		foreach (var field in typeof(Menu).GetFields())
		{
			string name = field.Name.TrimStart('_');
			if (field.FieldType == typeof(Texture))
				field.SetValue(menu, Tex(name));
			else if (field.FieldType == typeof(Font))
				field.SetValue(menu, Font(name));
		}
		menu._GUITextures = new[] { Tex("logo"), Tex("goldMask"), Tex("blueMask"), Tex("greenMask"),
			Tex("noGoldMask"), Tex("noBlueMask"), Tex("noGreenMask") };
		menu._buttonsSound = Texs("buttonsSound", 4);
		menu._buttonsVolume = Texs("buttonsVolume", 4);
		menu._soundOnButtonPressed = new[] { Clip("buttonPressed") };
	}
}

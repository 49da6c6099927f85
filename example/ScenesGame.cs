// The GameManager scene (unity id 4), loaded alone before each level is added on top: the ninja with his
// touch controls, effects and sounds, the main camera with its controller, the HUD it carries, and the
// "Message" marquee. Blank placeholders stand in for art and prefabs.
using UnityEngine;

public static partial class Scenes
{
	static partial void RegisterGameScenes()
	{
		Host.AddScene(4, "GameManager", () => Build(() => { GameManagerScene(); PauseMenuObject(); }));
	}

	/// <summary>
	/// The loaded scene's pause menu, which hides itself 2 s after it starts. Apart from
	/// GameManagerScene: a menu started at boot (a GameManager built without the level flow) shows
	/// the splash page. Built after it, so that the ninja's controls, which open it on an Escape and
	/// are off while it shows, update before its page, which takes Escape as Resume.
	/// </summary>
	public static void PauseMenuObject()
	{
		Menu menu = Root("PauseMenu").AddComponent<Menu>();
		menu._isPauseMenu = true;
		FillMenu(menu);
		menu.gameObject.AddComponent<LocalizedMenu>();
	}

	/// <summary>
	/// "GameManager" (WorldRoot looks it up by name) holding the ninja (tag "Player", layer 0: not a
	/// button, enemy or hurting layer), the main camera and the HUD with its four corners.
	/// </summary>
	public static void GameManagerScene()
	{
		SoundManagerObject();
		GameObject manager = Root("GameManager");

		// Prefabs are assets in Unity: here active objects under an inactive holder, so only clones play.
		GameObject prefabs = Child(manager, "Prefabs");
		prefabs.SetActive(false);

		// HUD: moved onto the camera by CameraController every frame.
		GameObject hud = Child(manager, "HUD");
		hud.tag = "HUD";
		Transform topLeft = Child(hud, "HUD_TL").transform;
		Transform topRight = Child(hud, "HUD_TR").transform;
		Transform bottomLeft = Child(hud, "HUD_BL").transform;
		Transform bottomRight = Child(hud, "HUD_BR").transform;
		TextMesh coins = HudText(topLeft, "HUD_Coin", "x 0");
		TextMesh score = HudText(topRight, "HUD_Score", "0");
		TextMesh lifes = HudText(bottomLeft, "HUD_Lifes", "5 x");
		GameObject energyFrame = Child(bottomRight.gameObject, "EnergyFrame");
		GameObject energy = Child(energyFrame, "HUD_Energy");
		energy.AddComponent<MeshRenderer>();
		GameObject pausePanel = Child(bottomRight.gameObject, "HUD_PauseMenu");
		// The pause button on its panel (layer 8: touches pick buttons).
		GameObject pauseButton = Place(pausePanel, "ButtonPause", -1f, 2.5f);
		pauseButton.layer = 8;
		pauseButton.AddComponent<BoxCollider>().isTrigger = true;
		pauseButton.AddComponent<PauseMenuButton>();
		NinjaHUDController hudController = hud.AddComponent<NinjaHUDController>();
		hudController.HUD_Coin = coins;
		hudController.HUD_Score = score;
		hudController.HUD_Lifes = lifes;
		hudController.HUD_Energy = energy.transform;
		hudController.HUD_PauseMenu = pausePanel.transform;

		// The marquee and its shadow (Marquee finds "Shadow" by name).
		TextMesh message = HudText(hud.transform, "Message", "");
		HudText(hud.transform, "Shadow", "");
		message.gameObject.AddComponent<Marquee>();

		// The main camera: orthographic, fading to black between levels.
		GameObject camera = MainCamera(manager);
		CameraController cameraController = camera.AddComponent<CameraController>();
		cameraController.HUD = hud.transform;
		cameraController.HUD_TL = topLeft;
		cameraController.HUD_TR = topRight;
		cameraController.HUD_BL = bottomLeft;
		cameraController.HUD_BR = bottomRight;
		camera.AddComponent<FadeToBlack>();

		// The ninja: a sprite quad (his size changes scale it) on a dynamic body that does not rotate or
		// leave the z = 0 plane.
		GameObject player = Child(manager, "Ninja");
		player.tag = "Player";
		player.AddComponent<MeshRenderer>();
		player.AddComponent<AnimatedSprite>();
		Rigidbody body = player.AddComponent<Rigidbody>();
		body.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
		player.transform.localScale = new Vector3(2f, 2f, 1f);
		player.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.5f, 1f);
		Child(player, "Backpack").transform.localPosition = new Vector3(-0.3f, 0f, 0.1f);
		Child(player, "TrailWind");
		NinjaController ninja = player.AddComponent<NinjaController>();
		ninja.Shuriken = Shuriken(prefabs);
		ninja.FX_HitEnemy = Prefab(prefabs, "FX_HitEnemy");
		ninja.FX_HitEnemySword = Prefab(prefabs, "FX_HitEnemySword");
		ninja.FX_HitEnemySuperAttack = Prefab(prefabs, "FX_HitEnemySuperAttack");
		ninja.FX_Invincible = Prefab(prefabs, "FX_Invincible");
		ninja.FX_Invincible.gameObject.AddComponent<ParticleEmitter>();
		ninja.FX_FeatherFall = Prefab(prefabs, "FX_FeatherFall");
		ninja.FX_FeatherFall.gameObject.AddComponent<ParticleEmitter>();
		ninja.FX_Shield = Prefab(prefabs, "FX_Shield");
		ninja.FX_Clouds = Prefab(prefabs, "FX_Clouds");
		ninja.FX_Poison = Prefab(prefabs, "FX_Poison");
		ninja.FX_LevelEnd = Prefab(prefabs, "FX_LevelEnd");
		ninja.SFX_Jump = Clip("SFX_Jump");
		ninja.SFX_Run = new[] { Clip("SFX_Run0", 0.2f), Clip("SFX_Run1", 0.2f) };
		ninja.SFX_Slide = Clip("SFX_Slide");
		ninja.SFX_Land = new[] { Clip("SFX_Land0", 0.3f), Clip("SFX_Land1", 0.3f) };
		ninja.SFX_Punch = Clip("SFX_Punch");
		ninja.SFX_Punch2 = Clip("SFX_Punch2");
		ninja.SFX_Uppercut = Clip("SFX_Uppercut");
		ninja.SFX_JumpKick = Clip("SFX_JumpKick");
		ninja.SFX_KickDown = Clip("SFX_KickDown");
		ninja.SFX_ReverseKick = Clip("SFX_ReverseKick");
		ninja.SFX_Sword = Clip("SFX_Sword");
		ninja.SFX_Invincible = Clip("SFX_Invincible");
		ninja.SFX_Hit = new[] { Clip("SFX_Hit0", 0.3f), Clip("SFX_Hit1", 0.3f) };
		ninja.SFX_StartLevel = Clip("SFX_StartLevel", 2f);
		ninja.HUD_Coin = coins;
		ninja.HUD_Score = score;
		ninja.HUD_Energy = energy.transform;
		ninja.HUD_Lifes = lifes;
		ninja.HUD_PauseMenu = pausePanel.transform;
		// Counts his score, used lives and kills for the level (NinjaController's Listener* messages).
		player.AddComponent<PlayerProgress>();
		// Touch, mouse, keys and pad drive the ninja (LevelManager's intro sends him "Enable").
		player.AddComponent<TouchActionController>().SelectedObjectGizmo = Tex("SelectedObjectGizmo");
	}

	static TextMesh HudText(Transform corner, string name, string text)
	{
		GameObject go = Child(corner.gameObject, name);
		go.AddComponent<MeshRenderer>();
		TextMesh mesh = go.AddComponent<TextMesh>();
		mesh.text = text;
		return mesh;
	}

	static Transform Prefab(GameObject prefabs, string name)
	{
		return Child(prefabs, name).transform;
	}

	/// <summary>The thrown star: a small spinning body that hits what it touches.</summary>
	static Transform Shuriken(GameObject prefabs)
	{
		Transform shuriken = Prefab(prefabs, "Shuriken");
		shuriken.gameObject.AddComponent<Rigidbody>();
		shuriken.gameObject.AddComponent<SphereCollider>().radius = 0.2f;
		ProjectileNinja projectile = shuriken.gameObject.AddComponent<ProjectileNinja>();
		projectile.FX_HitEnemy = Prefab(prefabs, "FX_ShurikenHit");
		projectile.FX_Disappear = Prefab(prefabs, "FX_ShurikenDisappear");
		projectile.SFX_Hit = new[] { Clip("SFX_ShurikenHit", 0.3f) };
		return shuriken;
	}
}

/*
 * Builds small scenes from code for each level object, camera, background, screen effect or sound
 * behaviour. It then steps the simulated host and checks positions, scales, colours, volumes and
 * log lines against numbers worked out from the settings given. Helpers create bare objects, box
 * colliders, a controlled camera with its HUD corners, four-vertex meshes, doors with hinges, and
 * the game manager scene with a floor under the ninja. The constructor and Dispose both reset the
 * DeviceTest statics, so each case sees the screen it sets rather than a classification cached by
 * an earlier one.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Level objects, camera bounds, backgrounds, screen effects and sounds (issue 7).</summary>
public class LevelObjectTests : EngineTest, IDisposable
{
	public LevelObjectTests()
	{
		ForgetScreen();
	}

	public void Dispose()
	{
		ForgetScreen();
	}

	/// <summary>DeviceTest keeps its answers in statics, as for one run of the game.</summary>
	static void ForgetScreen()
	{
		// Setting both cached values back to undefined makes the next query classify the screen
		// afresh.
		DeviceTest.mCachedResolutionType = DeviceTest.DeviceResolutionType.eResolutionUndefined;
		DeviceTest.mQualityHDDevice = DeviceTest.QualityResolutionType.eQualityUndefined;
	}

	static GameObject Obj(string name, float x = 0f, float y = 0f)
	{
		var go = new GameObject(name);
		// The object is placed at (x, y, 0), so later checks need only x and y.
		go.transform.position = new Vector3(x, y, 0f);
		return go;
	}

	static GameObject Box(string name, float x, float y, float w = 1f, float h = 1f, bool trigger = false)
	{
		GameObject go = Obj(name, x, y);
		// The box is scaled to w by h with a BoxCollider. Trigger boxes are used for zones that
		// are passed through, and solid ones for floors and ledges.
		go.transform.localScale = new Vector3(w, h, 1f);
		go.AddComponent<BoxCollider>().isTrigger = trigger;
		return go;
	}

	static Camera MainCamera()
	{
		Scenes.Build(() => Scenes.MainCamera());
		return Camera.main;
	}

	/// <summary>The main camera with its controller and the HUD transforms it places.</summary>
	static CameraController ControlledCamera()
	{
		Camera camera = MainCamera();
		CameraController controller = camera.gameObject.AddComponent<CameraController>();
		controller.HUD = Obj("HUD").transform;
		// All four HUD corner fields point at one shared transform.
		controller.HUD_TL = controller.HUD_TR = controller.HUD_BL = controller.HUD_BR = Obj("Corner").transform;
		return controller;
	}

	static void Quad(GameObject go)
	{
		go.AddComponent<MeshRenderer>();
		// Gives the object four vertices and a renderer. The cases that use it later read
		// per-vertex colours from the mesh.
		go.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.up, Vector3.one } };
	}

	static float Alpha(GameObject go)
	{
		// Reads the alpha of the renderer's material colour, which the fades change.
		return go.renderer.material.color.a;
	}

	/// <summary>The GameManager scene: its ninja stands at the origin, on a long floor unless told otherwise.</summary>
	static GameObject Ninja(bool floor = true)
	{
		Scenes.Build(Scenes.GameManagerScene);
		if (floor)
			Box("Floor", 0f, -1f, 400f, 1f);
		return GameObject.FindWithTag("Player");
	}

	/// <summary>A door with its hinge, leading to the door of the other name.</summary>
	static GatewayDoor Door(string name, float x, string other)
	{
		GameObject door = Obj(name, x, 0f);
		// The child must be named Hinge, since the door case reads DoorB's Hinge scale.
		new GameObject("Hinge").transform.parent = door.transform;
		GatewayDoor gateway = door.AddComponent<GatewayDoor>();
		gateway.OtherDoorName = other;
		return gateway;
	}

	// ------------------------------------------------------------------ 1. jump pad

	[Fact]
	public void AJumpPadPushesThePlayerUpForItsSteps()
	{
		GameObject ninja = Ninja();
		// The pad is a trigger at the ninja's own position, so he is inside it from the first
		// step. The peak is tracked over 50 frames because it is only passed through.
		JumpPad pad = Box("Pad", 0f, 0f, 1f, 1f, true).AddComponent<JumpPad>();
		pad.Impulsion = new Vector3(0f, 2f, 0f);
		pad.ImpulseDuration = 4;
		pad.FX_Jump = Obj("Spring").transform;
		pad.SFX_Jump = Scenes.Clip("Boing");
		float top = 0f;
		for (int i = 0; i < 50; i++)
		{
			Host.Step();
			top = Math.Max(top, ninja.transform.position.y);
		}
		// 4 pushes of 2 give 8 up: about 64 / (2 * 9.81) high.
		Assert.InRange(top, 2.8f, 3.6f);
		// The clip plays at volume 1, and the FX transform is instantiated as Spring(Clone).
		Assert.True(Logged("PlayClipAtPoint Boing volume 1"));
		Assert.NotNull(GameObject.Find("Spring(Clone)"));
	}

	// ------------------------------------------------------------------ 2. teleporter

	[Fact]
	public void ATeleporterSendsThePlayerOnOnceHeHeadsForItsCentre()
	{
		GameObject ninja = Ninja();
		// The ninja at x 0 already stands in this 20-wide gate, which spans x -2 to 18, yet five
		// steps leave him in place. Only after Goto toward x 6, heading for the centre at 8, is he
		// sent to the exit.
		Teleporter gate = Box("Gate", 8f, 0f, 20f, 3f, true).AddComponent<Teleporter>();
		gate.TeleportPoint = Obj("Exit", 40f, 5f).transform;
		Host.Step(5);
		Assert.Equal(0f, ninja.transform.position.x);
		ninja.SendMessage("Goto", new Vector3(6f, 0f, 0f));
		Host.Step(2);
		Assert.Equal(40f, ninja.transform.position.x);
		Assert.InRange(ninja.transform.position.y, 4.9f, 5f);
		// With a cut the camera is on the exit at once, at z -10.
		Assert.Equal(new Vector3(40f, 5f, -10f), Camera.main.transform.position);
	}

	[Fact]
	public void WithoutACutTheCameraZoomsOutWhileThePlayerIsMoved()
	{
		GameObject ninja = Ninja();
		CameraController camera = Camera.main.GetComponent<CameraController>();
		Teleporter gate = Box("Gate", 0f, 0f, 4f, 3f, true).AddComponent<Teleporter>();
		gate.TeleportPoint = Obj("Exit", 40f, 5f).transform;
		gate.CameraCut = false;
		// Without a cut, after one second the target orthographic size is 10 and the ninja has not
		// moved. By three seconds he is at the exit with the camera, and by 4.5 s the size is back
		// to 5.
		Host.Wait(1f);
		Assert.Equal(10f, camera.GetTargetOrtograhicSize());
		Assert.Equal(0f, ninja.transform.position.x);
		Host.Wait(2f);
		Assert.Equal(40f, ninja.transform.position.x);
		Assert.Equal(new Vector3(40f, 5f, -10f), camera.transform.position);
		Host.Wait(1.5f);
		Assert.Equal(5f, camera.GetTargetOrtograhicSize());
	}

	// ------------------------------------------------------------------ 3. doors

	[Fact]
	public void UpAtADoorTakesThePlayerThroughToTheOtherDoor()
	{
		GameObject ninja = Ninja();
		Door("DoorA", 1f, "DoorB");
		Door("DoorB", 30f, "DoorA");
		Host.Step();
		Host.PressKey(KeyCode.UpArrow);
		// With DoorA at x 1, after 40 frames the ninja stands at the door. After 60 more, he and
		// the camera are at DoorB, whose hinge is back at x scale 1.
		Host.Step(40);
		Assert.InRange(ninja.transform.position.x, 0.9f, 1.1f);
		Host.Step(60);
		Assert.Equal(30f, ninja.transform.position.x, 2);
		Assert.Equal(30f, Camera.main.transform.position.x, 2);
		Assert.Equal(1f, GameObject.Find("DoorB").transform.Find("Hinge").localScale.x);
	}

	[Fact]
	public void AGuardedDoorOpensOnceItsEnemiesAreGoneAndNeverForTheDead()
	{
		GameObject ninja = Ninja();
		GameObject arena = Obj("Arena");
		GameObject grid = Obj("DoorGrid");
		grid.transform.parent = arena.transform;
		new GameObject("Grid").transform.parent = grid.transform;
		GameObject crab = Obj("Crab");
		crab.transform.parent = arena.transform;
		crab.AddComponent<StateMachineAndMesh>();
		// The arena holds both the door's grid and the crab with StateMachineAndMesh. While the
		// crab exists, Up leaves the ninja at x 0.
		Door("DoorA", 1f, "DoorB").DoorGrid = grid.transform;
		Door("DoorB", 30f, "DoorA");
		Host.Step();
		Host.PressKey(KeyCode.UpArrow);
		Host.Wait(2f);
		Assert.Equal(0f, ninja.transform.position.x);
		// Destroying the crab opens the gate with a message, and the grid object is gone two
		// seconds later.
		UnityEngine.Object.Destroy(crab);
		Host.Wait(0.5f);
		Assert.Equal("Opening Gate", Message());
		Host.Wait(2f);
		Assert.Null(GameObject.Find("DoorGrid"));

		// A hit of 100 kills the ninja. After that, Up only logs the refusal and he stays at or
		// left of the door.
		ninja.SendMessage("ReceiveHit", new HitInfo(arena, 100f));
		Host.Step();
		Host.PressKey(KeyCode.UpArrow);
		Host.Wait(2f);
		Assert.True(Logged("Dead ninjas can't open doors"));
		Assert.InRange(ninja.transform.position.x, -30f, 1f);
	}

	// ------------------------------------------------------------------ 4. platforms

	[Fact]
	public void ALiftCarriesThePlayerTheCameraAndItsFollowers()
	{
		// No floor here: the lift itself carries the ninja.
		GameObject ninja = Ninja(false);
		Scenes.Build(() =>
		{
			GameObject lift = Scenes.Root("Lift");
			lift.transform.position = new Vector3(0f, -1f, 0f);
			lift.AddComponent<Rigidbody>();
			lift.AddComponent<BoxCollider>().size = new Vector3(3f, 1f, 1f);
			MovingPlatform platform = lift.AddComponent<MovingPlatform>();
			platform.directionX = Vector3.zero;
			// Only a vertical path of 3: the lift starts at y -1, is near 0.5 after half a second
			// and is back near -1 one second later.
			platform.directionY = new Vector3(0f, 3f, 0f);
			platform.followers = new[] { Scenes.Root("Rope").transform };
		});
		Transform lift = GameObject.Find("Lift").transform;
		Host.Wait(0.5f);
		Assert.Equal(0.5f, lift.position.y, 1);
		Assert.Equal(1.5f, GameObject.Find("Rope").transform.position.y, 1);
		Assert.InRange(ninja.transform.position.y, 1.4f, 1.6f);
		// While riding, the ninja and the camera are parented to the lift, which keeps the ninja
		// about 1 above it on the way down.
		Assert.Same(lift, ninja.transform.parent);
		Assert.Same(lift, Camera.main.transform.parent);
		Host.Wait(1f);
		Assert.InRange(lift.position.y, -1.2f, -0.8f);
		Assert.InRange(ninja.transform.position.y - lift.position.y, 0.9f, 1.1f);
	}

	[Fact]
	public void PlatformsMoveOnTheirPaths()
	{
		GameObject bob = Obj("Bob", 0f, 1f);
		bob.AddComponent<Rigidbody>().isKinematic = true;
		// Bob starts at y 1 with amplitude 2 and is near y 3, the top of its swing, at 0.5 s.
		bob.AddComponent<SineAnim>().amplitude = 2f;
		GameObject wheel = Obj("Wheel");
		// The wheel is at 35 to 37 degrees after 0.5 s, about 72 degrees a second.
		wheel.AddComponent<Rotation>();
		// The cloud starts at -9.99, just inside the -10..10 range with no random spread, and is
		// near the far end, between 9 and 10, after half a second.
		GameObject cloud = Obj("Cloud", -9.99f);
		CloudDrift drift = cloud.AddComponent<CloudDrift>();
		drift.xRandom = 0f;
		drift.xMin = -10f;
		drift.xMax = 10f;
		Scenes.Build(() =>
		{
			GameObject boat = Scenes.Root("Boat");
			boat.AddComponent<Rigidbody>();
			boat.AddComponent<MovingPlatform>().followers = new Transform[0];
		});
		Host.Wait(0.5f);
		Assert.InRange(bob.transform.position.y, 2.9f, 3f);
		Assert.InRange(wheel.transform.eulerAngles.z, 35f, 37f);
		Assert.InRange(cloud.transform.position.x, 9f, 10f);
		// On the ellipse of 6 by 6 in 2 s, with y held: 6 * (cos(PI t) - 1) along x.
		Assert.InRange(GameObject.Find("Boat").transform.position.x, -6.5f, -5.5f);
		Assert.Equal(0f, GameObject.Find("Boat").transform.position.y);
	}

	// ------------------------------------------------------------------ 5. checkpoints and hazards

	[Fact]
	public void ACheckpointIsWhereTheDeadPlayerComesBack()
	{
		GameObject ninja = Ninja();
		Host.Wait(4f);
		// The checkpoint is built after four seconds of play, at x 3. Its 2 by 2 trigger child
		// sits at the ninja's position and reports to it through TriggerEnterToParent.
		GameObject bell = Obj("Bell", 3f, 0f);
		SpawnPoint checkpoint = bell.AddComponent<SpawnPoint>();
		checkpoint.SFX_Spawn = Scenes.Clip("Gong");
		GameObject gong = Obj("Gong", 3f, 2f);
		gong.transform.parent = bell.transform;
		GameObject zone = Box("Zone", 0f, 0f, 2f, 2f, true);
		zone.transform.parent = bell.transform;
		zone.AddComponent<TriggerEnterToParent>();
		Host.Step(2);
		Assert.Equal("Checkpoint", Message());
		// The gong clip plays at volume 2, and the gong child swells to about 1.15 before easing
		// back to scale 1 within four seconds.
		Assert.True(Logged("PlayClipAtPoint Gong volume 2"));
		Assert.InRange(gong.transform.localScale.x, 1.1f, 1.2f);
		Host.Wait(4f);
		Assert.Equal(Vector3.one, gong.transform.localScale);
		// After a lethal hit the ninja comes back at the checkpoint's x of 3, not at his start.
		ninja.SendMessage("ReceiveHit", new HitInfo(bell, 100f));
		Host.Wait(3f);
		Assert.Equal(3f, ninja.transform.position.x, 1);
	}

	[Fact]
	public void PitsKillEnemiesFallenThingsComeBackAndLedgesLetThePlayerUpThrough()
	{
		GameObject ninja = Ninja();
		// The solid 4 by 0.5 ledge at y 4 has a 4 by 3 CollisionIgnore trigger around it. That
		// trigger lets the ninja pass up through the ledge and land on top.
		GameObject ledge = Box("Ledge", 0f, 4f, 4f, 0.5f);
		GameObject pass = Box("Pass", 0f, 4f, 4f, 3f, true);
		pass.transform.parent = ledge.transform;
		pass.AddComponent<CollisionIgnore>();
		JumpPad pad = Box("Pad", 0f, 0f, 1f, 1f, true).AddComponent<JumpPad>();
		// A single push of 12 up from the pad sends the ninja up through the ledge.
		pad.Impulsion = new Vector3(0f, 12f, 0f);
		pad.ImpulseDuration = 1;
		// The pit at y -30 lies under both falling boxes. The Enemy-tagged crab is destroyed
		// there, while the crate with Spawning is found back near its start at y -20.
		Box("Pit", 20f, -30f, 10f, 2f, true).AddComponent<KillZone>();
		GameObject crab = Box("Crab", 20f, -20f);
		crab.tag = "Enemy";
		crab.AddComponent<Rigidbody>();
		GameObject crate = Box("Crate", 22f, -20f);
		crate.AddComponent<Rigidbody>();
		crate.AddComponent<Spawning>();
		// Slowed to half speed while he is inside the pass (230 frames: 2.3 s), he still lands on the
		// ledge once through it.
		Host.Wait(0.4f);
		Time.timeScale = 0.5f;
		Host.Step(230);
		Assert.InRange(ninja.transform.position.y, 4.7f, 4.8f);
		Assert.Null(GameObject.Find("Crab"));
		Assert.InRange(crate.transform.position.y, -21f, -20f);
	}

	// ------------------------------------------------------------------ 6. camera bounds

	[Fact]
	public void TheZonesAroundThePlayerBoundTheCamera()
	{
		GameObject ninja = Ninja();
		// Room spans x -10..10 and Hall x -2..18, both y -5..5, and both hold the ninja. The
		// manager's min and max, checked below, are therefore their union.
		Box("Room", 0f, 0f, 20f, 10f, true).AddComponent<CameraBounds>();
		Box("Hall", 8f, 0f, 20f, 10f, true).AddComponent<CameraBounds>();
		GameObject crate = Obj("Crate", -10.5f, 8f);
		crate.AddComponent<BoundsEnforcer>();
		Host.Step();
		Camera.main.SendMessage("SetTarget", ninja);
		// The camera is pushed out to x 30. One step clamps it to the max x of 18 less half the
		// view width, 18 - 7.5 = 10.5, while y 0 already fits.
		Camera.main.transform.position = new Vector3(30f, 0f, -10f);
		Host.Step();
		Assert.Equal(new Vector3(-10f, -5f, -0.5f), BoundsManager.Instance().GetMin());
		Assert.Equal(new Vector3(18f, 5f, 0.5f), BoundsManager.Instance().GetMax());
		// Half the view is 7.5 wide and 5 high.
		Assert.Equal(new Vector3(10.5f, 0f, -10f), Camera.main.transform.position);
		// BoundsEnforcer moves the crate from (-10.5, 8) to (-9, 5).
		Assert.Equal(new Vector3(-9f, 5f, 0f), crate.transform.position);
	}

	// ------------------------------------------------------------------ 7. backgrounds

	[Fact]
	public void BackgroundsFollowTheCamera()
	{
		CameraController controller = ControlledCamera();
		Transform cam = controller.transform;
		GameObject bounds = Box("MatteBounds", 0f, 0f, 100f, 40f);
		bounds.AddComponent<MatteBounds>();
		GameObject layer = Obj("Hills");
		layer.transform.localScale = new Vector3(30f, 10f, 1f);
		layer.AddComponent<MeshRenderer>();
		layer.AddComponent<Matte>().matteAlignment = MatteAlignment.bottom;
		GameObject sky = Obj("Sky");
		sky.tag = "Matte";
		sky.AddComponent<MatteEnvironment>();
		GameObject rain = Obj("Rain");
		rain.transform.position = new Vector3(0f, 0f, 3f);
		rain.AddComponent<ScrollingTexture>().offsetPerFrame = new Vector2(0.5f, 0f);
		cam.position = new Vector3(25.25f, 0f, -10f);
		Host.Wait(1f);
		// The texture offset is exactly 0.5 after one second.
		Assert.Equal(0.5f, rain.renderer.material._offsets["_MainTex"].x, 3);
		// The matte range -58..58 (bounds with 8% margin) less half the layer: the camera 3/4 along its range.
		Assert.Equal(21.5f, layer.transform.position.x, 3);
		Assert.Equal(-5f, layer.transform.position.y, 3);
		// The Matte-tagged sky moves half as far as the camera: 25.25 / 2 = 12.625.
		Assert.Equal(12.625f, sky.transform.position.x, 3);
		controller.camera.orthographicSize = 10f;
		Host.Step();
		// Setting the orthographic size to 10 brings the sky's x scale to 2.
		Assert.Equal(2f, sky.transform.localScale.x, 3);
		// The rain keeps the camera's x and y with its own z of 3.
		Assert.Equal(new Vector3(25.25f, 0f, 3f), rain.transform.position);
	}

	// ------------------------------------------------------------------ 8. screen effects

	[Fact]
	public void FadesQueueOnTheCameraQuadAndLetterboxBarsSlideInAndOut()
	{
		Camera camera = MainCamera();
		camera.gameObject.AddComponent<FadeToBlack>();
		camera.gameObject.AddComponent<Letterbox>();
		Host.Step();
		GameObject black = camera.transform.Find("Black").gameObject;
		// The black quad built on the camera has 4 vertices and 6 indices, which make two
		// triangles.
		Assert.Equal(4, black.GetComponent<MeshFilter>().mesh.vertexCount);
		Assert.Equal(6, black.GetComponent<MeshFilter>().mesh._triangles.Length);
		// FadeOut and FadeIn of 20 frames each are queued. Alpha climbs to 1 over the first 20
		// frames, and 21 frames later the black object is inactive.
		camera.SendMessage("FadeOut", 20);
		camera.SendMessage("FadeIn", 20);
		Host.Step(10);
		Assert.InRange(Alpha(black), 0.3f, 0.99f);
		Host.Step(10);
		Assert.Equal(1f, Alpha(black), 2);
		Host.Step(21);
		Assert.False(black.activeSelf);

		// The top letterbox bar is shown at once, sits at local y 4.5 after 58 frames and is
		// hidden 102 frames after that.
		Transform top = camera.transform.Find("top bar");
		Assert.True(top.renderer.enabled);
		Host.Step(58);
		Assert.Equal(4.5f, top.localPosition.y, 1);
		Host.Step(102);
		Assert.False(top.renderer.enabled);
	}

	[Fact]
	public void ScreensAreClassifiedByTheirRatioAndSize()
	{
		var types = new[] { DeviceTest.DeviceResolutionType.eResolutionOldIphone, DeviceTest.DeviceResolutionType.eResolutionIphone,
			DeviceTest.DeviceResolutionType.eResolutionIpad, DeviceTest.DeviceResolutionType.eResolutionIpadHD,
			DeviceTest.DeviceResolutionType.eResolutionIphone5, DeviceTest.DeviceResolutionType.eResolutionUndefined };
		// Each width and height pair matches the type at the same index. 800 by 480 fits none and
		// stays undefined. Only 1024 by 768 counts as HD, and only 2048 by 1536 as very HD.
		int[] widths = { 480, 960, 1024, 2048, 1136, 800 }, heights = { 320, 640, 768, 1536, 640, 480 };
		for (int i = 0; i < types.Length; i++)
		{
			ForgetScreen();
			Host.SetScreen(widths[i], heights[i]);
			Assert.Equal(types[i], DeviceTest.GetDeviceResolutionType());
			Assert.Equal(i == 2, DeviceTest.IsHDDevice());
			Assert.Equal(i == 3, DeviceTest.IsVeryHDDevice());
		}
		ForgetScreen();
		// At 1136 by 640 the adapter applies its scale and position offset to the HUD as soon as
		// the HUD is built.
		Host.SetScreen(1136, 640);
		Scenes.Build(() =>
		{
			AdaptScreenIOS5ScreenSize adapt = Scenes.Root("HUD").AddComponent<AdaptScreenIOS5ScreenSize>();
			adapt.ios5_ScaleValue = new Vector3(1.2f, 1.2f, 1f);
			adapt.ios5_PositionOffset = new Vector3(0f, -1f, 0f);
		});
		Transform hud = GameObject.Find("HUD").transform;
		Assert.Equal(new Vector3(1.2f, 1.2f, 1f), hud.localScale);
		Assert.Equal(new Vector3(0f, -1f, 0f), hud.position);
		Camera intro = MainCamera();
		intro.gameObject.AddComponent<IntroCamera>();
		Host.Step();
		// IntroCamera sets the aspect to 4:3 even on this 1136 by 640 screen.
		Assert.Equal(4f / 3f, intro.aspect);
	}

	[Fact]
	public void TheViewTurnsWithTheDevice()
	{
		GameObject view = Obj("View");
		view.AddComponent<AcceleratorOrient>();
		// Acceleration of -1 along x leaves the view at 0 degrees, and -1 along y turns it to 270
		// over 30 frames. A touch then puts it back to 0 within two frames.
		Host.SetAcceleration(new Vector3(-1f, 0f, 0f));
		Host.Step();
		Assert.Equal(0f, view.transform.eulerAngles.z, 1);
		Host.SetAcceleration(new Vector3(0f, -1f, 0f));
		Host.Step(30);
		Assert.Equal(270f, view.transform.eulerAngles.z, 1);
		Host.SetTouches(TouchPhase.Began, new Vector2(10f, 10f));
		Host.Step(2);
		Assert.Equal(0f, view.transform.eulerAngles.z, 1);
	}

	// ------------------------------------------------------------------ 9. effects and sounds

	[Fact]
	public void ParticlesBurstAndRestartWhenAllAreGone()
	{
		GameObject spark = Obj("Spark");
		Quad(spark);
		spark.SetActive(false);
		GameObject fountain = Obj("Fountain", 5f, 0f);
		ZParticles particles = fountain.AddComponent<ZParticles>();
		// One emitter of three sparks, each living 0.5 s, sent straight out at speed 4 with no
		// acceleration or spin, red and at unit scale.
		particles.emitters = new[] { new ZEmitter { objs = new[] { spark }, count = 3, life = new FloatRange { fmin = 0.5f, fmax = 0.5f },
			emissionAngle = new FloatRange { fmax = 0f }, emissionSpeed = new FloatRange { fmin = 4f, fmax = 4f },
			acceleration = Vector3.zero, torque = new FloatRange { fmax = 0f },
			scales = new[] { new VectorRange { vectorMin = Vector3.one, vectorMax = Vector3.one } },
			colors = new[] { new ColorRange { colorMin = Color.red, colorMax = Color.red } } } };
		Host.Step(15);
		Transform first = fountain.transform._children[0];
		Assert.Equal(3, fountain.transform._children.Count);
		// Fifteen frames are 0.3 s, and 0.3 s at speed 4 gives y 1.2, so the sparks leave the
		// fountain straight up.
		Assert.Equal(1.2f, first.position.y, 3);
		Assert.Equal(Color.red.g, first.GetComponent<MeshFilter>().mesh._colors[3].g);
		Host.Step(11);
		// At 26 frames, past the 0.5 s life, the first spark is back at the fountain's position
		// for the next burst.
		Assert.Equal(new Vector3(5f, 0f, 0f), first.position);
		// With loop off, 26 more frames leave that spark inactive.
		particles.loop = false;
		Host.Step(26);
		Assert.False(first.gameObject.activeSelf);
	}

	[Fact]
	public void MeshesFadeAndTutorialMarksPulseUntilTheirObjectIsGone()
	{
		GameObject glass = Obj("Glass");
		Quad(glass);
		glass.AddComponent<Transparency>().alpha = 0.25f;
		GameObject enemy = Obj("Enemy");
		GameObject mark = Obj("Mark");
		mark.transform.localScale = new Vector3(2f, 2f, 1f);
		mark.AddComponent<MeshRenderer>();
		mark.AddComponent<TutorialButton>().LinkedObject = enemy.transform;
		Host.Step(12);
		// Every vertex colour of the glass takes the alpha of 0.25.
		Assert.All(glass.GetComponent<MeshFilter>().mesh._colors, c => Assert.Equal(0.25f, c.a));
		Assert.False(mark.renderer.enabled);
		// After 12 frames the mark has grown from 2 to about 2.2 and sits at z -4. Its renderer
		// turns on within two frames of the linked enemy's destruction.
		Assert.InRange(mark.transform.localScale.x, 2.19f, 2.2f);
		Assert.Equal(-4f, mark.transform.position.z);
		UnityEngine.Object.Destroy(enemy);
		Host.Step(2);
		Assert.True(mark.renderer.enabled);
	}

	[Fact]
	public void AreaMusicPlaysWhileThePlayerFacesItsEnemies()
	{
		GameObject ninja = Ninja();
		AudioSource music = GameObject.Find("MusicPlayer").audio;
		SoundManager.Instance().PlayMusic("level1-1");
		GameObject arena = Box("Arena", 0f, 0f, 10f, 4f, true);
		// A 60 s battle clip sits on a 10 by 4 arena around the ninja, with a crab child as the
		// enemy he faces.
		arena.AddComponent<AudioSource>().clip = Scenes.Clip("Battle", 60f);
		arena.AddComponent<AreaMusic>();
		GameObject crab = Obj("Crab");
		crab.transform.parent = arena.transform;
		crab.AddComponent<StateMachineAndMesh>();
		Host.Wait(4f);
		Assert.True(arena.audio.isPlaying);
		Assert.InRange(arena.audio.volume, 0.1f, 0.2f);
		// After four seconds the battle track plays at 0.1 to 0.2 while the level music is lowered
		// to 0.2 to 0.28.
		Assert.InRange(music.volume, 0.2f, 0.28f);
		// Out and straight back in: the music goes on from its volume.
		Vector3 inside = ninja.transform.position;
		ninja.SendMessage("SetNewPosition", new Vector3(50f, 0f, 0f));
		Host.Step(2);
		ninja.SendMessage("SetNewPosition", inside);
		Host.Step(2);
		Assert.InRange(arena.audio.volume, 0.05f, 0.2f);
		UnityEngine.Object.Destroy(crab);
		Host.Wait(1f);
		// Once the crab is gone the battle volume is 0. After the ninja leaves, the track stops
		// and the music is back at about 0.3.
		Assert.Equal(0f, arena.audio.volume);
		ninja.SendMessage("SetNewPosition", new Vector3(50f, 0f, 0f));
		Host.Wait(3f);
		Assert.False(arena.audio.isPlaying);
		Assert.InRange(music.volume, 0.29f, 0.3f);
	}

	[Fact]
	public void ShadowMusicPlaysOnTheThirdLevelsAndTheCredits()
	{
		Scenes.Build(Scenes.SoundManagerObject);
		var music = GameObject.Find("MusicPlayer").audio;
		foreach (string level in new[] { "level1-3", "level2-3", "level3-3", "Credits", "level2-2", "MainMenu" })
		{
			SoundManager.Instance().PlayMusic(level);
			// Levels ending in -3 and the Credits get ShadowMusic, while level2-2 and MainMenu get
			// BasicMusic. The player is playing after each switch.
			Assert.Equal(level.EndsWith("-3") || level == "Credits" ? "ShadowMusic" : "BasicMusic", music.clip.name);
			Assert.True(music.isPlaying);
		}
	}
}

using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>An enemy stand-in: counts the hits the ninja deals and has a few left before it dies.</summary>
public class TargetDummy : StateMachine
{
	public readonly List<float> Damage = new List<float>();
	public int Receive = 10;
	public override void ReceiveHit(HitInfo hit) { Damage.Add(hit.damage); }
	public override int GetReceiveMax() { return Receive; }
	public override int GetReceiveCount() { return Damage.Count; }
}

/// <summary>The ninja, his camera and HUD as the GameManager scene holds them, on a long platform.</summary>
public class PlayerTests : EngineTest
{
	readonly NinjaController _ninja;
	readonly CameraController _camera;

	public PlayerTests()
	{
		Scenes.Build(Scenes.GameManagerScene);
		Box("Platform", new Vector3(0f, -1f, 0f), new Vector3(200f, 1f, 1f)).tag = "Platform";
		_ninja = GameObject.FindWithTag("Player").GetComponent<NinjaController>();
		_camera = Camera.main.GetComponent<CameraController>();
		// As the level intro does once the scene runs: the camera follows him, the controls are on.
		Host.Step();
		_ninja.SendMessage("Enable", true);
		_camera.SendMessage("SetTarget", _ninja.gameObject);
		Host.Wait(0.5f);
	}

	static GameObject Box(string name, Vector3 position, Vector3 size)
	{
		var go = new GameObject(name);
		go.transform.position = position;
		go.AddComponent<BoxCollider>().size = size;
		return go;
	}

	static TargetDummy Enemy(Vector3 position)
	{
		GameObject enemy = Box("Enemy", position, Vector3.one);
		enemy.layer = 9;
		enemy.tag = "Enemy";
		enemy.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
		return enemy.AddComponent<TargetDummy>();
	}

	Vector3 Pos { get { return _ninja.transform.position; } }

	static int Played(string clip)
	{
		return Host.Log.Count(l => l.Contains("PlayClipAtPoint " + clip + " "));
	}

	[Fact]
	public void NinjaFallsLandsWalksRunsAndJumpsWhereTouched()
	{
		_ninja.SendMessage("SetSpawnPoint", new Vector3(0f, 12f, 0f));
		_ninja.SendMessage("Spawn");
		Host.Wait(3f);
		Assert.InRange(Pos.y, -0.05f, 0.05f);

		// Holding a finger to the right: he walks after it and stops when it lifts.
		Vector2 hold = Gui(Pos + new Vector3(5f, 0f, 0f));
		Host.SetTouches(TouchPhase.Began, hold);
		Host.Step();
		Host.SetTouches(TouchPhase.Moved, hold);
		Host.Wait(0.5f);
		Host.SetTouches(TouchPhase.Ended, hold);
		Host.Step();
		Host.SetTouches(TouchPhase.Ended);
		Host.Wait(1f);
		float stopped = Pos.x;
		Assert.True(stopped > 1f, "walked to " + stopped);
		Assert.True(Played("SFX_Run0") + Played("SFX_Run1") > 0);
		Host.Wait(0.5f);
		Assert.Equal(stopped, Pos.x, 2);

		// A tap high up-left: he jumps toward it and lands back on the platform.
		TapAt(Pos + new Vector3(-3f, 5f, 0f));
		Host.Wait(0.5f);
		Assert.True(Pos.y > 3f && Pos.x < stopped, "jumped to " + Pos);
		Host.Wait(2f);
		Assert.InRange(Pos.y, -0.05f, 0.05f);

		// The arrows run him; the pad's jump button jumps.
		float x = Pos.x;
		Host.HoldKey(KeyCode.RightArrow, true);
		Host.Wait(0.5f);
		Host.HoldKey(KeyCode.RightArrow, false);
		Assert.True(Pos.x > x + 2f, "ran to " + Pos.x);
		// The left arrow turns him left, though the tapped point lies to his right.
		x = Pos.x;
		Host.HoldKey(KeyCode.LeftArrow, true);
		Host.Wait(0.3f);
		Host.HoldKey(KeyCode.LeftArrow, false);
		Assert.True(Pos.x < x && _ninja.GetComponent<AnimatedSprite>().GetFlipX(), "ran to " + Pos.x);
		Host.Wait(1f);
		Host.PressKey(KeyCode.JoystickButton0);
		Host.Wait(0.4f);
		Assert.True(Pos.y > 2f, "pad jump to " + Pos);
	}

	[Fact]
	public void TheThrowGestureThrowsAShurikenTowardItsEndOnlyWithTheAbility()
	{
		for (int picked = 0; picked < 2; picked++)
		{
			// A touch that starts on him and is released far away at once.
			Vector3 start = Pos;
			Host.SetTouches(TouchPhase.Began, Gui(start));
			Host.Step();
			Host.SetTouches(TouchPhase.Ended, Gui(start + new Vector3(6f, 1f, 0f)));
			Host.Wait(0.2f);
			GameObject star = GameObject.Find("Shuriken(Clone)");
			Assert.Equal(picked == 1, star != null);
			if (star != null)
				Assert.True(star.transform.position.x > start.x + 3f, "star at " + star.transform.position);
			_ninja.SendMessage("PickedShuriken", 1f);
			Host.Wait(1f);
		}
	}

	[Theory]
	[InlineData(null, 1)]
	[InlineData("PickedDoubleJump", 2)]
	[InlineData("PickedTripleJump", 3)]
	public void TapsInTheAirJumpAgainOnlyWithJumpAbilities(string ability, int jumps)
	{
		if (ability != null)
			_ninja.SendMessage(ability, 1f);
		for (int i = 0; i < 4; i++)
		{
			TapAt(Pos + new Vector3(1f, 4f, 0f));
			Host.Wait(0.4f);
		}
		Assert.Equal(jumps, Played("SFX_Jump"));
	}

	[Fact]
	public void TapOnEnemyStrikesInCombosWithAbilityDamage()
	{
		TargetDummy enemy = Enemy(new Vector3(3f, 0f, 0f));
		for (int i = 0; i < 3; i++)
		{
			TapAt(enemy.transform.position);
			Host.Wait(0.3f);
		}
		Host.Wait(0.5f);
		// Punch, second punch, then the third of the chain is a reverse kick: one point each.
		Assert.Equal(new float[] { 1, 1, 1 }, enemy.Damage);
		Assert.Equal(1, Played("SFX_Punch"));
		Assert.Equal(1, Played("SFX_Punch2"));
		Assert.Equal(1, Played("SFX_ReverseKick"));
		Host.Wait(1f);

		// With the sword and super attack the third strike of a chain is a sword cut, 3 x 2, which
		// strikes already in its first 0.16 s and again once it reaches the enemy; the camera's
		// damping is back to normal after it.
		_ninja.SendMessage("PickedSword", 1f);
		_ninja.SendMessage("PickedSuperAttack", 1f);
		enemy.Damage.Clear();
		for (int i = 0; i < 3; i++)
		{
			TapAt(enemy.transform.position);
			Host.Wait(0.3f);
		}
		Host.Wait(1f);
		Assert.Equal(new float[] { 2, 2, 6, 6 }, enemy.Damage);
		Assert.Equal(1, Played("SFX_Sword"));
		Assert.Equal(0.1f, _camera._cameraDampingX);
	}

	[Fact]
	public void FinishingBlowWithTheSwordIsACutAndInvincibilityTriplesDamage()
	{
		TargetDummy enemy = Enemy(new Vector3(3f, 0f, 0f));
		enemy.Receive = 3;
		_ninja.SendMessage("PickedSword", 1f);
		_ninja.SendMessage("PickedPinkGlass", 1f);
		TapAt(enemy.transform.position);
		Host.Wait(1f);
		// The first strike already finishes (3 left <= 3 x 2): a sword cut, 3 x 3; then the invincible
		// ninja's mere contact hits back one point at a time.
		Assert.Equal(9f, enemy.Damage[0]);
		Assert.All(enemy.Damage.Skip(1), d => Assert.Equal(1f, d));
		Assert.Equal(1, Played("SFX_Sword"));
	}

	[Fact]
	public void HitsCostEnergyUntilDeathThenRespawnAndGameOver()
	{
		GameObject enemy = Enemy(new Vector3(6f, 0f, 0f)).gameObject;
		var manager = new GameObject("LevelManagerSingleton").AddComponent<GameOverProbe>();
		Transform energy = GameObject.Find("HUD_Energy").transform;
		_ninja.SendMessage("SetSpawnPoint", new Vector3(-3f, 0f, 0f));

		// Touching a hurting object (layer 10) costs half a point.
		GameObject spikes = Box("Spikes", Pos + new Vector3(0.9f, 0f, 0f), Vector3.one);
		spikes.layer = 10;
		Host.Wait(0.1f);
		Object.Destroy(spikes);
		Host.Wait(1f);
		Assert.Equal(4.5f, energy.localScale.x);

		// An enemy's hit knocks him back; a shield absorbs the next one.
		_ninja.SendMessage("ReceiveHit", new HitInfo(enemy, 1f));
		Host.Wait(0.1f);
		Assert.Equal(3.5f, energy.localScale.x);
		Assert.True(_ninja.rigidbody.velocity.x < 0f, "knocked back away from the enemy");
		Host.Wait(3f);
		_ninja.SendMessage("PickedShield", 1f);
		_ninja.SendMessage("ReceiveHit", new HitInfo(enemy, 1f));
		Host.Wait(0.5f);
		Assert.Equal(3.5f, energy.localScale.x);
		_ninja.DeactivateAbility(Ability.Shield);

		// The rest of the bar in one hit: he dies, loses a life and is back at his spawn point 2 s later.
		_ninja.SendMessage("ReceiveHit", new HitInfo(enemy, 3.5f));
		Host.Wait(1f);
		Assert.Equal("4 x", Text("HUD_Lifes"));
		Host.Wait(1.5f);
		Assert.Equal(-3f, Pos.x, 1);
		Assert.Equal(5f, energy.localScale.x);

		// Falling out of the world kills too; at no lives left the level manager shows game over.
		_ninja.SendMessage("ChangeLifes", -3f);
		_ninja.SendMessage("SetNewPosition", new Vector3(0f, -60f, 0f));
		Host.Step(2);
		Assert.Equal("0 x", Text("HUD_Lifes"));
		Assert.Equal(1, manager.Shown);
		Host.Wait(3f);
		Assert.True(Pos.y < -50f, "no respawn without lives");
	}

	[Fact]
	public void PickupsCountCoinsGiveLivesRefillEnergyAndAbilities()
	{
		GameObject enemy = Enemy(new Vector3(6f, 0f, 0f)).gameObject;
		for (int i = 0; i < 99; i++)
			_ninja.SendMessage("PickedCoin", 1f);
		Assert.Equal("x 99", Text("HUD_Coin"));
		Assert.Equal("5 x", Text("HUD_Lifes"));
		_ninja.SendMessage("PickedCoin", 1f);
		Assert.Equal("x 100", Text("HUD_Coin"));
		Assert.Equal("10000", Text("HUD_Score"));
		Assert.Equal("6 x", Text("HUD_Lifes"));
		Host.Step(2);
		Assert.Equal("extra life", Text("Message"), ignoreCase: true);

		Transform energy = GameObject.Find("HUD_Energy").transform;
		_ninja.SendMessage("ReceiveHit", new HitInfo(enemy, 2f));
		Host.Wait(0.5f);
		Assert.Equal(3f, energy.localScale.x);
		_ninja.SendMessage("PickedGreenGlass", 1f);
		Assert.Equal(5f, energy.localScale.x);

		// Shrink makes him small until energy is refilled; feather fall shows its emitter.
		_ninja.SendMessage("PickedShrink", 1f);
		_ninja.SendMessage("PickedFeatherFall", 1f);
		Host.Wait(2f);
		Assert.Equal(0.5f, _ninja.transform.localScale.y, 1);
		Assert.True(_ninja.transform.Find("FX_FeatherFall(Clone)").gameObject.activeSelf);
		_ninja.SendMessage("PickedGreenGlass", 1f);
		Host.Wait(2f);
		Assert.Equal(2f, _ninja.transform.localScale.y, 1);

		// Pink glass: twice his size and invincible for 16 s, hits cost nothing.
		_ninja.SendMessage("PickedPinkGlass", 1f);
		_ninja.SendMessage("ReceiveHit", new HitInfo(enemy, 2f));
		Host.Wait(1f);
		Assert.Equal(5f, energy.localScale.x);
		Assert.Equal(4f, _ninja.transform.localScale.y, 1);
		Host.Wait(16f);
		Assert.Equal(2f, _ninja.transform.localScale.y, 1);
		_ninja.SendMessage("ReceiveHit", new HitInfo(enemy, 2f));
		Host.Wait(1f);
		Assert.Equal(3f, energy.localScale.x);
	}

	[Fact]
	public void CameraFollowsWithDampingZoomLockAndBounds()
	{
		_ninja.SendMessage("SetNewPosition", new Vector3(8f, 0f, 0f));
		Host.Step();
		float first = _camera.transform.position.x;
		Assert.InRange(first, 0.1f, 4f);
		Host.Wait(4f);
		Assert.Equal(8f, _camera.transform.position.x, 0);
		Assert.Equal(1f, _camera.transform.position.y, 0);

		// Running right, the view leads ahead of him.
		Host.HoldKey(KeyCode.RightArrow, true);
		Host.Wait(1f);
		Assert.True(_camera.transform.position.x > Pos.x + 1f, "camera " + _camera.transform.position.x + " ninja " + Pos.x);
		Host.HoldKey(KeyCode.RightArrow, false);
		Host.Wait(3f);

		// Locked, it stays until he is 0.8 x the size away; zoom eases to its target.
		_camera.SetCameraLock(true);
		float locked = _camera.transform.position.x;
		_ninja.SendMessage("SetNewPosition", Pos + new Vector3(3f, 0f, 0f));
		Host.Step(10);
		Assert.Equal(locked, _camera.transform.position.x, 3);
		_camera.SetCameraLock(false);
		_camera.SetTargetOrtograhicSize(8f);
		Host.Wait(3f);
		Assert.Equal(8f, Camera.main.orthographicSize, 1);

		// Bounds: the view (8 x 1.5 = 12 half-width) keeps inside them, its left edge on the ninja.
		_camera.SetCameraMin(new Vector3(Pos.x, -10f, 0f));
		_camera.SetCameraMax(new Vector3(Pos.x + 100f, 40f, 0f));
		Host.Step();
		Assert.Equal(Pos.x + 12f, _camera.transform.position.x, 1);
	}

	[Fact]
	public void HudPanelsShowOnChangesAndIdleAndHideOtherwise()
	{
		Transform coin = GameObject.Find("HUD_Coin").transform;
		Transform lifes = GameObject.Find("HUD_Lifes").transform;
		Transform pause = GameObject.Find("HUD_PauseMenu").transform;
		// Story levels turn the HUD off: the panels slide out (coins up, lives and pause down).
		_ninja.SendMessage("ActivateHUD", false);
		Host.Wait(2f);
		Assert.Equal(1.5f, coin.localPosition.y, 1);
		Assert.Equal(-1.5f, lifes.localPosition.y, 1);
		Assert.Equal(-1.5f, pause.localPosition.y, 1);

		// Back on, after 4 s idle and still everything shows, the pause panel too.
		_ninja.SendMessage("ActivateHUD", true);
		Host.Wait(3f);
		Assert.Equal(0f, coin.localPosition.y, 1);
		Assert.Equal(0f, pause.localPosition.y, 1);

		// Moving, only a recent change keeps its panel: the coin count for 4 s.
		Host.HoldKey(KeyCode.RightArrow, true);
		Host.Wait(2f);
		Assert.Equal(1.5f, coin.localPosition.y, 1);
		_ninja.SendMessage("PickedCoin", 1f);
		Host.Wait(1f);
		Assert.Equal(0f, coin.localPosition.y, 1);
		Host.Wait(4f);
		Assert.Equal(1.5f, coin.localPosition.y, 1);
		Assert.Equal("x 1", Text("HUD_Coin"));
	}
}

/// <summary>Receives what NinjaController sends the level manager at no lives left.</summary>
public class GameOverProbe : MonoBehaviour
{
	public int Shown;
	void ShowGameOver() { Shown++; }
}

/// <summary>001_part: the helpers and small scripts.</summary>
public class Part1Tests : EngineTest
{
	[Fact]
	public void UtilClampsVelocityMeasuresAnglesAndIgnoresColliders()
	{
		var body = new GameObject("Body").AddComponent<Rigidbody>();
		body.velocity = new Vector3(40f, 30f, 5f);
		Util.safeVelocity(body);
		Assert.Equal(new Vector3(20f, 20f, 5f), body.velocity);
		body.velocity = new Vector3(40f, 30f, 0f);
		Util.clampVelocity(body, 30f);
		Assert.Equal(new Vector3(24f, 18f, 0f), body.velocity);
		Assert.Equal(-90f, Util.Angle2D(Vector3.up, Vector3.right), 3);
		Assert.Equal(90f, Util.Angle2D(Vector3.right, Vector3.up), 3);

		// A falling box ignores the floor and its child tagged "Glass", which stays inactive.
		body.transform.position = new Vector3(0f, 2f, 0f);
		body.velocity = Vector3.zero;
		body.gameObject.AddComponent<BoxCollider>();
		var floor = new GameObject("Floor");
		floor.AddComponent<BoxCollider>().size = new Vector3(10f, 1f, 1f);
		var glass = new GameObject("Glass");
		glass.tag = "Glass";
		glass.transform.parent = floor.transform;
		glass.transform.localPosition = new Vector3(0f, -3f, 0f);
		glass.AddComponent<BoxCollider>().size = new Vector3(10f, 1f, 1f);
		glass.SetActive(false);
		Util.IgnoreAllColliders(body.gameObject, floor);
		Assert.False(glass.activeSelf);
		glass.SetActive(true);
		Host.Wait(1.5f);
		Assert.True(body.transform.position.y < -4f, "fell through to " + body.transform.position.y);
	}

	[Fact]
	public void MultiTouchPicksWhatATouchHits()
	{
		Scenes.Build(() => Scenes.MainCamera());
		var picker = new GameObject("Picker").AddComponent<MultiTouch>();
		var crate = new GameObject("Crate");
		crate.AddComponent<BoxCollider>();
		crate.transform.position = new Vector3(2f, 1f, 0f);
		Vector2 touch = Gui(crate.transform.position);
		Host.SetTouches(TouchPhase.Began, touch, new Vector2(10f, 10f));
		Host.Step();
		Assert.Equal(crate.transform, picker.picked[0]);
		Assert.Null(picker.picked[1]);
		Host.SetTouches(TouchPhase.Ended, touch);
		Host.Step();
		Assert.Null(picker.picked[0]);
		// In slow motion a frame may run no physics step: a touch is still picked in its first frame.
		Time.timeScale = 0.5f;
		Host.SetTouches(TouchPhase.Began, touch);
		Host.Step();
		Assert.Equal(crate.transform, picker.picked[0]);
	}

	[Fact]
	public void RotationsAreCopiedAndTheFrameRateShown()
	{
		Scenes.Build(() => Scenes.MainCamera());
		Camera.main.transform.rotation = Quaternion.Euler(10f, 0f, 0f);
		var sprite = new GameObject("Sprite").AddComponent<SpriteOrientation>();
		var wheel = new GameObject("Wheel");
		wheel.transform.rotation = Quaternion.Euler(0f, 0f, 45f);
		var copy = new GameObject("Copy").AddComponent<CopyRotation>();
		copy.fromObject = wheel.transform;
		var counter = new GameObject("Fps");
		TextMesh text = counter.AddComponent<TextMesh>();
		counter.AddComponent<FrameCounter3DText>();
		Host.Step(2);
		Assert.Equal(45f, copy.transform.eulerAngles.z, 2);
		// The camera's tilt, turned -90 degrees about the sprite's own x.
		Assert.Equal(280f, sprite.transform.eulerAngles.x, 2);
		Assert.Equal("50", text.text);
	}
}

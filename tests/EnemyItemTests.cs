/*
 * Exercises enemies, projectiles, pickups, equipment, the marquee and the level record counters by
 * building a scene, advancing the host clock and checking states, positions, HUD texts and logged
 * sounds. Each test calls Level() first, which builds the GameManager scene, a world root and a
 * wide floor, and makes an inactive holder for prefabs. The helpers Crab, Archer, Arrow, Pickup,
 * Crate and Equipment rely on both, so they must run after Level(). They attach components and
 * wire their effect and sound prefabs from that holder. Every assertion is taken at a moment set
 * by the Host.Wait and Host.Step calls before it, so changing a wait can move a check past the
 * event it tests.
 */
using UnityEngine;
using Xunit;

/// <summary>Enemies, projectiles, pickups, equipment and the level counters (issue 5).</summary>
public class EnemyItemTests : EngineTest
{
	/// <summary>
	/// _world is the level root that placed objects hang under, and _prefabs is the inactive holder
	/// for prefabs; Level() sets both.
	/// </summary>
	GameObject _world, _prefabs;

	/// <summary>
	/// Looked up by tag on every read rather than cached, so it follows the ninja of whichever
	/// scene the current test built.
	/// </summary>
	static GameObject Ninja { get { return GameObject.FindWithTag("Player"); } }

	/// <summary>The GameManager scene and a level: its root (tag WorldRoot) and a long floor under the ninja.</summary>
	void Level()
	{
		// The floor sits at y -1 and is scaled to 200 along x, so it lies under every x the tests
		// use, from -3 to 30.
		Scenes.Build(() =>
		{
			Scenes.GameManagerScene();
			_world = Scenes.Root("World");
			_world.tag = "WorldRoot";
			GameObject floor = Scenes.Child(_world, "Floor");
			floor.tag = "Platform";
			floor.transform.position = new Vector3(0f, -1f, 0f);
			floor.transform.localScale = new Vector3(200f, 1f, 1f);
			floor.AddComponent<BoxCollider>();
		});
		// Made inactive, so prefabs placed under it stay out of the live scene; the tests find
		// their spawned copies by the "(Clone)" suffix on the name.
		_prefabs = new GameObject("TestPrefabs");
		_prefabs.SetActive(false);
	}

	/// <summary>
	/// Places a child of the given name under the inactive holder and returns its transform; the
	/// effect names wired here are the ones later searched for with "(Clone)" appended.
	/// </summary>
	Transform Prefab(string name)
	{
		return Scenes.Child(_prefabs, name).transform;
	}

	/// <summary>
	/// The scale applies to x and y and leaves z at 1; one test passes 2 to double the crab's size.
	/// </summary>
	CrabController Crab(float x, float scale = 1f)
	{
		CrabController crab = Scenes.Crab(_world, _prefabs, x);
		crab.transform.localScale = new Vector3(scale, scale, 1f);
		return crab;
	}

	/// <summary>
	/// Layer 9 is the layer the tests give enemies, and the targets are handed straight to the
	/// controller.
	/// </summary>
	ArcherController Archer(float x, params Transform[] targets)
	{
		GameObject archer = Scenes.Place(_world, "Archer", x, 0.5f);
		archer.tag = "Enemy";
		archer.layer = 9;
		Animation animation = archer.AddComponent<Animation>();
		foreach (string clip in new[] { "Idle", "Aiming", "ReceiveSmall", "ReceiveBig", "Shoot", "Disappear" })
			animation.AddClip(clip, 1f);
		// Idle and Aiming clamp forever, so they hold their last frame instead of ending.
		animation["Idle"].wrapMode = animation["Aiming"].wrapMode = WrapMode.ClampForever;
		archer.AddComponent<Rigidbody>();
		archer.AddComponent<CapsuleCollider>();
		// Builds the bone chain Base, Pelvis, Torso with the torso raised 0.5, then ForeArmL,
		// HandL and a Bow 1.5 units ahead of the hand along x.
		GameObject torso = Scenes.Place(Scenes.Place(Scenes.Place(archer, "Base", 0f, 0f), "Pelvis", 0f, 0f), "Torso", 0f, 0.5f);
		Scenes.Place(Scenes.Place(Scenes.Place(torso, "ForeArmL", 0f, 0f), "HandL", 0f, 0f), "Bow", 1.5f, 0f);
		ArcherController controller = archer.AddComponent<ArcherController>();
		controller.Targets = targets;
		controller.FX_HitEnemy = Prefab("FX_ArcherHit");
		controller.FX_Die = new[] { Prefab("FX_ArcherDie") };
		controller.FX_Disappear = new[] { Prefab("FX_ArcherDisappear") };
		controller.FX_Split = new[] { Prefab("FX_ArcherSplit") };
		controller.SFX_Hit = new[] { Scenes.Clip("SFX_ArcherHit") };
		controller.SFX_Dead = Scenes.Clip("SFX_ArcherDead");
		controller.SFX_Shoot = Scenes.Clip("SFX_Shoot");
		// Each call makes a new arrow prefab under the holder, so every archer gets one of its
		// own.
		controller.Arrow = Arrow();
		return controller;
	}

	/// <summary>The archer's arrow: a small hurting body (layer 10) with its flying and planted sprites.</summary>
	Transform Arrow()
	{
		// Layer 10 is the layer these tests also give the boulder and the trap, the things that
		// hurt the ninja.
		Transform arrow = Prefab("Arrow");
		arrow.gameObject.layer = 10;
		arrow.gameObject.AddComponent<Rigidbody>();
		arrow.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.2f, 3f);
		Scenes.Child(arrow.gameObject, "SpriteArrow").AddComponent<MeshRenderer>();
		Scenes.Child(arrow.gameObject, "SpriteArrowPlanted").AddComponent<MeshRenderer>();
		ProjectileArrow projectile = arrow.gameObject.AddComponent<ProjectileArrow>();
		projectile.FX_Hurt = Prefab("FX_ArrowHurt");
		projectile.SFX_Hurt = new[] { Scenes.Clip("SFX_ArrowHurt") };
		projectile.SFX_Plant = Scenes.Clip("SFX_ArrowPlant");
		return arrow;
	}

	/// <summary>A pickup the ninja sees: a renderer on screen, its message and value, counted when given a type.</summary>
	Transform Pickup(GameObject parent, string name, float x, string message, bool closeUp = false, string caption = "")
	{
		// With a null parent the item is made under the prefab holder and serves as a prefab for a
		// slot machine or crate; otherwise it is placed live at x.
		GameObject item = parent == null ? Prefab(name).gameObject : Scenes.Place(parent, name, x, 0f);
		// The renderer gives the item bounds, so the main camera's per-frame visibility check can
		// start its scripts and send OnBecameVisible.
		item.AddComponent<MeshRenderer>();
		ItemPickup pickup = item.AddComponent<ItemPickup>();
		pickup.Message = message;
		pickup.closeUp = closeUp;
		pickup.caption = caption;
		// Effect and sound names come from the item name, so "Coin" wires "FX_Coin" and
		// "SFX_Coin".
		pickup.FX_PickedUp = Prefab("FX_" + name);
		pickup.SFX_PickedUp = Scenes.Clip("SFX_" + name);
		return item.transform;
	}

	/// <summary>
	/// ReceiveMax is set to the hit count: a crate made with 2 breaks on its second hit, and one
	/// made with 1 breaks on a single shuriken.
	/// </summary>
	Destructibleold Crate(GameObject go, int hits)
	{
		Destructibleold crate = go.AddComponent<Destructibleold>();
		crate.ReceiveMax = hits;
		crate.FX_Destroyed = new[] { Prefab("FX_CrateBroken") };
		crate.SFX_Destroyed = Scenes.Clip("SFX_CrateBroken");
		return crate;
	}

	/// <summary>
	/// The energy shown is the x scale of HUD_Energy; the tests expect values such as 4, 4.5 and 5.
	/// </summary>
	static float Energy()
	{
		return GameObject.Find("HUD_Energy").transform.localScale.x;
	}

	/// <summary>
	/// Every hit built here names the ninja as its source.
	/// </summary>
	static HitInfo Hit(float damage)
	{
		return new HitInfo(Ninja, damage);
	}

	// ---------------------------------------------------------------- the jobs

	[Fact]
	public void CrabClawsTheNinjaIsFlippedByHitsAndDiesForHisScore()
	{
		Level();
		CrabController crab = Crab(6f);
		// With actAttack and actSmallJump at 0, the loop runs up to 300 steps until the crab
		// reaches StateFastAttack.
		crab.actAttack = 0f;
		crab.actSmallJump = 0f;
		CameraController camera = Camera.main.GetComponent<CameraController>();
		for (int i = 0; i < 300 && !crab.IsState(crab.StateFastAttack); i++)
			Host.Step();
		// By then the crab has closed in from x 6 to below x 3, the camera is locked and energy
		// has dropped to 4. The lock is off again 0.6 s later.
		Assert.True(crab.transform.position.x < 3f);
		Assert.True(camera._cameraLock);
		Assert.Equal(4f, Energy());
		Host.Wait(0.6f);
		Assert.False(camera._cameraLock);

		// Puts the ninja 2.6 units left of the crab. The crab then gets up to eight 1-damage hits
		// 0.2 s apart, stopping as soon as it is flipped.
		Ninja.SendMessage("SetNewPosition", crab.transform.position - new Vector3(2.6f, 0f, 0f));
		for (int i = 0; i < 8 && !crab.IsState(crab.StateUpSideDown); i++)
		{
			crab.SendMessage("ReceiveHit", Hit(1f));
			Host.Wait(0.2f);
		}
		Assert.True(crab.IsState(crab.StateUpSideDown));
		// A 20-damage hit on the flipped crab kills it. It is launched upward faster than 10, the
		// score reads 2000, and the object is gone 6 s later.
		crab.SendMessage("ReceiveHit", Hit(20f));
		Host.Wait(0.1f);
		Assert.True(crab.IsState(crab.StateDead));
		Assert.True(crab.rigidbody.velocity.y > 10f);
		Assert.Equal("2000", Text("HUD_Score"));
		Host.Wait(6f);
		Assert.True(crab == null);
	}

	[Fact]
	public void CrabTakesDamageOnlyWhileFlippedAndTurnsBack()
	{
		Level();
		// All act values are zeroed, so the crab stays still, and upSideDownDT is set to 1.
		CrabController crab = Crab(4f, 2f);
		crab.actAttack = crab.actWalking = crab.actSmallJump = 0f;
		crab.upSideDownDT = 1;
		Host.Wait(0.2f);
		// A 30-damage hit on an upright crab leaves it back in StateIdle after 0.6 s, so it has
		// not died.
		crab.SendMessage("ReceiveHit", Hit(30f));
		Host.Wait(0.6f);
		Assert.True(crab.IsState(crab.StateIdle));
		for (int i = 0; i < 8 && !crab.IsState(crab.StateUpSideDown); i++)
		{
			crab.SendMessage("ReceiveHit", Hit(1f));
			Host.Wait(0.2f);
		}
		Assert.True(crab.IsState(crab.StateUpSideDown));
		// Once flipped, its receive count reads 0. After 1.5 s it is idle again with its z angle
		// back to 0, checked to one decimal place.
		Assert.Equal(0, crab.GetReceiveCount());
		Host.Wait(1.5f);
		Assert.True(crab.IsState(crab.StateIdle));
		Assert.Equal(0f, crab.transform.localEulerAngles.z, 1);

		// Far from the ninja the head takes hits without turning over.
		crab.transform.position = new Vector3(30f, 0f, 0f);
		// At x 30 the crab is far from the ninja, who stands near the origin, and eight hits no
		// longer flip it.
		for (int i = 0; i < 8; i++)
		{
			crab.SendMessage("ReceiveHit", Hit(1f));
			Host.Wait(0.2f);
		}
		Assert.False(crab.IsState(crab.StateUpSideDown));

		// A hit and a bump in the same frame, idle or walking: the hit is answered, not replaced by
		// an attack.
		Host.Wait(1f);
		// An actWalking of 0 leaves the crab idle and 1000 makes it walk. In both cases a bump and
		// a hit sent in the same frame must end in StateReceive.
		foreach (float walking in new[] { 0f, 1000f })
		{
			crab.actWalking = walking;
			Host.Step();
			Assert.True(crab.IsState(walking > 0f ? crab.StateWalk : crab.StateIdle));
			crab.SendMessage("Bumped", Ninja);
			crab.SendMessage("ReceiveHit", Hit(1f));
			Host.Step();
			Assert.True(crab.IsState(crab.StateReceive));
			Host.Wait(1f);
		}
	}

	[Fact]
	public void ArcherShootsFromHisTargetGrowsSplitsAndDisappears()
	{
		Level();
		ArcherController archer = Archer(4f, Scenes.Place(_world, "Target", 0f, 0f).transform);
		// The archer is set to grow by 1.5, split in 2 and break after 2 hits. Its single target
		// at x 0 is where the ninja stands, so after 1.2 s an arrow is parented to the ninja and
		// the hurt sound is logged.
		archer.GrowingFactor = 1.5f;
		archer.split = 2;
		archer.ReceiveMax = 2;
		Host.Wait(1.2f);
		GameObject arrow = GameObject.Find("Arrow(Clone)");
		Assert.Same(Ninja.transform, arrow.transform.parent);
		Assert.True(Logged("PlayClipAtPoint SFX_ArrowHurt"));

		archer.SendMessage("ReceiveHit", Hit(1f));
		Host.Wait(0.5f);
		// The first hit makes him grow past a y scale of 1.4. The second splits him into two
		// controllers, whose scale settles between 1 and 1.2 within 0.5 s.
		Assert.True(archer.transform.localScale.y > 1.4f);
		archer.SendMessage("ReceiveHit", Hit(1f));
		Host.Wait(0.1f);
		Object[] halves = Object.FindObjectsOfType(typeof(ArcherController));
		Assert.Equal(2, halves.Length);
		Host.Wait(0.5f);
		foreach (ArcherController half in halves)
			Assert.InRange(half.transform.localScale.y, 1f, 1.2f);
		// A 2-damage hit on each half clears every ArcherController within 1.5 s.
		foreach (ArcherController half in halves)
			half.SendMessage("ReceiveHit", Hit(2f));
		Host.Wait(1.5f);
		Assert.Empty(Object.FindObjectsOfType(typeof(ArcherController)));
	}

	[Fact]
	public void ArcherEscapesToATowerAndDiesForAHundredAHit()
	{
		Level();
		ArcherController archer = Archer(6f);
		archer.ReceiveMax = 3;
		// With Disappearing off, the archer can be killed, and the tower at x 12 is where he runs
		// to.
		archer.Disappearing = false;
		Scenes.Place(_world, "Tower", 12f, 3f).AddComponent<Tower>();
		// Idle with no shot to take, he sets off walking.
		archer.actShoot = 0f;
		archer.actWalking = 100f;
		Host.Step(2);
		Assert.True(archer.IsState(archer.StateWalk));
		archer.SendMessage("ReceiveHit", Hit(1f));
		Host.Wait(1.3f);
		// Within 1.3 s of the hit he stands at x 12, checked to one decimal place, and his receive
		// count reads 0.
		Assert.Equal(12f, archer.transform.position.x, 1);
		Assert.Equal(0, archer.GetReceiveCount());

		// Once the tower is gone, a 3-damage hit kills him and the score reads 3000. A second hit
		// on the body leaves the score at 3000.
		Object.Destroy(GameObject.Find("Tower"));
		Host.Wait(1f);
		archer.SendMessage("ReceiveHit", Hit(3f));
		Host.Wait(0.1f);
		Assert.True(archer.IsState(archer.StateDead));
		Assert.Equal("3000", Text("HUD_Score"));
		// A hit on the dead body does not kill him again.
		archer.SendMessage("ReceiveHit", Hit(3f));
		Host.Wait(0.1f);
		Assert.Equal("3000", Text("HUD_Score"));
	}

	[Fact]
	public void CannonLobsBouldersThatRestAsPlatformsThenBurst()
	{
		Level();
		GameObject cannon = Scenes.Place(_world, "Cannon", 3f, 0.5f);
		Scenes.Place(cannon, "Bouche", 0f, 0.5f);
		Transform boulder = Prefab("Boulder");
		boulder.gameObject.layer = 10;
		boulder.gameObject.AddComponent<Rigidbody>();
		boulder.gameObject.AddComponent<SphereCollider>();
		CannonController controller = cannon.AddComponent<CannonController>();
		controller.Boulder = boulder;
		// FX_Shoot is expected on the shot and FX_Burst when the boulder bursts.
		controller.FX_Shoot = new[] { Prefab("FX_Shoot"), Prefab("FX_Burst") };
		controller.SFX_Shoot = Scenes.Clip("SFX_Cannon");
		// The cannon at x 3 has a far target at 20 and a near one at 2. The boulder checked here
		// leaves with an upward velocity above 4 and a negative x velocity, toward the near
		// target.
		controller.Targets = new[] { Scenes.Place(_world, "Far", 20f, 0f).transform, Scenes.Place(_world, "Near", 2f, 0f).transform };
		controller.ShootingDelay = 5f;
		controller.BoulderLife = 3f;

		// With ShootingDelay at 5, the first shot is out by 6.3 s. By 8.8 s the boulder is tagged
		// Platform left of the cannon, and by 9.6 s it has burst and is gone, with BoulderLife at
		// 3.
		Host.Wait(6.3f);
		GameObject shot = GameObject.Find("Boulder(Clone)");
		Assert.True(Logged("PlayClipAtPoint SFX_Cannon"));
		Assert.True(shot.rigidbody.velocity.y > 4f && shot.rigidbody.velocity.x < 0f);
		Assert.NotNull(GameObject.Find("FX_Shoot(Clone)"));
		Host.Wait(2.5f);
		Assert.Equal("Platform", shot.tag);
		Assert.True(shot.transform.position.x < 3f);
		Host.Wait(0.8f);
		Assert.NotNull(GameObject.Find("FX_Burst(Clone)"));
		Assert.True(shot == null);
	}

	[Fact]
	public void ArrowsShurikensAndTrapsActOnWhatTheyTouch()
	{
		Level();
		Transform arrowPrefab = Arrow();
		GameObject enemy = Scenes.Place(_world, "Enemy", 6f, 0f);
		enemy.layer = 9;
		enemy.AddComponent<BoxCollider>();

		// An arrow bounces off an enemy and is gone; one that meets a platform plants and drops after 4 s.
		var bouncing = (Transform)Object.Instantiate(arrowPrefab, new Vector3(4f, 0f, 0f), Quaternion.identity);
		bouncing.rigidbody.velocity = new Vector3(20f, 0f, 0f);
		// This arrow falls from y 1 onto the floor. It swaps to its planted sprite, loses its
		// rigidbody and logs the plant sound.
		var planting = (Transform)Object.Instantiate(arrowPrefab, new Vector3(-3f, 1f, 0f), Quaternion.identity);
		planting.rigidbody.velocity = new Vector3(0f, -20f, 0f);
		Host.Wait(0.2f);
		Assert.True(bouncing.rigidbody.velocity.x < 0f);
		Assert.False(planting.Find("SpriteArrow").gameObject.activeSelf);
		Assert.True(planting.Find("SpriteArrowPlanted").gameObject.activeSelf);
		Assert.Null(planting.rigidbody);
		Assert.True(Logged("PlayClipAtPoint SFX_ArrowPlant"));
		Host.Wait(0.4f);
		Assert.True(bouncing == null);
		// The planted arrow holds its height through 3.4 s, drops by 4.2 s and is gone by 4.8 s.
		float planted = planting.position.y;
		Host.Wait(3.2f);
		Assert.Equal(planted, planting.position.y);
		Host.Wait(0.8f);
		Assert.True(planting.position.y < planted);
		Host.Wait(0.6f);
		Assert.True(planting == null);

		// A shuriken hits an enemy, or sticks in a platform and vanishes after 4 s.
		Transform shuriken = Ninja.GetComponent<NinjaController>().Shuriken;
		// Turning the enemy into a one-hit crate lets a single shuriken destroy it.
		Crate(enemy, 1);
		var star = (Transform)Object.Instantiate(shuriken, new Vector3(4.5f, 0f, 0f), Quaternion.identity);
		star.rigidbody.velocity = new Vector3(20f, 0f, 0f);
		var stuck = (Transform)Object.Instantiate(shuriken, new Vector3(-3f, 0.5f, 0f), Quaternion.identity);
		stuck.rigidbody.velocity = new Vector3(0f, -20f, 0f);
		Host.Wait(0.4f);
		Assert.True(enemy == null);
		Assert.True(star == null);
		// The shuriken that lands on the floor sticks without a rigidbody. It is replaced by
		// FX_ShurikenDisappear and gone 4 s later.
		Assert.True(stuck && stuck.rigidbody == null);
		Host.Wait(4f);
		Assert.NotNull(GameObject.Find("FX_ShurikenDisappear(Clone)"));
		Assert.True(stuck == null);

		// A trap hurts the ninja: its effect and sound, and he recoils upward.
		GameObject trap = Scenes.Place(_world, "Trap", 0.5f, 0f);
		trap.layer = 10;
		trap.AddComponent<BoxCollider>();
		Trap spikes = trap.AddComponent<Trap>();
		spikes.FX_Hurt = Prefab("FX_TrapHurt");
		spikes.SFX_Hurt = new[] { Scenes.Clip("SFX_Trap") };
		Host.Wait(0.1f);
		Assert.NotNull(GameObject.Find("FX_TrapHurt(Clone)"));
		Assert.True(Logged("PlayClipAtPoint SFX_Trap"));
		Assert.True(Ninja.rigidbody.velocity.y > 0f);
		Assert.Equal(4.5f, Energy());
	}

	[Fact]
	public void PickupsNearTheNinjaReachHimFlyToTheHudAndLeave()
	{
		Level();
		Host.Wait(4.1f);
		// Only pickups close to the ninja are taken: the coin at 1.5 counts (HUD "x 1") and loses
		// its renderer, while the coin at 5 keeps its renderer.
		Transform coin = Pickup(_world, "Coin", 1.5f, "PickedCoin");
		// The green glass is refused while energy is full, with the message "Energy Already Full".
		// It is taken only after ModifyEnergy -2, which brings energy to 5.
		Transform glass = Pickup(_world, "GreenGlass", -1.5f, "PickedGreenGlass");
		Transform far = Pickup(_world, "FarCoin", 5f, "PickedCoin");
		// Close-up pickups are reparented to the HUD. The scroll slides to x 0 and the mask stays
		// beyond x 1.5; later the scroll's caption shows as "Extra life".
		Transform scroll = Pickup(_world, "Scroll", 0.5f, "PickedShuriken", true, "extra life");
		Transform mask = Pickup(_world, "Mask", -0.5f, "PickedMask", true);
		Host.Wait(0.2f);
		Assert.Equal("x 1", Text("HUD_Coin"));
		Assert.True(coin.renderer == null && far.renderer != null && glass.renderer != null);
		Assert.Equal("Energy Already Full", Text("Message"));
		Assert.Same(GameObject.FindWithTag("HUD").transform, scroll.parent);
		Host.Wait(0.3f);
		Assert.Equal(0f, scroll.localPosition.x, 1);
		Assert.True(mask.localPosition.x > 1.5f);
		Host.Wait(2f);
		Assert.Equal("Extra life", Text("Message"));
		Host.Wait(1f);
		Assert.True(coin == null && scroll != null);

		Ninja.SendMessage("ModifyEnergy", -2f);
		Host.Wait(3.5f);
		Assert.Equal(5f, Energy());
		Assert.True(glass.renderer == null && scroll == null && mask == null);
	}

	[Fact]
	public void SlotMachinesAndCratesGiveTheirItemsWhenHit()
	{
		Level();
		// A null parent makes this coin a prefab, which both the slot machine and the crate give
		// out.
		Transform coin = Pickup(null, "Coin", 0f, "PickedCoin");
		GameObject machine = Scenes.Place(_world, "SlotMachine", 3f, 1f);
		SlotMachine slots = machine.AddComponent<SlotMachine>();
		slots.Items = new[] { coin };
		slots.MaxItems = 2;
		slots.SFX_Give = Scenes.Clip("SFX_Give");
		// The crate needs two 1-damage hits. After the second it is gone and FX_CrateBroken has
		// appeared.
		Crate(Scenes.Place(_world, "Crate", -3f, 0f), 2).Item = coin;
		Host.Wait(0.2f);
		machine.SendMessage("ReceiveHit", Hit(3f));
		GameObject.Find("Crate").SendMessage("ReceiveHit", Hit(1f));
		Host.Wait(0.2f);
		GameObject.Find("Crate").SendMessage("ReceiveHit", Hit(1f));
		Host.Wait(0.3f);
		Assert.Null(GameObject.Find("Crate"));
		Assert.NotNull(GameObject.Find("FX_CrateBroken(Clone)"));
		// The number of ItemPickup objects found and the "x 2" coin total are what the machine's
		// 3-damage hit and the crate's break give here. A spawned coin flies to the player.
		Assert.Equal(3, Object.FindObjectsOfType(typeof(ItemPickup)).Length);
		Assert.NotNull(GameObject.Find("Coin(Clone)").GetComponent<ItemFlyToPlayer>());
		Host.Wait(3f);
		Assert.Equal("x 2", Text("HUD_Coin"));
	}

	/// <summary>Equipment: a kinematic body whose "Collider" child is the trigger the ninja touches.</summary>
	static GameObject Equipment(GameObject parent, string name, Vector3 position)
	{
		// The kinematic body keeps the item from falling, and the trigger sits on a child named
		// "Collider" rather than on the item itself.
		GameObject item = Scenes.Place(parent, name, 0f, 0f);
		item.transform.position = position;
		item.AddComponent<Rigidbody>().isKinematic = true;
		Scenes.Place(item, "Collider", 0f, 0f).AddComponent<BoxCollider>().isTrigger = true;
		return item;
	}

	[Fact]
	public void EquipmentGoesOnTheBackpackAndThePropellerThrustsUntilItsFuelIsGone()
	{
		Level();
		Host.Wait(0.2f);
		Transform backpack = Ninja.transform.Find("Backpack");
		GameObject rocket = Equipment(_world, "Rocket", Ninja.transform.position);
		rocket.AddComponent<ItemEquip>().SFX_Equip = Scenes.Clip("SFX_Equip");
		ParticleEmitter flame = Scenes.Place(rocket, "Flame", 0f, 0f).AddComponent<ParticleEmitter>();
		Propeller propeller = rocket.AddComponent<Propeller>();
		// With a FuelTime of 0.15, ten steps of Going show the flame emitting and the ninja
		// rising. Twenty more steps burn the rocket out, destroying it and logging the burnt sound
		// at volume 2.
		propeller.FuelTime = 0.15f;
		propeller.FX_Destroyed = new[] { Prefab("FX_RocketBurnt") };
		propeller.SFX_Destroyed = Scenes.Clip("SFX_RocketBurnt");
		Host.Wait(0.1f);
		Assert.Same(backpack, rocket.transform.parent);
		Assert.True(Logged("PlayClipAtPoint SFX_Equip volume 1"));

		Vector3 point = new Vector3(4f, 6f, 0f);
		Ninja.SendMessage("Goto", point);
		for (int i = 0; i < 10; i++)
		{
			Ninja.SendMessage("Going", point);
			Host.Step();
		}
		Assert.True(flame.emit && Ninja.rigidbody.velocity.y > 0f);
		for (int i = 0; i < 20; i++)
		{
			Ninja.SendMessage("Going", point);
			Host.Step();
		}
		Assert.True(rocket == null);
		Assert.NotNull(GameObject.Find("FX_RocketBurnt(Clone)"));
		Assert.True(Logged("PlayClipAtPoint SFX_RocketBurnt volume 2"));

		// A glued platform goes on the backpack too, beside an item of another slot, and a hit drops
		// both back into the world.
		Host.Wait(2f);
		GameObject glue = Equipment(_world, "Glue", Ninja.transform.position);
		glue.AddComponent<GlueMovingPlatform>();
		GameObject helmet = Equipment(_world, "Helmet", Ninja.transform.position);
		// The helmet goes in slot 2, so it sits on the backpack beside the glued platform. A hit
		// from the world drops both back under _world, and the glue keeps its Collider child.
		helmet.AddComponent<ItemEquip>().Slot = 2;
		Host.Wait(0.1f);
		Assert.Same(backpack, glue.transform.parent);
		Assert.Same(backpack, helmet.transform.parent);
		Ninja.SendMessage("ReceiveHit", new HitInfo(_world, 1f));
		Assert.Same(_world.transform, glue.transform.parent);
		Assert.Same(_world.transform, helmet.transform.parent);
		Assert.NotNull(glue.transform.Find("Collider"));
	}

	[Fact]
	public void TheLevelCountsWhatTheNinjaDoesAndKeepsTheBetterRecords()
	{
		// The level is set before the scene is built, so this run's counts belong to "level1-1".
		ObjectCounterManager.SetCurrentLevel("level1-1");
		Level();
		Host.Wait(0.2f);
		// A CountedPickup with no type set is the one the coin record counts, and the gold mask is
		// counted as maskgold.
		Pickup(_world, "Coin", 1f, "PickedCoin").gameObject.AddComponent<CountedPickup>();
		Pickup(_world, "GoldMask", -1f, "PickedMask").gameObject.AddComponent<CountedPickup>().CountedType = CountedObjectType.maskgold;
		Ninja.SendMessage("KilledEnemy", Crab(8f).gameObject);
		Host.Wait(0.2f);
		// Falling out of the world uses a life. After SaveAll the records read coin 1, maskgold 1,
		// score 2100, kill 1 and usedLives 1.
		Ninja.SendMessage("OutOfWorld", 0f);
		ObjectCounterManager.SaveAll();
		Assert.Equal(1, ObjectCounterManager.GetRecord(CountedObjectType.coin, "level1-1"));
		Assert.Equal(1, ObjectCounterManager.GetRecord(CountedObjectType.maskgold, "level1-1"));
		Assert.Equal(0, ObjectCounterManager.GetRecord(CountedObjectType.maskblue, "level1-1"));
		Assert.Equal(2100, ObjectCounterManager.GetRecord(CountedObjectType.score, "level1-1"));
		Assert.Equal(1, ObjectCounterManager.GetRecord(CountedObjectType.kill, "level1-1"));
		Assert.Equal(1, ObjectCounterManager.GetRecord(CountedObjectType.usedLives, "level1-1"));

		// A worse run keeps the records: fewer points, more lives used.
		ObjectCounterManager.SetCurrentLevel("level1-1");
		Ninja.SendMessage("AddScore", 10f);
		Ninja.SendMessage("ChangeLifes", -1f);
		Ninja.SendMessage("ChangeLifes", -1f);
		ObjectCounterManager.SaveAll();
		Assert.Equal(2100, ObjectCounterManager.GetRecord(CountedObjectType.score, "level1-1"));
		Assert.Equal(1, ObjectCounterManager.GetRecord(CountedObjectType.usedLives, "level1-1"));

		// Lower is better for used lives, down to none, and for the time: a perfect run stays the record.
		ObjectCounterManager.ReportLevelTime(140f);
		ObjectCounterManager.SetCurrentLevel("level1-1");
		ObjectCounterManager.SaveAll();
		ObjectCounterManager.ReportLevelTime(100f);
		ObjectCounterManager.SetCurrentLevel("level1-1");
		Ninja.SendMessage("ChangeLifes", -1f);
		ObjectCounterManager.SaveAll();
		// The 120 reported after the last save does not replace the lower record of 100. The score
		// record is still 2100 after Host.Restart.
		ObjectCounterManager.ReportLevelTime(120f);
		Assert.Equal(0, ObjectCounterManager.GetRecord(CountedObjectType.usedLives, "level1-1"));
		Assert.Equal(100f, ObjectCounterManager.GetRecordTime("level1-1"));
		Host.Restart();
		Assert.Equal(2100, ObjectCounterManager.GetRecord(CountedObjectType.score, "level1-1"));
	}

	[Fact]
	public void TheMarqueeShowsTranslatedMessagesInTurnSlidingInAndOut()
	{
		Level();
		// Both queued messages are shown in French, one after the other, in the Message text and
		// its Shadow.
		LocalizationManager.Instance().ChangeLanguage("french");
		GameObject message = GameObject.Find("Message");
		Host.Step();
		Assert.False(message.renderer.enabled);
		message.SendMessage("StartShowMessage", "extra life");
		Marquee.ShowMessage("Opening Gate");
		Host.Step();
		Assert.Equal("Vie supplémentaire", Text("Message"));
		Assert.Equal("Vie supplémentaire", Text("Shadow"));
		// The first message enters from beyond x 20, rests at x 0 by 0.6 s and has slid below x -5
		// by 1.9 s. The second message is up by 2.1 s, and the marquee is hidden again 2.1 s after
		// that.
		Assert.True(message.renderer.enabled && message.transform.localPosition.x > 20f);
		Host.Wait(0.6f);
		Assert.Equal(0f, message.transform.localPosition.x);
		Host.Wait(1.3f);
		Assert.True(message.transform.localPosition.x < -5f);
		Host.Wait(0.2f);
		Assert.Equal("Ouverture de la porte", Text("Message"));
		Host.Wait(2.1f);
		Assert.False(message.renderer.enabled);
	}

	[Fact]
	public void MessageTriggerSendsTheNinjaOutOfTheWorldAndRemovesEnemiesAndCrates()
	{
		Level();
		Host.Wait(0.2f);
		GameObject pit = Scenes.Place(_world, "Pit", 6f, 0f);
		// The pit is a trigger 4 wide at x 6. Of the three bodies dropped into it, the
		// Enemy-tagged one and the crate are removed, while the plain Platform plank stays.
		pit.transform.localScale = new Vector3(4f, 1f, 1f);
		pit.AddComponent<BoxCollider>().isTrigger = true;
		pit.AddComponent<MessageTrigger>();
		GameObject enemy = Scenes.Place(_world, "Enemy", 5f, 3f);
		GameObject crate = Scenes.Place(_world, "Crate", 7f, 3f);
		GameObject plank = Scenes.Place(_world, "Plank", 6f, 3f);
		foreach (GameObject go in new[] { enemy, crate, plank })
		{
			go.AddComponent<Rigidbody>();
			go.AddComponent<BoxCollider>();
		}
		enemy.tag = "Enemy";
		crate.tag = plank.tag = "Platform";
		Crate(crate, 5);
		Host.Wait(1f);
		Assert.True(enemy == null && crate == null && plank != null);
		// Moving the ninja into the pit costs a life, and the HUD then reads "4 x".
		Ninja.SendMessage("SetNewPosition", new Vector3(6f, 0f, 0f));
		Host.Wait(0.1f);
		Assert.Equal("4 x", Text("HUD_Lifes"));
	}
}

// The story levels (and the tutorial's sign): the placeholder level (ScenesLevel.cs) with what each story script looks up by name,
// its characters, effects, story walls, gate and slideshows, and the ScriptDetectors that start its
// scripts as the ninja walks in. Each detector carries its own copy of the level's story script, since
// SendMessage reaches only the detector's object. Blank placeholders stand in for art.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static readonly Dictionary<string, Action<GameObject>> _stories = new Dictionary<string, Action<GameObject>>
	{
		{ "tutorial", Tutorial },
		{ "garden1", Garden1 },
		{ "garden2", world => Garden<Garden2_Story>(world, "IngredientLeaf", "IngredientSake", "IngredientPoison") },
		{ "garden3", world => Garden<Garden3_Story>(world, "IngredientStoneHeart", "IngredientVolcanoStone", "IngredientWater") },
		{ "garden4", Garden4 },
		{ "EclipseFinal", EclipseFinal },
	};

	/// <summary>
	/// The story of a level built by LevelScene, if it has one. In the story levels the crab waits past
	/// the story walls and the gate, away from the cutscenes.
	/// </summary>
	public static void Story(string level, GameObject world)
	{
		Action<GameObject> story;
		if (!_stories.TryGetValue(level, out story))
			return;
		story(world);
		if (level != "tutorial")
			world.transform.Find("Crab").localPosition = new Vector3(27f, 0f, 0f);
	}

	/// <summary>The tutorial's sign of the controls: the touch or the pad picture, in the current language.</summary>
	static void Tutorial(GameObject world)
	{
		GameObject sign = Place(world, "ControlsSign", 3f, 3f);
		sign.AddComponent<MeshRenderer>().material.mainTexture = Tex("controlsTouch");
		GamePadMaterial pad = sign.AddComponent<GamePadMaterial>();
		pad.nonGamePadTexture = Tex("controlsTouch");
		pad.gamePadTexture = Tex("controlsPad");
		sign.AddComponent<LocalizedMaterialAsset>();
	}

	/// <summary>The intro at x = 2 opens its wall at 4; the transformation at 17 its wall at 19 and the gate at 24.</summary>
	static void Garden1(GameObject world)
	{
		Detector<Garden1_IntroStory>(world, "IntroScript", 2f);
		Wall(world, "StoryWallIntroduction", 4f);
		Sprites(world, 9f, "Geisha", "Statue");
		Sprites(world, 12f, "OldMaster");
		Effects(world, 15f, "FX_FallingGreenEnergy");
		Effects(world, 0f, "FX_GreenEnergy", "FX_Disappear");
		Detector<Garden1_IntroStory>(world, "TransformationScript", 17f);
		Wall(world, "StoryWallTransformation", 19f);
		Gate();
		Slideshows("SlideshowSpell", "SlideshowStory");
	}

	/// <summary>Garden2 and Garden3: the entry at x = 2 and the mixing at 17, with the three ingredients of the level.</summary>
	static void Garden<T>(GameObject world, params string[] ingredients) where T : MonoBehaviour
	{
		Detector<T>(world, "EntryScript", 2f);
		Wall(world, "EntryStoryWall", 4f);
		Sprites(world, 9f, "Statue", "Elixir", "Goutte1", "Goutte2");
		Sprites(world, 9f, ingredients);
		Sprites(world, 12f, "OldMaster");
		Effects(world, 0f, "FX_Disappear", "FX_Flash");
		Detector<T>(world, "MixingScript", 17f);
		Wall(world, "MixingStoryWall", 19f);
		Gate();
		Slideshows("EntrySlideshow", "MixingSlideshow");
	}

	static void Garden4(GameObject world)
	{
		Detector<Garden4_Finale>(world, "IntroScript", 2f);
		Wall(world, "IntroFinaleStoryWall", 4f);
		Sprites(world, 9f, "Geisha", "Statue", "Scepter", "Goutte1", "Goutte2");
		Sprites(world, 12f, "OldMaster");
		Sprites(world, 22f, "Archer");
		Effects(world, 0f, "FX_Disappear", "FX_Flash");
		Detector<Garden4_Finale>(world, "TransformationScript", 17f);
		Wall(world, "TransformationStoryWall", 19f);
		Slideshows("IntroFinaleSlideshow", "TransformationSlideshow", "ArcherSlideshow", "FinalSlideshow", "PostFinalSlideshow");
	}

	/// <summary>The confrontation at x = 2 ends the level itself.</summary>
	static void EclipseFinal(GameObject world)
	{
		Detector<EclipseFinal_Story>(world, "IntroStory", 2f);
		Sprites(world, 9f, "Geisha", "FlyingCloud");
		Effects(world, 0f, "FX_FlyingCloud");
		Slideshows("IntroStorySlideshow", "StopItSlideshow", "NoooSlideshow");
	}

	/// <summary>A trigger the height of the ninja that sends its script's name to the story script beside it.</summary>
	public static ScriptDetector Detector<T>(GameObject world, string script, float x) where T : MonoBehaviour
	{
		GameObject detector = Place(world, script, x, 1f);
		BoxCollider box = detector.AddComponent<BoxCollider>();
		box.size = new Vector3(1f, 4f, 1f);
		box.isTrigger = true;
		ScriptDetector scriptDetector = detector.AddComponent<ScriptDetector>();
		scriptDetector.scriptName = script;
		detector.AddComponent<T>();
		return scriptDetector;
	}

	static void Wall(GameObject world, string name, float x)
	{
		Place(world, name, x, 1f).AddComponent<BoxCollider>().size = new Vector3(1f, 4f, 1f);
	}

	/// <summary>Characters and things with a picture, on the ground at x.</summary>
	static void Sprites(GameObject world, float x, params string[] names)
	{
		foreach (string name in names)
			Place(world, name, x, 0f).AddComponent<MeshRenderer>();
	}

	/// <summary>Particle effects above the characters at x = 9, at height y.</summary>
	static void Effects(GameObject world, float y, params string[] names)
	{
		foreach (string name in names)
			Place(world, name, 9f, y).AddComponent<ParticleEmitter>();
	}

	/// <summary>
	/// "GateRight" at x = 24 with its grill and collision wall. The gate stands turned a quarter, so the
	/// local x = -13 the scripts give the opened wall lies 13 units above the ground.
	/// </summary>
	static void Gate()
	{
		GameObject gate = Root("GateRight");
		gate.transform.position = new Vector3(24f, 0f, 0f);
		gate.transform.rotation = Quaternion.Euler(0f, 0f, -90f);
		Place(gate, "GateGrill", -1f, 0f).AddComponent<MeshRenderer>();
		Place(gate, "GateCollision", -1f, 0f).AddComponent<BoxCollider>().size = new Vector3(3f, 3f, 1f);
	}

	/// <summary>Hidden slideshows of two slides each, named after the slideshow, with a Done button; all localized.</summary>
	static void Slideshows(params string[] names)
	{
		foreach (string name in names)
		{
			GameObject show = Root(name);
			show.AddComponent<Slideshow>()._textureDone = Tex("buttonDone");
			SlideshowContainer container = show.AddComponent<SlideshowContainer>();
			container._textures = Texs(name, 2);
			container._texturePrevious = Tex("previous");
			container._textureNext = Tex("next");
			container._sounds = new[] { Clip("slide") };
			show.AddComponent<LocalizedSlideshowAsset>();
		}
	}
}

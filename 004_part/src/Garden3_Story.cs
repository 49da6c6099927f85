/*
 * Plays the entry and mixing cutscenes of a garden level as coroutines. Start finds the statue,
 * story walls, old master, three ingredients, elixir, two drops and two emitters by name. It hides
 * the props, stops the emitters, and builds a black fade quad at zero scale. EntryScript points
 * the camera at the statue, shows a slideshow and removes the entry wall. MixingScript raises the
 * ingredients, fades to black and merges them into an elixir. Two drops then fall, one at the old
 * master and one at the player, and the statue shrinks and sinks. It fades back, shows a slideshow
 * and opens the gate, each helper awaited in turn.
 */
using UnityEngine;
using System.Collections;

public class Garden3_Story : MonoBehaviour {

	private GameObject _camera;
	private GameObject _ninja;
	private GameObject _statue;
	private GameObject _oldMaster;
	private GameObject _entryStoryWall;
	private GameObject _mixingStoryWall;
	private GameObject _FXDisappear;
	/// <summary>
	/// Index 0 goes left, 1 up and 2 right when raised, so the order here fixes where each appears.
	/// </summary>
	private GameObject[] _ingredients;
	private GameObject _elixir;
	private GameObject _FXFlash;
	private GameObject _drop1, _drop2;

	/// <summary>
	/// Quad and texture used by MixingScript's fade; Start must have created them first.
	/// </summary>
	private GameObject _tq;
	private Texture2D  _texture;

	// Use this for initialization
	private void Start () {

		_statue = GameObject.Find("Statue");
		_entryStoryWall = GameObject.Find("EntryStoryWall");
		_mixingStoryWall = GameObject.Find("MixingStoryWall");
		_oldMaster = GameObject.Find("OldMaster");
		
		_ingredients = new GameObject[3];
		_ingredients[0] = GameObject.Find("IngredientStoneHeart");
		_ingredients[1] = GameObject.Find("IngredientVolcanoStone");
		_ingredients[2] = GameObject.Find("IngredientWater");
		
		_elixir = GameObject.Find("Elixir");
		
		_drop1 = GameObject.Find("Goutte1");
		_drop2 = GameObject.Find("Goutte2");
		_drop1.renderer.enabled = false;
		_drop2.renderer.enabled = false;
		
		foreach (GameObject ingredient in _ingredients)
		{
			ingredient.renderer.enabled = false;
		}
		
		_elixir.renderer.enabled = false;
		
		_FXDisappear = GameObject.Find("FX_Disappear");
		_FXDisappear.particleEmitter.emit = false;
		
		_FXFlash = GameObject.Find("FX_Flash");
		_FXFlash.particleEmitter.emit = false;
			
		// fade:
		_texture = new Texture2D(1, 1);
		_texture.SetPixel(0,0,Color.black);
		_texture.Apply();
		
		_tq = new GameObject("textured quad");
		_tq.AddComponent<TexturedQuad>().Configure(gameObject, _texture);
		// Zero scale keeps the quad from showing until MixingScript resizes it.
		_tq.transform.localScale *= 0.0f;
			
	}
	
	private IEnumerator EntryScript()
	{

		_camera = GameObject.FindWithTag("MainCamera");
		_ninja = GameObject.FindWithTag("Player");
				
		_ninja.SendMessage("Enable", false);

		// Camera holds on the statue for 0.5 s, then 2 s after the slideshow is shown, before
		// returning to the player.
		_camera.SendMessage("SetTarget", _statue);
		yield return new WaitForSeconds(0.5f);
		
		GameObject slideshow = GameObject.Find("EntrySlideshow");
		slideshow.SendMessage("Show");		
		yield return new WaitForSeconds(2);
		
		_camera.SendMessage("SetTarget", _ninja);
		_entryStoryWall.SetActive(false);

		
	}
	
	private IEnumerator MixingScript()
	{
		_camera = GameObject.FindWithTag("MainCamera");
		_ninja = GameObject.FindWithTag("Player");
		// _ninja is set here, before RaisePotions reads the player's position.
		_ninja.SendMessage("Enable", false);
		
		_camera.SendMessage("SetTarget", _statue);
		yield return new WaitForSeconds(1.5f);
		
		// Awaiting RaisePotions keeps the fade from starting until the ingredients have finished
		// rising.
		yield return StartCoroutine(RaisePotions());
		yield return new WaitForSeconds(0.5f);
		
		// Fade to black:
		Color c = new Color(0, 0, 0, 0);
		_tq.transform.position = new Vector3(_camera.transform.position.x, _camera.transform.position.y, 3);
		_tq.transform.localScale = new Vector3(50, 50, 50);
		// Thirty steps at 10% toward opaque reach 1 - 0.9^30, about 0.96 alpha.
		for (int i=0; i<30; ++i) {
			c = Color.Lerp(c, new Color(0, 0, 0, 1), 0.1f);
			_tq.gameObject.renderer.material.color = c;
			yield return new WaitForFixedUpdate();
		}
		
		// MergePotions runs while the fade quad is up, and MixingScript waits for it to finish.
		yield return StartCoroutine(MergePotions());
		yield return new WaitForSeconds(2);
		
		_drop1.transform.position = _oldMaster.transform.position + new Vector3(-0.5f, 1.0f, -1.0f);
		Vector3 targetDrop1 = _drop1.transform.position + Vector3.down * 0.5f;
		// The second drop mirrors the first: it starts above the player at (0.5, 1, -1) instead of
		// above the old master at (-0.5, 1, -1).
		_drop2.transform.position = _ninja.transform.position + new Vector3(0.5f, 1.0f, -1.0f);
		Vector3 targetDrop2 = _drop2.transform.position + Vector3.down * 0.5f;
		_drop1.renderer.enabled = true;
		_drop2.renderer.enabled = true;
		// Both drops ease 5% per step toward points 0.5 units below their start. After 30 steps
		// each has fallen about 0.39 units before both are hidden.
		for (int i=0; i<30; ++i) {
			_drop1.transform.position = Vector3.Lerp(_drop1.transform.position, targetDrop1, 0.05f);
			_drop2.transform.position = Vector3.Lerp(_drop2.transform.position, targetDrop2, 0.05f);
			yield return new WaitForFixedUpdate();
		}
		_drop1.renderer.enabled = false; _drop2.renderer.enabled = false;
		
		yield return new WaitForSeconds(2);
		
		Vector3 targetScale = _statue.transform.localScale * 0.25f;
		// x and y shrink to a quarter, but z scale is set straight to 1, not a quarter of the
		// current z.
		targetScale.z = 1.0f;
		Vector3 targetPosition = _statue.transform.position + Vector3.down * 1.6f;
		// Twenty steps at 15% leave about 4% of each change. Starting from scale s, x ends near
		// 0.28 s, and the statue sinks about 1.54 of its 1.6 units.
		for (int i=0; i<20; ++i) {
			_statue.transform.localScale = Vector3.Lerp(_statue.transform.localScale, targetScale, 0.15f);
			_statue.transform.position = Vector3.Lerp(_statue.transform.position, targetPosition, 0.15f);
			yield return new WaitForFixedUpdate();
		}
		
		_ninja.SendMessage("RecoilInSurprise");
		yield return new WaitForSeconds(1);
		
		// Fade from black:
		for (int i=0; i<30; ++i) {
			// Resumes from the alpha the fade-in left, about 0.96.
			c = Color.Lerp(c, new Color(0, 0, 0, 0), 0.1f);
			_tq.gameObject.renderer.material.color = c;
			yield return new WaitForFixedUpdate();
		}

		GameObject mixingSlideshow = GameObject.Find("MixingSlideshow");
		mixingSlideshow.SendMessage("Show");
		// The mixing wall is removed and the camera goes back to the player only after
		// OpenGateGrill completes and one more second passes.
		yield return StartCoroutine(OpenGateGrill());
		yield return new WaitForSeconds(1);
		
		_mixingStoryWall.SetActive(false);
		_camera.SendMessage("SetTarget", _ninja);
	}

	private IEnumerator RaisePotions()
	{
		Vector3[] target = new Vector3[3];
		for (int i=0; i<3; ++i) {
			GameObject ingredient = _ingredients[i];
			ingredient.renderer.enabled = true;
			// All three ingredients begin one unit above the player. Their targets are 4 units
			// above the statue, spread 2 units left, up or right.
			ingredient.transform.position = _ninja.transform.position + Vector3.up;
			target[i] = _statue.transform.position + Vector3.up * 4.0f;
			switch (i) {
				case 0: target[i] += Vector3.left * 2.0f; break;
				case 1: target[i] += Vector3.up * 2.0f; break;
				// Index 2 and any other index take the right-hand offset.
				case 2: default: target[i] += Vector3.right * 2.0f; break;
			}
		}
		// 0.92^60 is about 0.007, so each ingredient ends within 1% of its starting distance from
		// the target.
		for (int n=0; n<60; ++n)
		{
			for (int i=0; i<3; ++i)
			{
				_ingredients[i].transform.position = 
					Vector3.Lerp(_ingredients[i].transform.position, target[i], 0.08f);
			}
			yield return new WaitForFixedUpdate();
		}
	}
	
	private IEnumerator MergePotions()
	{
		Vector3 target = _statue.transform.position + Vector3.up * 2.0f;
		// The flash is placed at the merge point, 2 units above the statue.
		_FXFlash.transform.position = target;
		
		for (int n=0; n<40; ++n)
		{
			for (int i=0; i<3; ++i)
			{
				_ingredients[i].transform.position = 
					Vector3.Lerp(_ingredients[i].transform.position, target, 0.1f);
			}
			
			// Emission starts at step 21 and stays on through step 39. It is turned off one second
			// after the elixir appears.
			if (n > 20)
			{
				_FXFlash.particleEmitter.emit = true;
			}
			
			yield return new WaitForFixedUpdate();
		}
		
		for (int i=0; i<3; ++i) { _ingredients[i].renderer.enabled = false; }
		// The elixir replaces the hidden ingredients one unit back along z from the merge point.
		_elixir.transform.position = target + Vector3.back;
		_elixir.renderer.enabled = true;
		
		yield return new WaitForSeconds(1);
		
		_FXFlash.particleEmitter.emit = false;
		
		// Both targets are fixed before the loop. After 50 steps, scale is about 1.6% and position
		// about 0.5% short of them.
		Vector3 targetScale = _elixir.transform.localScale * 0.25f;
		Vector3 targetPosition = _elixir.transform.position + Vector3.down + Vector3.back;
		for (int i=0; i<50; ++i) {
			_elixir.transform.localScale = 
				Vector3.Lerp(_elixir.transform.localScale, targetScale, 0.08f);
			_elixir.transform.position = 
				Vector3.Lerp(_elixir.transform.position, targetPosition, 0.1f);
			yield return new WaitForFixedUpdate();
		}

		_elixir.renderer.enabled = false;
	}
	
	private IEnumerator OpenGateGrill()
	{
		// Looks up the children by path under GateRight, not by bare name.
		GameObject gateGrill = GameObject.Find("GateRight/GateGrill");
		GameObject gateGrillCollision = GameObject.Find("GateRight/GateCollision");
		
		_FXDisappear.particleEmitter.emit = true;
		yield return new WaitForSeconds(0.1f);
		
		gateGrill.SetActive(false);
		
		// place the collision wall away from the ground
		Vector3 position = gateGrillCollision.transform.localPosition;
		// Only local x moves, to -13. The object stays active and its y and z are kept.
		position.x = -13;
		gateGrillCollision.transform.localPosition = position;
		
		yield return new WaitForSeconds(0.2f);
		_FXDisappear.particleEmitter.emit = false;
	}

}

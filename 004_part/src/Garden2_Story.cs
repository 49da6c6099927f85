/*
 * Plays the entry and mixing cutscenes of a garden level as coroutines. Start caches the statue,
 * story walls, old master, three ingredients, elixir and drops by name. It hides those props,
 * silences two emitters, and builds a zero-scale black fade quad. EntryScript points the camera at
 * the statue, shows a slideshow and removes the entry wall. MixingScript raises the ingredients
 * from the player, fades to black, merges them into an elixir, drops one droplet and grows the
 * statue. It then fades back, shows a slideshow and opens the gate. Helpers are awaited with yield
 * return StartCoroutine, so each finishes before the next step.
 */
using UnityEngine;
using System.Collections;

public class Garden2_Story : MonoBehaviour {

	private GameObject _camera;
	private GameObject _ninja;
	private GameObject _statue;
	private GameObject _oldMaster;
	private GameObject _entryStoryWall;
	private GameObject _mixingStoryWall;
	private GameObject _FXDisappear;
	/// <summary>
	/// Order matters: in RaisePotions index 0 rises to the left, 1 straight up and 2 to the right.
	/// </summary>
	private GameObject[] _ingredients;
	private GameObject _elixir;
	private GameObject _FXFlash;
	private GameObject _drop1, _drop2;

	/// <summary>
	/// Fade quad. MixingScript moves it to the camera, scales it to 50 and animates its material
	/// alpha.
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
		_ingredients[0] = GameObject.Find("IngredientLeaf");
		_ingredients[1] = GameObject.Find("IngredientSake");
		_ingredients[2] = GameObject.Find("IngredientPoison");

		_elixir = GameObject.Find("Elixir");
		_elixir.renderer.enabled = false;

		_drop1 = GameObject.Find("Goutte1");
		_drop2 = GameObject.Find("Goutte2");
		_drop1.renderer.enabled = false;
		_drop2.renderer.enabled = false;
		
		foreach (GameObject ingredient in _ingredients)
		{
			ingredient.renderer.enabled = false;
		}
		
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
		// Zero scale hides the quad until the fade gives it size.
		_tq.transform.localScale *= 0.0f;
			
	}
	
	private IEnumerator EntryScript()
	{

		_camera = GameObject.FindWithTag("MainCamera");
		_ninja = GameObject.FindWithTag("Player");
				
		_ninja.SendMessage("Enable", false);

		// The camera stays on the statue 0.5 s before the slideshow, then 2 s more before it
		// returns to the player.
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
		// _ninja must be set before RaisePotions, which spawns the ingredients at the player's
		// position.
		_ninja.SendMessage("Enable", false);
		
		_camera.SendMessage("SetTarget", _statue);
		yield return new WaitForSeconds(1.5f);
		
		// Yielding the nested coroutine holds MixingScript until all 60 steps of RaisePotions are
		// done.
		yield return StartCoroutine(RaisePotions());
		yield return new WaitForSeconds(0.5f);
		
		// Fade to black:
		Color c = new Color(0, 0, 0, 0);
		_tq.transform.position = new Vector3(_camera.transform.position.x, _camera.transform.position.y, 3);
		_tq.transform.localScale = new Vector3(50, 50, 50);
		// Ten percent per fixed update for 30 steps brings alpha to about 0.96.
		for (int i=0; i<30; ++i) {
			c = Color.Lerp(c, new Color(0, 0, 0, 1), 0.1f);
			_tq.gameObject.renderer.material.color = c;
			yield return new WaitForFixedUpdate();
		}
		
		yield return StartCoroutine(MergePotions());
		yield return new WaitForSeconds(2);
		
		_drop1.transform.position = _oldMaster.transform.position + new Vector3(-0.5f, 1.0f, -1.0f);
		// The drop appears at the old master, offset by (-0.5, 1, -1), and eases toward a point
		// 0.5 units lower. Thirty steps at 5% cover 1 - 0.95^30, about 78%, so it is hidden about
		// 0.11 units short.
		Vector3 targetDrop = _drop1.transform.position + Vector3.down * 0.5f;
		_drop1.renderer.enabled = true;
		for (int i=0; i<30; ++i) {
			_drop1.transform.position = Vector3.Lerp(_drop1.transform.position, targetDrop, 0.05f);
			yield return new WaitForFixedUpdate();
		}
		_drop1.renderer.enabled = false;
		
		yield return new WaitForSeconds(2);
		
		// Targets are taken once, before the loop: double scale and one unit up. Twenty steps at
		// 15% leave 0.85^20, about 4%, of the change, so the scale ends near 1.96 times.
		Vector3 targetScale = _statue.transform.localScale * 2;
		Vector3 targetPosition = _statue.transform.position + Vector3.up;
		for (int i=0; i<20; ++i) {
			_statue.transform.localScale = Vector3.Lerp(_statue.transform.localScale, targetScale, 0.15f);
			_statue.transform.position = Vector3.Lerp(_statue.transform.position, targetPosition, 0.15f);
			yield return new WaitForFixedUpdate();
		}
		
		_ninja.SendMessage("RecoilInSurprise");
		yield return new WaitForSeconds(1);
		
		// Fade from black:
		for (int i=0; i<30; ++i) {
			// Starts from the alpha the fade-in left behind.
			c = Color.Lerp(c, new Color(0, 0, 0, 0), 0.1f);
			_tq.gameObject.renderer.material.color = c;
			yield return new WaitForFixedUpdate();
		}

		GameObject mixingSlideshow = GameObject.Find("MixingSlideshow");
		mixingSlideshow.SendMessage("Show");
		// The gate opens right after the slideshow is told to show. The mixing wall goes one
		// second after OpenGateGrill completes.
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
			// Every ingredient starts one unit above the player. All targets sit 4 units above the
			// statue, and the switch then moves them 2 units left, up or right.
			ingredient.transform.position = _ninja.transform.position + Vector3.up;
			target[i] = _statue.transform.position + Vector3.up * 4.0f;
			switch (i) {
				case 0: target[i] += Vector3.left * 2.0f; break;
				case 1: target[i] += Vector3.up * 2.0f; break;
				// Index 2 and any other index share the right-hand offset.
				case 2: default: target[i] += Vector3.right * 2.0f; break;
			}
		}
		// Sixty steps at 8% leave 0.92^60, under 1%, of each starting gap.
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
		// The merge point and the flash sit 2 units above the statue.
		_FXFlash.transform.position = target;
		
		for (int n=0; n<40; ++n)
		{
			for (int i=0; i<3; ++i)
			{
				_ingredients[i].transform.position = 
					Vector3.Lerp(_ingredients[i].transform.position, target, 0.1f);
			}
			
			// The flash turns on from step 21, so it covers the last 19 of 40 steps and stays on
			// until one second after the elixir appears.
			if (n > 20)
			{
				_FXFlash.particleEmitter.emit = true;
			}
			
			yield return new WaitForFixedUpdate();
		}
		
		for (int i=0; i<3; ++i) { _ingredients[i].renderer.enabled = false; }
		// Vector3.back puts the elixir one unit further toward negative z than the merge point.
		_elixir.transform.position = target + Vector3.back;
		_elixir.renderer.enabled = true;
		
		yield return new WaitForSeconds(1);
		
		_FXFlash.particleEmitter.emit = false;
		
		// Target scale and position are captured once. Scale eases at 8% and position at 10% per
		// step over 50 steps, leaving about 1.6% and 0.5% of each change.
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
		// The slash path finds GateGrill and GateCollision as children of an object named
		// GateRight.
		GameObject gateGrill = GameObject.Find("GateRight/GateGrill");
		GameObject gateGrillCollision = GameObject.Find("GateRight/GateCollision");
		
		_FXDisappear.particleEmitter.emit = true;
		yield return new WaitForSeconds(0.1f);
		
		gateGrill.SetActive(false);
		
		// place the collision wall away from the ground
		Vector3 position = gateGrillCollision.transform.localPosition;
		// Only local x changes; y and z keep their values.
		position.x = -13;
		gateGrillCollision.transform.localPosition = position;
		
		yield return new WaitForSeconds(0.2f);
		_FXDisappear.particleEmitter.emit = false;
	}

}

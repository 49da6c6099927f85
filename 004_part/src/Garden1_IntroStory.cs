/*
 * Plays two timed garden cutscenes as coroutines. Start caches scene objects by name, hides the
 * statue and the old master, stops three particle emitters, and builds a black fade quad shrunk to
 * zero scale. IntroScript sends the player Enable false, points the camera at the geisha and then
 * the ninja, removes the intro story wall, and sends Enable true again. TransformationScript waits
 * for the spell slideshow to close, then fades to black and swaps the geisha for the statue under
 * particle effects. It then fades back and launches side coroutines that open the gate and bring
 * in the old master.
 */
using UnityEngine;
using System.Collections;

public class Garden1_IntroStory : MonoBehaviour {

	private GameObject _camera;
	private GameObject _ninja;
	private GameObject _geisha;
	private GameObject _statue;
	private GameObject _storyWallIntro;
	private GameObject _storyWallTransfo;
	private GameObject _FXFallingGreenEnergy;
	private GameObject _FXGreenEnergy;
	private GameObject _FXDisappear;
	private GameObject _oldMaster;

	/// <summary>
	/// Fade quad and its texture. Start must run before TransformationScript, which moves and
	/// rescales this quad and writes its material color.
	/// </summary>
	private GameObject _tq;
	private Texture2D  _texture;

	// Use this for initialization
	private void Start () {

		_geisha = GameObject.Find("Geisha");
		_statue = GameObject.Find("Statue");
		_storyWallTransfo = GameObject.Find("StoryWallTransformation");
		_FXFallingGreenEnergy = GameObject.Find("FX_FallingGreenEnergy");
		_FXGreenEnergy = GameObject.Find("FX_GreenEnergy");
		_FXDisappear = GameObject.Find("FX_Disappear");
		_oldMaster = GameObject.Find("OldMaster");
		
		_statue.renderer.enabled = false;
		_FXFallingGreenEnergy.particleEmitter.emit = false;
		_FXGreenEnergy.particleEmitter.emit = false;
		_FXDisappear.particleEmitter.emit = false;
		_oldMaster.renderer.enabled = false;
		
		// fade:
		_texture = new Texture2D(1, 1);
		// A single black pixel is all the fade needs; Apply pushes the pixel to the texture the
		// quad shows.
		_texture.SetPixel(0,0,Color.black);
		_texture.Apply();
		
		_tq = new GameObject("textured quad");
		_tq.AddComponent<TexturedQuad>().Configure(gameObject, _texture);
		// Zero scale keeps the quad invisible until the fade resizes it to 50.
		_tq.transform.localScale *= 0.0f;
			
	}
	
	private IEnumerator IntroScript()
	{
		
		// Camera and player are looked up by tag each time a script starts, not cached in Start.
		_camera = GameObject.FindWithTag("MainCamera");
		_ninja = GameObject.FindWithTag("Player");
				
		_ninja.SendMessage("Enable", false);

		// The camera stays on the geisha for 1.5 s, then switches to the ninja.
		_camera.SendMessage("SetTarget", _geisha);
		yield return new WaitForSeconds(1.5f);
		_camera.SendMessage("SetTarget", _ninja);
		
		yield return new WaitForSeconds(0.3f);
		_ninja.SendMessage("Celebrate");
		
		yield return new WaitForSeconds(1);
		_storyWallIntro = GameObject.Find("StoryWallIntroduction");
		_storyWallIntro.SetActive(false);
		
		yield return new WaitForSeconds(1);
		_ninja.SendMessage("Enable", true);
		
	}
	
	private IEnumerator TransformationScript()
	{
		_camera = GameObject.FindWithTag("MainCamera");
		_ninja = GameObject.FindWithTag("Player");
		
		GameObject slideshowSpell = GameObject.Find("SlideshowSpell");
		slideshowSpell.SendMessage("Show");
		Slideshow slideshow = (Slideshow) slideshowSpell.GetComponent("Slideshow");
		// Checks once per fixed update until the slideshow reports it is no longer visible, so
		// nothing below runs while it is showing.
		while ( slideshow.IsVisible() )
		{
			yield return new WaitForFixedUpdate();
		}
		
		_ninja.SendMessage("Enable", false);
		_camera.SendMessage("SetTarget", _geisha);
		
		// Fade to black:
		Color c = new Color(0, 0, 0, 0);
		// The quad is centred on the camera's x and y at z = 3, and grown to 50 units so it covers
		// the view.
		_tq.transform.position = new Vector3(_camera.transform.position.x, _camera.transform.position.y, 3);
		_tq.transform.localScale = new Vector3(50, 50, 50);
		// Each step moves alpha 10% of the way to 1, so after 30 fixed updates it is 1 - 0.9^30,
		// about 0.96.
		for (int i=0; i<30; ++i) {
			c = Color.Lerp(c, new Color(0, 0, 0, 1), 0.1f);
			_tq.gameObject.renderer.material.color = c;
			yield return new WaitForFixedUpdate();
		}

		yield return new WaitForSeconds(0.5f);
		
		// Started without yield, so the comet falls while the waits below run; the green energy
		// starts 0.5 s into its 40-step fall.
		StartCoroutine(CometFallsFromTheSky());
		yield return new WaitForSeconds(0.5f);
		
		_FXGreenEnergy.particleEmitter.emit = true;
		yield return new WaitForSeconds(0.5f);
		
		// Geisha and statue swap visibility while the green energy is still emitting.
		_geisha.renderer.enabled = false;
		_statue.renderer.enabled = true;
		yield return new WaitForSeconds(1.0f);
		
		_FXGreenEnergy.particleEmitter.emit = false;
		yield return new WaitForSeconds(0.6f);
		
		_ninja.SendMessage("RecoilInSurprise");
		yield return new WaitForSeconds(1.5f);
		
		// Fade from black:
		for (int i=0; i<30; ++i) {
			// Starts from the alpha the fade-in reached, about 0.96, and moves it 10% toward 0 per
			// step.
			c = Color.Lerp(c, new Color(0, 0, 0, 0), 0.1f);
			_tq.gameObject.renderer.material.color = c;
			yield return new WaitForFixedUpdate();
		}

		yield return new WaitForSeconds(1);
		// OpenGateGrill and BringInTheOldMaster are also not yielded. They start one second apart
		// and overlap the waits that follow.
		StartCoroutine(OpenGateGrill());

		yield return new WaitForSeconds(1);
		StartCoroutine(BringInTheOldMaster());

		yield return new WaitForSeconds(0.8f);
		_ninja.SendMessage("RecoilInSurprise");
		yield return new WaitForSeconds(1.5f);
		
		GameObject slideshowStory = GameObject.Find("SlideshowStory");
		slideshowStory.SendMessage("Show");
		
		_storyWallTransfo.SetActive(false);
		_camera.SendMessage("SetTarget", _ninja);
		
	}
	
	private IEnumerator CometFallsFromTheSky()
	{
		_FXFallingGreenEnergy.particleEmitter.emit = true;
		for (int i=0 ; i<40 ; ++i)
		{
			// The geisha's position is read again at every step. Forty steps of 0.03 s, each
			// covering 10% of the remaining gap, leave 0.9^40, about 1.5%, of it.
			_FXFallingGreenEnergy.transform.position = 
				Vector3.Lerp(_FXFallingGreenEnergy.transform.position, _geisha.transform.position, 0.1f);
			yield return new WaitForSeconds(0.03f);
		}
		_FXFallingGreenEnergy.particleEmitter.emit = false;
	}
	
	private IEnumerator OpenGateGrill()
	{
		GameObject gateGrill = GameObject.Find("GateGrill");
		GameObject gateGrillCollision = GameObject.Find("GateCollision");
		
		_FXDisappear.particleEmitter.emit = true;
		yield return new WaitForSeconds(0.1f);
		
		// The grill is deactivated 0.1 s after the particles start.
		gateGrill.SetActive(false);
		
		// place the collision wall away from the ground
		Vector3 position = gateGrillCollision.transform.localPosition;
		// The collision object stays active, but its local x becomes -13; the emitter stops 0.2 s
		// later.
		position.x = -13;
		gateGrillCollision.transform.localPosition = position;
		
		yield return new WaitForSeconds(0.2f);
		_FXDisappear.particleEmitter.emit = false;
	}
	
	private IEnumerator BringInTheOldMaster()
	{
		Vector3 target = _oldMaster.transform.position;
		// The old master starts 10 units right of its placed spot. Thirty steps at 10% leave 10 ×
		// 0.9^30, about 0.42 units, still to cover.
		_oldMaster.transform.position += new Vector3(10.0f, 0.0f, 0.0f);
		_oldMaster.renderer.enabled = true;
		for (int i=0; i<30; ++i) {
			_oldMaster.transform.position = Vector3.Lerp(_oldMaster.transform.position, target, 0.1f);
			yield return new WaitForFixedUpdate();
		}
	}
	
}

/*
 * Drives the final cutscene. Start looks up the geisha, camera, player and the two cloud objects,
 * and hides the clouds. IntroStory disables the player, then shows three slideshows in turn,
 * waiting for each to close. Between them it floats the geisha up on the cloud and then sends her
 * off to the right. It ends with a marquee, a camera fade and LevelComplete.
 */
using System.Collections;
using UnityEngine;

public class EclipseFinal_Story : MonoBehaviour 
{
	private GameObject _camera;
	private GameObject _ninja;
	private GameObject _geisha;
	
	private GameObject _flyingCloud;
	private GameObject _FXFlyingCloud;
		
	void Start() 
	{
		_geisha = GameObject.Find("Geisha");
		_camera = GameObject.FindWithTag("MainCamera");
		_ninja = GameObject.FindWithTag("Player");

		_flyingCloud = GameObject.Find("FlyingCloud");
		_FXFlyingCloud = GameObject.Find("FX_FlyingCloud");
		
		_flyingCloud.SetActive(false);
		_FXFlyingCloud.SetActive(false);
	}
		
	private IEnumerator IntroStory() {
		_ninja.SendMessage("Enable", false);
		
		// The camera follows a new empty object placed where the geisha stands, so it stays on
		// that spot while she moves.
		GameObject cameraReference = new GameObject("Camera Reference");
		cameraReference.transform.position = _geisha.transform.position;
		_camera.SendMessage("SetTarget", cameraReference);
		
		GameObject introStorySlideshow = GameObject.Find("IntroStorySlideshow");
		introStorySlideshow.SendMessage("Show");
		Slideshow slideshow = (Slideshow)introStorySlideshow.GetComponent("Slideshow");
		// Polls once per fixed step until the slideshow reports it is hidden.
		while(slideshow.IsVisible()) {
			yield return new WaitForFixedUpdate();
		}
		
		_ninja.SendMessage("Enable", false);
		
		yield return new WaitForSeconds(1);
		
		yield return StartCoroutine(FloatPrincessInTheAir());
		
		yield return new WaitForSeconds(1);

		GameObject stopItSlideshow = GameObject.Find("StopItSlideshow");
		stopItSlideshow.SendMessage("Show");
		slideshow = (Slideshow)stopItSlideshow.GetComponent("Slideshow");
		while(slideshow.IsVisible()) {
			yield return new WaitForFixedUpdate();
		}
		
		_ninja.SendMessage("Enable", false);
		
		yield return StartCoroutine(LaunchPrincessInOrbit());
		
		yield return new WaitForSeconds(1);

		GameObject noooSlideshow = GameObject.Find("NoooSlideshow");
		noooSlideshow.SendMessage("Show");
		slideshow = (Slideshow)noooSlideshow.GetComponent("Slideshow");
		while(slideshow.IsVisible()) {
			yield return new WaitForFixedUpdate();
		}
		
		_ninja.SendMessage("Enable", false);
		
		yield return new WaitForSeconds(1);
		
		Marquee.ShowMessage("To be continued...");
		yield return new WaitForSeconds(2);
		
		_camera.SendMessage("FadeOut");
		yield return new WaitForSeconds(0.5f);

		LevelManager.Instance().LevelComplete();

	}
	
	private IEnumerator FloatPrincessInTheAir() {
		Vector3 geishaTarget = _geisha.transform.position + Vector3.up * 12;
		
		_flyingCloud.SetActive(true);
		_FXFlyingCloud.SetActive(true);
		
		yield return new WaitForSeconds(2);
		
		for (int i = 0; i < 60; i++) {
			// Lerp by deltaTime closes that fraction of the remaining gap each step; with a 0.02 s
			// step, 60 steps cover about 70% of the 12 units, roughly 8.4, so she never reaches
			// the target.
			_geisha.transform.position = Vector3.Lerp(_geisha.transform.position, geishaTarget, 1 * Time.deltaTime);
			// The cloud and its effect stay 1 unit below her.
			_flyingCloud.transform.position = _geisha.transform.position + Vector3.down;
			_FXFlyingCloud.transform.position = _geisha.transform.position + Vector3.down;

			yield return new WaitForFixedUpdate();	
		}
	}
	
	private IEnumerator LaunchPrincessInOrbit() {
		// Starts from wherever the float left her; 40 steps at 0.02 s close about 55% of this new
		// gap.
		Vector3 geishaTarget = _geisha.transform.position + Vector3.up * 12 + Vector3.right * 20;
		
		yield return new WaitForSeconds(1);
		
		for (int i = 0; i < 40; i++) {
			_geisha.transform.position = Vector3.Lerp(_geisha.transform.position, geishaTarget, 1 * Time.deltaTime);
			_flyingCloud.transform.position = _geisha.transform.position + Vector3.down;
			_FXFlyingCloud.transform.position = _geisha.transform.position + Vector3.down;

			yield return new WaitForFixedUpdate();	
		}
	}
}

/*
 * Modal slideshow overlay driven by the SlideshowContainer on the same object. While visible,
 * OnGUI has the container draw and handle swipes, and Update maps the shoulder buttons to slide
 * steps, plus the arrow keys when the container shows arrows. On the last slide, the Done button,
 * Escape or X plays the done sound and hides the overlay, which fades the main camera back in and
 * re-enables the player.
 */
using UnityEngine;

public class Slideshow : MonoBehaviour 
{
	bool _visible = false;
	public Texture _textureDone = null;
	
	//sound
	private GameObject _soundManager;
	public AudioClip _soundDoneButton = null;
	
	//private methods
	private void FindSoundManagerSingleton()
	{
		if(_soundManager == null)
			_soundManager = GameObject.Find("SoundManagerSingleton");
	}
	
	public void PlaySound()
	{
		FindSoundManagerSingleton();
		
		if(_soundManager != null && _soundDoneButton != null)
			_soundManager.SendMessage("SimplePlaySound", _soundDoneButton);
	}
	
	private void Show()
	{
		// The _visible guard keeps repeated calls from sending FadeOut and disabling the player a
		// second time.
		if(!_visible)
		{
			_visible = true;
			
			GameObject camera = GameObject.FindWithTag("MainCamera");
			camera.SendMessage("FadeOut");
			
			GameObject player = GameObject.FindWithTag("Player");
			player.SendMessage("Enable", false);
		}
	}
	
	private void Hide()
	{
		if(_visible)
		{
			_visible = false;
			
			GameObject camera = GameObject.FindWithTag("MainCamera");
			camera.SendMessage("FadeIn");
			
			GameObject player = GameObject.FindWithTag("Player");
			player.SendMessage("Enable", true);
		}
	}
		
	//public methods
	public bool IsVisible()
	{
		return _visible;
	}
	
	SlideshowContainer GetSlideshowContainer()
	{
		// Looked up on every call rather than cached; the container must be on this same
		// GameObject.
		return (SlideshowContainer)gameObject.GetComponent("SlideshowContainer");
	}
	
	
	//built-in methods
	void OnGUI() 
	{	
		if(!_visible)
			return;
		
		SlideshowContainer container = GetSlideshowContainer();
		container.Render();

		//if we are at the last frame show the back menu button
		if(container.IsAtLastFrame())
		{
			if(MenuPage.ScalableButton(320, 260, 128, 64, _textureDone))
			{
				PlaySound();
				Hide();
			}	
		}
	}
		
	void Update()
	{
		if(!_visible)
			return;
		
		//previous picture
		if (Input.GetKeyDown(PlayStationInput.LeftShoulderButton) || (Input.GetKeyDown(PlayStationInput.LeftArrow) && GetSlideshowContainer()._showArrows))
		{
			GetSlideshowContainer().GoToPreviousSlide();
		}
		
		//next picture
		if (Input.GetKeyDown(PlayStationInput.RightShoulderButton) || (Input.GetKeyDown(PlayStationInput.RightArrow) && GetSlideshowContainer()._showArrows))
		{
			GetSlideshowContainer().GoToNextSlide();
		}
		
		//done
		if(GetSlideshowContainer().IsAtLastFrame())
		{
			if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(PlayStationInput.XButton))
			{
				PlaySound();
				Hide();
			}
		}	
	}
}

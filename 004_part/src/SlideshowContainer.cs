/*
 * Horizontal swipe carousel of textures drawn with IMGUI. Each call to Render comes from the
 * owner's OnGUI. It draws the previous, current and next slides shifted by _offset, then the arrow
 * buttons, then reads touch or mouse input in HandleTouch and advances a state machine in
 * HandleState. _index picks the centered slide. Whenever the drag passes half a slide, the index
 * moves and the offset shifts back by one slide, so the picture stays put.
 */
using UnityEngine;

public class SlideshowContainer : MonoBehaviour 
{
	public int _topOffset = 10;
	public int _slideWidth = 400;
	public int _slideHeight = 200;
	public int _padding = 40;
	public bool _showArrows = true;
	
	public Texture[] _textures; 
	public Texture _texturePrevious;
	public Texture _textureNext;
	public Texture _textureBackground;
	
	int _index = 0;
	int _lastIndex = 0;
	
	float _timeStartScrolling = 0.0f;
	
	public Vector2 _minBounds = new Vector2(0.0f, 0.0f);
	public Vector2 _maxBounds = new Vector2(480.0f, 320.0f);
	
	public int _leftOffset = 0;

	Vector2 _lowBounds;
	Vector2 _highBounds;

	bool  _pressed = false;
	/// <summary>
	/// stand is at rest; swiping follows the finger; inertia coasts after release; sliding eases
	/// back to center; scrolling is a timed move toward _targetOffset.
	/// </summary>
	enum State { stand, swiping, inertia, sliding, scrolling };
	State _state = State.stand;
	
	float _offset = 0.0f;
	float _targetOffset = 0.0f;

	float _movement = 0.0f;
	float _lastMovement = 0.0f;
	float _inertiaMovement = 0.0f;
	
	//sound
	private GameObject _soundManager;
	public AudioClip[] _sounds;

	/// <summary>
	/// Distance between neighboring slide positions; with the defaults, 400 + 40 + 40 = 480.
	/// </summary>
	public int SlideOffset
	{
		get {return _slideWidth + _padding + _padding;}
	}

	protected Rect ScaledRect(float x0, float y0, float w, float h, bool keepRatioWidthheight = true)
	{
		return MenuPage.ScaledRect(x0, y0, w, h, keepRatioWidthheight);
	}
	private void FindSoundManagerSingleton()
	{
		if(_soundManager == null)
			_soundManager = GameObject.Find("SoundManagerSingleton");
	}
	
	public void PlaySound(int sound)
	{
		FindSoundManagerSingleton();
		
		// Sound 0 marks a scroll start and sound 1 a settled slide; a missing entry is skipped.
		if(_soundManager != null && _sounds.Length > sound)
			_soundManager.SendMessage("SimplePlaySound", _sounds[sound]);
	}


	void Start()
	{		
		_lastIndex = _textures.Length - 1;
		
		_lowBounds = MenuPage.ScreenPosition(_minBounds);
		_highBounds = MenuPage.ScreenPosition(_maxBounds);
	}

	string GetStateAsString()
	{
		//swiping, inertia, sliding, scrolling 
		if( _state == State.stand)
			return "stand";
		else	if( _state == State.swiping)
			return "swiping";
		else	if( _state == State.inertia)
			return "inertia";
		else	if( _state == State.sliding)
			return "sliding";
		else	if( _state == State.scrolling)
			return "scrolling";

		return "do'h";
	} 
	

	//public methods
	public void Render() 
	{	
		// The three slides sit SlideOffset apart: the current one at leftOffset + padding, the
		// previous one SlideOffset to its left, and the next one SlideOffset to its right.
		if (_index > 0) 
			GUI.DrawTexture(ScaledRect(_leftOffset - _padding -  _slideWidth + _offset, _topOffset, _slideWidth, _slideHeight, false), _textures[_index-1]);
		if (_index <= _lastIndex) 
			GUI.DrawTexture(ScaledRect(_leftOffset + _padding + _offset, _topOffset, _slideWidth, _slideHeight, false), _textures[_index]);
		if (_index < _lastIndex) 
			GUI.DrawTexture(ScaledRect(_leftOffset + _slideWidth + 3 * _padding + _offset , _topOffset, _slideWidth, _slideHeight, false), _textures[_index+1]);
		
		if(_textureBackground != null)
			GUI.DrawTexture(ScaledRect(0, 0, 480, 320, false), _textureBackground);
		
		Rect previousRect = ScaledRect(0, 30, 40, 200);
		Rect nextRect = ScaledRect(480-40, 30, 40, 200);

		//arrows
		if(_showArrows)
		{
			//we are currently not at the first slide, draw previous arrow
			if(_index > 0)
			{
				//if they touched the previous arrow, reveal it
				if(GUI.Button(previousRect, _texturePrevious))
				{
					// The return skips HandleTouch and HandleState for this call, so the click is
					// not also read as a swipe.
					PlaySound(0);
					_state = State.scrolling;
					_timeStartScrolling = Time.time;
					_targetOffset = SlideOffset;	
					return;
				}
			}
			
			//we are currently not at the last slide, draw the next arrow
			if(_index < _lastIndex)
			{	
				//if they touched the next arrow, reveal it
				if(GUI.Button(nextRect, _textureNext))
				{
					//play sound
					PlaySound(0);
					_state = State.scrolling;
					_timeStartScrolling = Time.time;
					_targetOffset = -SlideOffset;
					return;
				}
			}
		}

		//swiping
		HandleTouch();
		
		//update the state
		HandleState();
	}

	/// <summary>
	/// Keeps _offset within half a slide of the current index. Example with SlideOffset 480: an
	/// offset of -250 becomes index + 1 and offset 230, the same picture position.
	/// </summary>
	void WrapIndexAndOffset()
	{
		//we moved to the right into the next image
		if(_offset < -(SlideOffset/2f) && _index < _lastIndex)
		{
			_index++;
			_offset += SlideOffset;
		}
		
		//we moved to the left into the previous image
		if(_offset > (SlideOffset/2f) && _index > 0)
		{
			_index--;
			_offset -= SlideOffset;
		}
	}
	
	/// <summary>
	/// Runs once per Render call, so the 1 pixel thresholds, the inertia step and the 15 percent
	/// easing apply per call rather than per second.
	/// </summary>
	void HandleState()
	{
		if(_state == State.scrolling)
		{
			// Elapsed time is the interpolation parameter. After 0.5 s, the offset snaps to the
			// target and the state returns to stand.
			_offset = Mathfx.Hermite(_offset, _targetOffset, Time.time - _timeStartScrolling);
			
			if(Time.time - _timeStartScrolling >= 0.5f)
			{
				PlaySound(1);
				_state = State.stand;
				_offset = _targetOffset;
			}
			
			//we moved to the right into the next image
			if(_offset < -(SlideOffset/2f) && _index < _lastIndex)
			{
				_index++;
				_offset += SlideOffset;
				// The target shifts along with the offset, so it stays at the same screen spot.
				// Example: target -480, offset reaches -241, then index + 1, offset 239, target 0.
				_targetOffset += SlideOffset;
			}
			
			//we moved to the left into the previous image
			if(_offset > (SlideOffset/2f) && _index > 0)
			{
				_index--;
				_offset -= SlideOffset;
				_targetOffset -= SlideOffset;
			}
		}
		
		else
		if(_state == State.swiping)
		{	
			if(_pressed)
			{
				_offset += _movement;

			}
			else
			{
				
				// On release, a last movement over 1 pixel becomes the coasting velocity; a slower
				// release eases back to center instead.
				if(Mathf.Abs(_lastMovement) > 1.0f)
				{
					_state = State.inertia;
					_inertiaMovement = _lastMovement;
				}
				else
				{
					_state = State.sliding;
				}
			}			
			
			WrapIndexAndOffset();
		}
		
		else
		if(_state == State.inertia)
		{
			if(_pressed)
			{
				_state = State.swiping;
			}
			else
			{
				// Coasting stops once the offset is within 10 pixels plus one inertia step of
				// center, and sliding finishes the approach.
				if(Mathf.Abs(_offset) < 10.0f + Mathf.Abs(_inertiaMovement))
				{
					_state = State.sliding;
				}
				else
				{
					_offset += _inertiaMovement;
				}
			}			

			WrapIndexAndOffset();
		}
		else
		if(_state == State.stand)
		{
			if(_pressed && Mathf.Abs(_movement) > 1.0f)
			{
				_state = State.swiping;
			}

			WrapIndexAndOffset();
		}
		else
		{
			if(_state == State.sliding)
			{
				if(_pressed)
				{
					_state = State.swiping;
				}
				
				// Moves 15 percent of the remaining distance per call, for example 100, 85, 72.25,
				// until under 1 pixel, where it snaps to 0.
				_offset = Mathf.Lerp(_offset, 0.0f, 0.15f);

				if(Mathf.Abs(_offset) < 1.0f)
				{
					_offset = 0.0f;
					PlaySound(1);
					_state = State.stand;
				}

				WrapIndexAndOffset();
			}

		}
		
		//clamp the beginning and end
		if(_index == 0 && _offset > 0.0f)
		{
			_offset = 0.0f;
		}
		
		if(_index == _lastIndex && _offset < 0.0f)
		{
			_offset = 0.0f;
		}
	}
	
	//handle input and set states as appropriate
	bool _mouseWasActive = false;
	Vector3 _mouseOldPosition;
	Vector2 _touchOldPosition;

	void HandleTouch()
	{	
		// Pressed state and movement are recomputed every call; _lastMovement keeps the last
		// nonzero movement, so the release call can still read the swipe speed.
		_pressed = false;

		if(_movement != 0.0f)
		{
			_lastMovement = _movement;
		}

		_movement = 0.0f;
		
		
		bool moving = false;

		if (Input.touchCount > 0)
		{
			_pressed = true;
			// Only the last touch in the list is tracked, and movement is its x change since the
			// previous call; leaving the bounds clears _pressed but still measures movement.
			Touch touch = Input.GetTouch(Input.touchCount-1);
			moving = touch.phase == TouchPhase.Moved;

			Vector2 position = touch.position;
			if(position.x < _lowBounds.x || position.y < _lowBounds.y || position.x > _highBounds.x || position.y > _highBounds.y)
				_pressed = false;
			
			if(moving)
			{
				_movement = touch.position.x - _touchOldPosition.x;
			}
			_touchOldPosition = touch.position;
		}
		else
		{
			bool mousePressed = Input.GetMouseButton(0);

			// _mouseWasActive lets the call after the button is released run once more, so
			// _pressed turns false; movement counts only when the button is held on both calls.
			if(mousePressed || _mouseWasActive)
			{
				_pressed = mousePressed;
				Vector3 position = Input.mousePosition;

				moving = mousePressed && _mouseWasActive;
				
				
				if(position.x<_lowBounds.x || position.y<_lowBounds.y || position.x>_highBounds.x || position.y>_highBounds.y)
					_pressed = false;
				
				if(moving)
				{
					_movement = position.x - _mouseOldPosition.x;
				}
				
				_mouseWasActive = mousePressed;
				_mouseOldPosition = position;
			}
		}
	}
	
	
	public void SetIndex(int i)
	{
		_index = i;
	}
	
	public void SetLastIndex(int i)
	{
		_lastIndex = i;
	}
	
	public int GetIndex()
	{
		return _index;
	}
	
	public bool IsAtLastFrame()
	{
		return (_index == _lastIndex);
	}
	
	public void GoToPreviousSlide()
	{
		if(_index > 0)
		{
			PlaySound(0);
			
			//already scrolling, just add one slide
			if(_state == State.scrolling)
			{
				// Pressing again mid-scroll adds another slide and restarts the 0.5 s timing; for
				// example, a target of 480 becomes 960.
				_timeStartScrolling = Time.time;
				_targetOffset += SlideOffset;		
			}
			//start scrolling
			else
			{
				_state = State.scrolling;
				_timeStartScrolling = Time.time;
				_targetOffset = SlideOffset;
			}
		}
	}
	
	public void GoToNextSlide()
	{
		if(_index < _lastIndex)
		{
			//play sound
			PlaySound(0);
			
			//already scrolling, just tell it to move another slide
			if(_state == State.scrolling)
			{
				_timeStartScrolling = Time.time;
				_targetOffset -= SlideOffset;
			}
			//start scrolling
			else
			{
				_state = State.scrolling;
				_timeStartScrolling = Time.time;
				_targetOffset = -SlideOffset;
			}
		}
	}
	
	//this method will check that there is a slide for "index"
	//if there is not a slide for "index", is will change "index" to the closest slide
	public void CheckBounds()
	{
		if(_index > _lastIndex)
		{
			_index = _lastIndex;
		}
		
		if(_index < 0)
		{
			_index = 0;
		}
	}
}

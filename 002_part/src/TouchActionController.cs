/*
 * Turns touch, mouse and key or joystick input into Goto, Going, Throw and Attack messages for the
 * Player-tagged object. Update reduces input to one pointer with begin, move and end flags and
 * projects it onto the world plane. It then chooses between a button press, a throw gesture
 * started near the player, an attack on a layer-9 object or plain movement, and calls ButtonUpdate
 * for key input. Holding three touches or space opens the pause menu, and losing focus or pausing
 * presses the pause button.
 */
using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable]
public class AttackTarget {
	public GameObject obj;
	public Vector3 point;
}

[System.Serializable]
public class TouchActionController : MonoBehaviour {
	
	public Texture SelectedObjectGizmo;
	
	GameObject TargetObject;
	float lastChangeTime;
	Vector3 LastWorldTouch = Vector3.zero;
	Vector3 LastWorldTouch2 = Vector3.zero;
	/// <summary>
	/// Layer masks: layer 8 alone for buttons, layer 9 alone for attackable objects.
	/// </summary>
	int LayerFlagButton = 1<<8;
	int LayerFlagPlayerMode = ~(1<<8);
	int LayerFlagAttackMode = (1<<9);
	
	int FingerId = 0;
	
	CameraController cameraController;
	
	bool isThrowing = false;
	float ThrowingTime = 0;
	
	bool isJumping = false;
	float JumpingTime = 0;
	
	Vector3 initTouchPosition = Vector3.zero;
	Vector3 initCameraPosition = Vector3.zero;
	float initOrthographicSize;
	
	bool movingCameraTouchDown = false;
	float CameraMovingTime;
	
	float DoubleTouchTime = 0;

	float PausingTime;
	
	bool MouseWasActive = false;
	Vector3 MouseOldPosition = Vector3.zero;
	
	GameObject pauseMenu;
	
	/// <summary>
	/// Starts false, so no input is handled until Enable(true) is called.
	/// </summary>
	bool isEnabled;

	public virtual void Enable (bool enable)
	{
		isEnabled = enable;
	}

	// Use this for initialization
	public virtual void Start () {
		// Update and ButtonUpdate use TargetObject without null checks, so a Player-tagged object
		// must exist when Start runs.
		TargetObject = GameObject.FindWithTag("Player");
		cameraController = Camera.main.GetComponent(typeof(CameraController)) as CameraController;
		
		pauseMenu = GameObject.Find("PauseMenu");
	}
	
	// Update is called once per frame
	public virtual void Update () {
		int touchCount = 0;
		bool touchBegan = false;
		bool touchMoved = false;
		bool touchStationary = false;
		bool touchOver = false;
		Ray ray = new Ray();
		
		if(Input.touchCount > 0 && isEnabled) {
			touchCount = Input.touchCount;
			// Only the last touch in the list drives input, while touchCount still counts all
			// fingers.
			Touch touch = Input.GetTouch(touchCount-1);
			touchBegan = touch.phase == TouchPhase.Began;
			touchMoved = touch.phase == TouchPhase.Moved;
			touchStationary = touch.phase == TouchPhase.Stationary;
			touchOver = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
			ray = Camera.main.ScreenPointToRay(touch.position);
		}
		else if(isEnabled) {
			var MouseActive = Input.GetMouseButton(0);
			if(MouseActive || MouseWasActive) {
				Vector3 MousePosition = Input.mousePosition;
				
				touchCount = 1;
				// The mouse emulates a touch: the press frame is a begin, held frames are moves,
				// and the release frame, detected through MouseWasActive, is the end.
				touchBegan = MouseActive && !MouseWasActive ;
				touchMoved = MouseActive && MouseWasActive;
				touchStationary = (MousePosition-MouseOldPosition).magnitude == 0 && MouseActive;
				touchOver = !MouseActive;
				ray = Camera.main.ScreenPointToRay(MousePosition);
				
				MouseWasActive = MouseActive;
				MouseOldPosition = MousePosition;
			}
			
			// Space counts as three touches, which triggers the pause gesture below.
			if(Input.GetKey("space")) touchCount = 3;
			
			if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Return)) {
				GameObject button = null;
				button = GameObject.Find("ButtonPause");
				if(button!=null) button.SendMessage("OnButtonPressed", button.transform.position, SendMessageOptions.DontRequireReceiver); 
			}
		}
		
		if(touchCount>0) {
			// Projects the pointer onto the z=0 plane when the ray runs along +z, as with an
			// orthographic camera facing forward: origin (3,2,-10) gives (3,2,0).
			Vector3 WorldTouch = ray.origin-ray.direction*ray.origin.z;
			// World-space motion over this frame and the frame before, compared to spot direction
			// reversals.
			Vector3 CurDrag = WorldTouch-LastWorldTouch;
			Vector3 LastDrag = LastWorldTouch-LastWorldTouch2;
			
			RaycastHit hit = new RaycastHit();
			bool hitButton = false;
			bool hitFloor = false;
			bool hitAttack = false;
			RaycastHit hitAttack_hit = new RaycastHit();
			// Buttons are tested only at the start of a single touch, and a button hit pre-empts
			// every other action that frame.
			if(touchBegan && touchCount==1) hitButton = Physics.Raycast(ray, out hit, 5000, LayerFlagButton);

			// The linecast finds the first layer-9 collider between player and pointer, so an
			// enemy on the path is attacked even when the pointer lies beyond it.
			if(touchBegan && touchCount<=2) hitAttack = Physics.Linecast(TargetObject.transform.position, WorldTouch, out hitAttack_hit, LayerFlagAttackMode);
			
			if(hitButton) hit.transform.gameObject.SendMessage("OnButtonPressed", WorldTouch, SendMessageOptions.DontRequireReceiver);
			else if(touchBegan && touchCount<=2) {
				bool hitEnemy = hitAttack && hitAttack_hit.transform.gameObject.layer==9;
				
				// A touch that starts within 2 units of the player begins a throw gesture instead
				// of a move.
				if((WorldTouch-TargetObject.transform.position).magnitude<2) {
					isThrowing = true;
					ThrowingTime = Time.time;
				}
				else if(hitEnemy) {
					AttackTarget attack = new AttackTarget();
					attack.obj = hitAttack_hit.transform.gameObject;
					attack.point = hitAttack_hit.point;
					TargetObject.SendMessage("Attack", attack);
				}
				else TargetObject.SendMessage("Goto", WorldTouch);
			}
			else if(isThrowing) {
				// A reversal means the last two drags point more than 90 degrees apart and each
				// exceeds 0.1 units.
				var shortLeap = Mathf.Abs(Vector3.Angle(CurDrag, LastDrag))>90 && CurDrag.magnitude>0.1f && LastDrag.magnitude>0.1f;
				
				if(touchCount==1) if(touchMoved || touchStationary) if(!shortLeap) TargetObject.SendMessage("Going", WorldTouch);
				
				// The throw fires only if release or reversal comes within 0.5 seconds of the
				// gesture start; a reversal restarts that clock, so a back-and-forth flick can
				// throw again.
				if(touchOver || shortLeap){
					if(Time.time - ThrowingTime<=0.5f) {
						TargetObject.SendMessage("Throw", WorldTouch);
						hitAttack = Physics.Linecast(TargetObject.transform.position, WorldTouch, out hitAttack_hit, LayerFlagAttackMode);
						bool hitEnemy = hitAttack && hitAttack_hit.transform.gameObject.layer==9;
						if(hitEnemy) {
							AttackTarget attack = new AttackTarget();
							attack.obj = hitAttack_hit.transform.gameObject;
							attack.point = hitAttack_hit.point;
							TargetObject.SendMessage("Attack", attack);
						}
						else TargetObject.SendMessage("Goto", WorldTouch);
					}
					if(touchOver) isThrowing = false;
					if(shortLeap) ThrowingTime = Time.time;
				}
			}
			else if(touchCount==1) TargetObject.SendMessage("Going", WorldTouch);
			
			// Pausing needs three or more inputs held for over half a second; dropping below three
			// resets the counter.
			if(touchCount>2) {
				PausingTime += Time.deltaTime;
				if(PausingTime>.5f) {
					pauseMenu.SetActive(true);
					pauseMenu.SendMessage("ShowPauseMenu");
				}
			}
			else PausingTime = 0;

			LastWorldTouch2 = LastWorldTouch;
			LastWorldTouch = WorldTouch;
		}
		else isThrowing = false;
		
		ButtonUpdate();
	}
	    
	public virtual void ButtonUpdate ()
	{
		if(isEnabled) {
			// Keys and joystick steer the player relative to its screen position, offsetting the
			// target by half the screen width.
			Vector3 ScreenPosition = Camera.main.WorldToScreenPoint(TargetObject.transform.position);
			
			float x = ScreenPosition.x;
			float y = ScreenPosition.y;
			
			Vector3 ScreenTarget = new Vector3();
			Ray r = new Ray();
			Vector3 DestWorldTouch = new Vector3();
			string sendMessage = string.Empty;
			
			bool PointingRight;
			AnimatedSprite anim = TargetObject.GetComponent(typeof(AnimatedSprite)) as AnimatedSprite;
			// Facing comes from the sprite's flip state, or from the sign of the x scale when no
			// AnimatedSprite is attached.
			if(anim==null) PointingRight = TargetObject.transform.localScale.x>0;
			else PointingRight = anim.GetFlipX() == false;
				
			// The attack button aims with the held arrows and, with no arrow held, toward the
			// player's facing side; Attack is sent only on a layer-9 hit.
			if(Input.GetKeyDown(KeyCode.JoystickButton1)) {
				
				if(Input.GetKey(KeyCode.UpArrow) && !Input.GetKey(KeyCode.DownArrow)) y = ScreenPosition.y + Screen.width/2f;
				else if(!Input.GetKey(KeyCode.UpArrow) && Input.GetKey(KeyCode.DownArrow)) y = ScreenPosition.y - Screen.width/2f;
				
				if(Input.GetKey(KeyCode.LeftArrow) && !Input.GetKey(KeyCode.RightArrow)) x = ScreenPosition.x - Screen.width/2f;
				else if(!Input.GetKey(KeyCode.LeftArrow) && Input.GetKey(KeyCode.RightArrow)) x = ScreenPosition.x + Screen.width/2f;
				else if(y == ScreenPosition.y) {
					if(PointingRight) x = ScreenPosition.x + Screen.width/2f;
					else x = ScreenPosition.x - Screen.width/2f;
				}
				
				ScreenTarget.Set(x,y,0);
				r = Camera.main.ScreenPointToRay(ScreenTarget);
				DestWorldTouch = r.origin-r.direction*r.origin.z;	
				
				RaycastHit hitAttack_hit = new RaycastHit();
				
				bool hitAttack = Physics.Linecast(TargetObject.transform.position, DestWorldTouch, out hitAttack_hit, LayerFlagAttackMode);
				bool hitEnemy = hitAttack && hitAttack_hit.transform.gameObject.layer==9;
				
				Debug.Log("Check target location: "+ScreenTarget);
				if(hitEnemy) {
					AttackTarget attack = new AttackTarget();
					attack.obj = hitAttack_hit.transform.gameObject;
					attack.point = hitAttack_hit.point;
					TargetObject.SendMessage("Attack", attack);
				}
			}
			else {
				if(Input.GetKeyDown(KeyCode.JoystickButton0)) {
					if(Input.GetKey(KeyCode.LeftArrow) && !Input.GetKey(KeyCode.RightArrow)) x = ScreenPosition.x - Screen.width/2f;
					else if(Input.GetKey(KeyCode.RightArrow) && !Input.GetKey(KeyCode.LeftArrow)) x = ScreenPosition.x + Screen.width/2f;
					
					// A button 0 press targets half a screen height above the player, shifted
					// sideways by any held arrow.
					y = ScreenPosition.y + Screen.height/2f;
					
					sendMessage = "Goto";
				}
				else if(Input.GetKeyDown(KeyCode.DownArrow)) {
					// A down press targets the bottom edge of the screen.
					y = 0;
					sendMessage = "Goto";
				}									   
				else {
					if(Input.GetKey(KeyCode.LeftArrow) && !Input.GetKey(KeyCode.RightArrow)) x = ScreenPosition.x - Screen.width/2f;
					else if(!Input.GetKey(KeyCode.LeftArrow) && Input.GetKey(KeyCode.RightArrow)) x = ScreenPosition.x + Screen.width/2f;
					
					// && binds tighter than ||, so holding button 0 alone raises the target, while
					// Up counts only when Down is not held.
					if(Input.GetKey(KeyCode.JoystickButton0) || Input.GetKey(KeyCode.UpArrow) && !Input.GetKey(KeyCode.DownArrow)) y = ScreenPosition.y + Screen.width/2f;
					else if(!Input.GetKey(KeyCode.UpArrow) && Input.GetKey(KeyCode.DownArrow)) y = ScreenPosition.y - Screen.width/2f;
					
					sendMessage = "Going";
				}
				
				// No message is sent when no key moved the target off the player.
				if(x!=ScreenPosition.x || y!=ScreenPosition.y) {
					ScreenTarget.Set(x,y,0);
					r = Camera.main.ScreenPointToRay(ScreenTarget);
					DestWorldTouch = r.origin-r.direction*r.origin.z;
					TargetObject.SendMessage(sendMessage, DestWorldTouch);
				}
			}
		}
	}
	
	/// <summary>
	/// Losing focus, like pausing below, simulates a press of the pause button while input is
	/// enabled.
	/// </summary>
	public virtual void OnApplicationFocus (bool focusStatus)
	{
		if (!focusStatus && isEnabled) {
			GameObject button = null;
			button = GameObject.Find("ButtonPause");
			if(button!=null) button.SendMessage("OnButtonPressed", button.transform.position, SendMessageOptions.DontRequireReceiver); 
		}
	}
	
	public virtual void OnApplicationPause (bool pauseStatus)
	{
		if (pauseStatus && isEnabled) {
			GameObject button = null;
			button = GameObject.Find("ButtonPause");
			if(button!=null) button.SendMessage("OnButtonPressed", button.transform.position, SendMessageOptions.DontRequireReceiver); 
		}
	}

}

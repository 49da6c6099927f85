/*
 * Base class for one menu screen, giving its buttons, keyboard selection and 480x320-to-screen
 * layout helpers. Subclasses fill the list in LoadButtons, called from the base constructor,
 * giving each button a center and height as screen fractions, an aspect and an action. Update
 * pulses the selected button's scale, moves the selection with the arrow keys and runs the
 * selected or cancel button's action on the matching key. RenderButton draws a button through
 * AnchoredRect. Because usingKeyInput is static, once arrows are pressed, every later page starts
 * with button 0 selected.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuPage
{
	/// <summary>
	/// Owning Menu; the style helpers and subclasses reach fonts, sounds and textures through
	/// GetMenu.
	/// </summary>
	private Menu _menu;
	protected List<ButtonData> buttons;
	/// <summary>
	/// Index into buttons; -1 means nothing is selected, so no button is enlarged and the X key
	/// does nothing.
	/// </summary>
	protected int selected = -1;
	/// <summary>
	/// Index of the button whose action runs on Escape or circle; -1 turns that off.
	/// </summary>
	protected int cancel = -1;
	protected float selectButtonScaling = 1f;
	protected static bool usingKeyInput = false;

	private static float _ratioGameFeed;
	private static bool initRatioSize = false;
	
	public MenuPage(Menu menu)
	{
		_menu = menu;
		buttons = new List<ButtonData>();
		// LoadButtons runs before a subclass constructor body, so an override cannot rely on
		// fields that body sets.
		LoadButtons();
		
		if (usingKeyInput)
		{
			selected = 0;
		}
	}

	private static float widthRatio = 1.0f;
	private static float heightRatio = 1.0f;

	public static Vector2 ScreenPosition(Vector2 vec)
	{
		// Maps a point from the 480x320 layout to pixels, e.g. (240, 160) on 1920x1080 becomes
		// (960, 540).
		return new Vector2(vec.x * Screen.width / 480, vec.y * Screen.height / 320);
	}

	public static bool ScalableButton(float x0, float y0, float w, float h, Texture tex, bool keepRatioWidthHeight = true)
	{
		Rect posit = ScaledRect(x0, y0, w, h, keepRatioWidthHeight);
		GUI.DrawTexture(posit, tex, ScaleMode.StretchToFill, true);
		return GUI.Button(posit, string.Empty);
	}

	public static Rect ScaledRect(float x0, float y0, float w, float h, bool keepRatioWidthHeight = true)
	{
		// The ratios are computed on the first call and reused by every later call.
		if(!initRatioSize){
			initRatioSize = true;
			widthRatio = Screen.width / 480.0f;
			heightRatio = Screen.height / 320.0f;
		}
	
		// Width is scaled by heightRatio here so the box keeps its layout proportions; on 960x480
		// (ratios 2 and 1.5) a 100x100 box becomes 150x150 instead of 200x150.
		if(keepRatioWidthHeight){
			return new Rect(x0 * widthRatio, y0 * heightRatio, w * heightRatio, h * heightRatio);
		}else{
			return new Rect(x0 * widthRatio, y0 * heightRatio, w * widthRatio, h * heightRatio);
		}
	}
	
	public bool RenderButton(int index, Texture btnTex)
	{
		ButtonData data = buttons[index];

		float scaling = 1f;
		
		if(index == selected)
		{
			scaling = selectButtonScaling;
		}
		
		// Only the height is scaled; the width follows from the aspect, so the pulse keeps the
		// button's shape.
		return AnchoredButton(data.CenterX, data.CenterY, data.Aspect, data.Height * scaling, btnTex);
	}
	
	public static bool AnchoredButton(float xCenter, float yCenter, float aspect, float h, Texture tex, bool keepRatioWidthHeight = false)
	{
		Rect posit = AnchoredRect(xCenter, yCenter, aspect, h, keepRatioWidthHeight);
		GUI.DrawTexture(posit, tex, ScaleMode.StretchToFill, true);
		return GUI.Button(posit, string.Empty);
	}

	/// <summary>
	/// Center and height are screen fractions; width is height times aspect in pixels, e.g. center
	/// (0.5, 0.5), h 0.2, aspect 2 on 1000x500 gives a 200x100 rect at (400, 200).
	/// </summary>
	public static Rect AnchoredRect(float xCenter, float yCenter, float aspect, float h, bool keepRatioWidthHeight = false)
	{
		float btnHeight = h * Screen.height;
		float btnWidth = btnHeight * aspect;
		int xPos = (int)((xCenter * Screen.width) - (btnWidth / 2));
		int yPos = (int)((yCenter * Screen.height) - (btnHeight / 2));
		
		return new Rect(xPos, yPos, btnWidth, btnHeight);
	}

	public static bool CenteredButton(float xCenter, float yCenter, float w, float h, Texture tex, bool keepRatioWidthHeight = true)
	{
		// Converts a center in 480x320 units to the top-left corner ScalableButton expects.
		return ScalableButton(xCenter - w/2, yCenter - h/2, w, h, tex, keepRatioWidthHeight);
	}

	public static void CreateGameFeed(bool instantanuous){
		
	}

	public static void RefreshGameFeed(){
		
	}
	
	public static void DestroyGameFeed(bool instantanuous){
		
	}
	
	public static void ToggleGameFeed(){
		
	}
	
	public static void SyncGameFeed(){
		
	}

	public Menu GetMenu()
	{
		return _menu;
	}
	
	public virtual void LoadButtons()
	{

	}
	
	public void AddButton(float x, float y, float h, float aspect, ButtonAction act)
	{
		// Declared without new and filled field by field, so every field must be set before the
		// value is added.
		ButtonData button;
		button.CenterX = x;
		button.CenterY = y;
		button.Height = h;
		button.Aspect = aspect;
		button.Action = act;
		button.Enabled = true;

		// Buttons are indexed in the order they are added; selected and cancel refer to these
		// indexes.
		buttons.Add(button);
	}
	
	public virtual void Update()
	{
		// Oscillates between 0.9375 and 1.0625, about 0.63 seconds per cycle.
		selectButtonScaling = 1f + Mathf.Sin(Time.realtimeSinceStartup * 10f) * .0625f;
		
		if (Input.GetKeyDown(KeyCode.LeftArrow))
		{
			SelectButtonInDirection(-1, 0);
		}
		
		if (Input.GetKeyDown(KeyCode.RightArrow))
		{
			SelectButtonInDirection(1, 0);
		}
		
		if (Input.GetKeyDown(KeyCode.UpArrow))
		{
			SelectButtonInDirection(0, -1);
		}
		
		if (Input.GetKeyDown(KeyCode.DownArrow))
		{
			SelectButtonInDirection(0, 1);
		}
		
		// Range checks keep a stale or unset index from throwing.
		if (selected >= 0 && selected < buttons.Count)
		{
			if (Input.GetKeyDown(PlayStationInput.XButton))
			{
				buttons[selected].Action();	
			}
		}
		
		if (cancel >= 0 && cancel < buttons.Count)
		{
			if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(PlayStationInput.CircleButton))
			{
				buttons[cancel].Action();
			}
		}
	}
	
	public virtual void OnGUI()
	{
	}
	
	public virtual void OnFocus()
	{
	}
	
	public virtual string Label()
	{
		return "unknown menu page";
	}
	
	public GUIStyle BigCenteredLabelText(Color color)
	{
		// Each call copies the skin's label style, so it must run from OnGUI code where GUI.skin
		// is available.
		GUIStyle letterStyle = new GUIStyle(GUI.skin.label);
		letterStyle.alignment = TextAnchor.MiddleCenter;
		letterStyle.font = GetMenu().GetBigFont();
		letterStyle.normal.textColor = color;
		return letterStyle;
	}
	
	public GUIStyle BigLeftLabelText(Color color)
	{
		GUIStyle letterStyle = new GUIStyle(GUI.skin.label);
		letterStyle.alignment = TextAnchor.MiddleLeft;
		letterStyle.font = GetMenu().GetBigFont();
		letterStyle.normal.textColor = color;
		return letterStyle;
	}
	
	public GUIStyle MediumCenteredLabelText(Color color)
	{
		GUIStyle letterStyle = new GUIStyle(GUI.skin.label);
		letterStyle.alignment = TextAnchor.MiddleCenter;
		letterStyle.font = GetMenu().GetMediumFont();
		letterStyle.normal.textColor = color;
		return letterStyle;
	}
	
	public GUIStyle MediumLeftLabelText(Color color)
	{
		GUIStyle letterStyle = new GUIStyle(GUI.skin.label);
		letterStyle.alignment = TextAnchor.MiddleLeft;
		letterStyle.font = GetMenu().GetMediumFont();
		letterStyle.normal.textColor = color;
		return letterStyle;
	}
	
	/// <summary>
	/// Moves selection to the nearest enabled button in the given direction; stays put if none
	/// qualifies. The first press, or one on a page without the selected button, only selects
	/// button 0.
	/// </summary>
	public void SelectButtonInDirection(int horz, int vert)
	{
		usingKeyInput = true;
		// Also recovers an index left over from a page with more buttons.
		if (selected == -1 || selected >= buttons.Count)
		{
			selected = 0;
			return;
		}
		
		int newSelected = selected;
		float oldX = buttons[selected].CenterX;
		float oldY = buttons[selected].CenterY;
		
		float bestDistance = Mathf.Infinity;
		
		for (int i = 0; i < buttons.Count; i++)
		{
			if (i != selected)
			{
				if (buttons[i].Enabled)
				{
					float x = buttons[i].CenterX;
					float y = buttons[i].CenterY;
					
					float deltaX = x - oldX;
					float deltaY = y - oldY;
					
					// Drops buttons behind the current one along the pressed axis; one level with
					// it passes.
					if (deltaX * horz < 0 || deltaY * vert < 0)
					{
						continue;
					}
					
					// On vertical moves, skips buttons more than twice as far sideways as
					// vertically, about a 63 degree cone.
					if (horz == 0 && Mathf.Abs(deltaX) / Mathf.Abs(deltaY) > 2)
					{
						continue;
					}
					
					if (vert == 0 && Mathf.Abs(deltaY) / Mathf.Abs(deltaX) > 2)
					{
						continue;
					}
					
					// Shrinking the offset along the pressed axis weights sideways offset 25 times
					// more in squared distance: pressing right, a button at (100, 0) scores 400
					// and beats one at (50, 20) scoring 500.
					if (horz != 0)
					{
						deltaX = deltaX / 5;
					}
					
					if (vert != 0)
					{
						deltaY = deltaY / 5;
					}
					
					float newDistance = deltaX * deltaX + deltaY * deltaY;
					
					if (newDistance < bestDistance)
					{
						bestDistance = newDistance;
						newSelected = i;
					}
				}
			}	
		}
		
		// Stays on the current button when no candidate qualified.
		selected = newSelected;
	}
}

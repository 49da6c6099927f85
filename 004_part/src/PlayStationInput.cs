using UnityEngine;

/// <summary>
/// The keys of the Xperia Play's slide-out pad, as the menus read them with Input.GetKeyDown. The
/// face and shoulder buttons come as joystick buttons, the d-pad as the arrow keys.
/// </summary>
public static class PlayStationInput
{
	public static readonly KeyCode XButton = KeyCode.JoystickButton0;
	public static readonly KeyCode CircleButton = KeyCode.JoystickButton1;
	public static readonly KeyCode LeftShoulderButton = KeyCode.JoystickButton4;
	public static readonly KeyCode RightShoulderButton = KeyCode.JoystickButton5;
	public static readonly KeyCode StartButton = KeyCode.JoystickButton7;
	public static readonly KeyCode LeftArrow = KeyCode.LeftArrow;
	public static readonly KeyCode RightArrow = KeyCode.RightArrow;

	/// <summary>
	/// True while the pad is slid out. There is no such device here, so it stays false unless the host
	/// sets it.
	/// </summary>
	public static bool PSPhoneSlided = false;
}

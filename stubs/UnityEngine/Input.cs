// Stand-in for the Unity engine (Input, KeyCode, Touch, TouchPhase, Screen): the host sets touches, the
// mouse and keys for the next frame; key downs last one frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Return = 13,
		Escape = 27,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		JoystickButton0 = 330,
		JoystickButton1 = 331,
		JoystickButton4 = 334,
		JoystickButton5 = 335,
		JoystickButton7 = 337
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		Vector2 _position;
		TouchPhase _phase;

		internal Touch(Vector2 position, TouchPhase phase)
		{
			_position = position;
			_phase = phase;
		}

		public Vector2 position { get { return _position; } }
		public TouchPhase phase { get { return _phase; } }
	}

	public sealed class Input
	{
		internal static HashSet<string> _keysDown = new HashSet<string>();
		internal static HashSet<string> _keysHeld = new HashSet<string>();
		internal static HashSet<string> _releaseAfterFrame = new HashSet<string>();
		internal static List<Touch> _touches = new List<Touch>();
		internal static Vector3 _mousePosition;
		internal static bool _mouseHeld;
		internal static bool _mouseUp;
		internal static bool _mouseDown;
		internal static Vector3 _acceleration;

		/// <summary>The name a key is held under: its KeyCode name in lower case, as Unity's key names are.</summary>
		internal static string KeyName(KeyCode key) { return key.ToString().ToLowerInvariant(); }

		/// <summary>
		/// A KeyCode is looked up by its lower-cased name, such as "uparrow", so it does not see a
		/// key held as "up"; in Unity both name the same key.
		/// </summary>
		public static bool GetKey(KeyCode key) { return _keysHeld.Contains(KeyName(key)); }
		public static bool GetKey(string name) { return _keysHeld.Contains(name.ToLowerInvariant()); }
		public static bool GetKeyDown(KeyCode key) { return _keysDown.Contains(KeyName(key)); }
		public static bool GetKeyDown(string name) { return _keysDown.Contains(name.ToLowerInvariant()); }
		/// <summary>
		/// Only button 0 is tracked: buttons 1 and 2 always give false here, where Unity reports
		/// them.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && _mouseHeld; }
		public static Touch GetTouch(int index) { return _touches[index]; }
		public static int touchCount { get { return _touches.Count; } }
		public static Vector3 acceleration { get { return _acceleration; } }
		public static Vector3 mousePosition { get { return _mousePosition; } }

		internal static Vector2 GuiMousePosition
		{
			get { return new Vector2(_mousePosition.x, Screen.height - _mousePosition.y); }
		}

		internal static void EndFrame()
		{
			_keysDown.Clear();
			foreach (string k in _releaseAfterFrame)
				_keysHeld.Remove(k);
			_releaseAfterFrame.Clear();
			_mouseUp = _mouseDown = false;
			var next = new List<Touch>();
			foreach (Touch t in _touches)
				if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
					next.Add(new Touch(t.position, t.phase == TouchPhase.Began ? TouchPhase.Stationary : t.phase));
			_touches = next;
		}

		internal static void ResetEngineState()
		{
			_keysDown.Clear();
			_keysHeld.Clear();
			_releaseAfterFrame.Clear();
			_touches.Clear();
			_mousePosition = Vector3.zero;
			_mouseHeld = _mouseUp = _mouseDown = false;
			_acceleration = Vector3.zero;
		}
	}

	public sealed class Screen
	{
		public static int width { get; internal set; } = 480;
		public static int height { get; internal set; } = 320;
	}
}

// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUISkin, GUIStyle): nothing is rendered; each
// Label, DrawTexture and Button is recorded for the frame (Host.Drawn). As in Unity, the first Button
// drawn under the press takes it, and only that one reports a click, on the frame the mouse button is
// released inside its rect (GUI coordinates, y down). A button is known by its script and its place
// among that script's buttons.
namespace UnityEngine
{
	public enum TextAnchor
	{
		MiddleLeft = 3,
		MiddleCenter = 4
	}

	public enum ScaleMode
	{
		StretchToFill = 0,
		ScaleToFit = 2
	}

	public sealed class GUIStyleState
	{
		public Texture2D background { get; set; }
		public Color textColor { get; set; }
	}

	public sealed class GUIStyle
	{
		internal GUIStyle()
		{
			normal = new GUIStyleState();
			hover = new GUIStyleState();
			active = new GUIStyleState();
		}

		public GUIStyle(GUIStyle other) : this()
		{
			if (other == null)
				return;
			font = other.font;
			alignment = other.alignment;
			normal = other.normal;
			hover = other.hover;
			active = other.active;
		}

		public Font font { get; set; }
		public TextAnchor alignment { get; set; }
		public GUIStyleState normal { get; set; }
		public GUIStyleState hover { get; set; }
		public GUIStyleState active { get; set; }
	}

	public sealed class GUISkin : Object
	{
		GUIStyle _button = new GUIStyle();
		GUIStyle _label = new GUIStyle();

		public GUIStyle button { get { return _button; } }
		public GUIStyle label { get { return _label; } }
		public Font font { get; set; }
	}

	public class GUI
	{
		static GUISkin _defaultSkin = new GUISkin();
		static GUISkin _skin;

		public static GUISkin skin
		{
			get { return _skin ? _skin : _defaultSkin; }
			set { _skin = value; }
		}

		public static Color color { internal get; set; }

		static MonoBehaviour _script;
		static int _buttonsOfScript;
		static (MonoBehaviour, int)? _pressed;

		/// <summary>Called before each script's call in a pass (only OnGUI draws): its buttons are counted from 0.</summary>
		internal static void BeginScript(MonoBehaviour script)
		{
			_script = script;
			_buttonsOfScript = 0;
		}

		/// <summary>After the frame's OnGUI: a release ends the press.</summary>
		internal static void EndFrame()
		{
			if (Input._mouseUp)
				_pressed = null;
		}

		internal static void ResetEngineState()
		{
			_defaultSkin = new GUISkin();
			_skin = null;
			color = Color.white;
			_pressed = null;
		}

		static void Record(string kind, Rect position, string text)
		{
			Host.Drawn.Add(new Host.Draw { Kind = kind, Text = text, X = position.x, Y = position.y, Width = position.width, Height = position.height });
		}

		static string NameOf(Texture image)
		{
			return image ? image.name : "";
		}

		public static void Label(Rect position, string text)
		{
			Record("Label", position, text);
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			Record("Label", position, text);
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			Record("Texture", position, NameOf(image));
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
		{
			Record("Texture", position, NameOf(image));
		}

		public static bool Button(Rect position, string text)
		{
			Record("Button", position, text);
			var button = (_script, _buttonsOfScript++);
			bool under = position.Contains(Input.GuiMousePosition);
			if (Input._mouseDown && under && _pressed == null)
				_pressed = button;
			return Input._mouseUp && under && _pressed == button;
		}

		public static bool Button(Rect position, Texture image)
		{
			return Button(position, NameOf(image));
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			return Button(position, text);
		}
	}
}

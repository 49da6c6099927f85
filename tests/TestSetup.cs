using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty world, time zero and a fresh data folder.</summary>
public abstract class EngineTest
{
	protected EngineTest()
	{
		Host.Reset();
	}

	/// <summary>A world point in the GUI coordinates the host taps in, through the main camera.</summary>
	protected static Vector2 Gui(Vector3 world)
	{
		Vector3 screen = Camera.main.WorldToScreenPoint(world);
		return new Vector2(screen.x, Screen.height - screen.y);
	}

	/// <summary>A tap on a point of the world.</summary>
	protected static void TapAt(Vector3 world)
	{
		Vector2 gui = Gui(world);
		Host.Tap(gui.x, gui.y);
	}

	/// <summary>The text of a TextMesh in the world.</summary>
	protected static string Text(string name)
	{
		return GameObject.Find(name).GetComponent<TextMesh>().text;
	}

	/// <summary>The marquee's text, or null while there is no marquee.</summary>
	protected static string Message()
	{
		return GameObject.Find("Message") == null ? null : Text("Message");
	}

	protected static bool Logged(string text)
	{
		return Host.Log.Exists(l => l.Contains(text));
	}
}

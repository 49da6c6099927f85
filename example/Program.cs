// The host's part: builds the scene the game starts in, runs the engine loop, feeds the commands read
// on stdin and prints what the game logs and draws.
//   tap X Y    a touch/click in the 480x320 design space (GUI coordinates, y down)
//   key NAME   a KeyCode (or Unity key name) pressed for one frame
//   wait N     N frames
//   quit
// Started with a scene name (e.g. Intro), it starts there instead of the menu.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		Host.Reset(Path.Combine(AppContext.BaseDirectory, "save"));
		Scenes.Register();
		// The menu scene, or the scene named on the command line (Intro: the first scene of the build).
		Host.StartScene(args.Length > 0 ? args[0] : "NotificationScene");
		int logged = 0;
		Host.Step();
		Print(ref logged);
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			switch (words[0])
			{
			case "tap":
				Host.Tap(float.Parse(words[1]), float.Parse(words[2]));
				break;
			case "key":
				Host.PressKey(words[1]);
				Host.Step();
				break;
			case "wait":
				Host.Step(int.Parse(words[1]));
				break;
			case "quit":
				Application.Quit();
				break;
			default:
				Console.WriteLine("commands: tap X Y | key NAME | wait N | quit");
				continue;
			}
			Print(ref logged);
		}
	}

	static void Print(ref int logged)
	{
		foreach (string l in Host.Log.Skip(logged))
			Console.WriteLine("log: " + l);
		logged = Host.Log.Count;
		foreach (string label in Host.Labels)
			Console.WriteLine("label: " + label);
		// A button is drawn as its texture under an invisible GUI.Button of the same rect.
		var buttons = Host.Drawn.Where(d => d.Kind == "Button").Select(b => Host.Drawn.LastOrDefault(t => t.Kind == "Texture" && t.X == b.X && t.Y == b.Y)?.Text + " (" + b.X + "," + b.Y + " " + b.Width + "x" + b.Height + ")");
		Console.WriteLine("buttons: " + string.Join(", ", buttons));
		// Pictures with no button over them (a loading screen, game over) and the texts shown in the
		// world (the HUD, the level's messages, the credits).
		var pictures = Host.Drawn.Where(t => t.Kind == "Texture" && !Host.Drawn.Exists(b => b.Kind == "Button" && b.X == t.X && b.Y == t.Y));
		Console.WriteLine("pictures: " + string.Join(", ", pictures.Select(p => p.Text)));
		var texts = UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)).Cast<TextMesh>().Where(t => t.renderer.enabled && t.text != "");
		Console.WriteLine("texts: " + string.Join(" | ", texts.Select(t => t.text)));
	}
}

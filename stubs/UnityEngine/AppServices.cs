// Stand-in for the Unity engine (Time, Application, Resources, Debug): game time advances by the host's
// frames, scenes come from the host's scene table, resources from the Resources folder, logs go to the host.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public sealed class Time
	{
		internal const float fixedDeltaTime = 0.02f;
		static float _time, _deltaTime, _timeScale = 1f, _realtime;
		static int _frameCount;

		public static float time { get { return _time; } }
		public static float deltaTime { get { return _deltaTime; } }
		public static float timeScale { get { return _timeScale; } set { _timeScale = value; } }
		public static int frameCount { get { return _frameCount; } }
		public static float realtimeSinceStartup { get { return _realtime; } }

		internal static void Advance()
		{
			_frameCount++;
			_deltaTime = fixedDeltaTime * _timeScale;
			_time += _deltaTime;
			_realtime += fixedDeltaTime;
		}

		internal static void ResetEngineState()
		{
			_time = _deltaTime = _realtime = 0f;
			_timeScale = 1f;
			_frameCount = 0;
		}
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2
	}

	public sealed class Application
	{
		internal static string _persistentDataPath = Path.Combine(AppContext.BaseDirectory, "persistent");
		internal static bool _isLoadingLevel;
		internal static int _loadedLevel;

		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static string persistentDataPath { get { return _persistentDataPath; } }
		/// <summary>No network here, but the online services' stand-ins answer: reachable (Unity's ReachableViaLocalAreaNetwork, 2).</summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static bool isLoadingLevel { get { return _isLoadingLevel; } }
		public static int loadedLevel { get { return _loadedLevel; } }

		public static void LoadLevel(int index)
		{
			Host.RequestLoad(index, false);
		}

		public static void LoadLevel(string name)
		{
			int id = Host.SceneId(name);
			if (id < 0)
				Debug.Log("Scene '" + name + "' is not here");
			Host.RequestLoad(id, false);
		}

		public static void LoadLevelAdditive(int index)
		{
			Host.RequestLoad(index, true);
		}

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL " + url);
		}

		public static void Quit()
		{
			Host.Quit();
		}
	}

	public sealed class Resources
	{
		/// <summary>A file under Resources/ with that path: a .png gives a Texture2D, a .csv a TextAsset.</summary>
		public static Object Load(string path)
		{
			string dir = Path.Combine(Host.ResourcesRoot, Path.GetDirectoryName(path) ?? "");
			string stem = Path.GetFileName(path);
			if (!Directory.Exists(dir))
				return null;
			string file = Directory.GetFiles(dir).OrderBy(f => f).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == stem);
			if (file == null)
				return null;
			Object asset = file.EndsWith(".png") ? new Texture2D(1, 1) : (Object)new TextAsset(File.ReadAllText(file));
			asset.name = stem;
			return asset;
		}
	}

	public sealed class Debug
	{
		public static void Log(object message)
		{
			Host.Log.Add(message == null ? "Null" : message.ToString());
		}

		public static void LogError(object message)
		{
			Host.Log.Add("Error: " + message);
		}

		public static void LogWarning(object message)
		{
			Host.Log.Add("Warning: " + message);
		}

		/// <summary>Pauses the editor in Unity; nothing to pause here.</summary>
		public static void Break()
		{
		}
	}
}

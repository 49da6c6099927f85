// The host's entry points into the engine stand-in: this file plays the part of the Unity player. It
// steps frames (the lifecycle order of design.md), feeds input, keeps the scene table that LoadLevel
// builds from, records the log and what OnGUI drew, and resets the world between runs. Not Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Host
	{
		public class Draw
		{
			public string Kind;
			public string Text;
			public float X, Y, Width, Height;
			public override string ToString() { return Kind + " '" + Text + "' at " + X + "," + Y; }
		}

		/// <summary>Every line the game logged (Debug.Log, LogWarning, LogError and the stand-ins).</summary>
		public static readonly List<string> Log = new List<string>();
		/// <summary>What OnGUI drew in the last frame: labels, textures and buttons.</summary>
		public static readonly List<Draw> Drawn = new List<Draw>();
		/// <summary>Set by Application.Quit: the host loop ends.</summary>
		public static bool QuitRequested { get; private set; }
		/// <summary>Folder that Resources.Load reads (default: Resources beside the program).</summary>
		public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");

		internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly List<(MonoBehaviour owner, string method, float time)> _invokes = new List<(MonoBehaviour, string, float)>();
		static readonly List<(Object obj, float time)> _destroys = new List<(Object, float)>();
		static readonly Dictionary<int, (string name, Action build)> _scenes = new Dictionary<int, (string, Action)>();
		static (int id, bool additive)? _pendingLoad;
		static float _fixedAccumulator;
		static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

		public static IEnumerable<string> Labels
		{
			get { return Drawn.Where(d => d.Kind == "Label").Select(d => d.Text); }
		}

		/// <summary>Registers a scene that Application.LoadLevel(id) or LoadLevel(name) builds.</summary>
		public static void AddScene(int id, string name, Action build)
		{
			_scenes[id] = (name, build);
		}

		/// <summary>Builds a registered scene now, as the player does for the first scene.</summary>
		public static void StartScene(string name)
		{
			int id = SceneId(name);
			Application._loadedLevel = id;
			_scenes[id].build();
		}

		internal static int SceneId(string name)
		{
			foreach (var pair in _scenes)
				if (pair.Value.name == name)
					return pair.Key;
			return -1;
		}

		internal static void RequestLoad(int id, bool additive)
		{
			_pendingLoad = (id, additive);
			Application._isLoadingLevel = true;
		}

		/// <summary>An empty world at time zero; a fresh data folder unless one is given.</summary>
		public static void Reset(string persistentDataPath = null)
		{
			if (persistentDataPath == null)
				persistentDataPath = Path.Combine(Path.GetTempPath(), "ninja-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(persistentDataPath);
			Application._persistentDataPath = persistentDataPath;
			foreach (GameObject go in GameObject.All)
			{
				go.IsDestroyed = true;
				foreach (Component c in go._components)
					c.IsDestroyed = true;
			}
			GameObject.All.Clear();
			Behaviours.Clear();
			_coroutines.Clear();
			_invokes.Clear();
			_destroys.Clear();
			_scenes.Clear();
			_pendingLoad = null;
			_fixedAccumulator = 0f;
			Log.Clear();
			Drawn.Clear();
			QuitRequested = false;
			Time.ResetEngineState();
			Input.ResetEngineState();
			Screen.width = 480;
			Screen.height = 320;
			GUI.ResetEngineState();
			Application._isLoadingLevel = false;
			Application._loadedLevel = 0;
			Random.ResetEngineState();
			Physics.ResetEngineState();
			PreviewLabs.PlayerPrefs.ResetEngineState();
			PlayGameServices.ResetEngineState();
			EtceteraAndroid.ResetEngineState();
		}

		/// <summary>Like quitting and starting the program again: the data folder stays.</summary>
		public static void Restart()
		{
			Reset(Application._persistentDataPath);
		}

		public static void SetScreen(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		// ---------------------------------------------------------------- input

		/// <summary>Touches (and the mouse, following the first; none releases it) for the next frames, in GUI coordinates (y down).</summary>
		public static void SetTouches(TouchPhase phase, params Vector2[] guiPositions)
		{
			Input._touches = guiPositions.Select(p => new Touch(new Vector2(p.x, Screen.height - p.y), phase)).ToList();
			if (guiPositions.Length > 0)
				Input._mousePosition = new Vector3(guiPositions[0].x, Screen.height - guiPositions[0].y, 0f);
			bool held = guiPositions.Length > 0 && phase != TouchPhase.Ended && phase != TouchPhase.Canceled;
			if (Input._mouseHeld && !held)
				Input._mouseUp = true;
			if (!Input._mouseHeld && held)
				Input._mouseDown = true;
			Input._mouseHeld = held;
		}

		/// <summary>A touch or click: pressed for one frame, released on the next (two frames).</summary>
		public static void Tap(float x, float y)
		{
			SetTouches(TouchPhase.Began, new Vector2(x, y));
			Step();
			SetTouches(TouchPhase.Ended, new Vector2(x, y));
			Step();
		}

		/// <summary>A key pressed for one frame (GetKeyDown and GetKey true in that frame).</summary>
		public static void PressKey(KeyCode key)
		{
			PressKey(key.ToString());
		}

		/// <summary>A key by Unity's name ("space", "escape", "left"...) or KeyCode name, for one frame.</summary>
		public static void PressKey(string name)
		{
			string k = name.ToLowerInvariant();
			Input._keysDown.Add(k);
			Input._keysHeld.Add(k);
			Input._releaseAfterFrame.Add(k);
		}

		/// <summary>Holds or releases a key until the next call.</summary>
		public static void HoldKey(KeyCode key, bool down)
		{
			string k = Input.KeyName(key);
			if (down)
			{
				if (Input._keysHeld.Add(k))
					Input._keysDown.Add(k);
			}
			else
				Input._keysHeld.Remove(k);
		}

		public static void SetAcceleration(Vector3 acceleration)
		{
			Input._acceleration = acceleration;
		}

		/// <summary>Sends OnApplicationPause(paused) to every script, as the device does.</summary>
		public static void Pause(bool paused)
		{
			SendToAll("OnApplicationPause", paused);
		}

		/// <summary>A message of the application to every live script on an active object, started or not.</summary>
		static void SendToAll(string message, object value = null)
		{
			foreach (MonoBehaviour mb in Behaviours.ToArray())
				if (!mb.IsDestroyed && mb.gameObject.activeInHierarchy)
					mb.Call(message, value);
		}

		// ---------------------------------------------------------------- the frame loop

		public static void Step(int frames)
		{
			for (int i = 0; i < frames && !QuitRequested; i++)
				Step();
		}

		/// <summary>Runs frames until that much game time (scaled) has passed.</summary>
		public static void Wait(float seconds)
		{
			Step(Mathf.Max(1, (int)Math.Ceiling(seconds / Time.fixedDeltaTime - 0.001f)));
		}

		public static void Step()
		{
			if (QuitRequested)
				return;
			Application._isLoadingLevel = _pendingLoad != null;
			Time.Advance();
			RunStarts();
			_fixedAccumulator += Time.deltaTime;
			while (_fixedAccumulator >= Time.fixedDeltaTime - 0.0001f)
			{
				_fixedAccumulator -= Time.fixedDeltaTime;
				ForEachBehaviour("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				ResumeCoroutines(c => c._waitFor is WaitForFixedUpdate);
			}
			RunStarts();
			ForEachBehaviour("Update");
			ResumeCoroutines(c => c._yieldFrame < Time.frameCount && (c._waitFor == null
				|| c._waitFor is WaitForSeconds && Time.time >= c._resumeTime - 0.0001f));
			RunInvokes();
			Animation.SampleAll();
			ForEachBehaviour("LateUpdate");
			Renderer.UpdateVisibility();
			Drawn.Clear();
			ForEachBehaviour("OnGUI");
			GUI.EndFrame();
			ResumeCoroutines(c => c._waitFor is WaitForEndOfFrame);
			RunDestroys();
			Input.EndFrame();
			if (_pendingLoad != null)
			{
				var load = _pendingLoad.Value;
				_pendingLoad = null;
				LoadNow(load.id, load.additive);
			}
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in Behaviours.ToArray())
			{
				if (ReadyToStart(mb))
				{
					mb._started = true;
					CallLogged(mb, "Start");
				}
			}
		}

		/// <summary>
		/// An engine callback: as in Unity, an exception it throws is logged and the frame goes on
		/// with the other scripts.
		/// </summary>
		static void CallLogged(MonoBehaviour mb, string message)
		{
			try
			{
				mb.Call(message);
			}
			catch (Exception e)
			{
				Debug.LogError(e.GetType().Name + ": " + e.Message + " (" + mb.GetType().Name + "." + message + ")");
			}
		}

		/// <summary>Starts the object's scripts that have not started yet: the engine starts a script before its first callback.</summary>
		internal static void StartScripts(GameObject go)
		{
			foreach (Component c in go._components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && ReadyToStart(mb))
				{
					mb._started = true;
					mb.Call("Start");
				}
			}
		}

		static bool ReadyToStart(MonoBehaviour mb)
		{
			return !mb._started && mb._awoken && mb.enabled && !mb.IsDestroyed && mb.gameObject.activeInHierarchy;
		}

		static bool Runs(MonoBehaviour mb)
		{
			return mb._started && mb.enabled && !mb.IsDestroyed && mb.gameObject.activeInHierarchy;
		}

		/// <summary>
		/// As in Unity, a script enabled or activated during a pass is first called in the next pass;
		/// one disabled during it is not called.
		/// </summary>
		static void ForEachBehaviour(string message)
		{
			foreach (MonoBehaviour mb in Behaviours.Where(Runs).ToArray())
				if (Runs(mb))
				{
					GUI.BeginScript(mb);
					CallLogged(mb, message);
				}
		}

		// ---------------------------------------------------------------- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { _owner = owner };
			if (routine == null)
			{
				c._done = true;
				return c;
			}
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				c._done = true;
				return c;
			}
			c._stack.Push(routine);
			_coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in _coroutines.Where(c => c._owner == (object)owner).ToArray())
			{
				c._done = true;
				_coroutines.Remove(c);
			}
		}

		static void ResumeCoroutines(Func<Coroutine, bool> ready)
		{
			foreach (Coroutine c in _coroutines.ToArray())
			{
				if (c._done)
					continue;
				if (c._owner.IsDestroyed)
				{
					c._done = true;
					_coroutines.Remove(c);
					continue;
				}
				if (!(c._waitFor is Coroutine) && ready(c))
					Advance(c);
			}
		}

		static void Advance(Coroutine c)
		{
			while (c._stack.Count > 0)
			{
				IEnumerator top = c._stack.Peek();
				if (!top.MoveNext())
				{
					c._stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					c._stack.Push((IEnumerator)y);
					continue;
				}
				c._waitFor = y is YieldInstruction ? y : null;
				c._yieldFrame = Time.frameCount;
				if (y is WaitForSeconds)
					c._resumeTime = Time.time + ((WaitForSeconds)y)._seconds;
				Coroutine child = y as Coroutine;
				if (child != null)
				{
					if (child._done)
						continue;
					child._waiters.Add(c);
				}
				return;
			}
			c._done = true;
			_coroutines.Remove(c);
			foreach (Coroutine waiter in c._waiters.ToArray())
			{
				waiter._waitFor = null;
				if (!waiter._done && !waiter._owner.IsDestroyed)
					Advance(waiter);
			}
		}

		// ---------------------------------------------------------------- invoke, destroy, scenes

		internal static void ScheduleInvoke(MonoBehaviour owner, string method, float time)
		{
			_invokes.Add((owner, method, time));
		}

		static void RunInvokes()
		{
			foreach (var inv in _invokes.ToArray())
			{
				if (Time.time < inv.time - 0.0001f)
					continue;
				_invokes.Remove(inv);
				if (!inv.owner.IsDestroyed && inv.owner.gameObject.activeInHierarchy)
					inv.owner.Call(inv.method);
			}
		}

		internal static void ScheduleDestroy(Object obj, float time)
		{
			_destroys.Add((obj, time));
		}

		static void RunDestroys()
		{
			foreach (var d in _destroys.ToArray())
			{
				if (Time.time < d.time - 0.0001f)
					continue;
				_destroys.Remove(d);
				DestroyNow(d.obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
				return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go._transform._children.ToArray())
					DestroyNow(child.gameObject);
				foreach (Component c in go._components.ToArray())
					DestroyComponent(c);
				if (go._transform._parent != null)
					go._transform._parent._children.Remove(go._transform);
				GameObject.All.Remove(go);
				go.IsDestroyed = true;
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				if (comp is Transform)
					DestroyNow(comp.gameObject);
				else
					DestroyComponent(comp);
				return;
			}
			obj.IsDestroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.IsDestroyed)
				return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb._awoken)
			{
				if (mb.enabled && mb.gameObject.activeInHierarchy)
					mb.Call("OnDisable");
				mb.Call("OnDestroy");
			}
			c.OnEngineDestroyed();
			c.IsDestroyed = true;
			if (!(c is Transform))
				c._gameObject._components.Remove(c);
			if (mb != null)
			{
				Behaviours.Remove(mb);
				StopCoroutines(mb);
			}
		}

		static void LoadNow(int id, bool additive)
		{
			if (!additive)
				foreach (GameObject go in GameObject.All.Where(g => g._transform._parent == null && !g._keepOnLoad).ToArray())
					DestroyNow(go);
			if (!_scenes.ContainsKey(id))
			{
				Debug.Log("Scene " + id + " is not here: the scene is left empty");
				Application._loadedLevel = id;
				return;
			}
			if (!additive)
				Application._loadedLevel = id;
			_scenes[id].build();
		}

		internal static void Quit()
		{
			SendToAll("OnApplicationQuit");
			QuitRequested = true;
		}

		/// <summary>A class of any loaded assembly by its name (GetComponent / AddComponent by name).</summary>
		internal static Type FindType(string name)
		{
			if (_types.TryGetValue(name, out Type found))
				return found;
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = asm.GetTypes(); }
				catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				found = types.FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
				if (found != null)
					break;
			}
			if (found != null)
				_types[name] = found;
			return found;
		}
	}
}

// Stand-in for the Unity engine (Component, Behaviour, MonoBehaviour and the coroutine yield types):
// script messages are found by name, public or not, and called as Unity calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _gameObject;

		internal virtual void OnEngineAdded() { }
		internal virtual void OnEngineDestroyed() { }

		internal override string GetName() { return _gameObject == null ? "" : _gameObject.name; }
		internal override void SetName(string value) { if (_gameObject != null) _gameObject.name = value; }

		public Transform transform { get { return _gameObject._transform; } }
		/// <summary>As in Unity, a destroyed component no longer reaches its object.</summary>
		public GameObject gameObject
		{
			get
			{
				// A destroyed component throws NullReferenceException here, while Unity throws
				// MissingReferenceException with this message.
				if (IsDestroyed)
					throw new System.NullReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
				return _gameObject;
			}
		}
		public Renderer renderer { get { return _gameObject.renderer; } }
		public Rigidbody rigidbody { get { return _gameObject.rigidbody; } }
		public Collider collider { get { return _gameObject.collider; } }
		public Animation animation { get { return _gameObject.animation; } }
		public AudioSource audio { get { return _gameObject.audio; } }
		public Camera camera { get { return _gameObject.camera; } }
		public ParticleEmitter particleEmitter { get { return _gameObject.particleEmitter; } }
		public string tag { get { return _gameObject.tag; } }

		public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return _gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return _gameObject.GetComponent<T>(); }
		public Component[] GetComponentsInChildren(Type type) { return _gameObject.GetComponentsInChildren(type); }

		public void SendMessage(string methodName) { _gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { _gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { _gameObject.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { _gameObject.SendMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { _gameObject.BroadcastMessage(methodName, parameter, options); }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
					return;
				_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && _gameObject != null && _gameObject.activeInHierarchy && mb._awoken)
					mb.Call(value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken;
		internal bool _started;

		static readonly Dictionary<(Type, string), MethodInfo[]> _methods = new Dictionary<(Type, string), MethodInfo[]>();

		/// <summary>
		/// A copy as Unity's Instantiate makes it: a new instance with the serialized fields copied
		/// (public, not [NonSerialized], no delegates); other fields keep their initial values.
		/// </summary>
		internal MonoBehaviour CloneSerialized()
		{
			var copy = (MonoBehaviour)Activator.CreateInstance(GetType(), true);
			copy.enabled = enabled;
			for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Only public fields count here, so a private field marked [SerializeField] is
					// not copied, although Unity's Instantiate copies it.
					bool serialized = f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly;
					// A generic collection such as List<T> or Dictionary<,> passes this test, and
					// the copy gets the very same instance. Unity's Instantiate gives the copy its
					// own list and leaves a dictionary field at the value the new instance starts
					// with.
					if (!serialized || typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(ICollection).IsAssignableFrom(f.FieldType) && !f.FieldType.IsArray && !f.FieldType.IsGenericType)
						continue;
					object v = f.GetValue(this);
					// The array is cloned shallowly, so elements of a plain serializable class are
					// shared with the source, where Unity's Instantiate makes new ones.
					if (v is Array)
						v = ((Array)v).Clone();
					f.SetValue(copy, v);
				}
			}
			return copy;
		}

		internal void Activate()
		{
			if (!_awoken)
			{
				_awoken = true;
				Call("Awake");
			}
			if (enabled && !IsDestroyed)
				Call("OnEnable");
		}

		internal static MethodInfo[] FindMethods(Type type, string name)
		{
			if (_methods.TryGetValue((type, name), out MethodInfo[] found))
				return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
						list.Add(m);
				if (list.Count > 0)
					break;
			}
			found = list.ToArray();
			_methods[(type, name)] = found;
			return found;
		}

		internal bool Call(string name)
		{
			return Call(name, null);
		}

		/// <summary>Calls the named method with the value (0 or 1 parameter); a coroutine method is started.</summary>
		internal bool Call(string name, object value)
		{
			MethodInfo[] methods = FindMethods(GetType(), name);
			if (methods.Length == 0)
				return false;
			MethodInfo chosen = null;
			foreach (MethodInfo m in methods)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
				{
					chosen = m;
					break;
				}
				if (ps.Length == 0 && (chosen == null || value == null))
					chosen = m;
			}
			if (chosen == null)
				chosen = methods[0];
			ParameterInfo[] pars = chosen.GetParameters();
			object[] args = pars.Length == 0 ? null : new object[] { ConvertArg(value, pars[0].ParameterType) };
			object result;
			try
			{
				result = chosen.Invoke(this, args);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
			if (result is IEnumerator)
				StartCoroutine((IEnumerator)result);
			return true;
		}

		static object ConvertArg(object value, Type target)
		{
			if (value == null)
				return target.IsValueType ? Activator.CreateInstance(target) : null;
			if (target.IsInstanceOfType(value))
				return value;
			try
			{
				return Convert.ChangeType(value, target);
			}
			catch (Exception)
			{
				return target.IsValueType ? Activator.CreateInstance(target) : null;
			}
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Host.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine_Auto(IEnumerator routine)
		{
			return StartCoroutine(routine);
		}

		public void Invoke(string methodName, float time)
		{
			Host.ScheduleInvoke(this, methodName, Time.time + time);
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal object _waitFor;
		internal float _resumeTime;
		internal int _yieldFrame;
		internal bool _done;
		internal List<Coroutine> _waiters = new List<Coroutine>();
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float _seconds;

		public WaitForSeconds(float seconds)
		{
			_seconds = seconds;
		}
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}

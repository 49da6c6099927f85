// Stand-in for the Unity engine (UnityEngine.GameObject): name, tag, layer, active state, components and
// the message calls, with Unity's rules for activation and lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static List<GameObject> All = new List<GameObject>();

		internal List<Component> _components = new List<Component>();
		internal Transform _transform;
		internal bool _activeSelf = true;
		internal bool _keepOnLoad;
		string _tag = "Untagged";
		int _layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			All.Add(this);
			_transform = (Transform)AddComponent(typeof(Transform));
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public Renderer renderer { get { return GetComponent(typeof(Renderer)) as Renderer; } }
		public Rigidbody rigidbody { get { return GetComponent(typeof(Rigidbody)) as Rigidbody; } }
		public Collider collider { get { return GetComponent(typeof(Collider)) as Collider; } }
		public ParticleEmitter particleEmitter { get { return GetComponent(typeof(ParticleEmitter)) as ParticleEmitter; } }
		public Animation animation { get { return GetComponent(typeof(Animation)) as Animation; } }
		public AudioSource audio { get { return GetComponent(typeof(AudioSource)) as AudioSource; } }
		public Camera camera { get { return GetComponent(typeof(Camera)) as Camera; } }

		/// <summary>
		/// Any string is stored as a tag here, while Unity rejects a tag that is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag { get { return _tag; } set { _tag = value; } }
		/// <summary>
		/// Any int is stored as a layer here, while Unity accepts only layers 0 to 31.
		/// </summary>
		public int layer { get { return _layer; } set { _layer = value; } }
		public bool activeSelf { get { return _activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (IsDestroyed || !_activeSelf)
					return false;
				Transform p = _transform == null ? null : _transform._parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public bool CompareTag(string tag) { return _tag == tag; }

		public void SetActive(bool value)
		{
			if (_activeSelf == value)
				return;
			var all = Descendants();
			var before = all.Select(g => g.activeInHierarchy).ToList();
			_activeSelf = value;
			for (int i = 0; i < all.Count; i++)
			{
				if (before[i] == all[i].activeInHierarchy)
					continue;
				foreach (Component c in all[i]._components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null)
						continue;
					if (value)
						mb.Activate();
					else
					{
						if (mb.enabled)
							mb.Call("OnDisable");
						Host.StopCoroutines(mb);
					}
				}
			}
		}

		internal List<GameObject> Descendants()
		{
			var list = new List<GameObject> { this };
			for (int i = 0; i < list.Count; i++)
				foreach (Transform child in list[i]._transform._children)
					list.Add(child.gameObject);
			return list;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className) { return AddComponent(Host.FindType(className)); }

		public Component AddComponent(Type componentType)
		{
			if (componentType == null)
				return null;
			var c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && activeInHierarchy)
				mb.Activate();
			return c;
		}

		/// <summary>Puts a new component on this object; scripts join the engine's list.</summary>
		void Attach(Component c)
		{
			c._gameObject = this;
			_components.Add(c);
			c.OnEngineAdded();
			if (c is MonoBehaviour)
				Host.Behaviours.Add((MonoBehaviour)c);
		}

		public T GetComponent<T>() where T : Component { return GetComponent(typeof(T)) as T; }
		public Component GetComponent(string type) { return GetComponent(Host.FindType(type)); }

		public Component GetComponent(Type type)
		{
			if (type == null || IsDestroyed)
				return null;
			foreach (Component c in _components)
				if (!c.IsDestroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			var found = new List<Component>();
			foreach (GameObject go in Descendants())
				if (go.activeInHierarchy)
					found.AddRange(go._components.Where(c => !c.IsDestroyed && type.IsInstanceOfType(c)));
			return found.ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		internal void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			foreach (GameObject go in Descendants())
				any |= go.Deliver(methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		bool Deliver(string methodName, object value)
		{
			if (!activeInHierarchy)
				return false;
			bool received = false;
			foreach (Component c in _components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.IsDestroyed)
					received |= mb.Call(methodName, value);
			}
			return received;
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split('/');
				foreach (GameObject root in All.Where(g => g.activeInHierarchy && g._transform._parent == null && g.name == parts[0]))
				{
					Transform t = root._transform.Find(string.Join("/", parts.Skip(1)));
					if (parts.Length == 1)
						return root;
					if (t != null && t.gameObject.activeInHierarchy)
						return t.gameObject;
				}
				return null;
			}
			return All.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			return All.FirstOrDefault(g => g._tag == tag && g.activeInHierarchy);
		}

		/// <summary>
		/// An undefined tag gives an empty array here, where Unity throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return All.Where(g => g._tag == tag && g.activeInHierarchy).ToArray();
		}

		internal static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name);
			map[source] = copy;
			copy._tag = source._tag;
			copy._layer = source._layer;
			copy._activeSelf = source._activeSelf;
			Transform t = copy._transform;
			map[source._transform] = t;
			t._localPosition = source._transform._localPosition;
			t._localRotation = source._transform._localRotation;
			t._localScale = source._transform._localScale;
			if (parent != null)
			{
				t._parent = parent;
				parent._children.Add(t);
			}
			foreach (Component c in source._components)
			{
				if (c is Transform || c.IsDestroyed)
					continue;
				// Components other than scripts are copied field by field with MemberwiseClone, so
				// a reference field such as a list is shared with the source unless the
				// component's OnEngineAdded replaces it. Unity's Instantiate gives the copy its
				// own data.
				var cc = c is MonoBehaviour ? ((MonoBehaviour)c).CloneSerialized() : (Component)c.CloneShallow();
				copy.Attach(cc);
				map[c] = cc;
			}
			foreach (Transform child in source._transform._children.ToArray())
				CloneHierarchy(child.gameObject, t, map);
			return copy;
		}

		internal void ActivateClone()
		{
			foreach (GameObject go in Descendants())
				if (go.activeInHierarchy)
					foreach (Component c in go._components.ToArray())
						if (c is MonoBehaviour)
							((MonoBehaviour)c).Activate();
		}
	}
}

// Stand-in for the Unity engine (UnityEngine.Object): the base of every engine object. A destroyed
// object compares equal to null and converts to false, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public class Object
	{
		string _name = "";
		internal bool IsDestroyed;

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return _name; }
		internal virtual void SetName(string value) { _name = value; }

		public static implicit operator bool(Object o)
		{
			return (object)o != null && !o.IsDestroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.IsDestroyed;
			bool bNull = (object)b == null || b.IsDestroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		/// <summary>
		/// Equals compares references only, so here a destroyed object does not equal null through
		/// it. Unity's Equals treats a destroyed object as null, as == does.
		/// </summary>
		public override bool Equals(object other) { return ReferenceEquals(this, other); }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// Gives only the name, while Unity's ToString adds the type in brackets, as in "Cube
		/// (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name; }

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (!obj)
				return;
			Host.ScheduleDestroy(obj, Time.time + t);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (target is Component)
				go = ((Component)target).gameObject;
			if (go)
				go.transform.root.gameObject._keepOnLoad = true;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original is Component ? ((Component)original).gameObject : original as GameObject;
			if (source == null)
				return original == null ? null : original.CloneShallow();
			var map = new Dictionary<Object, Object>();
			GameObject copy = GameObject.CloneHierarchy(source, null, map);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (var pair in map)
				if (pair.Value is Component)
					RemapFields(pair.Value, map);
			copy.ActivateClone();
			return map[original];
		}

		internal Object CloneShallow()
		{
			return (Object)MemberwiseClone();
		}

		static void RemapFields(Object target, Dictionary<Object, Object> map)
		{
			for (Type t = target.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.Name == "_gameObject" && t == typeof(Component))
						continue;
					object v = f.GetValue(target);
					Object o = v as Object;
					if ((object)o != null && map.TryGetValue(o, out Object mapped))
						f.SetValue(target, mapped);
					else if (v is Array && f.FieldType.IsArray && !f.IsInitOnly)
					{
						var arr = (Array)((Array)v).Clone();
						for (int i = 0; i < arr.Length; i++)
						{
							Object e = arr.GetValue(i) as Object;
							if ((object)e != null && map.TryGetValue(e, out Object me))
								arr.SetValue(me, i);
						}
						f.SetValue(target, arr);
					}
				}
			}
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			// As in Unity, the array is of the asked type, so `as LoadingScreen[]` works.
			Object[] found = type == typeof(GameObject)
				? GameObject.All.Where(g => g.activeInHierarchy).ToArray()
				: AllLive<Component>().Where(c => type.IsInstanceOfType(c)).ToArray();
			Array typed = Array.CreateInstance(type, found.Length);
			Array.Copy(found, typed, found.Length);
			return (Object[])typed;
		}

		internal static IEnumerable<T> AllLive<T>() where T : Component
		{
			foreach (GameObject go in GameObject.All.ToArray())
			{
				if (go.IsDestroyed || !go.activeInHierarchy)
					continue;
				foreach (Component c in go._components.ToArray())
					if (c is T && !c.IsDestroyed)
						yield return (T)c;
			}
		}
	}
}

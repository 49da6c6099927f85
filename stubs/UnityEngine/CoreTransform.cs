// Stand-in for the Unity engine (UnityEngine.Transform): the parent/child hierarchy with local and world
// position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal List<Transform> _children = new List<Transform>();
		internal Vector3 _localPosition = Vector3.zero;
		internal Quaternion _localRotation = Quaternion.identity;
		internal Vector3 _localScale = Vector3.one;

		internal Transform root
		{
			get { return _parent == null ? this : _parent.root; }
		}

		internal Vector3 lossyScale
		{
			get
			{
				if (_parent == null)
					return _localScale;
				Vector3 p = _parent.lossyScale;
				return new Vector3(p.x * _localScale.x, p.y * _localScale.y, p.z * _localScale.z);
			}
		}

		/// <summary>A box given in this object's space (its centre and size) as an axis-aligned box in the world.</summary>
		internal Bounds WorldBox(Vector3 center, Vector3 size)
		{
			Vector3 scale = lossyScale;
			return new Bounds(position + Vector3.Scale(center, scale), Vector3.Abs(Vector3.Scale(size, scale)));
		}

		internal Vector3 TransformPoint(Vector3 local)
		{
			Vector3 s = lossyScale;
			// Scales by lossyScale per axis and then applies the whole world rotation, so a
			// rotated parent with non-uniform scale gives no skew here, where Unity's matrices
			// would.
			return position + Quaternion.Rotate(rotation, new Vector3(local.x * s.x, local.y * s.y, local.z * s.z));
		}

		internal Vector3 InverseTransformPoint(Vector3 world)
		{
			Vector3 s = lossyScale;
			Vector3 v = Quaternion.Rotate(Quaternion.Inverse(rotation), world - position);
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}

		static float Div(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Vector3 localPosition
		{
			get { return _localPosition; }
			set { _localPosition = value; }
		}

		public Vector3 localScale
		{
			get { return _localScale; }
			set { _localScale = value; }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : Quaternion.Mul(_parent.rotation, _localRotation); }
			set { _localRotation = _parent == null ? value : Quaternion.Mul(Quaternion.Inverse(_parent.rotation), value); }
		}

		public Quaternion localRotation
		{
			// Set-only here; Unity's localRotation can also be read.
			set { _localRotation = value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		public Vector3 localEulerAngles
		{
			get { return _localRotation.eulerAngles; }
			set { _localRotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			_localRotation = Quaternion.Mul(_localRotation, Quaternion.Euler(xAngle, yAngle, zAngle));
		}

		public Transform parent
		{
			get { return _parent; }
			set
			{
				if (value == _parent)
					return;
				Vector3 pos = position;
				Quaternion rot = rotation;
				Vector3 scale = lossyScale;
				if (_parent != null)
					_parent._children.Remove(this);
				_parent = value;
				if (_parent != null)
					_parent._children.Add(this);
				Vector3 ps = _parent == null ? Vector3.one : _parent.lossyScale;
				_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				rotation = rot;
				position = pos;
			}
		}

		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current._children)
				{
					if (!child.IsDestroyed && child.gameObject.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
					return null;
				current = next;
			}
			return current;
		}

		public int childCount { get { return _children.Count; } }

		public Transform GetChild(int index)
		{
			// An index out of range throws the list's ArgumentOutOfRangeException, where Unity
			// throws a UnityException.
			return _children[index];
		}

		/// <summary>As Unity's: by index, so a child moved out during the loop skips the one after it.</summary>
		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < _children.Count; i++)
				yield return _children[i];
		}
	}
}

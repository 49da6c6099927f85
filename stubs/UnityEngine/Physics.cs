// Stand-in for the Unity engine's physics types (Collider and its shapes, Rigidbody, Collision,
// ContactPoint, Physics, joints). Colliders are axis-aligned boxes from their shape, scaled by the world
// scale around the object's position. Each fixed step moves the bodies, pushes dynamic bodies out of solid
// colliders and sends the trigger and collision messages; Raycast and Linecast test the boxes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger { internal get; set; }
		/// <summary>A disabled collider takes no part in contacts or rays.</summary>
		public bool enabled { internal get; set; } = true;

		/// <summary>The shape's box in the object's own space, before scaling.</summary>
		internal virtual void LocalBox(out Vector3 center, out Vector3 size)
		{
			center = Vector3.zero;
			size = Vector3.one;
		}

		public Bounds bounds
		{
			get
			{
				LocalBox(out Vector3 center, out Vector3 size);
				return transform.WorldBox(center, size);
			}
		}

		/// <summary>The Rigidbody on this object or the nearest parent, as Unity's attachedRigidbody.</summary>
		internal Rigidbody AttachedBody()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				Rigidbody body = t.GetComponent<Rigidbody>();
				if (body != null)
					return body;
			}
			return null;
		}
	}

	internal sealed class BoxCollider : Collider
	{
		internal Vector3 center = Vector3.zero;
		internal Vector3 size = Vector3.one;

		internal override void LocalBox(out Vector3 center, out Vector3 size)
		{
			center = this.center;
			size = this.size;
		}
	}

	internal sealed class SphereCollider : Collider
	{
		internal Vector3 center = Vector3.zero;
		internal float radius = 0.5f;

		internal override void LocalBox(out Vector3 center, out Vector3 size)
		{
			center = this.center;
			size = Vector3.one * (2f * radius);
		}
	}

	public sealed class CapsuleCollider : Collider
	{
		internal float radius = 0.5f;
		internal float height = 2f;
		/// <summary>The axis of the capsule: 0 = x, 1 = y, 2 = z.</summary>
		internal int direction = 1;

		public Vector3 center { get; set; } = Vector3.zero;

		internal override void LocalBox(out Vector3 center, out Vector3 size)
		{
			center = this.center;
			size = Vector3.one * (2f * radius);
			float length = System.Math.Max(height, 2f * radius);
			if (direction == 0)
				size.x = length;
			else if (direction == 1)
				size.y = length;
			else
				size.z = length;
		}
	}

	public enum ForceMode
	{
		Acceleration = 5
	}

	public enum RigidbodyConstraints
	{
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotation = 112
	}

	public sealed class Rigidbody : Component
	{
		Vector3 _acceleration;
		Vector3? _movePosition;
		/// <summary>How far the last step's velocity moved the body.</summary>
		internal Vector3 _lastMove;

		public Vector3 velocity { get; set; }
		public Vector3 position { get { return transform.position; } }
		public RigidbodyConstraints constraints { internal get; set; }
		public bool isKinematic { internal get; set; }
		public bool useGravity { internal get; set; } = true;
		public float mass { get; internal set; } = 1f;

		public bool freezeRotation
		{
			internal get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
		}

		/// <summary>Acceleration (the game's only mode): applied, without the mass, at the next fixed step.</summary>
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (!isKinematic)
				_acceleration += force;
		}

		/// <summary>The stand-in does not turn bodies.</summary>
		public void AddTorque(float x, float y, float z)
		{
		}

		/// <summary>The body moves there at the next fixed step.</summary>
		public void MovePosition(Vector3 position)
		{
			_movePosition = position;
		}

		/// <summary>True when the position along the axis (0 = x, 1 = y, 2 = z) is frozen.</summary>
		internal bool IsFrozen(int axis)
		{
			return (constraints & (RigidbodyConstraints)(2 << axis)) != 0;
		}

		/// <summary>One fixed step: MovePosition, then forces, gravity and constraints, then the move.</summary>
		internal void Integrate(float dt)
		{
			if (_movePosition.HasValue)
			{
				transform.position = _movePosition.Value;
				_movePosition = null;
			}
			Vector3 v = velocity + _acceleration * dt;
			_acceleration = Vector3.zero;
			_lastMove = Vector3.zero;
			if (isKinematic)
				return;
			if (useGravity)
				v += Physics.gravity * dt;
			if (IsFrozen(0))
				v.x = 0f;
			if (IsFrozen(1))
				v.y = 0f;
			if (IsFrozen(2))
				v.z = 0f;
			velocity = v;
			_lastMove = v * dt;
			transform.position += _lastMove;
		}
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
	}

	public class Collision
	{
		internal Collider collider;
		internal Rigidbody rigidbody;
		internal ContactPoint[] _contacts;

		internal Collision(Collider collider, Rigidbody rigidbody, ContactPoint[] contacts)
		{
			this.collider = collider;
			this.rigidbody = rigidbody;
			_contacts = contacts;
		}

		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider.transform; } }
		public ContactPoint[] contacts { get { return _contacts; } }
	}

	public class Joint : Component
	{
	}

	public enum ConfigurableJointMotion
	{
		Locked = 0,
		Free = 2
	}

	public sealed class ConfigurableJoint : Joint
	{
		public ConfigurableJointMotion xMotion { set { } }
		public ConfigurableJointMotion yMotion { set { } }
		public ConfigurableJointMotion zMotion { set { } }
		public ConfigurableJointMotion angularXMotion { set { } }
		public ConfigurableJointMotion angularYMotion { set { } }
		public ConfigurableJointMotion angularZMotion { set { } }
	}

	public class Physics
	{
		static readonly Vector3 DefaultGravity = new Vector3(0f, -9.81f, 0f);
		static readonly HashSet<(Collider, Collider)> _ignored = new HashSet<(Collider, Collider)>();

		Physics()
		{
		}

		public static Vector3 gravity { get; internal set; } = DefaultGravity;

		internal static void ResetEngineState()
		{
			gravity = DefaultGravity;
			_ignored.Clear();
			_contacts.Clear();
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2)
		{
			IgnoreCollision(collider1, collider2, true);
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			if (ignore)
			{
				_ignored.Add((collider1, collider2));
				_ignored.Add((collider2, collider1));
			}
			else
			{
				_ignored.Remove((collider1, collider2));
				_ignored.Remove((collider2, collider1));
			}
		}

		internal static bool IsIgnored(Collider a, Collider b)
		{
			return _ignored.Contains((a, b));
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			return Raycast(ray, out hitInfo, distance, -1);
		}

		/// <summary>The nearest box the ray enters within the distance (not one it starts inside), triggers included.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in Object.AllLive<Collider>())
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				float t;
				if (!RayEnters(ray, c.bounds, out t) || t > distance || (found && t >= hitInfo.distance))
					continue;
				Rigidbody body = c.AttachedBody();
				hitInfo = new RaycastHit { point = ray.origin + ray.direction * t, distance = t, transform = body != null ? body.transform : c.transform };
				found = true;
			}
			return found;
		}

		/// <summary>Slab test: the distance at which the ray enters the box; false when it misses or starts inside.</summary>
		static bool RayEnters(Ray ray, Bounds box, out float enter)
		{
			Vector3 o = ray.origin, d = ray.direction, lo = box.min, hi = box.max;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int k = 0; k < 3; k++)
			{
				float ok = Axis(o, k), dk = Axis(d, k), lk = Axis(lo, k), hk = Axis(hi, k);
				if (Mathf.Abs(dk) < 1E-08f)
				{
					if (ok < lk || ok > hk)
					{
						enter = 0f;
						return false;
					}
					continue;
				}
				float t1 = (lk - ok) / dk, t2 = (hk - ok) / dk;
				near = System.Math.Max(near, System.Math.Min(t1, t2));
				far = System.Math.Min(far, System.Math.Max(t1, t2));
			}
			enter = near;
			return near <= far && near >= 0f;
		}

		static float Axis(Vector3 v, int k)
		{
			return k == 0 ? v.x : k == 1 ? v.y : v.z;
		}

		static Vector3 AxisVector(int k, float length)
		{
			return new Vector3(k == 0 ? length : 0f, k == 1 ? length : 0f, k == 2 ? length : 0f);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			Vector3 d = end - start;
			return Raycast(new Ray(start, d), out hitInfo, d.magnitude, layerMask);
		}

		/// <summary>A pair of colliders in contact during the last step.</summary>
		sealed class Contact
		{
			internal Collider a, b;
			internal bool trigger;
			/// <summary>From b toward a along the contact's axis, and the reverse.</summary>
			internal Vector3 normal, reverse;
			internal Vector3 point;
		}

		/// <summary>Gap under which two solid boxes still count as touching, so a resting body stays in contact.</summary>
		const float ContactSkin = 0.01f;

		static Dictionary<(Collider, Collider), Contact> _contacts = new Dictionary<(Collider, Collider), Contact>();

		/// <summary>One fixed step of the bodies and their contacts; called by the host after each FixedUpdate.</summary>
		internal static void Step(float dt)
		{
			foreach (Rigidbody body in Object.AllLive<Rigidbody>().ToList())
				body.Integrate(dt);

			List<Collider> colliders = Object.AllLive<Collider>().Where(c => c.enabled).ToList();
			var bodies = colliders.Select(c => c.AttachedBody()).ToList();
			var boxes = colliders.Select(c => c.bounds).ToList();
			var now = new Dictionary<(Collider, Collider), Contact>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Rigidbody ba = bodies[i], bb = bodies[j];
					if ((ba == null && bb == null) || ba == bb || IsIgnored(colliders[i], colliders[j]))
						continue;
					bool trigger = colliders[i].isTrigger || colliders[j].isTrigger;
					// As in Unity, solid contacts need a dynamic body: kinematic and static colliders pass through each other.
					if (!trigger && !(ba != null && !ba.isKinematic) && !(bb != null && !bb.isKinematic))
						continue;
					if (ba != null)
						boxes[i] = colliders[i].bounds;
					if (bb != null)
						boxes[j] = colliders[j].bounds;
					Contact contact = Touch(colliders[i], colliders[j], ba, bb, boxes[i], boxes[j], trigger);
					if (contact != null)
						now[(colliders[i], colliders[j])] = contact;
				}
			}

			var previous = _contacts;
			_contacts = now;
			foreach (var pair in previous)
			{
				Contact old = pair.Value;
				if (now.ContainsKey(pair.Key) || !old.a || !old.b
					|| !old.a.gameObject.activeInHierarchy || !old.b.gameObject.activeInHierarchy)
					continue;
				Send(old, old.trigger ? "OnTriggerExit" : "OnCollisionExit");
			}
			foreach (var pair in now)
			{
				Contact c = pair.Value;
				bool wasTouching = previous.ContainsKey(pair.Key);
				if (c.trigger)
				{
					if (!wasTouching)
						Send(c, "OnTriggerEnter");
				}
				else
					Send(c, wasTouching ? "OnCollisionStay" : "OnCollisionEnter");
			}
		}

		/// <summary>The contact of two boxes, or null; a dynamic body in a solid contact is pushed out and loses its velocity into the other.</summary>
		static Contact Touch(Collider a, Collider b, Rigidbody ba, Rigidbody bb, Bounds boxA, Bounds boxB, bool trigger)
		{
			float skin = trigger ? 0f : ContactSkin;
			bool dynA = !trigger && ba != null && !ba.isKinematic, dynB = !trigger && bb != null && !bb.isKinematic;
			Vector3 moveA = dynA ? ba._lastMove : Vector3.zero, moveB = dynB ? bb._lastMove : Vector3.zero;
			int axis = -1, rank = -1;
			float least = float.PositiveInfinity;
			for (int k = 0; k < 3; k++)
			{
				float overlap = Overlap(boxA, boxB, k, 0f, 0f);
				if (overlap < -skin)
					return null;
				// The push goes along an axis that a moving body may move on, preferably one on which the
				// boxes were apart before this step's move (so a body landing near an edge lands on it).
				bool movable = (dynA && !ba.IsFrozen(k)) || (dynB && !bb.IsFrozen(k));
				bool apart = Overlap(boxA, boxB, k, Axis(moveA, k), Axis(moveB, k)) < 0.001f;
				int r = (movable ? 2 : 0) + (apart ? 1 : 0);
				if (r > rank || (r == rank && overlap < least))
				{
					axis = k;
					rank = r;
					least = overlap;
				}
			}
			float side = Axis(boxA.center, axis) >= Axis(boxB.center, axis) ? 1f : -1f;
			var contact = new Contact { a = a, b = b, trigger = trigger, normal = AxisVector(axis, side), reverse = AxisVector(axis, -side) };
			if (trigger)
				return contact;
			if (least > 0f)
			{
				float share = dynA && dynB ? 0.5f : 1f;
				if (dynA && !ba.IsFrozen(axis))
					ba.transform.position += contact.normal * (least * share);
				if (dynB && !bb.IsFrozen(axis))
					bb.transform.position += contact.reverse * (least * share);
				boxA = a.bounds;
				boxB = b.bounds;
			}
			if (dynA)
				ba.velocity = Stop(ba.velocity, contact.normal, ba.freezeRotation);
			if (dynB)
				bb.velocity = Stop(bb.velocity, contact.reverse, bb.freezeRotation);
			// The point lies in the middle of the touching faces, on the face between the two boxes.
			Vector3 lo = Vector3.Max(boxA.min, boxB.min), hi = Vector3.Min(boxA.max, boxB.max);
			Vector3 point = (lo + hi) * 0.5f;
			float face = side > 0f ? (Axis(boxA.min, axis) + Axis(boxB.max, axis)) * 0.5f : (Axis(boxA.max, axis) + Axis(boxB.min, axis)) * 0.5f;
			contact.point = point - AxisVector(axis, Axis(point, axis) - face);
			return contact;
		}

		/// <summary>The overlap of two boxes along an axis, each first moved back by its shift.</summary>
		static float Overlap(Bounds a, Bounds b, int k, float shiftA, float shiftB)
		{
			return System.Math.Min(Axis(a.max, k) - shiftA, Axis(b.max, k) - shiftB) - System.Math.Max(Axis(a.min, k) - shiftA, Axis(b.min, k) - shiftB);
		}

		/// <summary>Sliding friction of the default material (PhysX: 0.6).</summary>
		const float Friction = 0.6f;

		/// <summary>
		/// The velocity without its part against the normal (moving into the other collider). A body that
		/// cannot rotate slides: its speed along the contact loses friction times the speed stopped, so it
		/// comes to rest on a floor; a free body would roll on (the stand-in does not turn it) and keeps it.
		/// </summary>
		static Vector3 Stop(Vector3 velocity, Vector3 normal, bool slides)
		{
			float into = Vector3.Dot(velocity, normal);
			if (into >= 0f)
				return velocity;
			if (!slides)
				return velocity - normal * into;
			Vector3 slide = velocity - normal * into;
			float speed = slide.magnitude;
			return speed > 0f ? slide * (System.Math.Max(0f, speed + Friction * into) / speed) : slide;
		}

		/// <summary>Each side gets the other's Collider (triggers) or Collision, on its own object and on its body's object.</summary>
		static void Send(Contact c, string message)
		{
			SendTo(c.a, c.b, c.normal, c.point, c.trigger, message);
			SendTo(c.b, c.a, c.reverse, c.point, c.trigger, message);
		}

		static void SendTo(Collider receiver, Collider other, Vector3 normal, Vector3 point, bool trigger, string message)
		{
			if (!receiver || !other)
				return;
			object arg = other;
			if (!trigger)
				arg = new Collision(other, other.AttachedBody(), new[] { new ContactPoint { point = point, normal = normal } });
			GameObject own = receiver.gameObject;
			Rigidbody body = receiver.AttachedBody();
			own.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			if (body != null && body.gameObject != own && body.gameObject)
				body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}

// Stand-in for the Unity engine's physics types (Collider and its shapes, Rigidbody, Collision,
// ContactPoint, Physics, joints). Colliders are axis-aligned boxes from their shape, scaled by the world
// scale around the object's position. State only for now: the gameplay issue gives Step and the casts
// their behaviour.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger { internal get; set; }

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
				Vector3 scale = transform.lossyScale;
				return new Bounds(transform.position + Vector3.Scale(center, scale), Vector3.Abs(Vector3.Scale(size, scale)));
			}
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
		internal Vector3 angularVelocity;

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

		/// <summary>Acceleration: the velocity changes by force * one fixed step.</summary>
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (!isKinematic)
				velocity += force * Time.fixedDeltaTime;
		}

		public void AddTorque(float x, float y, float z)
		{
			if (!isKinematic)
				angularVelocity += new Vector3(x, y, z) * (Time.fixedDeltaTime / mass);
		}

		public void MovePosition(Vector3 position)
		{
			transform.position = position;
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
		public ConfigurableJointMotion xMotion { internal get; set; } = ConfigurableJointMotion.Free;
		public ConfigurableJointMotion yMotion { internal get; set; } = ConfigurableJointMotion.Free;
		public ConfigurableJointMotion zMotion { internal get; set; } = ConfigurableJointMotion.Free;
		public ConfigurableJointMotion angularXMotion { internal get; set; } = ConfigurableJointMotion.Free;
		public ConfigurableJointMotion angularYMotion { internal get; set; } = ConfigurableJointMotion.Free;
		public ConfigurableJointMotion angularZMotion { internal get; set; } = ConfigurableJointMotion.Free;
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

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			Vector3 d = end - start;
			return Raycast(new Ray(start, d), out hitInfo, d.magnitude, layerMask);
		}

		/// <summary>One fixed step of the bodies and their contacts; called by the host after each FixedUpdate.</summary>
		internal static void Step(float dt)
		{
		}
	}
}

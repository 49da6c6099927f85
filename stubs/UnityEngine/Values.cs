// Stand-in for the Unity engine's value types and math (Vector2, Vector3, Quaternion, Color, Rect, Bounds,
// Ray, RaycastHit, Mathf, Random), with Unity's conventions: degrees, Euler order Z then X then Y,
// clamped Lerp, and a Random with a fixed seed.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's Vector2, this stub defines no == or != operators and no Equals override.
	/// Using == on two Vector2 values therefore does not compile, and Equals falls back to the
	/// default field-by-field value comparison rather than Unity's approximate one.
	/// </summary>
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }

		public static float Distance(Vector2 a, Vector2 b)
		{
			return Mathf.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }

		public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return Mathf.Sqrt(sqrMagnitude); } }

		public Vector3 normalized
		{
			get
			{
				float m = magnitude;
				return m > 1E-05f ? this / m : zero;
			}
		}

		public void Set(float newX, float newY, float newZ)
		{
			x = newX;
			y = newY;
			z = newZ;
		}

		public void Scale(Vector3 scale)
		{
			x *= scale.x;
			y *= scale.y;
			z *= scale.z;
		}

		internal static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		internal static Vector3 Abs(Vector3 a) { return new Vector3(Mathf.Abs(a.x), Mathf.Abs(a.y), Mathf.Abs(a.z)); }

		public static Vector3 Lerp(Vector3 from, Vector3 to, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector3(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t, from.z + (to.z - from.z) * t);
		}

		/// <summary>Turns the direction along the arc and interpolates the length, as Unity does.</summary>
		public static Vector3 Slerp(Vector3 from, Vector3 to, float t)
		{
			t = Mathf.Clamp01(t);
			float ma = from.magnitude, mb = to.magnitude;
			if (ma < 1E-05f || mb < 1E-05f)
				return Lerp(from, to, t);
			Vector3 a = from / ma, b = to / mb;
			float dot = Mathf.Clamp(Dot(a, b), -1f, 1f);
			Vector3 ortho = b - a * dot;
			if (ortho.sqrMagnitude < 1E-10f)
			{
				if (dot > 0f)
					return Lerp(from, to, t);
				ortho = Cross(a, Mathf.Abs(a.x) < 0.9f ? right : up);
			}
			float angle = (float)Math.Acos(dot) * t;
			return (a * (float)Math.Cos(angle) + ortho.normalized * (float)Math.Sin(angle)) * Mathf.Lerp(ma, mb, t);
		}

		public static float Angle(Vector3 from, Vector3 to)
		{
			float m = Mathf.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
			if (m < 1E-15f)
				return 0f;
			return Mathf.Acos(Mathf.Clamp(Dot(from, to) / m, -1f, 1f)) * Mathf.Rad2Deg;
		}

		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

		public static Vector3 Max(Vector3 a, Vector3 b)
		{
			return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
		}

		public static Vector3 Min(Vector3 a, Vector3 b)
		{
			return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		// Unity compares vectors approximately.
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public override bool Equals(object other)
		{
			return other is Vector3 && x.Equals(((Vector3)other).x) && y.Equals(((Vector3)other).y) && z.Equals(((Vector3)other).z);
		}

		public override int GetHashCode() { return HashCode.Combine(x, y, z); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Quaternion
	{
		/// <summary>
		/// The components are internal here, whereas Unity's Quaternion exposes x, y, z and w as
		/// public fields, so code outside this assembly cannot read or set them directly.
		/// </summary>
		internal float x;
		internal float y;
		internal float z;
		internal float w;

		internal Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		internal static Quaternion AngleAxis(float degrees, Vector3 axis)
		{
			float half = degrees * Mathf.Deg2Rad * 0.5f;
			Vector3 a = axis.normalized * (float)Math.Sin(half);
			return new Quaternion(a.x, a.y, a.z, (float)Math.Cos(half));
		}

		/// <summary>Rotates z degrees around z, then x around x, then y around y.</summary>
		public static Quaternion Euler(float x, float y, float z)
		{
			return Mul(AngleAxis(y, Vector3.up), Mul(AngleAxis(x, Vector3.right), AngleAxis(z, Vector3.forward)));
		}

		public Vector3 eulerAngles
		{
			get
			{
				float m12 = 2f * (y * z - x * w);
				float ex, ey, ez;
				if (Math.Abs(m12) < 0.99999f)
				{
					ex = (float)Math.Asin(-m12);
					ey = (float)Math.Atan2(2f * (x * z + y * w), 1f - 2f * (x * x + y * y));
					ez = (float)Math.Atan2(2f * (x * y + z * w), 1f - 2f * (x * x + z * z));
				}
				else
				{
					ex = m12 < 0f ? Mathf.PI / 2f : -Mathf.PI / 2f;
					ey = (float)Math.Atan2(-2f * (x * z - y * w), 1f - 2f * (y * y + z * z));
					ez = 0f;
				}
				return new Vector3(Degrees360(ex), Degrees360(ey), Degrees360(ez));
			}
			set { this = Euler(value.x, value.y, value.z); }
		}

		static float Degrees360(float radians)
		{
			float d = Mathf.Repeat(radians * Mathf.Rad2Deg, 360f);
			return d >= 360f ? 0f : d;
		}

		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			Vector3 f = fromDirection.normalized, t = toDirection.normalized;
			float dot = Vector3.Dot(f, t);
			if (dot < -0.999999f)
			{
				Vector3 axis = Vector3.Cross(f, Mathf.Abs(f.x) < 0.9f ? Vector3.right : Vector3.up);
				return AngleAxis(180f, axis);
			}
			Vector3 c = Vector3.Cross(f, t);
			return Normalize(new Quaternion(c.x, c.y, c.z, 1f + dot));
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (dot < 0f)
			{
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
				dot = -dot;
			}
			float wa = 1f - t, wb = t;
			if (dot < 0.9995f)
			{
				float theta = (float)Math.Acos(dot), sin = (float)Math.Sin(theta);
				wa = (float)Math.Sin(wa * theta) / sin;
				wb = (float)Math.Sin(wb * theta) / sin;
			}
			return Normalize(new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb));
		}

		internal static Quaternion Normalize(Quaternion q)
		{
			float m = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return m < 1E-06f ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}

		internal static Quaternion Mul(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		internal static Vector3 Rotate(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = 2f * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}

		internal static Quaternion Inverse(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			return n < 1E-12f ? identity : new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}

	public struct Color
	{
		/// <summary>
		/// r, g and b are internal here, while Unity's Color makes all four channels public, so
		/// only the alpha channel is reachable from outside this assembly.
		/// </summary>
		internal float r;
		internal float g;
		internal float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }

		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public struct Rect
	{
		internal float x;
		internal float y;
		internal float width;
		internal float height;

		public Rect(float left, float top, float width, float height)
		{
			x = left;
			y = top;
			this.width = width;
			this.height = height;
		}

		internal bool Contains(Vector2 p)
		{
			return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
		}

		public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
	}

	public struct Bounds
	{
		internal Vector3 center;
		internal Vector3 extents;

		internal Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			extents = size * 0.5f;
		}

		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
	}

	public struct Ray
	{
		Vector3 _origin;
		Vector3 _direction;

		internal Ray(Vector3 origin, Vector3 direction)
		{
			_origin = origin;
			_direction = direction.normalized;
		}

		public Vector3 origin { get { return _origin; } set { _origin = value; } }
		public Vector3 direction { get { return _direction; } set { _direction = value.normalized; } }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get; internal set; }
	}

	public struct Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int value) { return Math.Abs(value); }
		public static float Acos(float f) { return (float)Math.Acos(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }

		/// <summary>1 for zero and positive values, -1 for negative ones (Unity's rule).</summary>
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }

		/// <summary>Rounds half to even, as Unity's Mathf.Round does.</summary>
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		/// <summary>
		/// Only the int overload of Max and the float overload of Min exist here, while Unity's
		/// Mathf offers both int and float forms of each, plus params-array forms.
		/// </summary>
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Min(float a, float b) { return a < b ? a : b; }

		public static float Clamp(float value, float min, float max)
		{
			return value < min ? min : value > max ? max : value;
		}

		internal static float Clamp01(float value) { return Clamp(value, 0f, 1f); }

		public static float Lerp(float from, float to, float t) { return from + (to - from) * Clamp01(t); }

		public static float LerpAngle(float a, float b, float t)
		{
			float delta = Repeat(b - a, 360f);
			if (delta > 180f)
				delta -= 360f;
			return a + delta * Clamp01(t);
		}

		internal static float Repeat(float t, float length)
		{
			return Clamp(t - (float)Math.Floor(t / length) * length, 0f, length);
		}
	}

	public sealed class Random
	{
		/// <summary>
		/// The generator always starts from this fixed seed, so every run draws the same sequence,
		/// unlike Unity, whose default seed differs from run to run.
		/// </summary>
		const int Seed = 12345;
		static System.Random _random = new System.Random(Seed);

		Random() { }

		/// <summary>
		/// This helper has no counterpart in Unity's public Random. It builds a new generator from
		/// the same fixed seed, so the draws that follow repeat the sequence from its start.
		/// </summary>
		internal static void ResetEngineState() { _random = new System.Random(Seed); }

		/// <summary>A float between min and max, both included.</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * (float)(_random.Next() / (double)(int.MaxValue - 1));
		}

		/// <summary>An int from min up to max, max excluded (min when the range is empty).</summary>
		public static int Range(int min, int max)
		{
			return max > min ? _random.Next(min, max) : min;
		}
	}
}

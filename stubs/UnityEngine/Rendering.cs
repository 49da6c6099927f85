// Stand-in for the Unity engine's rendering types (Renderer, MeshRenderer, Material, Shader, Texture,
// Texture2D, Font, TextAsset, Mesh, MeshFilter, TextMesh, Camera, AssetBundle). Nothing is drawn: they
// keep their state, and the camera maps screen and world points for an orthographic view along +z.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material _material;

		public bool enabled { internal get; set; } = true;

		/// <summary>Reading it gives this renderer its own copy of a material it shares, as in Unity.</summary>
		public Material material
		{
			get
			{
				if (_material == null)
					_material = new Material();
				else if (_material._owner != this)
					_material = _material.Copy();
				_material._owner = this;
				return _material;
			}
			set { _material = value; }
		}

		/// <summary>The mesh's box (a unit box without one), scaled by the world scale, around the position.</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 center = Vector3.zero, size = Vector3.one;
				MeshFilter filter = GetComponent<MeshFilter>();
				Mesh mesh = filter == null ? null : filter._mesh;
				if (mesh != null && mesh._vertices.Length > 0)
				{
					Vector3 lo = mesh._vertices[0], hi = lo;
					foreach (Vector3 v in mesh._vertices)
					{
						lo = Vector3.Min(lo, v);
						hi = Vector3.Max(hi, v);
					}
					center = (lo + hi) * 0.5f;
					size = hi - lo;
				}
				return transform.WorldBox(center, size);
			}
		}

		static HashSet<Renderer> _visible = new HashSet<Renderer>();

		/// <summary>Called by the host once a frame: a renderer whose bounds enter or leave the main camera's
		/// orthographic view gets OnBecameVisible or OnBecameInvisible. Disabled renderers are not visible.</summary>
		internal static void UpdateVisibility()
		{
			var now = new HashSet<Renderer>();
			Camera cam = Camera.main;
			if (cam != null)
			{
				Vector3 c = cam.transform.position;
				float halfHeight = cam.orthographicSize, halfWidth = cam.orthographicSize * cam.aspect;
				foreach (Renderer r in AllLive<Renderer>())
				{
					if (!r.enabled)
						continue;
					Bounds b = r.bounds;
					if (b.max.x >= c.x - halfWidth && b.min.x <= c.x + halfWidth && b.max.y >= c.y - halfHeight && b.min.y <= c.y + halfHeight)
						now.Add(r);
				}
			}
			var before = _visible;
			_visible = now;
			foreach (Renderer r in before)
				if (!now.Contains(r) && r)
					r.gameObject.SendMessage("OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
			foreach (Renderer r in now)
				if (!before.Contains(r) && r)
				{
					Host.StartScripts(r.gameObject);
					r.gameObject.SendMessage("OnBecameVisible", SendMessageOptions.DontRequireReceiver);
				}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Material : Object
	{
		internal Renderer _owner;
		internal Dictionary<string, Color> _colors = new Dictionary<string, Color>();
		internal Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
		internal Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();

		internal Material()
		{
		}

		internal Material Copy()
		{
			var copy = (Material)MemberwiseClone();
			copy._owner = null;
			copy._colors = new Dictionary<string, Color>(_colors);
			copy._textures = new Dictionary<string, Texture>(_textures);
			copy._offsets = new Dictionary<string, Vector2>(_offsets);
			return copy;
		}

		public Color color
		{
			internal get { return _colors.TryGetValue("_Color", out Color c) ? c : Color.white; }
			set { _colors["_Color"] = value; }
		}

		public Texture mainTexture
		{
			get { return _textures.TryGetValue("_MainTex", out Texture t) ? t : null; }
			set { _textures["_MainTex"] = value; }
		}

		public Shader shader { set { } }

		public void SetColor(string propertyName, Color color) { _colors[propertyName] = color; }
		public void SetTexture(string propertyName, Texture texture) { _textures[propertyName] = texture; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { _offsets[propertyName] = offset; }
		public void SetTextureScale(string propertyName, Vector2 scale) { }
	}

	public sealed class Shader : Object
	{
		Shader()
		{
		}

		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}

	public class Texture : Object
	{
		internal int width;
		internal int height;

		internal Texture()
		{
		}
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>Nothing is drawn here, so no pixel is kept.</summary>
		public void SetPixel(int x, int y, Color color) { }

		public void Apply() { }
	}

	public sealed class Font : Object
	{
		Material _material = new Material();

		internal Font()
		{
		}

		public Material material { get { return _material; } }
	}

	public class TextAsset : Object
	{
		string _text;

		internal TextAsset(string text)
		{
			_text = text;
		}

		public string text { get { return _text; } }
	}

	public sealed class Mesh : Object
	{
		internal MeshFilter _owner;
		internal Vector3[] _vertices = new Vector3[0];
		internal int[] _triangles = new int[0];
		internal Color[] _colors = new Color[0];

		public Mesh()
		{
		}

		internal Mesh Copy()
		{
			var copy = (Mesh)MemberwiseClone();
			copy._owner = null;
			return copy;
		}

		public Vector3[] vertices { set { _vertices = (Vector3[])value.Clone(); } }
		public Vector2[] uv { set { } }
		public int[] triangles { set { _triangles = (int[])value.Clone(); } }
		public Color[] colors { set { _colors = (Color[])value.Clone(); } }
		public int vertexCount { get { return _vertices.Length; } }

		public void Clear()
		{
			_vertices = new Vector3[0];
			_triangles = new int[0];
			_colors = new Color[0];
		}
	}

	public sealed class MeshFilter : Component
	{
		internal Mesh _mesh;

		/// <summary>Reading it gives this filter its own copy of a mesh it shares, as in Unity.</summary>
		public Mesh mesh
		{
			get
			{
				if (_mesh != null && _mesh._owner != this)
				{
					_mesh = _mesh.Copy();
					_mesh._owner = this;
				}
				return _mesh;
			}
			set
			{
				_mesh = value;
				if (value != null && value._owner == null)
					value._owner = this;
			}
		}
	}

	public sealed class TextMesh : Component
	{
		public string text { internal get; set; } = "";
		public Font font { set { } }
	}

	public sealed class Camera : Behaviour
	{
		float? _aspect;

		/// <summary>The first live, enabled camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in AllLive<Camera>())
					if (c.enabled && c.gameObject.tag == "MainCamera")
						return c;
				return null;
			}
		}

		public float orthographicSize { get; set; } = 5f;

		public float aspect
		{
			internal get { return _aspect ?? Screen.width / (float)Screen.height; }
			set { _aspect = value; }
		}

		/// <summary>Orthographic camera looking along +z: the ray starts at the point on the camera's plane.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 c = transform.position;
			float x = (position.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect;
			float y = (position.y / Screen.height - 0.5f) * 2f * orthographicSize;
			return new Ray(new Vector3(c.x + x, c.y + y, c.z), Vector3.forward);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 d = position - transform.position;
			return new Vector3((d.x / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
				(d.y / (2f * orthographicSize) + 0.5f) * Screen.height, d.z);
		}
	}

	public sealed class AssetBundle : Object
	{
		AssetBundle()
		{
		}
	}
}

// UnityEngine stand-in: the orthographic Camera, renderers, meshes and materials that keep
// their data and draw nothing, TextMesh with a fixed-width font, 2D and 3D box colliders,
// ParticleSystem, and the phone's keyboard and Java bridge, which print what they are asked.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 6.83f;
		public int cullingMask = -1;

		public float aspect { get { return Screen.width / (float)Screen.height; } }

		/// <summary>The enabled camera tagged MainCamera on an active object.</summary>
		public static Camera main
		{
			get { return Engine.SceneObjects().Where(g => g.activeInHierarchy && g.tag == "MainCamera").SelectMany(g => g.GetComponents<Camera>()).FirstOrDefault(c => c.enabled); }
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 o = transform.position;
			return new Vector3(o.x + (p.x / Screen.width * 2f - 1f) * orthographicSize * aspect,
				o.y + (p.y / Screen.height * 2f - 1f) * orthographicSize, o.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 o = transform.position;
			return new Vector3(((p.x - o.x) / (orthographicSize * aspect) + 1f) / 2f * Screen.width,
				((p.y - o.y) / orthographicSize + 1f) / 2f * Screen.height, p.z - o.z);
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Material(Shader shader) { }
		public Material(Material source) { color = source.color; name = source.name; }
	}

	public enum HideFlags { DontSave = 4, HideAndDontSave = 13 }

	public class Mesh : Object
	{
		public HideFlags hideFlags;
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector4[] tangents = new Vector4[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public Bounds bounds;

		public Color32[] colors32
		{
			get { return colors.Select(c => (Color32)c).ToArray(); }
			set { colors = value.Select(c => (Color)c).ToArray(); }
		}

		public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; tangents = new Vector4[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; bounds = new Bounds(); }
		public void SetTriangles(int[] indices, int submesh) { triangles = indices; }
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		[NonSerialized] Material instance;

		/// <summary>Like Unity, the renderer's own copy of its shared material.</summary>
		public Material material
		{
			get
			{
				if (instance == null || instance != sharedMaterial) instance = sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null);
				return instance;
			}
			set { instance = sharedMaterial = value; }
		}

		/// <summary>World bounds: the text's extent for a TextMesh, else the mesh's bounds.</summary>
		public Bounds bounds
		{
			get
			{
				TextMesh text = GetComponent<TextMesh>();
				if (text != null) return text.WorldBounds();
				MeshFilter f = GetComponent<MeshFilter>();
				Bounds local = f != null && f.sharedMesh != null ? f.sharedMesh.bounds : new Bounds();
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(local.center), new Vector3(Math.Abs(local.size.x * s.x), Math.Abs(local.size.y * s.y), Math.Abs(local.size.z * s.z)));
			}
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }

	public enum FontStyle { Normal }

	public struct CharacterInfo
	{
		public int index;
		public float width;
		public int size;
		public FontStyle style;
	}

	/// <summary>A font whose every glyph is Font.GlyphWidth wide.</summary>
	public class Font : Object
	{
		public const float GlyphWidth = 10f;
		public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal) { }
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size = 0, FontStyle style = FontStyle.Normal)
		{
			info = new CharacterInfo { index = ch, width = GlyphWidth, size = size, style = style };
			return true;
		}
	}

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		static readonly Font defaultFont = new Font { name = "Arial" };
		public string text = "";
		public Color color = Color.white;
		public float characterSize = 1f;
		public int fontSize;
		public FontStyle fontStyle;
		public Font font = defaultFont;

		// A glyph is GlyphWidth * 0.384 world units at character size 1, the width that Str's
		// measures (its factor 0.1 / 0.26041666) give; a line is as high as two glyphs are wide.
		internal Bounds WorldBounds()
		{
			string[] lines = (text ?? "").Split('\n');
			float unit = Font.GlyphWidth * characterSize * 0.1f / 0.26041666f;
			Vector3 s = transform.lossyScale;
			Vector3 size = new Vector3(lines.Max(l => l.Length) * unit * Math.Abs(s.x), lines.Length * unit * 2f * Math.Abs(s.y), 0f);
			// Anchored at its upper left corner, TextMesh's default.
			return new Bounds(transform.position + new Vector3(size.x / 2f, -size.y / 2f, 0f), size);
		}
	}

	public class Collider : Component { }
	public class BoxCollider : Collider { public Vector3 center = Vector3.zero, size = Vector3.one; }

	public class Collider2D : Behaviour
	{
		public virtual bool OverlapPoint(Vector2 point) { return false; }
	}

	/// <summary>A box in the object's plane, centred on its position plus the offset, scaled with it.</summary>
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public Vector2 center = Vector2.zero;
		public override bool OverlapPoint(Vector2 point)
		{
			if (!enabled || !gameObject.activeInHierarchy) return false;
			Vector3 local = transform.InverseTransformPoint(point);
			return Math.Abs(local.x - center.x) <= size.x / 2f && Math.Abs(local.y - center.y) <= size.y / 2f;
		}
	}

	public class ParticleSystem : Component
	{
		public bool playOnAwake = true, loop;
		public float duration = 1f;
		[NonSerialized] bool playing;
		[NonSerialized] float startedAt;
		public void Play() { playing = true; startedAt = Time.time; }
		public void Stop() { playing = false; }
		public void Clear() { }
		public bool IsAlive(bool withChildren) { return playing && (loop || Time.time - startedAt < duration); }
	}

	public enum TouchScreenKeyboardType { Default }

	/// <summary>The phone's keyboard: the host's Type fills the open keyboard and presses done.</summary>
	public class TouchScreenKeyboard
	{
		static TouchScreenKeyboard open;
		public static bool hideInput;
		public string text;
		public bool done, wasCanceled;
		bool activeValue;
		public bool active
		{
			get { return activeValue; }
			set { activeValue = value; if (!value && open == this) open = null; }
		}

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string placeholder = "")
		{
			open = new TouchScreenKeyboard { text = text, activeValue = true };
			Engine.Print("[keyboard] open \"" + text + "\"");
			return open;
		}

		/// <summary>The host's typing: replaces the text of the open keyboard and closes it as done.</summary>
		public static bool Type(string text)
		{
			if (open == null) return false;
			open.text = text; open.done = true; open.activeValue = false;
			open = null;
			return true;
		}
	}

	public class AndroidJavaObject
	{
		protected readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		public T GetStatic<T>(string fieldName)
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + fieldName);
			return default(T);
		}
		public void CallStatic(string methodName, params object[] args) { Print(methodName, args); }

		// The app's own Java bridge prints each call; the activity is shown by name.
		void Print(string methodName, object[] args)
		{
			Engine.Print("[android] " + className + "." + methodName + "(" + string.Join(", ", args.Select(a =>
				a is AndroidJavaObject o ? o.className : a is string s ? "\"" + s + "\"" : Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture))) + ")");
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

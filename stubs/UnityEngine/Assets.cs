// UnityEngine stand-in: PlayerPrefs kept in a file, Resources.Load from the Resources folder
// (audio placeholders, text, prefab lists), the serialized-reference fill that stands in for
// Unity's scene and prefab data, and audio that prints instead of sounding.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string path;

		// The file is $PLAYERPREFS, else playerprefs.txt in the working directory; a line is
		// "type<TAB>key<TAB>value" with the key and a string value escaped.
		public static void Load()
		{
			path = Environment.GetEnvironmentVariable("PLAYERPREFS");
			if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "playerprefs.txt");
			values = new Dictionary<string, object>();
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				string key = Unescape(p[1]);
				if (p[0] == "int") values[key] = int.Parse(p[2], CultureInfo.InvariantCulture);
				else if (p[0] == "float") values[key] = float.Parse(p[2], CultureInfo.InvariantCulture);
				else values[key] = Unescape(p[2]);
			}
		}

		static Dictionary<string, object> Values { get { if (values == null) Load(); return values; } }

		public static void Save()
		{
			Dictionary<string, object> v = Values;
			File.WriteAllLines(path, v.Select(kv =>
				(kv.Value is int ? "int" : kv.Value is float ? "float" : "string") + "\t" + Escape(kv.Key) + "\t" +
				(kv.Value is string s ? Escape(s) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			System.Text.StringBuilder b = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }
		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void DeleteKey(string key) { Values.Remove(key); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		/// <summary>The Resources folder beside the program.</summary>
		public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		internal static void Reset() { loaded.Clear(); }

		public static Object Load(string path, Type type)
		{
			string key = type.Name + ":" + path;
			if (loaded.TryGetValue(key, out Object cached) && cached) return cached;
			Object result = null;
			string file = Path.Combine(folder, path);
			if (type == typeof(AudioClip) && File.Exists(file + ".wav")) result = LoadClip(file + ".wav");
			else if (type == typeof(TextAsset) && File.Exists(file + ".txt")) result = new TextAsset { text = File.ReadAllText(file + ".txt") };
			else if (type == typeof(GameObject) && File.Exists(file + ".prefab")) result = LoadPrefab(file + ".prefab");
			if (result == null) return null;
			result.name = Path.GetFileName(path);
			loaded[key] = result;
			return result;
		}

		// The clip's length is its data size over its byte rate, read from the WAV header.
		static AudioClip LoadClip(string file)
		{
			byte[] b = File.ReadAllBytes(file);
			int byteRate = BitConverter.ToInt32(b, 28);
			int at = 12, dataSize = 0;
			while (at + 8 <= b.Length)
			{
				string id = System.Text.Encoding.ASCII.GetString(b, at, 4);
				int size = BitConverter.ToInt32(b, at + 4);
				if (id == "data") { dataSize = Math.Min(size, b.Length - at - 8); break; }
				at += 8 + size + (size & 1);
			}
			return new AudioClip { length = byteRate > 0 ? dataSize / (float)byteRate : 0f };
		}

		// A prefab file lists the component types of its root, one a line.
		static GameObject LoadPrefab(string file)
		{
			Engine.BeginLoad();
			try
			{
				GameObject go = Engine.NewPrefab(Path.GetFileNameWithoutExtension(file));
				foreach (string line in File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
					go.AddComponent(Engine.FindType(line));
				Engine.Fill(go);
				return go;
			}
			finally { Engine.EndLoad(); }
		}
	}

	public static partial class Engine
	{
		/// <summary>Field types the fill leaves null because the code sets them itself.</summary>
		public static Func<Type, bool> FillSkips = t => false;
		/// <summary>Component types that the fill gives a spot of their own.</summary>
		public static Func<Type, bool> FillSpots = t => false;
		static int spots;

		public static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name) ?? a.GetTypes().FirstOrDefault(x => x.Name == name);
				if (t != null) return t;
			}
			throw new TypeLoadException("No type " + name);
		}

		/// <summary>
		/// The serialized-reference fill: a null reference field of a component refers to the
		/// component of that type on the same object, else to a new child named after the field
		/// holding it (filled the same way). Cameras, singletons, hidden fields and FillSkips stay
		/// null; FillSpots components made so get a world spot no other control shares.
		/// </summary>
		public static void Fill(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour)) continue;
				foreach (FieldInfo f in SerializedFields(c.GetType()))
				{
					if (f.IsDefined(typeof(HideInInspector), true) || f.IsInitOnly) continue;
					if (IsReference(f.FieldType))
					{
						if (ReferenceEquals(f.GetValue(c), null)) f.SetValue(c, Make(go, f.FieldType, f.Name));
					}
					else if (f.FieldType.IsArray && IsReference(f.FieldType.GetElementType()) && f.GetValue(c) is Array a)
					{
						for (int i = 0; i < a.Length; i++)
							if (ReferenceEquals(a.GetValue(i), null)) a.SetValue(Make(go, f.FieldType.GetElementType(), f.Name + i), i);
					}
				}
			}
		}

		static bool IsReference(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t); }

		static bool IsSingleton(Type t)
		{
			const BindingFlags all = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
			return t.GetFields(all).Any(f => f.FieldType == t) || t.GetProperties(all).Any(p => p.PropertyType == t);
		}

		static Object Make(GameObject go, Type type, string name)
		{
			if (typeof(Camera).IsAssignableFrom(type) || IsSingleton(type) || FillSkips(type)) return null;
			// Every object has a Transform, so a Transform field always names another object.
			if (type != typeof(GameObject) && type != typeof(Transform))
			{
				Component own = go.GetComponent(type);
				if (own != null) return own;
			}
			if (type == typeof(Collider2D)) type = typeof(BoxCollider2D);
			if (type == typeof(Renderer)) type = typeof(MeshRenderer);
			if (type.IsAbstract) return null;
			GameObject child = new GameObject(name);
			child.transform.parent = go.transform;
			child.transform.localPosition = Vector3.zero;
			child.transform.localRotation = Quaternion.identity;
			child.transform.localScale = Vector3.one;
			if (type == typeof(GameObject)) return child;
			Component made = type == typeof(Transform) ? child.transform : child.AddComponent(type);
			Fill(child);
			if (FillSpots(type)) child.transform.position = new Vector3(1000f + 10f * spots++, 1000f, 0f);
			return made;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop, playOnAwake = true;
		[NonSerialized] bool playing;
		[NonSerialized] float startedAt, pausedAt;

		string ClipName { get { return clip != null ? clip.name : "(none)"; } }
		public float time
		{
			get { return !playing ? pausedAt : clip == null ? 0f : loop ? (Time.realtimeSinceStartup - startedAt) % Math.Max(clip.length, 1e-6f) : Math.Min(Time.realtimeSinceStartup - startedAt, clip.length); }
			set { pausedAt = value; startedAt = Time.realtimeSinceStartup - value; }
		}
		public bool isPlaying { get { return playing && clip != null && (loop || Time.realtimeSinceStartup - startedAt < clip.length); } }

		public void Play()
		{
			startedAt = Time.realtimeSinceStartup - (playing ? 0f : pausedAt);
			pausedAt = 0f;
			playing = true;
			Engine.Print("[audio] play " + ClipName + (loop ? " (loop)" : ""));
		}
		public void Stop()
		{
			bool was = isPlaying;
			playing = false; pausedAt = 0f;
			if (was) Engine.Print("[audio] stop " + ClipName);
		}
		public void Pause()
		{
			if (!playing) return;
			pausedAt = time; playing = false;
			Engine.Print("[audio] pause " + ClipName);
		}
	}
}

// UnityEngine stand-in: Time, Screen, Input (fed by the host), Application, Debug and the
// device lines the host prints, the script attributes and small engine enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public static partial class Engine
	{
		/// <summary>Where device and log lines go: standard output unless the host sets another.</summary>
		public static TextWriter Out = Console.Out;
		public static void Print(string line) { Out.WriteLine(line); Out.Flush(); }
	}

	public static class Time
	{
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		static double last;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

		internal static void Advance()
		{
			double now = clock.Elapsed.TotalSeconds;
			unscaledDeltaTime = (float)Math.Min(now - last, maximumDeltaTime);
			last = now;
			deltaTime = unscaledDeltaTime * timeScale;
			time += deltaTime;
			frameCount++;
		}
		internal static void Reset() { last = clock.Elapsed.TotalSeconds; time = 0; deltaTime = 0; timeScale = 1f; frameCount = 0; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at a 768 x 1366 portrait screen of 320 dpi, unlike Unity, which reports the real
		/// display.
		/// </summary>
		public static int width { get { return 768; } }
		public static int height { get { return 1366; } }
		public static float dpi { get { return 320f; } }
		public static int sleepTimeout { get; set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode { Escape = 27, S = 115 }

	public static class Input
	{
		static List<Touch> current = new List<Touch>();
		static readonly List<Touch> queued = new List<Touch>();
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), queuedKeys = new HashSet<KeyCode>();
		static bool mouseDown, mouseHeld, mouseUp;
		static Vector3 mouse;

		public static bool multiTouchEnabled { get; set; } = true;
		public static int touchCount { get { return current.Count; } }
		public static Touch[] touches { get { return current.ToArray(); } }
		public static Touch GetTouch(int index) { return current[index]; }
		public static Vector3 mousePosition { get { return mouse; } }
		/// <summary>
		/// The mouse here is driven only by the lowest-fingerId touch (see BeginFrame), and there
		/// is no real mouse, so any button other than 0 is always false.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		// Text typed on a hardware keyboard; a phone has none, its typing goes through TouchScreenKeyboard.
		public static string inputString { get { return ""; } }

		/// <summary>The host's touch for the next frame; a held touch stays Stationary until fed again.</summary>
		public static void FeedTouch(int fingerId, Vector2 position, TouchPhase phase)
		{
			queued.RemoveAll(t => t.fingerId == fingerId);
			queued.Add(new Touch { fingerId = fingerId, position = position, phase = phase });
		}
		public static void FeedKey(KeyCode key) { queuedKeys.Add(key); }

		internal static void BeginFrame()
		{
			List<Touch> next = new List<Touch>();
			foreach (Touch t in current)
				if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled && !queued.Any(q => q.fingerId == t.fingerId))
					next.Add(new Touch { fingerId = t.fingerId, position = t.position, phase = TouchPhase.Stationary, deltaTime = Time.unscaledDeltaTime });
			foreach (Touch q in queued)
			{
				Touch t = q;
				Touch before = current.FirstOrDefault(c => c.fingerId == q.fingerId && c.phase != TouchPhase.Ended);
				t.deltaPosition = current.Any(c => c.fingerId == q.fingerId) ? q.position - before.position : Vector2.zero;
				t.deltaTime = Time.unscaledDeltaTime;
				next.Add(t);
			}
			queued.Clear();
			current = next.OrderBy(t => t.fingerId).ToList();
			mouseDown = mouseUp = false;
			mouseHeld = false;
			if (current.Count > 0)
			{
				Touch primary = current[0];
				mouse = primary.position;
				mouseDown = primary.phase == TouchPhase.Began;
				mouseUp = primary.phase == TouchPhase.Ended || primary.phase == TouchPhase.Canceled;
				mouseHeld = !mouseUp;
			}
			keys.Clear(); keys.UnionWith(queuedKeys); queuedKeys.Clear();
		}
		internal static void EndFrame() { }
		internal static void Reset() { current.Clear(); queued.Clear(); keys.Clear(); queuedKeys.Clear(); mouseDown = mouseUp = mouseHeld = false; }
	}

	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, Android = 11 }
	public enum SystemLanguage { English = 10, Russian = 30 }

	public static class Application
	{
		/// <summary>
		/// Always Android, whatever the host runs on, unlike Unity, which reports the actual
		/// platform.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// Always English, unlike Unity, which reads the device language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Only raises Engine.quitRequested here, whereas Unity ends the player itself.
		/// </summary>
		public static void Quit() { Engine.quitRequested = true; }
		/// <summary>
		/// Prints the address to the device output instead of opening it as Unity does.
		/// </summary>
		public static void OpenURL(string url) { Engine.Print("[url] " + url); }
		public static void LoadLevel(string name) { Engine.RequestLevel(name); }

		/// <summary>Writes a blank PNG of the screen's size under the given name.</summary>
		public static void CaptureScreenshot(string filename)
		{
			int w = Screen.width, h = Screen.height;
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + w * 3];
				for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
			}
			using (BinaryWriter png = new BinaryWriter(File.Create(filename)))
			{
				png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
				byte[] header = new byte[13];
				BigEndian(header, 0, w); BigEndian(header, 4, h);
				header[8] = 8; header[9] = 2;
				Chunk(png, "IHDR", header);
				Chunk(png, "IDAT", raw.ToArray());
				Chunk(png, "IEND", new byte[0]);
			}
			Engine.Print("[screenshot] " + filename);
		}

		static void BigEndian(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

		static void Chunk(BinaryWriter png, string type, byte[] data)
		{
			byte[] len = new byte[4], crc = new byte[4];
			BigEndian(len, 0, data.Length);
			byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			uint c = 0xFFFFFFFF;
			foreach (byte b in body)
			{
				c ^= b;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
			}
			BigEndian(crc, 0, (int)~c);
			png.Write(len); png.Write(body); png.Write(crc);
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Print("[log] " + message); }
		public static void LogError(object message) { Engine.Print("[error] " + message); }
		public static void LogException(Exception e) { Engine.Print("[error] " + e); }
	}

	public static class LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		/// <summary>
		/// An unknown name gets a new layer appended here, so a second call with it returns the
		/// same index, whereas Unity returns -1 for a name with no layer.
		/// </summary>
		public static int NameToLayer(string name)
		{
			int i = names.IndexOf(name);
			if (i >= 0) return i;
			names.Add(name);
			return names.Count - 1;
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		/// <summary>
		/// Draws nothing, unlike Unity, which draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// Does the engine's part for the app: starts sceneSplash, runs frames at about 30 a second,
/// turns typed commands into touches and keys, and prints the screen as text.
/// </summary>
public class Player
{
	const float kSettleTime = 0.7f;
	readonly TextWriter output;
	bool quitted;

	public Player(TextWriter output) { this.output = output; }

	public void Start()
	{
		Engine.Out = output;
		Engine.Reset();
		PlayerPrefs.Load();
		Scenes.Register();
		Engine.LoadLevel("sceneSplash");
		while (Engine.loadedLevelName != "sceneMain") Frame();
		Run(1f);
	}

	public void Frame()
	{
		Thread.Sleep(33);
		Engine.Frame();
	}

	public void Run(float seconds)
	{
		float end = Time.realtimeSinceStartup + seconds;
		do Frame(); while (Time.realtimeSinceStartup < end && !Engine.quitRequested);
		if (Engine.quitRequested) Quit();
	}

	void Quit()
	{
		if (quitted) return;
		quitted = true;
		Engine.Quit();
		output.WriteLine("[app] quit");
	}

	/// <summary>Runs one command; false once the app has quit.</summary>
	public bool Execute(string line)
	{
		if (quitted) return false;
		string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) return true;
		string rest = line.Trim().Substring(words[0].Length).Trim();
		switch (words[0])
		{
			case "show": output.Write(Show()); break;
			case "tap": Touch(rest, Vector2.zero); break;
			case "drag":
				if (words.Length < 4) { output.WriteLine("usage: drag NAME DX DY"); break; }
				Touch(words[1], new Vector2(Number(words[2]), Number(words[3])));
				break;
			case "key":
				KeyCode key;
				if (!Enum.TryParse(rest, true, out key)) { output.WriteLine("no key " + rest); break; }
				Input.FeedKey(key);
				Run(kSettleTime);
				break;
			case "type":
				if (!TouchScreenKeyboard.Type(rest)) output.WriteLine("no keyboard is open");
				Run(kSettleTime);
				break;
			case "wait": Run(Number(rest)); break;
			case "pause": Engine.Pause(true); Run(kSettleTime); break;
			case "resume": Engine.Pause(false); Run(kSettleTime); break;
			case "quit": Quit(); break;
			default: output.WriteLine("unknown command: " + words[0]); break;
		}
		return !quitted;
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// NAME's parts, the last being the object's own name (or the text it shows), in order along its path.
	static bool Matches(Transform t, string[] parts)
	{
		TextMesh text = t.GetComponent<TextMesh>();
		if (t.name != parts[parts.Length - 1] && (text == null || text.text != parts[parts.Length - 1])) return false;
		int i = parts.Length - 2;
		for (Transform p = t.parent; p != null && i >= 0; p = p.parent) if (p.name == parts[i]) i--;
		return i < 0;
	}

	/// <summary>The active object named so, or whose path ends so; a dialog's beats the view's.</summary>
	public static GameObject Find(string name)
	{
		string[] parts = name.Split('/');
		return UnityEngine.Object.FindObjectsOfType<Transform>()
			.Where(t => Matches(t, parts))
			.OrderByDescending(t => t.root.GetComponent<DialogBase>() != null ? t.root.GetInstanceID() : 0)
			.ThenByDescending(t => t.GetComponent<ControlBase>() != null && t.GetComponent<ControlBase>().enabled)
			.Select(t => t.gameObject).FirstOrDefault();
	}

	// The point a finger puts down on: a button's sprite, a collider's centre, else the object.
	static Vector3 HitPoint(GameObject go)
	{
		ControlButton button = go.GetComponent<ControlButton>();
		if (button != null && button.sprite != null) return button.sprite.transform.position;
		BoxCollider2D box = go.GetComponent<BoxCollider2D>();
		if (box != null) return go.transform.TransformPoint(box.center);
		return go.transform.position;
	}

	// A tap (no move) or a drag: Began, Moved over several frames, then Ended a frame later.
	void Touch(string name, Vector2 move)
	{
		GameObject go = Find(name);
		if (go == null) { output.WriteLine("nothing named " + name); return; }
		ControlBase control = go.GetComponent<ControlBase>();
		Camera cam = control != null && control.viewCamera != null ? control.viewCamera : Camera.main;
		Vector3 start = HitPoint(go);
		Input.FeedTouch(0, cam.WorldToScreenPoint(start), TouchPhase.Began);
		Frame();
		Vector3 end = start;
		if (move != Vector2.zero)
		{
			const int steps = 8;
			for (int i = 1; i <= steps; i++)
			{
				end = start + (Vector3)(move * i / steps);
				Input.FeedTouch(0, cam.WorldToScreenPoint(end), TouchPhase.Moved);
				Frame();
			}
		}
		Input.FeedTouch(0, cam.WorldToScreenPoint(end), TouchPhase.Ended);
		Frame();
		Run(kSettleTime);
	}

	/// <summary>Open dialogs, then the active view: texts, timer displays and buttons, in hierarchy order.</summary>
	public static string Show()
	{
		StringBuilder b = new StringBuilder();
		IEnumerable<DialogBase> dialogs = UnityEngine.Object.FindObjectsOfType<DialogBase>().Where(d => d.transform.parent == null).OrderBy(d => d.GetInstanceID());
		foreach (DialogBase d in dialogs) List(d.transform, b);
		TimerEngine engine = TimerEngine.Instance;
		if (engine != null)
			foreach (GameObject view in Scenes.Views(engine))
				if (view != null && view.activeInHierarchy) List(view.transform, b);
		return b.ToString();
	}

	static void List(Transform root, StringBuilder b)
	{
		b.AppendLine("== " + root.name);
		Walk(root, b);
	}

	static void Walk(Transform t, StringBuilder b)
	{
		if (!t.gameObject.activeInHierarchy) return;
		// A scroller's rows show only inside its window; a roller shows the number on its line.
		ControlHitBoxFilter window = t.parent != null && t.parent.parent != null ? t.parent.parent.GetComponent<ControlBase>() as ControlHitBoxFilter : null;
		if (window != null && !window.HitBoxFilter(null, Camera.main.WorldToScreenPoint(t.position))) return;
		ControlScrollerRoller roller = t.GetComponent<ControlScrollerRoller>();
		if (roller != null && roller.textItems != null)
		{
			RollerRow row = roller.textItems[roller.currentIx + 2].GetComponent<RollerRow>();
			b.AppendLine(t.name + ": " + row.s1.name.Substring(1) + row.s2.name.Substring(1));
			return;
		}
		TextMesh text = t.GetComponent<TextMesh>();
		if (text != null && !string.IsNullOrEmpty(text.text)) b.AppendLine(text.text);
		TimerDisplay display = t.GetComponent<TimerDisplay>();
		if (display != null) { b.AppendLine(DisplayText(display)); return; }
		ControlButton button = t.GetComponent<ControlButton>();
		if (button != null && button.enabled) b.AppendLine("[" + t.name + "]");
		PageIndicator pages = t.GetComponent<PageIndicator>();
		if (pages != null) b.AppendLine("page " + (new[] { pages.page0, pages.page1, pages.page2 }.ToList().FindIndex(p => p.GetCurrentSpriteDef().name == "ic_page1") + 1) + " of 3");
		foreach (Transform child in t) Walk(child, b);
	}

	// A display's digits are sprites named d0..d9 (dc when blank), as TimerDisplay sets them.
	public static string DisplayText(TimerDisplay d)
	{
		Func<tk2dSprite, string> digit = s => s == null ? "" : s.name.Length == 2 && s.name[0] == 'd' && s.gameObject.activeSelf ? s.name.Substring(1) : "-";
		string text = digit(d.h1) + digit(d.h2) + ":" + digit(d.m1) + digit(d.m2) + ":" + digit(d.s1) + digit(d.s2);
		if (d.ms1 != null && d.ms1.gameObject.activeSelf) text += "." + digit(d.ms1) + digit(d.ms2);
		if (d.minus != null && d.minus.gameObject.activeInHierarchy) text = "-" + text;
		return text;
	}
}

using System;
using System.IO;
using System.Threading;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// A fresh engine for one test: no objects, empty PlayerPrefs in a file of its own, and the
// device lines written to Output.
static class Stage
{
	public static StringWriter Output;

	// A new process in Unity: the app's static UI state starts over too.
	public static void NewProcess()
	{
		typeof(UIManager).GetField("_inst", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
		typeof(DialogBase).GetField("zCurrentOrder", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, 0);
	}

	public static void Fresh()
	{
		NewProcess();
		Engine.Reset();
		string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
		Environment.SetEnvironmentVariable("PLAYERPREFS", prefs);
		PlayerPrefs.Load();
		Output = new StringWriter();
		Engine.Out = Output;
	}

	/// <summary>Runs frames at about 30 a second for the given real time.</summary>
	public static void Run(float seconds)
	{
		float end = Time.realtimeSinceStartup + seconds;
		do { Thread.Sleep(33); Engine.Frame(); } while (Time.realtimeSinceStartup < end);
	}
}

// The program as a user starts it: player/'s own start, fresh PlayerPrefs unless kept, and
// its typed commands; Log holds everything it printed.
class Session
{
	public readonly System.IO.StringWriter Log = new System.IO.StringWriter();
	public readonly Player Player;
	public string PrefsFile;

	public Session(string prefsFile = null)
	{
		Stage.NewProcess();
		PrefsFile = prefsFile ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
		Environment.SetEnvironmentVariable("PLAYERPREFS", PrefsFile);
		Player = new Player(Log);
		Player.Start();
	}

	/// <summary>Runs the commands, one a line, and returns what they printed.</summary>
	public string Do(params string[] commands)
	{
		int from = Log.GetStringBuilder().Length;
		foreach (string c in commands) Player.Execute(c);
		return Log.ToString().Substring(from);
	}

	public string Screen() { return Player.Show(); }
}

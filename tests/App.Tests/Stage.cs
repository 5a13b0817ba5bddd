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

	public static void Fresh()
	{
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

/*
 * Checks BaseTimer, TimerEngine, FX.Sound and FX.Music directly, without a Session. Timers read
 * the engine's currentTimeMark, which the tests move by hand in thousandths of a second, so a
 * +20000 step is 20 seconds. The sound and music tests instead advance real frames with Stage.Run
 * and read the "[audio]" lines from Stage.Output. Stage.Fresh() at the start of each test gives it
 * an empty scene.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules the timer jobs rest on, through the project's own classes on the engine stand-in.
public class EngineRulesTests
{
	/// <summary>
	/// A fixed start mark of 1000000 makes every elapsed time exact; later steps add to it instead
	/// of waiting.
	/// </summary>
	static TimerEngine NewEngine()
	{
		Stage.Fresh();
		TimerEngine engine = new GameObject("TimerEngine").AddComponent<TimerEngine>();
		engine.currentTimeMark = 1000000;
		return engine;
	}

	/// <summary>
	/// Reset(target) sets the target, puts the timer in Reseted and shows the target as its
	/// display.
	/// </summary>
	static BaseTimer NewTimer(TimerType type, float target)
	{
		BaseTimer t = new BaseTimer { timerId = 11, timerType = type, timerName = "T" };
		t.Reset(target);
		return t;
	}

	[Fact]
	public void CountdownPlaysPausesResumesAndEnds()
	{
		TimerEngine engine = NewEngine();
		BaseTimer t = NewTimer(TimerType.Countdown, 60);
		Assert.Equal(TimeSpan.FromSeconds(60), t.display);

		t.Play();
		engine.currentTimeMark += 20000;
		// 60 - 20 = 40 seconds left; UpdateTimer returns false while the countdown has not reached
		// zero.
		Assert.False(t.UpdateTimer());
		Assert.Equal(TimeSpan.FromSeconds(40), t.display);
		Assert.Equal(40, t.SecondsFromNow());

		t.Stop();
		engine.currentTimeMark += 50000;
		// Paused for 50 seconds, the timer still shows 40 seconds, and SecondsFromNow gives -1
		// because nothing will end.
		t.UpdateTimer();
		Assert.Equal(TimerState.Paused, t.state);
		Assert.Equal(TimeSpan.FromSeconds(40), t.display);
		Assert.Equal(-1, t.SecondsFromNow());

		t.Play();
		engine.currentTimeMark += 55000;
		// 55 seconds pass with 40 left, so UpdateTimer returns true on reaching Done, the display
		// stops at zero, and the past time is 55 - 40 = 15 seconds, "00:15".
		Assert.True(t.UpdateTimer());
		Assert.Equal(TimerState.Done, t.state);
		Assert.Equal(TimeSpan.Zero, t.display);
		Assert.Equal("00:15", t.GetPastTime());

		// Play does nothing on a Done timer; Reset() with no argument brings back the earlier
		// target of 60.
		t.Play();
		Assert.Equal(TimerState.Done, t.state);
		t.Reset();
		Assert.Equal(TimerState.Reseted, t.state);
		Assert.Equal(TimeSpan.FromSeconds(60), t.display);
	}

	[Fact]
	public void StopwatchLapsAreDifferencesOfSplits()
	{
		TimerEngine engine = NewEngine();
		BaseTimer t = NewTimer(TimerType.Stopwatch, 0);
		// A split before Play records nothing.
		t.StopwatchLapSplit();
		Assert.Empty(t.stopwatchList);

		t.Play();
		engine.currentTimeMark += 30000;
		t.StopwatchLapSplit();
		engine.currentTimeMark += 45000;
		t.StopwatchLapSplit();
		engine.currentTimeMark += 5000;
		t.UpdateTimer();

		// Splits are stored as running totals (30, then 30 + 45 = 75), and StopwatchLapTime takes
		// the difference from the previous split, giving 0 past the end.
		Assert.Equal(new[] { 30f, 75f }, t.stopwatchList);
		Assert.Equal(30f, t.StopwatchLapTime(0));
		Assert.Equal(45f, t.StopwatchLapTime(1));
		Assert.Equal(0f, t.StopwatchLapTime(2));
		// display is the total 80 seconds; displayPast is the 5 seconds since the last split at
		// 75.
		Assert.Equal(TimeSpan.FromSeconds(80), t.display);
		Assert.Equal(TimeSpan.FromSeconds(5), t.displayPast);

		// Reset to a new target, as a new stopwatch in the slot does, starts the lap from zero too.
		t.Stop();
		// Reset(0) also clears the split base, so the current lap counts only the 2 seconds after
		// Play.
		t.Reset(0);
		t.Play();
		engine.currentTimeMark += 2000;
		t.UpdateTimer();
		Assert.Equal(TimeSpan.FromSeconds(2), t.displayPast);
	}

	[Fact]
	public void SavedTimerLoadsBackFromThePrefsFile()
	{
		TimerEngine engine = NewEngine();
		BaseTimer t = NewTimer(TimerType.Stopwatch, 0);
		// The name holds a tab, the prefs file's own field separator, so the test checks it comes
		// back whole.
		t.timerName = "Laps\tand tabs";
		t.alarmId = 7;
		t.repeatingAlarm = 0;
		t.Play();
		engine.currentTimeMark += 12500;
		t.StopwatchLapSplit();
		t.Stop();

		// PlayerPrefs is reloaded, then a new BaseTimer with the same id reads the values, so they
		// come from the saved prefs rather than the first object.
		PlayerPrefs.Load();
		BaseTimer back = new BaseTimer { timerId = 11 };
		back.LoadData();
		back.UpdateTimer();
		Assert.Equal("Laps\tand tabs", back.timerName);
		Assert.Equal(TimerType.Stopwatch, back.timerType);
		Assert.Equal(TimerState.Paused, back.state);
		Assert.Equal(7, back.alarmId);
		Assert.Equal(0, back.repeatingAlarm);
		Assert.Equal(new[] { 12.5f }, back.stopwatchList);
		// A paused stopwatch loaded back shows its saved elapsed time, 12.5 seconds.
		Assert.Equal(TimeSpan.FromSeconds(12.5), back.display);

		// Loading the never-saved slot 12 once must leave nothing behind, so a second load still
		// finds no timer and the Reseted state.
		new BaseTimer { timerId = 12 }.LoadData();
		BaseTimer empty = new BaseTimer { timerId = 12 };
		empty.LoadData();
		Assert.Equal(TimerType.None, empty.timerType);
		Assert.Equal(TimerState.Reseted, empty.state);
	}

	[Fact]
	public void SoundPoolsPlayUpToTheirMaximumAndFreeAfterTheClip()
	{
		Stage.Fresh();
		// One default element in the array brings up the "UI" category, which holds four children.
		FX.Sound.MakeSureCategoriesAreUp(new SFXCategory[1]);
		Transform ui = FX.Sound.transform.Find("UI");
		Assert.Equal(4, ui.Cast<Transform>().Count());

		for (int i = 0; i < 4; i++) FX.Sound.Play(SFX.ButtonPress);
		string log = Stage.Output.ToString();
		// Of four ButtonPress plays at once only three start, and the fourth is logged as skipped.
		Assert.Equal(3, log.Split('\n').Count(l => l.Trim() == "[audio] play sfx_ButtonPress"));
		Assert.Contains("SFX ButtonPress skipped", log);

		// After 0.4 seconds the clip has ended and its sources are gone, so a new play takes a
		// single source.
		Stage.Run(0.4f);
		Assert.Empty(ui.GetComponentsInChildren<AudioSource>());
		FX.Sound.Play(SFX.ButtonPress);
		Assert.Single(ui.GetComponentsInChildren<AudioSource>());

		// An empty category list takes "UI" down, and it is gone after one more frame.
		FX.Sound.MakeSureCategoriesAreUp(new SFXCategory[0]);
		Stage.Run(0.1f);
		Assert.Null(FX.Sound.transform.Find("UI"));
	}

	[Fact]
	public void MusicPlaysOnceWithCallbackAndPlaylistsInTurn()
	{
		Stage.Fresh();
		bool finished = false;
		FX.Music.MakeSureSingleIsUp("sfx_tick");
		FX.Music.PlayOnceWithCallback(() => finished = true);
		Assert.True(FX.Music.IsPlaying());
		// The tick clip is longer than 0.1 seconds and shorter than 0.4; the callback runs only
		// once it ends, and playback stops.
		Stage.Run(0.1f);
		Assert.False(finished);
		Stage.Run(0.3f);
		Assert.True(finished);
		Assert.False(FX.Music.IsPlaying());

		Stage.Output.GetStringBuilder().Clear();
		bool played = false;
		FX.Music.MakeSurePlaylistIsUp(new[] { "sfx_tick", "sfx_DialogOpen" }, false, true);
		FX.Music.PlayOnceWithCallback(() => played = true);
		Stage.Run(0.6f);
		Assert.True(played);
		string log = Stage.Output.ToString();
		// The playlist plays its clips in list order, and the callback runs within 0.6 seconds.
		Assert.True(log.IndexOf("[audio] play sfx_tick") < log.IndexOf("[audio] play sfx_DialogOpen"));

		// A playlist loaded clip by clip starts again at its first clip.
		FX.Music.MakeSurePlaylistIsUp(new[] { "sfx_tick", "sfx_DialogOpen" }, false, false);
		FX.Music.PlayOnce();
		Stage.Run(0.6f);
		Stage.Output.GetStringBuilder().Clear();
		FX.Music.PlayOnce();
		Assert.StartsWith("[audio] play sfx_tick", Stage.Output.ToString());

		// A one-item list is up while its music plays, and asking again does not stop it.
		FX.Music.MakeSurePlaylistIsUp(new[] { "sfx_tick" }, false, false);
		FX.Music.PlayLooped();
		// Asking again for the same one-item list returns true and leaves the looped music
		// playing.
		Assert.True(FX.Music.MakeSurePlaylistIsUp(new[] { "sfx_tick" }, false, false));
		Assert.True(FX.Music.IsPlaying());
	}
}

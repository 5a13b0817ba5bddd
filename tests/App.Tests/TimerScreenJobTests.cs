/*
 * Drives the app the way a user would: a Session starts Player, its Do runs typed commands such as
 * tap, wait, key, pause and quit, and each test checks the printed screen text, the log lines and
 * the BaseTimer objects in TimerEngine.Instance.timers. Tests shorten a timer with Reset before
 * tapping it so that an alarm rings within a second or so of real waiting. Every test builds its
 * own Session, which clears the UI statics and points PlayerPrefs at a new temp file. The restart
 * test is the exception: it hands the first Session's file to a second one, so saved state carries
 * across.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// The four timer screens, finished timers, pause, restart and the start view, through
// player/'s start and typed commands; short times are set on the timers before the UI runs them.
public class TimerScreenJobTests
{
	/// <summary>
	/// Indexes 10 to 13 are the timers behind list cells 0 to 3 (hourglass, kitchen timer,
	/// countdown, stopwatch), as the tests below pair them; index 0 and 14 are further slots.
	/// </summary>
	static BaseTimer Slot(int i) { return TimerEngine.Instance.timers[i]; }
	/// <summary>
	/// Carriage returns are dropped so expectations can use "\n" alone, and so TimeAfter can split
	/// on '\n'.
	/// </summary>
	static string Screen(Session app) { return app.Screen().Replace("\r", ""); }

	// A stopwatch result as its row shows it, and as the copied text has it.
	static string Row(float s) { return TimeSpan.FromSeconds(s).ToString(@"hh\:mm\:ss\.ff"); }
	/// <summary>
	/// Example: 1.5 s gives 00:00:01.50 as a row and 00:00:01.500 as copied text.
	/// </summary>
	static string Copied(float s) { return TimeSpan.FromSeconds(s).ToString(@"hh\:mm\:ss\.fff"); }

	// The time shown on the line after the label.
	static TimeSpan TimeAfter(string screen, string label)
	{
		// The label has to match a whole line exactly. If it is absent, IndexOf gives -1 and the
		// first line is parsed instead.
		string[] lines = screen.Split('\n');
		// TrimStart drops the minus that an overdue countdown shows, so "-00:00:12" parses as
		// twelve seconds.
		return TimeSpan.Parse(lines[Array.IndexOf(lines, label) + 1].TrimStart('-'));
	}

	[Fact]
	public void CountdownPlaysStopsTogglesItsTypeResetsAndGoesBack()
	{
		Session app = new Session();
		// The countdown starts from 00:03:00, so after about a second of play it must show less
		// than 179 s.
		app.Do("tap cell2", "tap btnPlayStop", "wait 1", "tap btnPlayStop");
		string paused = Screen(app);
		Assert.Contains("== countdownView\n", paused);
		Assert.True(TimeAfter(paused, "[btnReset1]") < TimeSpan.FromSeconds(179));
		// A paused timer must not move: a further second of waiting leaves the screen text
		// identical.
		app.Do("wait 1");
		Assert.Equal(paused, Screen(app));

		// In Countup mode the label shows elapsed time, which is only the second or two played so
		// far.
		app.Do("tap btnType");
		Assert.Contains("Type: Countup", Screen(app));
		Assert.True(TimeAfter(Screen(app), "[btnReset1]") < TimeSpan.FromSeconds(3));
		app.Do("tap btnType");
		Assert.Contains("Type: Countdown", Screen(app));

		// Reset while running only pulses the play button; while stopped it opens the time editor.
		app.Do("tap btnPlayStop", "tap btnReset1");
		// The view stays open and slot 12 keeps playing.
		Assert.Contains("== countdownView", Screen(app));
		Assert.Equal(TimerState.Playing, Slot(12).state);
		app.Do("tap btnPlayStop", "tap btnReset1");
		Assert.Contains("== timeEditorView", Screen(app));
		app.Do("tap btnDone");
		// Done in the editor returns to the countdown at its full three minutes.
		Assert.Contains("[btnReset1]\n00:03:00\n", Screen(app));
		app.Do("tap btnClose");
		Assert.Contains("== multiTimerView", Screen(app));
		// The escape key leaves the countdown just as btnClose does.
		app.Do("tap cell2", "key escape");
		Assert.Contains("== multiTimerView", Screen(app));
	}

	[Fact]
	public void CountdownAtZeroRingsBlinksThreeTimesThenShowsTheTimePastInRed()
	{
		Session app = new Session();
		Slot(12).Reset(1f);
		// With one second set, the countdown reaches zero during these commands and the looping
		// Piano alarm starts.
		Assert.Contains("[audio] play Piano (loop)", app.Do("tap cell2", "tap btnPlayStop", "wait 0.5"));
		TimerDisplay display = TimerEngine.Instance.countdownView.GetComponent<CountdownController>().timerDisplay;
		Assert.Contains("[btnReset1]\n00:00:00\n", Screen(app));

		// Blinks of 1.6 s start at 0, 3 and 6 s past; at 10 s the display turns red with a minus.
		while (Slot(12).displayPast.TotalSeconds < 10.7)
		{
			app.Player.Frame();
			double past = Slot(12).displayPast.TotalSeconds;
			bool blinking = display.s2.color.a < 0.99f;
			// Each window starts 0.3 s into a span and ends before the next edge: blinks cover
			// 0–1.6, 3–4.6 and 6–7.6 s, so 0.3–1.3 must be faint and 1.8–2.8 must be full. Alpha
			// below 0.99 counts as a blink.
			if (new[] { 0.3, 3.3, 6.3 }.Any(b => past > b && past < b + 1)) Assert.True(blinking, "no blink at " + past);
			if (new[] { 1.8, 4.8, 7.8 }.Any(b => past > b && past < b + 1)) Assert.False(blinking, "a blink at " + past);
			// Between the last blink and the 10 s mark, the red channel holds at 180/255 to three
			// decimal places.
			if (past > 7.8 && past < 9.9) Assert.Equal(180 / 255f, display.s2.color.r, 3);
		}
		app.Do("wait 0.6");
		Assert.Equal(new Color(1f, 163 / 255f, 227 / 255f, 1f), display.s2.color);
		// About 11.3 s past zero, the display shows -00:00:1x.
		Assert.Contains("[btnReset1]\n-00:00:1", Screen(app));

		Assert.Contains("[audio] stop Piano", app.Do("tap btnPlayStop"));
		// Stopping an overdue countdown silences it and puts back its set time of one second.
		Assert.Contains("[btnReset1]\n00:00:01\n", Screen(app));
	}

	[Fact]
	public void KitchenTimerRingsOnceAndHourglassPulsesOrResets()
	{
		Session app = new Session();
		Slot(11).Reset(1f);
		// Alarm 1 is logged as "Alarm clock"; with repeatingAlarm 0 the log line ends with the
		// name and no "(loop)", which the "\n" in the expectation checks.
		Slot(11).alarmId = 1;
		Slot(11).repeatingAlarm = 0;
		string log = app.Do("tap cell1", "tap btnPlayStop", "wait 1");
		Assert.Contains("[audio] play Alarm clock\n", log.Replace("\r", ""));
		Assert.Contains("== kitchenTimerView\n[btnClose]\n[btnPlayStop]\n[btnReset1]\n00:00:00\nKitchen Timer\n", Screen(app));
		app.Do("tap btnPlayStop");
		Assert.Contains("[btnReset1]\n00:00:01\n", Screen(app));

		app.Do("tap btnClose", "tap cell0", "tap btnPlayStop");
		// The hourglass, left at its full time, shows 00:00:5x just after starting, so its full
		// time is under a minute.
		Assert.Contains("== sandTimerView\n[btnClose]\n[btnPlayStop]\n[btnReset1]\nHourglass\nHourglass\n00:00:5", Screen(app));
		// Reset while running: the play button grows for a moment and the timer runs on.
		SandTimerController sand = TimerEngine.Instance.sandTimerView.GetComponent<SandTimerController>();
		// The reset is touched by hand at the sprite's screen point, worked out through the
		// button's own camera. This lets the play button's scale be sampled 0.35 s later.
		Vector3 at = sand.btnReset1.viewCamera.WorldToScreenPoint(sand.btnReset1.sprite.transform.position);
		Input.FeedTouch(0, at, TouchPhase.Began);
		// One frame runs between Began and Ended, so the button sees the touch start before it
		// ends.
		app.Player.Frame();
		Input.FeedTouch(0, at, TouchPhase.Ended);
		app.Player.Run(0.35f);
		Assert.True(sand.btnPlayStop.transform.localScale.x > 1.02f);
		Assert.Equal(TimerState.Playing, Slot(10).state);
		// Stopped first, Reset opens the editor and leaves the timer Reseted.
		app.Do("tap btnPlayStop", "tap btnReset1");
		Assert.Contains("== timeEditorView", Screen(app));
		Assert.Equal(TimerState.Reseted, Slot(10).state);
	}

	[Fact]
	public void StopwatchRecordsLapsAndSplitsScrollsCopiesAndResets()
	{
		Session app = new Session();
		app.Do("tap cell3", "tap btnPlayStop", "tap btnSwitchView");
		Assert.Contains("Lap time mode", Screen(app));
		app.Do("tap btnComplexSplitLap", "tap btnComplexSplitLap", "tap btnComplexSplitLap", "tap btnComplexSplitLap", "tap btnComplexSplitLap");
		BaseTimer sw = Slot(13);
		string screen = Screen(app);
		// Rows show a three-digit lap number, the time and dots. Only four rows fit, 005 down to
		// 002, so 001 is out of view until the drag.
		Assert.Contains("005\n" + Row(sw.StopwatchLapTime(4)) + "\n. . ", screen);
		Assert.Contains("002\n" + Row(sw.StopwatchLapTime(1)) + "\n. . ", screen);
		Assert.DoesNotContain("001\n", screen);
		// Dragging the first row's number text 20 units down scrolls the list by one row.
		app.Do("drag cellNumTxt0 0 -20");
		Assert.Contains("004\n" + Row(sw.StopwatchLapTime(3)) + "\n. . ", Screen(app));
		Assert.Contains("001\n" + Row(sw.StopwatchLapTime(0)) + "\n. . ", Screen(app));

		app.Do("tap btnSwitchView");
		Assert.Contains("Split time mode", Screen(app));
		app.Do("wait 2.2");
		// In split mode, a row shows the raw stopwatchList entry instead of a lap length.
		Assert.Contains("005\n" + Row(sw.stopwatchList[4]) + "\n. . ", Screen(app));
		// The copy goes through the Android bridge call as "NNN>  " lines carrying millisecond
		// times, oldest first.
		Assert.Contains(".Bridge.CopyTextToClipboard(com.unity3d.player.UnityPlayer.currentActivity, \"001>  " + Copied(sw.StopwatchLapTime(0)) + "\n002>  ",
			app.Do("tap btnComplexCopy").Replace("\r", ""));

		app.Do("tap btnComplexPlayStop", "tap btnReset2", "tap btnSwitchView");
		Assert.Contains("== stopwatchView\n00:00:00.00\n[btnPlayStop]\n", Screen(app));
		// Reset in the complex view clears the recorded splits too.
		Assert.Empty(sw.stopwatchList);
	}

	[Fact]
	public void FinishedTimersFillTheNotificationCellsWhichOpenDismissOrClose()
	{
		Session app = new Session();
		for (int i = 10; i < 15; i++)
		{
			BaseTimer t = Slot(i);
			t.timerName = "T" + i;
			t.timerType = TimerType.Countdown;
			t.Reset(1f);
			t.Play();
		}
		// Five at once: the fifth shifts the cells, so the oldest drops out.
		Assert.Contains("[audio] play Piano (loop)", app.Do("wait 1.2"));
		// Only the text before the list view is kept, so timer names on the list underneath don't
		// count as dialog content.
		string dialog = Screen(app).Split("== multiTimerView")[0];
		Assert.Contains("== DialogNotifications(Clone)\n[buttonCell0Cancel]\n[buttonCell0]\n[buttonCell1]\n[buttonCell2]\n[buttonCell3]\n[buttonCell4]\nT11\n00:0", dialog);
		// Cells run oldest first.
		Assert.True(dialog.IndexOf("T11") < dialog.IndexOf("T12") && dialog.IndexOf("T12") < dialog.IndexOf("T13") && dialog.IndexOf("T13") < dialog.IndexOf("T14"));
		Assert.DoesNotContain("T10", dialog);
		// buttonCell0 silences the alarm, closes the dialog and resets all five timers.
		Assert.Contains("[audio] stop Piano", app.Do("tap buttonCell0"));
		Assert.DoesNotContain("DialogNotifications", Screen(app));
		Assert.All(Enumerable.Range(10, 5), i => Assert.Equal(TimerState.Reseted, Slot(i).state));

		// Slot 12 was reset to one second, so playing it again finishes it within the next wait.
		Slot(12).Play();
		app.Do("wait 1.2");
		Assert.Contains("== DialogNotifications(Clone)\n[buttonCell0Cancel]\n[buttonCell0]\n[buttonCell1]\nT12\n", Screen(app));
		// Cancel closes the dialog and silences the alarm, but the timer stays Done.
		Assert.Contains("[audio] stop Piano", app.Do("tap buttonCell0Cancel"));
		Assert.DoesNotContain("DialogNotifications", Screen(app));
		Assert.Equal(TimerState.Done, Slot(12).state);

		// The start view's button blinks while a timer is done and shows it again; its cell opens it.
		TimerEngine.Instance.ActivateView(TimerView.StartView);
		StartViewController start = TimerEngine.Instance.startView.GetComponent<StartViewController>();
		float faintest = 1f;
		// The lowest alpha over 45 frames shows that the blink went below half.
		for (int f = 0; f < 45; f++) { app.Player.Frame(); faintest = Math.Min(faintest, start.activeNotif.color.a); }
		Assert.True(faintest < 0.5f);
		Assert.Contains("[btnActiveNotif]", Screen(app));
		app.Do("tap btnActiveNotif");
		Assert.Contains("[buttonCell1]\nT12\n", Screen(app));
		app.Do("tap buttonCell1");
		// A done countdown opens showing negative time past zero.
		Assert.Contains("== countdownView\n[btnClose]\n[btnType]\n[btnPlayStop]\n[btnReset1]\n-00:00:0", Screen(app));
		Assert.Contains("\nT12\n", Screen(app));
	}

	[Fact]
	public void StartViewShowsClockDateAndOpensTheBaseTimers()
	{
		Session app = new Session();
		TimerEngine.Instance.ActivateView(TimerView.StartView);
		// The short wait lets the start view write its clock before the screen is read.
		app.Do("wait 0.2");
		DateTime now = DateTime.Now;
		string screen = Screen(app);
		Assert.Contains("== startView\n", screen);
		Assert.Contains(now.ToString("HH:mm"), screen);
		// The date line is the abbreviated month, the day without a leading zero, and the
		// abbreviated weekday.
		Assert.Contains(now.ToString("MMM") + " " + now.Day + ", " + now.ToString("ddd"), screen);
		Assert.DoesNotContain("[btnActiveNotif]", screen);

		string[] buttons = { "btnSandTimer", "btnKitchenTimer", "btnCountdown", "btnStopwatch" };
		string[] views = { "sandTimerView", "kitchenTimerView", "countdownView", "stopwatchView" };
		for (int i = 0; i < 4; i++)
		{
			app.Do("tap " + buttons[i]);
			Assert.Contains("== " + views[i] + "\n", Screen(app));
			// Buttons open the base timers in index order 0 to 3, and Close returns to the start
			// view they came from.
			Assert.Equal(i, TimerEngine.Instance.currentTimerIndex);
			app.Do("tap btnClose");
			Assert.Contains("== startView\n", Screen(app));
		}
		app.Do("tap btnSettings");
		Assert.Contains("== aboutView", Screen(app));
		// The about view is left by activating the start view directly.
		TimerEngine.Instance.ActivateView(TimerView.StartView);
		app.Do("tap btnMultiTimers");
		Assert.Contains("== multiTimerView", Screen(app));
	}

	[Fact]
	public void PauseStopsTheAlarmAndSchedulesRunningTimersResumeCancelsExitSchedulesAndQuits()
	{
		Session app = new Session();
		// Sound ids 0 and 3 appear in the schedule calls as "" and "cooldown"; the countdown keeps
		// its default, "alarmclock".
		Slot(10).nsoundId = 0;
		Slot(11).nsoundId = 3;
		for (int i = 10; i < 14; i++) Slot(i).Play();
		Slot(0).Reset(0.5f);
		// Slot 0 gets half a second, so it finishes and rings during the wait and is left out of
		// the schedule.
		Slot(0).Play();
		Assert.Contains("[audio] play Piano (loop)", app.Do("wait 1"));

		// Seconds left, name, slot, type code (1 hourglass, 2 kitchen, 3 countdown), sound, bundle;
		// no stopwatch and no finished timer.
		string log = app.Do("pause");
		Assert.Contains("[audio] stop Piano", log);
		string bundle = ", \"" + System.Text.RegularExpressions.Regex.Escape(TimerEngine.Instance.BundleName()) + "\"\\)";
		// Two values are allowed because a little over a second has passed: 58–59 of 60 s,
		// 2698–2699 of 2700 s and 178–179 of 180 s.
		Assert.Matches(@"ScheduleNotification\(com\.unity3d\.player\.UnityPlayer\.currentActivity, 5[89], ""Hourglass"", 10, 1, """"" + bundle, log);
		Assert.Matches(@"ScheduleNotification\([^,]+, 269[89], ""Kitchen Timer"", 11, 2, ""cooldown""" + bundle, log);
		Assert.Matches(@"ScheduleNotification\([^,]+, 17[89], ""Countdown"", 12, 3, ""alarmclock""" + bundle, log);
		// Exactly three schedule calls: the stopwatch and finished slot 0 add none.
		Assert.Equal(3, log.Split("ScheduleNotification").Length - 1);

		log = app.Do("resume");
		Assert.Contains("HideAllVisibleNotifications", log);
		Assert.Contains("CancelNotification(com.unity3d.player.UnityPlayer.currentActivity, 24)", log);
		Assert.DoesNotContain("ScheduleNotification", log);

		app.Do("key escape", "key escape");
		// Two escape keys from the list bring up the exit prompt naming the app.
		Assert.Contains("Exit " + TimerEngine.Instance.AppName() + "?", Screen(app));
		log = app.Do("tap buttonYes");
		// Quitting schedules the same three running timers again.
		Assert.Equal(3, log.Split("ScheduleNotification").Length - 1);
		Assert.Contains("[app] quit", log);
	}

	[Fact]
	public void RestartBringsBackTheTimersAndLapsWhileRunningOnByTheClock()
	{
		Session app = new Session();
		app.Do("tap cell3", "tap btnPlayStop", "tap btnSwitchView", "tap btnComplexSplitLap", "tap btnClose", "tap cell2", "tap btnPlayStop", "tap btnClose");
		string before = Screen(app);
		float lap = Slot(13).stopwatchList[0];
		app.Do("quit");
		// Two seconds of real time pass while the app is closed.
		Thread.Sleep(2000);

		app = new Session(app.PrefsFile);
		// The new process cancels notification 24 as it starts.
		Assert.Contains("CancelNotification(com.unity3d.player.UnityPlayer.currentActivity, 24)", app.Log.ToString());
		string after = Screen(app);
		// Both timers have moved on by the wall clock during the gap: the countdown is at least 2
		// s lower and the stopwatch at least 2 s higher.
		Assert.True(TimeAfter(after, "Countdown") <= TimeAfter(before, "Countdown") - TimeSpan.FromSeconds(2));
		Assert.True(TimeAfter(after, "Stopwatch") >= TimeAfter(before, "Stopwatch") + TimeSpan.FromSeconds(2));
		app.Do("tap cell3", "wait 2.2");
		Assert.Contains("001\n" + Row(lap) + "\n. . ", Screen(app));
		Assert.Equal(TimerState.Playing, Slot(13).state);
	}
}

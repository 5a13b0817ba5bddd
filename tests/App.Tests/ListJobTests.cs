/*
 * Starts the app through a Session on the multi-timer list, where the first run fills slots 10 to
 * 13, and drives it with typed commands. Cell names map to slots on the first page, so cell3 is
 * slot 13 and cell4 is slot 14. Results are checked on the screen dump, on the command log and,
 * through Slot(), on the engine's timers directly.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The multi-timer list's jobs, through player/'s start and typed commands.
public class ListJobTests
{
	/// <summary>
	/// Reads a slot straight from TimerEngine.Instance, so the checks do not depend on what the
	/// screen shows.
	/// </summary>
	static BaseTimer Slot(int i) { return TimerEngine.Instance.timers[i]; }

	[Fact]
	public void StartsOnTheListWithTheFirstRunTimersAndTheHint()
	{
		Session app = new Session();
		string screen = app.Screen();
		// The first run gives four timers in this order: Hourglass 1 minute, Kitchen Timer 45
		// minutes, Countdown 3 minutes and Stopwatch.
		Assert.Contains("== multiTimerView\nHourglass\n00:01:00\nKitchen Timer\n00:45:00\nCountdown\n00:03:00\nStopwatch\n00:00:00\n", screen.Replace("\r", ""));
		Assert.Contains("page 1 of 3", screen);
		Assert.DoesNotContain("Tap an empty cell", screen);
		// The hint appears after one second and is gone four seconds later; the clock shows the
		// current time as HH:mm.
		app.Do("wait 1");
		Assert.Contains("Tap an empty cell to add a timer", app.Screen());
		app.Do("wait 4");
		Assert.DoesNotContain("Tap an empty cell", app.Screen());
		Assert.Contains(System.DateTime.Now.ToString("HH:mm"), app.Screen());
	}

	[Fact]
	public void NewTimerDialogMakesEachKindOrCancels()
	{
		Session app = new Session();
		// The "show" command adds the screen dump to the log, so the dialog can be found in Do's
		// result.
		Assert.Contains("== DialogNewTimer(Clone)", app.Do("tap cell4", "show"));
		app.Do("tap buttonCancel");
		// Cancel leaves slot 14 empty and closes the dialog.
		Assert.Equal(TimerType.None, Slot(14).timerType);
		Assert.DoesNotContain("DialogNewTimer", app.Screen());

		string[] buttons = { "buttonHourGlass", "buttonKitchenTimer", "buttonCountdown" };
		TimerType[] kinds = { TimerType.SandTimer, TimerType.KitchenTimer, TimerType.Countdown };
		string[] names = { "Hourglass", "Kitchen Timer", "Countdown" };
		for (int k = 0; k < 3; k++)
		{
			// Each kind sets its type, its default name and a 30-second target, then opens the
			// time editor.
			app.Do("tap cell4", "tap " + buttons[k]);
			Assert.Contains("== timeEditorView", app.Screen());
			Assert.Equal(kinds[k], Slot(14).timerType);
			Assert.Equal(names[k], Slot(14).timerName);
			Assert.Equal(30f, Slot(14).targetTime);
			// Clearing the type and returning to the list by hand makes cell4 empty again for the
			// next kind.
			Slot(14).timerType = TimerType.None;
			TimerEngine.Instance.ActivateView(TimerView.MultiTimer);
		}
		// A stopwatch has no target to edit, so it opens the stopwatch view instead of the time
		// editor.
		app.Do("tap cell4", "tap buttonStopwatch");
		Assert.Contains("== stopwatchView", app.Screen());
		Assert.Equal(TimerType.Stopwatch, Slot(14).timerType);
	}

	[Fact]
	public void TappingATimersCellOpensItsScreen()
	{
		Session app = new Session();
		app.Do("tap cell3");
		Assert.Contains("== stopwatchView", app.Screen());
		Assert.Equal(13, TimerEngine.Instance.currentTimerIndex);
	}

	[Fact]
	public void DraggingSidewaysTurnsThePageAndOnlyItsCellsTakeTaps()
	{
		Session app = new Session();
		// An 80-unit drag to the left turns one page; on page 2, cell0 and cell3 no longer open
		// the first page's timers.
		app.Do("drag cell0 -80 0");
		Assert.Contains("page 2 of 3", app.Screen());
		app.Do("tap cell0");
		Assert.DoesNotContain("== stopwatchView", app.Screen() + app.Do("tap cell3"));
		// cell5 is on page 2 and empty, so tapping it opens the new-timer dialog.
		Assert.Contains("== DialogNewTimer(Clone)", app.Do("tap cell5", "show"));
		app.Do("tap buttonCancel", "drag cell5 -80 0");
		Assert.Contains("page 3 of 3", app.Screen());
		// Each drag starts on a cell of the page then showing, and two rightward drags go from
		// page 3 back to page 1.
		app.Do("drag cell10 80 0", "drag cell5 80 0");
		Assert.Contains("page 1 of 3", app.Screen());
	}

	[Fact]
	public void DeleteModeAsksBeforeEmptyingASlot()
	{
		Session app = new Session();
		app.Do("tap btnDeleteMode");
		Assert.Contains("Tap a timer to delete it", app.Screen());
		// The dialog comes before the list's header in the dump, so the text before "==
		// multiTimerView" must name the timer.
		Assert.Contains("Stopwatch", app.Do("tap cell3", "show").Split("== multiTimerView")[0]);
		app.Do("tap buttonCancel");
		Assert.Equal(TimerType.Stopwatch, Slot(13).timerType);
		app.Do("tap cell3", "tap buttonYes");
		Assert.Equal(TimerType.None, Slot(13).timerType);
		Assert.DoesNotContain("Stopwatch", app.Screen());
		// In delete mode, tapping an empty cell opens no dialog.
		app.Do("tap cell4");
		Assert.DoesNotContain("DialogNewTimer", app.Screen());
		app.Do("tap btnDeleteMode");
		Assert.DoesNotContain("Tap a timer to delete it", app.Screen());
		// The emptied slot is saved at once, with 0 stored as its type.
		Assert.Equal("0", PlayerPrefs.GetInt("timerType13", -1).ToString());
	}

	[Fact]
	public void GroupActionsStartStopAndResetAllOrThePage()
	{
		Session app = new Session();
		// The title button opens the group menu; all four first-run timers are on page 1, so
		// stopping the page pauses them all.
		app.Do("tap btnTitle", "tap buttonStartAll");
		Assert.All(new[] { 10, 11, 12, 13 }, i => Assert.Equal(TimerState.Playing, Slot(i).state));
		app.Do("tap btnTitle", "tap buttonStopPage");
		Assert.All(new[] { 10, 11, 12, 13 }, i => Assert.Equal(TimerState.Paused, Slot(i).state));
		app.Do("tap btnTitle", "tap buttonResetAll");
		Assert.All(new[] { 10, 11, 12, 13 }, i => Assert.Equal(TimerState.Reseted, Slot(i).state));
		// Reset All shows the Hourglass's 1-minute target again.
		Assert.Contains("00:01:00", app.Screen());
	}

	[Fact]
	public void BackOnTheListAsksToExitAndYesSchedulesRunningTimersThenQuits()
	{
		Session app = new Session();
		app.Do("tap btnTitle", "tap buttonStartAll");
		Assert.Contains("Exit " + TimerEngine.Instance.AppName() + "?", app.Do("key escape", "show"));
		app.Do("tap buttonCancel");
		Assert.DoesNotContain("DialogExit", app.Screen());
		// Escape on the list asks to exit; Yes schedules a notification for each running timer
		// that will end, so the stopwatch gets none, and then the app quits.
		string said = app.Do("key escape", "tap buttonYes");
		Assert.Contains("ScheduleNotification(com.unity3d.player.UnityPlayer.currentActivity, 5", said);
		Assert.Contains("\"Countdown\", 12, 3, \"alarmclock\"", said);
		Assert.DoesNotContain("\"Stopwatch\"", said);
		Assert.Contains("[app] quit", said);
	}

	[Fact]
	public void AboutShowsTheVersionAndOpensItsAddresses()
	{
		Session app = new Session();
		app.Do("tap btnClose");
		Assert.Contains("== aboutView", app.Screen());
		// The About screen shows the app name with its version; btnFree0 is absent, so tapping it
		// only logs that nothing has that name.
		Assert.Contains(TimerEngine.Instance.AppName() + " v1.01", app.Screen());
		Assert.Contains("[btnCT4]", app.Screen());
		Assert.DoesNotContain("[btnFree", app.Screen());
		Assert.Contains("nothing named btnFree0", app.Do("tap btnFree0"));
		Assert.Contains("[url] https://www.facebook.com/", app.Do("tap btnFacebook"));
		Assert.Contains("[url] ", app.Do("tap btnMore"));
		app.Do("tap btnClose");
		Assert.Contains("== multiTimerView", app.Screen());
	}

	[Fact]
	public void BannerShowsOnTimerScreensOnly()
	{
		Session app = new Session();
		// The banner is hidden on the list, shown on a timer screen, and hidden again when Escape
		// goes back.
		Assert.Contains("[ad] banner hidden", app.Log.ToString());
		Assert.Contains("[ad] banner shown", app.Do("tap cell3"));
		Assert.Contains("[ad] banner hidden", app.Do("key escape"));
	}

	[Fact]
	public void KeySSavesNumberedScreenshots()
	{
		Session app = new Session();
		// Deleting first makes the existence checks prove both files were just written, numbered
		// from 0.
		File.Delete("Screenshot0.png"); File.Delete("Screenshot1.png");
		app.Do("key s", "key s");
		byte[] png = File.ReadAllBytes("Screenshot1.png");
		Assert.True(File.Exists("Screenshot0.png"));
		// In a PNG file, bytes 16 to 23 are the big-endian width and height from the IHDR chunk,
		// so this checks the saved image's size.
		Assert.Equal(new byte[] { 0, 0, 3, 0, 0, 0, 5, 86 }, png.Skip(16).Take(8).ToArray());
	}

	[Fact]
	public void ButtonsAndDialogsPlayTheirSounds()
	{
		Session app = new Session();
		string said = app.Do("tap cell4", "tap buttonCancel");
		// Opening the dialog, closing it and the button press each play one sound, in that order.
		Assert.Equal(new[] { "[audio] play sfx_DialogOpen", "[audio] play sfx_DialogClose", "[audio] play sfx_ButtonPress" },
			said.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("[audio]")).ToArray());
	}
}

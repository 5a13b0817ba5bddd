/*
 * Drives the time editor and the alarm editor through a Session, which runs typed commands ("tap",
 * "type", "drag") and returns what they log. Screen() dumps the scene as text, and the tests check
 * that dump and the prefs file the Session writes. Each test opens the empty fifth cell, which is
 * slot 14 in the prefs keys, and picks Countdown, so the editor starts on a fresh 30-second timer.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The time editor's and alarm editor's jobs, reached from a new timer in the empty fifth cell.
public class EditorJobTests
{
	/// <summary>
	/// Tapping the Countdown button in the new-timer dialog opens the time editor on slot 14 at
	/// once, so every test starts inside the editor.
	/// </summary>
	static Session NewCountdown()
	{
		Session app = new Session();
		app.Do("tap cell4", "tap buttonCountdown");
		return app;
	}

	[Fact]
	public void TimeEditorRenamesAndKeepsTheRollerModeAcrossRestarts()
	{
		Session app = NewCountdown();
		// Carriage returns are stripped so the newline-joined expectation holds whatever line
		// ending Screen() uses; the default alarm and the 30-second target show under the name.
		Assert.Contains("[btnAlarmName]\nPiano\n00:00:30\n[btnH]", app.Screen().Replace("\r", ""));
		// Only the keyboard's opening text is checked here: it must hold the old name "Countdown",
		// not an empty field.
		Assert.Contains("[keyboard] open \"Countdown\"", app.Do("tap btnTimerName", "type Tea", "tap btnTimerName", "type"));
		Assert.Contains("\nTea\n", app.Screen().Replace("\r", ""));
		// The prefs file keeps one tab-separated entry per line (type, key with the slot number,
		// value), and the new name is already there after the edit.
		Assert.Contains("string\ttimerName14\tTea", File.ReadAllText(app.PrefsFile));
		// Cancel after typing on the keyboard keeps the name.
		app.Do("tap btnTimerName");
		// The control's keyboard field is private, so reflection sets its text directly, as if
		// "Coffee" had been typed before Cancel.
		ControlTextInput field = Object.FindObjectsOfType<ControlTextInput>()[0];
		((TouchScreenKeyboard)typeof(ControlTextInput).GetField("keyboard", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(field)).text = "Coffee";
		app.Do("tap btnCancel");
		Assert.Contains("\nTea\n", app.Screen().Replace("\r", ""));
		// Roller mode shows one scroller per part, hours to seconds, still at 00:00:30, and hides
		// the digit keypad.
		app.Do("tap btnMode");
		Assert.Contains("scroller3: 00\nscroller2: 00\nscroller1: 30\n", app.Screen().Replace("\r", ""));
		Assert.DoesNotContain("[btn5]", app.Screen());

		// A new Session on the same prefs file acts as a restart, and the reopened editor comes
		// back in roller mode with the new name.
		app = new Session(app.PrefsFile);
		app.Do("tap cell4", "tap btnReset1");
		Assert.Contains("Tea\n[btnAlarmName]\nPiano\nscroller3: 00\nscroller2: 00\nscroller1: 30\n", app.Screen().Replace("\r", ""));
	}

	[Fact]
	public void KeypadFillsTwoDigitsAPartCappedAt59AndDoneRaisesZeroToOneSecond()
	{
		Session app = NewCountdown();
		// Hours first, then minutes, seconds and hours again; a tens digit over 5 gives 59.
		app.Do("tap btn7", "tap btn3", "tap btn8", "tap btn2", "tap btn4", "tap btn5", "tap btn1");
		// Trace: 7 and 3 fill hours, 8 and 2 give minutes 59 because 8 is over 5, 4 and 5 give
		// seconds 45, and 1 wraps back to hours, shown as 01.
		Assert.Contains("01:59:45", app.Screen());
		// btnS picks the seconds part, and 6 and 1 cap seconds at 59 because 6 is over 5.
		app.Do("tap btnS", "tap btn6", "tap btn1");
		Assert.Contains("01:59:59", app.Screen());
		// After btnDel the time is zero, and Done raises it to one second before the countdown
		// view shows it.
		app.Do("tap btnDel", "tap btnDone");
		Assert.Contains("== countdownView", app.Screen());
		Assert.Contains("00:00:01", app.Screen());

		// The rollers' choice: two rows down on the hours roller.
		app.Do("tap btnReset1", "tap btnMode", "drag scroller3 0 20", "tap btnDone");
		// btnReset1 brings back the one-second target, and the two-row drag adds two hours to it:
		// 02:00:01.
		Assert.Contains("02:00:01", app.Screen());
	}

	[Fact]
	public void AlarmEditorPlaysStopsAndSavesTheChoicesOnTheTimer()
	{
		Session app = NewCountdown();
		// Sequence: pick a sound with repeat on, tap it again, turn repeat off with btnRepeating,
		// play it once, stop it with btnStop, then pick a sound from the second scroller.
		string log = app.Do("tap btnAlarmName", "tap Nailed", "tap Nailed", "tap btnRepeating", "tap Nailed", "tap btnStop", "tap scroller2/Cartoon");
		// With repeat on the sound plays looped; after btnRepeating the same sound plays once, and
		// each stop comes after a button-press sound.
		Assert.Contains("[audio] play Nailed (loop)\n[audio] play sfx_ButtonPress\n[audio] stop Nailed\n", log.Replace("\r", ""));
		Assert.Contains("[audio] play Nailed\n[audio] play sfx_ButtonPress\n[audio] stop Nailed\n", log.Replace("\r", ""));
		Assert.Contains("[audio] play Cartoon", log);
		Assert.Contains("Shanghai awakes", app.Screen());
		// The 100-unit drag moves the description list so that one entry leaves the view and a
		// later one enters it.
		app.Do("drag scroller 0 100");
		Assert.DoesNotContain("Shanghai awakes", app.Screen());
		Assert.Contains("Whistling kisses", app.Screen());
		app.Do("tap btnInfo1");
		Assert.Contains("== DialogAlarmInfo(Clone)", app.Screen());
		app.Do("tap buttonCancel", "tap btnDone");
		// Done returns to the time editor with the chosen sound's name, and the alarm id, sound id
		// and repeat flag are saved under slot 14's keys.
		Assert.Contains("[btnAlarmName]\nNailed\n", app.Screen().Replace("\r", ""));
		string prefs = File.ReadAllText(app.PrefsFile);
		Assert.Contains("int\talarmId14\t19", prefs);
		Assert.Contains("int\tnsoundId14\t2", prefs);
		Assert.Contains("int\trepeatingAlarm14\t0", prefs);
	}
}

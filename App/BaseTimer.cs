/*
 * Keeps one countdown or count-up timer, or one stopwatch, and stores every field in PlayerPrefs
 * under keys ending with timerId, so several timers share one store. Play, Stop, Reset and
 * StopwatchLapSplit change the state and elapsed-time fields, call UpdateTimer to refresh display,
 * displayPast and completion, then call SaveData. Elapsed time is never counted tick by tick: it
 * is TimerEngine's shared time mark minus startTime, plus prevPassedTime banked at each pause. A
 * caller polls UpdateTimer, whose true result marks the moment a timer reaches Done. Stopwatches
 * also run a second lap clock through startTime1 and prevPassedTargetTime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BaseTimer
{
	public TimerType timerType = TimerType.None;
	public TimerSubType timerSubType = TimerSubType.Default;
	public TimerState state;
	public string timerName;
	//----------
	private double startTime = 0;  	// Timer
	public bool isCountdown = true; // Timer
	public float targetTime = 0;  	// Timer
	/// <summary>
	/// Seconds run before the current play span; Stop adds the span since startTime to it, and
	/// Reset zeroes it.
	/// </summary>
	private float prevPassedTime = 0;// Timer
	public int timerId = 0;

    /// <summary>
    /// Start mark of the current lap for stopwatches; StopwatchLapSplit moves it to now so the lap
    /// clock restarts from zero.
    /// </summary>
    private double startTime1 = 0;              // Stopwatch
    /// <summary>
    /// Lap seconds banked at pauses, zeroed on each split.
    /// </summary>
    private float prevPassedTargetTime = 0;     // Stopwatch
    /// <summary>
    /// Running totals taken at each split, not lap lengths; StopwatchLapTime gets lengths by
    /// subtraction.
    /// </summary>
    public List<float> stopwatchList = new List<float>();  // Stopwatch

    public int alarmId = 20;                    // Timer
    public int nsoundId = 1;                    // Timer

	public int repeatingAlarm = 1;				// Timer
	//----------
	public TimeSpan display  = new TimeSpan();
	/// <summary>
	/// For a stopwatch this is the current lap; for a finished timer it is the overtime since the
	/// target was passed.
	/// </summary>
	public TimeSpan displayPast  = new TimeSpan();
	/// <summary>
	/// Fraction of targetTime passed, so 15 of 60 seconds gives 0.25; it is not clamped while
	/// running and is set to 1 when Done.
	/// </summary>
	public float completion = 0;
	/// <summary>
	/// Seconds by which passed time exceeded targetTime on the call that moved the timer to Done.
	/// </summary>
	public float completedBefore = 0;

    // Private methods
    //---------------------------------------------------------
    static string DoubleToString(double target)
    {
        // The round-trip "R" format keeps the full double, which PlayerPrefs.SetFloat could not
        // hold, so time marks reload unchanged.
        return target.ToString("R");
    }
    static double StringToDouble(string target)
    {
        // A missing or empty value reads as 0; any other text that is not a number makes
        // double.Parse throw.
        if (string.IsNullOrEmpty(target))
            return 0.0;

        return double.Parse(target);
    }

    // Public methods
    //---------------------------------------------------------
    public static void SetDouble(string key, double value)
    {
        PlayerPrefs.SetString(key, DoubleToString(value));
    }
    public static double GetDouble(string key, double defaultValue)
    {
        // The default goes through the same string form, so a missing key parses back to
        // defaultValue.
        string defaultStr = DoubleToString(defaultValue);
        return StringToDouble(PlayerPrefs.GetString(key, defaultStr));
    }
    //---------------------------------------------------------
    public void SaveData(bool batchOperation = false)
    {
        // Each key ends with timerId, so timer 3 writes "timerName3", "timerType3" and so on, and
        // timers do not overwrite each other.
        PlayerPrefs.SetString("timerName" + timerId, timerName);
        PlayerPrefs.SetInt("timerType" + timerId, (int)timerType);
        PlayerPrefs.SetInt("timerSubType" + timerId, (int)timerSubType);
        PlayerPrefs.SetInt("timerState" + timerId, (int)state);
        SetDouble("timerStartTime" + timerId, startTime);
        // startTime1 is only used by stopwatches, so other types leave any stored value as it was.
        if (timerType == TimerType.Stopwatch)
        {
            SetDouble("timerStartTime1" + timerId, startTime1);
        }
        PlayerPrefs.SetFloat("timerTargetTime" + timerId, targetTime);
        PlayerPrefs.SetFloat("timerprevPassedTime" + timerId, prevPassedTime);
        PlayerPrefs.SetFloat("timerprevPassedTargetTime" + timerId, prevPassedTargetTime);

        PlayerPrefs.SetInt("isCountdown" + timerId, (isCountdown) ? 1 : 0);

        PlayerPrefs.SetInt("alarmId" + timerId, alarmId);
        PlayerPrefs.SetInt("nsoundId" + timerId, nsoundId);
        PlayerPrefs.SetInt("repeatingAlarm" + timerId, repeatingAlarm);

        // The list key is removed when the list is empty or the type is not a stopwatch, so laps
        // from an earlier use of this id are not reloaded.
        if ((timerType == TimerType.Stopwatch) && (stopwatchList.Count > 0))
            PlayerPrefsX.SetFloatArray("stopwatchList" + timerId, stopwatchList.ToArray());
        else
            PlayerPrefs.DeleteKey("stopwatchList" + timerId);

        // Passing true lets a caller that saves many timers write to disk once with its own
        // PlayerPrefs.Save.
        if (!batchOperation)
            PlayerPrefs.Save();
    }
    //---------------------------------------------------------
    public void LoadData()
    {
        timerName = PlayerPrefs.GetString("timerName" + timerId, string.Empty);
        // Defaults match the field initializers, so an id never saved loads as a None, Reseted
        // timer with alarm 20 and sound 1.
        timerType = (TimerType)PlayerPrefs.GetInt("timerType" + timerId, (int)TimerType.None);
        timerSubType = (TimerSubType)PlayerPrefs.GetInt("timerSubType" + timerId, (int)TimerSubType.Default);
        state = (TimerState)PlayerPrefs.GetInt("timerState" + timerId, (int)TimerState.Reseted);
        startTime = GetDouble("timerStartTime" + timerId, 0.0);
        if (timerType == TimerType.Stopwatch)
        {
            startTime1 = GetDouble("timerStartTime1" + timerId, 0.0);
        }
        targetTime = PlayerPrefs.GetFloat("timerTargetTime" + timerId, 0.0f);
        prevPassedTime = PlayerPrefs.GetFloat("timerprevPassedTime" + timerId, 0.0f);
        prevPassedTargetTime = PlayerPrefs.GetFloat("timerprevPassedTargetTime" + timerId, 0.0f);
        isCountdown = (PlayerPrefs.GetInt("isCountdown" + timerId, 1) == 1) ? true : false;

        alarmId = PlayerPrefs.GetInt("alarmId" + timerId, 20);
        nsoundId = PlayerPrefs.GetInt("nsoundId" + timerId, 1);
        repeatingAlarm = PlayerPrefs.GetInt("repeatingAlarm" + timerId, 1);

        // Laps are replaced only for stopwatches; for other types the list in memory stays as it
        // was.
        if (timerType == TimerType.Stopwatch)
        {
            float[] arr = PlayerPrefsX.GetFloatArray("stopwatchList" + timerId);
            stopwatchList.Clear();
            stopwatchList = new List<float>(arr);
        }
    }
    //---------------------------------------------------------
    public void Delete()
    {
        // The slot is kept and stored with type None, which makes Play, Stop and UpdateTimer
        // return at once for it, also after a reload.
        StopAlarm();
        timerType = TimerType.None;
        state = TimerState.Reseted;
        SaveData();
    }
    //---------------------------------------------------------
    public void StopAlarm()
    {
        // Reading FX.Music creates the shared music object on first use, so this call works even
        // if nothing has played yet.
        FX.Music.Stop();
        FX.Music.Unload();
    }
    //---------------------------------------------------------
    public void Play()
    {
        if (timerType == TimerType.None)
            return;

        if (state == TimerState.Playing)
            return;

        // A finished timer must be reset before it can run again.
        if (state == TimerState.Done)
            return;

        StopAlarm();

        // For a paused timer startTime moves to now while prevPassedTime keeps the banked seconds,
        // so playing again resumes rather than restarts.
        startTime = CurrentTimeMark();

        if (timerType == TimerType.Stopwatch)
            startTime1 = startTime;
		else
			displayPast = TimeSpan.FromSeconds(0.0);

        state = TimerState.Playing;
        // Display only, so a timer already past its target is not moved to Done here; the next
        // polling UpdateTimer does that.
        UpdateTimer(true);

        SaveData();
    }
    //---------------------------------------------------------
    public void Stop()
    {
        if (timerType == TimerType.None)
            return;

        if (state != TimerState.Playing)
            return;

        if (state == TimerState.Done)
            return;

        StopAlarm();

        state = TimerState.Paused;
        // Banks the span since the last Play: pausing 20 s into a run that already had 10 s banked
        // gives prevPassedTime 30.
        prevPassedTime = DifferenceInSecFromNow(startTime) + prevPassedTime;

        if (timerType == TimerType.Stopwatch)
        {
            prevPassedTargetTime = DifferenceInSecFromNow(startTime1) + prevPassedTargetTime;
        }

        SaveData();
    }
    //---------------------------------------------------------
    public void Reset()
    {
        StopAlarm();

        state = TimerState.Reseted;
        prevPassedTime = 0;
        prevPassedTargetTime = 0;
        startTime = 0;
        startTime1 = 0;
        completion = 0;

        // With state Reseted, this sets display to targetTime for a countdown and to zero
        // otherwise.
        UpdateTimer(true);
		displayPast = TimeSpan.FromSeconds(0.0);

        stopwatchList.Clear();

        SaveData();
    }
    //---------------------------------------------------------
    public void Reset(float aTargetTime)
    {
        StopAlarm();

        state = TimerState.Reseted;
        prevPassedTime = 0;
        prevPassedTargetTime = 0;
        startTime = 0;
        completion = 0;
        startTime1 = 0;
        // The new target is set before the display refresh, so a countdown shows the new duration
        // at once.
        targetTime = aTargetTime;

        UpdateTimer(true);
		displayPast = TimeSpan.FromSeconds(0.0);

        stopwatchList.Clear();

        SaveData();
    }
    //---------------------------------------------------------
    public void StopwatchLapSplit()
    {
        if (timerType != TimerType.Stopwatch)
            return;

        if (state != TimerState.Playing)
            return;

        // The lap clock restarts at now with nothing banked, while the total clock keeps running.
        prevPassedTargetTime = 0;
        startTime1 = CurrentTimeMark();

        // Stores the running total, so splits at 10, 25 and 33 seconds are kept as those three
        // totals.
        float stopwatchValue = DifferenceInSecFromNow(startTime) + prevPassedTime;
        stopwatchList.Add(stopwatchValue);

        UpdateTimer(true);

        SaveData();
    }
    //---------------------------------------------------------
    public float StopwatchLapTime(int ix)
    {
        if ((ix < 0) || (ix >= stopwatchList.Count))
            return 0.0f;

		// With totals [10, 25, 33], index 0 gives 10 and index 2 gives 33 - 25 = 8; an index out
		// of range gives 0.
		if (ix == 0)
			return stopwatchList[0];
		else 
		{
			return (stopwatchList[ix] - stopwatchList[ix - 1]);
		}
    }
    //---------------------------------------------------------
    public long SecondsFromNow()
    {
        // Remaining seconds, rounded: target 60 with 59.6 passed gives 0, and past the target the
        // result is negative. Any state but Playing gives -1.
        if (state == TimerState.Playing)
        {
            float x = DifferenceInSecFromNow(startTime) + prevPassedTime;
            x = targetTime - x;            

            return (long)Mathf.Round(x);
        }

        return (long)(-1);
    }
    //---------------------------------------------------------
    public bool UpdateTimer(bool updateDisplayOnly = false)
    {
        // Returns true only on the call that moves a running or paused timer into Done.
        bool retVal = false;

        if (timerType == TimerType.None)
            return retVal;

        if ((state == TimerState.Playing) || (state == TimerState.Paused))
        {
            if (timerType != TimerType.Stopwatch)
            {
                float passedTime = 0.0f;

                if (state == TimerState.Playing)
                    passedTime = DifferenceInSecFromNow(startTime) + prevPassedTime;
                else
                    passedTime = prevPassedTime;

                // A zero target counts as complete instead of dividing by zero.
                if (targetTime != 0)
                    completion = passedTime / targetTime;
                else
                    completion = 1.0f;

                // With target 60 and 62 seconds passed, state becomes Done and completedBefore is
                // 2.
                if (!updateDisplayOnly && (passedTime >= targetTime))
                {
                    state = TimerState.Done;
                    retVal = true;

                    completedBefore = passedTime - targetTime;
                }

                // For a countdown the shown value is time left, clamped at zero: target 60 with 15
                // passed shows 45 s.
                if (isCountdown)
                    passedTime = targetTime - passedTime;

                if (passedTime < 0.0f)
                    passedTime = 0;

                display = TimeSpan.FromSeconds((double)passedTime);
            }
            else
            {
                float passedTime = 0.0f;
                float passedTargetTime = 0.0f;
                if (state == TimerState.Playing)
                {
                    passedTime = DifferenceInSecFromNow(startTime) + prevPassedTime;
                    passedTargetTime = DifferenceInSecFromNow(startTime1) + prevPassedTargetTime;
                }
                else
                {
                    passedTime = prevPassedTime;
                    passedTargetTime = prevPassedTargetTime;
                }

                // display is the total time, displayPast the current lap.
                display = TimeSpan.FromSeconds((double)passedTime);
                displayPast = TimeSpan.FromSeconds((double)passedTargetTime);
            }
        }

		if (state == TimerState.Done) 
		{
			if (timerType != TimerType.Stopwatch)
			{
				completion = 1.0f;
				float diff;

				if (isCountdown)
					display = TimeSpan.FromSeconds(0.0);
				else
					display = TimeSpan.FromSeconds((double)targetTime);

				// startTime is not reset at Done, so this counts overtime: target 60 with 75
				// seconds gone gives -15, shown as 15; before the target it shows 0.
				diff = targetTime - (DifferenceInSecFromNow(startTime) + prevPassedTime);

				if (diff < 0)
					diff *= -1;
				else
					diff = 0;

				displayPast = TimeSpan.FromSeconds((double)diff);
			}
		}

        if (state == TimerState.Reseted)
        {
            completion = 0;

            if (timerType != TimerType.Stopwatch)
            {
                if (isCountdown)
                    display = TimeSpan.FromSeconds((double)targetTime);
                else
                    display = TimeSpan.FromSeconds(0.0);
            }
            else
            {
                display = TimeSpan.FromSeconds(0.0);
                displayPast = TimeSpan.FromSeconds(0.0);
            }

        }


        return retVal;
    }
    //---------------------------------------------------------
    double CurrentTimeMark()
    {
        return TimerEngine.Instance.currentTimeMark;
    }
    //---------------------------------------------------------
    float DifferenceInSecFromNow(double sTime)
    {
        // The difference between marks is divided by 1000 and callers use the result as seconds,
        // so marks are read as milliseconds; the subtraction is done in double and only the
        // difference is cast to float.
        return (float)(CurrentTimeMark() - sTime) / 1000f;
    }
    //---------------------------------------------------------
    public string GetPastTime()
    {
        // Hours are shown only after one full hour: 1 h 5 min 3 s gives "01:05:03", while 5 min 3
        // s gives "05:03".
        if ((int)displayPast.TotalHours > 0)
        {
            return ((int)(displayPast.TotalHours)).ToString("D2") + ":" + displayPast.Minutes.ToString("D2") + ":" + displayPast.Seconds.ToString("D2");
        }
        else
        {
            return displayPast.Minutes.ToString("D2") + ":" + displayPast.Seconds.ToString("D2");
        }
    }

    //---------------------------------------------------------
}

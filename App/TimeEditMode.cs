/// <summary>
/// Values of TimerEngine.timeEditMode, stored in PlayerPrefs as an int.
/// </summary>
public static class TimeEditMode
{
		public const int Keypad = 0;
		public const int Roller = 1;
}

/// <summary>
/// Values of ControlScrollerRoller.timerMode, handed to TimeEditorController.RollerSelect.
/// </summary>
public static class ScrollerTimerMode
{
		public const int Hour = 0;
		public const int Minute = 1;
		public const int Second = 2;
}

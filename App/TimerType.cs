/// <summary>
/// The kind of a timer slot; None marks an empty slot.
/// </summary>
public enum TimerType { None, SandTimer, KitchenTimer, Countdown, Stopwatch };

/// <summary>
/// Reseted is 0, the state a new slot loads with.
/// </summary>
public enum TimerState { Reseted, Playing, Paused, Done };

public enum TimerSubType { Default, SimpleStopwatch, LapStopwatch, SplitStopwatch };

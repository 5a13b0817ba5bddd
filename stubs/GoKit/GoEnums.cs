// GoKit stand-in: the enums that tweens are configured with (ease, loop, update and state kinds).
public enum GoEaseType
{
	Linear,
	ExpoInOut,
	BackOut
}

public enum GoLoopType
{
	RestartFromBeginning,
	PingPong
}

public enum GoUpdateType
{
	Update,
	TimeScaleIndependentUpdate
}

public enum GoTweenState
{
	Running,
	Paused,
	Complete,
	Destroyed
}

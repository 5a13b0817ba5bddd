// GoKit stand-in: the enums that tweens are configured with (ease, loop, update and state kinds).
public enum GoEaseType
{
	Linear,
	SineIn, SineOut, SineInOut,
	QuadIn, QuadOut, QuadInOut,
	CubicIn, CubicOut, CubicInOut,
	QuartIn, QuartOut, QuartInOut,
	QuintIn, QuintOut, QuintInOut,
	ExpoIn, ExpoOut, ExpoInOut,
	CircIn, CircOut, CircInOut,
	BackIn, BackOut, BackInOut,
	ElasticIn, ElasticOut, ElasticInOut,
	BounceIn, BounceOut, BounceInOut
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

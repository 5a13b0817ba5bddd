// GoKit stand-in: the base of tweens, chains and flows (state, play/pause, iterations, loops, completion).
using System;

public abstract class AbstractGoTween
{
	public GoTweenState state { get; protected set; }
	public float duration { get; protected set; }
	public int iterations { get; protected set; }
	public GoLoopType loopType { get; protected set; }
	public GoUpdateType updateType { get; protected set; }
	public bool autoRemoveOnComplete { get; set; }
	public float totalElapsedTime { get; private set; }
	public float totalDuration { get { return iterations < 0 ? float.PositiveInfinity : duration * iterations; } }

	internal bool isChild;
	internal bool isRegistered;
	Action<AbstractGoTween> _onComplete;
	int _iteration = -1;

	protected AbstractGoTween()
	{
		// Built tweens wait until Go.addTween or play; iterations of -1 loop forever.
		state = GoTweenState.Paused;
		iterations = 1;
		autoRemoveOnComplete = true;
	}

	public void setOnCompleteHandler(Action<AbstractGoTween> onComplete) { _onComplete = onComplete; }

	internal void addOnCompleteHandler(Action<AbstractGoTween> onComplete) { if (onComplete != null) _onComplete += onComplete; }

	internal void fireComplete() { if (_onComplete != null) _onComplete(this); }

	public void play()
	{
		if (isChild) return;
		if (state == GoTweenState.Complete) rewind();
		state = GoTweenState.Running;
		Go.register(this);
	}

	public void pause() { if (state == GoTweenState.Running) state = GoTweenState.Paused; }

	public void restart()
	{
		if (isChild) return;
		rewind();
		state = GoTweenState.Running;
		Go.register(this);
	}

	// Stops the tween where it is, without calling its onComplete handlers.
	public void destroy()
	{
		state = GoTweenState.Destroyed;
		Go.unregister(this);
	}

	internal virtual bool hasTarget(object target) { return false; }

	internal void step(float deltaTime)
	{
		if (state != GoTweenState.Running) return;
		totalElapsedTime += deltaTime;
		goTo(totalElapsedTime);
		if (state == GoTweenState.Running && iterations >= 0 && totalElapsedTime >= totalDuration) finish();
	}

	void finish()
	{
		state = GoTweenState.Complete;
		if (autoRemoveOnComplete) Go.unregister(this);
		fireComplete();
	}

	// Puts the tween at a point of its whole run (all iterations), evaluating the iteration it falls in.
	internal void goTo(float time)
	{
		if (time < 0f) time = 0f;
		int it;
		float t;
		if (duration <= 0f) { it = 0; t = 0f; }
		else if (iterations >= 0 && time >= duration * iterations) { it = iterations - 1; t = duration; }
		else { it = (int)(time / duration); t = time - it * duration; }
		if (_iteration >= 0 && it != _iteration)
		{
			// The iteration that was left is first brought to its own end (or start, going back).
			bool forward = it > _iteration;
			evaluate(forward != isReversed(_iteration) ? duration : 0f);
			if (forward && loopType == GoLoopType.RestartFromBeginning) rewindValues();
		}
		_iteration = it;
		evaluate(isReversed(it) ? duration - t : t);
	}

	bool isReversed(int iteration) { return loopType == GoLoopType.PingPong && (iteration & 1) == 1; }

	internal void rewind()
	{
		totalElapsedTime = 0f;
		_iteration = -1;
		rewindValues();
	}

	// Sets the state at time 0 of an iteration (targets back to their start values once read).
	protected abstract void rewindValues();

	// Sets the state at time t (0..duration) of one iteration.
	protected abstract void evaluate(float t);
}

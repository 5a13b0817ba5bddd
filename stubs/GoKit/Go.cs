// GoKit stand-in: the tween engine that the project's screens animate with (Go and its per-frame runner).
using System.Collections.Generic;
using UnityEngine;

public static class Go
{
	static readonly List<AbstractGoTween> _tweens = new List<AbstractGoTween>();
	static GoKitRunner _runner;

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		var tween = new GoTween(target, duration, config);
		addTween(tween);
		return tween;
	}

	public static void addTween(AbstractGoTween tween)
	{
		if (tween == null || tween.isChild) return;
		tween.play();
	}

	// Stops the tween without calling its onComplete handlers; false when Go was not running it.
	public static bool removeTween(AbstractGoTween tween)
	{
		if (tween == null) return false;
		bool wasRunning = tween.isRegistered;
		if (!tween.isChild) tween.destroy();
		return wasRunning;
	}

	// Stops every tween on the target, and every chain or flow that has a tween on it.
	public static void killAllTweensWithTarget(object target)
	{
		foreach (var tween in _tweens.ToArray())
			if (tween.hasTarget(target)) tween.destroy();
	}

	internal static void register(AbstractGoTween tween)
	{
		if (tween.isRegistered) return;
		if (_runner == null)
		{
			// A runner that existed and was destroyed took the whole world with it: its tweens go too.
			if (!ReferenceEquals(_runner, null))
				foreach (var stale in _tweens.ToArray()) stale.destroy();
			var gameObject = new GameObject("GoKit");
			_runner = gameObject.AddComponent<GoKitRunner>();
			_runner.startClock();
			Object.DontDestroyOnLoad(gameObject);
		}
		tween.isRegistered = true;
		_tweens.Add(tween);
	}

	internal static void unregister(AbstractGoTween tween)
	{
		if (!tween.isRegistered) return;
		tween.isRegistered = false;
		_tweens.Remove(tween);
	}

	internal static void stepAll(float deltaTime, float realDeltaTime)
	{
		// A snapshot, since completion handlers may add or remove tweens while this runs.
		foreach (var tween in _tweens.ToArray())
			if (tween.isRegistered) tween.step(tween.updateType == GoUpdateType.TimeScaleIndependentUpdate ? realDeltaTime : deltaTime);
	}
}

public class GoKitRunner : MonoBehaviour
{
	float _lastRealtime;

	internal void startClock() { _lastRealtime = Time.realtimeSinceStartup; }

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		float realDeltaTime = now > _lastRealtime ? now - _lastRealtime : 0f;
		_lastRealtime = now;
		Go.stepAll(Time.deltaTime, realDeltaTime);
	}
}

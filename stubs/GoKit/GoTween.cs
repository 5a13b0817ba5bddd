// GoKit stand-in: a single tween that drives one target's properties from their start to their end values.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoTween : AbstractGoTween
{
	public object target { get; private set; }
	public GoEaseType easeType { get; private set; }

	readonly List<GoTweenProperty> _properties = new List<GoTweenProperty>();
	bool _prepared;

	public GoTween(object target, float duration, GoTweenConfig config, Action<AbstractGoTween> onComplete = null)
	{
		if (config == null) config = new GoTweenConfig();
		this.target = target;
		this.duration = duration;
		easeType = config.easeType;
		updateType = config.updateType;
		// Each tween gets its own copies, so a config can be reused without sharing start values.
		foreach (var property in config.properties) _properties.Add(property.copy());
		addOnCompleteHandler(config.onCompleteHandler);
		addOnCompleteHandler(onComplete);
	}

	internal override bool hasTarget(object target) { return ReferenceEquals(this.target, target); }

	bool targetGone()
	{
		if (target == null) return true;
		var unityObject = target as UnityEngine.Object;
		return !ReferenceEquals(unityObject, null) && unityObject == null;
	}

	protected override void evaluate(float t)
	{
		if (targetGone())
		{
			if (!isChild) destroy();
			return;
		}
		if (!_prepared)
		{
			// Start values are read the first time the tween is evaluated, i.e. when it starts.
			_prepared = true;
			foreach (var property in _properties)
				if (!property.prepare(target)) Debug.Log("GoKit: " + target.GetType().Name + " has nothing to tween for " + property.describe());
		}
		float factor = GoEase.apply(easeType, duration > 0f ? t / duration : 1f);
		foreach (var property in _properties) property.apply(factor);
	}

	protected override void rewindValues()
	{
		if (!_prepared || targetGone()) return;
		foreach (var property in _properties) property.apply(0f);
	}
}

// GoKit stand-in: the builder that says what a GoTween animates and how (properties, ease, update type, onComplete).
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoTweenConfig
{
	internal readonly List<GoTweenProperty> properties = new List<GoTweenProperty>();
	internal GoEaseType easeType = GoEaseType.Linear;
	internal GoUpdateType updateType = GoUpdateType.Update;
	internal Action<AbstractGoTween> onCompleteHandler;

	// A Color property or field of the target, found by name (e.g. tk2dSprite.color, TextMesh.color).
	public GoTweenConfig colorProp(string propertyName, Color endValue, bool isRelative = false)
	{
		properties.Add(GoMemberProperty<Color>.color(propertyName, endValue, isRelative));
		return this;
	}

	// A float property or field of the target, found by name.
	public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
	{
		properties.Add(GoMemberProperty<float>.single(propertyName, endValue, isRelative));
		return this;
	}

	public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false)
	{
		properties.Add(new GoTransformVectorProperty(GoTransformVectorProperty.Kind.LocalPosition, endValue, isRelative));
		return this;
	}

	public GoTweenConfig scale(float endValue, bool isRelative = false)
	{
		return scale(new Vector3(endValue, endValue, endValue), isRelative);
	}

	public GoTweenConfig scale(Vector3 endValue, bool isRelative = false)
	{
		properties.Add(new GoTransformVectorProperty(GoTransformVectorProperty.Kind.LocalScale, endValue, isRelative));
		return this;
	}

	// The colour of a Material target, or of the material of the target's renderer.
	public GoTweenConfig materialColor(Color endValue, bool isRelative = false)
	{
		properties.Add(new GoMaterialColorProperty(endValue, isRelative));
		return this;
	}

	public GoTweenConfig setEaseType(GoEaseType easeType)
	{
		this.easeType = easeType;
		return this;
	}

	public GoTweenConfig setUpdateType(GoUpdateType updateType)
	{
		this.updateType = updateType;
		return this;
	}

	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
	{
		onCompleteHandler = onComplete;
		return this;
	}
}

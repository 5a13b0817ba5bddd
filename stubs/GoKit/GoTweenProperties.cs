// GoKit stand-in: the tweenable properties (transform vectors, named Color/float members, material colour).
using System;
using System.Reflection;
using UnityEngine;

internal abstract class GoTweenProperty
{
	protected bool isRelative;

	// Binds to the target and reads the start value; false when the target has no such property.
	public abstract bool prepare(object target);
	public abstract void apply(float factor);
	public abstract string describe();

	public GoTweenProperty copy() { return (GoTweenProperty)MemberwiseClone(); }

	// factor 1 gives the end value itself, so a finished tween lands exactly on it.
	protected static float lerp(float from, float to, float factor)
	{
		if (factor == 1f) return to;
		if (factor == 0f) return from;
		return from + (to - from) * factor;
	}

	protected static Vector3 lerp(Vector3 from, Vector3 to, float factor)
	{
		return new Vector3(lerp(from.x, to.x, factor), lerp(from.y, to.y, factor), lerp(from.z, to.z, factor));
	}

	protected static Color lerp(Color from, Color to, float factor)
	{
		return new Color(lerp(from.r, to.r, factor), lerp(from.g, to.g, factor), lerp(from.b, to.b, factor), lerp(from.a, to.a, factor));
	}

	protected static Vector3 add(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

	protected static Color add(Color a, Color b) { return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }

	protected static bool isGone(UnityEngine.Object unityObject) { return unityObject == null; }

	protected static Transform transformOf(object target)
	{
		var transform = target as Transform;
		if (!isGone(transform)) return transform;
		var component = target as Component;
		if (!isGone(component)) return component.transform;
		var gameObject = target as GameObject;
		if (!isGone(gameObject)) return gameObject.transform;
		return null;
	}

	// A readable and writable instance property or field of type T, looked up through the base types.
	protected static bool bindMember<T>(object target, string name, out Func<T> getter, out Action<T> setter)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (var type = target.GetType(); type != null; type = type.BaseType)
		{
			var property = type.GetProperty(name, flags);
			if (property != null && property.PropertyType == typeof(T) && property.GetGetMethod(true) != null && property.GetSetMethod(true) != null)
			{
				getter = (Func<T>)Delegate.CreateDelegate(typeof(Func<T>), target, property.GetGetMethod(true));
				setter = (Action<T>)Delegate.CreateDelegate(typeof(Action<T>), target, property.GetSetMethod(true));
				return true;
			}
			var field = type.GetField(name, flags);
			if (field != null && field.FieldType == typeof(T) && !field.IsInitOnly)
			{
				getter = () => (T)field.GetValue(target);
				setter = value => field.SetValue(target, value);
				return true;
			}
		}
		getter = null;
		setter = null;
		return false;
	}
}

internal class GoTransformVectorProperty : GoTweenProperty
{
	public enum Kind { LocalPosition, LocalScale }

	readonly Kind _kind;
	readonly Vector3 _value;
	Transform _transform;
	Vector3 _start, _end;

	public GoTransformVectorProperty(Kind kind, Vector3 value, bool isRelative)
	{
		_kind = kind;
		_value = value;
		this.isRelative = isRelative;
	}

	public override bool prepare(object target)
	{
		_transform = transformOf(target);
		if (isGone(_transform)) return false;
		_start = _kind == Kind.LocalScale ? _transform.localScale : _transform.localPosition;
		_end = isRelative ? add(_start, _value) : _value;
		return true;
	}

	public override void apply(float factor)
	{
		if (isGone(_transform)) return;
		var value = lerp(_start, _end, factor);
		if (_kind == Kind.LocalScale) _transform.localScale = value;
		else _transform.localPosition = value;
	}

	public override string describe() { return _kind == Kind.LocalScale ? "scale" : "localPosition"; }
}

// A Color or float property or field found by name on the target, such as tk2dSprite.color.
internal class GoMemberProperty<T> : GoTweenProperty
{
	readonly string _name;
	readonly T _value;
	readonly Func<T, T, T> _add;
	readonly Func<T, T, float, T> _lerp;
	Func<T> _get;
	Action<T> _set;
	T _start, _end;

	GoMemberProperty(string name, T value, bool isRelative, Func<T, T, T> add, Func<T, T, float, T> lerp)
	{
		_name = name;
		_value = value;
		this.isRelative = isRelative;
		_add = add;
		_lerp = lerp;
	}

	public static GoMemberProperty<Color> color(string name, Color value, bool isRelative) { return new GoMemberProperty<Color>(name, value, isRelative, add, lerp); }
	public static GoMemberProperty<float> single(string name, float value, bool isRelative) { return new GoMemberProperty<float>(name, value, isRelative, (a, b) => a + b, lerp); }

	public override bool prepare(object target)
	{
		if (!bindMember(target, _name, out _get, out _set)) return false;
		_start = _get();
		_end = isRelative ? _add(_start, _value) : _value;
		return true;
	}

	public override void apply(float factor) { if (_set != null) _set(_lerp(_start, _end, factor)); }

	public override string describe() { return (typeof(T) == typeof(Color) ? "Color " : "float ") + _name; }
}

internal class GoMaterialColorProperty : GoTweenProperty
{
	readonly Color _value;
	Material _material;
	Color _start, _end;

	public GoMaterialColorProperty(Color value, bool isRelative)
	{
		_value = value;
		this.isRelative = isRelative;
	}

	public override bool prepare(object target)
	{
		_material = target as Material;
		if (isGone(_material))
		{
			var renderer = target as Renderer;
			if (isGone(renderer))
			{
				var transform = transformOf(target);
				renderer = isGone(transform) ? null : transform.renderer;
			}
			_material = isGone(renderer) ? null : renderer.material;
		}
		if (isGone(_material)) return false;
		_start = _material.color;
		_end = isRelative ? add(_start, _value) : _value;
		return true;
	}

	public override void apply(float factor) { if (!isGone(_material)) _material.color = lerp(_start, _end, factor); }

	public override string describe() { return "materialColor"; }
}

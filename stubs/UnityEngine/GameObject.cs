// UnityEngine stand-in: GameObject, Component, Behaviour and Transform, the scene hierarchy
// with local and world placement, activation and component lookup.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool activeSelfValue = true;
		[NonSerialized] internal bool isAsset;
		[NonSerialized] internal bool keepOnLoad;
		[NonSerialized] int layerValue;
		[NonSerialized] string tagValue = "Untagged";

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Transform t = new Transform();
			t.owner = this;
			this.components.Add(t);
			Engine.Register(this);
			foreach (Type c in components) AddComponent(c);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		/// <summary>
		/// Any layer number and any tag string are accepted. Unity logs an error for a layer
		/// outside 0 to 31 and throws for a tag that is not defined.
		/// </summary>
		public int layer { get { return layerValue; } set { layerValue = value; } }
		public string tag { get { return tagValue; } set { tagValue = value; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get { Transform p = transform.parent; return activeSelfValue && (p == null || p.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (value == activeSelfValue) return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			Engine.ActiveChanged(this, was);
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type r in new[] { req.m_Type0, req.m_Type1 })
					if (r != null && GetComponent(r) == null) AddComponent(r);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			components.Add(c);
			Engine.ComponentAdded(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public T GetComponent<T>() where T : Component { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() where T : Component { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> result = new List<T>();
			Collect(transform, includeInactive, result);
			return result.ToArray();
		}
		static void Collect<T>(Transform t, bool includeInactive, List<T> result) where T : Component
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy) return;
			result.AddRange(t.gameObject.GetComponents<T>());
			foreach (Transform child in t.children.ToArray()) Collect(child, includeInactive, result);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public Renderer renderer { get { return owner.renderer; } }
		public Camera camera { get { return owner.camera; } }

		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return owner.GetComponentsInChildren<T>(false); }
		public T GetComponentInParent<T>() where T : Component
		{
			// Parents on inactive objects are searched too. Unity's GetComponentInParent returns
			// only components on active GameObjects.
			for (Transform t = transform; t != null; t = t.parent) { T c = t.GetComponent<T>(); if (c != null) return c; }
			return null;
		}
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;
		public bool enabled
		{
			get { return enabledValue; }
			set { if (value != enabledValue) { enabledValue = value; Engine.EnabledChanged(this); } }
		}
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentValue;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPositionValue = Vector3.zero;
		Quaternion localRotationValue = Quaternion.identity;
		Vector3 localScaleValue = Vector3.one;

		public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }
		public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value; } }
		public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }

		public Vector3 position
		{
			get { return parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue); }
			set { localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
			set { localRotationValue = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}
		public Vector3 lossyScale { get { return parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localRotationValue * Vector3.Scale(localScaleValue, p) + localPositionValue;
			return parentValue == null ? v : parentValue.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = parentValue == null ? p : parentValue.InverseTransformPoint(p);
			v = Quaternion.Inverse(localRotationValue) * (v - localPositionValue);
			return new Vector3(Div(v.x, localScaleValue.x), Div(v.y, localScaleValue.y), Div(v.z, localScaleValue.z));
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public void Rotate(Vector3 eulers) { localRotationValue = localRotationValue * Quaternion.Euler(eulers); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

		public Transform parent
		{
			get { return parentValue; }
			set
			{
				if (value == parentValue) return;
				Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
				bool was = gameObject.activeInHierarchy;
				if (parentValue != null) parentValue.children.Remove(this);
				parentValue = value;
				if (value != null) value.children.Add(this);
				position = pos; rotation = rot;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				localScaleValue = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				Engine.ActiveChanged(gameObject, was);
			}
		}
		public Transform root { get { return parentValue == null ? this : parentValue.root; } }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentValue) if (t == p) return true; return false; }
		public Transform FindChild(string name) { return Find(name); }
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
	}
}

// UnityEngine stand-in: the engine's own loop, which Unity runs and player/ drives here: the
// messages to scripts (found by name, any access level), coroutines, Invoke, Destroy at the end
// of the frame, Instantiate's clone, scene loading and pause.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(MonoBehaviour mb, string name, float at)> invokes = new List<(MonoBehaviour, string, float)>();
		static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static int loading;
		static string pendingLevel;

		/// <summary>Set by Application.Quit; the host ends its loop when it sees it.</summary>
		public static bool quitRequested;
		public static string loadedLevelName = "";

		// Scene builders, named as the levels Application.LoadLevel loads.
		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		/// <summary>Builds a scene or a prefab: no script wakes before EndLoad, as in Unity,
		/// where a scene's objects and references all exist before the first Awake.</summary>
		public static void BeginLoad() { loading++; }
		public static void EndLoad()
		{
			if (--loading > 0) return;
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null) Activate(go.transform);
		}

		/// <summary>A prefab asset: a root whose scripts never run; Instantiate makes live copies.</summary>
		public static GameObject NewPrefab(string name)
		{
			GameObject go = new GameObject(name);
			go.isAsset = true;
			return go;
		}

		public static void LoadLevel(string name)
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad && !go.isAsset) DestroyNow(go);
			loadedLevelName = name;
			BeginLoad();
			// A level name that was never registered throws KeyNotFoundException from the
			// dictionary, after the old scene's objects are already destroyed and loadedLevelName
			// already changed. Unity instead logs that the level couldn't be loaded and keeps the
			// current scene.
			try { scenes[name](); }
			finally { EndLoad(); }
		}

		/// <summary>Clears every object, for a new start in the same process.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear();
			loading = 0; pendingLevel = null; quitRequested = false;
			Time.Reset();
			Input.Reset();
			Resources.Reset();
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			return objects.Where(g => !g.destroyed && !g.transform.root.gameObject.isAsset).ToArray();
		}

		internal static void Register(GameObject go) { objects.Add(go); }

		// One frame: Start, Update, coroutines and Invoke, LateUpdate, then the frame's destroys
		// and a requested level load.
		public static void Frame()
		{
			Time.Advance();
			Input.BeginFrame();
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (Live(mb) && !mb.started)
				{
					mb.started = true;
					if (Call(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine, null);
				}
			Each("Update");
			foreach (Coroutine c in coroutines.ToArray())
				if (c.done || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
				// As in Unity, one started this frame ran to its first yield already and resumes next frame.
				else if (c.startFrame != Time.frameCount && !c.Step()) coroutines.Remove(c);
			foreach (var inv in invokes.ToArray())
				if (inv.at <= Time.time && invokes.Remove(inv) && !inv.mb.destroyed) Call(inv.mb, inv.name);
			Each("LateUpdate");
			foreach (var d in destroys.ToArray())
				if (d.at <= Time.time && destroys.Remove(d)) DestroyNow(d.obj);
			if (pendingLevel != null) { string level = pendingLevel; pendingLevel = null; LoadLevel(level); }
			Input.EndFrame();
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (Live(mb) && mb.started) Call(mb, message);
		}

		static bool Live(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy;
		}

		/// <summary>OnApplicationPause(bool) to every active script, as the phone sends it.</summary>
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.awoken && mb.gameObject.activeInHierarchy) Call(mb, "OnApplicationPause", paused);
		}

		/// <summary>OnApplicationQuit to every script, then PlayerPrefs are written.</summary>
		public static void Quit()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.awoken) Call(mb, "OnApplicationQuit");
			PlayerPrefs.Save();
		}

		internal static void RequestLevel(string name) { pendingLevel = name; }

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(x => x.Name == name);
			methods[(type, name)] = m;
			return m;
		}

		internal static object Call(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null) return null;
			try { return m.Invoke(mb, m.GetParameters().Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		// Activation: Awake once, OnEnable on each activation, OnDisable on each deactivation.
		static bool Suspended(GameObject go) { return loading > 0 || go.transform.root.gameObject.isAsset; }

		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (was == now || Suspended(go)) return;
			if (now) Activate(go.transform);
			else Deactivate(go.transform);
		}

		static void Activate(Transform t)
		{
			if (Suspended(t.gameObject) || !t.gameObject.activeInHierarchy) return;
			foreach (Component c in t.gameObject.components.ToArray())
				if (c is MonoBehaviour mb) Wake(mb);
			foreach (Transform child in t.children.ToArray()) Activate(child);
		}

		static void Wake(MonoBehaviour mb)
		{
			if (mb.destroyed) return;
			if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
			if (mb.enabled && !mb.onEnabled && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.onEnabled = true; Call(mb, "OnEnable"); }
		}

		static void Deactivate(Transform t)
		{
			foreach (Component c in t.gameObject.components.ToArray())
				if (c is MonoBehaviour mb) Disable(mb);
			foreach (Transform child in t.children.ToArray()) Deactivate(child);
		}

		static void Disable(MonoBehaviour mb)
		{
			StopCoroutines(mb, null);
			if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
		}

		internal static void ComponentAdded(Component c)
		{
			if (!(c is MonoBehaviour mb)) return;
			behaviours.Add(mb);
			if (!Suspended(c.gameObject) && c.gameObject.activeInHierarchy) Wake(mb);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || !mb.awoken || Suspended(b.gameObject) || !b.gameObject.activeInHierarchy) return;
			if (b.enabled) Wake(mb);
			else if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
		}

		// Coroutines and Invoke
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
		{
			if (!mb.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = mb, routine = routine, methodName = name, startFrame = Time.frameCount };
			if (c.Step()) coroutines.Add(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour mb, string name)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.owner == mb && (name == null || c.methodName == name)) { c.done = true; coroutines.Remove(c); }
		}

		internal static void AddInvoke(MonoBehaviour mb, string name, float delay) { invokes.Add((mb, name, Time.time + delay)); }
		internal static void CancelInvokes(MonoBehaviour mb, string name) { invokes.RemoveAll(i => i.mb == mb && (name == null || i.name == name)); }

		// Destroy
		internal static void ScheduleDestroy(Object obj, float delay) { destroys.Add((obj, Time.time + delay)); }

		/// <summary>
		/// Destroying a Transform destroys its whole GameObject here. Unity refuses to destroy a
		/// Transform component and logs an error saying to destroy the GameObject instead.
		/// </summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy && !Suspended(go)) Deactivate(go.transform);
				DestroyTree(go.transform);
				if (go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
				go.transform.parentValue = null;
			}
			else if (obj is Transform t) DestroyNow(t.gameObject);
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb) { Disable(mb); if (mb.awoken) Call(mb, "OnDestroy"); behaviours.Remove(mb); }
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void DestroyTree(Transform t)
		{
			foreach (Transform child in t.children.ToArray()) DestroyTree(child);
			foreach (Component c in t.gameObject.components.ToArray())
			{
				if (c is MonoBehaviour mb) { StopCoroutines(mb, null); CancelInvokes(mb, null); if (mb.awoken) Call(mb, "OnDestroy"); behaviours.Remove(mb); }
				c.destroyed = true;
			}
			t.gameObject.destroyed = true;
			objects.Remove(t.gameObject);
		}

		// Instantiate: the hierarchy is copied with its components' serialized fields; references
		// to objects inside the copy point at their copies.
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			// Only a GameObject or a Component can be cloned. Any other Object, such as a
			// Material, throws the same ArgumentException as null, whereas Unity's Instantiate
			// copies such objects too.
			if (source == null) throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			BeginLoad();
			GameObject copy;
			try
			{
				copy = CloneTree(source.transform, null, map);
				copy.name = source.name + "(Clone)";
				foreach (KeyValuePair<Object, Object> pair in map.ToArray())
					if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
				if (position.HasValue) { copy.transform.localPosition = position.Value; copy.transform.localRotation = rotation.Value; }
			}
			finally { loading--; }
			if (loading == 0) Activate(copy.transform);
			return map[original];
		}

		static GameObject CloneTree(Transform source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject src = source.gameObject;
			GameObject dst = new GameObject(src.name);
			dst.activeSelfValue = src.activeSelfValue;
			dst.layer = src.layer;
			dst.tag = src.tag;
			map[src] = dst;
			map[source] = dst.transform;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component d = (Component)Activator.CreateInstance(c.GetType(), true);
				d.owner = dst;
				dst.components.Add(d);
				ComponentAdded(d);
				map[c] = d;
			}
			if (parent != null) { dst.transform.parentValue = parent; parent.children.Add(dst.transform); }
			foreach (Transform child in source.children) CloneTree(child, dst.transform, map);
			return dst;
		}

		static readonly Assembly engineAssembly = typeof(Engine).Assembly;

		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (f.IsNotSerialized || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (t.Assembly == engineAssembly || f.IsPublic || f.IsDefined(typeof(SerializeField), true)) yield return f;
				}
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType()))
			{
				object value = CopyValue(f.GetValue(src), map, out bool ok);
				if (ok && !f.IsInitOnly) f.SetValue(dst, value);
			}
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, out bool ok)
		{
			ok = true;
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, out _), i);
				return copy;
			}
			if (v is IList list && v.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object item in list) copy.Add(CopyValue(item, map, out _));
				return copy;
			}
			if (v.GetType().IsSerializable && v.GetType().Assembly != typeof(object).Assembly)
			{
				object copy = Activator.CreateInstance(v.GetType(), true);
				CopyFields(v, copy, map);
				return copy;
			}
			ok = false;
			return null;
		}
	}
}

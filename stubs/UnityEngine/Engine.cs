// Plain stand-in for the Unity engine: the host's side, outside Unity's API. It plays the engine's part for the
// game's scripts: it registers scenes, builds and loads them, delivers the engine's messages and runs the frame
// loop (FixedUpdate and the physics step, Update, coroutines, Invoke timers, end of frame, destroys, level loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 0.02f;
		internal const int DefaultSeed = 1;

		/// <summary>Raised by Reset, so stand-ins with static state can clear it.</summary>
		public static event Action Resetting;
		public static readonly List<string> OpenedUrls = new List<string>();
		public static bool QuitCalled;
		/// <summary>Every error logged (Debug.LogError and exceptions thrown by the scripts).</summary>
		public static readonly List<string> Errors = new List<string>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysNext = new HashSet<KeyCode>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static double time, fixedAccumulator;
		internal static float deltaTime;
		internal static long frameCount, endOfFramePasses;
		internal static int pendingLevel = -1, deferring;

		internal class InvokeTimer
		{
			public MonoBehaviour owner;
			public string method;
			public double time;
			public float rate;
		}

		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear(); behaviours.Clear(); bodies.Clear(); coroutines.Clear(); invokes.Clear();
			pendingDestroy.Clear(); scenes.Clear(); keysDown.Clear(); keysNext.Clear();
			OpenedUrls.Clear(); Errors.Clear(); PlayerPrefs.values.Clear();
			QuitCalled = false;
			time = fixedAccumulator = 0;
			deltaTime = 0;
			frameCount = endOfFramePasses = 0;
			pendingLevel = -1;
			deferring = 0;
			Time.timeScale = 1;
			Time.fixedDeltaTime = 0.02f;
			Random.seed = DefaultSeed;
			Application.loadedLevelName = "";
			Resetting?.Invoke();
		}

		/// <summary>Registers a scene in build order.</summary>
		public static void AddScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

		/// <summary>Runs build with Awake and OnEnable held back to its end, as when a scene file loads.</summary>
		public static void Build(Action build)
		{
			deferring++;
			try { build(); }
			finally { deferring--; }
			if (deferring == 0)
				foreach (GameObject go in objects.ToArray())
					if (!go.destroyed && !go.IsPrefab && go.activeInHierarchy) ActivateObject(go);
		}

		/// <summary>An object outside the scene: it gets no messages until instantiated.</summary>
		public static GameObject MakePrefab(string name) { return new GameObject(name) { prefab = true }; }

		/// <summary>Input.GetKeyDown(key) is true during the next frame.</summary>
		public static void PressKey(KeyCode key) { keysNext.Add(key); }

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Step();
		}

		public static void Step()
		{
			frameCount++;
			keysDown.Clear();
			keysDown.UnionWith(keysNext);
			keysNext.Clear();
			// A frame here always lasts FrameTime scaled by Time.timeScale, whatever real time
			// passes, where Unity's frame length follows the clock. At timeScale 1, Time.time
			// grows by exactly 0.02 per step, and Run(1) is 50 steps.
			deltaTime = FrameTime * Time.timeScale;
			time += deltaTime;
			RunStarts();
			fixedAccumulator += deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				deltaTime = Time.fixedDeltaTime;
				ForEachRunning("FixedUpdate");
				foreach (Rigidbody2D body in bodies.ToArray())
					if (!body.destroyed && body.gameObject.activeInHierarchy && !body.gameObject.IsPrefab) body.Step(Time.fixedDeltaTime);
				deltaTime = FrameTime * Time.timeScale;
			}
			RunStarts();
			ForEachRunning("Update");
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && !c.endOfFrame && (c.until > 0 ? time + 1e-6 >= c.until : frameCount > c.frame)) Advance(c);
			RunInvokes();
			endOfFramePasses++;
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && c.endOfFrame && c.frame < endOfFramePasses) Advance(c);
			coroutines.RemoveAll(c => c.done);
			ProcessDestroys();
			if (pendingLevel >= 0) LoadLevel();
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.started && Running(mb))
				{
					mb.started = true;
					if (Invoke(mb, FindMethod(mb.GetType(), "Start", 0), null) is IEnumerator routine) StartCoroutine(mb, routine, null);
				}
		}

		static bool Running(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy && !mb.gameObject.IsPrefab;
		}

		static void ForEachRunning(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && Running(mb)) Call(mb, message);
		}

		static void RunInvokes()
		{
			foreach (InvokeTimer timer in invokes.ToArray())
			{
				if (!invokes.Contains(timer)) continue;
				if (timer.owner.destroyed) { invokes.Remove(timer); continue; }
				if (time + 1e-6 < timer.time) continue;
				if (timer.rate > 0) timer.time += timer.rate;
				else invokes.Remove(timer);
				if (!Call(timer.owner, timer.method))
					Debug.LogError("Trying to Invoke method: " + timer.owner.GetType().Name + "." + timer.method + " couldn't be called.");
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more || c.done) { c.done = true; return; }
			object current = c.routine.Current;
			c.endOfFrame = current is WaitForEndOfFrame;
			c.frame = c.endOfFrame ? endOfFramePasses : frameCount;
			c.until = current is WaitForSeconds w ? Math.Max(time + w.seconds, 1e-9) : 0;
		}

		static void ProcessDestroys()
		{
			while (pendingDestroy.Count > 0)
			{
				Object o = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				if (o is GameObject go) DestroyNow(go);
				else if (o is Component c && !c.destroyed) DestroyComponent(c);
			}
			behaviours.RemoveAll(b => b.destroyed);
			bodies.RemoveAll(b => b.destroyed);
			invokes.RemoveAll(i => i.owner.destroyed);
		}

		static void DestroyNow(GameObject go)
		{
			if (go.destroyed) return;
			if (go.activeInHierarchy) Deactivate(go);
			foreach (Transform child in go.transform) DestroyNow(child.gameObject);
			foreach (Component c in go.components.ToArray()) DestroyComponent(c);
			go.transform.parent?.children.Remove(go.transform);
			go.destroyed = true;
			objects.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				if (mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
				if (mb.awoken) Call(mb, "OnDestroy");
				foreach (Coroutine co in coroutines.Where(co => co.owner == mb)) co.done = true;
			}
			c.destroyed = true;
			if (!(c is Transform)) c.gameObject.components.Remove(c);
		}

		static void LoadLevel()
		{
			int index = pendingLevel;
			pendingLevel = -1;
			// The first scene, loaded at start-up, gets no OnLevelWasLoaded.
			bool startUp = Application.loadedLevelName == "";
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.kept && !go.prefab) DestroyNow(go);
			ProcessDestroys();
			Application.loadedLevelName = scenes[index].Key;
			Build(scenes[index].Value);
			if (startUp) return;
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.awoken && mb.gameObject.activeInHierarchy && !mb.gameObject.IsPrefab)
					Call(mb, "OnLevelWasLoaded", index, true);
		}

		internal static Component NewComponent(GameObject go, Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.owner = go;
			go.components.Add(c);
			if (c is MonoBehaviour mb) behaviours.Add(mb);
			if (c is Rigidbody2D body) bodies.Add(body);
			return c;
		}

		/// <summary>Awake (once) and OnEnable for a behaviour that is now active and enabled.</summary>
		internal static void Activate(MonoBehaviour mb)
		{
			if (deferring > 0 || mb.gameObject.IsPrefab || mb.destroyed) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
			}
			if (mb.enabled && !mb.onEnableCalled && mb.gameObject.activeInHierarchy && !mb.destroyed)
			{
				mb.onEnableCalled = true;
				Call(mb, "OnEnable");
			}
		}

		static void ActivateObject(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && go.activeInHierarchy) Activate(mb);
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb)
				{
					foreach (Coroutine co in coroutines.Where(co => co.owner == mb)) co.done = true;
					if (mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
				}
		}

		/// <summary>Sends the activation messages to the part of the tree whose activeInHierarchy changed.</summary>
		internal static void ActivationChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (now == wasActive || go.destroyed) return;
			var tree = new List<GameObject>();
			Collect(go, tree);
			foreach (GameObject o in tree)
			{
				if (now) ActivateObject(o);
				else Deactivate(o);
			}
		}

		static void Collect(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform child in go.transform)
				if (child.gameObject.activeSelf) Collect(child.gameObject, tree);
		}

		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			var key = (type, name, parameters);
			if (!methods.TryGetValue(key, out MethodInfo method))
			{
				for (Type t = type; t != null && method == null; t = t.BaseType)
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
				methods[key] = method;
			}
			return method;
		}

		/// <summary>Calls a message by name on any visibility; false when the behaviour has no such method.</summary>
		internal static bool Call(MonoBehaviour mb, string name, object value = null, bool hasValue = false)
		{
			MethodInfo method = hasValue ? FindMethod(mb.GetType(), name, 1) : null;
			if (method != null) { Invoke(mb, method, new[] { value }); return true; }
			method = FindMethod(mb.GetType(), name, 0);
			if (method == null) return false;
			Invoke(mb, method, null);
			return true;
		}

		static object Invoke(MonoBehaviour mb, MethodInfo method, object[] args)
		{
			if (method == null) return null;
			try { return method.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		/// <summary>Clones the whole tree of the original; references inside the tree point at the copies.</summary>
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			deferring++;
			GameObject copy;
			try
			{
				copy = CloneTree(source, null, map);
				copy.name = source.name + "(Clone)";
				if (position.HasValue) copy.transform.position = position.Value;
				if (rotation.HasValue) copy.transform.rotation = rotation.Value;
				foreach (var pair in map.ToArray())
					if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			}
			finally { deferring--; }
			if (deferring == 0 && copy.activeSelf)
			{
				var tree = new List<GameObject>();
				Collect(copy, tree);
				foreach (GameObject o in tree) ActivateObject(o);
			}
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name) { layer = source.layer, activeField = source.activeField };
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.parent = parent;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
				if (!(c is Transform)) map[c] = NewComponent(go, c.GetType());
			foreach (Transform child in source.transform) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		/// <summary>Copies what the engine serializes: public and [SerializeField] fields; the rest start anew.</summary>
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute))) || f.IsDefined(typeof(SerializeField)))
						f.SetValue(to, Remap(f.GetValue(from), map));
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
			if (value is Array array)
			{
				var result = (Array)array.Clone();
				for (int i = 0; i < result.Length; i++) result.SetValue(Remap(result.GetValue(i), map), i);
				return result;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				var result = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) result.Add(Remap(item, map));
				return result;
			}
			// Other values are passed on by reference, so an instance of a serializable class, or
			// a public Dictionary, ends up shared by the original and the copy. Unity's
			// Instantiate copies serializable classes by value and does not copy a Dictionary at
			// all.
			return value;
		}
	}
}

// The engine stand-in's frame loop: what Unity's player does between frames. The host (the example
// program) and the tests call Step() once per frame; it runs Start, FixedUpdate, Update, the invokes
// and coroutines, LateUpdate, the end-of-frame coroutines, level loads and the pending destroys.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		static readonly List<GameObject> sceneObjects = new List<GameObject>();
		static readonly List<Component> components = new List<Component>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

		/// <summary>Called after a level has loaded, with its name: the host creates what the level holds.</summary>
		public static Action<string> LevelLoaded;

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; internal set; }

		internal static void Register(GameObject go) { sceneObjects.Add(go); }
		internal static void Unregister(GameObject go) { sceneObjects.Remove(go); }
		internal static void Register(Component c) { components.Add(c); }
		internal static void Unregister(Component c) { components.Remove(c); }
		internal static List<GameObject> SceneObjects() { return new List<GameObject>(sceneObjects); }

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, delay)));
		}

		/// <summary>Runs the given number of frames, or fewer if the game quits.</summary>
		public static void Run(int frames)
		{
			for (int i = 0; i < frames && !QuitRequested; i++) Step();
		}

		/// <summary>Runs frames until the condition holds or the frame limit is reached; returns the condition.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames && !QuitRequested; i++)
			{
				if (condition()) return true;
				Step();
			}
			return condition();
		}

		/// <summary>One frame.</summary>
		public static void Step()
		{
			Time.Advance();
			foreach (var c in Live()) if (!c.started && IsRunning(c)) { c.started = true; Call(c, "Start", true); }
			foreach (var c in Live()) if (IsRunning(c)) Call(c, "FixedUpdate");
			foreach (var c in Live()) if (IsRunning(c)) Call(c, "Update");
			foreach (var c in Live()) if (c is MonoBehaviour mb && !c.destroyed) mb.RunInvokes();
			ResumeCoroutines(false);
			foreach (var c in Live()) if (IsRunning(c) && c.started) Call(c, "LateUpdate");
			ResumeCoroutines(true);
			Application.FinishLevelLoads();
			DestroyDue();
		}

		/// <summary>Destroys every object and clears the clock, for a fresh start (tests).</summary>
		public static void Reset()
		{
			// An OnDestroy may make an object (a singleton's getter): those go too, in a few more passes.
			for (int pass = 0; pass < 5 && sceneObjects.Count > 0; pass++)
				foreach (var go in SceneObjects()) if (go.transform.parent == null) go.DestroyNow();
			sceneObjects.Clear();
			components.Clear();
			pendingDestroys.Clear();
			QuitRequested = false;
			Time.Reset();
		}

		static List<Component> Live() { return new List<Component>(components); }

		static bool IsRunning(Component c)
		{
			return !c.destroyed && c.awoken && c.IsEnabled && c.owner != null && c.owner.activeInHierarchy;
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (var c in Live())
			{
				if (!(c is MonoBehaviour mb) || c.destroyed) continue;
				foreach (var co in mb.coroutines.ToArray())
					if (co.Ready(endOfFrame)) co.Advance();
			}
		}

		static void DestroyDue()
		{
			foreach (var entry in pendingDestroys.ToArray())
			{
				if (entry.Value > Time.time) continue;
				pendingDestroys.Remove(entry);
				if (entry.Key) entry.Key.DestroyNow();
			}
		}

		static MethodInfo Find(Type type, string name, int parameters)
		{
			string key = type.FullName + ":" + name + ":" + parameters;
			lock (methodCache)
			{
				if (methodCache.TryGetValue(key, out var cached)) return cached;
				MethodInfo found = null;
				for (Type t = type; t != null && found == null && t != typeof(Object); t = t.BaseType)
					foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition) { found = m; break; }
				methodCache[key] = found;
				return found;
			}
		}

		/// <summary>Calls a lifecycle method by name if the script has one; a Start that returns an IEnumerator runs as a coroutine.</summary>
		internal static void Call(Component c, string name, bool coroutineAllowed = false)
		{
			var m = Find(c.GetType(), name, 0);
			if (m == null) return;
			try
			{
				object result = m.Invoke(c, null);
				if (coroutineAllowed && result is System.Collections.IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		/// <summary>Calls a method by name with no argument or with the one given; returns its result.</summary>
		internal static object Invoke(Component c, string name, object value, bool passValue)
		{
			var m = (passValue && value != null ? Find(c.GetType(), name, 1) : null) ?? Find(c.GetType(), name, 0);
			if (m == null)
			{
				if (passValue && value == null) m = Find(c.GetType(), name, 1);
				if (m == null) { Debug.LogError("Trying to Invoke method: " + c.GetType().Name + "." + name + " couldn't be called."); return null; }
			}
			try { return m.Invoke(c, m.GetParameters().Length == 1 ? new[] { value } : null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		/// <summary>SendMessage delivery to one script: true when it has the method.</summary>
		internal static bool CallMessage(Component c, string name, object value)
		{
			var m = Find(c.GetType(), name, 1);
			if (m != null && value != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(value))
			{
				Type p = m.GetParameters()[0].ParameterType;
				if (p.IsPrimitive && value is IConvertible) value = Convert.ChangeType(value, p);
				else m = null;
			}
			if (m == null) m = Find(c.GetType(), name, 0);
			if (m == null && value == null) m = Find(c.GetType(), name, 1);
			if (m == null) return false;
			try
			{
				object result = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { value } : null);
				if (result is System.Collections.IEnumerator routine && c is MonoBehaviour mb && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}
	}
}

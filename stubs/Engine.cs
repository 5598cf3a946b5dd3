// Stand-in for part of the Unity engine: the player loop (driven by the host through EngineHost),
// lifecycle messages called by name through reflection, coroutines, Time, Debug, Application, Screen.
//
// One frame (EngineHost.Frame): Time advances by 1/30 s x timeScale; Start for behaviours enabled since
// the last frame; fixed steps (FixedUpdate, physics step with trigger/collision messages, WaitForFixedUpdate)
// for each whole fixedDeltaTime (1/30 s) of scaled time accumulated, so one per frame at timeScale 1 and
// none while paused; Update; coroutines (null, WaitForSeconds, nested, AsyncOperation) and animator clip
// events; LateUpdate; WaitForEndOfFrame; pending Destroy calls; scene loads asked for during the frame.
// A message that throws is printed as one line ("Exception: ...") and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	// Host-facing API: the frame loop, scenes, prefabs, reset for tests.
	public static class EngineHost {
		public const float FrameSeconds = 1f / 30f;
		public static bool QuitRequested { get; internal set; }
		internal static void RaiseQuit() { QuitRequested = true; }

		public static void Frame() => Engine.Frame();
		public static void Run(float seconds) {
			int n = (int)Math.Ceiling(seconds / FrameSeconds - 1e-3);
			for (int i = 0; i < n; i++) Frame();
		}
		public static void Reset() => Engine.Reset();

		public static void RegisterScene(int buildIndex, string name, Action build) => SceneManager.s_registered[buildIndex] = (name, build);
		// Loads now (the host starts the game with LoadScene(0)); inside a frame it waits for the frame's end.
		public static void LoadScene(int buildIndex) => SceneManager.LoadScene(buildIndex);

		// A prefab is built once, lazily, by its builder; objects created while it runs are prefab objects
		// (no messages, not found by Find*, not destroyed by scene loads).
		public static void RegisterPrefab(string resourcePath, Func<GameObject> build) => Engine.s_prefabBuilders[Resources.Normalize(resourcePath)] = build;
		public static GameObject GetPrefab(string resourcePath) => Engine.GetPrefab(Resources.Normalize(resourcePath));

		// Scene objects by path from a root ("HUD/BayPanel/Launch"), inactive ones included. A part
		// "Name#N" is the Nth child of that name (from 1), as clones share one ("Item(Clone)#2").
		public static GameObject Find(string path) {
			string[] parts = path.Trim('/').Split('/');
			foreach (GameObject g in Engine.SceneObjectsSnapshot()) {
				if (g.m_destroyed || g.m_transform.m_parent != null || g.m_name != parts[0]) continue;
				Transform t = g.m_transform;
				for (int i = 1; i < parts.Length && t != null; i++) t = Child(t, parts[i]);
				if (t != null) return t.gameObject;
			}
			return null;
		}
		static Transform Child(Transform t, string part) {
			int hash = part.LastIndexOf('#');
			if (hash <= 0 || !int.TryParse(part.Substring(hash + 1), out int n)) n = 1;
			else part = part.Substring(0, hash);
			foreach (Transform ch in t.m_children) if (!ch.m_destroyed && ch.m_gameObject.m_name == part && --n == 0) return ch;
			return null;
		}
		public static GameObject[] Roots() {
			var l = new List<GameObject>();
			foreach (GameObject g in Engine.SceneObjectsSnapshot()) if (!g.m_destroyed && g.m_transform.m_parent == null) l.Add(g);
			return l.ToArray();
		}
		// Calls a message (e.g. "OnMouseDown") on the object's enabled behaviours, as Unity would.
		public static void SendMessage(GameObject go, string message, object arg = null) {
			if (go == null || !go.activeInHierarchy) return;
			foreach (Component c in go.m_components.ToArray()) if (c is MonoBehaviour b && b.m_enabledState) Messages.Send(b, message, arg);
		}
	}

	internal static class Engine {
		internal static int s_buildingPrefab, s_buildingScene;
		internal static bool BuildingPrefab => s_buildingPrefab > 0;
		internal static bool Deferred => s_buildingScene > 0 || s_buildingPrefab > 0;
		internal static bool InFrame;

		static readonly List<GameObject> s_scene = new List<GameObject>();
		internal static readonly List<Component> s_components = new List<Component>();
		static readonly List<Behaviour> s_behaviours = new List<Behaviour>();
		static readonly List<Behaviour> s_startQueue = new List<Behaviour>();
		static readonly List<Object> s_pendingDestroy = new List<Object>();
		static readonly List<(float due, Object obj)> s_timedDestroy = new List<(float, Object)>();
		internal static readonly Dictionary<string, Func<GameObject>> s_prefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
		static float s_fixedAccum;

		internal static void Register(GameObject g) { if (!g.m_isPrefab) s_scene.Add(g); }
		internal static GameObject[] SceneObjectsSnapshot() => s_scene.ToArray();

		internal static GameObject GetPrefab(string path) {
			if (s_prefabs.TryGetValue(path, out GameObject p) && p != null) return p;
			if (!s_prefabBuilders.TryGetValue(path, out Func<GameObject> build)) return null;
			s_buildingPrefab++;
			try { p = build(); }
			catch (Exception e) { Messages.LogException(e, "prefab " + path); p = null; }
			finally { s_buildingPrefab--; }
			if (p != null) s_prefabs[path] = p;
			return p;
		}

		internal static void ComponentAdded(Component c, bool activate = true) {
			GameObject go = c.m_gameObject;
			if (go.m_isPrefab) return;
			s_components.Add(c);
			if (c is Behaviour b) {
				s_behaviours.Add(b);
				if (activate && !Deferred && go.activeInHierarchy) EnableBehaviour(b);
			}
		}

		// ---- activation ----
		internal static void EnableBehaviour(Behaviour b) {
			GameObject go = b.m_gameObject;
			if (b.m_destroyed || go == null || go.m_isPrefab || !go.activeInHierarchy) return;
			if (!b.m_awoken) {
				b.m_awoken = true;
				Messages.Send(b, "Awake");
				if (b.m_destroyed || !go.activeInHierarchy) return;
			}
			if (b.m_enabled && !b.m_enabledState) {
				b.m_enabledState = true;
				b.EngineOnEnable();
				Messages.Send(b, "OnEnable");
				if (!b.m_started) s_startQueue.Add(b);
			}
		}
		static void DisableBehaviour(Behaviour b) {
			b.m_enabledState = false;
			b.EngineOnDisable();
			Messages.Send(b, "OnDisable");
		}
		internal static void OnEnabledChanged(Behaviour b) {
			if (Deferred || b.m_gameObject == null || b.m_gameObject.m_isPrefab || b.m_destroyed) return;
			if (b.m_enabled) EnableBehaviour(b);
			else if (b.m_enabledState) DisableBehaviour(b);
		}
		internal static void ActivationChanged(GameObject go, bool before) {
			if (go.m_isPrefab || go.m_destroyed || Deferred) return;
			bool after = go.activeInHierarchy;
			if (before == after) return;
			if (after) ActivateTree(go); else DeactivateTree(go);
		}
		static void ActivateTree(GameObject root) {
			foreach (GameObject g in root.Walk(false))
				foreach (Component c in g.m_components.ToArray())
					if (c is Behaviour b) EnableBehaviour(b);
		}
		static void DeactivateTree(GameObject g) {
			foreach (Component c in g.m_components.ToArray())
				if (c is Behaviour b && b.m_enabledState) DisableBehaviour(b);
			Coroutines.StopAllOn(g);
			foreach (Transform ch in g.m_transform.m_children.ToArray())
				if (ch.m_gameObject.m_activeSelf) DeactivateTree(ch.m_gameObject);
		}

		// ---- scenes ----
		internal static void UnloadScene() {
			foreach (GameObject g in s_scene.ToArray())
				if (!g.m_destroyed && g.m_transform.m_parent == null) DestroyNow(g);
			s_pendingDestroy.Clear();
			s_timedDestroy.RemoveAll(t => t.obj == null);
			Compact();
		}
		internal static void BuildScene(Action build) {
			s_buildingScene++;
			try { build(); }
			catch (Exception e) { Messages.LogException(e, "scene builder"); }
			finally { s_buildingScene--; }
			foreach (GameObject g in s_scene.ToArray())
				if (!g.m_destroyed && g.m_transform.m_parent == null && g.m_activeSelf) ActivateTree(g);
		}

		// ---- destruction ----
		internal static void Destroy(Object obj, float t) {
			if (obj == null) return;
			if (t > 0f) s_timedDestroy.Add((Time.time + t, obj));
			else s_pendingDestroy.Add(obj);
		}
		internal static void DestroyNow(Object o) {
			if (o is null || o.m_destroyed) return;
			if (o is GameObject g) {
				var tree = new List<GameObject>(g.Walk(true));
				foreach (GameObject x in tree)
					foreach (Component c in x.m_components.ToArray())
						if (c is Behaviour b && b.m_enabledState) DisableBehaviour(b);
				foreach (GameObject x in tree)
					foreach (Component c in x.m_components.ToArray())
						if (c is Behaviour b && b.m_awoken && !c.m_destroyed) { b.m_awoken = false; Messages.Send(b, "OnDestroy"); }
				foreach (GameObject x in tree) {
					Coroutines.StopAllOn(x);
					foreach (Component c in x.m_components) c.m_destroyed = true;
					x.m_destroyed = true;
				}
				g.m_transform.m_parent?.m_children.Remove(g.m_transform);
			} else if (o is Component c) {
				if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
				if (c is Behaviour b) {
					if (b.m_enabledState) DisableBehaviour(b);
					if (b.m_awoken) { b.m_awoken = false; Messages.Send(b, "OnDestroy"); }
				}
				if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
				c.m_destroyed = true;
				c.m_gameObject?.m_components.Remove(c);
			} else {
				if (o is ScriptableObject) { Messages.Send(o, "OnDisable"); Messages.Send(o, "OnDestroy"); }
				o.m_destroyed = true;
			}
		}
		static void ProcessDestroys() {
			for (int i = s_timedDestroy.Count - 1; i >= 0; i--)
				if (s_timedDestroy[i].obj is null || s_timedDestroy[i].obj.m_destroyed) s_timedDestroy.RemoveAt(i);
				else if (Time.time >= s_timedDestroy[i].due) { s_pendingDestroy.Add(s_timedDestroy[i].obj); s_timedDestroy.RemoveAt(i); }
			for (int round = 0; s_pendingDestroy.Count > 0 && round < 20; round++) {
				Object[] batch = s_pendingDestroy.ToArray();
				s_pendingDestroy.Clear();
				foreach (Object o in batch) DestroyNow(o);
			}
		}
		static void Compact() {
			s_scene.RemoveAll(g => g.m_destroyed);
			s_components.RemoveAll(c => c.m_destroyed);
			s_behaviours.RemoveAll(c => c.m_destroyed);
		}

		internal static IEnumerable<Object> FindAll(Type type) {
			foreach (GameObject g in s_scene.ToArray()) {
				if (g.m_destroyed || !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) yield return g;
				foreach (Component c in g.m_components.ToArray()) if (!c.m_destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}
		internal static void SendToObject(GameObject go, string name, object arg) {
			if (go == null) return;
			foreach (Component c in go.m_components.ToArray()) if (c is MonoBehaviour b && !b.m_destroyed) Messages.Send(b, name, arg);
		}
		// Physics messages go to every behaviour of an active object, disabled ones too (as in Unity).
		internal static void SendPhysics(GameObject go, string name, object arg) {
			if (go == null || go.m_destroyed || !go.activeInHierarchy) return;
			foreach (Component c in go.m_components.ToArray()) if (c is MonoBehaviour b && !b.m_destroyed) Messages.Send(b, name, arg);
		}
		internal static void SendScriptableObjectEnable(ScriptableObject so) { Messages.Send(so, "Awake"); Messages.Send(so, "OnEnable"); }

		internal static IEnumerable<T> Live<T>() where T : Component {
			foreach (Component c in s_components.ToArray()) if (c is T t && !c.m_destroyed) yield return t;
		}

		// ---- the frame ----
		static void RunStarts() {
			for (int round = 0; s_startQueue.Count > 0 && round < 10; round++) {
				Behaviour[] q = s_startQueue.ToArray();
				s_startQueue.Clear();
				foreach (Behaviour b in q)
					if (!b.m_destroyed && !b.m_started && b.m_enabledState) { b.m_started = true; Messages.Send(b, "Start"); }
			}
		}
		static void Broadcast(string message) {
			foreach (Behaviour b in s_behaviours.ToArray())
				if (b.m_enabledState && b.m_started && !b.m_destroyed && b is MonoBehaviour) Messages.Send(b, message);
		}
		internal static void Frame() {
			InFrame = true;
			try {
				Time.BeginFrame();
				Input.BeginFrame();
				RunStarts();
				s_fixedAccum += Time.s_delta;
				// At most eight fixed steps run per frame, and any backlog left over beyond one
				// step is discarded; Unity instead limits catch-up by capping the time a frame may
				// add with Time.maximumDeltaTime.
				for (int steps = 0; s_fixedAccum >= Time.fixedDeltaTime - 1e-6f && steps < 8; steps++) {
					s_fixedAccum -= Time.fixedDeltaTime;
					Time.s_fixedTime += Time.fixedDeltaTime;
					Time.s_inFixed = true;
					try {
						Broadcast("FixedUpdate");
						Physics2D.Step(Time.fixedDeltaTime);
						Coroutines.ResumeFixed();
					} finally { Time.s_inFixed = false; }
				}
				if (s_fixedAccum > Time.fixedDeltaTime) s_fixedAccum = 0;
				Broadcast("Update");
				Coroutines.ResumeUpdate();
				Animator.TickAll();
				Broadcast("LateUpdate");
				Coroutines.ResumeEndOfFrame();
				ProcessDestroys();
				Compact();
			} finally { InFrame = false; }
			SceneManager.EndOfFrame();
		}

		internal static void Reset() {
			foreach (GameObject g in s_scene) { g.m_destroyed = true; foreach (Component c in g.m_components) c.m_destroyed = true; }
			foreach (GameObject p in s_prefabs.Values)
				if (!(p is null)) foreach (GameObject g in p.Walk(true)) { g.m_destroyed = true; foreach (Component c in g.m_components) c.m_destroyed = true; }
			s_scene.Clear(); s_components.Clear(); s_behaviours.Clear(); s_startQueue.Clear();
			s_pendingDestroy.Clear(); s_timedDestroy.Clear(); s_prefabBuilders.Clear(); s_prefabs.Clear();
			s_fixedAccum = 0; s_buildingPrefab = 0; s_buildingScene = 0; InFrame = false;
			Coroutines.Reset(); Physics2D.Reset(); Animator.ResetAll(); SceneManager.Reset();
			Time.Reset(); Input.Reset(); PlayerPrefs.ResetCache(); Resources.ResetCache();
			EngineHost.QuitRequested = false;
		}
	}

	internal static class Messages {
		static readonly Dictionary<(Type, string), MethodInfo> s_cache = new Dictionary<(Type, string), MethodInfo>();
		const BindingFlags Flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		// The most-derived declaration of the method, private ones included.
		internal static MethodInfo Find(Type t, string name) {
			if (s_cache.TryGetValue((t, name), out MethodInfo m)) return m;
			for (Type ty = t; ty != null && ty != typeof(Object) && ty != typeof(object) && m == null; ty = ty.BaseType) {
				foreach (MethodInfo mi in ty.GetMethods(Flags)) {
					if (mi.Name != name || mi.IsAbstract || mi.IsGenericMethodDefinition || mi.GetParameters().Length > 1) continue;
					if (m == null || mi.GetParameters().Length == 1) m = mi;
				}
			}
			s_cache[(t, name)] = m;
			return m;
		}
		internal static object Send(Object target, string name, object arg = null) {
			MethodInfo m = Find(target.GetType(), name);
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1) {
				if (arg != null && !ps[0].ParameterType.IsInstanceOfType(arg)) return null;
				args = new[] { arg };
			}
			try {
				object r = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
				if (r is IEnumerator e && target is MonoBehaviour mb) Coroutines.Start(mb, e);
				return r;
			} catch (Exception ex) {
				LogException(ex, target.GetType().Name + "." + name);
				return null;
			}
		}
		internal static void LogException(Exception ex, string where) {
			if (ex is TargetInvocationException tie && tie.InnerException != null) ex = tie.InnerException;
			string at = "";
			if (ex.StackTrace != null) {
				string first = ex.StackTrace.Split('\n')[0].Trim();
				if (first.Length > 0) at = " " + first;
			}
			// Prints a single line that keeps only the first stack frame, while Unity's console
			// keeps the full stack trace.
			Console.WriteLine(("Exception: " + ex.GetType().Name + ": " + ex.Message + " (in " + where + ")" + at).Replace('\r', ' ').Replace('\n', ' '));
		}
	}

	// ---- coroutines ----
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction {
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour m_owner;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal bool m_done;
		internal Coroutines.Wait m_wait;
		internal float m_until;
		internal int m_frame, m_fixedStep;
		internal Coroutine m_waitFor;
		internal AsyncOperation m_waitOp;
		internal Coroutine() { }
	}

	internal static class Coroutines {
		internal enum Wait { NextFrame, Seconds, Fixed, EndOfFrame, Coroutine, Async }
		static readonly List<Coroutine> s_all = new List<Coroutine>();
		static int s_fixedSteps;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine) {
			if (routine == null || owner == null) return null;
			if (owner.m_gameObject == null || owner.m_gameObject.m_isPrefab || !owner.m_gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { m_owner = owner };
			c.m_stack.Push(routine);
			s_all.Add(c);
			Step(c);
			return c;
		}
		static void Step(Coroutine c) {
			while (!c.m_done) {
				IEnumerator top = c.m_stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Messages.LogException(e, c.m_owner.GetType().Name + " coroutine"); Finish(c); return; }
				if (c.m_done) return;
				if (!moved) { c.m_stack.Pop(); if (c.m_stack.Count == 0) { Finish(c); return; } continue; }
				object y = top.Current;
				c.m_frame = Time.frameCount; c.m_fixedStep = s_fixedSteps;
				switch (y) {
					case null: c.m_wait = Wait.NextFrame; return;
					case WaitForSeconds w: c.m_wait = Wait.Seconds; c.m_until = Time.time + w.m_Seconds; return;
					case WaitForFixedUpdate _: c.m_wait = Wait.Fixed; return;
					case WaitForEndOfFrame _: c.m_wait = Wait.EndOfFrame; return;
					case Coroutine co: if (co.m_done) continue; c.m_wait = Wait.Coroutine; c.m_waitFor = co; return;
					case IEnumerator ie: c.m_stack.Push(ie); continue;
					case AsyncOperation op: if (op.isDone) continue; c.m_wait = Wait.Async; c.m_waitOp = op; return;
					default: c.m_wait = Wait.NextFrame; return;
				}
			}
		}
		static void Finish(Coroutine c) {
			if (c.m_done) return;
			c.m_done = true;
			foreach (Coroutine w in s_all.ToArray())
				if (!w.m_done && w.m_wait == Wait.Coroutine && w.m_waitFor == c && Alive(w)) Step(w);
		}
		static bool Alive(Coroutine c) {
			GameObject go = c.m_owner.m_gameObject;
			if (c.m_owner.m_destroyed || go == null || go.m_destroyed || !go.activeInHierarchy) { c.m_done = true; return false; }
			return true;
		}
		static void Resume(Func<Coroutine, bool> ready) {
			foreach (Coroutine c in s_all.ToArray())
				if (!c.m_done && Alive(c) && ready(c)) Step(c);
			s_all.RemoveAll(c => c.m_done);
		}
		internal static void ResumeFixed() { s_fixedSteps++; Resume(c => c.m_wait == Wait.Fixed && c.m_fixedStep < s_fixedSteps); }
		internal static void ResumeUpdate() => Resume(c =>
			(c.m_wait == Wait.NextFrame && c.m_frame < Time.frameCount) ||
			(c.m_wait == Wait.Seconds && c.m_frame < Time.frameCount && Time.time >= c.m_until) ||
			(c.m_wait == Wait.Coroutine && c.m_waitFor.m_done) ||
			(c.m_wait == Wait.Async && c.m_waitOp.isDone));
		internal static void ResumeEndOfFrame() => Resume(c => c.m_wait == Wait.EndOfFrame);

		internal static void StopAll(MonoBehaviour owner) { foreach (Coroutine c in s_all) if (c.m_owner == owner) c.m_done = true; }
		internal static void StopAllOn(GameObject go) { foreach (Coroutine c in s_all) if (c.m_owner.m_gameObject == go) c.m_done = true; }
		internal static void Reset() { s_all.Clear(); s_fixedSteps = 0; }
	}

	public static class Time {
		internal static float s_time, s_delta, s_unscaledDelta, s_fixedTime, s_timeScale = 1f;
		internal static int s_frameCount;
		internal static bool s_inFixed;
		public static float time => s_inFixed ? s_fixedTime : s_time;
		public static float deltaTime => s_inFixed ? fixedDeltaTime : s_delta;
		public static float unscaledDeltaTime => s_unscaledDelta;
		/// <summary>
		/// Defaults to 1/30 s, the length of one frame here, while Unity's default fixed timestep
		/// is 0.02 s.
		/// </summary>
		public static float fixedDeltaTime { get; set; } = EngineHost.FrameSeconds;
		public static int frameCount => s_frameCount;
		public static float timeScale { get => s_timeScale; set => s_timeScale = Math.Max(0f, value); }
		/// <summary>
		/// Every frame advances by exactly 1/30 s times timeScale, so deltaTime and
		/// unscaledDeltaTime are constants, while Unity measures the real time between frames; with
		/// timeScale 0.5, time gains about 0.0167 s per frame.
		/// </summary>
		internal static void BeginFrame() {
			s_frameCount++;
			s_unscaledDelta = EngineHost.FrameSeconds;
			s_delta = EngineHost.FrameSeconds * s_timeScale;
			s_time += s_delta;
		}
		internal static void Reset() {
			s_time = s_delta = s_unscaledDelta = s_fixedTime = 0f;
			s_timeScale = 1f; s_frameCount = 0; s_inFixed = false; fixedDeltaTime = EngineHost.FrameSeconds;
		}
	}

	public static class Debug {
		/// <summary>
		/// Writes to standard output with line breaks flattened, while Unity sends messages to its
		/// console and log file.
		/// </summary>
		public static void Log(object message) => Console.WriteLine(Str(message));
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + Str(message));
		public static void LogError(object message) => Console.WriteLine("Error: " + Str(message));
		/// <summary>
		/// Draws nothing, while in Unity the line appears in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		static string Str(object m) => (m is null ? "Null" : m.ToString()).Replace("\r", "").Replace('\n', ' ');
	}

	public static class Application {
		public static string persistentDataPath {
			get {
				// The folder comes from the GAME_DATA_DIR environment variable or a folder under
				// the system temp path, and it is created on each read, while Unity returns a
				// fixed per-platform location.
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "unity-standin-data");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Always "1.0", while Unity returns the version set in the player settings.
		/// </summary>
		public static string version => "1.0";
		/// <summary>
		/// Only sets EngineHost.QuitRequested for the host to read, while Unity's player shuts down
		/// and the editor ignores the call.
		/// </summary>
		public static void Quit() => EngineHost.RaiseQuit();
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 1280 by 720, while Unity reports the current window or screen size in pixels.
		/// </summary>
		public static int width => 1280;
		public static int height => 720;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}
	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
	public static class QualitySettings {
		public static int vSyncCount { get; set; } = 1;
	}
}

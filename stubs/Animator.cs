// Stand-in for part of the Unity engine: Animator (parameters and a current state name; no clips play),
// AnimatorStateInfo, AnimatorControllerParameter, StateMachineBehaviour, RuntimeAnimatorController.
//
// State: SetTrigger(t) enters the state the host mapped t to (MapTrigger), else the state named t; Play(s)
// enters s. GetCurrentAnimatorStateInfo(0).IsName(x) compares with that state ("Layer.State" also matches).
// Clip events (what a clip's animation events would call), declared by the host/builder:
//   animator.AddClipEvent(key, delaySeconds, "MethodName")  - calls the method on every MonoBehaviour of the
//                                                              animator's GameObject, as animation events do;
//   animator.AddClipEvent(key, delaySeconds, action)        - runs the action (closures stay bound to the object
//                                                              they captured, so prefer the method-name form on prefabs).
// Rule: an event fires delaySeconds (scaled time) after SetTrigger(key) or Play(key) or entering the state named
// key, while the animator is enabled on an active object; key "" means the entry state: it fires each time the
// animator becomes enabled on an active object (including its first activation) and on Rebind(). Pending events
// are dropped when the animator is disabled, deactivated or destroyed, or on Rebind(); entering another state
// does not cancel them.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
	public class AnimatorControllerParameter {
		public string name { get; set; }
		public AnimatorControllerParameterType type { get; set; } = AnimatorControllerParameterType.Trigger;
		public float defaultFloat { get; set; }
		public int defaultInt { get; set; }
		public bool defaultBool { get; set; }
		public int nameHash => Animator.StringToHash(name);
	}
	public struct AnimatorStateInfo {
		readonly string m_name;
		internal AnimatorStateInfo(string name, float time, float length) { m_name = name ?? ""; normalizedTime = length > 0 ? time / length : time; this.length = length; }
		public bool IsName(string name) => name == m_name || (name != null && m_name.Length > 0 && name.EndsWith("." + m_name));
		public bool IsTag(string tag) => false;
		public float normalizedTime { get; }
		public float length { get; }
		public float speed => 1f;
		public int shortNameHash => Animator.StringToHash(m_name);
		public int fullPathHash => Animator.StringToHash("Base Layer." + m_name);
	}
	public class RuntimeAnimatorController : Object { }
	public abstract class StateMachineBehaviour : ScriptableObject {
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class Animator : Behaviour {
		readonly List<AnimatorControllerParameter> m_params = new List<AnimatorControllerParameter>();
		readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
		readonly Dictionary<string, int> m_ints = new Dictionary<string, int>();
		readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
		readonly HashSet<string> m_triggers = new HashSet<string>();
		readonly Dictionary<string, string> m_triggerStates = new Dictionary<string, string>();
		readonly List<(string key, float delay, Action action, string method)> m_events = new List<(string, float, Action, string)>();
		readonly List<(float due, Action action, string method)> m_pending = new List<(float, Action, string)>();
		string m_state = "";
		float m_stateStart;
		static readonly HashSet<Animator> s_pending = new HashSet<Animator>();

		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public AnimatorControllerParameter[] parameters => m_params.ToArray();
		public int parameterCount => m_params.Count;
		public bool isInitialized => m_enabledState;
		public int layerCount => 1;
		public static int StringToHash(string name) { unchecked { int h = 17; foreach (char c in name ?? "") h = h * 31 + c; return h; } }

		// ---- host-facing ----
		public AnimatorControllerParameter AddParameter(string name, AnimatorControllerParameterType type = AnimatorControllerParameterType.Trigger) {
			var p = new AnimatorControllerParameter { name = name, type = type };
			m_params.Add(p);
			return p;
		}
		public void MapTrigger(string trigger, string stateName) => m_triggerStates[trigger] = stateName;
		public void AddClipEvent(string key, float delaySeconds, Action action) => m_events.Add((key ?? "", delaySeconds, action, null));
		public void AddClipEvent(string key, float delaySeconds, string methodName) => m_events.Add((key ?? "", delaySeconds, null, methodName));
		public string currentState => m_state;

		// ---- parameters ----
		public void SetTrigger(string name) {
			m_triggers.Add(name);
			Enter(name, m_triggerStates.TryGetValue(name, out string s) ? s : name);
		}
		public void SetTrigger(int id) { foreach (var p in m_params) if (p.nameHash == id) { SetTrigger(p.name); return; } }
		public void ResetTrigger(string name) => m_triggers.Remove(name);
		public void ResetTrigger(int id) { foreach (var p in m_params) if (p.nameHash == id) m_triggers.Remove(p.name); }
		public bool GetBool(string name) => m_bools.TryGetValue(name, out bool v) && v;
		public void SetBool(string name, bool value) => m_bools[name] = value;
		public float GetFloat(string name) => m_floats.TryGetValue(name, out float v) ? v : 0f;
		public void SetFloat(string name, float value) => m_floats[name] = value;
		public void SetFloat(string name, float value, float dampTime, float deltaTime) => m_floats[name] = value;
		public int GetInteger(string name) => m_ints.TryGetValue(name, out int v) ? v : 0;
		public void SetInteger(string name, int value) => m_ints[name] = value;
		public void Play(string stateName) => Play(stateName, -1, 0f);
		public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
		public void Play(string stateName, int layer, float normalizedTime) => Enter(stateName, stateName);
		public void Rebind() {
			m_triggers.Clear(); m_floats.Clear(); m_ints.Clear(); m_bools.Clear();
			m_pending.Clear();
			m_state = ""; m_stateStart = Time.time;
			if (m_enabledState) Fire("", "");
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(m_state, Time.time - m_stateStart, 1f);
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo("", 0f, 1f);
		public bool IsInTransition(int layerIndex) => false;

		void Enter(string key, string state) {
			m_state = state ?? ""; m_stateStart = Time.time;
			if (m_enabledState) Fire(key, state);
		}
		void Fire(string key, string state) {
			foreach (var e in m_events)
				if (e.key == key || e.key == state) {
					m_pending.Add((Time.time + e.delay, e.action, e.method));
					s_pending.Add(this);
				}
		}
		internal override void EngineOnEnable() { m_state = ""; m_stateStart = Time.time; Fire("", ""); }
		internal override void EngineOnDisable() { m_pending.Clear(); }
		internal override void EngineAfterClone(Component original) {
			var o = (Animator)original;
			m_params.AddRange(o.m_params);
			foreach (var kv in o.m_floats) m_floats[kv.Key] = kv.Value;
			foreach (var kv in o.m_ints) m_ints[kv.Key] = kv.Value;
			foreach (var kv in o.m_bools) m_bools[kv.Key] = kv.Value;
			foreach (var kv in o.m_triggerStates) m_triggerStates[kv.Key] = kv.Value;
			m_events.AddRange(o.m_events);
			m_state = ""; m_pending.Clear();
		}

		// Run due clip events (called by the frame loop after coroutines).
		internal static void TickAll() {
			foreach (Animator a in new List<Animator>(s_pending)) {
				if (a.m_destroyed || !a.m_enabledState) { a.m_pending.Clear(); s_pending.Remove(a); continue; }
				var due = a.m_pending.FindAll(p => Time.time >= p.due);
				a.m_pending.RemoveAll(p => Time.time >= p.due);
				if (a.m_pending.Count == 0) s_pending.Remove(a);
				foreach (var p in due) {
					if (a.m_destroyed || !a.m_enabledState) break;
					if (p.action != null) {
						try { p.action(); } catch (Exception e) { Messages.LogException(e, "clip event on " + a.name); }
					} else Engine.SendToObject(a.gameObject, p.method, null);
				}
			}
		}
		internal static void ResetAll() => s_pending.Clear();
	}
}

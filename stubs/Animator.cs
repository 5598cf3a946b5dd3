// Stand-in for part of the Unity engine: Animator (parameters and a current state name; no clips play),
// AnimatorStateInfo, AnimatorControllerParameter, StateMachineBehaviour.
//
// State: SetTrigger(t) enters the state named t. GetCurrentAnimatorStateInfo(0).IsName(x) compares with that
// state ("Layer.State" also matches).
// Clip events (what a clip's animation events would call), declared by the host/builder:
//   animator.AddClipEvent(key, delaySeconds, "MethodName")  - calls the method on every MonoBehaviour of the
//                                                              animator's GameObject, as animation events do;
//   animator.AddClipEvent(key, delaySeconds, action)        - runs the action (closures stay bound to the object
//                                                              they captured, so prefer the method-name form on prefabs).
// Rule: an event fires delaySeconds (scaled time) after SetTrigger(key) or entering the state named key, while
// the animator is enabled on an active object; key "" means the entry state: it fires each time the animator
// becomes enabled on an active object (including its first activation) and on Rebind(). Pending events are
// dropped when the animator is disabled, deactivated or destroyed, or on Rebind(); entering another state does
// not cancel them.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class AnimatorControllerParameter {
		public string name { get; set; }
	}
	public struct AnimatorStateInfo {
		readonly string m_name;
		internal AnimatorStateInfo(string name) { m_name = name ?? ""; }
		public bool IsName(string name) => name == m_name || (name != null && m_name.Length > 0 && name.EndsWith("." + m_name));
	}
	public abstract class StateMachineBehaviour : ScriptableObject {
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class Animator : Behaviour {
		readonly List<AnimatorControllerParameter> m_params = new List<AnimatorControllerParameter>();
		readonly List<(string key, float delay, Action action, string method)> m_events = new List<(string, float, Action, string)>();
		readonly List<(float due, Action action, string method)> m_pending = new List<(float, Action, string)>();
		string m_state = "";
		static readonly HashSet<Animator> s_pending = new HashSet<Animator>();

		public AnimatorControllerParameter[] parameters => m_params.ToArray();

		// ---- host-facing ----
		public AnimatorControllerParameter AddParameter(string name) {
			var p = new AnimatorControllerParameter { name = name };
			m_params.Add(p);
			return p;
		}
		public void AddClipEvent(string key, float delaySeconds, Action action) => m_events.Add((key ?? "", delaySeconds, action, null));
		public void AddClipEvent(string key, float delaySeconds, string methodName) => m_events.Add((key ?? "", delaySeconds, null, methodName));

		// ---- parameters ----
		public void SetTrigger(string name) => Enter(name, name);
		public void Rebind() {
			m_pending.Clear();
			m_state = "";
			if (m_enabledState) Fire("", "");
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(m_state);

		void Enter(string key, string state) {
			m_state = state ?? "";
			if (m_enabledState) Fire(key, state);
		}
		void Fire(string key, string state) {
			foreach (var e in m_events)
				if (e.key == key || e.key == state) {
					m_pending.Add((Time.time + e.delay, e.action, e.method));
					s_pending.Add(this);
				}
		}
		internal override void EngineOnEnable() { m_state = ""; Fire("", ""); }
		internal override void EngineOnDisable() { m_pending.Clear(); }
		internal override void EngineAfterClone(Component original) {
			var o = (Animator)original;
			m_params.AddRange(o.m_params);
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

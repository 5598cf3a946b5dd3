// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent listener lists.
using System.Collections.Generic;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase {
		public override string ToString() => GetType().Name;
	}

	public class UnityEvent : UnityEventBase {
		// Listeners wired in the scene (the host adds these): RemoveAllListeners keeps them and Instantiate copies them; runtime ones are not copied.
		List<UnityAction> persistent = new List<UnityAction>();
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddPersistentListener(UnityAction call) { if (call != null) persistent.Add(call); }
		public void AddListener(UnityAction call) { if (call != null) calls.Add(call); }
		public void RemoveAllListeners() { calls.Clear(); }
		public void Invoke() { foreach (var c in persistent.ToArray()) c(); foreach (var c in calls.ToArray()) c(); }
	}

	public class UnityEvent<T0> : UnityEventBase {
		List<UnityAction<T0>> persistent = new List<UnityAction<T0>>();
		public void AddPersistentListener(UnityAction<T0> call) { if (call != null) persistent.Add(call); }
		public void Invoke(T0 arg0) { foreach (var c in persistent.ToArray()) c(arg0); }
	}
}

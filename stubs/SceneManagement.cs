// Stand-in for part of the Unity engine: UnityEngine.SceneManagement and AsyncOperation. A scene is a
// builder the host registers per build index (EngineHost.RegisterScene). Loading destroys every scene
// object (OnDisable/OnDestroy; prefabs stay), runs the builder with Awake/OnEnable held back, then runs
// Awake/OnEnable for the new objects. A load asked for during a frame happens at the end of that frame.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class AsyncOperation : YieldInstruction {
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
		internal void Complete() { isDone = true; progress = 1f; }
	}
}

namespace UnityEngine.SceneManagement {
	public struct Scene {
		internal Scene(int buildIndex, string name) { this.buildIndex = buildIndex; this.name = name; }
		public int buildIndex { get; }
		public string name { get; }
		public override string ToString() => name;
	}

	public static class SceneManager {
		internal static readonly Dictionary<int, (string name, Action build)> s_registered = new Dictionary<int, (string, Action)>();
		static Scene s_active = new Scene(-1, "");
		static int? s_pending;
		static bool s_loading;
		static readonly List<(AsyncOperation op, int index)> s_async = new List<(AsyncOperation, int)>();

		public static Scene GetActiveScene() => s_active;

		public static void LoadScene(int sceneBuildIndex) {
			if (Engine.InFrame || s_loading) s_pending = sceneBuildIndex;
			else DoLoad(sceneBuildIndex);
		}
		public static void LoadScene(string sceneName) {
			int i = IndexOf(sceneName);
			if (i < 0) { Console.WriteLine("Scene '" + sceneName + "' is not registered by the host"); return; }
			LoadScene(i);
		}
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) {
			var op = new AsyncOperation();
			s_async.Add((op, sceneBuildIndex));
			return op;
		}
		static int IndexOf(string name) {
			foreach (var kv in s_registered) if (kv.Value.name == name) return kv.Key;
			return -1;
		}

		// Called by the frame loop after the frame's destroys: async progress (0.3 a frame up to 0.9), loads.
		internal static void EndOfFrame() {
			var done = new List<AsyncOperation>();
			foreach (var a in s_async.ToArray()) {
				if (a.op.progress < 0.9f) a.op.progress = Math.Min(0.9f, a.op.progress + 0.3f);
				else if (a.op.allowSceneActivation) { s_async.Remove(a); s_pending = a.index; done.Add(a.op); }
			}
			for (int n = 0; s_pending != null && n < 10; n++) {
				int i = s_pending.Value;
				s_pending = null;
				DoLoad(i);
			}
			foreach (AsyncOperation op in done) op.Complete();
		}
		static void DoLoad(int index) {
			if (!s_registered.TryGetValue(index, out var reg)) { Console.WriteLine("Scene " + index + " is not registered by the host"); return; }
			s_loading = true;
			try {
				Engine.UnloadScene();
				s_active = new Scene(index, reg.name);
				Engine.BuildScene(reg.build);
			} finally { s_loading = false; }
			for (int n = 0; s_pending != null && n < 10; n++) {
				int i = s_pending.Value;
				s_pending = null;
				DoLoad(i);
			}
		}
		internal static void Reset() {
			s_registered.Clear(); s_active = new Scene(-1, ""); s_pending = null; s_loading = false; s_async.Clear();
		}
	}
}

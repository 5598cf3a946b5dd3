// Stand-in for part of the Unity engine: Input (keys and touches, set by the host between frames; the mouse follows touch),
// KeyCode, Touch, and Camera (orthographic maths only; nothing is drawn).
//
// Host setters: Input.SetKey(key, down), Input.SetTouch(screenPos[, fingerId]) / Input.ClearAllTouches(). A key
// pressed between frames reads GetKeyDown on the next frame only. A touch reads Began on the first frame, then
// Moved or Stationary, and Ended on the frame after ClearAllTouches (then it is gone). As in Unity (by default),
// the first touch also acts as mouse button 0 and sets mousePosition (zero while there is no touch).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode { A = 97, B, D = 100, E, Q = 113, R, S, T, W = 119, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Mouse0 = 323 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch {
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input {
		static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_pendDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
		class Finger { public int id; public Vector2 pos, lastPos; public bool ending, began; public Touch touch; }
		static readonly List<Finger> s_fingers = new List<Finger>();
		static readonly List<Touch> s_touches = new List<Touch>();

		// ---- host setters ----
		public static void SetKey(KeyCode key, bool down) {
			if (down) { if (s_held.Add(key)) s_pendDown.Add(key); }
			else s_held.Remove(key);
		}
		public static void SetTouch(Vector2 screenPosition, int fingerId = 0) {
			Finger f = s_fingers.Find(x => x.id == fingerId);
			if (f == null || f.ending) {
				if (f != null) s_fingers.Remove(f);
				s_fingers.Add(new Finger { id = fingerId, pos = screenPosition, lastPos = screenPosition });
			} else f.pos = screenPosition;
		}
		public static void ClearAllTouches() { foreach (Finger f in s_fingers) f.ending = true; }

		// ---- reads ----
		public static bool GetKey(KeyCode key) => s_held.Contains(key) || s_down.Contains(key) || (key == KeyCode.Mouse0 && MouseFromTouch(TouchPhase.Moved));
		public static bool GetKeyDown(KeyCode key) => s_down.Contains(key) || (key == KeyCode.Mouse0 && MouseFromTouch(TouchPhase.Began));
		public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
		public static Vector3 mousePosition => s_touches.Count > 0 ? (Vector3)s_touches[0].position : Vector3.zero;
		public static int touchCount => s_touches.Count;
		public static Touch GetTouch(int index) => s_touches[index];
		static bool MouseFromTouch(TouchPhase want) {
			if (s_touches.Count == 0) return false;
			TouchPhase p = s_touches[0].phase;
			if (want == TouchPhase.Began) return p == TouchPhase.Began;
			return p != TouchPhase.Ended && p != TouchPhase.Canceled;
		}

		// ---- frame edges ----
		internal static void BeginFrame() {
			s_down.Clear();
			s_down.UnionWith(s_pendDown);
			s_pendDown.Clear();
			s_touches.Clear();
			s_fingers.RemoveAll(f => f.began && f.ending && f.touch.phase == TouchPhase.Ended);
			foreach (Finger f in s_fingers) {
				TouchPhase phase;
				if (!f.began) { phase = TouchPhase.Began; f.began = true; }
				else if (f.ending) phase = TouchPhase.Ended;
				else phase = (f.pos - f.lastPos).sqrMagnitude > 1e-6f ? TouchPhase.Moved : TouchPhase.Stationary;
				f.touch = new Touch { fingerId = f.id, position = f.pos, phase = phase };
				f.lastPos = f.pos;
				s_touches.Add(f.touch);
			}
		}
		internal static void Reset() {
			s_held.Clear(); s_pendDown.Clear(); s_down.Clear();
			s_fingers.Clear(); s_touches.Clear();
		}
	}

	// Orthographic maths around the camera's position (rotation is ignored); the view is Screen.width x Screen.height.
	public partial class Camera : Behaviour {
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public float aspect => (float)Screen.width / Screen.height;
		public int cullingMask { get; set; } = -1;

		public static Camera main {
			get {
				Camera first = null;
				foreach (Camera c in Engine.Live<Camera>()) {
					if (!c.m_enabled || !c.gameObject.activeInHierarchy) continue;
					if (c.gameObject.CompareTag("MainCamera")) return c;
					if (first == null) first = c;
				}
				return first;
			}
		}

		float HalfW => orthographicSize * aspect;
		public Vector3 ViewportToWorldPoint(Vector3 v) {
			Vector3 p = transform.position;
			return new Vector3(p.x + (v.x - 0.5f) * 2f * HalfW, p.y + (v.y - 0.5f) * 2f * orthographicSize, p.z + v.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 w) {
			Vector3 p = transform.position;
			return new Vector3((w.x - p.x) / (2f * HalfW) + 0.5f, (w.y - p.y) / (2f * orthographicSize) + 0.5f, w.z - p.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
		public Vector3 WorldToScreenPoint(Vector3 w) => ViewportToScreenPoint(WorldToViewportPoint(w));
	}
}

// Stand-in for part of the Unity engine: the object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, ScriptableObject, Transform, RectTransform). Lifecycle messages, the frame loop and
// destruction live in Engine.cs; cloning and serialized-field rules in Serialization.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public partial class Object {
		static int s_nextId;
		internal string m_name = "";
		internal bool m_destroyed;
		readonly int m_id = ++s_nextId;

		public string name {
			get { return this is Component c && c.m_gameObject != null ? c.m_gameObject.m_name : m_name; }
			set { if (this is Component c && c.m_gameObject != null) c.m_gameObject.m_name = value ?? ""; else m_name = value ?? ""; }
		}
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() => m_id;
		public override string ToString() => name + " (" + GetType().FullName + ")";
		public override int GetHashCode() => m_id;
		public override bool Equals(object other) => other is Object o ? ReferenceEquals(this, o) : (other == null && m_destroyed);

		static bool IsNull(Object o) => o is null || o.m_destroyed;
		public static bool operator ==(Object a, Object b) {
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);

		// Instantiate: see Serialization.cs for the cloning rules.
		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, null, null, false);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Instantiate(original, position, rotation, null, false);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, null, null, parent, false);

		public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
		public static Object FindObjectOfType(Type type) {
			foreach (Object o in Engine.FindAll(type)) return o;
			return null;
		}
		// The array's runtime element type is the type asked for, so `FindObjectsOfType(typeof(X)) as X[]` works.
		public static Object[] FindObjectsOfType(Type type) {
			var list = new List<Object>(Engine.FindAll(type));
			Array a = Array.CreateInstance(type, list.Count);
			for (int i = 0; i < list.Count; i++) a.SetValue(list[i], i);
			return (Object[])a;
		}
	}

	public partial class ScriptableObject : Object { }

	public partial class Component : Object {
		internal GameObject m_gameObject;
		public GameObject gameObject => m_gameObject;
		public Transform transform => m_gameObject?.m_transform;
		public string tag { get => m_gameObject.tag; set => m_gameObject.tag = value; }

		public T GetComponent<T>() => m_gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>();
		public Component GetComponentInChildren(Type type) => m_gameObject.GetComponentInChildren(type);
		public T[] GetComponentsInChildren<T>() => m_gameObject.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => m_gameObject.GetComponentsInChildren<T>(includeInactive);

		// Hooks for the stand-in's own components.
		internal virtual void EngineOnEnable() { }
		internal virtual void EngineOnDisable() { }
		internal virtual void EngineAfterClone(Component original) { }
	}

	public partial class Behaviour : Component {
		internal bool m_enabled = true;
		internal bool m_awoken, m_enabledState, m_started;
		public bool enabled {
			get => m_enabled;
			set { if (m_enabled == value) return; m_enabled = value; Engine.OnEnabledChanged(this); }
		}
		public bool isActiveAndEnabled => m_enabledState;
	}

	public partial class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);
		public void StopAllCoroutines() => Coroutines.StopAll(this);
	}

	public sealed partial class GameObject : Object {
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true, m_isPrefab;
		string m_tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, null) { }
		public GameObject(string name, params Type[] components) {
			m_name = name ?? "";
			m_isPrefab = Engine.BuildingPrefab;
			bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
			m_transform = rect ? new RectTransform() : new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			Engine.Register(this);
			if (components != null) foreach (Type t in components) if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
		}
		// Host helper: a GameObject whose transform is a RectTransform.
		public static GameObject CreateUI(string name, Transform parent = null) {
			var go = new GameObject(name, typeof(RectTransform));
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		public Transform transform => m_transform;
		public GameObject gameObject => this;
		/// <summary>
		/// Any int is stored here, while Unity only accepts layers 0 to 31 and reports an error for
		/// others.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted and null becomes Untagged, whereas Unity throws when the tag is
		/// not defined in its tag list.
		/// </summary>
		public string tag { get => m_tag; set => m_tag = value ?? "Untagged"; }
		public bool CompareTag(string tag) => m_tag == tag;
		public bool activeSelf => m_activeSelf;
		public bool activeInHierarchy {
			get { for (Transform t = m_transform; t != null; t = t.m_parent) if (!t.m_gameObject.m_activeSelf) return false; return true; }
		}
		public void SetActive(bool value) {
			if (m_activeSelf == value) return;
			bool before = activeInHierarchy;
			m_activeSelf = value;
			Engine.ActivationChanged(this, before);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) {
			if (m_destroyed) return null;
			if (type == typeof(Transform)) return m_transform;
			if (type == typeof(RectTransform)) return EnsureRectTransform();
			// Only the first type named by each RequireComponent is added here; Unity also adds
			// the second and third types the attribute can name.
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (rc.m_Type0 != null && GetComponent(rc.m_Type0) == null && !rc.m_Type0.IsAbstract) AddComponent(rc.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			m_components.Add(c);
			Serialization.FillNulls(c);
			Engine.ComponentAdded(c);
			return c;
		}
		internal RectTransform EnsureRectTransform() {
			if (m_transform is RectTransform r) return r;
			var rt = new RectTransform { m_gameObject = this };
			Transform old = m_transform;
			rt.m_parent = old.m_parent; rt.m_localPosition = old.m_localPosition; rt.m_localRotation = old.m_localRotation; rt.m_localScale = old.m_localScale;
			rt.m_children.AddRange(old.m_children);
			foreach (Transform ch in rt.m_children) ch.m_parent = rt;
			if (old.m_parent != null) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rt;
			m_components[m_components.IndexOf(old)] = rt;
			m_transform = rt;
			old.m_destroyed = true;
			return rt;
		}

		public T GetComponent<T>() { foreach (Component c in m_components) if (c is T t && !c.m_destroyed) return t; return default; }
		public Component GetComponent(Type type) { foreach (Component c in m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) return c; return null; }
		public T[] GetComponents<T>() { var l = new List<T>(); foreach (Component c in m_components) if (c is T t && !c.m_destroyed) l.Add(t); return l.ToArray(); }

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) {
			foreach (GameObject g in Walk(includeInactive)) { T t = g.GetComponent<T>(); if (t != null) return t; }
			return default;
		}
		public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
		public Component GetComponentInChildren(Type type, bool includeInactive) {
			foreach (GameObject g in Walk(includeInactive)) { Component c = g.GetComponent(type); if (c != null) return c; }
			return null;
		}
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			var l = new List<T>();
			foreach (GameObject g in Walk(includeInactive)) l.AddRange(g.GetComponents<T>());
			return l.ToArray();
		}
		/// <summary>
		/// Every ancestor is checked, including inactive ones, whereas Unity's GetComponentInParent
		/// without includeInactive skips components on inactive objects.
		/// </summary>
		public T GetComponentInParent<T>() {
			for (Transform t = m_transform; t != null; t = t.m_parent) { T c = t.m_gameObject.GetComponent<T>(); if (c != null) return c; }
			return default;
		}
		// Depth-first, self first. The object searched from counts even when inactive (the game finds
		// its parts under switched-off objects this way); inactive children and theirs are skipped
		// unless includeInactive.
		internal IEnumerable<GameObject> Walk(bool includeInactive) {
			var stack = new Stack<Transform>();
			stack.Push(m_transform);
			while (stack.Count > 0) {
				Transform t = stack.Pop();
				if (t.m_destroyed) continue;
				yield return t.m_gameObject;
				for (int i = t.m_children.Count - 1; i >= 0; i--)
					if (includeInactive || t.m_children[i].m_gameObject.m_activeSelf) stack.Push(t.m_children[i]);
			}
		}
	}

	public enum Space { World, Self }

	public partial class Transform : Component {
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		internal Vector3 m_localPosition;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = Vector3.one;

		public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }
		public Quaternion localRotation { get => m_localRotation; set => m_localRotation = value; }
		public Vector3 localScale { get => m_localScale; set => m_localScale = value; }
		public Vector3 position {
			get => m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition);
			set => m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
		}
		public Quaternion rotation {
			get => m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation;
			set => m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);
		public Vector3 right => rotation * Vector3.right;
		public Vector3 forward => rotation * Vector3.forward;

		public Transform parent { get => m_parent; set => SetParent(value, true); }
		public int childCount => m_children.Count;
		public Transform GetChild(int index) => m_children[index];
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.m_parent) if (t == p) return true; return false; }

		public Transform Find(string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform ch in t.m_children) if (!ch.m_destroyed && ch.m_gameObject.m_name == part) { next = ch; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string path) => Find(path);

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays) {
			if (p == m_parent) return;
			if (p != null && p.IsChildOf(this)) return;
			bool before = m_gameObject.activeInHierarchy;
			Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
			m_parent?.m_children.Remove(this);
			m_parent = p;
			p?.m_children.Add(this);
			if (worldPositionStays) {
				position = wp; rotation = wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				m_localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			Engine.ActivationChanged(m_gameObject, before);
		}
		static float Div(float a, float b) => Math.Abs(b) < 1e-9f ? a : a / b;
		public void SetSiblingIndex(int index) {
			if (m_parent == null) return;
			List<Transform> l = m_parent.m_children;
			l.Remove(this);
			l.Insert(Math.Max(0, Math.Min(index, l.Count)), this);
		}

		public Vector3 TransformPoint(Vector3 p) {
			Vector3 inParent = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
			return m_parent == null ? inParent : m_parent.TransformPoint(inParent);
		}
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 q = m_parent == null ? p : m_parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(m_localRotation) * (q - m_localPosition);
			return new Vector3(Div(v.x, m_localScale.x), Div(v.y, m_localScale.y), Div(v.z, m_localScale.z));
		}

		public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
		public void Rotate(Vector3 eulers, Space relativeTo) {
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) m_localRotation = m_localRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z, Space relativeTo) => Rotate(new Vector3(x, y, z), relativeTo);
		public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
		public void Rotate(Vector3 axis, float angle, Space relativeTo) {
			if (relativeTo == Space.Self) m_localRotation = m_localRotation * Quaternion.AngleAxis(angle, axis);
			else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}
		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}

	// The stand-in keeps no layout: anchoredPosition is the local x/y, rect comes from sizeDelta and pivot.
	public partial class RectTransform : Transform {
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100f, 100f);
		public Vector2 anchoredPosition {
			get => new Vector2(m_localPosition.x, m_localPosition.y);
			set => m_localPosition = new Vector3(value.x, value.y, m_localPosition.z);
		}
		public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
	}
}

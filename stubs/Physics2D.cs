// Stand-in for part of the Unity engine: 2D physics. Bodies are integrated once per fixed step (gravity
// -9.81 x gravityScale, forces and ConstantForce2D on a unit mass, angular drag 0.05; kinematic bodies ignore forces and gravity but
// move by their velocity, as in Unity; MovePosition applies at the next step). There is no
// collision response. Overlaps are tested on world AABBs (circles by distance) and give trigger messages
// (OnTriggerEnter2D/Stay2D/Exit2D with the other collider) when either collider is a trigger (the game has
// no collision handlers, so no collision messages are sent); only pairs where at least one side has a
// Rigidbody2D on itself or a parent, and not two colliders of one body.
// Layers: the built-in ones plus the names the game uses, numbered from 8.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum ForceMode2D { Force = 0 }

	public struct LayerMask {
		static readonly string[] s_names = new string[32];
		static LayerMask() {
			s_names[0] = "Default"; s_names[1] = "TransparentFX"; s_names[2] = "Ignore Raycast"; s_names[4] = "Water"; s_names[5] = "UI";
			s_names[8] = "Player"; s_names[9] = "Elevated"; s_names[10] = "Glow"; s_names[11] = "ShieldLine";
		}
		public static int NameToLayer(string layerName) => Array.IndexOf(s_names, layerName);
	}

	/// <summary>
	/// Holds only collider and point, unlike Unity's RaycastHit2D, which also carries normal,
	/// distance and fraction and converts to bool for a hit test.
	/// </summary>
	public struct RaycastHit2D {
		public Collider2D collider { get; set; }
		public Vector2 point { get; set; }
		public Transform transform => collider != null ? collider.transform : null;
	}


	public class Rigidbody2D : Component {
		internal Vector2 m_force;
		internal float m_torque;
		internal Vector2? m_movePosition;
		public Vector2 velocity { get; set; }
		public float angularVelocity { get; set; }
		public float gravityScale { get; set; } = 1f;
		public bool isKinematic { get; set; }
		public Vector2 position {
			get => transform.position;
			set { Vector3 p = transform.position; transform.position = new Vector3(value.x, value.y, p.z); }
		}
		public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);
		public void AddForce(Vector2 force, ForceMode2D mode) { m_force += force; }
		public void AddRelativeForce(Vector2 relativeForce) => AddRelativeForce(relativeForce, ForceMode2D.Force);
		public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode) => AddForce(transform.rotation * (Vector3)relativeForce, mode);
		public void AddTorque(float torque, ForceMode2D mode) { m_torque += torque; }
		public void MovePosition(Vector2 position) => m_movePosition = position;

		/// <summary>
		/// Unity computes the inertia from the body's mass and attached colliders; here it is
		/// fixed, equal to a 1 by 1 box of mass 1 (1 x (1 + 1) / 12 = 1/6), whatever the shapes.
		/// </summary>
		const float UnitInertia = 1f / 6f; // a unit mass's

		internal void Integrate(float dt) {
			if (!isKinematic) {
				foreach (ConstantForce2D cf in gameObject.GetComponents<ConstantForce2D>()) {
					if (!cf.enabled) continue;
					m_force += (Vector2)(transform.rotation * (Vector3)cf.relativeForce);
					m_torque += cf.torque;
				}
				velocity += (Physics2D.gravity * gravityScale + m_force) * dt;
				angularVelocity += m_torque / UnitInertia * dt * Mathf.Rad2Deg;
				angularVelocity *= 1f / (1f + 0.05f * dt);
			}
			m_force = Vector2.zero; m_torque = 0f;
			if (m_movePosition != null) { position = m_movePosition.Value; m_movePosition = null; }
			else if (velocity != Vector2.zero) position += velocity * dt;
			if (angularVelocity != 0) transform.Rotate(0, 0, angularVelocity * dt, Space.World);
		}
	}

	public class ConstantForce2D : Behaviour {
		public Vector2 relativeForce { get; set; }
		public float torque { get; set; }
	}
	public class Joint2D : Behaviour {
		public Rigidbody2D connectedBody { get; set; }
	}
	/// <summary>
	/// Only stores the connected body: no joint constraint acts on either body, unlike Unity, where
	/// the hinge holds the two bodies together.
	/// </summary>
	public class HingeJoint2D : Joint2D { }

	// World shape: an AABB, or a circle.
	internal struct Shape2D {
		public Vector2 min, max, center;
		public float radius;
		public bool circle;
		public static Shape2D Box(Vector2 min, Vector2 max) => new Shape2D { min = min, max = max, center = (min + max) * 0.5f };
		public static Shape2D Circle(Vector2 c, float r) => new Shape2D { min = c - new Vector2(r, r), max = c + new Vector2(r, r), center = c, radius = r, circle = true };
		public static Shape2D Points(IList<Vector2> pts) {
			if (pts.Count == 0) return Box(Vector2.zero, Vector2.zero);
			Vector2 lo = pts[0], hi = pts[0];
			foreach (Vector2 p in pts) { lo = new Vector2(Math.Min(lo.x, p.x), Math.Min(lo.y, p.y)); hi = new Vector2(Math.Max(hi.x, p.x), Math.Max(hi.y, p.y)); }
			return Box(lo, hi);
		}
		public bool Overlaps(Shape2D o) {
			if (circle && o.circle) return (center - o.center).sqrMagnitude <= (radius + o.radius) * (radius + o.radius);
			if (circle) return o.BoxDist2(center) <= radius * radius;
			if (o.circle) return BoxDist2(o.center) <= o.radius * o.radius;
			return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y;
		}
		public float BoxDist2(Vector2 p) {
			float dx = Math.Max(Math.Max(min.x - p.x, 0), p.x - max.x), dy = Math.Max(Math.Max(min.y - p.y, 0), p.y - max.y);
			return dx * dx + dy * dy;
		}
		public bool Contains(Vector2 p) => circle ? (p - center).sqrMagnitude <= radius * radius : BoxDist2(p) <= 0f;
		// Fraction along a->b where the segment enters the shape, or -1.
		public float SegmentEnter(Vector2 a, Vector2 b) {
			if (Contains(a)) return 0f;
			Vector2 d = b - a;
			if (circle) {
				Vector2 f = a - center;
				float A = Vector2.Dot(d, d), B = 2 * Vector2.Dot(f, d), C = Vector2.Dot(f, f) - radius * radius;
				float disc = B * B - 4 * A * C;
				if (A < 1e-12f || disc < 0) return -1f;
				float t = (-B - (float)Math.Sqrt(disc)) / (2 * A);
				return t >= 0 && t <= 1 ? t : -1f;
			}
			float t0 = 0f, t1 = 1f;
			for (int axis = 0; axis < 2; axis++) {
				float o = axis == 0 ? a.x : a.y, dd = axis == 0 ? d.x : d.y, lo = axis == 0 ? min.x : min.y, hi = axis == 0 ? max.x : max.y;
				if (Math.Abs(dd) < 1e-9f) { if (o < lo || o > hi) return -1f; continue; }
				float ta = (lo - o) / dd, tb = (hi - o) / dd;
				if (ta > tb) { float s = ta; ta = tb; tb = s; }
				t0 = Math.Max(t0, ta); t1 = Math.Min(t1, tb);
				if (t0 > t1) return -1f;
			}
			return t0;
		}
	}

	public class Collider2D : Behaviour {
		public bool isTrigger { get; set; }
		public Rigidbody2D attachedRigidbody => m_gameObject?.GetComponentInParent<Rigidbody2D>();
		internal virtual Shape2D WorldShape() => Shape2D.Box(transform.position, transform.position);
		public Bounds bounds {
			get {
				Shape2D s = WorldShape();
				Vector2 c = (s.min + s.max) * 0.5f, size = s.max - s.min;
				return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(size.x, size.y, 0f));
			}
		}
		internal Vector2 Point(Vector2 local) => transform.TransformPoint(local);
	}
	public class BoxCollider2D : Collider2D {
		public Vector2 size { get; set; } = Vector2.one;
		internal override Shape2D WorldShape() {
			Vector2 h = size * 0.5f;
			// The four transformed corners are reduced to their axis-aligned bounding box, so a
			// box rotated 45 degrees is tested as a larger square, unlike Unity, which tests the
			// rotated box; there is no offset property either.
			return Shape2D.Points(new[] { Point(new Vector2(-h.x, -h.y)), Point(new Vector2(h.x, -h.y)), Point(new Vector2(h.x, h.y)), Point(new Vector2(-h.x, h.y)) });
		}
	}
	public class CircleCollider2D : Collider2D {
		public float radius { get; set; } = 0.5f;
		internal override Shape2D WorldShape() {
			Vector3 s = transform.lossyScale;
			return Shape2D.Circle(Point(Vector2.zero), radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)));
		}
	}
	public class EdgeCollider2D : Collider2D {
		public Vector2[] points { get; set; } = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
		/// <summary>
		/// Tested as the bounding box of all its points, so a diagonal edge overlaps anything
		/// inside that box, unlike Unity, which tests the line segments themselves.
		/// </summary>
		internal override Shape2D WorldShape() => Shape2D.Points(Array.ConvertAll(points, p => Point(p)));
	}

	public static class Physics2D {
		public const int AllLayers = -1;
		/// <summary>
		/// Read-only here; Unity's Physics2D.gravity can be set.
		/// </summary>
		public static Vector2 gravity { get; } = new Vector2(0f, -9.81f);
		static readonly HashSet<(int, int)> s_ignoredLayers = new HashSet<(int, int)>();
		static HashSet<(Collider2D, Collider2D)> s_contacts = new HashSet<(Collider2D, Collider2D)>();

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) {
			var k = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
			if (ignore) s_ignoredLayers.Add(k); else s_ignoredLayers.Remove(k);
		}
		public static bool GetIgnoreLayerCollision(int layer1, int layer2) => s_ignoredLayers.Contains((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));

		static List<(Collider2D c, Shape2D s)> Colliders(int layerMask) {
			var l = new List<(Collider2D, Shape2D)>();
			foreach (Collider2D c in Engine.Live<Collider2D>()) {
				if (!c.m_enabledState) continue;
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				l.Add((c, c.WorldShape()));
			}
			return l;
		}

		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask) {
			var hit = new RaycastHit2D();
			float best = float.MaxValue;
			foreach (var (c, s) in Colliders(layerMask)) {
				float t = s.SegmentEnter(start, end);
				if (t < 0 || t >= best) continue;
				best = t;
				Vector2 p = start + (end - start) * t;
				hit = new RaycastHit2D { collider = c, point = p };
			}
			return hit;
		}
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) => OverlapCircleAll(point, radius, AllLayers);
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) {
			Shape2D q = Shape2D.Circle(point, radius);
			var l = new List<Collider2D>();
			foreach (var (c, s) in Colliders(layerMask)) if (s.Overlaps(q)) l.Add(c);
			return l.ToArray();
		}

		// One physics step: integrate bodies, then find overlapping pairs and send their messages.
		internal static void Step(float dt) {
			foreach (Rigidbody2D rb in Engine.Live<Rigidbody2D>())
				if (rb.gameObject.activeInHierarchy) rb.Integrate(dt);

			List<(Collider2D c, Shape2D s)> cols = Colliders(AllLayers);
			var rbs = new Rigidbody2D[cols.Count];
			for (int i = 0; i < cols.Count; i++) rbs[i] = cols[i].c.attachedRigidbody;
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++) {
					Rigidbody2D ra = rbs[i], rb = rbs[j];
					if (ra == null && rb == null) continue;
					if (ra != null && ra == rb) continue;
					Collider2D a = cols[i].c, b = cols[j].c;
					if (!a.isTrigger && !b.isTrigger) continue;
					if (s_ignoredLayers.Count > 0 && GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
					if (!cols[i].s.Overlaps(cols[j].s)) continue;
					var key = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
					now.Add(key);
				}
			HashSet<(Collider2D, Collider2D)> before = s_contacts;
			s_contacts = now;
			foreach (var k in now) Send(k.Item1, k.Item2, before.Contains(k) ? "Stay2D" : "Enter2D");
			foreach (var k in before)
				if (!now.Contains(k) && k.Item1 != null && k.Item2 != null) Send(k.Item1, k.Item2, "Exit2D");
		}
		static void Send(Collider2D a, Collider2D b, string suffix) {
			Deliver(a, "OnTrigger" + suffix, b);
			if (a != null && b != null) Deliver(b, "OnTrigger" + suffix, a);
		}
		static void Deliver(Collider2D self, string message, object arg) {
			if (self == null) return;
			Engine.SendPhysics(self.gameObject, message, arg);
			Rigidbody2D rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject) Engine.SendPhysics(rb.gameObject, message, arg);
		}
		internal static void Reset() { s_contacts.Clear(); s_ignoredLayers.Clear(); }
	}
}

// Stand-in for Unity's rendering types: renderers, sprites, textures, materials, meshes and sorting layers. They hold values; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine {
	public static class SortingLayer {
		static readonly List<string> names = new List<string> { "Default" };
		public static int NameToID(string name) {
			name = name ?? "Default";
			// An unknown name is appended as a new layer with the next index, whereas Unity's
			// sorting layers exist only as set up in the project.
			lock (names) { int i = names.IndexOf(name); if (i < 0) { names.Add(name); i = names.Count - 1; } return i; }
		}
		public static string IDToName(int id) { lock (names) return id >= 0 && id < names.Count ? names[id] : ""; }
	}

	public class Renderer : Component {
		[SerializeField] bool m_Enabled = true;
		[SerializeField] string m_SortingLayerName = "Default";
		[SerializeField] int m_SortingOrder;
		[SerializeField] Material[] m_Materials = new Material[0];
		bool ownMaterials;
		public bool enabled { get => m_Enabled; set => m_Enabled = value; }
		public string sortingLayerName { get => m_SortingLayerName; set => m_SortingLayerName = string.IsNullOrEmpty(value) ? "Default" : value; }
		public int sortingLayerID { get => SortingLayer.NameToID(m_SortingLayerName); set => m_SortingLayerName = SortingLayer.IDToName(value); }
		public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
		// Reading material or materials gives this renderer its own copies the first time, as in Unity.
		public Material material {
			get { OwnMaterials(); if (m_Materials.Length == 0) m_Materials = new[] { new Material() }; return m_Materials[0]; }
			set { m_Materials = new[] { value }; ownMaterials = true; }
		}
		public Material sharedMaterial {
			get => m_Materials.Length > 0 ? m_Materials[0] : null;
			set { m_Materials = new[] { value }; ownMaterials = false; }
		}
		public Material[] materials {
			get { OwnMaterials(); return (Material[])m_Materials.Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); ownMaterials = true; }
		}
		internal override void EngineAfterClone(Component original) { ownMaterials = false; }
		void OwnMaterials() {
			if (ownMaterials) return;
			var copies = new Material[m_Materials.Length];
			for (int i = 0; i < copies.Length; i++) copies[i] = m_Materials[i] == null ? null : new Material(m_Materials[i]);
			m_Materials = copies; ownMaterials = true;
		}
		// The drawn area before scaling: none for a plain renderer; SpriteRenderer uses its sprite's size.
		protected virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.zero);
		public Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				s = new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z));
				Bounds lb = LocalBounds;
				// Only the position and absolute scale are applied; rotation is ignored, unlike
				// Unity, whose renderer bounds are the world-space box around the rotated shape.
				return new Bounds(transform.position + Vector3.Scale(lb.center, s), Vector3.Scale(lb.size, s));
			}
		}
	}

	public class SpriteRenderer : Renderer {
		[SerializeField] Sprite m_Sprite;
		[SerializeField] Color m_Color = Color.white;
		public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
		public Color color { get => m_Color; set => m_Color = value; }
		protected override Bounds LocalBounds => m_Sprite != null ? m_Sprite.bounds : new Bounds(Vector3.zero, Vector3.zero);
	}

	public class LineRenderer : Renderer {
		[SerializeField] Vector3[] m_Positions = new Vector3[0];
		public void SetVertexCount(int count) { var p = new Vector3[System.Math.Max(0, count)]; System.Array.Copy(m_Positions, p, System.Math.Min(p.Length, m_Positions.Length)); m_Positions = p; }
		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
		public void SetPositions(Vector3[] positions) { int n = System.Math.Min(positions.Length, m_Positions.Length); for (int i = 0; i < n; i++) m_Positions[i] = positions[i]; }
		/// <summary>
		/// Empty body: widths are not stored, unlike Unity.
		/// </summary>
		public void SetWidth(float start, float end) { }
		/// <summary>
		/// Empty body: colors are not stored, unlike Unity.
		/// </summary>
		public void SetColors(Color start, Color end) { }
	}

	public class TrailRenderer : Renderer {
		[SerializeField] float m_Time = 5f;
		public float time { get => m_Time; set => m_Time = value; }
	}

	/// <summary>
	/// Reports zero-size bounds at its position, as the line, trail and particle renderers also do,
	/// while Unity's cover the drawn mesh.
	/// </summary>
	public class MeshRenderer : Renderer { }
	public class ParticleSystemRenderer : Renderer { }

	public class Texture2D : Object {
		public Texture2D() { }
		// No pixels are stored: every pixel is white (opaque).
		public Color GetPixel(int x, int y) => Color.white;
	}

	public class Sprite : Object {
		[SerializeField] Texture2D m_Texture;
		[SerializeField] Rect m_Rect;
		// Pivot in pixels from the rect's bottom-left corner, as in Unity.
		[SerializeField] Vector2 m_Pivot;
		[SerializeField] float m_PixelsPerUnit = 100f;
		[SerializeField] Vector4 m_Border;
		public Sprite() { }
		public Texture2D texture { get => m_Texture; set => m_Texture = value; }
		public Rect textureRect => m_Rect;
		public Vector4 border { get => m_Border; set => m_Border = value; }
		public Bounds bounds {
			get {
				float ppu = m_PixelsPerUnit > 0 ? m_PixelsPerUnit : 100f;
				Vector2 size = new Vector2(m_Rect.width, m_Rect.height) / ppu;
				return new Bounds(size / 2f - m_Pivot / ppu, size);
			}
		}
	}

	public class Material : Object {
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public Material() { colors["_Color"] = Color.white; }
		public Material(Material source) {
			foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
			foreach (var kv in source.floats) floats[kv.Key] = kv.Value;
			name = source.name;
		}
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : new Color(0, 0, 0, 0);
		public void SetColor(string name, Color value) { colors[name] = value; }
		public float GetFloat(string name) => floats.TryGetValue(name, out var f) ? f : 0f;
		public void SetFloat(string name, float value) { floats[name] = value; }
	}

	public class Mesh : Object {
		[SerializeField] Bounds m_Bounds;
		public Bounds bounds { get => m_Bounds; set => m_Bounds = value; }
	}
}

// Stand-in for Unity's rendering types: renderers, sprites, textures, materials, meshes and sorting layers. They hold values; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine {
	public static class SortingLayer {
		static readonly List<string> names = new List<string> { "Default" };
		public static int NameToID(string name) {
			name = name ?? "Default";
			lock (names) { int i = names.IndexOf(name); if (i < 0) { names.Add(name); i = names.Count - 1; } return i; }
		}
		public static string IDToName(int id) { lock (names) return id >= 0 && id < names.Count ? names[id] : ""; }
	}

	public class Renderer : Component {
		[SerializeField] bool m_Enabled = true;
		[SerializeField] string m_SortingLayerName = "Default";
		[SerializeField] int m_SortingOrder;
		[SerializeField] Material[] m_Materials = new Material[0];
		[SerializeField] Vector3 m_LocalBoundsSize;
		bool ownMaterials;
		public bool enabled { get => m_Enabled; set => m_Enabled = value; }
		public bool isVisible => m_Enabled && gameObject.activeInHierarchy;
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
		// Size of the drawn area before scaling (set by scene builders); SpriteRenderer uses its sprite's size.
		public Vector3 localBoundsSize { get => m_LocalBoundsSize; set => m_LocalBoundsSize = value; }
		protected virtual Bounds LocalBounds => new Bounds(Vector3.zero, m_LocalBoundsSize);
		public Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				s = new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z));
				Bounds lb = LocalBounds;
				return new Bounds(transform.position + Vector3.Scale(lb.center, s), Vector3.Scale(lb.size, s));
			}
		}
	}

	public class SpriteRenderer : Renderer {
		[SerializeField] Sprite m_Sprite;
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_FlipX, m_FlipY;
		public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
		public Color color { get => m_Color; set => m_Color = value; }
		public bool flipX { get => m_FlipX; set => m_FlipX = value; }
		public bool flipY { get => m_FlipY; set => m_FlipY = value; }
		protected override Bounds LocalBounds => m_Sprite != null ? m_Sprite.bounds : new Bounds(Vector3.zero, Vector3.zero);
	}

	public class LineRenderer : Renderer {
		[SerializeField] Vector3[] m_Positions = new Vector3[0];
		[SerializeField] float m_StartWidth = 1f, m_EndWidth = 1f;
		[SerializeField] Color m_StartColor = Color.white, m_EndColor = Color.white;
		[SerializeField] bool m_UseWorldSpace = true;
		public int positionCount { get => m_Positions.Length; set { var p = new Vector3[System.Math.Max(0, value)]; System.Array.Copy(m_Positions, p, System.Math.Min(p.Length, m_Positions.Length)); m_Positions = p; } }
		public void SetVertexCount(int count) { positionCount = count; }
		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
		public Vector3 GetPosition(int index) => m_Positions[index];
		public void SetPositions(Vector3[] positions) { int n = System.Math.Min(positions.Length, m_Positions.Length); for (int i = 0; i < n; i++) m_Positions[i] = positions[i]; }
		public void SetWidth(float start, float end) { m_StartWidth = start; m_EndWidth = end; }
		public void SetColors(Color start, Color end) { m_StartColor = start; m_EndColor = end; }
		public float startWidth { get => m_StartWidth; set => m_StartWidth = value; }
		public float endWidth { get => m_EndWidth; set => m_EndWidth = value; }
		public Color startColor { get => m_StartColor; set => m_StartColor = value; }
		public Color endColor { get => m_EndColor; set => m_EndColor = value; }
		public bool useWorldSpace { get => m_UseWorldSpace; set => m_UseWorldSpace = value; }
	}

	public class TrailRenderer : Renderer {
		[SerializeField] float m_Time = 5f;
		public float time { get => m_Time; set => m_Time = value; }
	}

	public class MeshRenderer : Renderer { }
	public class ParticleSystemRenderer : Renderer { }

	public class Texture : Object {
		[SerializeField] protected int m_Width, m_Height;
		public virtual int width { get => m_Width; set => m_Width = value; }
		public virtual int height { get => m_Height; set => m_Height = value; }
	}

	public class Texture2D : Texture {
		Dictionary<(int, int), Color> pixels = new Dictionary<(int, int), Color>();
		public Texture2D() { }
		public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
		static int Clamp(int v, int size) => size <= 0 ? v : Mathf.Clamp(v, 0, size - 1);
		// Unset pixels are white (opaque).
		public Color GetPixel(int x, int y) => pixels.TryGetValue((Clamp(x, m_Width), Clamp(y, m_Height)), out var c) ? c : Color.white;
		public void SetPixel(int x, int y, Color color) { pixels[(Clamp(x, m_Width), Clamp(y, m_Height))] = color; }
	}

	public class Sprite : Object {
		[SerializeField] Texture2D m_Texture;
		[SerializeField] Rect m_Rect;
		[SerializeField] Vector2 m_Pivot;
		[SerializeField] float m_PixelsPerUnit = 100f;
		[SerializeField] Vector4 m_Border;
		public Sprite() { }
		public Texture2D texture { get => m_Texture; set => m_Texture = value; }
		public Rect rect { get => m_Rect; set => m_Rect = value; }
		public Rect textureRect => m_Rect;
		// Pivot in pixels from the rect's bottom-left corner, as in Unity.
		public Vector2 pivot { get => m_Pivot; set => m_Pivot = value; }
		public float pixelsPerUnit { get => m_PixelsPerUnit; set => m_PixelsPerUnit = value; }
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
		public bool HasProperty(string name) => colors.ContainsKey(name) || floats.ContainsKey(name);
	}

	public class Mesh : Object {
		[SerializeField] Bounds m_Bounds;
		public Bounds bounds { get => m_Bounds; set => m_Bounds = value; }
	}
}

// Stand-in for Unity's ParticleSystem: holds its settings and play state; no particles are simulated.
namespace UnityEngine {
	public enum ParticleSystemGradientMode { TwoGradients = 3 }
	public enum ParticleSystemShapeType { Cone = 4, Box, Mesh }

	public class ParticleSystem : Component {
		public struct Particle {
			public float startSize;
			public Color startColor;
		}

		public struct MinMaxGradient {
			public ParticleSystemGradientMode mode;
			public Gradient gradientMin, gradientMax;
		}

		public struct EmissionModule {
			readonly ParticleSystem ps;
			internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
			public bool enabled { get => ps.m_EmissionEnabled; set => ps.m_EmissionEnabled = value; }
		}
		public struct ShapeModule {
			readonly ParticleSystem ps;
			internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
			public ParticleSystemShapeType shapeType { get => ps.m_ShapeType; set => ps.m_ShapeType = value; }
			public Vector3 box { get => ps.m_ShapeBox; set => ps.m_ShapeBox = value; }
			public Mesh mesh { get => ps.m_ShapeMesh; set => ps.m_ShapeMesh = value; }
			public float radius { get => ps.m_ShapeRadius; set => ps.m_ShapeRadius = value; }
		}
		public struct ColorOverLifetimeModule {
			readonly ParticleSystem ps;
			internal ColorOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
			public bool enabled { get => ps.m_ColorOverLifetimeEnabled; set => ps.m_ColorOverLifetimeEnabled = value; }
			public MinMaxGradient color { get => ps.m_ColorOverLifetime; set => ps.m_ColorOverLifetime = value; }
		}

		[SerializeField] float m_Duration = 5f, m_StartLifetime = 5f, m_StartSize = 1f;
		[SerializeField] Color m_StartColor = Color.white;
		[SerializeField] int m_MaxParticles = 1000;
		[SerializeField] bool m_PlayOnAwake = true;
		[SerializeField] bool m_EmissionEnabled = true;
		[SerializeField] ParticleSystemShapeType m_ShapeType = ParticleSystemShapeType.Cone;
		[SerializeField] Vector3 m_ShapeBox = Vector3.one;
		[SerializeField] Mesh m_ShapeMesh;
		[SerializeField] float m_ShapeRadius = 1f;
		[SerializeField] bool m_ColorOverLifetimeEnabled;
		[SerializeField] MinMaxGradient m_ColorOverLifetime;
		bool playing, started;
		Particle[] live = new Particle[0];

		public float duration { get => m_Duration; set => m_Duration = value; }
		public float startLifetime { get => m_StartLifetime; set => m_StartLifetime = value; }
		public float startSize { get => m_StartSize; set => m_StartSize = value; }
		public Color startColor { get => m_StartColor; set => m_StartColor = value; }
		public int maxParticles { get => m_MaxParticles; set => m_MaxParticles = value; }
		public EmissionModule emission => new EmissionModule(this);
		public ShapeModule shape => new ShapeModule(this);
		public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);

		// A system plays from the start unless playOnAwake is off, as in Unity.
		public bool isPlaying => playing || (!started && m_PlayOnAwake);
		public bool isStopped => !isPlaying;
		internal override void EngineAfterClone(Component original) { playing = started = false; live = new Particle[0]; }
		public void Play() { started = true; playing = true; }
		public void Stop() { started = true; playing = false; }
		public void Clear() { live = new Particle[0]; }
		/// <summary>
		/// Empty body, so no particles are created, unlike Unity, where Emit spawns count particles
		/// at once; GetParticles here only gives back what SetParticles stored.
		/// </summary>
		public void Emit(int count) { }
		public int GetParticles(Particle[] particles) { int n = System.Math.Min(particles.Length, live.Length); System.Array.Copy(live, particles, n); return n; }
		public void SetParticles(Particle[] particles, int size) { size = System.Math.Max(0, System.Math.Min(size, particles.Length)); live = new Particle[size]; System.Array.Copy(particles, live, size); }
	}
}

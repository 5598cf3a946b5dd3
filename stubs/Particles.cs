// Stand-in for Unity's ParticleSystem: holds its settings and play state; no particles are simulated.
namespace UnityEngine {
	public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }
	public enum ParticleSystemShapeType { Sphere, SphereShell, Hemisphere, HemisphereShell, Cone, Box, Mesh, ConeShell, ConeVolume, ConeVolumeShell, Circle, CircleEdge, SingleSidedEdge, MeshRenderer, SkinnedMeshRenderer, BoxShell, BoxEdge, Donut, Rectangle, Sprite, SpriteRenderer }
	public enum ParticleSystemSimulationSpace { Local, World, Custom }

	public class ParticleSystem : Component {
		public struct Particle {
			public Vector3 position, velocity;
			public float startSize, lifetime, startLifetime, rotation;
			public Color startColor;
		}

		public struct MinMaxGradient {
			public ParticleSystemGradientMode mode;
			public Gradient gradientMin, gradientMax;
			public Color color;
			public MinMaxGradient(Gradient gradient) : this() { mode = ParticleSystemGradientMode.Gradient; gradientMax = gradient; }
		}

		public struct EmissionModule {
			readonly ParticleSystem ps;
			internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
			public bool enabled { get => ps.m_EmissionEnabled; set => ps.m_EmissionEnabled = value; }
			public float rateOverTime { get => ps.m_EmissionRate; set => ps.m_EmissionRate = value; }
		}
		public struct ShapeModule {
			readonly ParticleSystem ps;
			internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
			public bool enabled { get => ps.m_ShapeEnabled; set => ps.m_ShapeEnabled = value; }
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

		[SerializeField] float m_Duration = 5f, m_StartLifetime = 5f, m_StartSize = 1f, m_StartSpeed = 5f;
		[SerializeField] Color m_StartColor = Color.white;
		[SerializeField] int m_MaxParticles = 1000;
		[SerializeField] bool m_Loop = true, m_PlayOnAwake = true;
		[SerializeField] ParticleSystemSimulationSpace m_SimulationSpace;
		[SerializeField] bool m_EmissionEnabled = true;
		[SerializeField] float m_EmissionRate = 10f;
		[SerializeField] bool m_ShapeEnabled = true;
		[SerializeField] ParticleSystemShapeType m_ShapeType = ParticleSystemShapeType.Cone;
		[SerializeField] Vector3 m_ShapeBox = Vector3.one;
		[SerializeField] Mesh m_ShapeMesh;
		[SerializeField] float m_ShapeRadius = 1f;
		[SerializeField] bool m_ColorOverLifetimeEnabled;
		[SerializeField] MinMaxGradient m_ColorOverLifetime = new MinMaxGradient { color = Color.white };
		bool playing, paused, started;
		Particle[] live = new Particle[0];

		public float duration { get => m_Duration; set => m_Duration = value; }
		public float startLifetime { get => m_StartLifetime; set => m_StartLifetime = value; }
		public float startSize { get => m_StartSize; set => m_StartSize = value; }
		public float startSpeed { get => m_StartSpeed; set => m_StartSpeed = value; }
		public Color startColor { get => m_StartColor; set => m_StartColor = value; }
		public int maxParticles { get => m_MaxParticles; set => m_MaxParticles = value; }
		public bool loop { get => m_Loop; set => m_Loop = value; }
		public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
		public ParticleSystemSimulationSpace simulationSpace { get => m_SimulationSpace; set => m_SimulationSpace = value; }
		public EmissionModule emission => new EmissionModule(this);
		public ShapeModule shape => new ShapeModule(this);
		public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);

		// A system plays from the start unless playOnAwake is off, as in Unity.
		public bool isPlaying => (playing || (!started && m_PlayOnAwake)) && !paused;
		public bool isPaused => paused;
		public bool isStopped => !isPlaying && !paused;
		public int particleCount => live.Length;
		internal override void EngineAfterClone(Component original) { playing = paused = started = false; live = new Particle[0]; }
		public void Play() { started = true; playing = true; paused = false; }
		public void Stop() { started = true; playing = false; paused = false; }
		public void Pause() { started = true; paused = true; }
		public void Clear() { live = new Particle[0]; }
		public void Emit(int count) { }
		public int GetParticles(Particle[] particles) { int n = System.Math.Min(particles.Length, live.Length); System.Array.Copy(live, particles, n); return n; }
		public void SetParticles(Particle[] particles, int size) { size = System.Math.Max(0, System.Math.Min(size, particles.Length)); live = new Particle[size]; System.Array.Copy(particles, live, size); }
	}
}

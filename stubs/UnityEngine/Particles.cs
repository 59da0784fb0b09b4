// Stand-in for the engine's particle systems (UnityEngine): no particle is made; a system keeps whether it plays
// (Play/Stop, play on awake) and its settings, the modules writing through to their system as in the engine.
namespace UnityEngine
{
	public enum ParticleSystemShapeType { Sphere = 0, Hemisphere = 2, Cone = 4, Box = 5, Mesh = 6, MeshRenderer = 13, SkinnedMeshRenderer = 14 }

	public class ParticleSystem : Component
	{
		bool playing;
		bool emissionEnabled = true;
		MinMaxCurve emissionRate = new MinMaxCurve(10f);
		int maxParticleCount = 1000;
		ParticleSystemShapeType shape_type = ParticleSystemShapeType.Cone;
		MeshRenderer shapeMeshRenderer;
		SkinnedMeshRenderer shapeSkinnedMeshRenderer;

		public bool isPlaying { get { return playing; } }
		public bool playOnAwake { get; set; } = true;
		public float startSize { get; set; } = 1f;
		public float startLifetime { get; set; } = 5f;
		public float startSpeed { get; set; } = 5f;

		public void Play(bool withChildren = true) { SetPlaying(true, withChildren); }
		public void Stop(bool withChildren = true) { SetPlaying(false, withChildren); }
		public void Clear(bool withChildren = true) { }
		void SetPlaying(bool value, bool withChildren)
		{
			if (!withChildren) { playing = value; return; }
			foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true)) system.playing = value;
		}

		internal override void Activate()
		{
			bool first = !awoken;
			base.Activate();
			if (first && awoken && playOnAwake) playing = true;
		}

		public EmissionModule emission { get { return new EmissionModule(this); } }
		public MainModule main { get { return new MainModule(this); } }
		public ShapeModule shape { get { return new ShapeModule(this); } }

		public struct MinMaxCurve
		{
			public MinMaxCurve(float constant) { constantMax = constant; }
			public float constantMax { get; set; }
		}

		public struct Particle { }

		public struct EmissionModule
		{
			readonly ParticleSystem system;
			internal EmissionModule(ParticleSystem system) { this.system = system; }
			public bool enabled { get { return system.emissionEnabled; } set { system.emissionEnabled = value; } }
			public MinMaxCurve rate { get { return system.emissionRate; } set { system.emissionRate = value; } }
		}

		public struct MainModule
		{
			readonly ParticleSystem system;
			internal MainModule(ParticleSystem system) { this.system = system; }
			public int maxParticles { get { return system.maxParticleCount; } set { system.maxParticleCount = value; } }
		}

		public struct ShapeModule
		{
			readonly ParticleSystem system;
			internal ShapeModule(ParticleSystem system) { this.system = system; }
			public ParticleSystemShapeType shapeType { get { return system.shape_type; } set { system.shape_type = value; } }
			public MeshRenderer meshRenderer { get { return system.shapeMeshRenderer; } set { system.shapeMeshRenderer = value; } }
			public SkinnedMeshRenderer skinnedMeshRenderer { get { return system.shapeSkinnedMeshRenderer; } set { system.shapeSkinnedMeshRenderer = value; } }
		}
	}
}

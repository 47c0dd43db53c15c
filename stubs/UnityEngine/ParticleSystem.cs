// Stand-in for UnityEngine.ParticleSystem (Unity 4): nothing is emitted or drawn. Plays on Awake (Unity's
// default "Play On Awake"); a system that does not loop stops after its duration (Unity's default 5 s).
// It holds the particles last given by SetParticles.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Color32 color { get; set; }
		}

		const float Duration = 5f;
		[System.NonSerialized] bool m_Playing;
		[System.NonSerialized] float m_Time;
		Particle[] m_Particles = new Particle[0];

		public bool isPlaying => m_Playing;
		public bool loop { get; set; } = true;
		public Color startColor { get; set; } = Color.white;
		public int particleCount => m_Particles.Length;

		public void Play() { m_Playing = true; }
		public void Stop() { m_Playing = false; m_Time = 0f; }

		public int GetParticles(Particle[] particles)
		{
			int n = System.Math.Min(particles.Length, m_Particles.Length);
			System.Array.Copy(m_Particles, particles, n);
			return n;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			m_Particles = new Particle[size];
			System.Array.Copy(particles, m_Particles, size);
		}

		void Awake() { Play(); }

		// Stepped by the host as a script message.
		void Update()
		{
			if (!m_Playing) return;
			m_Time += Time.deltaTime;
			if (!loop && m_Time >= Duration) Stop();
		}
	}
}

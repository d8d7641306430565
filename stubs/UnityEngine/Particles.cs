// Stand-in for Unity's engine API: ParticleSystem and the legacy particle emitter (settings kept, play state timed, nothing simulated).
using System;

namespace UnityEngine
{
	public enum ParticleSystemSimulationSpace { Local = 0, World = 1 }

	public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

	public class ParticleSystem : Component
	{
		bool m_playing, m_paused, m_wasActive;
		float m_playStart, m_pausedAt;
		int m_emitted;

		public float duration = 5f;
		public bool loop = true;
		public bool playOnAwake = true;
		public float startDelay;
		public float startLifetime = 5f;
		public float startSpeed = 5f;
		public float startSize = 1f;
		public float startRotation;
		public Color startColor = Color.white;
		public float gravityModifier;
		public float emissionRate = 10f;
		public bool enableEmission = true;
		public float playbackSpeed = 1f;
		public int maxParticles = 1000;
		public uint randomSeed;
		public ParticleSystemSimulationSpace simulationSpace;

		public struct Particle
		{
			public Vector3 position;
			public Vector3 velocity;
			public Vector3 axisOfRotation;
			public float lifetime;
			public float remainingLifetime { get { return lifetime; } set { lifetime = value; } }
			public float startLifetime;
			public float size;
			public float startSize { get { return size; } set { size = value; } }
			public float rotation;
			public float angularVelocity;
			public Color32 color;
			public Color32 startColor { get { return color; } set { color = value; } }
			public uint randomSeed;
			public float randomValue;
		}

		public struct EmissionModule
		{
			internal ParticleSystem m_ps;
			public bool enabled { get { return m_ps.enableEmission; } set { m_ps.enableEmission = value; } }
		}

		public EmissionModule emission { get { EmissionModule m; m.m_ps = this; return m; } }

		internal override void OnCloned() { m_wasActive = false; m_playing = false; m_paused = false; }

		// Plays when its object becomes active (playOnAwake); stops when it goes inactive.
		internal void ActiveChanged()
		{
			bool active = !m_destroyed && gameObject.activeInHierarchy;
			if (active == m_wasActive) return;
			m_wasActive = active;
			if (!active) Stop(false);
			else if (playOnAwake) Play(false);
		}

		float Elapsed { get { return (m_paused ? m_pausedAt : Time.time) - m_playStart; } }

		public bool isPlaying { get { return m_playing && !m_paused && (loop || Elapsed < startDelay + duration + startLifetime); } }
		public bool isStopped { get { return !m_playing || (!loop && Elapsed >= startDelay + duration + startLifetime); } }
		public bool isPaused { get { return m_paused; } }
		public bool isEmitting { get { return isPlaying && (loop || Elapsed < startDelay + duration); } }
		public float time { get { return m_playing ? (loop ? Elapsed % Math.Max(duration, 1e-6f) : Math.Min(Elapsed, duration)) : 0f; } set { m_playStart = Time.time - value; } }
		public int particleCount { get { return isEmitting ? Math.Min(maxParticles, (int)(emissionRate * Math.Min(Elapsed, startLifetime)) + m_emitted) : 0; } }

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			if (m_paused) { m_playStart += Time.time - m_pausedAt; m_paused = false; }
			else if (!isPlaying) { m_playStart = Time.time; m_emitted = 0; }
			m_playing = true;
			if (withChildren) foreach (ParticleSystem c in GetComponentsInChildren<ParticleSystem>()) if (c != this) c.Play(false);
		}

		public void Stop() { Stop(true); }

		public void Stop(bool withChildren)
		{
			m_playing = false;
			m_paused = false;
			if (withChildren) foreach (ParticleSystem c in GetComponentsInChildren<ParticleSystem>()) if (c != this) c.Stop(false);
		}

		public void Pause() { Pause(true); }

		public void Pause(bool withChildren)
		{
			if (m_playing && !m_paused) { m_paused = true; m_pausedAt = Time.time; }
			if (withChildren) foreach (ParticleSystem c in GetComponentsInChildren<ParticleSystem>()) if (c != this) c.Pause(false);
		}

		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { m_emitted = 0; }
		public void Emit(int count) { m_emitted += count; }
		public void Emit(Particle particle) { m_emitted++; }
		public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color) { m_emitted++; }
		public void Simulate(float t) { Simulate(t, true, true); }
		public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }
		public void Simulate(float t, bool withChildren, bool restart) { if (restart) m_playStart = Time.time; m_playStart -= t; m_playing = true; m_paused = true; m_pausedAt = Time.time; }
		public bool IsAlive() { return IsAlive(true); }
		public bool IsAlive(bool withChildren) { return isPlaying; }
		public int GetParticles(Particle[] particles) { return 0; }
		public void SetParticles(Particle[] particles, int size) { }
	}

	public class ParticleSystemRenderer : Renderer
	{
		public Mesh mesh { get; set; }
	}

	public struct Particle
	{
		public Vector3 position;
		public Vector3 velocity;
		public float energy;
		public float startEnergy;
		public float size;
		public float rotation;
		public float angularVelocity;
		public Color color;
	}

	public class ParticleEmitter : Component
	{
		Particle[] m_particles = new Particle[0];

		public bool enabled { get; set; } = true;
		public bool emit { get; set; } = true;
		public float minSize { get; set; } = 0.1f;
		public float maxSize { get; set; } = 0.1f;
		public float minEnergy { get; set; } = 3f;
		public float maxEnergy { get; set; } = 3f;
		public float minEmission { get; set; } = 50f;
		public float maxEmission { get; set; } = 50f;
		public float emitterVelocityScale { get; set; }
		public Vector3 worldVelocity { get; set; }
		public Vector3 localVelocity { get; set; }
		public Vector3 rndVelocity { get; set; }
		public bool useWorldSpace { get; set; }
		public bool rndRotation { get; set; }
		public float angularVelocity { get; set; }
		public float rndAngularVelocity { get; set; }
		public int particleCount { get { return m_particles.Length; } }
		public Particle[] particles { get { return (Particle[])m_particles.Clone(); } set { m_particles = value == null ? new Particle[0] : (Particle[])value.Clone(); } }

		public void ClearParticles() { m_particles = new Particle[0]; }

		public void Emit() { Emit((int)Random.Range(minEmission, maxEmission)); }

		public void Emit(int count)
		{
			Particle[] n = new Particle[m_particles.Length + count];
			Array.Copy(m_particles, n, m_particles.Length);
			for (int i = m_particles.Length; i < n.Length; i++)
			{
				n[i].position = useWorldSpace ? transform.position : Vector3.zero;
				n[i].energy = n[i].startEnergy = Random.Range(minEnergy, maxEnergy);
				n[i].size = Random.Range(minSize, maxSize);
				n[i].color = Color.white;
			}
			m_particles = n;
		}

		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color)
		{
			Emit(1);
			int i = m_particles.Length - 1;
			m_particles[i].position = pos;
			m_particles[i].velocity = velocity;
			m_particles[i].size = size;
			m_particles[i].energy = m_particles[i].startEnergy = energy;
			m_particles[i].color = color;
		}

		public void Simulate(float deltaTime) { }
	}

	public class ParticleAnimator : Component
	{
		public bool doesAnimateColor { get; set; }
		public Color[] colorAnimation { get; set; } = new Color[5];
		public bool autodestruct { get; set; }
		public Vector3 force { get; set; }
		public float sizeGrow { get; set; }
		public float damping { get; set; } = 1f;
	}

	public class ParticleRenderer : Renderer
	{
		public float lengthScale { get; set; }
		public float velocityScale { get; set; }
		public float maxParticleSize { get; set; } = 0.25f;
	}

	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; }
		public bool autodestruct { get; set; }
		public void Clear() { }
	}
}

// Stand-in for Unity's engine API: ParticleSystem (play state follows time; no particles are simulated).
using System;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		// Unity's defaults for a new system: 5 s cycle, particles live 5 s, 10 emitted a second.
		const float Duration = 5f, StartLifetime = 5f, EmissionRate = 10f;

		bool m_playing, m_paused, m_wasActive;
		float m_playStart, m_pausedAt;

		public bool loop = true;
		public bool playOnAwake = true;

		public struct Particle
		{
			public Vector3 position;
		}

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

		public bool isPlaying { get { return m_playing && !m_paused && (loop || Elapsed < Duration + StartLifetime); } }
		public bool isPaused { get { return m_paused; } }
		public float time
		{
			get { return m_playing ? (loop ? Elapsed % Duration : Math.Min(Elapsed, Duration)) : 0f; }
			set { m_playStart = (m_paused ? m_pausedAt : Time.time) - value; }
		}
		public int particleCount { get { return m_playing && (loop || Elapsed < Duration + StartLifetime) ? (int)(EmissionRate * Math.Min(Elapsed, StartLifetime)) : 0; } }

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			if (m_paused) { m_playStart += Time.time - m_pausedAt; m_paused = false; }
			else if (!isPlaying) m_playStart = Time.time;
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
		/// <summary>
		/// Clearing does nothing here, so particleCount keeps following time; Unity removes every
		/// live particle.
		/// </summary>
		public void Clear(bool withChildren) { }

		// Moves the system to time t and leaves it paused there, as Unity does.
		public void Simulate(float t) { Simulate(t, true, true); }

		/// <summary>
		/// withChildren is ignored here; Unity also moves child systems.
		/// </summary>
		public void Simulate(float t, bool withChildren, bool restart)
		{
			float e = (restart || !m_playing ? 0f : Elapsed) + t;
			m_playing = true;
			m_paused = true;
			m_pausedAt = Time.time;
			m_playStart = m_pausedAt - e;
		}

		public bool IsAlive() { return IsAlive(true); }
		public bool IsAlive(bool withChildren) { return isPlaying; }
		/// <summary>
		/// This always returns 0 and leaves the array untouched; Unity copies the live particles
		/// into it.
		/// </summary>
		public int GetParticles(Particle[] particles) { return 0; }
	}
}

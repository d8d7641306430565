// Stand-in for Unity's engine API: audio (clips and sources keep their state and play for the clip's length; no sound comes out).
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		// A placeholder clip lasts one second.
		public float length { get { return 1f; } }
	}

	public class AudioSource : Behaviour
	{
		bool m_playing;
		float m_time;

		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public float panLevel = 1f;
		public float minDistance = 1f;
		public float maxDistance = 500f;

		public bool isPlaying { get { return m_playing; } }

		internal override void OnCloned() { m_playing = false; m_time = 0f; }

		void OnEnable()
		{
			if (playOnAwake && (object)clip != null) Play();
		}

		void OnDisable()
		{
			m_playing = false;
		}

		void Update()
		{
			if (!m_playing || (object)clip == null) return;
			m_time += Time.deltaTime;
			if (m_time < clip.length) return;
			if (loop) m_time %= clip.length;
			else m_playing = false;
		}

		public void Play()
		{
			if ((object)clip == null) return;
			m_playing = true;
			m_time = 0f;
		}

		public void Stop() { m_playing = false; m_time = 0f; }
	}
}

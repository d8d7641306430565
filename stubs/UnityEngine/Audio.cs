// Stand-in for Unity's engine API: audio (clips and sources keep their state; no sound is played).
using System;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

	public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }

	public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24 }

	public sealed class AudioClip : Object
	{
		// A placeholder clip lasts one second.
		internal float m_length = 1f;
		internal int m_frequency = 44100;
		internal int m_channels = 1;
		float[] m_data;

		public float length { get { return m_length; } }
		public int samples { get { return (int)(m_length * m_frequency); } }
		public int channels { get { return m_channels; } }
		public int frequency { get { return m_frequency; } }
		public bool isReadyToPlay { get { return true; } }
		public AudioDataLoadState loadState { get { return AudioDataLoadState.Loaded; } }
		public bool preloadAudioData { get { return true; } }

		public bool LoadAudioData() { return true; }
		public bool UnloadAudioData() { return true; }

		public bool GetData(float[] data, int offsetSamples)
		{
			if (m_data != null) Array.Copy(m_data, offsetSamples, data, 0, Math.Min(data.Length, m_data.Length - offsetSamples));
			return true;
		}

		public bool SetData(float[] data, int offsetSamples)
		{
			if (m_data == null) m_data = new float[samples * m_channels];
			Array.Copy(data, 0, m_data, offsetSamples, Math.Min(data.Length, m_data.Length - offsetSamples));
			return true;
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip c = new AudioClip();
			c.name = name;
			c.m_frequency = frequency;
			c.m_channels = channels;
			c.m_length = (float)lengthSamples / frequency;
			return c;
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return Create(name, lengthSamples, channels, frequency, stream);
		}
	}

	public class AudioSource : Behaviour
	{
		AudioClip m_clip;
		bool m_playing, m_paused;
		float m_time, m_delay;

		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public int priority = 128;
		public float spatialBlend;
		public float panStereo;
		public float pan;
		public float panLevel = 1f;
		public float spread;
		public float dopplerLevel = 1f;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public AudioRolloffMode rolloffMode;
		public bool ignoreListenerVolume;
		public bool ignoreListenerPause;
		public bool bypassEffects;
		public bool bypassListenerEffects;
		public bool bypassReverbZones;
		public float reverbZoneMix = 1f;

		public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
		public bool isPlaying { get { return m_playing && !m_paused; } }
		public float time { get { return m_time; } set { m_time = value; } }
		public int timeSamples
		{
			get { return (object)m_clip == null ? 0 : (int)(m_time * m_clip.frequency); }
			set { if ((object)m_clip != null) m_time = (float)value / m_clip.frequency; }
		}

		internal override void OnCloned() { m_playing = false; m_paused = false; m_time = 0f; }

		void OnEnable()
		{
			if (playOnAwake && (object)m_clip != null) Play();
		}

		void OnDisable()
		{
			m_playing = false;
		}

		void Update()
		{
			if (!m_playing || m_paused || (object)m_clip == null) return;
			float dt = Time.deltaTime * Math.Abs(pitch);
			if (m_delay > 0f) { m_delay -= dt; return; }
			m_time += dt;
			if (m_time < m_clip.length) return;
			if (loop) m_time = m_clip.length > 0f ? m_time % m_clip.length : 0f;
			else { m_playing = false; m_time = 0f; }
		}

		public void Play() { Play(0UL); }

		public void Play(ulong delay)
		{
			if ((object)m_clip == null) return;
			m_playing = true;
			m_paused = false;
			m_time = 0f;
			m_delay = delay / 44100f;
		}

		public void PlayDelayed(float delay)
		{
			Play();
			m_delay = delay;
		}

		public void PlayScheduled(double time) { Play(); }
		public void Stop() { m_playing = false; m_paused = false; m_time = 0f; }
		public void Pause() { if (m_playing) m_paused = true; }
		public void UnPause() { m_paused = false; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
		public void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }
		public void GetSpectrumData(float[] samples, int channel, FFTWindow window) { Array.Clear(samples, 0, samples.Length); }
	}

	public enum FFTWindow { Rectangular = 0, Triangle = 1, Hamming = 2, Hanning = 3, Blackman = 4, BlackmanHarris = 5 }

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
		public static void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }
	}
}

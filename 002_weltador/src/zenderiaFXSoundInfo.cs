using UnityEngine;

namespace weltador {
    /// <summary>
    /// Holds the settings for one sound of an effect, and builds a configured AudioSource on the
    /// effect's GameObject, replacing any source this same info created before.
    /// </summary>
    public class zenderiaFXSoundInfo {
		public enum SOUNDTYPE {
			ST_2D = 1,
			ST_3D = 2,
		}
		//---
		public int id;
		public float ratio;
		public SOUNDTYPE type;

		public bool loop;
		public float volume;
		public float distance_min;
		public float distance_max;

		public string clip_name;
		public AudioSource audio_source;

		public object user_data;

		public zenderiaFXSoundInfo() {
		}
		//音声を作成
		public AudioSource CreateAudioSource(zenderiaFX fx, AudioClip clip)
		{
			// A null clip returns null and leaves any existing source in place.
			if (clip == null)
			{
				return null;
			}

			if (audio_source != null)
			{
				// A new source is added below, so the old one is destroyed first to avoid stacking
				// components on the effect object.
				GameObject.Destroy(audio_source);
			}

			audio_source = fx.gameObject.AddComponent<AudioSource>();
			if (audio_source == null)
			{
				return null;
			}

			audio_source.clip = clip;
			audio_source.loop = loop;
			audio_source.volume = volume;
			// Because playOnAwake is off, the caller has to start playback itself.
			audio_source.playOnAwake = false;

			//致命的な挙動になるので、指定されていない場合は距離に変更しない
			if (distance_min != 0.0f || distance_max != 0.0f)
			{
				audio_source.minDistance = this.distance_min;
				audio_source.maxDistance = this.distance_max;
			}

			return audio_source;
		}
    }
}

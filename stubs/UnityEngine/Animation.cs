// Stand-in for Unity's engine API: legacy Animation (a clip plays by name for the clip's length, then stops), AnimationClip, AnimationState.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

	public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }

	public sealed class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
	}

	public sealed class AnimationState : TrackedReference
	{
		internal Animation m_owner;
		internal AnimationClip m_clip;
		internal bool m_queued;

		public string name;
		public bool enabled;
		public float time;
		public float speed = 1f;
		public float weight = 1f;
		public int layer;
		public WrapMode wrapMode;

		public AnimationClip clip { get { return m_clip; } }
		public float length { get { return m_clip.length; } }

		internal AnimationState Copy(Animation owner)
		{
			AnimationState s = (AnimationState)MemberwiseClone();
			s.m_owner = owner;
			return s;
		}

		internal WrapMode EffectiveWrap
		{
			get
			{
				if (wrapMode != WrapMode.Default) return wrapMode;
				if (m_clip.wrapMode != WrapMode.Default) return m_clip.wrapMode;
				return m_owner.wrapMode;
			}
		}
	}

	public class TrackedReference
	{
		public static implicit operator bool(TrackedReference exists) { return exists != null; }
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_states = new List<AnimationState>();
		AnimationClip m_clip;

		public bool playAutomatically = true;
		public WrapMode wrapMode;
		public AnimationCullingType cullingType;

		// The default clip; it is also added as a state of its own name.
		public AnimationClip clip
		{
			get { return m_clip; }
			set { m_clip = value; if ((object)value != null && GetState(value.name) == null) AddClip(value, value.name); }
		}

		public AnimationState this[string name] { get { return GetState(name); } }

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in m_states) if (s.enabled) return true;
				return false;
			}
		}

		public IEnumerator GetEnumerator() { return m_states.FindAll(s => !s.m_queued).GetEnumerator(); }

		internal override void OnCloned()
		{
			List<AnimationState> states = new List<AnimationState>();
			foreach (AnimationState s in m_states) states.Add(s.Copy(this));
			m_states = states;
		}

		AnimationState GetState(string name)
		{
			foreach (AnimationState s in m_states) if (s.name == name && !s.m_queued) return s;
			return null;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if ((object)clip == null) return;
			RemoveClip(newName);
			AnimationState s = new AnimationState();
			s.m_owner = this;
			s.m_clip = clip;
			s.name = newName;
			m_states.Add(s);
		}

		public void RemoveClip(string clipName) { m_states.RemoveAll(s => s.name == clipName); }

		public AnimationClip GetClip(string name)
		{
			AnimationState s = GetState(name);
			return s == null ? null : s.m_clip;
		}

		public int GetClipCount() { return m_states.FindAll(s => !s.m_queued).Count; }

		public bool Play()
		{
			if ((object)m_clip == null) return false;
			return Play(m_clip.name);
		}

		// Starts the state from its beginning and stops the others on its layer.
		public bool Play(string animation)
		{
			AnimationState s = GetState(animation);
			if (s == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState o in m_states)
				if (o != s && o.enabled && o.layer == s.layer) { o.enabled = false; o.time = 0f; }
			m_states.RemoveAll(o => o.m_queued && !o.enabled);
			s.enabled = true;
			s.time = s.speed < 0f ? s.length : 0f;
			return true;
		}

		/// <summary>
		/// Both CrossFade overloads switch at once with no blend, and fadeLength is ignored, unlike
		/// Unity, which fades the states' weights over the fade length.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }

		// Plays once everything on the state's layer has finished.
		public AnimationState PlayQueued(string animation)
		{
			AnimationState src = GetState(animation);
			if (src == null) return null;
			if (!isPlaying)
			{
				Play(animation);
				return src;
			}
			AnimationState q = src.Copy(this);
			q.enabled = false;
			q.m_queued = true;
			m_states.Add(q);
			return q;
		}

		public void Stop()
		{
			foreach (AnimationState s in m_states) { s.enabled = false; s.time = 0f; }
			m_states.RemoveAll(s => s.m_queued);
		}

		public void Stop(string name)
		{
			AnimationState s = GetState(name);
			if (s != null) { s.enabled = false; s.time = 0f; }
		}

		/// <summary>
		/// Sample does nothing in this stub, while Unity applies the current states' poses to the
		/// object.
		/// </summary>
		public void Sample() { }

		public bool IsPlaying(string name)
		{
			foreach (AnimationState s in m_states) if (s.name == name && s.enabled) return true;
			return false;
		}

		void OnEnable()
		{
			if (playAutomatically && (object)m_clip != null) Play();
		}

		void Update()
		{
			foreach (AnimationState s in m_states.ToArray())
				if (s.enabled && !s.m_queued) Advance(s, Time.deltaTime * s.speed);
			foreach (AnimationState q in m_states.ToArray())
			{
				if (!q.m_queued) continue;
				bool busy = false;
				foreach (AnimationState s in m_states) if (!s.m_queued && s.enabled && s.layer == q.layer) busy = true;
				if (busy) continue;
				AnimationState old = GetState(q.name);
				if (old != null) m_states.Remove(old);
				q.m_queued = false;
				q.enabled = true;
				q.time = 0f;
			}
		}

		/// <summary>
		/// Only the state's time moves; no curves are ever applied to the object, unlike Unity,
		/// which animates it from the clip.
		/// </summary>
		void Advance(AnimationState s, float dt)
		{
			float len = s.length, to = s.time + dt;
			switch (s.EffectiveWrap)
			{
				case WrapMode.Loop:
				// PingPong wraps exactly as Loop here, with no backward pass, unlike Unity's
				// ping-pong playback.
				case WrapMode.PingPong:
					s.time = len > 0f ? ((to % len) + len) % len : 0f;
					break;
				case WrapMode.ClampForever:
					s.time = Mathf.Clamp(to, 0f, len);
					break;
				default:
					if (to >= len || to < 0f) { s.enabled = false; s.time = 0f; }
					else s.time = to;
					break;
			}
		}
	}
}

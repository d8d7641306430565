// Stand-in for Unity's engine API: legacy Animation (a clip plays by name for its length, then stops), AnimationClip, AnimationState, AnimationEvent.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public enum AnimationBlendMode { Blend = 0, Additive = 1 }

	public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1, BasedOnClipBounds = 2, BasedOnUserBounds = 3 }


	public sealed class AnimationEvent
	{
		public string stringParameter = "";
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
		public string functionName = "";
		public float time;
		public SendMessageOptions messageOptions;
		public AnimationState animationState { get; internal set; }
	}

	public class AnimationCurve
	{
		public Keyframe[] keys;
		public WrapMode preWrapMode, postWrapMode;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
		public int length { get { return keys.Length; } }
		public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
		public int AddKey(Keyframe key)
		{
			List<Keyframe> l = new List<Keyframe>(keys);
			int i = 0;
			while (i < l.Count && l[i].time < key.time) i++;
			l.Insert(i, key);
			keys = l.ToArray();
			return i;
		}
		public Keyframe this[int index] { get { return keys[index]; } }

		// Piecewise linear between keys.
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time <= keys[i].time)
				{
					float span = keys[i].time - keys[i - 1].time;
					float t = span > 0f ? (time - keys[i - 1].time) / span : 1f;
					return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * t;
				}
			return keys[keys.Length - 1].value;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public int tangentMode;
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; tangentMode = 0; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; tangentMode = 0; }
	}

	public sealed class AnimationClip : Object
	{
		internal List<AnimationEvent> m_events = new List<AnimationEvent>();
		float m_length;

		public float frameRate = 30f;
		public WrapMode wrapMode;
		public bool legacy = true;
		public Bounds localBounds;

		public float length
		{
			get
			{
				float l = m_length;
				foreach (AnimationEvent e in m_events) if (e.time > l) l = e.time;
				return l;
			}
			set { m_length = value; }
		}

		public bool empty { get { return length <= 0f; } }

		public AnimationEvent[] events
		{
			get { return m_events.ToArray(); }
			set { m_events = new List<AnimationEvent>(value ?? new AnimationEvent[0]); m_events.Sort((a, b) => a.time.CompareTo(b.time)); }
		}

		public void AddEvent(AnimationEvent evt)
		{
			m_events.Add(evt);
			m_events.Sort((a, b) => a.time.CompareTo(b.time));
		}

		// Curves are kept only for the clip's length (the last key's time).
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			if (curve != null && curve.keys.Length > 0) m_length = Math.Max(m_length, curve.keys[curve.keys.Length - 1].time);
		}

		public void ClearCurves() { m_length = 0f; }
		public void EnsureQuaternionContinuity() { }
		public void SampleAnimation(GameObject go, float time) { }
	}

	public sealed class AnimationState : TrackedReference
	{
		internal Animation m_owner;
		internal AnimationClip m_clip;
		internal string m_name;
		internal bool m_enabled;
		internal float m_time;
		internal WrapMode m_wrap;
		internal bool m_queued;

		public float speed = 1f;
		public float weight = 1f;
		public int layer;
		public AnimationBlendMode blendMode;

		public string name { get { return m_name; } set { m_name = value; } }
		public AnimationClip clip { get { return m_clip; } }
		public float length { get { return m_clip.length; } }

		public bool enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		public float time
		{
			get { return m_time; }
			set { m_time = value; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? m_time / length : 1f; }
			set { m_time = value * length; }
		}

		public float normalizedSpeed
		{
			get { return length > 0f ? speed / length : 0f; }
			set { speed = value * length; }
		}

		public WrapMode wrapMode
		{
			get { return m_wrap; }
			set { m_wrap = value; }
		}

		internal WrapMode EffectiveWrap
		{
			get
			{
				if (m_wrap != WrapMode.Default) return m_wrap;
				if (m_clip.wrapMode != WrapMode.Default) return m_clip.wrapMode;
				return m_owner.wrapMode;
			}
		}

		internal object Copy() { return MemberwiseClone(); }

		public void AddMixingTransform(Transform mix) { }
		public void AddMixingTransform(Transform mix, bool recursive) { }
		public void RemoveMixingTransform(Transform mix) { }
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
		public bool animatePhysics;
		public AnimationCullingType cullingType;
		public bool animateOnlyIfVisible = true;
		public Bounds localBounds;

		public AnimationClip clip
		{
			get { return m_clip; }
			set { m_clip = value; if ((object)value != null && GetState(value.name) == null) AddClip(value, value.name); }
		}

		public AnimationState this[string name] { get { return GetState(name); } }

		internal override void OnCloned()
		{
			List<AnimationState> states = new List<AnimationState>();
			foreach (AnimationState s in m_states)
			{
				AnimationState n = (AnimationState)s.Copy();
				n.m_owner = this;
				states.Add(n);
			}
			m_states = states;
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in m_states) if (s.m_enabled) return true;
				return false;
			}
		}

		public IEnumerator GetEnumerator() { return m_states.ToArray().GetEnumerator(); }

		AnimationState GetState(string name)
		{
			foreach (AnimationState s in m_states) if (s.m_name == name && !s.m_queued) return s;
			return null;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if ((object)clip == null) return;
			RemoveClip(newName);
			AnimationState s = new AnimationState();
			s.m_owner = this;
			s.m_clip = clip;
			s.m_name = newName;
			m_states.Add(s);
		}

		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame) { AddClip(clip, newName); }

		public void RemoveClip(AnimationClip clip) { m_states.RemoveAll(s => s.m_clip == clip); }
		public void RemoveClip(string clipName) { m_states.RemoveAll(s => s.m_name == clipName); }

		public AnimationClip GetClip(string name)
		{
			AnimationState s = GetState(name);
			return s == null ? null : s.m_clip;
		}

		public int GetClipCount() { return m_states.Count; }

		void StopOthers(AnimationState keep, PlayMode mode)
		{
			foreach (AnimationState s in m_states)
				if (s != keep && s.m_enabled && (mode == PlayMode.StopAll || s.layer == keep.layer)) { s.m_enabled = false; s.m_time = 0f; }
			m_states.RemoveAll(s => s.m_queued && !s.m_enabled && s != keep);
		}

		public bool Play() { return Play(PlayMode.StopSameLayer); }

		public bool Play(PlayMode mode)
		{
			if ((object)m_clip == null) return false;
			return Play(m_clip.name, mode);
		}

		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = GetState(animation);
			if (s == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			StopOthers(s, mode);
			s.m_enabled = true;
			s.m_time = s.speed < 0f ? s.length : 0f;
			return true;
		}

		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }

		public void Blend(string animation) { Blend(animation, 1f, 0.3f); }
		public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }

		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState s = GetState(animation);
			if (s == null) return;
			s.weight = targetWeight;
			if (!s.m_enabled) { s.m_enabled = true; s.m_time = 0f; }
		}

		public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
		public AnimationState PlayQueued(string animation, QueueMode queue) { return PlayQueued(animation, queue, PlayMode.StopSameLayer); }

		public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
		{
			AnimationState src = GetState(animation);
			if (src == null) return null;
			if (queue == QueueMode.PlayNow || !isPlaying)
			{
				Play(animation, mode);
				return src;
			}
			AnimationState q = new AnimationState();
			q.m_owner = this;
			q.m_clip = src.m_clip;
			q.m_name = src.m_name;
			q.m_wrap = src.m_wrap;
			q.speed = src.speed;
			q.layer = src.layer;
			q.m_queued = true;
			m_states.Add(q);
			return q;
		}

		public AnimationState CrossFadeQueued(string animation) { return PlayQueued(animation); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength) { return PlayQueued(animation); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) { return PlayQueued(animation, queue); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue, PlayMode mode) { return PlayQueued(animation, queue, mode); }

		public void Stop()
		{
			foreach (AnimationState s in m_states) { s.m_enabled = false; s.m_time = 0f; }
			m_states.RemoveAll(s => s.m_queued);
		}

		public void Stop(string name)
		{
			AnimationState s = GetState(name);
			if (s != null) { s.m_enabled = false; s.m_time = 0f; }
		}

		public void Rewind() { foreach (AnimationState s in m_states) s.m_time = 0f; }
		public void Rewind(string name) { AnimationState s = GetState(name); if (s != null) s.m_time = 0f; }
		public void Sample() { }
		public void SyncLayer(int layer) { }

		public bool IsPlaying(string name)
		{
			foreach (AnimationState s in m_states) if (s.m_name == name && s.m_enabled) return true;
			return false;
		}

		void OnEnable()
		{
			if (playAutomatically && (object)m_clip != null) Play();
		}

		void Update()
		{
			if (m_states.Count == 0) return;
			foreach (AnimationState s in m_states.ToArray())
			{
				if (!s.m_enabled || s.m_queued) continue;
				Advance(s, Time.deltaTime * s.speed);
			}
			// a queued state starts when nothing else on its layer plays
			foreach (AnimationState q in m_states.ToArray())
			{
				if (!q.m_queued) continue;
				bool busy = false;
				foreach (AnimationState s in m_states) if (!s.m_queued && s.m_enabled && s.layer == q.layer) busy = true;
				if (busy) continue;
				AnimationState old = GetState(q.m_name);
				if (old != null) m_states.Remove(old);
				q.m_queued = false;
				q.m_enabled = true;
				q.m_time = 0f;
			}
		}

		void Advance(AnimationState s, float dt)
		{
			float len = s.length;
			float from = s.m_time, to = from + dt;
			FireEvents(s, from, Math.Min(to, len), dt >= 0f);
			if (!s.m_enabled) return;
			switch (s.EffectiveWrap)
			{
				case WrapMode.Loop:
				case WrapMode.PingPong:
					if (len <= 0f) { s.m_time = 0f; return; }
					while (to >= len) { to -= len; FireEvents(s, -1f, Math.Min(to, len), true); }
					while (to < 0f) to += len;
					s.m_time = to;
					break;
				case WrapMode.ClampForever:
					s.m_time = Mathf.Clamp(to, 0f, len);
					break;
				default:
					if (to >= len || to < 0f)
					{
						s.m_enabled = false;
						s.m_time = 0f;
						if (s.m_queued) m_states.Remove(s);
					}
					else s.m_time = to;
					break;
			}
		}

		// Sends the clip's events whose time lies in (from, to] to the object's scripts.
		void FireEvents(AnimationState s, float from, float to, bool forward)
		{
			if (!forward || s.m_clip.m_events.Count == 0) return;
			foreach (AnimationEvent e in s.m_clip.m_events.ToArray())
			{
				if (!(e.time > from && e.time <= to) && !(from == 0f && e.time == 0f && to > 0f && s.m_time == 0f)) continue;
				if (m_destroyed || (object)gameObject == null) return;
				e.animationState = s;
				Engine.SendAnimationEvent(gameObject, e);
			}
		}
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;
		public bool applyRootMotion;
		public RuntimeAnimatorController runtimeAnimatorController;
		public void Play(string stateName) { }
		public void Play(string stateName, int layer) { }
		public void Play(string stateName, int layer, float normalizedTime) { }
		public void SetTrigger(string name) { }
		public void SetBool(string name, bool value) { }
		public void SetFloat(string name, float value) { }
		public void SetInteger(string name, int value) { }
	}

	public class RuntimeAnimatorController : Object { }
}

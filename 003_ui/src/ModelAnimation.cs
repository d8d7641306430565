/*
 * Extends ModelDraw with a second, legacy Animation component on the same object for event clips,
 * plus a link to an AnimationEventCall component. The main animation goes through the base class.
 * Event clips are registered with SetEventAnimation, played with ChangeEventAnimation and stopped
 * with StopEventAnimation or StopAnimation. ChangeAnimation also applies a deferred random start
 * time and deletes the follow effects queued by AddFollowEffectAutoDel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModelAnimation : ModelDraw
{
	/// <summary>
	/// Set when a random start time could not be applied yet; the next successful ChangeAnimation
	/// applies it and clears the flag.
	/// </summary>
	private bool m_time_change_random;

	private Animation m_event_animation;

	private AnimationEventCall m_event_call;

	private string m_event_anim_name = string.Empty;

	/// <summary>
	/// Names of follow effects that are deleted through event_call on the next successful
	/// ChangeAnimation.
	/// </summary>
	protected List<string> m_follow_effect_auto_del_list = new List<string>();

	/// <summary>
	/// Fetched once, adding an Animation component if the object has none. AlwaysAnimate keeps it
	/// playing when the object is off screen.
	/// </summary>
	public Animation event_animation
	{
		get
		{
			if (this.m_event_animation == null)
			{
				this.m_event_animation = base.gameObject.animation;
				if (this.m_event_animation == null)
				{
					this.m_event_animation = base.gameObject.AddComponent<Animation>();
				}
				if (this.m_event_animation != null)
				{
					this.m_event_animation.cullingType = AnimationCullingType.AlwaysAnimate;
				}
			}
			return this.m_event_animation;
		}
	}

	public AnimationEventCall event_call
	{
		get
		{
			if (this.m_event_call == null)
			{
				this.m_event_call = base.gameObject.GetComponentInChildren<AnimationEventCall>();
			}
			return this.m_event_call;
		}
	}

	public AnimationState event_anim_state { get; private set; }

	public override bool Initialize(string child_name)
	{
		if (!base.Initialize(child_name))
		{
			return false;
		}
		// When GetComponentInChildren finds nothing, an AnimationEventCall is added to this object
		// and pointed back at this model.
		if (this.event_call == null)
		{
			this.m_event_call = base.gameObject.GetComponent<AnimationEventCall>();
			if (this.m_event_call == null)
			{
				this.m_event_call = base.gameObject.AddComponent<AnimationEventCall>();
			}
		}
		if (this.event_call != null)
		{
			this.m_event_call.model_animation = this;
		}
		return true;
	}

	public bool SetEventAnimation(string name, AnimationClip clip)
	{
		if (string.IsNullOrEmpty(name))
		{
			return false;
		}
		if (clip == null)
		{
			return false;
		}
		if (this.event_animation == null)
		{
			return false;
		}
		this.event_animation.AddClip(clip, name);
		return true;
	}

	public bool ChangeEventAnimation(string name)
	{
		if (this.event_animation == null)
		{
			return false;
		}
		// If the clip is missing or Play fails, every clip on the event track is stopped, the
		// state is cleared and the method returns false.
		if (this.m_event_animation.GetClip(name) != null && this.m_event_animation.Play(name))
		{
			this.m_event_anim_name = name;
			this.event_anim_state = this.m_event_animation[name];
			return true;
		}
		this.m_event_animation.Stop();
		this.m_event_anim_name = string.Empty;
		this.event_anim_state = null;
		return false;
	}

	public void StopEventAnimation()
	{
		if (this.event_animation != null && this.m_event_anim_name != string.Empty)
		{
			// Stops only the clip this class last started.
			this.event_animation.Stop(this.m_event_anim_name);
			this.m_event_anim_name = string.Empty;
			this.event_anim_state = null;
		}
	}

	public override bool ChangeAnimation(string name, Action callback, float fade_time = 0f)
	{
		if (!base.ChangeAnimation(name, callback, fade_time))
		{
			return false;
		}
		if (this.m_time_change_random)
		{
			this.ChangeCurrentTimeRandom();
			this.m_time_change_random = false;
		}
		if (0 < this.m_follow_effect_auto_del_list.Count && this.event_call != null)
		{
			for (int i = 0; i < this.m_follow_effect_auto_del_list.Count; i++)
			{
				this.event_call.DeleteFollowEffect(this.m_follow_effect_auto_del_list[i]);
			}
			this.m_follow_effect_auto_del_list.Clear();
		}
		return true;
	}

	public override void StopAnimation()
	{
		this.StopEventAnimation();
		base.StopAnimation();
	}

	/// <summary>
	/// Clamps only the upper end to the animation length: with a length of 2, a time of 5 becomes
	/// 2.
	/// </summary>
	public override bool SetCurrentTime(float time)
	{
		float animationTime = this.GetAnimationTime();
		if (animationTime < time)
		{
			time = animationTime;
		}
		return base.SetCurrentTime(time);
	}

	public void SetCurrentTimeRandom()
	{
		if (!this.ChangeCurrentTimeRandom())
		{
			this.m_time_change_random = true;
		}
	}

	/// <summary>
	/// Random.Range picks a time anywhere in [0, length], so a length of 3 gives a value from 0 to
	/// 3.
	/// </summary>
	private bool ChangeCurrentTimeRandom()
	{
		float animationTime = this.GetAnimationTime();
		float time = UnityEngine.Random.Range(0f, animationTime);
		return this.SetCurrentTime(time);
	}

	/// <summary>
	/// Returns this transform when there is no node list or no node with that name.
	/// </summary>
	public Transform GetNodeTransform(string node_name)
	{
		if (base.model_nodelist != null)
		{
			Transform nodeTransform = base.model_nodelist.GetNodeTransform(node_name);
			if (nodeTransform != null)
			{
				return nodeTransform;
			}
		}
		return base.transform;
	}

	public void UpdateNodeList()
	{
		if (base.model_nodelist != null)
		{
			base.model_nodelist.SetNodeList();
		}
	}

	/// <summary>
	/// Each name is added once; duplicates are ignored.
	/// </summary>
	public void AddFollowEffectAutoDel(string name)
	{
		for (int i = 0; i < this.m_follow_effect_auto_del_list.Count; i++)
		{
			if (name == this.m_follow_effect_auto_del_list[i])
			{
				return;
			}
		}
		this.m_follow_effect_auto_del_list.Add(name);
	}
}

/*
 * Plays one clip on the object's legacy Animation component and fires an optional callback once
 * playback is over. Awake resolves m_name to the name of the first animation state that contains
 * it. Until that name is set and the clip exists, anim_state returns null, PlayAnimation and
 * IsPlaying return false, and StopAnimation does nothing. The end callback is kept until Update
 * finds nothing playing, or until StopAnimation runs with is_end_call. It is cleared before it is
 * invoked, so it runs once.
 */
using UnityEngine;
using System;

public class UI_Animation : INSMonoBehaviour
{
	public	string	m_name;
	protected string m_anim_name;
	/// <summary>
	/// Cleared before invocation, so a callback that calls PlayAnimation again can register a new
	/// callback without it being overwritten.
	/// </summary>
	protected Action m_end_callback = null;

    public AnimationState anim_state
    {
        get
        {
            if (animation == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(m_anim_name))
            {
                return null;
            }
            
            if (!animation.GetClip(m_anim_name))
            {
                return null;
            }

            return animation[m_anim_name];
        }
    }

	protected virtual void Awake()
	{
		Initialize(m_name);
	}
	
	protected virtual void Start()
    {
    }
	
	protected virtual void Update()
	{
		if (m_end_callback != null)
		{
			// Tests whether any clip on the component is playing, not only m_anim_name, so another
			// running clip delays the callback.
			if (animation == null || animation.isPlaying == false)
			{
				Action callback = m_end_callback;
				m_end_callback = null;
				
				callback();
			}
		}
	}
	
	/// <summary>
	/// Uses a substring match and keeps the first hit in enumeration order; e.g. name "Open" would
	/// also match a state called "PopupOpen". When nothing matches, m_anim_name keeps its earlier
	/// value.
	/// </summary>
	public bool Initialize(string name)
	{
		if (animation != null)
		{
			if (!string.IsNullOrEmpty(name))
			{
				foreach (AnimationState anim in animation)
				{
                    if (anim.name.Contains(name))
                    {
						m_anim_name = anim.name;
						return true;
					}
				}
			}
		}
		
		return false;
	}
	
	public bool PlayAnimation(Action callback = null, float start_time = -1)
	{
        if (animation == null)
		{
			return false;
		}
		
		if (string.IsNullOrEmpty(m_anim_name))
		{
			return false;
		}

        if (animation.GetClip(m_anim_name) == false)
        {
            return false;
        }

        // The object is activated before Play, as Play does not start a clip on an inactive object.
        gameObject.SetActive(true);

        // Only a positive start_time moves the playhead, and values past the end are clamped; e.g.
        // with a 1.5 s clip, start_time 2 becomes 1.5.
        if (0.0f < start_time)
        {
            if (animation[m_anim_name].length <= start_time)
            {
                start_time = animation[m_anim_name].length;
            }

            animation[m_anim_name].time = start_time;
        }
		
		animation.Play(m_anim_name);
		
		// Replaces any pending callback without invoking it.
		m_end_callback = callback;
		
		return true;
	}
	
	public void	StopAnimation(bool is_end_call = true)
	{
		if (animation == null)
		{
			return;
		}

        if (string.IsNullOrEmpty(m_anim_name))
        {
            return;
        }

		animation.Stop(m_anim_name);
		
		// Passing false stops the clip but leaves the callback pending, so Update still fires it
		// on a later frame because nothing is playing.
		if (is_end_call)
		{
			if (m_end_callback != null)
			{
				Action callback = m_end_callback;
				m_end_callback = null;
				
				callback();
			}
		}
	}

	public bool IsPlaying()
	{
		if (animation == null)
		{
			return false;
		}

        if (string.IsNullOrEmpty(m_anim_name))
        {
            return false;
        }

        return animation.IsPlaying(m_anim_name);
    }
}

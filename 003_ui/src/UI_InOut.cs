/*
 * Plays "In" and "Out" transition clips on the object's Animation component and switches the
 * object's active state around them. Awake fills m_animation_list with, for each direction, the
 * first state whose name contains "In" or "Out". ChangeInOut stores the end callback and calls
 * ChangeAnimation. That method stops all clips, activates the object for In, plays the clip, and
 * for Out queues HideObject. Update runs the queued hide and then the callback once the component
 * reports nothing playing. SetAutoVisible(false) turns both show and hide into no-ops.
 */
using UnityEngine;
using System;

public class	UI_InOut : INSMonoBehaviour
{
	public enum	ANIMATION
	{
		In,
		Out,
		None,
	};
	
	protected		Action		m_update_action = null;
	protected		Action		m_end_callback = null;
	
	/// <summary>
	/// Indexed by the enum value cast to int, so only In (0) and Out (1) are valid indexes here.
	/// </summary>
	protected		string[]	m_animation_list = new string[2];
	
	protected		bool		m_auto_visible = true;

	protected		ANIMATION	m_animation_stat = ANIMATION.None;
	
	public  ANIMATION mp_animation_stat { get {return m_animation_stat; } }

	protected virtual void Awake()
    {
		if (animation != null)
		{
			 // ANIMATION.ToString gives "In" or "Out", which is matched as a substring; e.g. a
			 // state named "WindowIn" fills slot 0. A slot with no match stays empty.
			 for (ANIMATION i = ANIMATION.In; i < ANIMATION.None; ++i)
	        {
	            m_animation_list[(int)i] = string.Empty;
	
	            foreach (AnimationState anim in animation)
	            {
	                if (anim.name.Contains(i.ToString()))
	                {
	                    m_animation_list[(int)i] = anim.name;
	                    break;
	                }
	            }
	        }
		}

        m_update_action = null;
    }

	protected virtual void Update()
	{
		if (m_update_action != null)
		{
			// The hide runs before the end callback in the same frame, so with auto-visible on the
			// callback sees the object already inactive after an Out.
			if (animation == null || animation.isPlaying == false)
			{
				m_update_action();
				
				m_update_action = null;
			}
		}
		
		if (m_end_callback != null)
		{
			if (animation == null || animation.isPlaying == false)
			{
				Action callback = m_end_callback;
				m_end_callback = null;
				
				callback();
			}
		}
	}
	
	public float GetAnimTime(ANIMATION anim)
	{
		int index = (int)anim;
		
		if (animation == null)
		{
			return (0.0f);
		}
		
		if (m_animation_list[index] == string.Empty)
		{
			return (0.0f);
		}
		
		AnimationClip clip = animation.GetClip(m_animation_list[index]);
		if (clip == null)
		{
			return (0.0f);
		}
		
		return (clip.length);
	}
    
	public bool IsPlaying()
    {
        if ((animation != null) && (animation.isPlaying == true))
        {
            return (true);
        }

        return (false);
    }
	
	public void SetAutoVisible(bool b)	{		m_auto_visible = b;		}
	
	public virtual bool ChangeInOut(ANIMATION anim, Action callback = null)
	{
		// Stored before ChangeAnimation runs, so when that call returns false, Update still
		// invokes the callback once nothing is playing.
		m_end_callback = callback;
		
		return ChangeAnimation(anim);
	}

    // アニメの変更
    protected virtual bool ChangeAnimation(ANIMATION anim)
    {
        int index = (int)anim;

        if (animation == null)
        {
            return false;
        }

        if (m_animation_list[index] == string.Empty)
        {
            return false;
        }

        if (animation.GetClip(m_animation_list[index]) == null)
        {
            return false;
        }
		
        // Stopping every clip first means isPlaying in Update reflects only the clip started
        // below.
        animation.Stop();

        m_animation_stat = anim;
		
		// The object is activated before Play so the In clip can start.
		if (anim == ANIMATION.In) ShowObject();
		animation.Play(m_animation_list[index]);

        // Clears a hide left queued by an interrupted Out, so an In is not followed by the object
        // being deactivated.
        m_update_action = null;

        switch (anim)
        {
            case ANIMATION.Out:  m_update_action = HideObject;  break;
        }

        return true;
    }

    protected void ShowObject()
    {
        if (m_auto_visible == false) return;

        gameObject.SetActive(true);
    }

    protected void HideObject()
    {
        if (m_auto_visible == false) return;

        gameObject.SetActive(false);
    }
}

/*
 * Plays a card-info panel's In and Out animations and lets callers choose a numbered variant of
 * the In clip. Awake lists clips whose names contain _In. ChangeAnimation plays
 * CardInfo_Fade_{anim}_{index} when that name is in the list, and the animation's default clip
 * otherwise.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CardInfo_InOut : UI_InOut
{
    private List<string> inAnimationNameList = new List<string>();
	private int animationNameIndex = 0;

    protected override void Awake()
    {
        base.Awake();
        if(animation == null) {
            return;
        }
        foreach(AnimationState temp in animation) {
            if(temp.name.Contains("_" + ANIMATION.In.ToString())) {
                inAnimationNameList.Add(temp.name);
            }
        }
    }

	public void ChangeInOutWithIndex(ANIMATION anim, int anim_index = 0, Action callback = null)
    {
        animationNameIndex = anim_index;
        ChangeInOut(anim, callback);
    }

    protected override bool ChangeAnimation(ANIMATION anim)
    {
        if(animation == null) {
            return false;
        }

        // The default clip must be set and present even when a variant is played.
        if(m_animation_list[(int)anim] == string.Empty) {
            return false;
        }

        if(animation.GetClip(m_animation_list[(int)anim]) == false) {
            return false;
        }

        // For In with index 3 the name is CardInfo_Fade_In_03. Since only _In names are listed, an
        // Out request always plays its default clip.
        string name = string.Format("CardInfo_Fade_{0}_{1:d2}", anim, animationNameIndex);
        if(inAnimationNameList.Contains(name)) {
            animation.Play(name);
        }else {
            animation.Play(m_animation_list[(int)anim]);
        }
		m_update_action = null;

        switch(anim) {

        case ANIMATION.In:
            {
                ShowObject();
            }
            break;
        case ANIMATION.Out:
            break;
        }
		return true;
    }

	// PublicMethod:

    public void ChangeHide()
    {
        HideObject();
    }
}

/*
 * Steps through every motion clip under the Resources folder Battle/Player/Motion on the first
 * child model, for checking animations. Start adds a ModelAnimation, initializes it on child 0,
 * registers the clips and plays the first; each Fire1 press moves to the next clip. Update also
 * writes the name and time of an enabled state to the first GUIText found.
 */
using UnityEngine;
using System.Collections.Generic;

public class MotionLoadTest : MonoBehaviour {

    private ModelAnimation model_animation = null;
    private int animation_no = 0;
    
    List<string> animList = new List<string>();

    // Use this for initialization
    void Start ()
    {
        // The model below this object takes the clips.
        model_animation = gameObject.AddComponent<ModelAnimation>();
        // GetChild(0) needs this object to have at least one child.
        model_animation.Initialize(transform.GetChild(0).name);
        SetAnimationAll();
        animation_no = 0;
        model_animation.ChangeAnimation(GetAnimationName(), EndCallback);
        
        text = FindObjectOfType(typeof(GUIText)) as GUIText;
    }

    
	bool SetAnimationAll()
	{
        AnimationClip[] clips = Resources.LoadAll<AnimationClip>("Battle/Player/Motion");
        if (0 >= clips.Length) {
            return false;
        }
        foreach (AnimationClip clip in clips) {
            // Only clips that register are added to animList, and animation_no indexes that list.
            if (model_animation.SetAnimation(clip.name, clip)) {
                animList.Add(clip.name);
            }
        }
        return true;
	}
    bool SetAnimation(string name)
    {
		AnimationClip clip = Resources.Load<AnimationClip>("Battle/Player/Motion/" + name);
		if (null == clip) {
			return false;
		}
		if (false == model_animation.SetAnimation(name, clip)) {
			return false;
		}
		animList.Add(name);
        return true;
    }
    
    GUIText text;//アニメ名表示用テキスト
    
    // Update is called once per frame
    void Update () {
            // 次のアニメーションへ
            if (Input.GetButtonDown("Fire1")){
                animation_no++;
                // Wraps back to 0 on reaching the Animation component's clip count;
                // GetAnimationName gives null for any index past animList.
                if (animation_no >= model_animation.model_animation.GetClipCount()) {
                    animation_no = 0;
                }
                model_animation.ChangeAnimation(GetAnimationName(), EndCallback);
            }
            
            if (null != text) {
                // During a cross-fade several states can be enabled; the last one enumerated is
                // shown.
                foreach (AnimationState state in model_animation.model_animation) {
                    if (state.enabled) {
                        text.text = state.name + " : " + state.time.ToString();
                    }
                }
            }
        }
    
    string GetAnimationName()
    {
        if (animation_no < animList.Count) {
            return animList[animation_no];
        }
        return null;
    }
    /// <summary>
    /// animation_no is not advanced here, so when a clip ends the same clip starts again, with this
    /// method passed once more as its end callback.
    /// </summary>
    void EndCallback()
    {
        model_animation.ChangeAnimation(GetAnimationName(), EndCallback);
    }
}

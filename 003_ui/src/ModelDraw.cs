/*
 * Wraps a character model held as a named child of this object. Initialize finds that child, picks
 * its root and center bones by name fragment, and makes sure it carries a ModelNodeList and an
 * Animation. Clips are registered with SetAnimation and played with ChangeAnimation, which picks a
 * plain Play or a CrossFade and stores a one-shot end callback. Update fires that callback once
 * the Animation stops, and it records the root position on the first frame after a change, so
 * move_vector gives displacement since that animation began. now_clip and now_state are looked up
 * lazily from now_anim and are reset whenever now_anim is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModelDraw : MonoBehaviour
{
    private const string ROOT_NAME = "chr_root";
    private const string CENTER_NAME_BASE = "Spine1";
    private GameObject m_model = null;
    public GameObject model{ get { return m_model; } }
    protected Transform m_model_center = null;
    /// <summary>
    /// Falls back to this object's own transform when SettingModel found no bone whose name
    /// contains the center fragment.
    /// </summary>
    public Transform model_center{ get {
        if (null != m_model_center) {
            return m_model_center;
        }
        return transform;
    }}
    private ModelNodeList m_model_nodelist = null;
    public ModelNodeList model_nodelist{ get { return m_model_nodelist; } }
    private Animation m_model_animation = null;
    public Animation model_animation{ get { return m_model_animation; } }
    protected Transform m_model_root = null;
    /// <summary>
    /// Falls back to this object's transform until a bone containing ROOT_NAME has been found.
    /// </summary>
    public Transform model_root{ get {
        if (null == m_model_root) {
            return gameObject.transform;
        }
        return m_model_root;
    }}
    protected string m_now_anim = null;
    /// <summary>
    /// Setting the name drops the cached clip and state, so the next read of now_clip or now_state
    /// looks them up for the new name.
    /// </summary>
    public string now_anim{ get { return m_now_anim; } set { m_now_anim = value; m_now_clip = null; m_now_state = null; } }
    private AnimationClip m_now_clip = null;
    protected AnimationClip now_clip{ get {
        if (null == m_now_clip) {
            if (null != model_animation && false == string.IsNullOrEmpty(now_anim)) {
                m_now_clip = m_model_animation.GetClip(now_anim);
            }
        }
        return m_now_clip;
    }}
    private AnimationState m_now_state = null;
    public AnimationState now_state{ get {
        if (null == m_now_state) {
            if (null != model_animation && false == string.IsNullOrEmpty(now_anim)) {
                // The matching state is found by a linear walk over the Animation's states and
                // cached until now_anim changes.
                foreach (AnimationState state in m_model_animation) {
                    if (0 == now_anim.CompareTo(state.name)) {
                        m_now_state = state;
                        break;
                    }
                }
            }
        }
        return m_now_state;
    }}
    protected bool m_animation_end = false;
    public bool animation_end{ get { return m_animation_end; } }
    public bool animation_loop{ get { return (null != now_clip && WrapMode.Loop == now_clip.wrapMode); } }
    protected bool update_start_position = false;
    protected Vector3 start_position = Vector3.zero;
    /// <summary>
    /// start_position is captured in Update on the frame after ChangeAnimation, so this is the
    /// root's movement since that frame.
    /// </summary>
    public Vector3 move_vector { get { return (model_root.position - start_position); } }
    protected System.Action end_callback = null;
    /// <summary>
    /// Write-only; CalcEndCallback clears the field before invoking it, so each callback runs at
    /// most once.
    /// </summary>
    public System.Action set_end_callback { set { end_callback = value; } }

    /// <summary>
    /// Only names added through SetAnimation are listed, so ClearAnimeClip never removes clips the
    /// model already had; registering a name twice lists it twice.
    /// </summary>
    private List<string> m_add_anime_name = new List<string>();
    
    protected virtual void Awake()
    {
    }

    // Use this for initialization
    protected virtual void Start()
    {
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        if (true == update_start_position) {
            start_position = model_root.position;
            update_start_position = false;
        }
        // After playback stops this runs every frame: m_animation_end stays true and the callback,
        // already cleared, does not fire again.
        if (null != model_animation && false == model_animation.isPlaying) {
            CalcEndCallback(true);
        }
    }

    public virtual bool Initialize(string child_name)
    {
        // Returns false when this object has no child of that name, leaving the model fields
        // unset.
        var child_transform = transform.FindChild(child_name);
        if (null == child_transform) {
            return false;
        }
        m_model = child_transform.gameObject;
        if (null == m_model) {
            return false;
        }

        return SettingModel();
    }

    private bool SettingModel()
    {
        // GetComponentsInChildren includes the model's own transform; the first transform in that
        // order whose name matches is kept for root and for center.
        var transform_objs = m_model.transform.GetComponentsInChildren<Transform>();
        foreach (Transform transform_obj in transform_objs) {
            if (null == m_model_root) {
                if (true == transform_obj.name.Contains(ROOT_NAME)) {
                    m_model_root = transform_obj;
                }
            }
            if (null == m_model_center) {
                if (true == transform_obj.name.Contains(CENTER_NAME_BASE)) {
                    m_model_center = transform_obj;
                } else if (true == transform_obj.name.Contains(CENTER_NAME_BASE.ToLower())) {
                    m_model_center = transform_obj;
                }
            }
        }
        m_model_nodelist = m_model.GetComponent<ModelNodeList>();
        if (null == m_model_nodelist) {
            m_model_nodelist = m_model.AddComponent<ModelNodeList>();
        }

        // The Animation may sit on any descendant, but when none exists it is added to the model
        // object itself.
        m_model_animation = m_model.GetComponentInChildren<Animation>();
        if (null == m_model_animation) {
            m_model_animation = m_model.AddComponent<Animation>();
        }
        if (null != m_model_animation) {
            // AlwaysAnimate keeps the clip advancing while off screen, so end callbacks and
            // move_vector keep updating.
            m_model_animation.cullingType = AnimationCullingType.AlwaysAnimate;
        }
        return true;
    }

    public void ClearAnimeClip()
    {
        if (null == model_animation) {
            return;
        }
        // Walks backwards so RemoveAt does not shift entries not yet visited; the playing
        // animation's clip is kept and stays listed.
        for (int i = m_add_anime_name.Count-1; 0 <= i; i--) {
            var anime_name = m_add_anime_name[i];
            if (anime_name != now_anim) {
                m_model_animation.RemoveClip(anime_name);
                m_add_anime_name.RemoveAt(i);
            }
        }
    }

	public bool IsAnimation(string name)
	{
        if (string.IsNullOrEmpty(name)) {
            return false;
        }
        return (null != m_model_animation.GetClip(name));
	}

    public virtual bool SetAnimation(string name, AnimationClip clip)
    {
        if (null == clip || string.IsNullOrEmpty(name)) {
            return false;
        }
        if (null == model_animation) {
            return false;
        }
        m_model_animation.AddClip(clip, name);
        m_add_anime_name.Add(name);
        return true;
    }

    // アニメーション変更
    public virtual bool ChangeAnimation(string name, System.Action callback, float fade_time=0.0f)
    {
        // Early failures jump to FALSE, which still invokes the callback so a caller's chain
        // continues; a missing clip returns false without calling it.
        if (null == model_animation) {
            goto FALSE;
        }
        if (string.IsNullOrEmpty(name)) {
            goto FALSE;
        }
        AnimationClip clip = model_animation.GetClip(name);
        if (null == clip) {
            Dbg.LogError("No entry " + name + " animation (" + m_model + " animation)");
            return false;
        }
        // Any callback left from the previous animation fires here, before the new callback is
        // stored, so the new one is not fired by this call.
        CalcEndCallback(true);
        // No state means nothing has been played under now_anim yet, so the clip is started
        // directly.
        if (null == now_state) {
            // stop/playの時はCrossFadeが使えず、loopしてしまう
            if (false == model_animation.Play(name)) {
                Dbg.LogError("Can't play " + name + " animation (" + m_model + " animation)");
                goto FALSE;
            }
        } else {
            // A zero or negative fade stops every state first so the new clip starts alone.
            if (fade_time <= 0.0f) {
                model_animation.Stop();
                if (false == model_animation.Play(name)) {
                    Dbg.LogError("Can't play " + name + " animation (" + m_model + " animation)");
                    goto FALSE;
                }
            } else {
                if (m_now_state.wrapMode == WrapMode.Once) {
                    // Onceだと終わりまで再生した瞬間に無効になってCrossFadeが死ぬので一度ClampForeverに変更
                    m_now_state.wrapMode = WrapMode.ClampForever;
                }
                if(false == model_animation.isPlaying) {
                    // 一度もplayしていないのに進んでいる場合あり Frame = 0
                    // 一時的に再生させて再生位置を調整
                    model_animation.Play(m_now_state.name);
                    // Places the previous state 0.01 s before its end, e.g. 0.99 s into a 1 s
                    // clip, so the fade blends from its last pose.
                    m_now_state.time = m_now_state.length - 0.01f;
                }
                if (fade_time > 0.0f) {
                    model_animation.CrossFade(name, fade_time);
                } else {
                    model_animation.CrossFade(name);
                }
            }
        }
        // Stored only after CalcEndCallback above, so it waits for this animation's end.
        set_end_callback = callback;
        now_anim = name;
        // now_state now refers to the new animation; if an earlier fade-out had set it to
        // ClampForever, it is returned to Once.
        if (null != now_state) {
            if (m_now_state.wrapMode == WrapMode.ClampForever) {
                // ClampForeverにしておくとアニメの最後を永続的に再生
                m_now_state.wrapMode = WrapMode.Once;
            }
        }
        m_animation_end = false;
        // Makes the next Update capture start_position for move_vector.
        update_start_position = true;
        return true;
        FALSE:
        if (null != callback) {
            callback();
        }
        return false;
    }

    // アニメを停止
    public virtual void StopAnimation()
    {
        if (null == model_animation) {
            return;
        }
        if (string.IsNullOrEmpty(now_anim)) {
            return;
        }
        // Stops only the current animation and then fires its end callback.
        model_animation.Stop(now_anim);
        CalcEndCallback(true);
    }

    // 現在再生中のアニメーションの長さを取得
    public float GetAnimationTime()
    {
        if (null == now_state) {
            return 0.0f;
        }
        return m_now_state.length;
    }

    // 現在再生中のアニメーションの進行時間を取得
    public float GetCurrentTime()
    {
        if (null == now_state) {
            return 0.0f;
        }
        return m_now_state.time;
    }

    // 現在再生中のアニメーションの進行時間を設定
    public virtual bool SetCurrentTime(float time)
    {
        // With no state GetAnimationTime returns 0, so any time of 0 or more is refused; times at
        // or past the clip length are refused too.
        if (GetAnimationTime() <= time) {
            return false;
        }
        m_now_state.time = time;
        return true;
    }

    // アニメーションの再生状態を取得
    public bool CheckPlaying()
    {
        if (null == model_animation) {
            return false;
        }
        // animationが終了したか調べる時はnow_stateを使わない
        return model_animation.isPlaying;
    }
    public bool CheckPlaying(string name)
    {
        if (null == model_animation) {
            return false;
        }
        if (null == name) {
            return false;
        }
        return m_model_animation.IsPlaying(name);
    }

    /// <summary>
    /// The callback is copied and cleared before being called, so a callback that calls
    /// ChangeAnimation installs its new callback without it being erased afterwards, and the nested
    /// CalcEndCallback finds nothing to fire.
    /// </summary>
    public void CalcEndCallback(bool is_end)
    {
        m_animation_end = is_end;
        if (null != end_callback) {
            System.Action callback = end_callback;
            set_end_callback = null;
            callback();
        }
    }
}

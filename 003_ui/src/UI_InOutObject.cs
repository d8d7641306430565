/*
 * Base for UI panels that open and close through a UI_InOut on the same object, adding one in
 * Awake when none is present. Open and Close set is_open and start the In or Out transition,
 * passing the callback through. Show and Hide change the active state directly, without animation.
 * is_show mirrors activeSelf, and is_playing mirrors the component's playback.
 */
using UnityEngine;
using System;

public class UI_InOutObject : INSMonoBehaviour
{
    protected UI_InOut  m_inout;

    public bool is_show
    {
        get { return gameObject.activeSelf; }
    }
    
    public bool is_open { get; protected set; }
	
	public bool is_playing
	{
		get { return m_inout != null && m_inout.IsPlaying(); }
	}

	protected virtual void Awake()
	{
		m_inout = gameObject.GetComponent<UI_InOut>();
		if (m_inout == null)
		{
			// @memo 本来は予めコンポーネントを入れておくのが筋
			m_inout = gameObject.AddComponent<UI_InOut>();
		}
	}
	
    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

	// 開く
	public virtual void Open(Action callback = null)
	{
		if (m_inout != null)
		{
			// is_open changes as soon as the transition starts, not when it finishes.
			is_open = true;
			m_inout.ChangeInOut(UI_InOut.ANIMATION.In, callback);
		}
    }

	// 閉じる
	public virtual void Close(Action callback = null)
	{
		if (m_inout != null)
		{
			is_open = false;
			m_inout.ChangeInOut(UI_InOut.ANIMATION.Out, callback);
		}
	}
	
	// アニメ時間取得
	public float GetAnimTime(UI_InOut.ANIMATION anim)
	{
		if (m_inout != null)
		{
			return m_inout.GetAnimTime(anim);
		}
		
		return 0.0f;
    }
    
    // オートアクティブのセット
    public void SetAutoVisible(bool b)
    {
        if (m_inout != null)
        {
            m_inout.SetAutoVisible(b);
        }
    }
}

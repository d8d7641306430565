/*
 * Toggle for fast-forwarding story text. onClick flips the state and raises on_skip_state_change
 * only when skip turns on. Update turns skip off on the next input release that did not come from
 * clicking this button.
 */
using UnityEngine;

namespace ui.story {
public class StorySkipBtn : TMonoBehaviourSingleton<StorySkipBtn>
{
    [SerializeField] protected UISprite m_icon = null;

    private bool m_is_skip;
    public bool is_skip { get { return m_is_skip; } }
    private bool m_is_click;

    public event System.Action<bool> on_skip_state_change;


    protected override void Awake()
    {
        base.Awake();

        setSkip(false);
    }

    // リリースしたら
    private void Update() {
        // m_is_click lets the release of the click that enabled skip pass without clearing it. The
        // flag is reset afterwards, so the following release turns skip off.
        if (is_skip && TSingleton<InputMgr>.Instance.isRelease()) {
            if (m_is_click == false) {
                // 画面をタッチしていない時は解除する
                setSkip(false);
            }
            m_is_click = false;
        }
    }

    public void setSkip(bool is_skip)
    {
        m_is_skip = is_skip;

        // The sprite name ends in 01 while skipping and in 00 otherwise.
        m_icon.spriteName = string.Format("Story_SkipBtn_{0:d2}", is_skip ? 1 : 0);
    }

    public void onClick()
    {
        m_is_click = true;

        setSkip(!is_skip);
        if (m_is_skip && on_skip_state_change != null) {
            on_skip_state_change(m_is_skip);
        }
    }

}

}

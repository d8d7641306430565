/*
 * Story text window built on MessageWindowBase, adding auto advance, skip handling, history and
 * logging. _updateIdle runs a two-mode loop: NORMAL advances text according to StorySkipBtn and
 * the auto flag, and HIST waits for StoryLog to close and then resumes a paused voice. _set
 * appends each new message to StoryMgr.log_list, which StoryLog displays. _init subscribes to
 * StorySkipBtn's state event and OnDestroy unsubscribes, so the two must stay paired.
 */
using UnityEngine;

namespace ui.story {
public class StoryMessageWindow : ui.common.MessageWindowBase
{
    protected enum MODE
    {
        NORMAL,
        HIST,
    }

    protected MODE m_mode;

    /// <summary>
    /// Seconds to wait after both text and voice have finished before auto advancing.
    /// </summary>
    private const float AUTO_WAIT_TIME = 2.0f;

    protected bool m_is_auto;
    protected float m_auto_wait_timer;

    [SerializeField] protected UISprite m_auto_btn_img = null;

    // Get/Set -----------------------------------------------------------
    public void setTalkData(StoryMgr.TalkCsvData talk_data)
    {
        if (talk_data == null) {
            return;
        }

        setMsg(talk_data.msg, talk_data.voice_id, talk_data.name);
    }

    public void setAuto(bool b)
    {
        m_is_auto = b;

        // The sprite name's last two characters become 01 when auto is on and 00 when it is off.
        m_auto_btn_img.spriteName = string.Format("{0:s}{1:d2}",
                    m_auto_btn_img.spriteName.Substring(0, m_auto_btn_img.spriteName.Length - 2),
                    b ? 1 : 0);
    }

    // OnClick -----------------------------------------------------------
    private void onLogOpen()
    {
        if (is_open == false) {
            return;
        }

        // 履歴表示
        if (TMonoBehaviourSingleton<StoryLog>.Instance != null) {
            TMonoBehaviourSingleton<StoryLog>.Instance.open();

            // 盛り上がりボイス途中の場合一時停止
            if (isMsgVoiceEnd() == false) {
                m_msg_voice.player.Pause();
            }
            m_mode = MODE.HIST;
        }
    }
    
    private void onAuto()
    {
        if (is_open == false) {
            return;
        }
        setAuto(!m_is_auto); 

        // 早送りモードを解除する
        if (m_is_auto) {
            TMonoBehaviourSingleton<StorySkipBtn>.Instance.setSkip(!m_is_auto);
        }
    }

    /// <summary>
    /// StorySkipBtn raises the event only when skip turns on, so this handler sets auto off and
    /// updates its sprite.
    /// </summary>
    private void onSkipButtonChange(bool is_skip)
    {
        m_is_auto = !is_skip;
        m_auto_btn_img.spriteName = string.Format("{0:s}{1:d2}",
                    m_auto_btn_img.spriteName.Substring(0, m_auto_btn_img.spriteName.Length - 2),
                    m_is_auto ? 1 : 0);
        
    }

    protected override string getOpenAnimName()
    {
        return "Cmn_Fade_In_00";
    }

    protected override string getCloseAnimName()
    {
        return "Cmn_Fade_Out_00";
    }

    protected override void _init()
    {
        base._init();

        m_is_autoclose = false;
        m_mode = MODE.NORMAL;
        setAuto(false);
        
        // 早送りボタンの押下コールバックを設定
        TMonoBehaviourSingleton<StorySkipBtn>.Instance.on_skip_state_change += onSkipButtonChange;
    }

    protected override void _updateIdle()
    {
        switch (m_mode) {
        case MODE.NORMAL:
            // While skip is on, each idle frame either completes the current text or moves to the
            // next message, regardless of auto.
            if (TMonoBehaviourSingleton<StorySkipBtn>.Instance.is_skip) {
                if (isMsgDispEnd() == false) {
                    // メッセージ表示途中なら全文表示
                    _skip();
                }else{
                    _next();
                }
            }else{
                if (m_is_auto) {
                    if (isMsgDispEnd() == false) {
                        // メッセージ表示途中なら全文表示
                        _put();
                    }else if (isMsgVoiceEnd()){
                        // The timer grows only after text and voice are both done. At 60 frames
                        // per second it reaches 2.0 after about 120 frames; then _next runs and
                        // the timer restarts from 0.
                        m_auto_wait_timer += Time.deltaTime;
                        if (m_auto_wait_timer >= AUTO_WAIT_TIME) {
                            _next();
                            m_auto_wait_timer = 0.0f;
                        }
                    }
                }else{
                    // With neither skip nor auto on, each idle frame only calls _put.
                    _put();
                }
            }
            break;

        case MODE.HIST:
            // History counts as closed when the StoryLog singleton is gone or its object is
            // inactive.
            if (TMonoBehaviourSingleton<StoryLog>.Instance == null ||
                TMonoBehaviourSingleton<StoryLog>.Instance.gameObject.activeSelf == false) {
                // 盛り上がりボイス再生途中なら復帰
                if (isMsgVoiceEnd() == false && m_msg_voice.player.IsPaused()) {
                    m_msg_voice.player.Resume(CriAtomEx.ResumeMode.PausedPlayback);
                }
                m_mode = MODE.NORMAL;
            }
            break;
        }
    }

    protected override void _set()
    {
        base._set();

        // ログに残す
        if (m_msg != null) {
            StoryMgr mgr = TSingleton<StoryMgr>.getInstance;

            if (mgr.log_list.Count > 0) {
                // 履歴の最後に追加したメッセージと違うものなら履歴に追加する
                if (m_msg != mgr.log_list[mgr.log_list.Count - 1]) {
                    mgr.log_list.Add(m_msg);
                }
            }else{
                mgr.log_list.Add(m_msg);
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // 早送りボタンの押下コールバックを解除
        TMonoBehaviourSingleton<StorySkipBtn>.Instance.on_skip_state_change -= onSkipButtonChange;
    }
}

}

/*
 * Runs a chat window that slides in and out and shows one tab of preset messages as buttons. Awake
 * finds the UI_InOut animators on the window and on the button group, and Start fills the first
 * tab without animation. Switching tabs slides the button group out, then refills the labels from
 * the string table and slides the group back in. Each message button sends the current tab and its
 * own index to the Chat scene singleton.
 */
using System;
using UnityEngine;

public class ChatWindow : TMonoBehaviourSingleton<ChatWindow>
{
    [SerializeField]
    GameObject m_window;
    UI_InOut m_window_inout;

    [SerializeField]
    GameObject m_msg_btn_group;
    UI_InOut m_msg_btn_inout;

    [SerializeField]
    GameObject[] m_msg_btn = null;

    [SerializeField]
    UILabel[] m_msg_label = null;

    bool m_init = false;
    bool m_open = false;
    public bool is_open
    {
        get{ return m_open; }
    }

    TEAMBATTLE_CHAT_MSG_TAB m_msg_tab = TEAMBATTLE_CHAT_MSG_TAB.NONE;

    [SerializeField]
    bool m_msg_btn_anim = true;

    protected override void Awake()
    {
        base.Awake();

        m_window_inout = m_window.GetComponent<UI_InOut>();
        if (m_window_inout != null)
        {
            m_window_inout.SetAutoVisible(false);
        }
        m_msg_btn_inout = m_msg_btn_group.GetComponent<UI_InOut>();
    }

    void Start()
    {
        // m_init is true only around this call, so SetTab skips the slide-out animation and fills
        // the messages at once.
        m_init = true;
        SetTab(TEAMBATTLE_CHAT_MSG_TAB.STRATEGY);
        m_init = false;
    }

    void UIMoveIn(UI_InOut inout, bool b, Action callback = null)
    {
        if (inout != null)
        {
            inout.ChangeInOut(b == true ? UI_InOut.ANIMATION.In : UI_InOut.ANIMATION.Out, callback);
        }
    }

    public void Open()
    {
        m_open = true;
        UIMoveIn(m_window_inout, true);
    }

    public void Close()
    {
        m_open = false;
        UIMoveIn(m_window_inout, false);
    }

    void SetTab(TEAMBATTLE_CHAT_MSG_TAB tab)
    {
        // Reselecting the current tab, or selecting NONE, does nothing, so no animation restarts.
        if (m_msg_tab == tab || tab == TEAMBATTLE_CHAT_MSG_TAB.NONE)
        {
            return;
        }
        m_msg_tab = tab;

        if (m_msg_btn_anim == true && m_init == false)
        {
            // EndTabAnimCallback swaps the messages after the buttons have slid out, so the text
            // changes while the buttons are hidden.
            UIMoveIn(m_msg_btn_inout, false, this.EndTabAnimCallback);
        }
        else
        {
            SetMessage(m_msg_tab);
        }
    }

    void EndTabAnimCallback()
    {
        UIMoveIn(m_msg_btn_inout, true);
        SetMessage(m_msg_tab);
    }

    void SetMessage(TEAMBATTLE_CHAT_MSG_TAB tab)
    {
        if (tab == TEAMBATTLE_CHAT_MSG_TAB.NONE)
        {
            return;
        }

        // The list is read from m_msg_tab rather than the argument; every call here passes
        // m_msg_tab, so the two are equal.
        int tab_index = (int)m_msg_tab;
        // m_msg_btn and m_msg_label need at least TEAMBATTLE_CHAT_TAB_MSG_MAX entries. Slots with
        // an empty string are hidden, so a tab with 3 messages shows 3 buttons.
        for (int j = 0; j < Const.TEAMBATTLE_CHAT_TAB_MSG_MAX; j++)
        {
            string tmp_msg = StrTable.getString(200, tab_index, j);
            if (string.IsNullOrEmpty(tmp_msg) == false)
            {
                m_msg_btn[j].gameObject.SetActive(true);
                m_msg_label[j].text = tmp_msg;
            }
            else
            {
                m_msg_btn[j].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Each handler sends the current tab and a fixed message index, from 0 for the first button to
    /// 8 for the ninth.
    /// </summary>
    void onClickWinMsg01()
    {
        TSceneBaseBehaviourSingleton<Chat>.Instance.SendChat((int)m_msg_tab, 0);
    }
    void onClickWinMsg02()
    {
        TSceneBaseBehaviourSingleton<Chat>.Instance.SendChat((int)m_msg_tab, 1);
    }
    void onClickWinMsg03()
    {
        TSceneBaseBehaviourSingleton<Chat>.Instance.SendChat((int)m_msg_tab, 2);
    }
    void onClickWinMsg04()
    {
        TSceneBaseBehaviourSingleton<Chat>.Instance.SendChat((int)m_msg_tab, 3);
    }
    void onClickWinMsg05()
    {
        TSceneBaseBehaviourSingleton<Chat>.Instance.SendChat((int)m_msg_tab, 4);
    }
    void onClickWinMsg06()
    {
        TSceneBaseBehaviourSingleton<Chat>.Instance.SendChat((int)m_msg_tab, 5);
    }
    void onClickWinMsg07()
    {
        TSceneBaseBehaviourSingleton<Chat>.Instance.SendChat((int)m_msg_tab, 6);
    }
    void onClickWinMsg08()
    {
        TSceneBaseBehaviourSingleton<Chat>.Instance.SendChat((int)m_msg_tab, 7);
    }
    void onClickWinMsg09()
    {
        TSceneBaseBehaviourSingleton<Chat>.Instance.SendChat((int)m_msg_tab, 8);
    }
}

/*
 * Side-panel buttons for the chosen character: OK opens a confirm window, and the voice button
 * plays a random voice line. The window is created on the first OK press, kept in m_cmn_window02
 * and reused, and it is destroyed with this object. Its body text is refreshed from m_arthur_type
 * each time it opens, so SetArthur should run before either button is pressed.
 */
using UnityEngine;
using ui.cmn;

public class IntroSlPlSideBtn : UI_InOutObject {
    private ARTHUR_TYPE m_arthur_type;



    /// <summary>
    /// Null until the first OK press has finished loading the window; later presses skip loading
    /// and only reopen it.
    /// </summary>
    private CmnWindow02 m_cmn_window02;
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (m_cmn_window02 != null)
        {
            GameObject.Destroy(m_cmn_window02);
            m_cmn_window02 = null;
        }

    }

    public void SetArthur(ARTHUR_TYPE arthur_type)
    {
        m_arthur_type = arthur_type;
    }

    private void OnClickOK()
    {
		Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1f);

        if (m_cmn_window02 == null)
        {
            // A wall is raised while the window loads and cleared as soon as the callback runs,
            // whether or not loading succeeded.
            TSingleton<ScreenEffectMgr>.getInstance.createWall();

            UIMgr.create2DAsync("Cmn_Window02", Global.ANCHOR.C, Global.LAYER.N, window => {
                TSingleton<ScreenEffectMgr>.getInstance.clearCreateWall();

                if (window == null)
                {
                    return;
                }

                m_cmn_window02 = window.GetComponent<CmnWindow02>();
                if (m_cmn_window02 == null)
                {
                    GameObject.Destroy(window);
                    return;
                }

                // テキスト設定
                m_cmn_window02.SetTitleText(StrTable.getString(100, 0, 13));
                m_cmn_window02.SetLeftButtonText(StrTable.getString(100, 0, 0));
                m_cmn_window02.SetRightButtonText(StrTable.getString(100, 0, 10));

                // ボタン押下時の挙動を設定
                m_cmn_window02.onLeftButtonFunc += () =>
                {
                    // The left button closes the window and reports the decision to the scene; the
                    // right button only closes it.
                    m_cmn_window02.Close();
                    TSceneBaseBehaviourSingleton<IntroSlPl>.Instance.OnDecision();
                };
                m_cmn_window02.onRightButtonFunc += () =>
                {
                    m_cmn_window02.Close();
                };

                OnOpen();

            }, this);
        }
        else
        {
            OnOpen();
        }
    }

    private void OnOpen()
    {
        // ウィンドウの内容を更新
        m_cmn_window02.SetBodyText(StrTable.format(102,
                                                   40,
                                                   1,
                                                   StrTable.getString(300,
                                                                      0,
                                                                      (int)m_arthur_type)));

        m_cmn_window02.Open();
    }

    


    private void OnClickVoice()
    {
        // Random.Range with int arguments excludes the upper bound, so voice_num is 10 to 60 in
        // steps of 10; type 2 with a roll of 3 gives 300000000 + 30 + 20000 = 300020030.
        int voice_num = Random.Range(1, 7) * 10;
        int voice_id = (int)m_arthur_type * 10000;
        int voice_code = 300000000 + voice_num + voice_id;

        Sound.onShotVoice(voice_code, 1f);
    }
    
}

/*
 * Shows the sound download choice during the intro. Awake wires the DownloadSound panel's first
 * two buttons to OnSoundAll and OnSoundEasy, hides the third, and deactivates both panels. Start
 * enters DOWNLOAD_SELECT only for the BRIDGE_LOGIN and INTRO_DOWNLOAD_C0 intro steps. Update then
 * polls CheckStatus, which either opens the selection window and waits or applies the sound
 * manager's current mode at once and shows the DownloadFirst message. A button press records the
 * mode on IntroMgr once, closes the window and shows the same message.
 */
using UnityEngine;
using scene;

/// <summary>
/// Intro
/// </summary>
public class Intro : SceneBaseBehaviour
{
    #region SerializeField
    public GameObject DownloadSound;
    public GameObject DownloadFirst;
    #endregion

    #region Member
    /// <summary>
    /// In/out animator of the DownloadSound panel, assigned in SetInOutAnim, which has to run
    /// before openDownloadWindow or closeDownloadWindow.
    /// </summary>
    UI_InOut inout_dlsound;
    /// <summary>
    /// CheckStatus acts only on DOWNLOAD_SELECT; the other values are idle, waiting or finished
    /// states.
    /// </summary>
    private enum STEP : int
    {
        NONE,
        DOWNLOAD_SELECT,
        DOWNLOAD_SELECT_WAIT,
        DOWNLOAD_SELECT_END
    }
    private STEP m_step;
    /// <summary>
    /// Makes the button handlers act only on the first press.
    /// </summary>
    private bool is_sound_select;
    #endregion

    #region BaseScene Functions
    protected override void Awake()
    {
        base.Awake();

        // Buttons are wired and the panel set to Out before both panels are deactivated below.
        SetButtonMessage();
        SetInOutAnim();

        DownloadSound.SetActive(false);
        this.DownloadFirst.SetActive(false);

    }


    protected override void Start()
    {
        base.Start();

        TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Intro00", "Bg_Intro00/Bg_Intro00", this);

        IntroMgr mgr = ServiceLocator<IntroMgr>.Instance;
        // Other intro steps leave m_step at NONE, so CheckStatus does nothing and no download
        // choice appears.
        switch (mgr.main_step)
        {
            case IntroMgr.STEP.INTRO_USERCREATE:
                break;
            case IntroMgr.STEP.BRIDGE_LOGIN:
            case IntroMgr.STEP.INTRO_DOWNLOAD_C0:
                m_step = STEP.DOWNLOAD_SELECT;
                break;
            case IntroMgr.STEP.INTRO_END:
                break;
        }

    }
    protected override void Update()
    {
        base.Update();

        CheckStatus();
    }

    #endregion




    #region StepFunctions
    /// <summary>
    /// ステートワークの確認
    /// </summary>
    private void CheckStatus()
    {
        IntroMgr mgr = ServiceLocator<IntroMgr>.Instance;

        switch (m_step)
        {
            case STEP.DOWNLOAD_SELECT:
                // When a choice is needed, the window opens and the step moves to WAIT, so this
                // branch runs only once. Otherwise the sound manager's current download mode is
                // written to IntroMgr without asking.
                if (mgr.isSelectDownloadSoundMode())
                {
                    openDownloadWindow();
                }
                else
                {
                    mgr.setDownloadSoundMode(ServiceLocator<SoundMgr>.Instance.download_mode);
                  
                    dispDownloadFirst();
                    m_step = STEP.DOWNLOAD_SELECT_END;

                }
                break;
        }
    }
    #endregion

    #region Local Functions
    /// <summary>
    /// ボタンにイベント登録
    /// </summary>
    private void SetButtonMessage()
    {
        UIButtonMessage bm;
        GameObject btn_obj;
        Transform btn_trans = null;

        DownloadSound.SetActive(true);

        // Each found button gets a UIButtonMessage that calls the named method on this object when
        // clicked; a missing button is skipped.
        btn_trans = DownloadSound.transform.FindChild("Anm_Scale").FindChild("Btn01");
        if (btn_trans != null)
        {
            btn_obj = btn_trans.gameObject;
            bm = btn_obj.AddComponent(typeof(UIButtonMessage)) as UIButtonMessage;
            bm.target = this.gameObject;
            bm.trigger = UIButtonMessage.Trigger.OnClick;
            bm.functionName = "OnSoundAll";
            btn_trans = null;
        }
        btn_trans = DownloadSound.transform.FindChild("Anm_Scale").FindChild("Btn02");
        if (btn_trans != null)
        {
            btn_obj = btn_trans.gameObject;
            bm = btn_obj.AddComponent(typeof(UIButtonMessage)) as UIButtonMessage;
            bm.target = this.gameObject;
            bm.trigger = UIButtonMessage.Trigger.OnClick;
            bm.functionName = "OnSoundEasy";
            btn_trans = null;
        }
        // Btn03 is hidden, so only the two modes below are offered.
        btn_trans = DownloadSound.transform.FindChild("Anm_Scale").FindChild("Btn03");
        if (btn_trans != null)
        {
            btn_obj = btn_trans.gameObject;
            btn_obj.SetActive(false);
        }
    }

    /// <summary>
    /// インアウトアニメーションの設定
    /// </summary>
    private void SetInOutAnim()
    {
        inout_dlsound = DownloadSound.GetComponent<UI_InOut>();
        inout_dlsound.ChangeInOut(UI_InOut.ANIMATION.Out);
    }

    /// <summary>
    /// ダウンロードウインドウを開く
    /// </summary>
    private void openDownloadWindow()
    {
        DownloadSound.SetActive(true);
        inout_dlsound.ChangeInOut(UI_InOut.ANIMATION.In);
        m_step = STEP.DOWNLOAD_SELECT_WAIT;
    }
    /// <summary>
    /// ダウンロードウインドウを閉じる
    /// </summary>
    private void closeDownloadWindow()
    {
        inout_dlsound.ChangeInOut(UI_InOut.ANIMATION.Out);
        // The step ends here, while the panel's GameObject stays active as the Out animation
        // plays.
        m_step = STEP.DOWNLOAD_SELECT_END;
    }


    /// <summary>
    /// ダウンロードメッセージを表示する
    /// </summary>
    private void dispDownloadFirst()
    {
        this.DownloadFirst.SetActive(true);
    }

    /// <summary>
    /// ダウンロードメッセージを非表示にする
    /// </summary>
    private void hideDownloadFirst()
    {
        this.DownloadFirst.SetActive(false);
    }
    #endregion

    /// <summary>
    /// 全ダウンロード
    /// </summary>
    private void OnSoundAll()
    {
        if (is_sound_select) { return; }
        ServiceLocator<IntroMgr>.Instance.setDownloadSoundMode(SoundMgr.DOWNLOAD_SOUND_MODE.ALL);
        closeDownloadWindow();
        dispDownloadFirst();
        is_sound_select = true;
    }
    /// <summary>
    /// 低容量でプレイ
    /// </summary>
    private void OnSoundEasy()
    {
        if (is_sound_select) { return; }
        ServiceLocator<IntroMgr>.Instance.setDownloadSoundMode(SoundMgr.DOWNLOAD_SOUND_MODE.EASY);
        closeDownloadWindow();
        dispDownloadFirst();
        is_sound_select = true;
    }

    /// <summary>
    /// On resume (pauseStatus false), the current scene is pushed and a scene change is requested
    /// with zero arguments and the default rendition.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        Dbg.Log("OnApplication_Pasuse:" + pauseStatus);

        if (!pauseStatus)
        {
            TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange(
                0,
                0,
                0,
                0,
                scene.SimpleSceneMgr.RENDITION.DEFAULT
            );
        }
    }
}

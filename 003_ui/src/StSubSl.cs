/*
 * Drives a three-level sub-story picker, going from main categories to character sections to
 * individual stories, all read from StoryMgr.sub_storyinfo. Awake hooks up the buttons, the
 * UI_InOut animators and the three DynamicPickers. Start asks for story and card data, and Update
 * waits until StoryMgr is no longer busy before filling the main list, at most once per instance.
 * The selected index at each level lives in StoryMgr (substory_main_idx, substory_cha_idx,
 * substory_sub_idx) and is reset to 0 whenever that level's list is refilled. retbtn records what
 * the back button does next, and a leader card image is loaded lazily, with a loading overlay
 * driven by the card's load callbacks.
 */
using System;
using UnityEngine;
using scene;
using ui.cmn;
using ui.common;

public class StSubSl : SceneBaseBehaviour
{
    /// <summary>
    /// retbtn holds one of these values, and returnBtnClick switches on it.
    /// </summary>
    public enum State
    {
        ReturnHome = 0,
        ReturnMain,
        ReturnChrList,
        ReturnSub,
        ExploreEnter,
    };

    /// <summary>
    /// Parent transform for the card object that SetChrBack creates asynchronously.
    /// </summary>
    [SerializeField]
    protected Transform link_chr60;

    public GameObject StSubSlChrList;
    public GameObject StSubSlMainList;
    public GameObject StSubSlSubList;
    public GameObject StSubSlChr;
    public GameObject btn_StSubSlHomeBtn;
    public GameObject btn_StSubSlSideBtn;
    private DynamicPicker sChrList;
    private DynamicPicker sMainList;
    private DynamicPicker sSubList;

    private UI_InOut inout_chrList;
    private UI_InOut inout_main;
    private UI_InOut inout_sub;
    private UI_InOut inout_chr;
    private UI_InOut inout_btn_homeBtn;
    private UI_InOut inout_btn_sideBtn;

    private UISprite btn_back;

    /// <summary>
    /// Created once by SetChrBack and reused for every later character change; destroyed in
    /// OnDestroy.
    /// </summary>
    private PictImage m_card_icon = null;

    /// <summary>
    /// Set while the card prefab request is pending so a second request is not made. It is cleared
    /// only when the request returns null, which allows a retry.
    /// </summary>
    private bool m_load_card_icon = false;
    [SerializeField]
    protected Transform m_loadlink = null;

    /// <summary>
    /// Loading overlay created by SetChrBack. m_load_obj stops duplicate create requests, and
    /// m_load_active remembers the visibility wanted by OnLoad/OnLoadEnd in case they fire before
    /// the overlay exists.
    /// </summary>
    private GameObject m_load = null;
    private bool m_load_obj = false;
    private bool m_load_active = false;

    /// <summary>
    /// Starts at ReturnHome, but SubStoryMainPanelClick runs during the first fill and sets it to
    /// ReturnMain.
    /// </summary>
    private State retbtn = State.ReturnHome;

    private string m_unLock_text;
    public bool stLock;

    protected override void Awake()
    {
        // StoryMgr is initialized here only if it has no instance yet, because Start and Update
        // read getInstance without a null check.
        base.Awake();

        if (TSingleton<StoryMgr>.getInstance == null)
        {
            TSingleton<StoryMgr>.Instance.initialize();
        }

        // The home button must contain BackHome/BackHome with a UISprite; backBtnSprite swaps its
        // sprite name.
        btn_back = btn_StSubSlHomeBtn.transform.Find("BackHome/BackHome").GetComponent<UISprite>();

        SetButtonMessage();
        SetInOutAnim();
        SetDynamicList();
    }

    protected override void OnDestroy()
    {
        if (m_load != null)
        {
            UnityEngine.Object.Destroy(m_load);
            m_load = null;
        }

        if (m_card_icon != null)
        {
            UnityEngine.Object.Destroy(m_card_icon.gameObject);
            m_card_icon = null;
        }

        // StoryMgr is kept alive when the next scene id is 11 and released for any other next
        // scene.
        if (TSingleton<SimpleSceneMgr>.Instance.next_scene_id != 11)
        {
            if (TSingleton<StoryMgr>.getInstance != null)
            {
                TSingleton<StoryMgr>.getInstance.release();
            }
        }

        base.OnDestroy();
    }

    /// <summary>
    /// The platform back action follows the same path as the on-screen home/back button.
    /// </summary>
    public override void notifyBack()
    {
        returnBtnClick();
    }

    private void SetButtonMessage()
    {
        UIButtonMessage tmp;
        Transform trans = null;

        //HomeButton
        trans = btn_StSubSlHomeBtn.transform.Find("BackHome");
        if (trans != null)
        {
            GameObject ui_button_obj = trans.gameObject;
            // functionName must match a method on this object by name, so renaming returnBtnClick
            // or startBtnClick means updating this string too.
            tmp = (UIButtonMessage)ui_button_obj.AddComponent(typeof(UIButtonMessage));
            tmp.target = this.gameObject;
            tmp.trigger = UIButtonMessage.Trigger.OnClick;
            tmp.functionName = "returnBtnClick";
            trans = null;
        }
        //Start
        trans = btn_StSubSlSideBtn.transform.Find("Start");
        if (trans != null)
        {
            GameObject ui_button_obj = trans.gameObject;
            tmp = (UIButtonMessage)ui_button_obj.AddComponent(typeof(UIButtonMessage));
            tmp.target = this.gameObject;
            tmp.trigger = UIButtonMessage.Trigger.OnClick;
            tmp.functionName = "startBtnClick";
            trans = null;
        }

    }

    private void SetInOutAnim()
    {
        inout_chrList = this.StSubSlChrList.GetComponent<UI_InOut>();
        inout_main = this.StSubSlMainList.GetComponent<UI_InOut>();
        inout_sub = this.StSubSlSubList.GetComponent<UI_InOut>();
        // StSubSlChr gets a UI_InOut added at runtime, while the other five objects must already
        // carry one for GetComponent.
        inout_chr = this.StSubSlChr.AddComponent<UI_InOut>();
        inout_btn_homeBtn = this.btn_StSubSlHomeBtn.GetComponent<UI_InOut>();
        inout_btn_sideBtn = this.btn_StSubSlSideBtn.GetComponent<UI_InOut>();
    }

    /// <summary>
    /// Each picker is looked up under a child named DynamicPicker; if the child is missing, the
    /// field stays null.
    /// </summary>
    private void SetDynamicList()
    {
        Transform trans = null;

        //ChrList
        trans = StSubSlChrList.transform.Find("DynamicPicker");
        if (trans != null)
        {
            sChrList = trans.GetComponent<DynamicPicker>();
            trans = null;
        }
        //MainList
        trans = StSubSlMainList.transform.Find("DynamicPicker");
        if (trans != null)
        {
            sMainList = trans.GetComponent<DynamicPicker>();
            trans = null;
        }
        //SubList
        trans = StSubSlSubList.transform.Find("DynamicPicker");
        if (trans != null)
        {
            sSubList = trans.GetComponent<DynamicPicker>();
            trans = null;
        }
    }

    protected override void Start()
    {
        base.Start();

        TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Cmn00", "Bg_StSubSl00/Bg_StSubSl00", this);

        // Both sends only start requests. Update polls StoryMgr.is_busy to learn when
        // sub_storyinfo is ready.
        TSingleton<StoryMgr>.getInstance.StorySubShowSend();

        CardMgr cardMgr = ServiceLocator<CardMgr>.Instance;
        cardMgr.CardShowSend();

    }

    private bool reading = false;

    protected override void Update()
    {
        base.Update();
        // reading is set even when SetSubStory_Main returns early on null sub_storyinfo, so the
        // fill is attempted once only.
        if (reading == false && TSingleton<StoryMgr>.getInstance.is_busy == false)
        {
            SetSubStory_Main();
            reading = true;
        }
    }

    private void SetSubStory_Main()
    {
        inout_main.ChangeInOut(UI_InOut.ANIMATION.In);
        inout_btn_homeBtn.ChangeInOut(UI_InOut.ANIMATION.In);

        var subInfo = TSingleton<StoryMgr>.getInstance.sub_storyinfo;
        if (subInfo == null)
        {
            return;
        }

        int cnt = subInfo.types.Length;

        sMainList.setItemCount(0);
        sMainList.setItemCount(cnt);
        // The index is reset to match setItemIndex(0) below; SetSubStory_ChrList indexes types
        // with it.
        TSingleton<StoryMgr>.getInstance.substory_main_idx = 0;
        sMainList.updateItems();
        sMainList.setItemIndex(0, false);
        // Goes straight on to the character level. That call deactivates StSubSlMainList, so the
        // main list animated in above does not stay visible.
        SubStoryMainPanelClick();
    }

    private void SetSubStory_ChrList()
    {
        inout_btn_homeBtn.ChangeInOut(UI_InOut.ANIMATION.In);

        var subInfo = TSingleton<StoryMgr>.getInstance.sub_storyinfo;
        // No null check here. This relies on SetSubStory_Main having confirmed sub_storyinfo and
        // on substory_main_idx being inside types.
        var main = subInfo.types[TSingleton<StoryMgr>.getInstance.substory_main_idx];
        int cnt = main.sections.Length;

        sChrList.setItemCount(0);
        sChrList.setItemCount(cnt);
        TSingleton<StoryMgr>.getInstance.substory_cha_idx = 0;
        sChrList.updateItems();
        sChrList.setItemIndex(0, false);
        // Shows the leader card for the newly selected section 0.
        SubStoryChrPanelSelect();
    }

    private void SetSubStory_Sub()
    {
        var subInfo = TSingleton<StoryMgr>.getInstance.sub_storyinfo;
        var main = subInfo.types[TSingleton<StoryMgr>.getInstance.substory_main_idx];

        var section = main.sections[TSingleton<StoryMgr>.getInstance.substory_cha_idx];

        int cnt = section.stories.Length;

        sSubList.setItemCount(0);
        sSubList.setItemCount(cnt);
        TSingleton<StoryMgr>.getInstance.substory_sub_idx = 0;
        sSubList.updateItems();
        sSubList.setItemIndex(0,false);
    }

    public void SubStoryMainPanelClick()
    {
        StSubSlMainList.SetActive(false);
        StSubSlSubList.SetActive(false);

        inout_chrList.ChangeInOut(UI_InOut.ANIMATION.In);
        inout_btn_homeBtn.ChangeInOut(UI_InOut.ANIMATION.In);

        backBtnSprite(false);
        SetSubStory_ChrList();

        retbtn = State.ReturnMain;
    }
    public void SubStoryChrPanelSelect()
    {
        var subInfo = TSingleton<StoryMgr>.getInstance.sub_storyinfo;
        var main = subInfo.types[TSingleton<StoryMgr>.getInstance.substory_main_idx];
        // For example, with main_idx 1 and cha_idx 2 this reads types[1].sections[2], and the card
        // id comes from that section's stories[0]. Every section therefore needs at least one
        // story.
        var section00 = main.sections[TSingleton<StoryMgr>.getInstance.substory_cha_idx];

        var cards00 = section00.stories[0];

        inout_chr.ChangeInOut(UI_InOut.ANIMATION.In);
        // リーダーキャラ
        int cardId = cards00.cardid;
        SetChrBack(cardId);
    }

    /// <summary>
    /// Enters the story level: it shows the sub list and start button, switches the home sprite to
    /// the back sprite, and makes back return to the character list.
    /// </summary>
    public void SubStoryChrPanelClick()
    {
        SubStoryChrPanelSelect();

        StSubSlChrList.SetActive(false);
        inout_sub.ChangeInOut(UI_InOut.ANIMATION.In);
        inout_btn_homeBtn.ChangeInOut(UI_InOut.ANIMATION.In);
        inout_btn_sideBtn.ChangeInOut(UI_InOut.ANIMATION.In);

        backBtnSprite(true);
        SetSubStory_Sub();

        retbtn = State.ReturnChrList;
    }

    /// <summary>
    /// Starts the story selected by the three StoryMgr indices, or shows an unlock notice when the
    /// flag test on state_flag with 2 passes.
    /// </summary>
    public void startBtnClick()
    {
        var subInfo = TSingleton<StoryMgr>.getInstance.sub_storyinfo;
        if (subInfo == null)
        {
            return;
        }

        var main = subInfo.types[TSingleton<StoryMgr>.getInstance.substory_main_idx];
        var section = main.sections[TSingleton<StoryMgr>.getInstance.substory_cha_idx];
        var sub = section.stories[TSingleton<StoryMgr>.getInstance.substory_sub_idx];

        var flag = section.stories[TSingleton<StoryMgr>.getInstance.substory_sub_idx].state_flag;
        // Stored in a field because the lock window arrives asynchronously and
        // onLockWindowComplete reads the text then.
        m_unLock_text = section.stories[TSingleton<StoryMgr>.getInstance.substory_sub_idx].unlock_text;
        if (Global.bit_and(flag, 2))
        {
            UIMgr.create2DAsync("Cmn_Window06", Global.getAnchor(Global.ANCHOR.C).transform, this.onLockWindowComplete, this);
            return;
        }

        TSingleton<StoryMgr>.getInstance.story_id = sub.story_subid;
        TSingleton<StoryMgr>.getInstance.StorySubStartSend();
    }

    void onLockWindowComplete(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }

        CmnWindow06 win = obj.GetComponent<CmnWindow06>();
        if (win == null)
        {
            UnityEngine.Object.Destroy(obj);
            return;
        }

        // The window has a single center button, which destroys it; nothing else changes state.
        win.onCenterButtonFunc += () =>
        {
            UnityEngine.Object.Destroy(obj);
        };
        win.SetTitleText(StrTable.getString(111, 10, 20));
        win.SetBodyText(StrTable.convTag(m_unLock_text));
        win.SetCenterButtonText(StrTable.getString(100, 0, 12));

    }

    /// <summary>
    /// ReturnHome and ReturnMain both request scene id 1. ReturnChrList steps back one level
    /// without rebuilding the character list, which keeps the earlier selection.
    /// </summary>
    private void returnBtnClick()
    {
        switch (retbtn)
        {
            case State.ReturnHome:
                TSingleton<SimpleSceneMgr>.Instance.setNextSceneID(1);
                break;
            case State.ReturnMain:
                TSingleton<SimpleSceneMgr>.Instance.setNextSceneID(1);
                break;
            case State.ReturnChrList:
                inout_chrList.ChangeInOut(UI_InOut.ANIMATION.In);
                // The sub list is deactivated at once instead of being animated out, while the
                // side button animates out.
                StSubSlSubList.SetActive(false);
                inout_btn_homeBtn.ChangeInOut(UI_InOut.ANIMATION.In);
                inout_btn_sideBtn.ChangeInOut(UI_InOut.ANIMATION.Out);

                backBtnSprite(false);
                // Sets up the next back press to leave the screen.
                retbtn = State.ReturnMain;
                break;
            case State.ReturnSub:
                retbtn = State.ReturnChrList;
                break;
        }
    }

    private void SetChrBack(int id)
    {
        // The overlay is requested only once; m_load_obj stays true afterwards, so a null result
        // does not trigger a retry.
        if (m_load == null && !m_load_obj)
        {
            m_load_obj = true;
            UIMgr.create2DAsync("Loading_Load02", m_loadlink, this.onCreate2DLoading, this);
        }

        if (m_card_icon == null)
        {
            if (!m_load_card_icon)
            {
                m_load_card_icon = true;
                // The id is captured from the first call. Calls made while the card is still
                // loading neither create a card nor change its image, so calls with 5 and then 7
                // before arrival show card 5.
                UIMgr.create2DAsync("Card/Card60_00",link_chr60,(GameObject obj) =>{

                    if(obj==null)
                    {
                        m_load_card_icon = false;
                        return;
                    }
                    m_card_icon = obj.GetComponent<ui.common.PictImage>();
                    if(m_card_icon!=null)
                    {
                        //カードの画像を読んでいる時に、ロードに切り替わるように
                        m_card_icon.postLoadingDisplayFunc += this.OnLoad;
                        m_card_icon.postLoadCardIconFunc += this.OnLoadEnd;
                        
                        // An id of -1 leaves the new card without an image.
                        if(id != -1)
                        {
                            m_card_icon.setImage(id);
                        }
                    }
                },this);
            }
        }
        else
        {
            m_card_icon.setImage(id);
        }
    }

    protected void onCreate2DLoading(GameObject obj)
    {
        // Applies whatever visibility OnLoad/OnLoadEnd last requested, since either may have run
        // before the overlay existed.
        m_load = obj;
        if (m_load != null)
        {
            m_load.SetActive(m_load_active);
        }
    }
    //ロード画面有効化
    private void OnLoad()
    {
        // The flag is recorded so an overlay created later starts out visible.
        m_load_active = true;
        if (m_load != null)
        {
            m_load.SetActive(true);
        }

    }
    //ロード画面終了
    private void OnLoadEnd()
    {
        // The flag is recorded so an overlay created later starts out hidden.
        m_load_active = false;
        if (m_load != null)
        {
            m_load.SetActive(false);
        }

    }

    /// <summary>
    /// false shows the home sprite (top level), and true shows the back sprite (story level). Both
    /// names must exist in the sprite's atlas.
    /// </summary>
    private void backBtnSprite(bool back)
    {
        if (back == false)
        {
            btn_back.spriteName = "SideBtn_Home_00";
        }
        else
        {
            btn_back.spriteName = "SideBtn_Back_00";
        }
    }
}

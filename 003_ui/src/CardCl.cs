//=============================================================================
/**
 *      [CardCl.cs]
 *      @date      2015/09/25
 *
 *      画面名：カード図鑑
 *
 *      画面構成：
 *      ・SideBtn_Clmn3-3-2.prefab
 *      ・EachBtn01_Clmn3-3-2.prefab
 *      ・CardDetail.prefab
 */
//=============================================================================
using UnityEngine;
using battle;
using System;
using System.Collections.Generic;
using proto;

//=============================================================================
//    クラス
//=============================================================================
/**
 *  @class  CardCl クラス
 */
//=============================================================================
public class CardCl : SceneBaseBehaviour
{
	public struct ListCardInfo
	{
		public int page_card_no; // ページ内でのカードNo(1～12)
		public int card_id; // カードID
        public bool is_new; // 新規登録カードフラグ
	}

    #region メンバ定義
    /// <summary>
    /// Screen states. In load it waits for collection data, in anim_in the panels slide in, show is
    /// the idle state, anim_out slides the panels out, and none does no per-frame work.
    /// </summary>
    private enum UPDATE_TYPE : int
    {
        load,
        anim_in,
        show,
        anim_out,
        none
    }

    /// <summary>
    /// Starts at none so that the first ChangeUpdate(load) in Start counts as a real transition.
    /// </summary>
    private UPDATE_TYPE update_type = UPDATE_TYPE.none;

    /// <summary>
    /// Per-frame handler for each state, filled in Start. none has no entry, so Update does nothing
    /// in that state.
    /// </summary>
    private Dictionary<UPDATE_TYPE, Action> updateFunctions = new Dictionary<UPDATE_TYPE, Action>();

    // UI_InOutのリスト
    private UI_InOut[] inout_list;

    // アニメーションのコールバック用
    private int inout_callback_num;

    // 属性ボタン
    [SerializeField]
    private GameObject attrBtn;

    // sortボタン
    [SerializeField]
    private GameObject sortBtn;

    // 属性ボタンスプライト
    private UISprite m_sprite_attrBtn;

    /// <summary>
    /// Finds the sprite under the attribute button on first use and caches it. It stays null, and
    /// is looked up again on later calls, while attrBtn is unset.
    /// </summary>
    private UISprite sprite_attrBtn
    {
        get
        {
            if (m_sprite_attrBtn == null && attrBtn != null)
            {
                m_sprite_attrBtn = attrBtn.transform.GetComponentInChildren<UISprite>();
            }
            return m_sprite_attrBtn;
        }
    }

    private UISprite m_sprite_sortBtn;

    private UISprite sprite_sortBtn
    {
        get
        {
            if (m_sprite_sortBtn == null && sortBtn != null)
            {
                m_sprite_sortBtn = sortBtn.transform.GetComponentInChildren<UISprite>();
            }
            return m_sprite_sortBtn;
        }
    }

    // カードタイトル
    [SerializeField]
    private GameObject cardTitle;

    // 左側カード発見数
    private UILabel m_label_find_num_L;

    /// <summary>
    /// The find-count labels are looked up by child name under cardTitle and cached. Until
    /// cardTitle is assigned the getter returns null and tries again on each call.
    /// </summary>
    private UILabel label_find_num_L
    {
        get
        {
            if (m_label_find_num_L == null)
            {
                if (cardTitle != null)
                {
                    m_label_find_num_L = cardTitle.transform.FindChild("Label_FindNumL").GetComponent<UILabel>();
                }
            }
            return m_label_find_num_L;
        }
    }

    // 右側カード発見数
    private UILabel m_label_find_num_R;

    private UILabel label_find_num_R
    {
        get
        {
            if (m_label_find_num_R == null)
            {
                if (cardTitle != null)
                {
                    m_label_find_num_R = cardTitle.transform.FindChild("Label_FindNumR").GetComponent<UILabel>();
                }
            }
            return m_label_find_num_R;
        }
    }

    // カードリスト
    [SerializeField]
    private GameObject cardList;

    // インデックス数値左
    private UILabel m_label_page_num_L;

    /// <summary>
    /// The page-number labels are child objects of cardList, found by name the same way and cached
    /// after the first hit.
    /// </summary>
    private UILabel label_page_num_L
    {
        get
        {
            if (m_label_page_num_L == null)
            {
                if (cardList != null)
                {
                    m_label_page_num_L = cardList.transform.FindChild("Label_PageNumL").GetComponent<UILabel>();
                }
            }
            return m_label_page_num_L;
        }
    }

    // インデックス数値右
    private UILabel m_label_page_num_R;

    private UILabel label_page_num_R
    {
        get
        {
            if (m_label_page_num_R == null)
            {
                if (cardList != null)
                {
                    m_label_page_num_R = cardList.transform.FindChild("Label_PageNumR").GetComponent<UILabel>();
                }
            }
            return m_label_page_num_R;
        }
    }

    // カードダイナミックリスト
    private ui.common.DynamicList m_dynamic_list;

    /// <summary>
    /// The paged list that displays m_cardlist. It is looked up anywhere under cardList, so it can
    /// sit deeper than a direct child.
    /// </summary>
    private ui.common.DynamicList dynamic_list
    {
        get
        {
            if (m_dynamic_list == null)
            {
                if (cardList != null)
                {
                    m_dynamic_list = cardList.GetComponentInChildren<ui.common.DynamicList>();
                }
            }
            return m_dynamic_list;
        }
    }

    // ソート属性
    private ATTR m_SortATTR;

    // 左スワイプマーク
    [SerializeField]
    private GameObject leftSwipeMark;

    // 右スワイプマーク
    [SerializeField]
    private GameObject rightSwipeMark;

    /// <summary>
    /// The integer value of m_SortATTR indexes this list in SettingSortAttr, so the order of the
    /// six names added in Awake must match the attribute enum.
    /// </summary>
    private List<string> sort_list = new List<string>();

    /// <summary>
    /// Index 0 is the sort-button sprite for showing every card and index 1 is the sprite for the
    /// owned-cards-only mode.
    /// </summary>
    private List<string> btn01_list = new List<string>();

    // コールバック
    private System.Action m_callback;

    // ソート前カードリスト
    private Dictionary<int, Dictionary<int, CardCollectionCardInfo>> m_cardlist = new Dictionary<int, Dictionary<int, CardCollectionCardInfo>>();

    /// <summary>
    /// Hands out the same dictionary instance, keyed by page and then by slot within the page.
    /// Callers see its contents change whenever SetAttribute rebuilds it.
    /// </summary>
    public Dictionary<int, Dictionary<int, CardCollectionCardInfo>> cardlist
    {
        get
        {
            return m_cardlist;
        }
    }

    // ゲット取得済み
    private bool m_sort_get;
    #endregion メンバ定義

    // Awake
    protected override void Awake()
    {
        base.Awake();
        sort_list.Add("SortBtn01_99");
        sort_list.Add("SortBtn01_01");
        sort_list.Add("SortBtn01_02");
        sort_list.Add("SortBtn01_03");
        sort_list.Add("SortBtn01_04");
        sort_list.Add("SortBtn01_05");
        btn01_list.Add("SideBtn_GetOnly_00");
        btn01_list.Add("SideBtn_GetOnly_01");
        // Collects the UI_InOut panels once, when Awake runs. ChangeInOut later drives only this
        // array and skips any whose GameObject is inactive.
        inout_list = FindObjectsOfType<UI_InOut>();

        // デバッグ
        foreach (UI_InOut n in inout_list)
        {
            Debug.Log(n.gameObject.name);
        }
    }

    protected override void registAddScenes()
    {
        base.registAddScenes();

        // Registers CardInfo as an additional scene for this screen.
        m_addscene_list.Add(new AddScene("CardInfo", true));
    }

    // 初期化
    protected override void Start()
    {
        base.Start();
        // 背景の表示
        TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Cmn01", "Bg_CardCl00/Bg_CardCl00", this);
        // Both transition states and show share UpdateStatus, so the page number and swipe marks
        // keep tracking the list while the panels animate.
        updateFunctions.Add(UPDATE_TYPE.load, UpdateLoad);
        updateFunctions.Add(UPDATE_TYPE.anim_in, UpdateStatus);
        updateFunctions.Add(UPDATE_TYPE.show, UpdateStatus);
        updateFunctions.Add(UPDATE_TYPE.anim_out, UpdateStatus);

        ChangeUpdate(UPDATE_TYPE.load);
    }

    // 更新
    protected override void Update()
    {
        base.Update();
        // The handler is looked up every frame, so a state change made inside a handler takes
        // effect on the next frame.
        if (updateFunctions.ContainsKey(update_type))
        {
            updateFunctions[update_type]();
        }
    }

    public override void notifyBack()
    {
        // Back closes the card detail first when it is open, and only leaves the screen when the
        // detail is hidden.
        if (!TSceneBaseBehaviourSingleton<CardDetail>.Instance.is_hide)
        {
            TSceneBaseBehaviourSingleton<CardDetail>.Instance.notifyBack();
        }
        else
        {
            OnReturnHomeButton();
        }
    }

    // 選択属性に応じたカード一覧の作成
    public int SetAttribute(ATTR attr)
    {
        // Rebuilds m_cardlist from scratch, so stale pages from an earlier filter never remain.
        PanelClear();

        if (ServiceLocator<CardClMgr>.getInstance != null)
        {
            if(ServiceLocator<CardClMgr>.getInstance.card_collection_data != null)
            {
                CardCollectionPageInfo[] pages = ServiceLocator<CardClMgr>.getInstance.card_collection_data.pages;

                // ゲットカードのみの場合
                if(m_sort_get == true)
                {
                    List<CardCollectionCardInfo> listCard = new List<CardCollectionCardInfo>();

                    // リスト登録
                    for (int i = 0; i < pages.Length; i++)
                    {
                        CardCollectionCardInfo[] cards = pages[i].cards;
                        foreach (var n in cards)
                        {
                            // Slots with a card id of zero or less are left out of both modes.
                            if (n.cardid > 0)
                            {
                                switch (attr)
                                {
                                    // 全属性
                                    case ATTR.NULL:
                                        listCard.Add(n);
                                        break;

                                    // 各属性
                                    default:
                                        if(TSingleton<CardDataContainer>.getInstance != null)
                                        {
                                            CardCsvData card_data = TSingleton<CardDataContainer>.getInstance.getCardCsvData(n.cardid);
                                            if(card_data != null)
                                            {
                                                // A card's attribute is the attribute of its normal
                                                // skill, not a field of the card itself.
                                                SkillCsvData skill_data = TSingleton<SkillDataContainer>.getInstance.getSkillCsvData(card_data.skill_id.normal_skillid, false);
                                                if (attr == skill_data.attr)
                                                {
                                                    listCard.Add(n);
                                                }
                                            }
                                        }
                                        break;
                                }
                            }
                        }
                    }

                    // In owned-only mode the filtered cards are packed tightly into new pages.
                    // With a page size of 12 and 25 matching cards, Ceil(25 / 12.0) gives 3 pages,
                    // and page 2 holds only slot 0 (card index 24). With no matches the count is
                    // 0.
                    int list_page_num = (int)UnityEngine.Mathf.Ceil(listCard.Count / (float)Const.CARD_COLLECTION_MAX_PER_PAGE);
                    for (int page = 0; page < list_page_num; page++)
                    {
                        m_cardlist.Add(page, new Dictionary<int, CardCollectionCardInfo>());

                        for (int index = 0; index < Const.CARD_COLLECTION_MAX_PER_PAGE; index++)
                        {
                            // Maps a flat list position to a page and slot: page 1, slot 3 with a
                            // page size of 12 reads listCard[15].
                            int card_index = (Const.CARD_COLLECTION_MAX_PER_PAGE * page) + index;
                            if (listCard.Count > card_index)
                            {
                                m_cardlist[page].Add(index, listCard[card_index]);
                            }
                        }
                    }

                    return list_page_num;
                }

                // 通常
                else
                {
                    for (int i = 0; i < pages.Length; i++)
                    {

                        CardCollectionCardInfo[] cards = pages[i].cards;

                        // Normal mode keeps the server's page layout and slot numbers, so cards
                        // that are filtered out leave gaps in a page instead of shifting later
                        // cards forward.
                        m_cardlist.Add(i, new Dictionary<int, CardCollectionCardInfo>());

                        for (int j = 0; j < cards.Length; j++)
                        {
                            if (cards[j].cardid > 0)
                            {
                                switch (attr)
                                {
                                    // 全属性
                                    case ATTR.NULL:
                                        m_cardlist[i].Add(j, cards[j]);
                                        break;

                                    // 各属性
                                    default:
                                        if (TSingleton<CardDataContainer>.getInstance != null)
                                        {
                                            CardCsvData card_data = TSingleton<CardDataContainer>.getInstance.getCardCsvData(cards[j].cardid);
                                            if (card_data != null)
                                            {
                                                SkillCsvData skill_data = TSingleton<SkillDataContainer>.getInstance.getSkillCsvData(card_data.skill_id.normal_skillid, false);
                                                if (attr == skill_data.attr)
                                                {
                                                    m_cardlist[i].Add(j, cards[j]);
                                                }
                                            }
                                        }
                                        break;
                                }
                            }
                        }
                    }
                    // The page count here is the server page count even when the attribute filter
                    // empties some pages.
                    return pages.Length;
                }
            }
        }
        // With no manager or no collection data, the list stays empty and zero pages are reported.
        return 0;
    }

    // カード発見数コンポーネントの取得
    private void SetFindNum()
    {
        // Quietly does nothing until cardTitle and the collection data both exist. The left label
        // shows cards found and the right label shows the total.
        if (cardTitle == null)
        {
            return;
        }

        if (ServiceLocator<CardClMgr>.getInstance == null
            || ServiceLocator<CardClMgr>.getInstance.card_collection_data == null)
        {
            return;
        }

        if (label_find_num_L != null)
        {
            label_find_num_L.text = ServiceLocator<CardClMgr>.getInstance.card_collection_data.find_card_num.ToString();
        }

        if (label_find_num_R != null)
        {
            label_find_num_R.text = ServiceLocator<CardClMgr>.getInstance.card_collection_data.find_card_max.ToString();
        }
    }

    // ダイナミックリストに反映する
    private void SetPanel(ATTR attr)
    {
        // 反映用データ取得
        int page_num = SetAttribute(attr);

        // ページ数の表示
        if (label_page_num_R != null)
        {
            // The right page label shows the total page count, and UpdatePanelIndex keeps the left
            // label on the current page.
            label_page_num_R.text = page_num.ToString();
        }

        // 発見数の表示
        SetFindNum();

        // ダイナミックリスト表示
        if (dynamic_list != null)
        {
            // The page count is applied to the list before the refresh, so updateItems redraws
            // with the new number of pages.
            dynamic_list.setItemCount(page_num, page_num, false);
            dynamic_list.updateItems(); // アイテムの表示更新
        }
    }

    // PanelCardListの表示クリア
    private void PanelClear()
    {
        m_cardlist.Clear();
    }

    // パネルのアニメーションのセッティング
    private void ChangeInOut(UI_InOut.ANIMATION anim, Action callback)
    {
        // コールバックの記録
        m_callback = callback;

        // UIパネルinoutのアニメーション番号をセット
        inout_callback_num = 0;

        // Inactive panels are skipped and are not counted, since they will never report
        // completion.
        foreach (UI_InOut n in inout_list)
        {
            if (!n.gameObject.activeSelf)
            {
                continue;
            }

            // Only panels that accept the animation are counted, so the stored callback waits for
            // exactly those completions.
            if (n.ChangeInOut(anim, InOutEndCallback))
            {
                inout_callback_num++;
            }
        }
    }

    // アニメーションのコールバック
    private void InOutEndCallback()
    {
        // Each finished panel lowers the counter, and the stored callback runs when it reaches
        // zero. If no panel accepted the animation, nothing calls back and the state stays in
        // anim_in or anim_out.
        inout_callback_num--;

        // 全てのInOutアニメーションが終了していない場合はスルー
        if (inout_callback_num > 0)
            return;

        // コールバックの呼び出し
        if (m_callback != null)
        {
            // The field is cleared before the call so that a callback which starts a new
            // ChangeInOut can store its own callback without it being erased.
            var temp = m_callback;
            m_callback = null;
            temp();
        }
    }

    // ロード
    private void UpdateLoad()
    {
        // Polled every frame in the load state. It returns early until the manager exists, is not
        // busy, has collection data, and the Loader is idle. Only then is the list built and the
        // entry animation started.
        if (ServiceLocator<CardClMgr>.getInstance == null)
        {
            return;
        }

        if(ServiceLocator<CardClMgr>.getInstance.is_busy == true)
        {
            return;
        }

        CardCollectionShowReceiveData data = ServiceLocator<CardClMgr>.getInstance.card_collection_data;
        if (data == null)
        {
            return;
        }

        if (ServiceLocator<Loader>.Instance.isBusy == true)
        {
            return;
        }

        // ソート属性の初期化
        SettingSortAttr();

        // 表示へ
        ChangeUpdate(UPDATE_TYPE.anim_in);
    }

    // スワイプマークの表示
    private void UpdateStatus()
    {
        // Runs every frame in anim_in, show and anim_out.
        UpdatePanelIndex();
        UpdateSwipeMark();
    }


    private void ChangeUpdate(UPDATE_TYPE type)
    {
        // Ignores a request for the current state. Otherwise it runs the exit step of the old
        // state, then the entry step of the new one.
        if (update_type != type)
        {
            // 離脱時処理
            switch (update_type)
            {
                // Leaving anim_out requests next scene (1, 0) from SimpleSceneMgr.
                case UPDATE_TYPE.anim_out:
                    scene.SimpleSceneMgr scene_mgr = TSingleton<scene.SimpleSceneMgr>.Instance;
                    if (scene_mgr != null)
                    {
                        scene_mgr.setNextSceneID(1, 0);
                    }
					break;
            }

            // 状態変更
            update_type = type;

            // 突入時処理
            switch(update_type)
            {
                case UPDATE_TYPE.anim_in:
                    // Entering anim_in starts the entry animations, and show begins only after all
                    // of them report back through AnimInEndCallback.
                    ChangeInOut(UI_InOut.ANIMATION.In, AnimInEndCallback);
                    break;
                case UPDATE_TYPE.anim_out:
                    ChangeInOut(UI_InOut.ANIMATION.Out, ReturnHomeCallBack);
                    break;
            }
        }
    }

    // アニメーションイン終了時コールバック
    private void AnimInEndCallback()
    {
        ChangeUpdate(UPDATE_TYPE.show);
    }

    // 戻るアニメーション終了時コールバック
    private void ReturnHomeCallBack()
    {
        // Switching to none runs the anim_out exit step first, then the next scene (1, 0) is set
        // here as well.
        ChangeUpdate(UPDATE_TYPE.none);
        scene.SimpleSceneMgr scene_mgr = TSingleton<scene.SimpleSceneMgr>.Instance;
        if (scene_mgr != null)
        {
            scene_mgr.setNextSceneID(1, 0);
        }
    }


    // スワイプマークの表示更新
    private void UpdateSwipeMark()
    {
        // 左スワイプマークの表示・非表示
        if (dynamic_list.item_index <= 0)
        {
            // On the first page (item_index 0) there is nothing to the left, so the left mark is
            // hidden.
            leftSwipeMark.SetActive(false);
        }
        else if (!leftSwipeMark.activeSelf && dynamic_list.item_index > 0)         // 非アクティブ状態でリストが移動したら表示開始
        {
            // The left mark is only restarted while it is inactive, so a mark that is already
            // playing is not restarted every frame.
            PlaySwipeAnimation(leftSwipeMark.animation, rightSwipeMark.animation);
        }

        // 右スワイプマークの表示・非表示
        if(dynamic_list.isScrollEnd() == true)
        {
            // At the end of the scroll the right mark is hidden, after any restart the left check
            // may have triggered this frame.
            rightSwipeMark.SetActive(false);
        }
        else if(!rightSwipeMark.activeSelf && dynamic_list.isScrollEnd() == false)
        {
            PlaySwipeAnimation(leftSwipeMark.animation, rightSwipeMark.animation);
        }
    }

    // アニメーションの再生
    private void PlaySwipeAnimation(Animation left_swipe, Animation right_swipe)
    {
        // 右アニメーション再生開始
        right_swipe.Stop();
        // Stop followed by Play restarts each animation from its beginning. Both marks are always
        // restarted together, so they play in step.
        right_swipe.Play();
        right_swipe.gameObject.SetActive(true);

        // 左アニメーション再生開始
        left_swipe.Stop();
        left_swipe.Play();
        left_swipe.gameObject.SetActive(true);

        return;
    }

    // ページ番号の更新
    public void UpdatePanelIndex()
    {
        if (dynamic_list != null)
        {
            // item_index is zero-based, so item_index 2 is shown as page "3".
            int index = dynamic_list.item_index + 1;

            // ページ数の表示
            if (label_page_num_L != null)
            {
                label_page_num_L.text = index.ToString();
            }
        }
    }

    // ソート属性を初期化する
    private void SettingSortAttr()
    {
        // The list is refreshed and moved back to its first page before it is rebuilt, so a filter
        // or sort change always opens on page 1.
        if (dynamic_list != null)
        {
            dynamic_list.updateItems(); // アイテムの表示更新
            dynamic_list.setItemIndex(0); // リスト位置の初期化
        }

        //画像名
        string sprite_name = sort_list[(int)m_SortATTR];


        //カードの表示リスト
        SetPanel(m_SortATTR);

        //画像変更
        if (sprite_attrBtn != null)
        {
            // The getter above has already cached the sprite, so the field can be written to
            // directly.
            m_sprite_attrBtn.spriteName = sprite_name;
        }
    }

    // 属性変更用ボタン
    public void OnFilterChangeButton()
    {
        //押したらセットされたアトリビュートの下に行く
        switch (m_SortATTR)
        {

            // Single attributes cycle NULL, FIRE, ICE, WIND, LIGHT, DARK and then back to NULL,
            // and each press rebuilds the list through SettingSortAttr.
            case ATTR.NULL:
                m_SortATTR = ATTR.FIRE;
                SettingSortAttr();
                return;

            case ATTR.FIRE:
                m_SortATTR = ATTR.ICE;
                SettingSortAttr();
                return;

            case ATTR.ICE:
                m_SortATTR = ATTR.WIND;
                SettingSortAttr();
                return;

            case ATTR.WIND:
                m_SortATTR = ATTR.LIGHT;
                SettingSortAttr();
                return;

            case ATTR.LIGHT:
                m_SortATTR = ATTR.DARK;
                SettingSortAttr();
                return;
            case ATTR.DARK:
                // The button has a sprite for all cards and the five single attributes only.
                m_SortATTR = ATTR.NULL;
                SettingSortAttr();
                return;
            // Two-attribute values step through the pairs in order, and LIGHT_DARK returns to
            // NULL.
            case ATTR.FIRE_ICE:
                m_SortATTR = ATTR.FIRE_WIND;
                SettingSortAttr();
                return;
            case ATTR.FIRE_WIND:
                m_SortATTR = ATTR.FIRE_LIGHT;
                SettingSortAttr();
                return;
            case ATTR.FIRE_LIGHT:
                m_SortATTR = ATTR.FIRE_DARK;
                SettingSortAttr();
                return;
            case ATTR.FIRE_DARK:
                m_SortATTR = ATTR.ICE_WIND;
                SettingSortAttr();
                return;
            case ATTR.ICE_WIND:
                m_SortATTR = ATTR.ICE_LIGHT;
                SettingSortAttr();
                return;
            case ATTR.ICE_LIGHT:
                m_SortATTR = ATTR.ICE_DARK;
                SettingSortAttr();
                return;
            case ATTR.ICE_DARK:
                m_SortATTR = ATTR.WIND_LIGHT;
                SettingSortAttr();
                return;
            case ATTR.WIND_LIGHT:
                m_SortATTR = ATTR.WIND_DARK;
                SettingSortAttr();
                return;
            case ATTR.WIND_DARK:
                m_SortATTR = ATTR.LIGHT_DARK;
                SettingSortAttr();
                return;
            case ATTR.LIGHT_DARK:
                m_SortATTR = ATTR.NULL;
                SettingSortAttr();
                return;
            // Any value not listed above resets the filter to all cards.
            default:
                m_SortATTR = ATTR.NULL;
                SettingSortAttr();
                return;

        }
    }

    // ソート変更用ボタン
    public void OnSortChangeButton()
    {
        // ゲット切り替え

        string sprite_name = null;

        // Each press switches between all cards and owned cards only, and shows the matching
        // sprite from btn01_list.
        if (m_sort_get == false)
        {
            sprite_name = btn01_list[1];
            m_sort_get = true;
        }
        else
        {
            sprite_name = btn01_list[0];
            m_sort_get = false;
        }

        if (sprite_sortBtn != null)
        {
            m_sprite_sortBtn.spriteName = sprite_name;
        }

        // Rebuilds the list in the new mode with the current attribute and goes back to page 1.
        SettingSortAttr();
    }

    // カードホームに戻るボタン
    public void OnReturnHomeButton()
    {
        // Starts the exit animation, and the scene change is requested once all panels have
        // finished.
        ChangeUpdate(UPDATE_TYPE.anim_out);
    }
}

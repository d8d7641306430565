/*
 * Runs a scene where the player picks one of the class types ("arthur") and one of its decks,
 * either to edit it or to choose the deck to sortie with. Start readies the battle plugin and runs
 * PretreatScene, which builds the unlock table, hooks static list-item callbacks and loads the
 * last selection from CardMgr; an Open call made before that finishes is stored and replayed.
 * While open, Update polls the two scrolling lists every frame and turns index changes into
 * ChangeArthur and ChangeDeckIndex calls, which keep the selected class, selected deck, last list
 * positions and active-deck flags in step. All deck data is read through GetDeckInfoProxy, and
 * Close and OnDestroy write the selection back to GameMgr and CardMgr.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CSharpExtension;

public class DeckSl : TSceneBaseBehaviourSingleton<DeckSl>
{
    public enum OpenType
    {
        /// <summary>
        /// カードデッキの編集用
        /// </summary>
        DeckEdit,
        /// <summary>
        /// 出撃カードデッキの選択用
        /// </summary>
        DeckSelect,
    }

    /// <summary>
    /// Veto hooks run before a user swipe is accepted: a subscriber returning false makes Update
    /// scroll the list back. With several subscribers, a C# delegate call yields only the last
    /// one's result.
    /// </summary>
    public event Func<bool> OnPrevChangeArthurFunc;
    public event Func<bool> OnPrevChangeDeckIndexFunc;
    /// <summary>
    /// Raised by OnSetRentalDeck with the newly flagged deck first and the previously rented deck,
    /// or null, second.
    /// </summary>
    public event Action<proto.DeckInfo, proto.DeckInfo> OnChangeRentalDeckFunc;
    /// <summary>
    /// Source of every deck read through GetDeckInfoProxy; nothing can be read while it has no
    /// subscriber, and Open subscribes GetDeckInfo only in DeckSelect mode.
    /// </summary>
    public event Func<ARTHUR_TYPE, int, proto.DeckInfo> OnGetDeckInfoFunc;

    private enum SWIPE
    {
        LeftAnim = 0,
        LightAnim,
    }

    #region External Objects
    [SerializeField]
    private Animation deckStatusAnimation;
    [SerializeField]
    private Animation deckCardsAnimation;
    [SerializeField]
    private Animation arthurListSwipeAnimation;
    [SerializeField]
    private Animation deckListSwipeAnimation;
    [SerializeField]
    private ui.common.DynamicList arthurList;
    [SerializeField]
    private ui.common.PageMark arthurListPageMark;
    [SerializeField]
    private GameObject arthurListPageMarkObject;
    [SerializeField]
    private ui.common.DeckList deckList;
    [SerializeField]
    private ui.common.PageMark deckListPageMark;
    [SerializeField]
    private GameObject arthurLeftSwipeObject;
    [SerializeField]
    private GameObject arthurRightSwipeObject;
    [SerializeField]
    private GameObject deckLeftSwipeObject;
    [SerializeField]
    private GameObject deckRightSwipeObject;
    [SerializeField]
    private DeckSlArthurLimitIcon arthurLimitIcon;
    [SerializeField]
    private DeckSlModelChangeBtn modelChangeBtn;
    [SerializeField]
    private DeckSlMenuUI deckSlMenuUI = new DeckSlMenuUI();
    #endregion

    #region Public Members
    public DeckSlBackBtn back_btn;
    public DeckSlOkBtn ok_btn;
    #endregion Public Members

    #region Properties
    public ARTHUR_TYPE selectedArthurType
    {
        get { return selectedArthurType_; }
        private set { selectedArthurType_ = value; }
    }
    public JOB_TYPE selectedJobType
    {
        get { return selectedJobType_; }
        private set { selectedJobType_ = value; }
    }
    public int selectedDeckIndex { get; private set; }
    public bool isOpen { get; private set; }
    #endregion Properties

    #region Members
    private OpenType openType;
    /// <summary>
    /// Class table built in PretreatScene; its order is the arthur list's order, so an arthur list
    /// index indexes this array directly.
    /// </summary>
    private CSharpExtension.Tuple<ARTHUR_TYPE, bool>[] isOpenArthurs;
    private menu.Menu mainMenu;
    private bool isInitialize = false;
    /// <summary>
    /// Set when Open arrives before PretreatScene has finished, so PretreatScene can replay that
    /// Open.
    /// </summary>
    private bool isOpenRequest = false;
    /// <summary>
    /// True only when Start created the battle plugin, so OnDestroy releases only an instance this
    /// scene made.
    /// </summary>
    private bool isBattlepluginInit = false;
    /// <summary>
    /// Last list positions Update has accepted; they are compared with the lists' live indices each
    /// frame, and ChangeArthur and ChangeDeckIndex update them when they move a list themselves so
    /// that move is not taken as a swipe.
    /// </summary>
    private int lastArthurIndex = 0;
    private int lastDeckIndex = 0;
    /// <summary>
    /// Deck index last chosen per class, indexed by type minus 1; entries stay 0 for types never
    /// visited.
    /// </summary>
    private int[] arthurSelectedDeckIndex = new int[Const.ARTHUR_TYPE_MAX];
    private ARTHUR_TYPE selectedArthurType_;
    private JOB_TYPE selectedJobType_;
    #endregion Members

    protected override void registAddScenes()
    {
        base.registAddScenes();
        m_addscene_list.Add(new AddScene("CardInfo", true));
    }

    protected override void Start()
    {
        base.Start();

        // The plugin is started in team battle mode only when no instance exists yet, and
        // ownership is recorded.
        if (TSingleton<battle.BattlePluginMgr>.getInstance == null)
        {
            TSingleton<battle.BattlePluginMgr>.Instance.initialize(BATTLE5_MODE.TEAMBATTLE);
            isBattlepluginInit = true;
        }
        StartCoroutine("PretreatScene");
    }

    /// <summary>
    /// Runs once from Start; Open requests that arrive while it waits on the sound coroutine are
    /// deferred until the selection below is loaded.
    /// </summary>
    IEnumerator PretreatScene()
    {
        var card_mgr = ServiceLocator<CardMgr>.Instance;
        var user_info = TSingleton<GameMgr>.getInstance.user_info;

        CSharpExtension.Tuple<FEATURE_TYPE, ARTHUR_TYPE>[] feature_arthurs = new CSharpExtension.Tuple<FEATURE_TYPE, ARTHUR_TYPE>[]
        {
            new CSharpExtension.Tuple<FEATURE_TYPE, ARTHUR_TYPE>( FEATURE_TYPE.ARTHUR_MERCENARY, ARTHUR_TYPE.MERCENARY ),
            new CSharpExtension.Tuple<FEATURE_TYPE, ARTHUR_TYPE>( FEATURE_TYPE.ARTHUR_MILLIONAIRE, ARTHUR_TYPE.MILLIONAIRE ),
            new CSharpExtension.Tuple<FEATURE_TYPE, ARTHUR_TYPE>( FEATURE_TYPE.ARTHUR_THIEF, ARTHUR_TYPE.THIEF ),
            new CSharpExtension.Tuple<FEATURE_TYPE, ARTHUR_TYPE>( FEATURE_TYPE.ARTHUR_SINGER, ARTHUR_TYPE.SINGER ),
        };
        // Every class in table order (the list's index is the type minus 1), flagged open when its
        // feature is unlocked.
        isOpenArthurs = feature_arthurs
            .Select((pair) => new CSharpExtension.Tuple<ARTHUR_TYPE, bool>(pair.second, user_info.checkFeatureUnlock(pair.first)))
            .ToArray();
     
        {
            // List items read these statics, so they are set before any list refresh; OnDestroy
            // clears them and removes the rental handler.
            ui.deck.DeckArthurListItem.isOpenArthurs = isOpenArthurs;
            DeckListItem.isChangeRentalLock = false;
            DeckListItem.OnChangeRentalFunc += OnSetRentalDeck;
            deckSlMenuUI.viewChangeButton.OnChangeImageFunc += OnChangeViewMode;
        }

        // 警告ダイアログを消す
        yield return StartCoroutine(ServiceLocator<SoundMgr>.Instance.clearDialogueWarningAsync());

        // The first open starts from the deck CardMgr holds.
        selectedArthurType = (ARTHUR_TYPE)card_mgr.select_deck_arthur_type;
        selectedDeckIndex = card_mgr.select_deck_arthur_type_idx;

        // isInitialize is set only after the selection is loaded, so a replayed Open starts from
        // CardMgr's deck; Open then sets the rental lock again for its mode.
        isInitialize = true;
        if (isOpenRequest)
        {
            DeckListItem.isChangeRentalLock = true;
            Open(openType);
        }
    }

    protected override void Update()
    {
        bool is_updated = false;
        // Both checks always run because |= evaluates its right side; the deck check goes first,
        // and one UpdateDisplay covers either change.
        is_updated = CheckDeckIndexChange();
        is_updated |= CheckArthurIndexChange();

        if (is_updated)
        {
            UpdateDisplay();
        }

        // Swipeポップ制御
        if (arthurList.item_index <= 0)
        {
            arthurLeftSwipeObject.SetActive(false);
        }
        else if (!arthurLeftSwipeObject.activeSelf && arthurList.item_index > 0)
        {
            PlaySwipeAnimation(arthurLeftSwipeObject.animation, arthurRightSwipeObject.animation);
        }
        if (arthurList.isScrollEnd())
        {
            arthurRightSwipeObject.SetActive(false);
        }
        else if (!arthurRightSwipeObject.activeSelf && !arthurList.isScrollEnd())
        {
            PlaySwipeAnimation(arthurLeftSwipeObject.animation, arthurRightSwipeObject.animation);
        }
        if (deckList.item_index <= 0)
        {
            deckLeftSwipeObject.SetActive(false);
        }
        else if (!deckLeftSwipeObject.activeSelf && deckList.item_index > 0)
        {
            PlaySwipeAnimation(deckLeftSwipeObject.animation, deckRightSwipeObject.animation);
        }
        if (deckList.isScrollEnd())
        {
            deckRightSwipeObject.SetActive(false);
        }
        else if (!deckRightSwipeObject.activeSelf && !deckList.isScrollEnd())
        {
            PlaySwipeAnimation(deckLeftSwipeObject.animation, deckRightSwipeObject.animation);
        }
    }

    /// <summary>
    /// Stops and replays both hint animations from the start and shows both objects. Update calls
    /// it whenever a hidden hint should reappear, and a later check in the same Update may hide the
    /// one that does not apply, for example the right hint at the scroll end.
    /// </summary>
    void PlaySwipeAnimation(Animation left_swipe, Animation right_swipe)
    {
        right_swipe.Stop();
        right_swipe.Play();
        right_swipe.gameObject.SetActive(true);
        left_swipe.Stop();
        left_swipe.Play();
        left_swipe.gameObject.SetActive(true);
    }

    /// <summary>
    /// 選択アルザスの変更チェック
    /// </summary>
    private bool CheckArthurIndexChange()
    {
        // Any difference from lastArthurIndex counts as a user swipe.
        if (lastArthurIndex == arthurList.item_index)
        {
            return false;
        }

        // 変更前のチェック処理
        if (OnPrevChangeArthurFunc != null && !OnPrevChangeArthurFunc())
        {
            // 変更失敗させてListを元に戻す
            arthurList.setItemIndex((int)isOpenArthurs[lastArthurIndex].first - 1, false);
            // lastArthurIndex keeps the old position, and the list was just sent to the old
            // entry's type minus 1, which is that type's position in the list.
            return false;
        }

        // 表示中のarthurを更新
        lastArthurIndex = arthurList.item_index;
        // is_list_move is false because the list already sits at the new position; ChangeArthur
        // may still move the deck list to that class's active deck.
        ChangeArthur(isOpenArthurs[lastArthurIndex].first, false);
        return true;
    }

    /// <summary>
    /// 選択Listの変更チェック
    /// </summary>
    private bool CheckDeckIndexChange()
    {
        if (lastDeckIndex == deckList.item_index)
        {
            return false;
        }

        // 変更前のチェック処理
        if (OnPrevChangeDeckIndexFunc != null && !OnPrevChangeDeckIndexFunc())
        {
            // 変更失敗させてListを元に戻す
            deckList.setItemIndex(lastDeckIndex, false);
            return false;
        }

        // 表示中のdeckを更新
        ChangeDeckIndex(deckList.item_index, false);
        // selectedDeckIndex was just updated by ChangeDeckIndex, so the job type comes from the
        // newly selected deck; it stays unchanged when the proxy returns null.
        var deck = GetDeckInfoProxy(selectedArthurType, selectedDeckIndex);
        if (deck != null)
        {
            selectedJobType = (JOB_TYPE)deck.job_type;
        }
        return true;
    }

    public void UpdateDisplay()
    {
        var user_info = TSingleton<GameMgr>.getInstance.user_info;
        List<proto.DeckInfo> deckInfos = new List<proto.DeckInfo>();
        // Collects one entry per deck slot of the selected class into the static array the deck
        // list items read; slots the proxy has no deck for stay null. Both lists are refreshed
        // afterward so they redraw from this data.
        for (int i = 0, imax = user_info.deck_max_per_arthur; i < imax; i++)
        {
            deckInfos.Add(GetDeckInfoProxy(selectedArthurType, i));
        }
        DeckListItem.nowDeckInfos = deckInfos.ToArray();

        arthurList.updateItems();
        deckList.updateItems();
    }

    /// <summary>
    /// 所持しているアルザス毎に初期化する（アルザスの選択変更）
    /// </summary>
    private void ChangeArthur(ARTHUR_TYPE arthur_type, bool is_list_move)
    {
        // The job type is taken from the new class's deck at the current deck index, before the
        // active-deck scan below may change that index.
        var deck = GetDeckInfoProxy(arthur_type, selectedDeckIndex);
        if (deck != null)
        {
            selectedJobType = (JOB_TYPE)deck.job_type;
        }

        int new_arthur_index = Array.FindIndex(isOpenArthurs, pair => pair.first == arthur_type);
        // A type missing from isOpenArthurs leaves the selection as it was, apart from the job
        // type already set above.
        if (new_arthur_index == -1)
        {
            return;
        }

        // When this call moves the list itself, lastArthurIndex is synced so Update does not see
        // the move as a swipe.
        if (is_list_move)
        {
            arthurList.setItemIndex(new_arthur_index, false);
            lastArthurIndex = new_arthur_index;
        }
        arthurListPageMark.SetSelectIndex(new_arthur_index);
        // The class must be set before the loop, because ChangeDeckIndex and SetActiveDeck read
        // decks of the selected class. The first deck flagged active becomes selected; if none is,
        // selectedDeckIndex keeps its previous value.
        selectedArthurType = arthur_type;
        // アクティブDeckに更新する
        for (int i = 0, imax = TSingleton<GameMgr>.getInstance.user_info.deck_max_per_arthur; i < imax; i++)
        {
            var deck_info = GetDeckInfoProxy(arthur_type, i);
            if (deck_info == null)
            {
                continue;
            }
            if (deck_info.is_active != 0)
            {
                ChangeDeckIndex(i, true);
                break;
            }
        }
    }

    private void ChangeDeckIndex(int deck_index, bool is_list_move)
    {
        // Marking the deck active runs first and uses selectedArthurType, so callers set the class
        // beforehand. lastDeckIndex is synced for the same reason as lastArthurIndex in
        // ChangeArthur.
        SetActiveDeck(GetDeckInfoProxy(selectedArthurType, deck_index));
        selectedDeckIndex = lastDeckIndex = deck_index;
        // Remembered per class at type minus 1, read back by GetArthurSelectedDeckIndex.
        arthurSelectedDeckIndex[(int)selectedArthurType - 1] = deck_index;
        deckListPageMark.SetSelectIndex(selectedDeckIndex);
        if (is_list_move)
        {
            deckList.setItemIndex(selectedDeckIndex, false);
        }
    }

    public void OnCardSlotClick(int index)
    {
        // 編集表示モード
        if (openType == OpenType.DeckEdit)
        {
            // デッキ変更ウィンドウを開く
            Deck deck = FindObjectOfType<Deck>();
            deck.OnOneEdit(index);
        }
    }

    public void SetArthurLimit(ARTHUR_TYPE arthur_type)
    {
        // Without a BoxCollider on the arthur list nothing changes. Otherwise touch input and the
        // page mark are restored first; a real type then forces that selection and locks the list
        // by disabling the collider and hiding the page mark, while ARTHUR_TYPE.NULL leaves the
        // list free and closes the limit icon.
        var collider = arthurList.GetComponent<BoxCollider>();
        if (collider == null)
        {
            return;
        }
        collider.enabled = true;
        arthurListPageMarkObject.gameObject.SetActive(true);
        arthurLimitIcon.SetArthur(arthur_type);
        if (arthur_type != ARTHUR_TYPE.NULL)
        {
            selectedArthurType = arthur_type;
            ChangeArthur(selectedArthurType, true);
            ChangeDeckIndex(selectedDeckIndex, true);
            collider.enabled = false;
            arthurListPageMarkObject.gameObject.SetActive(false);
            if (!arthurLimitIcon.is_open)
            {
                arthurLimitIcon.Open();
            }
        }
        else
        {
            if (arthurLimitIcon.is_open)
            {
                arthurLimitIcon.Close();
            }
        }
    }

    public void Open(OpenType open_type)
    {
        isOpen = true;
        openType = open_type;
        // Before initialization only the request is stored; PretreatScene calls Open again with
        // the saved openType.
        if (!isInitialize)
        {
            isOpenRequest = true;
            return;
        }
        deckStatusAnimation.Play("Cmn_Std_In01_00");
        deckCardsAnimation.Play("Cmn_Std_In02_00");
        arthurListSwipeAnimation.Play("Cmn_Std_In01_00");
        deckListSwipeAnimation.Play("Cmn_Std_In02_00");
        deckSlMenuUI.OpenMenuUI();
        // Sortie selection covers the screen with a wall until OK is pressed, locks rental
        // changes, reads decks from CardMgr through GetDeckInfo, and links the main menu so
        // opening it hides this screen's menu UI, closing it shows it again, and a scene change
        // unhooks all three callbacks.
        if (openType == OpenType.DeckSelect)
        {
            TSingleton<ScreenEffectMgr>.getInstance.wall();
            ok_btn.Open(() =>
            {
                TSingleton<ScreenEffectMgr>.getInstance.clearWall();
            });
            DeckListItem.isChangeRentalLock = true;
            back_btn.Open();
            OnGetDeckInfoFunc += GetDeckInfo;
            mainMenu = menu.Menu.Instance;
            mainMenu.menu_open_callback = deckSlMenuUI.CloseMenuUI;
            mainMenu.menu_close_callback = deckSlMenuUI.OpenMenuUI;
            mainMenu.menu_scene_change_callback = ResetMainMenuEvents;
            arthurLimitIcon.Open();
        }
        else
        {
            DeckListItem.isChangeRentalLock = false;
        }

        modelChangeBtn.Open();
        // Re-applies the stored selection with list moves so both lists and page marks start at
        // it, then fills the lists.
        ChangeArthur(selectedArthurType, true);
        ChangeDeckIndex(selectedDeckIndex, true);
        UpdateDisplay();
    }

    public void Close()
    {
        isOpen = false;
        deckStatusAnimation.Play("Cmn_Std_Out01_00");
        deckCardsAnimation.Play("Cmn_Std_Out02_00");
        arthurListSwipeAnimation.Play("Cmn_Std_Out01_00");
        deckListSwipeAnimation.Play("Cmn_Std_Out02_00");
        deckSlMenuUI.CloseMenuUI();
        if (openType == OpenType.DeckSelect)
        {
            ok_btn.Close();
            back_btn.Close();
            if (arthurLimitIcon.is_open)
            {
                arthurLimitIcon.Close();
            }
        }

        if (modelChangeBtn.is_open)
        {
            modelChangeBtn.Close();
        }
        // The selection is written back before the main menu is unhooked; in DeckEdit mode the ok
        // and back buttons and the limit icon are not touched.
        ApplySelectData();
        ResetMainMenuEvents();
    }

    public void ApplySelectData()
    {
        // Both values are narrowed to sbyte for CardMgr, which PretreatScene reads back on the
        // next load; the lists are also set to the selection's positions.
        TSingleton<GameMgr>.getInstance.setArthurType(selectedArthurType);
        ServiceLocator<CardMgr>.Instance.select_deck_arthur_type = (sbyte)selectedArthurType;
        ServiceLocator<CardMgr>.Instance.select_deck_arthur_type_idx = (sbyte)selectedDeckIndex;
        arthurList.setItemIndex((int)selectedArthurType - 1, false);
        deckList.setItemIndex(selectedDeckIndex, false);
    }

    public void OnSetRentalDeck(int deck_index)
    {
        // Clears rental flags in place on the proxy's decks. The inner break stops at the first
        // flagged deck of a class, but the outer loop continues through every class from MERCENARY
        // while the type is below 5, so old_rental_info ends as the last flagged deck found.
        proto.DeckInfo old_rental_info = null;
        int deck_max_per_arthur = TSingleton<GameMgr>.getInstance.user_info.deck_max_per_arthur;
        for (var arthur_type = ARTHUR_TYPE.MERCENARY; (int)arthur_type < 5; arthur_type++)
        {
            for (int i = 0; i < deck_max_per_arthur; i++)
            {
                proto.DeckInfo deck_info = GetDeckInfoProxy(arthur_type, i);
                if (deck_info == null)
                {
                    continue;
                }
                if (deck_info.is_rental == 0)
                {
                    continue;
                }
                old_rental_info = deck_info;
                old_rental_info.is_rental = 0;
                break;
            }
        }
        proto.DeckInfo new_rental_info = GetDeckInfoProxy(selectedArthurType, selectedDeckIndex);
        if (new_rental_info == null) { return; }
        // The rental flag is set on the object CloneDeckInfo returns, and that object goes to the
        // handler; nothing is raised when the selected deck is null.
        proto.DeckInfo info = DeckUtility.CloneDeckInfo(new_rental_info);
        info.is_rental = 1;
        if (OnChangeRentalDeckFunc != null)
        {
            OnChangeRentalDeckFunc(info, old_rental_info);
        }
    }

    public void OnOpenSkillList( GameObject button )
    {
        // Does nothing for a locked class, a missing deck or an empty deck.
        if (!IsUnlockArthur(selectedArthurType))
        {
            return;
        }
        proto.DeckInfo deck = GetDeckInfoProxy(selectedArthurType, selectedDeckIndex);
        if (deck == null) return;
        if (DeckUtility.IsEmptyDeck(deck)) return;

        proto.CardInfo[] card_infos = DeckUtility.GetDeckCardInfoArray(deck);

        // card_infos is captured now, but the lambda reads selectedArthurType and
        // selectedDeckIndex when the async callback runs; the window destroys its object after its
        // close animation ends.
        UIMgr.create2DAsync("Deck_WindowSkill", Global.ANCHOR.C, Global.LAYER.N, (obj) =>
        {
            ui.deck.SkillListWindow window = obj.GetComponentInChildren<ui.deck.SkillListWindow>();
            window.SetDeckCards( card_infos, selectedArthurType, selectedDeckIndex );

            window.endedCloseAnimationFunc += () =>
            {
                Destroy(window.gameObject);
            };
            window.Open();
        }, this);

    }

    #region ListItem Action
    private void OnChangeViewMode(int selected_index)
    {
        // The selected image index is cast straight to CardIcon20_00.ViewMode, so the button's
        // image order must match that enum.
        DeckListItem.viewMode = (ui.common.CardIcon20_00.ViewMode)selected_index;
        deckList.updateItems();
    }
    #endregion ListItem Action

    #region DeckCard
    /// <summary>
    /// サーバーの現在仮デッキを提供
    /// </summary>
    public proto.DeckInfo GetDeckInfoProxy(ARTHUR_TYPE arthur_type, int deck_idx)
    {
        // Every deck read goes through here; with no subscriber it returns null, which callers
        // skip or treat as no deck.
        if (OnGetDeckInfoFunc == null)
            return null;
        return OnGetDeckInfoFunc(arthur_type, deck_idx);
    }
    /// <summary>
    /// サーバーの現在仮デッキを提供
    /// </summary>
    private proto.DeckInfo GetDeckInfo(ARTHUR_TYPE arthur_type, int deck_idx)
    {
        // Both values are narrowed to sbyte for CardMgr.
        return ServiceLocator<CardMgr>.Instance.GetDeckInfo((sbyte)arthur_type, (sbyte)deck_idx);
    }

    public DeckSlMenuUI GetDeckSlMenuUI()
    {
        return deckSlMenuUI;
    }

    /// <summary>
    /// 最後に選択されていたデッキインデックスを取り出す
    /// </summary>
    public int GetArthurSelectedDeckIndex(ARTHUR_TYPE arthur_type)
    {
        // Same type-minus-1 indexing as ChangeDeckIndex; a type below 1 would fall outside the
        // array.
        return arthurSelectedDeckIndex[(int)arthur_type - 1];
    }

    /// <summary>
    /// アクティブデッキの設定を行う
    /// </summary>
    public void SetActiveDeck(proto.DeckInfo active_deck_info)
    {
        // Does nothing for null or an already active deck. Otherwise the first active deck of the
        // selected class is cleared and the given one flagged, both in place on the objects the
        // proxy returns.
        if (active_deck_info == null)
        {
            return;
        }
        if (active_deck_info.is_active != 0)
        {
            return;
        }
        proto.DeckInfo old_active_deck = null;
        for (int i = 0, imax = TSingleton<GameMgr>.getInstance.user_info.deck_max_per_arthur; i < imax; i++)
        {
            proto.DeckInfo deck_info = GetDeckInfoProxy(selectedArthurType, i);
            if (deck_info != null && deck_info.is_active != 0)
            {
                // 0になるので戻す
                old_active_deck = deck_info;
                break;
            }
        }
        if (old_active_deck != null)
        {
            old_active_deck.is_active = 0;
        }
        active_deck_info.is_active = 1;
    }
    #endregion DeckCard

    /// <summary>
    /// 開放状態のアルザスを取得
    /// </summary>
    public bool IsUnlockArthur(ARTHUR_TYPE arthur_type)
    {
        // False before PretreatScene has built the table and for types not in it.
        if (isOpenArthurs == null) 
        {
            return false;
        }
        var target_pair = isOpenArthurs.FirstOrDefault((pair) => pair.first == arthur_type);
        if (target_pair == null)
        {
            return false;
        }
        return target_pair.second;
    }

    public void OnCostumeSet()
    {
        arthurList.updateItems();
    }

    protected override void OnDestroy()
    {
        // Clears the static list-item state and handler so items hold nothing from this scene,
        // then saves the selection as ApplySelectData does, without moving the lists.
        ui.deck.DeckArthurListItem.isOpenArthurs = null;
        DeckListItem.nowDeckInfos = null;
        DeckListItem.OnChangeRentalFunc -= OnSetRentalDeck;
        if (TSingleton<GameMgr>.getInstance != null)
        {
            TSingleton<GameMgr>.getInstance.setArthurType(selectedArthurType);
        }
        ServiceLocator<CardMgr>.Instance.select_deck_arthur_type = (sbyte)selectedArthurType;
        ServiceLocator<CardMgr>.Instance.select_deck_arthur_type_idx = (sbyte)selectedDeckIndex;
        ResetMainMenuEvents();
        // The plugin is released only when Start created it, and the flag is cleared afterward.
        if (isBattlepluginInit)
        {
            if (TSingleton<battle.BattlePluginMgr>.getInstance != null)
            {
                TSingleton<battle.BattlePluginMgr>.getInstance.release();
            }
            isBattlepluginInit = false;
        }
        base.OnDestroy();
    }

    private void ResetMainMenuEvents()
    {
        // mainMenu is only set by Open in DeckSelect mode, so in edit mode this returns at once.
        if (mainMenu == null)
        {
            return;
        }
        mainMenu.menu_open_callback = null;
        mainMenu.menu_close_callback = null;
        mainMenu.menu_scene_change_callback = null;
    }
}

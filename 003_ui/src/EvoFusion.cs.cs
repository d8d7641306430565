/*
 * Runs the evolution-fusion screen: it loads card data, lets the player choose a base card and one
 * card per material slot through a shared card inventory, and then walks a chain of confirmation
 * windows before sending the fusion. The current selections live in the CardFusionDataPool
 * service, which Update, the inventory callbacks and the confirmation steps all read and write.
 * Awake sends card and collection requests and creates two windows asynchronously. PretreatScene
 * waits for those requests before it wires the menu, inventory and detail callbacks and opens the
 * UI. The main menu's open and close callbacks are switched between the fusion UI and the
 * inventory as the inventory opens and closes. On destroy, the pool and inventory settings are
 * deleted unless the next scene is one of the two fusion scenes.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using proto;
using ui.common;
using ui.card;
using ui.cmn;
using tutorial;
using scene;
using fusion;

/// <summary>
/// 進化合成画面全体のスクリプト
/// </summary>
public class EvoFusion : FusionSceneBase
{
    /// <summary> ベースとして選択できるのは1枚だけ </summary>
    const int BaseSelectableNum = 1;

    /// <summary> ホーム画面のシーンID </summary>
    const int HomeSceneId = 1;
    /// <summary> 合成画面のシーンID </summary>
    const int CardFusionSceneId = 16;
    /// <summary> 進化合成画面のシーンID </summary>
    const int EvoSceneId = 17;

    /// <summary>
    /// 進化合成画面UIクラスのインスタンス
    /// </summary>
    [SerializeField] private EvoFusionUI fusionUI = new EvoFusionUI();
    /// <summary>
    /// 進化先のカードリストへの参照
    /// </summary>
    [SerializeField] private DynamicPicker evoList;
    /// <summary>
    /// 進化先のカードリストで上にスワイプできることを伝える画像への参照
    /// </summary>
    [SerializeField] private GameObject evoListUpSwipeObject;
    /// <summary>
    /// 進化先のカードリストで下にスワイプできることを伝える画像への参照
    /// </summary>
    [SerializeField] private GameObject evoListDownSwipeObject;
    #region インベントリ系
    /// <summary>
    /// Not serialized: PretreatScene finds it by type and assigns it, so it stays null until that
    /// coroutine has passed its loading waits.
    /// </summary>
    private CardInventory cardInventory;
    #endregion
    /// <summary>
    /// メインメニューの参照
    /// </summary>
    private menu.Menu mainMenu;
    /// <summary>
    /// デッキ内のカード消費確認ウィンドウへの参照
    /// </summary>
    private DeckCardUseCheckWindow deckUseCheckWindow;
    /// <summary>
    /// 注意喚起ウィンドウへの参照
    /// </summary>
    private CmnWindow03 cautionWindow;
    /// <summary>
    /// 合成時の警告リスト
    /// </summary>
    private List<WarningType> warningList;
    /// <summary>
    /// 前回選択したインデックス
    /// </summary>
    private int lastEvoIndex;

    // ========== チュートリアル関連 ==========
    private Scriptor evoFusionScriptor;

    /// <summary>
    /// Starts the tutorial script, builds the two dialog windows asynchronously and sends the card
    /// and collection requests whose is_busy flags PretreatScene polls.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // チュートリアル
        evoFusionScriptor = TSingleton<tutorial.TutorialMgr>.Instance.runScript(TutorialKind.EvoFusion);
        // A null result means no evo-fusion tutorial script is running; RestartScript makes the
        // same null check.
        if(evoFusionScriptor!=null)
        {
            // A "ScriptPause" signal pauses the script. RestartScript resumes it when the
            // inventory opens and when the screen is destroyed.
            evoFusionScriptor.AddSignalFunc("ScriptPause", new ScriptorBase.SignalFunc((ScriptorBase s) =>
            {
                // 合成画面メニューにポーズをかける
                s.pause(true);
            }));
        }

        // 注意喚起イベントボックスを生成する
        UIMgr.create2DAsync("Cmn_Window03", Global.ANCHOR.C, Global.LAYER.N, (GameObject obj) =>
        {
            // Creation is asynchronous, so if it fails, cautionWindow stays null.
            if (obj == null)
            {
                return;
            }
            this.cautionWindow = obj.GetComponent<CmnWindow03>();
            // The window is kept hidden until OpenCautionWindow fills it in and opens it.
            obj.SetActive(false);
        }, this);

        // デッキ内のカード使用中確認ウインドウを生成する
        UIMgr.create2DAsync("CardInve_DeckCheck", Global.ANCHOR.C, Global.LAYER.N, (GameObject obj) =>
        {
            if (obj == null)
            {
                return;
            }
            // This one window is used both for the deck-use warning and for the god-evolution
            // confirmation, each time with a different set of handlers.
            this.deckUseCheckWindow = obj.GetComponent<DeckCardUseCheckWindow>();
            obj.SetActive(false);
        }, this);

        // PretreatScene waits until neither of these managers reports is_busy before it reads card
        // or collection data.
        ServiceLocator<CardMgr>.Instance.CardShowSend();
        ServiceLocator<CardClMgr>.Instance.CardCollectionShowSend();
    }

    protected override void registAddScenes()
    {
        base.registAddScenes();
        // Adds the CardInve scene to the extra scenes that the base class loads with this screen.
        m_addscene_list.Add(new AddScene("CardInve", true));
    }

    protected override void Start()
    {
        base.Start();

        // 背景テクスチャの読み込みを開始する
        TextureMgr.loadAsyncSceneBg(
        "05_Image_Assets/bg/Bg_Cmn01",
        "Bg_Deck00/Bg_Deck00",
        this
        );

        // The coroutine is started by its string name, so renaming PretreatScene would stop it
        // from running without a compile error.
        StartCoroutine("PretreatScene");
    }

    protected override void Update()
    {
        base.Update();

        // Index 0 is the first evolution target, so there is nothing above it and the up-swipe
        // hint is hidden.
        if (this.evoList.item_select_index <= 0)
        {
            this.evoListUpSwipeObject.SetActive(false);
        }
        else if (this.evoListUpSwipeObject.activeSelf == false && this.evoList.item_select_index > 0)
        {   // Backアニメーションが終わったあとFrontからアクセスすると、アニメーション再生されないので、動的に発火する
            // Restarts both hints together. For example, with item_count 3, moving from index 0 to
            // 1 reactivates the up hint, and the down hint stays visible because the list has not
            // reached its scroll end.
            this.PlaySwipeAnimation(this.evoListUpSwipeObject.animation, this.evoListDownSwipeObject.animation);
        }

        // At the end of the list, the down hint is hidden, even if PlaySwipeAnimation reactivated
        // it earlier in the same frame.
        if (this.evoList.isScrollEnd())
        {
            this.evoListDownSwipeObject.SetActive(false);
        }
        else if (this.evoListDownSwipeObject.activeSelf == false && this.evoList.isScrollEnd() == false && this.evoList.item_count > 1)
        {   // Backアニメーションが終わったあとFrontからアクセスすると、アニメーション再生されないので、動的に発火する
            this.PlaySwipeAnimation(this.evoListUpSwipeObject.animation, this.evoListDownSwipeObject.animation);
        }

        // Materials are recomputed only when the selected evolution target changes. lastEvoIndex
        // starts at 0, so the first target alone does not trigger a recompute here.
        if (this.lastEvoIndex == this.evoList.item_select_index)
        {
            return;
        }

        var dataPool = ServiceLocator<CardFusionDataPool>.Instance;
        // The chained assignment records the new index both locally and in the pool, where
        // OpenConfirmWindow reads it.
        this.lastEvoIndex = dataPool.selectEvoFutureIndex = this.evoList.item_select_index;
        // The required material card IDs are derived from the base card's card ID, which is looked
        // up from its unique ID, and from the chosen evolution index.
        dataPool.evoMaterialCardIDArray = CardUtility.GetEvolutionMaterialCardIDs(
                                            CardUtility.GetCardIDFromUniqID(dataPool.evoBaseUniqueID),
                                            dataPool.selectEvoFutureIndex);

        // Fills the materials automatically for the new target while keeping the base treated as
        // unchanged.
        this.fusionUI.UpdateUI(is_auto_material_set: true, is_base_change: false);
    }

    /// <summary>
    /// Each object is activated first so its animation can play. Stop before Play makes the
    /// animation start again from its beginning instead of continuing.
    /// </summary>
    private void PlaySwipeAnimation(Animation up_swipe, Animation down_swipe)
    {
        down_swipe.gameObject.SetActive(true);
        down_swipe.Stop();
        down_swipe.Play();

        up_swipe.gameObject.SetActive(true);
        up_swipe.Stop();
        up_swipe.Play();
    }

    /// <summary>
    /// Setup that has to wait for the server data: it wires callbacks, initializes the UI and
    /// inventory, and plays the opening animation.
    /// </summary>
    IEnumerator PretreatScene()
    {
        #region カード情報通信開始・待機
        // Polls once per frame with no timeout, so the screen stays unwired until both managers
        // finish.
        while (ServiceLocator<CardMgr>.Instance.is_busy)
        {
            yield return null;
        }

        while (ServiceLocator<CardClMgr>.Instance.is_busy)
        {
            yield return null;
        }
        #endregion カード情報通信開始・待機

        this.mainMenu = TSceneBaseBehaviourSingleton<menu.Menu>.Instance;
        // Any scene change started from the main menu first clears these callbacks and closes the
        // fusion UI.
        this.mainMenu.menu_scene_change_callback = SceneChangeProcess;
        SetFusionMenuEvents();

        // Initialize has to run before the first UpdateUI at the end of this coroutine.
        this.fusionUI.Initialize();

        #region インベントリの初期設定
        // The as cast leaves null if no CardInventory exists in the loaded scenes.
        this.cardInventory = FindObjectOfType(typeof(CardInventory)) as CardInventory;
        this.cardInventory.Initialize();

        this.cardInventory.OnInventoryDecisionFunc += this.OnDecisionInventory;
        this.cardInventory.OnInventoryBackFunc += this.OnBackInventory;
        // In the two evolution modes, one tap on an item counts as the decision, which fits
        // because only one card can be selected. Taps in any other mode are ignored here.
        this.cardInventory.OnClickInventoryItemFunc += (int index) => {
            switch (this.cardInventory.CurrentInventoryMode) {
                case CardInventorySettings.InventoryMode.EvoBaseSelect:
                case CardInventorySettings.InventoryMode.EvoMaterialSelect:
                    OnDecisionInventory();
                    break;
            }
        };
        #endregion インベントリの初期設定

        // Redraws the base and material slots each time the card detail window closes.
        TSceneBaseBehaviourSingleton<CardDetail>.Instance.set_window_close_callback = () =>
        {
            this.fusionUI.UpdateBaseAndMaterialUI();
        };

        this.fusionUI.UpdateUI();

        PlayInAnimation();
    }

    /// <summary>
    /// バックキー処理
    /// </summary>
    public override void notifyBack()
    {
        // The back key first closes a visible card detail, then the inventory if it is open, and
        // otherwise returns to the home screen.
        if(!TSceneBaseBehaviourSingleton<CardDetail>.Instance.is_hide) {
            TSceneBaseBehaviourSingleton<CardDetail>.Instance.notifyBack();
            return;
        }

        if(cardInventory.IsOpen) {
            OnBackInventory();
        }
        else {
            this.OnHomeBackButton(null);
        }
    }

    #region オープン・クローズ関連
    protected override void PlayInAnimation()
    {
        this.fusionUI.Open();
    }

    protected override void PlayOutAnimation()
    {
        // Guarded so that a second call, for example SceneChangeProcess after the inventory has
        // already closed the UI, does not close it again.
        if(this.fusionUI.IsOpen) this.fusionUI.Close();
    }

    /// <summary>
    /// メインメニューのコールバックを合成画面用にセットする
    /// </summary>
    private void SetFusionMenuEvents()
    {
        // While the fusion screen is in front, opening the main menu hides the fusion menu and
        // closing it restores the fusion menu.
        this.mainMenu.menu_open_callback = this.fusionUI.CloseFusionMenu;
        this.mainMenu.menu_close_callback = this.fusionUI.OpenFusionMenu;
    }

    /// <summary>
    /// インベントリorカード詳細用のイベント設定
    /// </summary>
    private void SetInventoryMenuEvents()
    {
        // The same switch for the inventory, which OpenInventory installs and the inventory's
        // decision and back handlers undo.
        this.mainMenu.menu_open_callback = this.cardInventory.CloseInventoryMenu;
        this.mainMenu.menu_close_callback = this.cardInventory.OpenInventoryMenu;
    }
    #endregion オープン・クローズ関連

    #region 選択・確認関連

    /// <summary>
    /// 合成ベースとなるカードを選択するボタンを押した時の処理
    /// </summary>
    /// <param name="button"></param>
    private void OnBaseSelectButton(GameObject button)
    {
        // Ignored while the fusion UI is closed, for example while the inventory is showing.
        if(!this.fusionUI.IsOpen) return;

        var dataPool = ServiceLocator<CardFusionDataPool>.Instance;

        // A new base may have different evolution targets, so both the list position and the
        // pool's target index go back to the first target.
        this.evoList.setItemIndex(0, false);
        dataPool.selectEvoFutureIndex = 0;

        // Allows one selection. The card-ID list is zero-filled to the same length as the
        // unique-ID array.
        OpenInventory(CardInventorySettings.InventoryMode.EvoBaseSelect,
                      BaseSelectableNum,
                      dataPool.evoBaseUniqueIDArray,
                      new int[dataPool.evoBaseUniqueIDArray.Length]);
    }

    /// <summary>
    /// 現在選択中のベースカード情報表示
    /// </summary>
    public bool OpenBaseCardInfo()
    {
        if(!this.fusionUI.IsOpen) return false;

        CardFusionDataPool dataPool = ServiceLocator<CardFusionDataPool>.Instance;
        // A unique ID of 0 means no base is chosen, and false tells the caller that no window
        // opened.
        if(dataPool.evoBaseUniqueID == 0L) return false;

        TSceneBaseBehaviourSingleton<CardDetail>.Instance.setParam(
                ServiceLocator<CardMgr>.Instance.GetCardInfoFromUniqID(dataPool.evoBaseUniqueID),
                false,
                ARTHUR_TYPE.NULL,
                JOB_TYPE.NULL);

        TSceneBaseBehaviourSingleton<CardDetail>.Instance.openWindow(
                CardDetail.DecisionButtonType.None,
                true,
                0,
                CardDetail.BackButtonType.Return);

        return true;
    }

    /// <summary>
    /// インベントリで選択した所持カードを進化の素材に設定する
    /// </summary>
    /// <param name="index"></param>
    private void OnMaterialSelectButton(int index)
    {
        if(!this.fusionUI.IsOpen) return;

        var dataPool = ServiceLocator<CardFusionDataPool>.Instance;
        // An out-of-range slot is ignored. The slot index is stored before the usable check, so it
        // updates even when the inventory does not open.
        if (dataPool.evoMaterialUniqueIDArray.Length <= index) return;
        dataPool.evoMaterialSelectIndex = index;
        // If no owned copy of the required card is usable as material, no inventory is opened.
        if (FusionChecker.GetUsableMaterialNum(dataPool.evoMaterialCardIDArray[index]) == 0) return;

        // Reuses the limit of 1, so each material slot holds one card.
        OpenInventory(CardInventorySettings.InventoryMode.EvoMaterialSelect,
                      BaseSelectableNum,
                      dataPool.evoMaterialUniqueIDArray,
                      dataPool.evoMaterialSelectCardIDArray);
    }

    /// <summary>
    /// 現在選択中の素材カード情報表示
    /// </summary>
    public bool OpenMaterialCardInfo(int index)
    {
        CardFusionDataPool dataPool = ServiceLocator<CardFusionDataPool>.Instance;

        // Unlike OpenBaseCardInfo, this method does not check whether the fusion UI is open.
        if (dataPool.evoMaterialUniqueIDArray.Length <= index) return false;

        var uniqId = dataPool.evoMaterialUniqueIDArray[index];
        // A non-zero unique ID means the slot holds an owned card, so that specific card is shown.
        // An empty slot shows the required card by ID, but only if the card collection marks it as
        // acquired; otherwise the method returns false.
        if (uniqId != 0L) {
            TSceneBaseBehaviourSingleton<CardDetail>.Instance.setParam(
                    ServiceLocator<CardMgr>.Instance.GetCardInfoFromUniqID(uniqId),
                    false,
                    ARTHUR_TYPE.NULL,
                    JOB_TYPE.NULL);

            TSceneBaseBehaviourSingleton<CardDetail>.Instance.openWindow(
                    CardDetail.DecisionButtonType.None,
                    true,
                    0,
                    CardDetail.BackButtonType.Return);
        }
        else
        {
            var cardId = dataPool.evoMaterialCardIDArray[index];
            if (CardCollectionUtility.IsAcquiredCard(ServiceLocator<CardClMgr>.Instance.card_collection_data.pages, cardId)) {
                TSceneBaseBehaviourSingleton<CardDetail>.Instance.setParamFromCardID(cardId, false);
                TSceneBaseBehaviourSingleton<CardDetail>.Instance.openWindow(CardDetail.DecisionButtonType.None, false, 0, CardDetail.BackButtonType.Return);
            }
            else {
                return false;
            }
        }

        return true;
    }
    #endregion 選択・確認
    #region インベント・リアクト制御
    /// <summary>
    /// Writes the settings singleton that the inventory reads when it opens. ToList gives the
    /// settings new lists built from the passed arrays.
    /// </summary>
    protected override void OpenInventory(
    CardInventorySettings.InventoryMode inventory_mode,
    int selectable_num,
    long[] selected_uid_ary,
    int[] selected_cardid_ary)
    {
        CardInventorySettings cardInventorySettings = ServiceLocator<CardInventorySettings>.Instance;
        cardInventorySettings.inventoryMode = inventory_mode;
        cardInventorySettings.isSelectMaterialMode = false;
        cardInventorySettings.selectableNum = selectable_num;
        cardInventorySettings.selectedUniqueIDList = selected_uid_ary.ToList<long>();
        cardInventorySettings.selectedCardIDList = selected_cardid_ary.ToList<int>();
        // The menu callbacks are switched before the inventory opens, so the main menu controls
        // the inventory from then on.
        this.SetInventoryMenuEvents();

        PlayOutAnimation();
        this.fusionUI.CloseMenuTitle();
        this.cardInventory.Open();

        // Resumes a tutorial script that a "ScriptPause" signal paused while the fusion menu was
        // showing.
        this.RestartScript();
    }

    /// <summary>
    /// 選択中のベースカードのユニークIDを取得する
    /// </summary>
    public long GetBaseUniqueID()
    {
        CardFusionDataPool dataPool = ServiceLocator<CardFusionDataPool>.Instance;

        // Returns 0 when no base card is selected.
        return dataPool.evoBaseUniqueID;
    }
    #endregion インベント・リアクト制御

    #region 合成制御系

    /// <summary>
    /// 合成実行ボタンを押した時の処理
    /// </summary>
    /// <param name="button"></param>
    private void OnFusionButton(GameObject button)
    {
        // Nothing happens until the UI reports that the current base and materials can be fused.
        if (!this.fusionUI.IsFusionable())
        {
            return;
        }

        CardFusionDataPool dataPool = ServiceLocator<CardFusionDataPool>.Instance;

        // The warnings are stored in a field so that CheckOtherWarning can read them again after
        // the deck window answers.
        this.warningList = FusionChecker.GetEvoFusionWarningList(dataPool.evoMaterialUniqueIDArray, dataPool.evoMaterialSelectCardIDArray);

        if (warningList.Contains(WarningType.UseDeck))
        {
            deckUseCheckWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 30));
            deckUseCheckWindow.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0));
            deckUseCheckWindow.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10));
            // These handlers are added on each press and removed again by
            // CancelDeckCardUseCautionButtonEvents, whether the player answers Ok or No.
            deckUseCheckWindow.onLeftButtonFunc += OnDeckCardUseCautionWindowOk;
            deckUseCheckWindow.onRightButtonFunc += OnDeckCardUseCautionWindowNo;
            deckUseCheckWindow.notifyBackFunc += OnDeckCardUseCautionWindowNo;
            // Lists only the material cards that CardMgr reports as in use.
            deckUseCheckWindow.SetDeckCardUniqIds(dataPool.evoMaterialUniqueIDArray.Where(uid => ServiceLocator<CardMgr>.Instance.isUseCard(uid)).ToArray());
            // ウィンドウの開き方を素材用に指定
            deckUseCheckWindow.Open(DeckCardUseCheckWindow.OpenMode.Material);
        }
        else
        {
            CheckOtherWarning();
        }
    }

    /// <summary>
    /// 素材使用確認の次の段階に進む
    /// </summary>
    void CheckOtherWarning()
    {
        // UseDeck has already been handled by this point, so only the remaining warnings decide
        // the next step. For example, [UseDeck] goes straight to confirmation, while [UseDeck,
        // another] opens the caution window. The caution text is still built from the full list.
        var cautionList = this.warningList.Where(warning => warning != WarningType.UseDeck);
        if (cautionList.Count() > 0) {
            string text = fusionUI.CreateCautionText(this.warningList);
            OpenCautionWindow(text);
        }
        else {
            OpenConfirmWindow();
        }
    }

    /// <summary>
    /// 注意喚起ウィンドウを開く
    /// </summary>
    void OpenCautionWindow(string text)
    {
        this.cautionWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 0, 1));
        this.cautionWindow.SetBodyText(StrTable.convTag(text));
        this.cautionWindow.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0));
        this.cautionWindow.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10));
        // Both answers remove these handlers through CancelCautionButtonEvents.
        this.cautionWindow.onLeftButtonFunc += this.OnCautionWindowOk;
        this.cautionWindow.onRightButtonFunc += this.OnCautionWindowNo;
        this.cautionWindow.notifyBackFunc += this.OnCautionWindowNo;
        this.cautionWindow.Open();
    }

    void OpenConfirmWindow()
    {
        var dataPool = ServiceLocator<CardFusionDataPool>.Instance;
        var baseCardUniqueId = dataPool.evoBaseUniqueID;
        var baseCard = ServiceLocator<CardMgr>.Instance.GetCardInfoFromUniqID(baseCardUniqueId);
        // The base card's evolution data lists its targets, and selectEvoFutureIndex picks the
        // target being fused into.
        var cardEvoCsvData = TSingleton<CardEvoDataContainer>.getInstance.getCardEvoCsvData(baseCard.cardid);

        var evoFutureIndex = dataPool.selectEvoFutureIndex;
        // An ordinary evolution is sent at once. A GOD evolution first asks for confirmation in
        // the deck window, opened in EvoMaterial mode.
        if (cardEvoCsvData.evo_infos[evoFutureIndex].type != EVOLUTION_TYPE.GOD) {
            this.fusionUI.SendFusionInfo();
        }
        else {
            // A unique ID of 0 marks an empty material slot, so only filled slots are listed.
            deckUseCheckWindow.SetDeckCardUniqIds(dataPool.evoMaterialUniqueIDArray.Where(uid => uid != 0L).ToArray());
            deckUseCheckWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 13));
            deckUseCheckWindow.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0));
            deckUseCheckWindow.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10));
            deckUseCheckWindow.onLeftButtonFunc += this.OnEvoFusionConfirmOkButton;
            deckUseCheckWindow.onRightButtonFunc += this.OnEvoFusionConfirmNoButton;
            deckUseCheckWindow.notifyBackFunc += this.OnEvoFusionConfirmNoButton;
            deckUseCheckWindow.Open(DeckCardUseCheckWindow.OpenMode.EvoMaterial);
        }
    }

    /// <summary>
    /// 素材カードを使用するのを許可した時の処理
    /// </summary>
    private void OnDeckCardUseCautionWindowOk()
    {
        this.deckUseCheckWindow.Close();
        // The handlers have to be removed before moving on. OpenConfirmWindow may reopen this same
        // window with its own handlers, and an Ok press would otherwise run both sets.
        this.CancelDeckCardUseCautionButtonEvents();

        CheckOtherWarning();
    }

    /// <summary>
    /// 素材カードを使用するのを拒否した時の処理
    /// </summary>
    private void OnDeckCardUseCautionWindowNo()
    {
        // Declining just closes the window and unsubscribes, which leaves the selections
        // unchanged.
        this.deckUseCheckWindow.Close();
        this.CancelDeckCardUseCautionButtonEvents();
    }

    /// <summary>
    /// 注意喚起ウィンドウでOKを押した
    /// </summary>
    private void OnCautionWindowOk()
    {
        this.cautionWindow.Close();
        this.CancelCautionButtonEvents();
        // Accepting the caution leads to the final step, which is either sending immediately or
        // the god-evolution confirmation.
        OpenConfirmWindow();
    }

    /// <summary>
    /// 注意喚起ウィンドウでCancelを押した
    /// </summary>
    private void OnCautionWindowNo()
    {
        this.cautionWindow.Close();
        this.CancelCautionButtonEvents();
    }

    /// <summary>
    /// 合成実行したいことのウィンドウでOKを押した
    /// </summary>
    private void OnEvoFusionConfirmOkButton()
    {
        // The fusion is sent before the window closes.
        this.fusionUI.SendFusionInfo();
        this.deckUseCheckWindow.Close();
        // Removes the confirmation handlers that were added in OpenConfirmWindow.
        this.CancelEvoFusionConfirmButtonEvents();
    }

    /// <summary>
    /// 合成実行したいことのウィンドウでCancelを押した
    /// </summary>
    private void OnEvoFusionConfirmNoButton()
    {
        this.deckUseCheckWindow.Close();
        this.CancelEvoFusionConfirmButtonEvents();
    }

    /// <summary>
    /// デッキ使用確認ウインドウのイベントを破棄する
    /// </summary>
    void CancelDeckCardUseCautionButtonEvents()
    {
        // Undoes the subscriptions made in OnFusionButton.
        this.deckUseCheckWindow.onLeftButtonFunc -= this.OnDeckCardUseCautionWindowOk;
        this.deckUseCheckWindow.onRightButtonFunc -= this.OnDeckCardUseCautionWindowNo;
        this.deckUseCheckWindow.notifyBackFunc -= this.OnDeckCardUseCautionWindowNo;
    }

    /// <summary>
    /// 注意喚起ウインドウのイベントを破棄する
    /// </summary>
    private void CancelCautionButtonEvents()
    {
        // Undoes the subscriptions made in OpenCautionWindow.
        this.cautionWindow.onLeftButtonFunc -= this.OnCautionWindowOk;
        this.cautionWindow.onRightButtonFunc -= this.OnCautionWindowNo;
        this.cautionWindow.notifyBackFunc -= this.OnCautionWindowNo;
    }

    /// <summary>
    /// 進化合成実行の確認ウインドウのイベントを破棄する
    /// </summary>
    private void CancelEvoFusionConfirmButtonEvents()
    {
        // Undoes the subscriptions made in the GOD branch of OpenConfirmWindow.
        this.deckUseCheckWindow.onLeftButtonFunc -= this.OnEvoFusionConfirmOkButton;
        this.deckUseCheckWindow.onRightButtonFunc -= this.OnEvoFusionConfirmNoButton;
        this.deckUseCheckWindow.notifyBackFunc -= this.OnEvoFusionConfirmNoButton;
    }
    #endregion 合成制御系

    /// <summary>
    /// UI上のボタンに関連付けて用です
    /// </summary>
    private void OnHomeBackButton(GameObject button)
    {
        // Clears the menu callbacks and closes the fusion UI before requesting the home scene.
        this.SceneChangeProcess();
        TSingleton<SimpleSceneMgr>.Instance.setNextSceneID(HomeSceneId, 0, 0L, SimpleSceneMgr.RENDITION.DEFAULT);
    }

    #region コールバック系
    private void OnDecisionInventory()
    {
        // Decides whether to auto-fill materials and treat the base as changed. For example, a
        // first base pick (base 0) stays true, a different base stays true, reselecting the same
        // base gives false, and any material selection gives false.
        bool updateFusionResult = true;

        var dataPool = ServiceLocator<CardFusionDataPool>.Instance;
        var inventorySettings = ServiceLocator<CardInventorySettings>.Instance;

        if(inventorySettings.inventoryMode == CardInventorySettings.InventoryMode.EvoBaseSelect)
        {
            // An empty selection list leaves the flag true.
            if(dataPool.evoBaseUniqueID != 0L && inventorySettings.selectedUniqueIDList.Count != 0)
            {
                updateFusionResult = !(dataPool.evoBaseUniqueID == inventorySettings.selectedUniqueIDList[0]);
            }
        }
        else
        {
            updateFusionResult = false;
        }

        ApplyInventorySelectInfo();
        this.cardInventory.Close();
        this.fusionUI.OpenMenuTitle();
        // Both flags are set from the one value, so a material selection never triggers an
        // auto-fill.
        this.fusionUI.UpdateUI(is_auto_material_set: updateFusionResult, is_base_change: updateFusionResult);

        PlayInAnimation();
        SetFusionMenuEvents();
    }

    /// <summary>
    /// Backing out closes the inventory without applying its selection and hands the menu callbacks
    /// back to the fusion UI.
    /// </summary>
    private void OnBackInventory()
    {
        PlayInAnimation();
        this.cardInventory.Close();
        this.fusionUI.OpenMenuTitle();
        SetFusionMenuEvents();
    }
    #endregion コールバック系

    protected override void OnDestroy()
    {
        // Makes sure the tutorial script is not left paused when the screen goes away.
        this.RestartScript();

        // Moving to either fusion scene keeps the pool and inventory settings, so the selections
        // carry over. Any other destination deletes them.
        if (TSingleton<SimpleSceneMgr>.Instance.next_scene_id != CardFusionSceneId &&
            TSingleton<SimpleSceneMgr>.Instance.next_scene_id != EvoSceneId) {
            FinalizeScene();
        }
        ResetMainMenuEvents();
        this.fusionUI.Release();
        base.OnDestroy();
    }

    private void FinalizeScene()
    {
        ServiceLocator<CardInventorySettings>.delete();
        ServiceLocator<CardFusionDataPool>.delete();
    }

    private void SceneChangeProcess()
    {
        ResetMainMenuEvents();
        PlayOutAnimation();
    }

    private void ResetMainMenuEvents()
    {
        // mainMenu is assigned only in PretreatScene, so it can still be null here if the screen
        // ends earlier.
        if(this.mainMenu == null) return;

        this.mainMenu.menu_open_callback = null;
        this.mainMenu.menu_close_callback = null;
        this.mainMenu.menu_scene_change_callback = null;
    }

    /// <summary>
    /// Unpauses the tutorial script if one is running; otherwise it does nothing.
    /// </summary>
    private void RestartScript() {
        if(evoFusionScriptor != null)
        {
            evoFusionScriptor.pause(false);
        }
    }
}

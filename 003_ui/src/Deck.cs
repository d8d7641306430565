/*
 * Runs the deck-editing scene. It waits for the card manager to fetch the decks, then keeps a
 * working list of deck copies that the DeckSl deck view, the CardInventory picker and the
 * recommend window all edit. Opening the inventory hides the deck view and points the main menu's
 * open and close callbacks at the inventory; closing it restores the deck view and its callbacks.
 * Before the scene can be left, the whole list is validated. A scene change is then held by
 * OnBeforeSceneChange, which sends the list, and OnCardDeckSet replays the change once the server
 * answers. DeckSlMenuUI hides and restores the deck view's own buttons while the main menu is
 * open.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using menu;
using scene;

public class Deck : TSceneBaseBehaviourSingleton<Deck> {
  [SerializeField]
  private Animation sideButtonAnimation;
  [SerializeField]
  private Animation backHomeButtonAnimation;
  private CardInventory cardInventory;

  /// <summary>
  /// Working copies, at most one per arthur_type and idx pair. It starts as clones of every deck
  /// the card manager holds. This list, not the card manager's decks, is what gets validated and
  /// sent.
  /// </summary>
  private List<proto.DeckInfo> editedDeckList = new List<proto.DeckInfo>();
  /// <summary>
  /// The deck currently being edited. It is set by the edit, one-card edit and recommend paths.
  /// Because the same object is stored in editedDeckList, writing its card_uniqid also updates the
  /// list entry.
  /// </summary>
  private proto.DeckInfo editDeck;

  private ui.cmn.CmnWindow02 recommendWindow;
  private ui.cmn.CmnWindow06 errorWindow;
  /// <summary>
  /// Guards OnDecisionInventory so that a decision is applied once per opening. OpenInventory
  /// clears it and CloseInventory sets it.
  /// </summary>
  private bool isDecisionInventory;
  private Menu mainMenu;
  private Scriptor deckEditScriptor;
  private bool isDeckDataSend;

  /// <summary>
  /// Target of a held scene change, stored by OnBeforeSceneChange while the deck send is in flight
  /// and replayed by OnCardDeckSet.
  /// </summary>
  private int nextSceneID;
  private int nextPageID;
  private long nextPageData;
  private SimpleSceneMgr.RENDITION nextRendition;

  public  bool isOpenInventory{
    get{ return isOpenInventory_; }
    // Every change also runs the menu title setup for the deck scene, so the title follows the
    // inventory opening and closing.
    private set{ isOpenInventory_ = value; TSceneBaseBehaviourSingleton<Menu>.Instance.title.SetupScene(SCENE_ID.SCENE_DECK); }
  }
  private bool isOpenInventory_;

  //--------------------------------------------------------
  //  初期化関連
  //--------------------------------------------------------
  protected override void Awake ()
  {
    base.Awake();
    // A non-null scriptor means the deck-edit tutorial is running. Its "ScriptPause" signal pauses
    // the script, and RestartScript resumes it on later player actions.
    deckEditScriptor = TSingleton<tutorial.TutorialMgr>.Instance.runScript(tutorial.TutorialKind.DeckEdit);
    if( deckEditScriptor != null ){
      deckEditScriptor.AddSignalFunc( "ScriptPause", (s)=>{ s.pause(true); } );
    }
  }

  //追加シーンリスト
  protected override void registAddScenes() {
    base.registAddScenes();
    m_addscene_list.Add( new AddScene( "DeckSl", true ) );
    m_addscene_list.Add( new AddScene( "CardInve", true ) );
    m_addscene_list.Add( new AddScene( "CardInfo", true ) );
  }

  protected override void Start ()
  {
    base.Start();

    TextureMgr.loadAsyncSceneBg( "05_Image_Assets/bg/Bg_Cmn01", "Bg_Deck00/Bg_Deck00", this );
    StartCoroutine( "PretreatScene" );
  }

  IEnumerator PretreatScene()
  {
    var card_mgr = ServiceLocator<CardMgr>.Instance;
    card_mgr.CardShowSend();
    // Polls once per frame until the deck fetch started by CardShowSend finishes, so
    // card_mgr.decks is filled before it is read.
    while( card_mgr.is_busy ){ yield return true; }

    foreach(var deck in card_mgr.decks)
    {
      // Each deck goes through CloneDeckInfo before it is stored, so edits are made on the copies.
      AddEditedDeckList(DeckUtility.CloneDeckInfo(deck));
    }

    mainMenu = TSceneBaseBehaviourSingleton<Menu>.Instance;
    // When the menu changes scene, the menu callbacks set by this scene are cleared.
    mainMenu.menu_scene_change_callback = ResetMainMenuEvents;

    SetDeckMenuEvents();

    TSceneBaseBehaviourSingleton<DeckSl>.Instance.OnChangeRentalDeckFunc += OnChangeRentalDeck;
    // DeckSl asks CheckChangeableArthur before switching arthur, so an incomplete or
    // duplicate-card deck blocks the switch.
    TSceneBaseBehaviourSingleton<DeckSl>.Instance.OnPrevChangeArthurFunc += CheckChangeableArthur;
    cardInventory = FindObjectOfType(typeof(CardInventory)) as CardInventory;
    ServiceLocator<CardInventorySettings>.Instance.inventoryMode = CardInventorySettings.InventoryMode.DeckEdit;
    cardInventory.Initialize();
    cardInventory.OnInventoryDecisionFunc += OnDecisionInventory;
    cardInventory.OnInventoryBackFunc += OnBackInventory;
    // In DeckOneEdit mode a single tap commits the pick at once. In DeckEdit mode a tap does
    // nothing here, and the choice is committed through OnInventoryDecisionFunc.
    cardInventory.OnClickInventoryItemFunc += (index) =>
    {
      var inventoryMode = cardInventory.CurrentInventoryMode;
      switch (inventoryMode)
      {
        case CardInventorySettings.InventoryMode.DeckEdit:
          break;
        case CardInventorySettings.InventoryMode.DeckOneEdit:
          OnDecisionInventory();
          break;
      }
    };
    // The menu's back button consults IsExitDeckScene, so invalid decks keep the player in this
    // scene.
    mainMenu.menu_click_prev_callback = IsExitDeckScene;

    // Both windows load asynchronously and are hidden once built. Until these callbacks run,
    // recommendWindow and errorWindow are null.
    UIMgr.create2DAsync("Cmn_Window02", Global.ANCHOR.C, Global.LAYER.N, (obj) =>{
      recommendWindow = obj.GetComponent<ui.cmn.CmnWindow02>();
      recommendWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 13));
      recommendWindow.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0));
      recommendWindow.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10));
      recommendWindow.SetBodyText(StrTable.getString(StrTable.MAIN_ID.DECK, 10, 0));
      // The left button builds a recommended deck and the right button only closes the window.
      recommendWindow.onLeftButtonFunc += OnCreateRecommendDeck;
      recommendWindow.onRightButtonFunc += () => { recommendWindow.Close(); };
      obj.SetActive(false);
    }, this);

    UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N, (obj) => {
      errorWindow = obj.GetComponent<ui.cmn.CmnWindow06>();
      errorWindow.onCenterButtonFunc += () => { errorWindow.Close(); };
      obj.SetActive(false);
    }, this);

    // DeckSl reads decks through GetDeckInfo, so it sees local edits before the card manager's
    // copies.
    TSceneBaseBehaviourSingleton<DeckSl>.Instance.OnGetDeckInfoFunc += GetDeckInfo;

    isDeckDataSend = false;
    // From here on, every scene change passes through OnBeforeSceneChange until it unsubscribes
    // itself.
    TSingleton<SimpleSceneMgr>.Instance.before_change_scene_callback += OnBeforeSceneChange;

    UpdateDisplay();
    Open();
  }

  //--------------------------------------------------------
  //  更新処理
  //-------------------------------------------------------- 
  //戻り時
  public override void notifyBack()
  {
    // Back is handled by the first layer that is open: the card detail, then the inventory, then
    // leaving the scene if the decks validate.
    if (!TSceneBaseBehaviourSingleton<CardDetail>.Instance.is_hide)
    {
      TSceneBaseBehaviourSingleton<CardDetail>.Instance.notifyBack();
    }
    else if (cardInventory.IsOpen)
    {
      CloseInventory();
    }
    else if (IsExitDeckScene())
    {
      OnBackHome(null);
    }
  }

  void Open()
  {
    sideButtonAnimation.Play("Cmn_Std_In02_00");
    backHomeButtonAnimation.Play("Cmn_Std_In02_00");
    TSceneBaseBehaviourSingleton<DeckSl>.Instance.Open(DeckSl.OpenType.DeckEdit);
  }

  void Close()
  {
    sideButtonAnimation.Play("Cmn_Std_Out02_00");
    backHomeButtonAnimation.Play("Cmn_Std_Out02_00");
    TSceneBaseBehaviourSingleton<DeckSl>.Instance.Close();
  }

  void UpdateDisplay()
  {
    TSceneBaseBehaviourSingleton<DeckSl>.Instance.UpdateDisplay();
  }

  //編成ボタンを押した時
  void OnEditButton(GameObject button)
  {
    // A locked arthur gets the lock error and the inventory never opens.
    if(!TSceneBaseBehaviourSingleton<DeckSl>.Instance.IsUnlockArthur(TSceneBaseBehaviourSingleton<DeckSl>.Instance.selectedArthurType))
    {
      OpenLockArthurError();
      return;
    }

    var settings = ServiceLocator<CardInventorySettings>.Instance;
    settings.inventoryMode = CardInventorySettings.InventoryMode.DeckEdit;
    // Full-deck mode allows up to DECK_CARD_MAX selections.
    settings.selectableNum = Const.DECK_CARD_MAX;

    var deckSl = TSceneBaseBehaviourSingleton<DeckSl>.Instance;
    // Uses the local copy, or a clone from the card manager, or failing both a blank deck.
    editDeck = GetDeckInfo(deckSl.selectedArthurType, deckSl.selectedDeckIndex);
    if (editDeck == null)
    {
      editDeck = CreateNewDeckInfo(deckSl.selectedArthurType, deckSl.selectedDeckIndex);
    }
    deckSl.SetActiveDeck(editDeck);

    settings.selectedUniqueIDList = editDeck.card_uniqid.ToList();
    // The deck enters the edited list before the inventory opens, so a blank deck stays in the
    // list even if the player backs out, and it is validated on exit.
    AddEditedDeckList(editDeck);
    settings.nowEditingDeckInfo = editDeck;
    OpenInventory();
  }

  public void OnOneEdit(int index)
  {
    if(!TSceneBaseBehaviourSingleton<DeckSl>.Instance.IsUnlockArthur(TSceneBaseBehaviourSingleton<DeckSl>.Instance.selectedArthurType))
    {
      OpenLockArthurError();
      return;
    }

    var settings = ServiceLocator<CardInventorySettings>.Instance;
    settings.inventoryMode = CardInventorySettings.InventoryMode.DeckOneEdit;
    // One-card mode replaces the single slot at index.
    settings.selectableNum = 1;

    var deckSl = TSceneBaseBehaviourSingleton<DeckSl>.Instance;
    editDeck = GetDeckInfo(deckSl.selectedArthurType, deckSl.selectedDeckIndex);
    if (editDeck == null)
    {
      editDeck = CreateNewDeckInfo(deckSl.selectedArthurType, deckSl.selectedDeckIndex);
    }
    deckSl.SetActiveDeck(editDeck);

    // An index past the array end uses 0, the same value used to pad empty slots. For example,
    // index 12 on a 10-entry array gives 0.
    var settingUniqueID = editDeck.card_uniqid.Length > index ? editDeck.card_uniqid[index] : 0;

    settings.nowSelectedDeckCardUniqueID = settingUniqueID;
    settings.originSelectedDeckCardUniqueID = settingUniqueID;
    settings.selectedUniqueIDList = editDeck.card_uniqid.ToList();

    settings.currentSelectedDeckCardIndex = index;
    AddEditedDeckList(editDeck);
    settings.nowEditingDeckInfo = editDeck;
    OpenInventory();
  }

  void OpenInventory()
  {
    // The tutorial is resumed first, then the inventory opens, the menu callbacks switch to it and
    // the deck view hides. The flags are set last.
    RestartScript();
    cardInventory.Open();
    SetInventoryMenuEvents();
    Close();

    isDecisionInventory = false;
    isOpenInventory = true;
  }

  void OnOpenSkillList(GameObject button)
  {
    //デバッグ用
    TSceneBaseBehaviourSingleton<DeckSl>.Instance.OnOpenSkillList(null);
  }

  void OnOpenRecommendWidnow(GameObject button)
  {
    // The tutorial resumes even when the arthur check below fails.
    RestartScript();

    if(!TSceneBaseBehaviourSingleton<DeckSl>.Instance.IsUnlockArthur(TSceneBaseBehaviourSingleton<DeckSl>.Instance.selectedArthurType))
    {
      OpenLockArthurError();
      return;
    }

    recommendWindow.Open();
  }

  void OnCreateRecommendDeck()
  {
    var deckSl = TSceneBaseBehaviourSingleton<DeckSl>.Instance;
    editDeck = GetDeckInfo(deckSl.selectedArthurType, deckSl.selectedDeckIndex);
    if (editDeck == null)
    {
      editDeck = CreateNewDeckInfo(deckSl.selectedArthurType, deckSl.selectedDeckIndex);
    }
    // Replaces the whole card list with one generated from the player's owned cards and the card
    // and skill data.
    editDeck.card_uniqid = DeckUtility.CreateRecommendDeckUniqueIDArray(deckSl.selectedArthurType, ServiceLocator<CardMgr>.getInstance.cards, TSingleton<CardDataContainer>.getInstance, TSingleton<SkillDataContainer>.getInstance);
    AddEditedDeckList(editDeck);
    deckSl.SetActiveDeck(editDeck);
    UpdateDisplay();
    recommendWindow.Close();
  }

  void OnBackHome(GameObject button)
  {
    if (!IsExitDeckScene()) { return; }
    // The change to scene 1 is intercepted by OnBeforeSceneChange, which sends the edited decks
    // first.
    TSingleton<SimpleSceneMgr>.Instance.setNextSceneID(1, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT);
  }

  void OnCardDeckSet(proto.CardDeckSetReceiveData deck_set_receive_data, proto.CommonReceiveData cmn_receive_data)
  {
    // A res_code of 0 means success. Any other code shows an error dialog whose callback goes to
    // the title, and the held scene change is dropped.
    bool is_success = (cmn_receive_data.res_code == 0);
    if (!is_success)
    {
      TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(ref cmn_receive_data, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
      return;
    }

    // Unsubscribing before replaying the change keeps OnBeforeSceneChange from intercepting it and
    // sending again.
    TSingleton<SimpleSceneMgr>.Instance.before_change_scene_callback -= OnBeforeSceneChange;
    TSingleton<SimpleSceneMgr>.Instance.setNextSceneID(nextSceneID, nextPageID, nextPageData, nextRendition);
  }

  void OnDecisionInventory()
  {
    // Ignores repeat decisions, such as a second tap in one-card mode, until the inventory is
    // reopened.
    if (isDecisionInventory) { return; }

    var settings = ServiceLocator<CardInventorySettings>.Instance;
    // Pads the selection with zeros up to DECK_CARD_MAX. For example, 7 picks with a maximum of N
    // gain N−7 zeros. A list already at or over the maximum gets a negative or zero count and is
    // left as it is.
    for (int addCount = Const.DECK_CARD_MAX - settings.selectedUniqueIDList.Count, i = 0; i < addCount; i++)
    {
      settings.selectedUniqueIDList.Add(0);
    }
    editDeck.card_uniqid = settings.selectedUniqueIDList.ToArray();
    // The selection is cleared only after it has been copied into editDeck.
    settings.ClearSelectedUniqueID();
    CloseInventory();
    UpdateDisplay();
  }

  void OnBackInventory()
  {
    CloseInventory();
  }

  void CloseInventory()
  {
    cardInventory.Close();
    Open();
    SetDeckMenuEvents();

    // Marking the decision as done also covers backing out, so a late decision callback cannot
    // write into editDeck.
    isDecisionInventory = true;
    isOpenInventory = false;
  }

  protected override void OnDestroy()
  {
    if (recommendWindow != null)
    {
      Destroy(recommendWindow.gameObject);
      recommendWindow = null;
    }

    if (errorWindow != null)
    {
      Destroy(errorWindow.gameObject);
      errorWindow = null;
    }

    // Resumes the tutorial so it is not left paused, then removes the shared inventory settings
    // and clears the menu callbacks this scene installed.
    RestartScript();
    ServiceLocator<CardInventorySettings>.delete();

    ResetMainMenuEvents();

    base.OnDestroy();
  }

  void OnChangeRentalDeck(proto.DeckInfo rental_info, proto.DeckInfo not_rental_info)
  {
    // Both decks of the rental swap are stored, and the rental deck replaces any earlier entry
    // with the same key.
    AddEditedDeckList(not_rental_info);
    AddEditedDeckList(rental_info);
    UpdateDisplay();
  }

  void AddEditedDeckList(proto.DeckInfo deck_info)
  {
    if (deck_info == null)
    {
      return;
    }

    // Entries match on arthur_type and idx. A match is replaced by the new object and anything
    // else is appended, so the list never holds two entries for one pair.
    var findIndex = editedDeckList.FindIndex((info) => { return info.arthur_type == deck_info.arthur_type && info.idx == deck_info.idx; });
    if (findIndex != -1)
    {
      editedDeckList[findIndex] = deck_info;
    }
    else
    {
      editedDeckList.Add(deck_info);
    }
  }

  proto.DeckInfo GetDeckInfo(ARTHUR_TYPE arthur_type, int deck_idx)
  {
    // Casts both keys to sbyte to match the stored fields. A local edit wins over the card
    // manager's deck, and a deck fetched here is cloned but not added to the list. Callers treat a
    // null result as no deck.
    var deck = editedDeckList.FirstOrDefault(info => info.arthur_type == (sbyte)arthur_type && info.idx == (sbyte)deck_idx);
    if (deck == null)
    {
      deck = ServiceLocator<CardMgr>.Instance.GetDeckInfo((sbyte)arthur_type, (sbyte)deck_idx);
      deck = DeckUtility.CloneDeckInfo(deck);
    }
    return deck;
  }

  bool IsExitDeckScene()
  {
    // Checks the whole list first, then whether an unlocked selected arthur has a deck for its
    // selected index.
    if (!CheckDeckError()) { return false; }

    if (TSceneBaseBehaviourSingleton<DeckSl>.Instance.IsUnlockArthur(TSceneBaseBehaviourSingleton<DeckSl>.Instance.selectedArthurType))
    {
      var currentDeckInfo = GetDeckInfo(TSceneBaseBehaviourSingleton<DeckSl>.Instance.selectedArthurType, TSceneBaseBehaviourSingleton<DeckSl>.Instance.selectedDeckIndex);
      if(currentDeckInfo == null)
      {
        OpenNotCardOfAllError();
        return false;
      }
    }

    return true;
  }

  bool CheckChangeableArthur()
  {
    var deckSl = TSceneBaseBehaviourSingleton<DeckSl>.Instance;
    // A locked arthur can always be switched away from.
    if(!deckSl.IsUnlockArthur(deckSl.selectedArthurType))  { return true; }

    var currentDeckInfo = GetDeckInfo(deckSl.selectedArthurType, deckSl.selectedDeckIndex);

    // The current deck must have all its cards and no repeated character card ID before the arthur
    // can change.
    if (currentDeckInfo == null || !DeckChecker.HasCardOfAll(currentDeckInfo))
    {
      OpenNotCardOfAllError();
      return false;
    }

    if (DeckChecker.IsCharaCardIDInCards(DeckUtility.GetDeckCardInfoArray(currentDeckInfo)))
    {
      OpenSameCardIDInCardsError();
      return false;
    }

    return true;
  }

  bool CheckChangeableDeck()
  {
    var deckSl = TSceneBaseBehaviourSingleton<DeckSl>.Instance;
    // The check is skipped for a locked arthur. It applies only to rental decks (is_rental not 0),
    // which must have all their cards.
    if(!deckSl.IsUnlockArthur(deckSl.selectedArthurType))  { return true; }

    var currentDeckInfo = GetDeckInfo(deckSl.selectedArthurType, deckSl.selectedDeckIndex);

    if (currentDeckInfo == null) { return true; }
    if (currentDeckInfo.is_rental == 0) { return true; }

    if (!DeckChecker.HasCardOfAll(currentDeckInfo))
    {
      OpenNotCardOfAllError();
      return false;
    }

    return true;
  }

  proto.DeckInfo CreateNewDeckInfo(ARTHUR_TYPE arthur_type, int deck_index)
  {
    var deck_info = new proto.DeckInfo();
    deck_info.arthur_type = (sbyte)arthur_type;
    deck_info.idx = (sbyte)deck_index;

    // job_type is set from the arthur type as well, and the deck starts unnamed with ten zero card
    // slots.
    deck_info.job_type = (sbyte)arthur_type;
    deck_info.card_uniqid = new long[10];
    deck_info.name = string.Empty;
    return deck_info;
  }

  bool CheckDeckError()
  {
    //レンタルデッキのチェック
    if (!DeckChecker.IsCorrectRentalDeck(editedDeckList.ToArray()))
    {
      OpenNotCorrectRentalDeckError();
      return false;
    }

    //すべてのアーサーにデッキが存在するかチェック
    if (!DeckChecker.HasCardOfAllArray(editedDeckList.ToArray()))
    {
      OpenNotCardOfAllError();
      return false;
    }

    //カードIDの重複がないかチェック
    foreach (var deck in editedDeckList)
    {
      if (DeckChecker.IsCharaCardIDInCards(DeckUtility.GetDeckCardInfoArray(deck)))
      {
        OpenSameCardIDInCardsError();
        return false;
      }
    }
    return true;
  }

  public void OnEditDeckDataSend(Action<bool> recv_callback)
  {
    //編成済みデッキ情報送信が成功した
    if (editedDeckList.Count != 0 && ServiceLocator<CardMgr>.Instance.SendDeckInfo(editedDeckList.ToArray())) {
      // A new handler is added for each successful send. On failure it shows the go-to-title error
      // dialog and passes the result on.
      ServiceLocator<CardMgr>.getInstance.OnCardDeckSetFunc += (deck_set_receive_data, cmn_receive_data) => {
        bool is_success = (cmn_receive_data.res_code == 0);
        if(!is_success){
          TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(ref cmn_receive_data, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
        }

        if(recv_callback != null){ recv_callback(is_success); }
      };

      // After this send the scene-change hook is removed, so the next scene change does not send
      // the decks again.
      TSingleton<SimpleSceneMgr>.Instance.before_change_scene_callback -= OnBeforeSceneChange;
    } else {
      if(recv_callback != null){ recv_callback(true); }
    }
  }

  bool OnBeforeSceneChange(int next_scene_id, int next_page_id, long next_page_data, SimpleSceneMgr.RENDITION rendition)
  {
    //フォーカスを失って、前のシーンへ自動で戻るケースを防ぐため、切り替えを即時許可する
    if (next_scene_id == 0) {
      TSingleton<SimpleSceneMgr>.Instance.before_change_scene_callback -= OnBeforeSceneChange;
      return true;
    }

    // Sends the whole edited list. An empty list or a failed send lets the change go ahead unsent.
    isDeckDataSend = editedDeckList.Count != 0 && ServiceLocator<CardMgr>.Instance.SendDeckInfo(editedDeckList.ToArray());

    //送信しないシーン遷移
    if( !isDeckDataSend ){
      return true;
    }

    // Returning false cancels this change. OnCardDeckSet repeats it with the stored target once
    // the server replies.
    ServiceLocator<CardMgr>.getInstance.OnCardDeckSetFunc += OnCardDeckSet;
    isDeckDataSend = false;

    nextSceneID = next_scene_id;
    nextPageID = next_page_id;
    nextPageData = next_page_data;
    nextRendition = rendition;
    return false;
  }

  void OpenNotCorrectRentalDeckError()
  {
    // All four error windows share a title and button label and differ only in the body string.
    errorWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 14));
    errorWindow.SetBodyText(StrTable.getString(StrTable.MAIN_ID.DECK, 100, 4));
    errorWindow.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12));
    errorWindow.Open();
  }

  void OpenNotCardOfAllError()
  {
    errorWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 14));
    errorWindow.SetBodyText(StrTable.getString(StrTable.MAIN_ID.DECK, 100, 0));
    errorWindow.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12));
    errorWindow.Open();
  }

  void OpenSameCardIDInCardsError()
  {
    errorWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 14));
    errorWindow.SetBodyText(StrTable.getString(StrTable.MAIN_ID.DECK, 100, 1));
    errorWindow.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12));
    errorWindow.Open();
  }

  void OpenLockArthurError()
  {
    errorWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 14));
    errorWindow.SetBodyText(StrTable.getString(StrTable.MAIN_ID.DECK, 100, 2));
    errorWindow.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12));
    errorWindow.Open();
  }

  void SetDeckMenuEvents()
  {
    var deckSlMenuUI = TSceneBaseBehaviourSingleton<DeckSl>.Instance.GetDeckSlMenuUI();
    // While the main menu is open the deck view's own buttons are hidden, and they come back when
    // it closes.
    mainMenu.menu_open_callback = deckSlMenuUI.CloseMenuUI;
    mainMenu.menu_close_callback = deckSlMenuUI.OpenMenuUI;
  }

  void SetInventoryMenuEvents()
  {
    // While the inventory is open, the menu toggles the inventory's menu instead of the deck
    // view's.
    mainMenu.menu_open_callback = cardInventory.CloseInventoryMenu;
    mainMenu.menu_close_callback = cardInventory.OpenInventoryMenu;
  }

  void ResetMainMenuEvents()
  {
    mainMenu.menu_open_callback = null;
    mainMenu.menu_close_callback = null;
    mainMenu.menu_scene_change_callback = null;
  }

  void RestartScript()
  {
    if (deckEditScriptor != null)
    {
      deckEditScriptor.pause(false);
    }
  }
}

/// <summary>
/// Hides and restores the deck view's mode button around the main menu and remembers whether the
/// status panel was open.
/// </summary>
[Serializable]
public class DeckSlMenuUI
{
  [SerializeField]
  private Animation viewModeChangeButtonAnimation;
  [SerializeField]
  public ui.common.MultiImageChangeButton viewChangeButton;

  private bool isOpenArthurStatus;

  public void OpenMenuUI()
  {
    viewModeChangeButtonAnimation.Play("Cmn_Std_In03_00");
    // Reopens the status panel only if it was open when the menu UI was last closed and is not
    // open now.
    if (isOpenArthurStatus && !TSceneBaseBehaviourSingleton<Menu>.Instance.status.is_open)
    {
      TSceneBaseBehaviourSingleton<Menu>.Instance.OpenStatus();
    }
  }

  public void CloseMenuUI()
  {
    viewModeChangeButtonAnimation.Play("Cmn_Std_Out03_00");
    // Records the status panel state at close time so that OpenMenuUI can restore it.
    isOpenArthurStatus = TSceneBaseBehaviourSingleton<Menu>.Instance.status.is_open;
  }
}

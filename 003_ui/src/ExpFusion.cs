/*
 * Runs the experience-fusion screen, where the player picks one base card and up to
 * Const.CARD_FUSION_ADD_CARD_MAX material cards from the card inventory, views their details, and
 * confirms warnings before the fusion request is sent. The selection lives in the shared
 * CardFusionDataPool: one base unique ID, plus two material arrays (unique IDs and card IDs) that
 * are read index by index. Awake starts the tutorial script and loads the warning windows
 * asynchronously. Start runs PretreatScene, which waits for CardMgr, then wires the menu and
 * inventory callbacks and plays the intro animation. While the inventory is open, the main menu
 * callbacks point at it; deciding or backing out points them back at the fusion menu. OnDestroy
 * deletes the pool and inventory settings unless the next scene is the stage, the PvP NPC start or
 * the fusion result.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using proto;
using ui.common;
using ui.card;
using fusion;
using menu;
using scene;
using tutorial;

public partial class ExpFusion : FusionSceneBase {
	/// <summary>
	/// Passed as the selectable count when the inventory opens for base selection, so exactly one
	/// base card can be chosen.
	/// </summary>
	private const int BaseSelectableNum = 1;

	/// <summary>
	/// Assigned in the load callback started from Awake; stays null until that runs, or if the load
	/// yields no object.
	/// </summary>
	private DeckCardUseCheckWindow deckUseCheckWindow;
	private ui.cmn.CmnWindow03 cautionWindow;
	/// <summary>
	/// Found by PretreatScene once the added CardInve scene is present; the back, decision and open
	/// handlers all use it after that point.
	/// </summary>
	private CardInventory cardInventory;
	private Menu mainMenu;
	/// <summary>
	/// Result of the last OnFusionButton check, kept so CheckOtherWarning can still read it after
	/// the deck-use window's OK is pressed.
	/// </summary>
	private List<WarningType> warningList;

	//	チュートリアルスクリプト
	private Scriptor expFusionScriptor;
	/// <summary>
	/// Set only when the base or material button starts a tutorial script; null otherwise, which
	/// RestartScript tolerates.
	/// </summary>
	private Scriptor baseSelectScriptor;
	private Scriptor materialSelectScriptor;

	[SerializeField]
	private ExpFusionUI fusionUI = new ExpFusionUI();

	/// <summary>
	/// The back key closes the topmost layer first: the card detail window, then the inventory, and
	/// only then the whole screen toward Home.
	/// </summary>
	public override void notifyBack() {
		//	カード情報表示を多重起動しない
		if (!TSceneBaseBehaviourSingleton<CardDetail>.Instance.is_hide) {
			TSceneBaseBehaviourSingleton<CardDetail>.Instance.notifyBack();
		}
		else if (cardInventory.IsOpen) {
			OnBackInventory();
		} else {
			OnHomeBackButton(null);
		}
	}

	/**
	 * 強化素材とするカードの情報を表示
	 * @param	index	データ参照元index指定
	 * @return	false:処理失敗
	 */
	public bool OpenMaterialCardInfo(int index) {
		if (!fusionUI.IsOpen) {
			return false;
		}
		var pool = ServiceLocator<CardFusionDataPool>.Instance;
		//	存在チェック
		if (pool.expMaterialUniqueIDArray.Length <= index) {
			return false;
		}

		//	ウィンドウを開けたので、閉じた時のユーザーインターフェイスの更新用のコールバックを登録する
		CardDetail.Instance.set_window_close_callback = OnCloseMaterialCardInfo;
		long uniqueID = pool.expMaterialUniqueIDArray[index];
		int empty_card_id = pool.expMaterialCardIDArray[index];
		// A unique ID of 0 falls back to the card ID at the same index, e.g. unique 0 and card ID
		// 5 looks up 5, while unique 9001 looks up 9001.
		var card_id = uniqueID != 0 ? uniqueID : empty_card_id;
		CardDetail.Instance.setParam(
			ServiceLocator<CardMgr>.Instance.GetCardInfoFromID(card_id),
			false, ARTHUR_TYPE.NULL, JOB_TYPE.NULL
		);
		CardDetail.Instance.openWindow(
			CardDetail.DecisionButtonType.None, true, 0, CardDetail.BackButtonType.Return
		);
		return true;
	}

	/// <summary>
	/// ベースとするカードの情報を表示
	/// </summary>
	/// <returns>表示できなかった場合は <c>false</c>、表示した場合は <c>true</c>。</returns>
	public bool OpenBaseCardInfo() {
		if (!fusionUI.IsOpen) {
			return false;
		}
		var pool = ServiceLocator<CardFusionDataPool>.Instance;
		//	ベースが登録されていないといけない
		if (pool.expBaseUniqueID == 0) {
			return false;
		}
		
		//	ウィンドウを開けたので、閉じた時のユーザーインターフェイスの更新用のコールバックを登録する
		CardDetail.Instance.set_window_close_callback = OnCloseCardInfo;
		CardDetail.Instance.setParam(
			ServiceLocator<CardMgr>.Instance.GetCardInfoFromUniqID(pool.expBaseUniqueID),
			false, ARTHUR_TYPE.NULL, JOB_TYPE.NULL
		);
		CardDetail.Instance.openWindow(
			CardDetail.DecisionButtonType.None, true, 0, CardDetail.BackButtonType.Return
		);

		return true;
	}
	

	#region MonoBehavior method.

	protected override void Awake() {
		base.Awake();
		// runScript returns null when no tutorial script plays; the ScriptPause signal lets the
		// script pause itself until RestartScript resumes it.
		expFusionScriptor = TSingleton<TutorialMgr>.Instance.runScript(TutorialKind.ExpFusion);
		//	スクリプトが再生されるようならポーズを追加しておく
		if (expFusionScriptor != null) {
			expFusionScriptor.AddSignalFunc("ScriptPause", s => s.pause(true));
		}

		//	カード選択に使うカードの数が足りない時等に使う警告ウィンドウ
		UIMgr.create2DAsync("Cmn_Window03", Global.ANCHOR.C, Global.LAYER.N,
		(GameObject obj) => {
			// A failed load leaves the window field null.
			if (obj == null) {
				return;
			}
			cautionWindow = obj.GetComponent<ui.cmn.CmnWindow03>();
			// Kept hidden until a warning needs it.
			obj.SetActive(false);
		}, this);
		UIMgr.create2DAsync("CardInve_DeckCheck", Global.ANCHOR.C, Global.LAYER.N,
		(GameObject obj) => {
			if (obj == null) {
				return;
			}
			deckUseCheckWindow = obj.GetComponent<ui.card.DeckCardUseCheckWindow>();
			obj.SetActive(false);
		}, this);

		//	所持カード情報の更新
		ServiceLocator<CardMgr>.Instance.CardShowSend();
	}

	protected override void Start() {
		base.Start();
		//	背景テクスチャ読み込み
		TextureMgr.loadAsyncSceneBg(
			"05_Image_Assets/bg/Bg_Cmn01",
			"Bg_Deck00/Bg_Deck00", this
		);
		//	シーンの前準備
		StartCoroutine("PretreatScene");
	}
	
	/// <summary>
	/// Adds the card inventory scene to those loaded alongside this one; PretreatScene later looks
	/// up its CardInventory.
	/// </summary>
	protected override void registAddScenes() {
		base.registAddScenes();
		
		//	カード一覧
		m_addscene_list.Add(new AddScene("CardInve",true));
	}

	protected override void PlayInAnimation() {
		fusionUI.Open();
	}

	/// <summary>
	/// Guarded so repeated calls, e.g. from SceneChangeProcess and OpenInventory, do not close an
	/// already closed UI.
	/// </summary>
	protected override void PlayOutAnimation() {
		if (fusionUI.IsOpen) {
			fusionUI.Close();
		}
	}

	#endregion

	#region CardInventory's method.

	/// <summary>
	/// Writes the selection into the shared CardInventorySettings, which the inventory reads when
	/// it opens; ToList gives the inventory new lists rather than the pool's arrays.
	/// </summary>
	protected override void OpenInventory(
		CardInventorySettings.InventoryMode inventory_mode,
		int selectable_num,
		long[] selected_uid_ary, int[] selected_cardid_ary) {
		var settings = ServiceLocator<CardInventorySettings>.Instance;
		settings.inventoryMode = inventory_mode;
		settings.isSelectMaterialMode = false;
		settings.selectableNum = selectable_num;
		settings.selectedUniqueIDList = selected_uid_ary.ToList();
		settings.selectedCardIDList = selected_cardid_ary.ToList();
		
		// Points the main menu at the inventory while it is shown; OnDecisionInventory and
		// OnBackInventory restore the fusion bindings.
		SetInventoryMenuEvents();

		//	背面カードを消す
		PlayOutAnimation();
		fusionUI.CloseMenuTitle();
		//	インベントリ開く
		cardInventory.Open();

		//	実行確認ウィンドウ等が開くので読み込んでおく
		RestartScript();
	}

	#endregion

	#region MonoBehavior method

	protected override void OnDestroy() {
		if (cautionWindow != null) {
			Destroy(cautionWindow.gameObject);
			cautionWindow = null;
		}

		//	複合シーンにイベントスクリプトのロード＆再生が必要になる可能性がある時、
		//	一時的にスクリプトを閉じている時等にこの処理を行う
		RestartScript();

		//	探索画面等へ移動する場合は強化用のデータを残す
		if (TSingleton<SimpleSceneMgr>.Instance.next_scene_id != (int)SCENE_ID.SCENE_STAGE
		    && TSingleton<SimpleSceneMgr>.Instance.next_scene_id != (int)SCENE_ID.SCENE_PVP_START_NPC
		    && TSingleton<SimpleSceneMgr>.Instance.next_scene_id != (int)SCENE_ID.SCENE_CARDFUSIONRESULT) {
			// Leaving for any other scene discards the selection and inventory settings; the three
			// listed destinations keep them for the return trip.
			FinalizeScene();
		}

		// Clears the menu callbacks so the Menu singleton no longer calls into this destroyed
		// object.
		ResetMainMenuEvents();
		fusionUI.Release();
		base.OnDestroy();
	}

	#endregion

	#region private method.
	//	シーンの前準備
	private IEnumerator PretreatScene() {
		// Checks once per frame until CardMgr is no longer busy, so the card list refreshed in
		// Awake is ready before the UI is built.
		while(ServiceLocator<CardMgr>.Instance.is_busy) {
			yield return null;
		}

		//	メニューコールバック登録
		mainMenu = TSceneBaseBehaviourSingleton<Menu>.Instance;
		// Lets the menu run this screen's closing steps when it changes scenes itself.
		mainMenu.menu_scene_change_callback = new Action(SceneChangeProcess);

		//	カード一覧用メニューコールバック登録
		SetFusionMenuEvents();

		fusionUI.Initialize();
		//	ビュー用ボタンのコールバック登録
		var view_change_button = fusionUI.viewModeChangeButton;
		view_change_button.OnChangeImageFunc += OnViewChangeButton;
		// The view mode starts at Rarity; OnViewChangeButton applies later changes.
		view_change_button.selectedIndex = (int)CardIcon20_00.ViewMode.Rarity;
		

		//	所持カード一覧表示用インベントリ
		cardInventory = UnityEngine.Object.FindObjectOfType(typeof(CardInventory)) as CardInventory;
		cardInventory.Initialize();
		cardInventory.OnInventoryDecisionFunc += OnDecisionInventory;
		cardInventory.OnInventoryBackFunc += OnBackInventory;
		// Clicks in other modes are left to the inventory, per the comment below.
		cardInventory.OnClickInventoryItemFunc += (index) => {
			var mode = cardInventory.CurrentInventoryMode;
			// Only in base selection does a single item click act as a decision; the other modes
			// handle the click in the inventory.
			if (mode == CardInventorySettings.InventoryMode.ExpBaseSelect) {
				cardInventory.Close();
				OnDecisionInventory();
			}
		};

		//	アニメーション開始
		fusionUI.UpdateUI();
		// Runs last, after every callback is registered, so the user cannot act on a half-wired
		// screen.
		PlayInAnimation();
	}

	private void SetFusionMenuEvents() {
		//	メニューウィンドウが開く・閉じた時に、合成画面のメニューを閉じる・開く
		mainMenu.menu_open_callback = fusionUI.CloseFusionMenu;
		mainMenu.menu_close_callback = fusionUI.OpenFusionMenu;
	}

	/// <summary>
	/// While the menu is open, the inventory stops taking input so the menu can be used.
	/// </summary>
	private void SetInventoryMenuEvents() {
		//	メニューウィンドウが開く・閉じた時に、所持カード一覧の入力を取らないようにすれば、
		//	メニューが操作可能になるのでイベント登録
		mainMenu.menu_open_callback = cardInventory.CloseInventoryMenu;
		mainMenu.menu_close_callback = cardInventory.OpenInventoryMenu;
	}

	//	基本選択ボタン
	private void OnBaseSelectButton(GameObject button) {
		if (!fusionUI.IsOpen) {
			return;
		}
		// The card ID array is zero-filled to the same length as the base ID array, keeping the
		// two selection lists in step.
		var pool = ServiceLocator<CardFusionDataPool>.Instance;
		//	インベントリを開く
		OpenInventory(
			CardInventorySettings.InventoryMode.ExpBaseSelect, BaseSelectableNum,
			pool.expBaseUniqueIDArray, new int[pool.expBaseUniqueIDArray.Length]
		);

		//	基本選択ボタン押下後のスクリプト再生用フラグ
		baseSelectScriptor = TSingleton<TutorialMgr>.Instance.runScript(TutorialKind.ExpFusion_BaseSelect);
		//	スクリプトが再生されるようならポーズを追加しておく
		if (baseSelectScriptor != null) {
			baseSelectScriptor.AddSignalFunc("ScriptPause", (s) => { s.pause(true); });
		}
	}

	//	素材選択ボタン
	private void OnMaterialSelectButton(GameObject button) {
		if (!fusionUI.IsOpen) {
			return;
		}
		// Materials pass both pool arrays, so slots with a unique ID of 0 keep their card IDs in
		// the inventory.
		var pool = ServiceLocator<CardFusionDataPool>.Instance;
		//	インベントリを開く
		OpenInventory(
			CardInventorySettings.InventoryMode.MaterialSelect, (int)Const.CARD_FUSION_ADD_CARD_MAX,
			pool.expMaterialUniqueIDArray, pool.expMaterialCardIDArray
		);

		//	素材選択ボタン押下後のスクリプト再生用フラグ
		materialSelectScriptor = TSingleton<TutorialMgr>.Instance.runScript(TutorialKind.ExpFusion_MaterialSelect);
		//	スクリプトが再生されるようならポーズを追加しておく
		if (materialSelectScriptor != null) {
			materialSelectScriptor.AddSignalFunc("ScriptPause", (s) => { s.pause(true); });
		}
	}

	//	基礎経験値カードの情報表示が閉じた時
	private void OnCloseCardInfo() {
		// Cleared so a later detail window opened from elsewhere does not trigger a fusion UI
		// refresh.
		CardDetail.Instance.set_window_close_callback = null;
		fusionUI.UpdateUI();
	}
	
	//	強化素材とするカードの情報表示が閉じた時
	private void OnCloseMaterialCardInfo() {
		//	ウィンドウを閉じるコールバックを外す
		CardDetail.Instance.set_window_close_callback = null;
		// Runs only when the card shown is locked at close; otherwise the selection is left as it
		// was.
		var pool = ServiceLocator<CardFusionDataPool>.Instance;
		//	ロックがかかってしまうなら
		if (CardDetail.Instance.card_info.is_lock != 0) {
			// Both arrays lose the same index here, so they stay in step.
			var ary = pool.expMaterialUniqueIDArray.ToList();
			// Only the first matching entry is dropped; nothing happens if the ID is
			// absent.
			int idx = ary.IndexOf(CardDetail.Instance.card_info.uniqid);
			// Example: unique IDs [10,20,30], card IDs [1,2,3], locked card 20 → idx 1 → [10,30]
			// and [1,3].
			if (idx >= 0) {
				ary.RemoveAt(idx);
				var cids = pool.expMaterialCardIDArray.ToList();
				// Guards against a card ID array shorter than the unique ID array.
				if (idx < cids.Count) {
					cids.RemoveAt(idx);
				}
				pool.expMaterialCardIDArray = cids.ToArray();
			}
			pool.expMaterialUniqueIDArray = ary.ToArray();
			//	ロックした事をベルトウィンドウで伝える
			UIMgr.create2DAsync("Cmn_Belt", Global.ANCHOR.C, Global.LAYER.N,
				(GameObject obj) => {
					if (obj == null) {
						return;
					}
					var window = obj.GetComponent<ui.cmn.CmnBeltWindow>();
					// A belt message tells the player the card was removed; it deletes itself when
					// its animation ends.
					window.SetText(StrTable.getString(StrTable.MAIN_ID.CARD_FUSION,0,30));
					window.deletedWithAnimationEnd = true;
				}, this);
			fusionUI.UpdateUI();
		}
	}
	
	//	カードが選択された時
	private void OnDecisionInventory() {
		// The selection is applied before locked cards are filtered, so newly picked locked cards
		// are also dropped.
		ApplyInventorySelectInfo();
		CheckSelectLockCard();
		cardInventory.Close();
		PlayInAnimation();
		fusionUI.OpenMenuTitle();
		fusionUI.UpdateUI();
		//	メインメニューボタンの設定を戻す
		SetFusionMenuEvents();
	}

	//	カード一覧を閉じた時
	private void OnBackInventory() {
		// Backing out applies no new selection but still filters locked cards from the current
		// one.
		CheckSelectLockCard();
		cardInventory.Close();
		PlayInAnimation();
		fusionUI.OpenMenuTitle();
		fusionUI.UpdateUI();
		//	メインメニューボタンの設定を戻す
		SetFusionMenuEvents();
	}

	/*
	 * 素材リストにロックカードが居たら除外する
	 */
	private void CheckSelectLockCard() {
		var pool = ServiceLocator<CardFusionDataPool>.Instance;
		var mgr = ServiceLocator<CardMgr>.Instance;
		var materialUIDs = new List<long>();
		var materialCIDs = new List<int>();
		// Iterates by the unique ID array's length and indexes the card ID array with the same i,
		// so the two arrays must be the same length.
		for (int i = 0, len = pool.expMaterialUniqueIDArray.Length; i < len; ++i) {
			int cid = pool.expMaterialCardIDArray[i];
			long uid = pool.expMaterialUniqueIDArray[i];
			long card_id = uid != 0 ? uid : cid;
			var param = mgr.GetCardInfoFromID(card_id);
			//	ロックされていないカードのみ残す
			if (param.is_lock == 0) {
				materialUIDs.Add(uid);
				materialCIDs.Add(cid);
			}
		}
		pool.expMaterialUniqueIDArray = materialUIDs.ToArray();
		pool.expMaterialCardIDArray = materialCIDs.ToArray();
	}

	/**
	 * 強化実行ボタンが押された時
	 */
	private void OnFusionButton(GameObject button) {
		if (!fusionUI.IsFusionable()) {
			return;
		}
		var fusion_param = ServiceLocator<CardFusionDataPool>.Instance;
		// The list is stored in a field so the deck-use OK handler can resume the remaining
		// checks.
		warningList = FusionChecker.GetExpFusionWarningList(
			fusion_param.expMaterialUniqueIDArray,
			fusion_param.expMaterialCardIDArray
		);

		//	探索デッキ使用時警告を出す
		if (warningList.Contains(WarningType.UseDeck)) {
			// Only the material unique IDs that CardMgr reports as in use are shown in the
			// deck-use window.
			var useDeckCardIDs = fusion_param.expMaterialUniqueIDArray
				.Where(uid => ServiceLocator<CardMgr>.Instance.isUseCard(uid)).ToArray();
			deckUseCheckWindow.SetDeckCardUniqIds(useDeckCardIDs);
			deckUseCheckWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 30));
			deckUseCheckWindow.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0));
			deckUseCheckWindow.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10));
			// Handlers are added on each open and removed by CancelDeckCardUseCautionButtonEvents
			// on either answer, so they do not pile up.
			deckUseCheckWindow.onLeftButtonFunc += OnDeckCardUseCautionWindowOk;
			deckUseCheckWindow.onRightButtonFunc += OnDeckCardUseCautionWindowNo;
			deckUseCheckWindow.notifyBackFunc += OnDeckCardUseCautionWindowNo;
			deckUseCheckWindow.Open(DeckCardUseCheckWindow.OpenMode.Material);
			// Other warnings and sending wait for the player's OK on the deck-use window.
			return;
		}

		CheckOtherWarning();
	}

	private void CheckOtherWarning() {
		// Any warning besides UseDeck, which was already confirmed, opens the caution window; an
		// empty list sends at once.
		if (warningList.Where(warning => warning != WarningType.UseDeck).Count() > 0) {
			//	警告が出るような条件なら表示する
			OpenCautionWindow(fusionUI.CreateCautionText(warningList));
		}
		else {
			//	警告がない場合はサーバーにデータ送信
			fusionUI.SendFusionInfo();
		}
	}

	/**
	 * 警告ウィンドウを開く
	 */
	private void OpenCautionWindow(string text) {
		cautionWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.CARD_FUSION,0,1));
		cautionWindow.SetBodyText(StrTable.convTag(text));
		cautionWindow.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON,0,0));
		cautionWindow.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON,0,10));
		// Removed again by CancelCautionButtonEvents after either answer, so each opening has
		// exactly one set of handlers.
		cautionWindow.onLeftButtonFunc += OnCautionWindowOk;
		cautionWindow.onRightButtonFunc += OnCautionWindowNo;
		cautionWindow.notifyBackFunc += OnCautionWindowNo;
		cautionWindow.Open();
	}

	//	探索使用中の警告のOKを押した時
	private void OnDeckCardUseCautionWindowOk() {
		deckUseCheckWindow.Close();
		CancelDeckCardUseCautionButtonEvents();
		// The OK continues to the remaining warnings rather than sending directly.
		CheckOtherWarning();
	}
	
	//	探索使用中の警告のNOを押した時
	private void OnDeckCardUseCautionWindowNo() {
		deckUseCheckWindow.Close();
		CancelDeckCardUseCautionButtonEvents();
	}

	//	警告ウィンドウのOKを押した時
	private void OnCautionWindowOk() {
		cautionWindow.Close();
		// The fusion data is sent before the handlers are detached; No closes without sending.
		fusionUI.SendFusionInfo();
		CancelCautionButtonEvents();
	}

	//	警告ウィンドウのNOを押した時
	private void OnCautionWindowNo() {
		cautionWindow.Close();
		CancelCautionButtonEvents();
	}

	private void CancelDeckCardUseCautionButtonEvents() {
		deckUseCheckWindow.onLeftButtonFunc -= OnDeckCardUseCautionWindowOk;
		deckUseCheckWindow.onRightButtonFunc -= OnDeckCardUseCautionWindowNo;
		deckUseCheckWindow.notifyBackFunc -= OnDeckCardUseCautionWindowNo;
	}

	private void CancelCautionButtonEvents() {
		cautionWindow.onLeftButtonFunc -= OnCautionWindowOk;
		cautionWindow.onRightButtonFunc -= OnCautionWindowNo;
		cautionWindow.notifyBackFunc -= OnCautionWindowNo;
	}

	//	ビューモードが変更された時
	private void OnViewChangeButton(int selected_index) {
		// The selected index is cast straight to ViewMode, so button order must match the enum.
		fusionUI.ChangeViewMode((CardIcon20_00.ViewMode)selected_index);
	}

	//	強化・合成画面が終了する時の処理
	private void OnHomeBackButton(GameObject button) {	
		// Releases the menu callbacks and closes the UI before the next scene is chosen.
		SceneChangeProcess();
		// Exit always goes Home; OnDestroy then clears the fusion data since that is not the stage
		// or the arena.
		TSingleton<SimpleSceneMgr>.Instance.setNextSceneID((int)SCENE_ID.SCENE_HOME, 0);
	}
	
	//	完全に閉じる時の処理
	private void FinalizeScene() {
		// Deleting both singletons discards the current base and material selection.
		ServiceLocator<CardInventorySettings>.delete();
		ServiceLocator<CardFusionDataPool>.delete();
	}

	/**
	 * この画面を閉じる時の処理
	 */
	private void SceneChangeProcess() {
		ResetMainMenuEvents();
		PlayOutAnimation();
	}

	/**
	 * メニューコールバックの登録解除
	 */
	private void ResetMainMenuEvents() {
		// mainMenu is null until PretreatScene assigns it, e.g. when the scene is destroyed early.
		if (mainMenu == null) {
			return;
		}
		mainMenu.menu_open_callback = null;
		mainMenu.menu_close_callback = null;
		mainMenu.menu_scene_change_callback = null;
	}
	
	/**
	 * 一時停止中のスクリプトを再開する
	 */
	private void RestartScript() {
		// Resumes every tutorial script that paused on ScriptPause; scripts that never started are
		// null and skipped.
		if (expFusionScriptor != null) {
			expFusionScriptor.pause(false);
		}
		if (baseSelectScriptor != null) {
			baseSelectScriptor.pause(false);
		}
		if (materialSelectScriptor != null) {
			materialSelectScriptor.pause(false);
		}
	}
	#endregion
}

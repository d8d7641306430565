/*
 * Runs the card selling screen: it loads the card inventory as an extra scene, waits for card data
 * and the loader, then plays the entry animations. A toggle switches the inventory between
 * browsing and sell-select mode, and OnSellButton checks the selection held in the shared
 * CardInventorySettings through a chain of error, deck-use and caution windows before the confirm
 * window opens. Confirming sends the selected unique IDs and stackable card IDs to the server. A
 * successful reply updates gold, card count and local card data, clears the selection, and shows a
 * belt window with the gold earned, held back until the confirm window has finished closing.
 * Leaving clears the main menu callbacks and plays the out animations, and OnDestroy destroys the
 * created windows and unsubscribes from the sell reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/*===========================================================================*/
/**
 * Neo Step5 カード売却シーン
 */
public class CardSell : SceneBaseBehaviour
{
	///モード変更ボタン
	[SerializeField] Animation modeChangeButtonAnimation;
	/// <summary>
	/// Its state picks the inventory mode: Selected means plain inventory, Unselected means sell
	/// selection.
	/// </summary>
	[SerializeField] ui.common.ToggleSprite modeChangeButton;

	///ホームバックボタン
	[SerializeField] GameObject homeBackButton;
	///サイドレイアウト
	[SerializeField] SideLayout sideLayout;
	
	/// カードインベントリ
	private CardInventory _cardInventory = null;
	/// 警告ウィンドウ
	private ui.cmn.CmnWindow03 _cautionWindow = null;
	/// 売却確認ウィンドウ
	private ui.card.CardSellCheckWindow _sellCheckWindow = null;
	/// 売却完了ベルトウィンドウ
	private ui.cmn.CmnBeltWindow _sellResultBeltWindow = null;
	/// メインメニュー
	private menu.Menu _main_menu = null;
	
	/// <summary>
	/// Holds the action that opens the sale result belt when the server reply arrives while the
	/// confirm window is still open; OnClosedConfirmWindow runs it once and then clears it.
	/// </summary>
	event Action OpenSellBeltWindowFunc = null;
	
	/// <summary>
	/// Written into the shared inventory settings as the number of cards that can be selected for
	/// one sale.
	/// </summary>
	private readonly int SellSelectableMaxNum = 10;

	/*-----------------------------------------------------------------------*/
	//追加読み込み
	protected override void registAddScenes()
	{
		// The base list is kept, and the inventory scene is added so that PretreatScene can find
		// its CardInventory component.
		base.registAddScenes();
		
		//カードインベントリ
		this.m_addscene_list.Add(new AddScene("CardInve"));
	}

	/*-----------------------------------------------------------------------*/
	//初期化処理
	protected override void Start()
	{
		base.Start();
		
		TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Cmn00", "Bg_CardSell00/Bg_CardSell00", this);
		
		// Started by name, so the string must match the coroutine method below.
		this.StartCoroutine("PretreatScene");
	}

	/*-----------------------------------------------------------------------*/
	/**
	 * 諸々の前処理
	 */
	private IEnumerator PretreatScene()
	{
		// カード情報要求送信
		ServiceLocator<CardMgr>.Instance.CardShowSend();
		// The inventory is set up only after the card list request has finished, so it does not
		// build from stale card data.
		while (ServiceLocator<CardMgr>.Instance.is_busy)
		{
			yield return true;
		}
		
		// These shared settings are also read later by OnSellButton and OpenConfirmWindow, which
		// take the selected IDs from the same instance.
		ServiceLocator<CardInventorySettings>.Instance.inventoryMode = CardInventorySettings.InventoryMode.Inventory;
		ServiceLocator<CardInventorySettings>.Instance.selectableNum = this.SellSelectableMaxNum;
		
		// The component comes from the added inventory scene; if none is found the cast yields
		// null and the next call throws.
		this._cardInventory = UnityEngine.Object.FindObjectOfType(typeof(CardInventory)) as CardInventory;
		this._cardInventory.Initialize();
		
		this._main_menu = TSceneBaseBehaviourSingleton<menu.Menu>.Instance;
		// Opening the main menu hides the inventory menu and closing it shows it again;
		// ResetMainMenuEvents clears all three hooks before this scene leaves.
		this._main_menu.menu_open_callback = this._cardInventory.CloseInventoryMenu;
		this._main_menu.menu_close_callback = this._cardInventory.OpenInventoryMenu;
		this._main_menu.menu_scene_change_callback = this.SceneChangeProcess;
		
		// The window is built asynchronously, so _sellCheckWindow stays null until this callback
		// runs; a null object leaves the field unset.
		UIMgr.create2DAsync("CardInve_SellCheck", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject obj)
		{
			if (obj == null)
			{ return; }

			this._sellCheckWindow = obj.GetComponent<ui.card.CardSellCheckWindow>();
			this._sellCheckWindow.Initialize();
			obj.SetActive(false);
		}, this);
		
		this.modeChangeButton.OnStateChangedFunc += delegate(ui.common.ToggleBase toggle)
		{
			this.sideLayout.ChangeLayout(this);
			
			// Any toggle state other than Selected or Unselected keeps the default inventory mode.
			CardInventorySettings.InventoryMode mode = CardInventorySettings.InventoryMode.Inventory;
			if (toggle.toggleState == ui.common.ToggleState.Selected)
			{
				mode = CardInventorySettings.InventoryMode.Inventory;
			}
			else if (toggle.toggleState == ui.common.ToggleState.Unselected)
			{
				mode = CardInventorySettings.InventoryMode.SellSelect;
			}
			
			this._cardInventory.ChangeInventoryMode(mode);
		};
		
		
		// 売却完了ベルトウィンドウ
		UIMgr.create2DAsync("Cmn_Belt", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject obj)
		{
			if (obj == null)
			{ return; }

			this._sellResultBeltWindow = obj.GetComponent<ui.cmn.CmnBeltWindow>();
			obj.SetActive(false);
		}, this);
		
		// 警告ウィンドウ
		UIMgr.create2DAsync("Cmn_Window03", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject obj)
		{
			if (obj == null)
			{ return; }

			this._cautionWindow = obj.GetComponent<ui.cmn.CmnWindow03>();
			obj.SetActive(false);
		}, this);


		// The entry animation waits for the loader, so input is not possible while assets are
		// still loading.
		CardSellSender.Initialize();

		
		// ローディング中は何もさせない
		while (ServiceLocator<Loader>.Instance.isBusy)
		{
			yield return null;
		}
		
		this.PlayInAnimation();
	}
	
	/*-----------------------------------------------------------------------*/
	/**
	 * ハードウェア側からの通知があった時
	 */
	public override void notifyBack()
	{
		// While the card detail view is showing, the back key goes to that view only and the scene
		// stays open.
		if (TSceneBaseBehaviourSingleton<CardDetail>.Instance.is_hide == false)
		{
			//詳細写しているのでそっち処理して終わり
			TSceneBaseBehaviourSingleton<CardDetail>.Instance.notifyBack();
			
			return;
		}
		OnHomeButton(null);
	}
	
	/*-----------------------------------------------------------------------*/
	// シーンインのアニメーションを再生させる
	private void PlayInAnimation()
	{
		this._cardInventory.Open();
		this.sideLayout.PlayInAnimation(this);
		this.homeBackButton.animation.Play("Cmn_Std_In02_00");
		this.modeChangeButtonAnimation.Play("Cmn_Std_In02_00");
	}
	
	//---------------------------------------------------------
	// シーンアウトのアニメーションを再生させる
	private void PlayOutAnimation()
	{
		this._cardInventory.Close();
		this.sideLayout.PlayOutAnimation(this);
		this.homeBackButton.animation.Play("Cmn_Std_Out02_00");
		this.modeChangeButtonAnimation.Play("Cmn_Std_Out02_00");
	}
	
	//---------------------------------------------------------
	// 売却ボタンが押された時に呼ばれる
	private void OnSellButton(GameObject button)
	{
		// A snapshot of the selection; the window callbacks below capture this array rather than
		// reading the live list again.
		long[] sell_uids = ServiceLocator<CardInventorySettings>.Instance.selectedUniqueIDList.ToArray();
		
		// 売却対象カードの最大数チェック
		if (CardUtility.GetCardTypeNum(sell_uids) < SellSelectableMaxNum)
		{
			UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject obj)
			{
				if (obj == null)
				{ return; }

				ui.cmn.CmnWindow06 error_window = obj.GetComponent<ui.cmn.CmnWindow06>();
				error_window.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 14));
				error_window.SetBodyText(StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 50, 0)));
				error_window.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 2));

				error_window.onCenterButtonFunc += delegate()
				{
					error_window.Close();
				};

				error_window.notifyBackFunc += delegate()
				{
					error_window.Close();
				};

				error_window.endedCloseAnimationFunc += delegate()
				{
					// Each error window is destroyed only after its close animation ends, so every
					// press creates and removes its own instance.
					UnityEngine.Object.Destroy(obj);
				};
				
				error_window.Open();
			}, this);
			
			return;
		}
		
		// No sale happens when the selection is empty; an error window is shown instead.
		if (CardSellChecker.IsEmptyCards(sell_uids))
		{
			UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject obj)
			{
				if (obj == null)
				{ return; }

				ui.cmn.CmnWindow06 error_window = obj.GetComponent<ui.cmn.CmnWindow06>();
				error_window.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 14));
				error_window.SetBodyText(StrTable.getString(StrTable.MAIN_ID.CARD_SELL, 200, 0));
				error_window.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12));

				error_window.onCenterButtonFunc += delegate()
				{
					error_window.Close();
				};

				error_window.notifyBackFunc += delegate()
				{
					error_window.Close();
				};

				error_window.endedCloseAnimationFunc += delegate()
				{
					UnityEngine.Object.Destroy(obj);
				};
				
				error_window.Open();
			}, this);
			
			return;
		}
		
		// Locked cards block the sale with their own error message.
		if (CardSellChecker.IsLockInCards(sell_uids))
		{
			UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject obj)
			{
				if (obj == null)
				{ return; }

				ui.cmn.CmnWindow06 error_window = obj.GetComponent<ui.cmn.CmnWindow06>();
				error_window.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 14));
				error_window.SetBodyText(StrTable.getString(StrTable.MAIN_ID.CARD_SELL, 200, 1));
				error_window.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12));

				error_window.onCenterButtonFunc += delegate()
				{
					error_window.Close();
				};

				error_window.notifyBackFunc += delegate()
				{
					error_window.Close();
				};

				error_window.endedCloseAnimationFunc += delegate()
				{
					UnityEngine.Object.Destroy(obj);
				};
				
				error_window.Open();
			}, this);
			
			return;
		}
		
		// デッキに含まれているカードチェック
		// 売却対象にデッキカードが含まれている場合、一つでもデッキに入っているカードならば
		// 専用警告ウィンドウを開く。
		if (CardSellChecker.IsExistsCardInDeck(sell_uids))
		{
			UIMgr.create2DAsync("CardInve_DeckCheck", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject obj)
			{
				if (obj == null)
				{ return; }

				ui.card.DeckCardUseCheckWindow warning_window = obj.GetComponent<ui.card.DeckCardUseCheckWindow>();
				warning_window.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 30));
				warning_window.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0));
				warning_window.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10));

				warning_window.onLeftButtonFunc += delegate()
				{
					warning_window.Close();
					
					string caution_text = CardSellChecker.CreateCautionText(sell_uids);
					
					if (string.IsNullOrEmpty(caution_text) == false)
					{
						this.OpenCautionWindow(caution_text);
					}
					else
					{
						this.OpenConfirmWindow();
					}
				};

				warning_window.onRightButtonFunc += delegate()
				{
					warning_window.Close();
				};

				warning_window.notifyBackFunc += delegate()
				{
					warning_window.Close();
				};

				warning_window.endedCloseAnimationFunc += delegate()
				{
					UnityEngine.Object.Destroy(obj);
				};
				
				// Only the selected IDs that a deck uses are passed in, so the window lists just
				// those cards.
				warning_window.SetDeckCardUniqIds(sell_uids.Where(uid => ServiceLocator<CardMgr>.Instance.isUseCard(uid)).ToArray());
				warning_window.Open(ui.card.DeckCardUseCheckWindow.OpenMode.Sell);
			}, this);
			
			return;
		}
		
		// With no deck cards, a non-empty caution text goes through the caution window first;
		// otherwise the confirm window opens at once.
		string text = CardSellChecker.CreateCautionText(sell_uids);
		
		if (string.IsNullOrEmpty(text) == false)
		{
			this.OpenCautionWindow(text);
		}
		else
		{
			this.OpenConfirmWindow();
		}
	}
	
	/// 警告ウィンドウを開きます
	private void OpenCautionWindow(string caution_text)
	{
		// The body text is a header line, a blank line, the caution text built for the selection,
		// a newline, then a footer line.
		caution_text = StrTable.getString(221, 20, 11)
					 + "\n\n"
					 + caution_text
					 + "\n"
					 + StrTable.getString(221, 20, 16)
					 ;
		
		this._cautionWindow.SetTitleText(StrTable.getString(221, 20, 10));
		this._cautionWindow.SetBodyText(caution_text);
		this._cautionWindow.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10));
		this._cautionWindow.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0));
		
		// The caution window is shared and reused, so these handlers are added on each open and
		// removed again in CloseCautionWindow.
		this._cautionWindow.onLeftButtonFunc += this.OnCautionOkButton;
		this._cautionWindow.onRightButtonFunc += this.OnCautionNoButton;
		this._cautionWindow.notifyBackFunc += this.OnCautionNoButton;
		this._cautionWindow.Open();
	}
	
	/// 警告ウィンドウを閉じます
	private void CloseCautionWindow()
	{
		this._cautionWindow.onLeftButtonFunc -= this.OnCautionOkButton;
		this._cautionWindow.onRightButtonFunc -= this.OnCautionNoButton;
		this._cautionWindow.Close();
	}
	
	/// 警告ウィンドウでOKを押したときの処理
	private void OnCautionOkButton()
	{
		// Subscribed before closing, so the confirm window opens only once the caution window's
		// close animation has ended.
		this._cautionWindow.endedCloseAnimationFunc += this.OpenConfirmWindowDelegate;
		this.CloseCautionWindow();
	}
	
	/// 警告ウィンドウでOKを押したときの子処理
	private void OpenConfirmWindowDelegate()
	{
		// The handler removes itself, so later closes of the caution window do not open the
		// confirm window again.
		this._cautionWindow.endedCloseAnimationFunc -= this.OpenConfirmWindowDelegate;
		this.OpenConfirmWindow();
	}
	
	/// 警告ウィンドウでNOを押したときの処理
	private void OnCautionNoButton()
	{
		this.CloseCautionWindow();
	}
	
	/// 売却確認ウィンドウを開きます
	private void OpenConfirmWindow()
	{
		CardInventorySettings instance = ServiceLocator<CardInventorySettings>.Instance;
		// Both the unique ID list and the card ID list are handed over, so the window can show
		// both kinds of selected card.
		this._sellCheckWindow.SetSellCardIDArray(instance.selectedUniqueIDList.ToArray(), instance.selectedCardIDList.ToArray());
		this._sellCheckWindow.onLeftButtonFunc += this.OnSellConfirmOkButton;
		this._sellCheckWindow.onRightButtonFunc += this.OnSellConfirmNoButton;
		this._sellCheckWindow.notifyBackFunc += this.OnSellConfirmNoButton;
		this._sellCheckWindow.Open();
	}
	
	/// 売却確認ウィンドウを閉じる
	private void CloseConfirmWindow()
	{
		// Handler cleanup and the deferred belt window wait for the close animation to end.
		this._sellCheckWindow.endedCloseAnimationFunc += this.OnClosedConfirmWindow;
		this._sellCheckWindow.Close();
	}
	
	/// 売却確認ウィンドウが閉まったときの処理
	private void OnClosedConfirmWindow()
	{
		this._sellCheckWindow.onLeftButtonFunc -= this.OnSellConfirmOkButton;
		this._sellCheckWindow.onRightButtonFunc -= this.OnSellConfirmNoButton;
		this._sellCheckWindow.notifyBackFunc -= this.OnSellConfirmNoButton;
		
		this._sellCheckWindow.endedCloseAnimationFunc -= this.OnClosedConfirmWindow;
		
		// Set only when the sell reply arrived while this window was still open; it is cleared
		// after running so that it fires once.
		if (OpenSellBeltWindowFunc != null)
		{
			OpenSellBeltWindowFunc();
		}
		
		OpenSellBeltWindowFunc = null;
	}
	
	/// 売却確認ウィンドウでOKのボタンが押されたときのコールバック
	private void OnSellConfirmOkButton()
	{
		this.CloseConfirmWindow();
		
		// The handler is registered once at a time and removed when this scene is destroyed.
		CardSellSender.cardSellReceiveFunc -= this.OnCardSellReceive;
		CardSellSender.cardSellReceiveFunc += this.OnCardSellReceive;
		// The request goes out after the close has started, and the reply may arrive before or
		// after the close animation ends.
		this.SendCardSell();
	}
	
	/// 売却結果受信時の処理
	private void OnCardSellReceive(proto.CardSellReceiveData receive_data, proto.CommonReceiveData receive_cmndata)
	{
			// On a server error only the error dialog is shown; gold, card data and the selection
			// are all left as they were.
			if (receive_cmndata.res_code != (int)SV_ERR.NONE)
			{
				TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(ref receive_cmndata);
				return;
			}
			
			// The card count is overwritten with the server's value, while gold is increased by
			// the amount the sale earned.
			TSingleton<GameMgr>.getInstance.user_info.card_num = receive_data.card_num;
			TSingleton<GameMgr>.getInstance.user_info.gold += receive_data.get_gold;
			CardMgr     card_mgr     = ServiceLocator<CardMgr>.Instance;
			CardInventorySettings instance  = ServiceLocator<CardInventorySettings>.Instance;
			
				// Unique IDs are removed one by one, and then card IDs are removed one copy for
				// each list entry, so an ID listed twice loses two copies.
				foreach (long uid in instance.selectedUniqueIDList)
				{
					card_mgr.removeCardData(uid);
				}
				instance.ClearSelectedUniqueID();

				foreach (int id in instance.selectedCardIDList)
				{
					card_mgr.removeCardData(id, 1);
				}
				instance.ClearSelectedCardID();
			
			// The decks are replaced from the reply, since a sold card may have been a deck
			// member.
			card_mgr.replaceDeckInfos(receive_data.decks);
			
			// The index list is rebuilt before the refresh so that the view no longer refers to
			// removed cards.
			this._cardInventory.RecreateCardIndexList();	//念の為
			this._cardInventory.UpdateInventory();


			// 売却完了ウィンドウを開くアクション
			// 売却確認ウィンドウが閉じてから開くようにしたいのでチェックを行う。
			if (this._sellCheckWindow.isOpen)
			{
				this.OpenSellBeltWindowFunc += () => this.OpenSellResultBeltWindow(receive_data.get_gold);
			}
			else
			{
				this.OpenSellResultBeltWindow(receive_data.get_gold);
			}
	}
	
	/// 売却リクエスト送信
	private void SendCardSell()
	{

		
		//送信用に分離
		CardInventorySettings invSet = ServiceLocator<CardInventorySettings>.Instance;
		// Zero unique IDs are dropped from the request.
		List<long> uidList = invSet.selectedUniqueIDList.FindAll(id => id != 0);
		List<int> cdList = invSet.selectedCardIDList.FindAll(id =>
		{
			CardCsvData c = TSingleton<CardDataContainer>.getInstance.getCardCsvData(id);
			// Only card IDs whose card data has is_stack of 1 or more are sent as stacked sells.
			if (c.is_stack >= 1)
			{
				return true;
			}
			return false;
		});
		
		CardSellSender.CardSellSend(uidList.ToArray(), cdList.ToArray());
	}
	
	/// 売却完了ベルトウィンドウを開きます
	private void OpenSellResultBeltWindow(int sell_price)
	{
		_sellResultBeltWindow.gameObject.SetActive(true);
		// The gold amount earned from the sale is formatted into the belt text.
		_sellResultBeltWindow.SetText(StrTable.format(221, 20, 3, sell_price));
		_sellResultBeltWindow.gameObject.animation.Play();
	}
	
	/// 売却確認ウィンドウでCANCELが押されたときのコールバック
	private void OnSellConfirmNoButton()
	{
		this.CloseConfirmWindow();
	}
	
	/// モード変更ボタン
	private void OnModeChangeButton()
	{
		Dbg.LogWarning("Mode Change");
	}
	
	// ---------------------------------------------------------
	// ホームへ戻るボタンが押された時に呼ばれる
	private void OnHomeButton(GameObject button)
	{
		// The out animation starts and the menu hooks are cleared before the next scene ID is set.
		this.SceneChangeProcess();
		
		TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID(1);
	}
	
	// ---------------------------------------------------------
	// シーン遷移直前の準備を行う
	private void SceneChangeProcess()
	{
		// The menu hooks are cleared first, so menu open or close during the out animation no
		// longer touches the inventory.
		this.ResetMainMenuEvents();
		this.PlayOutAnimation();
	}
	
	// ---------------------------------------------------------
	// メインメニューのイベントをリセットする
	private void ResetMainMenuEvents()
	{
		if (this._main_menu == null)
		{ return; }
		
		this._main_menu.menu_open_callback = null;
		this._main_menu.menu_close_callback = null;
		this._main_menu.menu_scene_change_callback = null;
	}

	//-----------------------------------------------------------------------
	// 開放時の処理
	protected override void OnDestroy()
	{
		// Each window may still be null if its async creation has not completed, hence the
		// separate checks.
		if (this._cautionWindow != null)
		{
			UnityEngine.Object.Destroy(this._cautionWindow.gameObject);
			this._cautionWindow = null;
		}
		
		if (this._sellResultBeltWindow != null)
		{
			UnityEngine.Object.Destroy(this._sellResultBeltWindow.gameObject);
			this._sellResultBeltWindow = null;
		}
		
		if (this._sellCheckWindow != null)
		{
			UnityEngine.Object.Destroy(this._sellCheckWindow.gameObject);
			this._sellCheckWindow = null;
		}
		
		// Unsubscribing here ensures a sell reply that arrives after this scene is gone does not
		// call into it.
		CardSellSender.cardSellReceiveFunc -= this.OnCardSellReceive;
		
		this.ResetMainMenuEvents();
		this._main_menu = null;
		
		// The shared inventory settings, with their mode and selections, are discarded together
		// with the scene.
		ServiceLocator<CardInventorySettings>.delete();
		
		base.OnDestroy();
	}
}

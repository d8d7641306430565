/*
 * Runs the PvP deck selection as two pages tracked in m_page: the deck page (DeckSl) and the team
 * partner page (TeamSlPl). When the card scene reports it has loaded, onCardShow hooks the buttons
 * of both scenes and sends the show request. The reply switches TeamSlPl to PVP mode and opens the
 * deck page. Confirming a deck opens the partner page, and confirming partners sends the start
 * request, which on success queues the battle scene. m_is_busy stays true while either request is
 * pending, so notifyBack ignores presses until the reply arrives.
 */
using System;
using battle;
using proto;
using scene;
using UnityEngine;

//===============================
// PvPデッキ選択画面
//===============================
public class PvPStNPC : TPvPStSingleton<PvPStNPC>
{
	// PAGE種別 .
	private enum PAGE
	{
		DeckSl,	// デッキ選択 .
		SlPl,	// チームデッキ選択 .
	}
	
	// メンバ変数 .
	private bool					m_is_busy;			// 読込中フラグ .
	
	//------------------------------.
	private PAGE					m_page;				// 現在の画面の状態 .
	
	//------------------------------.
	// 生成 .
	public PvPStNPC() {	}
	
	//------------------------------.
	// シーン登録 .
	protected override void registAddScenes()
	{
		base.registAddScenes();
		// The base registrations run first, then TeamSlPl is appended so the partner scene is
		// loaded together with this one.
		m_addscene_list.Add(new SceneBaseBehaviour.AddScene("TeamSlPl",true));
	}
	
	//------------------------------.
	// ページ更新 .
	public override void notifyUpdatePage()
	{
		// A page refresh always falls back to the deck page through goToTopPage.
		goToTopPage();
	}
	
	//------------------------------.
	// 戻る通知 .
	public override void notifyBack()
	{
		// Back presses are dropped while a show or start request is pending.
		if (m_is_busy) return;
		// 簡易的に現在の処理を判別 .
		switch (m_page)
		{
		case PAGE.DeckSl:
			// While the card detail is open, back is forwarded to it and only closes the detail.
			// When the detail is hidden, back leaves the deck page for home.
			if (TSceneBaseBehaviourSingleton<CardDetail>.Instance.is_hide)
			{
				onDeckBack();
			}
			else
			{
				TSceneBaseBehaviourSingleton<CardDetail>.Instance.notifyBack();
			}
			break;
		case PAGE.SlPl:
			onPartnerBack();
			break;
		}
	}
	
	//------------------------------.
	// カード表示中のシーン読込通知 .
	protected override void onCardShow(bool res)
	{
		base.onCardShow(res);
		// If loading failed, no callbacks are hooked and no show request is sent, so the deck page
		// is never opened.
		if (!res) return;
		// Delegate .
		TSceneBaseBehaviourSingleton<DeckSl>.Instance.ok_btn.click_callback += onDeckOK;
		TSceneBaseBehaviourSingleton<DeckSl>.Instance.back_btn.click_callback += onDeckBack;
		//
		TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.next_callback		+= onPartnerOK;
		TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.return_callback		+= onPartnerBack;		// 戻る .
		// 戻るボタン表示 .
		TSceneBaseBehaviourSingleton<DeckSl>.Instance.back_btn.ChangeSprite(DeckSlBackBtn.SPRITE.Home);
		//
		TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.SetArthurPartnerInfoMyDeckOnly();
		// Proto . Pvp表示 .
		showSend();
	}
	
	//------------------------------.
	// 最前画面に戻す .
	protected override void goToTopPage()
	{
		// On the deck page nothing changes. From the partner page, TeamSlPl is closed and the deck
		// page is reopened.
		switch (m_page)
		{
		case PAGE.DeckSl:
			break;
		case PAGE.SlPl:
			// カード > チーム選択 > 戻る時 .
			TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.Close();
			m_page = PAGE.DeckSl;
			openDeck();
			break;
		default:
			break;
		}
	}
	
//=========================
// Proto.
//=========================
	//---------------------.
	// Pvp表示リクエスト .
	private void showSend()
	{
		m_is_busy = true;
		// The reply clears the busy flag first. A protocol error stops here without opening
		// anything. A non-success result shows an error dialog, and the code still goes on to set
		// the mode and open the deck page.
		TSingleton<PvPMgr>.Instance.pvpShow((cmndata)=>{
			m_is_busy = false;
			if(checkProtoShowError(cmndata)) return;
			if(TSingleton<PvPMgr>.Instance.mp_pvp_show_data.result != (int)PvpShowResult.SUCCESS)
			{
				// 結果がエラーの場合 .
				int err_num = Mathf.Abs(TSingleton<PvPMgr>.Instance.mp_pvp_show_data.result);
				string mess = StrTable.getString(StrTable.MAIN_ID.PVP,(int)StrTable.PVP_SUB_ID.SHOW_01,err_num);
				TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(mess,DialogMgr.ERROR_DIALOG_CB.CLOSE);
			}
			// データ更新 .
			TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.setMode(TeamSlPl.MODE.PVP);
			// 開く .
			openDeck();
			// 英霊取得 ※ 基本使用しない .
			TSceneBaseBehaviourSingleton<DeckSl>.Instance.SetArthurLimit(ARTHUR_TYPE.NULL);
		});
	}
	
	//---------------------.
	// Pvp開始リクエスト .
	private void startSend(PVP_BATTLE_TYPE pvp_type,ref TeamSlPl.PartnerData[] partnaers)
	{
		m_is_busy = true;
		// The chosen partners are passed by ref straight to PvPMgr together with the battle type.
		TSingleton<PvPMgr>.Instance.pvpStartSend(pvp_type,ref partnaers
				,(cmndata)=>{
			m_is_busy = false;
			if(checkProtoStartError(cmndata)) return;
			if(TSingleton<PvPMgr>.Instance.mp_pvp_start_data.result == (int)PvpStartResult.SUCCESS)
			{
				// シーン移動 > PVP .
				BATTLE5_MODE battle_mode = BATTLE5_MODE.PVP;
				// The battle scene is entered at page 0, with PVP as its mode argument.
				int			page		 = 0;			// ページは先頭 .
				SimpleSceneMgr.getInstance.setNextSceneID((int)SCENE_ID.SCENE_BATTLE, (int)battle_mode,page, SimpleSceneMgr.RENDITION.ONEWAY );
			}
			else
			{
				// 結果がエラーの場合 .
				int err_num = Mathf.Abs(TSingleton<PvPMgr>.Instance.mp_pvp_start_data.result);
				string mess = StrTable.getString(StrTable.MAIN_ID.PVP,(int)StrTable.PVP_SUB_ID.START_01,err_num);
				TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(mess,DialogMgr.ERROR_DIALOG_CB.CLOSE);
			}
		});
	}

	//---------------------.
	// PvPデッキ情報リクエスト用データ生成 .
	private PvpDeckInfo createPvPDeckInfo(sbyte arthur_type,sbyte deck_idx)
	{
		PvpDeckInfo info = new PvpDeckInfo();
		// 英霊 .
		info.arthur_type = info.job_type  = arthur_type;				// API 仕様によると、strings版を設定と書いてあるがnumberの型 . 令16/05/16 .
		DeckInfo deckInfo = ServiceLocator<CardMgr>.getInstance.GetDeckInfo(arthur_type,deck_idx);	// 指定の英霊取得.
		// If no deck exists for this type and index, card_uniqid keeps its default value.
		if (deckInfo != null)
		{
			// プロトの仕様上、arthur/memberを別々に送ると鯖側でペア解析しなくて負荷になる為、ここで別クラスで送る .  ※バトルサーバー側は逆に解析不可.
			info.card_uniqid = deckInfo.card_uniqid;
		}
		return info;
	}
	
//=========================
// コールバック.
//=========================
	//-------------------------.
	// デッキ選択中OK .
	private void onDeckOK()
	{
		// The deck page closes before the page state changes and TeamSlPl opens.
		closeDeck();
		// 次のポイントへ .
		m_page = PAGE.SlPl;
		// チーム選択を開く .
		TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.Open();
	}
	
	//-------------------------.
	// デッキ選択中戻る .
	private void onDeckBack()
	{
		closeDeck();
		goToHome();
	}

	//-------------------------.
	// パートナーOK .
	private void onPartnerOK(TeamSlPl.PartnerData[] partnaers,TeamSlPl.NEXT next_type)
	{
		// 決定次の遷移先種別により判定 .
		PVP_BATTLE_TYPE type = next_type == TeamSlPl.NEXT.PVP_RANK ? PVP_BATTLE_TYPE.RANK : PVP_BATTLE_TYPE.FREE;
		startSend(type,ref partnaers);
	}
	
	//-------------------------.
	// パートナー戻ボタン押した時 .
	private void onPartnerBack()
	{
		// Same steps as the partner branch of goToTopPage: close TeamSlPl, go back to the deck
		// page and reopen it.
		TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.Close();
		m_page = PAGE.DeckSl;
		openDeck();
	}
}

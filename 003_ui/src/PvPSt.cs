/*
 * Base behaviour for PvP scenes: it adds the DeckSl scene, requests card data on Awake, and gives
 * subclasses shared navigation and protocol error handling. Awake subscribes onCardShow to
 * CardMgr's show notification before sending the request, and both onCardShow and OnDestroy remove
 * that handler, so it handles a single reply. checkProtoShowError and checkProtoStartError return
 * true when they have opened an error dialog and false when the reply has no error, so callers
 * carry on only on false.
 */
using UnityEngine;
using ui;
using ui.common;
using scene;

public class PvPSt : SceneBaseBehaviour
{
	protected override void registAddScenes()
	{
		base.registAddScenes();
		m_addscene_list.Add(new SceneBaseBehaviour.AddScene("DeckSl", true));
	}
	
	protected override void Awake()
	{
		ServiceLocator<CardMgr>.Instance.notify_show_recv += onCardShow;
		ServiceLocator<CardMgr>.Instance.CardShowSend();
		base.Awake();
	}
	
	protected override void OnDestroy()
	{
		if(ServiceLocator<CardMgr>.getInstance != null) {
			ServiceLocator<CardMgr>.getInstance.notify_show_recv -= onCardShow;
		}
		base.OnDestroy();
	}
	
	protected void release()
	{
		if(TSingleton<PvPMgr>.getInstance != null) {
			TSingleton<PvPMgr>.getInstance.release();
		}
	}

	// 各派生クラスで処理更新
	protected virtual void onCardShow(bool res)
	{
		// Unsubscribing here makes the handler run once. An override that skips base stays
		// subscribed until OnDestroy removes it.
		if(ServiceLocator<CardMgr>.getInstance != null) {
			ServiceLocator<CardMgr>.getInstance.notify_show_recv -= onCardShow;
		}
	}

	protected virtual void goToTopPage()
	{
		// 各 pvp scene で定義する
	}

	protected void goToHome()
	{
		// Both exits call release first, so PvPMgr state is dropped before leaving. The null check
		// inside release lets them run when no PvPMgr exists.
		release();
		TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID(1);
	}

	protected void goToTitle()
	{
		release();
		TSingleton<DialogMgr>.getInstance.onErrorDialogGotoTitle(null);
	}

	protected void openDeck()
	{
		TSceneBaseBehaviourSingleton<DeckSl>.Instance.Open(DeckSl.OpenType.DeckSelect);
		TSceneBaseBehaviourSingleton<menu.Menu>.Instance.status.Close();
		TSceneBaseBehaviourSingleton<menu.Menu>.Instance.title.SetTitle(menu.Title.BattleSelectDeck, true);
	}

	protected void closeDeck()
	{
		// Reverses openDeck for DeckSl and the status bar, but leaves the title set by openDeck
		// untouched.
		TSceneBaseBehaviourSingleton<DeckSl>.Instance.Close();
		TSceneBaseBehaviourSingleton<menu.Menu>.Instance.status.Open();
	}

	/// <summary>
	/// プロトコルの show
	/// </summary>
	protected bool checkProtoShowError( proto.CommonReceiveData cmndata )
	{

		// 無し
		if (cmndata == null)
		{
			TSingleton<DialogMgr>.getInstance.openErrorDialog
			(
				"Error", 
				(dlg_obj)=>
				{
					// 次のシーンへ遷移
					TSingleton<DialogMgr>.getInstance.onErrorDialogClose(dlg_obj);

					goToTitle();
				} 
			);
			return true;
		}

		// Only MAINTENANCE_READY leaves the scene, calling goToHome once the dialog closes. Any
		// other non-zero code shows the default dialog with the CLOSE callback and stays here.
		if(cmndata.res_code != 0) {
			switch((SV_ERR)cmndata.res_code) {
			case SV_ERR.MAINTENANCE_READY:
				TSingleton<DialogMgr>.getInstance.openErrorDialog
				(
					ref cmndata, 
					(dlg_obj)=>
					{
						TSingleton<DialogMgr>.getInstance.onErrorDialogClose(dlg_obj);
						goToHome();
					} 
				);
				break;
			default:
				TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(ref cmndata, DialogMgr.ERROR_DIALOG_CB.CLOSE);
				break;
			}
			return true;
		}

		return false;
	}

	/// <summary>
	/// プロトコルの start
	/// </summary>
	protected bool checkProtoStartError( proto.CommonReceiveData cmndata )
	{

		// 無し
		if (cmndata == null)
		{
			TSingleton<DialogMgr>.getInstance.openErrorDialog
			(
				"Error", 
				(dlg_obj)=>
				{
					// 次のシーンへ遷移
					TSingleton<DialogMgr>.getInstance.onErrorDialogClose(dlg_obj);
					goToTitle();
				} 
			);
			return true;
		}

		// エラーあり
		if(cmndata.res_code != 0) {
			switch((SV_ERR)cmndata.res_code) {
			case SV_ERR.ITEM_NOTENOUGH:		// アイテム足りない
			case SV_ERR.USER_NOTENOUGH_BP:	// BPが足りない
				TSingleton<DialogMgr>.getInstance.openErrorDialog
				(
					ref cmndata, 
					(dlg_obj)=>
					{
						TSingleton<DialogMgr>.getInstance.onErrorDialogClose(dlg_obj);
						goToTopPage();
					} 
				);
				break;
			case SV_ERR.MAINTENANCE_READY:
				TSingleton<DialogMgr>.getInstance.openErrorDialog
				(
					ref cmndata, 
					(dlg_obj)=>
					{
						TSingleton<DialogMgr>.getInstance.onErrorDialogClose(dlg_obj);
						goToHome();
					} 
				);
				break;
			default:
				TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(ref cmndata , DialogMgr.ERROR_DIALOG_CB.CLOSE);
				break;
			}
			return true;
		}

		return false;
	}
}

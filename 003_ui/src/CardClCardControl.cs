/*
 * Makes a card object respond to press and release by attaching two UIButtonMessage components to
 * the same object, one calling pressCard on press and one calling releaseCard on release. Normally
 * only one of them is enabled at a time. Press and release are passed on to the assigned card
 * list. Between press and release, notifyScroll can cancel the pending tap if the pointer moved
 * far enough. A release that is still counted as a tap opens the card detail window for the card
 * icon found among the children.
 */
using UnityEngine;

using ui.common;

/// <summary>
/// カードの選択や決定処理を管理するクラス
/// 
/// これを追加するとカードの移動なども
/// 可能になる。
/// </summary>
public class CardClCardControl : INSMonoBehaviour
{
	ui.common.CardClCardList	m_card_list = null;
	public ui.common.CardClCardList card_list {
		set {
			m_card_list = value;
		}
	}
	
	// カードの移動を開始する
	private UIButtonMessage m_btn_msg_press;
	/// <summary>
	/// The component is added on first access and cached in the field, so each getter adds at most
	/// one UIButtonMessage; Start creates the press one through setEnablePress.
	/// </summary>
	private UIButtonMessage btn_msg_press
	{
		get{
			if( m_btn_msg_press == null ){
				m_btn_msg_press = gameObject.AddComponent<UIButtonMessage>();
				if( m_btn_msg_press != null ){
					m_btn_msg_press.target				= gameObject;
					m_btn_msg_press.trigger 			= UIButtonMessage.Trigger.OnPress;
					m_btn_msg_press.functionName		= "pressCard";
				}
			}
			return m_btn_msg_press;
		}
	}
	
	// カードの移動を終了する
	private UIButtonMessage m_btn_msg_release;
	private UIButtonMessage btn_msg_release
	{
		get{
			if( m_btn_msg_release == null ){
				m_btn_msg_release = gameObject.AddComponent<UIButtonMessage>();
				if( m_btn_msg_release != null ){
					m_btn_msg_release.target 			= gameObject;
					m_btn_msg_release.trigger 			= UIButtonMessage.Trigger.OnRelease;
					m_btn_msg_release.functionName 		= "releaseCard";
				}
			}
			return m_btn_msg_release;
		}
	}
	
	//カードタップ開始判定
	private bool is_click_enable;
	
	// タップ無効距離
	private float DISABLE_CLICK_DIST = 5f;
	
	/// <summary>
	/// Only the press trigger is enabled at start; the release component is not created until
	/// setEnableRelease is first called from pressCard.
	/// </summary>
	void Start()
	{
		setEnablePress( true );
	}
	
	// カードの移動を開始する
	void pressCard()
	{
		if( m_card_list != null ){
			m_card_list.sendPressEvent();
			// Swaps the triggers so the next release reaches releaseCard, and arms the tap flag
			// that notifyScroll may clear.
			setEnablePress( false );
			setEnableRelease( true );
			is_click_enable = true;
		}
	}
	// カードの移動を終了する
	void releaseCard()
	{
		if( m_card_list != null ){
			m_card_list.sendReleaseEvent();
		}
		
		//フリックでスクロールしていなければ、詳細ウィンドウ 表示
		if( is_click_enable ){
			CardInfoOpen();
		}
		
		// Restores the press-only state after every release, whether or not it counted as a tap.
		setEnablePress( true );
		setEnableRelease( false );

		is_click_enable = false;
	}
	
	private void setEnablePress( bool is_enabled ){
		if( btn_msg_press != null ){
			m_btn_msg_press.enabled = is_enabled;
		}
	}
	private void setEnableRelease( bool is_enabled ){
		if( btn_msg_release != null ){
			m_btn_msg_release.enabled = is_enabled;
		}
	}
	
	/// <summary>
	/// With getMove(0) of magnitude 3 the tap survives, while 5 or more cancels it; either way both
	/// triggers are left enabled.
	/// </summary>
	public void notifyScroll()
	{
		InputMgr input_mgr = TSingleton<InputMgr>.getInstance;
		if( input_mgr != null ){
			if( input_mgr.getMove(0).magnitude >= DISABLE_CLICK_DIST ){
				is_click_enable = false;		//クリック無効対応
			}
		}
		setEnablePress( true );
		setEnableRelease( true );
	}

	
	//カード詳細ウィンドウオープン
	private bool CardInfoOpen()
	{
		// Returns false and does nothing while the detail window is already visible (is_hide
		// false).
		if( TSceneBaseBehaviourSingleton<CardDetail>.Instance.is_hide == false ){
			return false;
		}
		ui.common.CardIcon10_00 icon = gameObject.GetComponentInChildren<ui.common.CardIcon10_00>();
		if( icon == null ){
			return false;
		}
		CardCsvData	card_data = icon.data;
		if( card_data == null ){
			return false;
		}
		//派生情報の順序が変わっている可能性があるので
		//クローズ時にアイコン再構築
		TSceneBaseBehaviourSingleton<CardDetail>.Instance.set_window_close_callback = delegate()
		{
			m_card_list.updateItems();
		};
		
		//カードパラメータ設定
		TSceneBaseBehaviourSingleton<CardDetail>.Instance.setParamFromCardID( card_data.id, false );
		//カード詳細画面オープン
		TSceneBaseBehaviourSingleton<CardDetail>.Instance.openWindow( CardDetail.DecisionButtonType.None, false, 0, CardDetail.BackButtonType.Return );
		// True only when the window was opened; releaseCard does not use the result.
		return true;
	}
}

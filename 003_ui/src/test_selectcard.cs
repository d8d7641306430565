/*
 * Card deck test scene. On Awake it clears both lists, subscribes to CardMgr's card-show notice
 * and requests the card list. The first reply unsubscribes and rebuilds the view: the selected
 * deck is copied into m_deck_info, and the inventory and deck lists are sized from the card array
 * and that copy. Selecting an inventory entry appends its card id to the copy and selecting a deck
 * entry removes one; both edits change only the copy.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// カードテスト
/// </summary>
public class test_selectcard : TSceneBaseBehaviourSingleton<test_selectcard>
{
	//--------------------------------------------
	// メンバ変数
	//--------------------------------------------
	private proto.DeckInfo m_deck_info = null;
	/// <summary>
	/// デッキ情報
	/// </summary>
	public proto.DeckInfo deck_info { get { return m_deck_info; } }

	[SerializeField]
	private ui.common.DynamicList m_inventorycard_list;

	[SerializeField]
	private ui.common.DynamicList m_deckcard_list;

	protected override void Awake()
	{
		base.Awake();

		m_inventorycard_list.setItemCount( 0 );
		m_deckcard_list.setItemCount( 0 );

		CardMgr mgr = ServiceLocator<CardMgr>.Instance;

		// カードリストをもらう
		mgr.notify_show_recv += onCardShow;
		mgr.CardShowSend();
	}

	/// <summary>
	/// カードリスト受信: 表示を更新する
	/// </summary>
	private void onCardShow( bool res )
	{
		ServiceLocator<CardMgr>.Instance.notify_show_recv -= onCardShow;
		notifyUpdateDisplay();
	}

	/// <summary>
	/// インベントリ選択
	/// </summary>
	public void selectInventory( int idx )
	{
		CardMgr mgr = ServiceLocator<CardMgr>.Instance;
		// Skips when the cards or the deck copy are not loaded yet, or when idx is past the end of
		// the card array.
		if( mgr.cards == null || m_deck_info == null || idx >= mgr.cards.Length ){
			return;
		}

		// 旧ルール
		if( m_deck_info.card_uniqid.Length >= Const.DECK_CARD_OLD_MAX ){
			return;
		}

		long uid = mgr.cards[ idx ].uniqid;

		// すでにあえります
		int i;
		// A card already in the deck is not added a second time.
		for( i = 0; i < m_deck_info.card_uniqid.Length; i++ ){
			if( m_deck_info.card_uniqid[ i ] == uid ){
				return;
			}
		}

		// カードを入れる
		List<long> uid_list = new List<long>();
		for( i = 0; i < m_deck_info.card_uniqid.Length; i++ ){
			uid_list.Add( m_deck_info.card_uniqid[ i ] );
		}

		// 追加
		uid_list.Add( uid );
		// The array is rebuilt one longer with the new id last; for example, [5,7] plus 9 gives
		// [5,7,9].
		m_deck_info.card_uniqid = uid_list.ToArray();

		// 表示ごうしん
		updateDeck();
	}

	/// <summary>
	/// デッキ選択
	/// </summary>
	public void selectDeck( int idx )
	{
		// Removing index 1 from [5,7,9] gives [5,9]. An index at or past the length, or a negative
		// one, leaves the deck unchanged.
		if( idx >= m_deck_info.card_uniqid.Length ){
			return;
		}

		// カードを入れる
		List<long> uid_list = new List<long>();
		int i;
		for( i = 0; i < m_deck_info.card_uniqid.Length; i++ ){
			if( i != idx ){
				uid_list.Add( m_deck_info.card_uniqid[ i ] );
			}
		}

		// 削除
		m_deck_info.card_uniqid = uid_list.ToArray();

		// 表示ごうしん
		updateDeck();
	}

	//--------------------------------------------

	/// <summary>
	/// デッキ決定
	/// </summary>
	public void onDecide()
	{
		if( m_deck_info == null ||
			m_deck_info.card_uniqid.Length != Const.DECK_CARD_OLD_MAX )
		{
			return;
		}
	}

	/// <summary>
	/// 通知通達
	/// </summary>
	public override void notifyUpdateDisplay()
	{
		CardMgr mgr = ServiceLocator<CardMgr>.Instance;
		proto.DeckInfo deck_info = mgr.select_deck;
		m_deck_info = null;
		if( deck_info != null )
		{
			// 見てる用のデータ
			m_deck_info = new proto.DeckInfo();
			m_deck_info.name = deck_info.name;
			m_deck_info.idx = deck_info.idx;
			m_deck_info.card_uniqid = new long[ deck_info.card_uniqid.Length ];
			for( int i = 0; i < deck_info.card_uniqid.Length; i++ ){
				m_deck_info.card_uniqid[ i ] = deck_info.card_uniqid[ i ];
			}
		}

		updateInventory();
		updateDeck();
	}

	/// <summary>
	/// アイテム在庫更新
	/// </summary>
	private void updateInventory()
	{
		CardMgr mgr = ServiceLocator<CardMgr>.Instance;
		m_inventorycard_list.setItemCount( 0 );
		if( mgr.cards != null ){
			m_inventorycard_list.setItemCount( mgr.cards.Length );
		}
	}

	/// <summary>
	/// デッキ更新
	/// </summary>
	private void updateDeck()
	{
		if( m_deck_info != null ){
			m_deckcard_list.setItemCount( m_deck_info.card_uniqid.Length );
		}
	}
}

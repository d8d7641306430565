/*
 * Tracks one card collection request: the send method sets the busy flag and passes an empty
 * request to the protocol manager, and the receive callback clears the flag and keeps the reply,
 * or keeps null if the common result code is negative.
 */
using UnityEngine;
using proto;
using proto_cl;


public class CardClMgr : INSMonoBehaviour
{
	bool m_is_busy;
	CardCollectionShowReceiveData	m_card_collection_data;


	// post process ---------------------------------

	public bool is_busy { get { return m_is_busy; } }
	public CardCollectionShowReceiveData	card_collection_data { get { return m_card_collection_data; } }


	// protocol process ---------------------------------
	// カードコレクション表示
	/* 送信 */
	public bool CardCollectionShowSend()
	{
		var proto = ProtoMgr.Instance;
		if ( proto == null )
		{
			// With no protocol manager nothing is sent and the busy flag keeps its value.
			return false;
		}

		CardCollectionShowSendData data = new CardCollectionShowSendData();

		m_is_busy = true;
		proto.CardCollectionShowSend( data );
		return true;
	}
	/* 受信 */
	public void onCardCollectionShow(CardCollectionShowReceiveData data, CommonReceiveData cmndata)
	{
		// レスポンス受け取り済み
		m_is_busy = false;

		// サーバーのステータスコードが不正なら失敗にする
		if ( cmndata.res_code < 0 )
		{
			m_card_collection_data = null;
		}
		else
		{
			// サーバーレスポンス結果を保存
			m_card_collection_data = data;
		}
	}
}

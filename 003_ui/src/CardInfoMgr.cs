/*
 * Relays card lock and unlock requests to the protocol manager and keeps the latest reply of each
 * kind. Each send sets the busy flag, and the matching receive callback clears it and stores its
 * reply.
 */
using UnityEngine;
using proto;
using proto_cl;


public class CardInfoMgr : INSMonoBehaviour
{

	CardLockReceiveData m_lock_data;
	CardUnlockReceiveData m_unlock_data;

	/// <summary>
	/// Written by both receive callbacks, so it holds the common data of whichever lock or unlock
	/// reply arrived last.
	/// </summary>
	CommonReceiveData m_common_data;
	
	bool m_is_busy;

	public CardLockReceiveData lock_data { get { return m_lock_data; } }
	public CardUnlockReceiveData unlock_data { get { return m_unlock_data; } }

	public CommonReceiveData common_data { get { return m_common_data; } }
	
	// post process ---------------------------------
	public bool is_busy { get{ return m_is_busy; } }

	// Carddata ---------------------------------
	// カードロック
	/* 送信 */
	public void CardLockSend( CardLockSendData	data )
	{
		var proto = ProtoMgr.Instance;
		m_is_busy = true;
		proto.CardLockSend(data);
	}
	/* 受信 */
	public void onCardLock(ref CardLockReceiveData data, CommonReceiveData cmndata)
	{
		m_is_busy = false;
		m_lock_data = data;
		m_common_data = cmndata;
	}
	// カードロック解除
	/* 送信 */
	public void CardUnlockSend( CardUnlockSendData data )
	{
		var proto = ProtoMgr.Instance;
		m_is_busy = true;
		proto.CardUnlockSend(data);
	}
	/* 受信 */
	public void onCardUnlock(ref CardUnlockReceiveData data, CommonReceiveData cmndata)
	{
		m_is_busy = false;
		m_unlock_data = data;
		m_common_data = cmndata;
	}
}

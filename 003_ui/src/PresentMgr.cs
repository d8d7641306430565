/*
 * Keeps a local copy of the player's present box and its history, and sends the three present
 * requests through ProtoMgr. Each send method marks the manager busy, sends the request and stores
 * the caller's callback in a single slot for that request kind. The matching on handler clears
 * busy, updates the lists from the reply, and then runs and clears that callback. Claimed presents
 * move by id from the present list to the front of the history list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using proto;

public class PresentMgr : INSMonoBehaviour {

	proto_cl.ProtoMgr proto_mgr
	{
		get{ return proto_cl.ProtoMgr.Instance; }
	}
	
	bool m_is_busy = false;

	public bool is_busy{
		get{ return m_is_busy;}
	}

	/// <summary>
	/// One slot per request kind; a second send of the same kind before the reply replaces the
	/// earlier callback.
	/// </summary>
	System.Action presentBoxShowCallback = null;
	System.Action<PresentBoxRecvReceiveData> presentBoxRecvCallback = null;
	System.Action<PresentBoxMultiRecvReceiveData> presentBoxMultiRecvCallback = null;
	
	List<PresentBoxInfo> present_list = new List<PresentBoxInfo>();
	List<PresentBoxInfo> history_list = new List<PresentBoxInfo>();
	
	public PresentBoxInfo[] GetPresentList(){
		// Returns a copy, or null rather than an empty array when nothing is held; GetHistoryList
		// follows the same rule.
		if( present_list.Count > 0 ) return present_list.ToArray();
		return null;
	}

	public PresentBoxInfo[] GetHistoryList(){
		if( history_list.Count > 0 ) return history_list.ToArray();
		return null;
	}

	public bool PresentBoxShowSend(System.Action callback)
	{
		// Without a ProtoMgr nothing is sent, m_is_busy keeps its value and the callback is not
		// stored.
		if (proto_mgr == null)
			return false;
		
		PresentBoxShowSendData req = new PresentBoxShowSendData();
		m_is_busy = true;
		proto_mgr.PresentBoxShowSend(req);
		presentBoxShowCallback = callback;
		return true;
	}
	
	public void onPresentBoxShowSend(PresentBoxShowReceiveData data, proto.CommonReceiveData cmndata)
	{
		this.m_is_busy = false;
		// Both lists are replaced outright; a null array in the reply leaves the matching list
		// empty.
		present_list.Clear();
		if( data.presents != null ){
			foreach( PresentBoxInfo info in data.presents ){
				present_list.Add( info );
			}
		}
		history_list.Clear();
		if( data.histories != null ){
			foreach( PresentBoxInfo info in data.histories ){
				history_list.Add( info );
			}
		}
		if (this.presentBoxShowCallback != null)
		{
			// The slot is cleared before the call, so the callback may start a new request and
			// store its own callback.
			var callback = this.presentBoxShowCallback;
			this.presentBoxShowCallback = null;
			callback();
		}
	}

	public bool PresentBoxRecvSend(long present_id, System.Action<PresentBoxRecvReceiveData> callback = null)
	{
		if (proto_mgr == null)
			return false;
		
		var req = new PresentBoxRecvSendData();
		req.presentid = present_id;
		m_is_busy = true;
		proto_mgr.PresentBoxRecvSend(req);
		
		this.presentBoxRecvCallback = callback;
		return true;
	}
	
	public void onPresentBoxRecvSend(PresentBoxRecvReceiveData data, proto.CommonReceiveData cmndata)
	{
		this.m_is_busy = false;
		// A nonzero result code opens an error dialog that only closes itself, and both lists stay
		// as they were.
		if(cmndata.res_code != 0)
		{
			TSingleton<DialogMgr>.getInstance.openErrorDialogDefault( ref cmndata , DialogMgr.ERROR_DIALOG_CB.CLOSE );
			return;
		}
		// Only the first reward is examined for a navi character to unlock.
		if( data.result_rewards != null && data.result_rewards.Length >= 1 ){
			// ナビキャラだったらアンロック
			switch((REWARD_TYPE)data.result_rewards[0].reward.type) {
				case REWARD_TYPE.NAVI_CHARACTER:
					GameMgr.Instance.unlockNaviCharacter(data.result_rewards[0].reward);
				break;
			}
		}
		MovePresent2History( data.presentid );		
		if (this.presentBoxRecvCallback != null)
		{
			var callback = this.presentBoxRecvCallback;
			this.presentBoxRecvCallback = null;
			callback(data);
		}
	}

	public bool PresentBoxRecvMultiSend(System.Action<PresentBoxMultiRecvReceiveData> callback = null)
	{
		if (proto_mgr == null)
			return false;
		
		var req = new PresentBoxMultiRecvSendData();
		m_is_busy = true;
		proto_mgr.PresentBoxMultiRecvSend(req);

		this.presentBoxMultiRecvCallback = callback;
		return true;
	}
	
	public void onPresentBoxRecvMultiSend(PresentBoxMultiRecvReceiveData data, proto.CommonReceiveData cmndata)
	{
		this.m_is_busy = false;
		if(cmndata.res_code != 0)
		{
			TSingleton<DialogMgr>.getInstance.openErrorDialogDefault( ref cmndata , DialogMgr.ERROR_DIALOG_CB.CLOSE );
			return;
		}
		if( data.result_rewards != null && data.result_rewards.Length >= 1 ){
			// ナビキャラだったらアンロック
			foreach(var result_reward in data.result_rewards) {
				switch((REWARD_TYPE)result_reward.reward.type) {
					case REWARD_TYPE.NAVI_CHARACTER:
						GameMgr.Instance.unlockNaviCharacter(result_reward.reward);
					break;
				}
			}
		}
		// The multi request sends no ids; the claimed ids come back in the reply's presentid.
		MovePresent2History( data.presentid );
		{
			if (this.presentBoxMultiRecvCallback != null)
			{
				var callback = this.presentBoxMultiRecvCallback;
				this.presentBoxMultiRecvCallback = null;
				callback(data);
			}
		}
	}
	
	/// <summary>
	/// Ids not found in present_list are skipped. Each found present is inserted at the front of
	/// history, so ids [5, 7] leave history starting 7, 5.
	/// </summary>
	void MovePresent2History( long[] present_id_list )
	{
		if( present_id_list != null ){
			foreach( long present_id in present_id_list ){
				PresentBoxInfo info = GetPresent( present_id );
				if( info != null ){
					present_list.Remove( info );
					history_list.Insert( 0 , info );
				}
			}
		}
	}
	/// <summary>
	/// Linear search by presentid; returns null when absent.
	/// </summary>
	private PresentBoxInfo GetPresent( long present_id )
	{
		foreach( PresentBoxInfo info in present_list ){
			if( info.presentid == present_id ){
				return info;
			}
		}
		return null;
	}
}

/*
 * Runs an outing with the server. A start request is sent, the returned stage and event data are
 * stored, events are handed out by index and rewards collected, and then an end request passes the
 * result on. Each send sets is_busy and each reply clears it. Starting needs an arthur type
 * selected in CardMgr; without one, card data is requested first and the start is retried from its
 * reply. A successful start stores the data, clears rewards, saves and changes scene, and a
 * successful end stores the result in ResultMgr and changes scene.
 */
using System;
using System.Collections.Generic;
using proto; // ExploreEvent
using scene;
using UnityEngine;

//! お出かけ
public class ExploreMgr : INSMonoBehaviour
{
	// =============================================
	// define
	// =============================================
	//! お出かけ実行データ
	public class ExploreExecuteData
	{
		//! 進行中のイベント順
		public Int32 event_count = 0;

		//! ステージ名
		public String stage_name
		{
			// Each property falls back to an empty string or -1 while no start data is stored;
			// floor_name reads only the first floor.
			get{ return (enter_data == null) ? String.Empty : enter_data.stage.stage_name; }
		}

		//! フロア名
		public String floor_name
		{
			get{ return (enter_data == null) ? String.Empty : enter_data.stage.floors[0].floor_name; }
		}

		//! マップ番号
		public Int32 stage_mapid
		{
			get{ return (enter_data == null) ? -1 : enter_data.stage.stage_mapid; }
		}

		//! お出かけする最大のイベント数
		public Int32 event_count_max
		{
			// With no start data this is -1, so the bound check in GetEventInfo fails and no event
			// is returned.
			get{ return (enter_data == null) ? -1 : enter_data.events.Length; }
		}

		//! イベント入場した時のデータ
		public ExploreStartReceiveData enter_data;

		//! お出かけの報酬リスト
		public List<RewardInfo> reward_list = new List<RewardInfo>();
	}

	// =============================================
	// variable
	// =============================================
	//! 通信中フラグ
	private Boolean m_is_busy = false;

	//! 実行データ
	private ExploreExecuteData m_exec_data;

	/// <summary>
	/// The getter creates the data on first use, so it never returns null. The methods below read
	/// m_exec_data directly and do nothing until this property has been read or set.
	/// </summary>
	public ExploreExecuteData exec_data
	{
		set{ m_exec_data = value; }
		get
		{
			if( m_exec_data == null )
			{
				m_exec_data = new ExploreExecuteData();
			}
			return m_exec_data;
		}
	}

	public Boolean is_busy
	{
		get { return m_is_busy; }
	}

	/// <summary>
	/// Null before any execution data exists; otherwise the map is looked up by stage_mapid, which
	/// is -1 while no start data is stored.
	/// </summary>
	public ExploreStageMapCsvData select_stage_map_data
	{
		get
		{
			if( m_exec_data == null )
			{
				return null;
			}

			return TSingleton<ExploreStageMapDataContainer>.getInstance.getExploreStageMapData( m_exec_data.stage_mapid );
		}
	}

	// =============================================
	// Mono
	// =============================================
	void Awake()
	{
		TSingleton<ExploreStageMapDataContainer>.Instance.initialize();
	}

	// =============================================
	// 
	// =============================================
	public ExploreEventInfo GetEventInfo()
	{
		// Returns the event at event_count, which is not advanced here.
		if( m_exec_data != null && m_exec_data.event_count < m_exec_data.event_count_max )
		{
			return m_exec_data.enter_data.events[ m_exec_data.event_count ];
		}
		return null;
	}

	public void AddReward( RewardInfo reward )
	{
		if( m_exec_data != null )
		{
			m_exec_data.reward_list.Add( reward );
		}
	}

	public void ClearReward()
	{
		if( m_exec_data != null )
		{
			m_exec_data.reward_list.Clear();
		}
	}

	// =============================================
	// response function
	// =============================================

	//! お出かけ開始サーバと通信
	public void ExploreStartSend()
	{
		var mgr = ServiceLocator<CardMgr>.getInstance;
		// Without a CardMgr selection, card data is requested and OnCardShow calls this method
		// again. is_busy is set only when the start request is actually sent.
		if( mgr == null || mgr.select_deck_arthur_type==0/*召喚士未選択*/)
		{
			//召喚士情報要求                
			mgr = ServiceLocator<CardMgr>.Instance;
			mgr.notify_show_recv += this.OnCardShow;
			mgr.CardShowSend();
		}
		else
		{
			m_is_busy = true;

			ExploreStartSendData send_data = new ExploreStartSendData();
			send_data.arthur_type = mgr.select_deck_arthur_type;
			send_data.deck_idx = mgr.select_deck_arthur_type_idx;

			proto_cl.ProtoMgr.Instance.ExploreStartSend( send_data );
		}
	}

	private void OnCardShow(Boolean ret )
	{
		CardMgr mgr = ServiceLocator<CardMgr>.getInstance;
		if(mgr != null )
		{
			// The handler is removed before retrying, so one reply triggers at most one retry; a
			// failed reply sends nothing.
			mgr.notify_show_recv -= this.OnCardShow;
		}
		if( ret )
		{
			ExploreStartSend();
		}
	}

	//! お出かけ開始サーバ受信
	public void onExploreStart( ref ExploreStartReceiveData data, CommonReceiveData cmndata )
	{
		m_is_busy = false;

		// Error codes return before any data is stored, so the previous start data and rewards
		// stay as they were.
		if( cmndata.res_code < 0 )
		{
			switch( cmndata.res_code )
			{
				case (int)SV_ERR.CARD_SIZE_OVER:
					TSingleton<DialogMgr>.getInstance.openCardLimitErrorDialog();
				return;

				// アイテム個数制限
				case -1040:
				{
					UIMgr.create2DAsync(
						"Cmn_WindowItemUse",
						Global.ANCHOR.C,
						Global.LAYER.N,
						(obj) => {
						if( obj == null ) return;
						var comp = obj.GetComponent<ui.cmn.CmnWindowItemUse>();
						if(comp != null)
						{
							comp.endedCloseAnimationFunc += () =>
							{
								UnityEngine.GameObject.Destroy(obj.gameObject);
							};
						}
					}, this);	
				}
				return;

				default:
				{
					TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(ref cmndata,DialogMgr.ERROR_DIALOG_CB.CLOSE);	
				}
				return;
			}
		}

		// Storing through exec_data creates the execution data if needed, so the following
		// ClearReward always finds it and the reward list starts empty.
		exec_data.enter_data = data;

		// 報酬クリア
		ClearReward();

		TSingleton<SaveDataMgr>.getInstance.saveExplore();

		// シーン遷移
		TSingleton<SimpleSceneMgr>.Instance.setNextSceneID( 13 );
	}

	//! お出かけ終了サーバと通信
	public void ExploreEndSend()
	{
		proto_cl.ProtoMgr protoMgr = proto_cl.ProtoMgr.Instance;
		m_is_busy = true;

		var proto_data = new ExploreEndSendData();
		protoMgr.ExploreEndSend( proto_data );
	}

	//! おでかけ終了サーバ受信
	public void onExploreEnd( ref ExploreEndReceiveData data , CommonReceiveData cmndata )
	{
		// The result manager is created if needed before storing the data. A negative res_code
		// deletes the save, as the result screen would, and goes to the title with the error dialog.
		m_is_busy = false;

		if( cmndata.res_code < 0 )
		{
			TSingleton<SaveDataMgr>.getInstance.deleteSaveData();
			TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(ref cmndata,DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
			return;
		}

		if( TSingleton<ResultMgr>.getInstance == null )
		{
			TSingleton<ResultMgr>.Instance.initialize();
		}

		//ストック
		TSingleton<ResultMgr>.getInstance.setExploreEndData( ref data );

		// シーン遷移
		TSingleton<SimpleSceneMgr>.Instance.setNextSceneID( 12 );
	}
}

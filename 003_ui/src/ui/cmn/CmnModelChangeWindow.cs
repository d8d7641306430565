/*
 * Lets the player pick a costume for one ARTHUR_TYPE. open stores the type, loads the costume
 * container behind an input-blocking wall if needed, then sends a costume-show request.
 * onCostumeShow takes the reply, sizes the list to one default row plus one row per offered
 * costume, and sets the first selection to the avatar's current costume before opening. Item
 * clicks go through notifySelectModel, which updates the title, preview and rows. On close, a set
 * request is sent only when the selection differs from the first one.
 */
using UnityEngine;

namespace ui.cmn
{
	//!< 衣装変更ウィンドウクラス.
	public class CmnModelChangeWindow : CmnWindowBase
	{
	#region privateメンバ変数.
		[SerializeField] protected UILabel						m_title_text		= null;//!< タイトルテキスト.
		[SerializeField] protected ui.common.DynamicList		m_model_list		= null;//!< 変更衣装リスト.
		[SerializeField] protected CmnModelChangeTex			m_select_model_tex	= null;//!< 選択衣装テクスチャ.
		#endregion

	#region protectedメンバ変数.
		/// <summary>
		/// Set in DoInitialize and cleared in DoDestroy, so getInstance returns null when no
		/// initialized window exists.
		/// </summary>
		protected static CmnModelChangeWindow m_instance 		= null;//!< インスタンス.
		protected proto.CostumeShowReceiveData	m_show_data		= null;//!< 表示データ.
		/// <summary>
		/// Row index of the costume worn when the list was shown; DoClose compares it with
		/// select_idx to decide whether to send a change.
		/// </summary>
		protected int							m_first_select_idx = 0;//!< 初期選択肢.
		#endregion

	#region プロパティ.
		//! インスタンスの取得.
		static public CmnModelChangeWindow getInstance
		{
			get { return m_instance; }
		}
		
		//! アーサータイプ.
		public ARTHUR_TYPE arthur_type { get; protected set; }
		
		//! 選択インデックス.
		public int select_idx { get; protected set; }
		#endregion
		
		#region 純粋仮想関数.
		public override string InAnimationName()
		{
			return "Cmn_ModelChange_Pop_In_00";
		}
		
		// 消滅アニメーションの取得.
		public override string OutAnimationName()
		{
			return "Cmn_ModelChange_Pop_Out_00";
		}
		#endregion

		#region Function.
		//! 初期化関数.
		protected override bool DoInitialize()
		{
			m_instance = this;
			return base.DoInitialize();
		}

		//! 破棄処理.
		protected override void DoDestroy()
		{
			base.DoDestroy();
			m_instance = null;
		}

		//! 閉じ処理.
		protected override void DoClose()
		{
			// 変更していたら.
			if (m_first_select_idx != select_idx) {
				CostumeCsvData costume_data = geCostumeData(select_idx);
				proto.CostumeSetSendData send_data = new proto.CostumeSetSendData();
				// Row 0 has no costume data, so choosing the default sends costume id 0.
				send_data.arthur_type = (sbyte)arthur_type;
				send_data.costumeid = (costume_data == null) ? 0 : costume_data.id;
				proto_cl.ProtoMgr.Instance.CostumeSetSend(send_data);
			}
		}

		//! 開く.
		public void open(ARTHUR_TYPE _arthur_type)
		{
			if (_arthur_type == ARTHUR_TYPE.NULL) {
				return;
			}
			arthur_type = _arthur_type;
			// The wall is cleared and the request sent only after the container loads, so
			// geCostumeData can resolve ids once the reply arrives.
			if (TSingleton<CostumeContainer>.getInstance == null ||
				TSingleton<CostumeContainer>.getInstance.initialized == false){
				
				// 容器ファイルを読み込むまで、操作禁止にする.
				TSingleton<ScreenEffectMgr>.getInstance.createWall();
			    
				TSingleton<CostumeContainer>.Instance.initialize(
					(bool ret) => {
					TSingleton<ScreenEffectMgr>.getInstance.clearCreateWall();
					proto_cl.ProtoMgr.Instance.CostumeShowSend(new proto.CostumeShowSendData());
				});
			}else{
				proto_cl.ProtoMgr.Instance.CostumeShowSend(new proto.CostumeShowSendData());
			}
		}

		//! 衣装データの取得.
		public CostumeCsvData geCostumeData(int index)
		{
			if (TSingleton<CostumeContainer>.getInstance == null) {
				return null;
			}
			if (TSingleton<CostumeContainer>.getInstance.initialized == false) {
				return null;
			}
			// 0がデフォルトの衣装.
			int costume_id_idx = (index - 1);
			if (0 < index && 
				m_show_data != null &&
				m_show_data.costumeids != null &&
				costume_id_idx < m_show_data.costumeids.Length){
				int costume_id = m_show_data.costumeids[costume_id_idx];
				return TSingleton<CostumeContainer>.getInstance.getData(costume_id);
			}
			return null;
		}

		//! 衣装表示設定受信.
		public void onCostumeShow(proto.CostumeShowReceiveData data, proto.CommonReceiveData cmndata)
		{
			// 選択状態を初期化.
			select_idx = -1;
			
			m_show_data = data;
			// 選択リストの数.
			// デフォルトの服＋変更可能な服の数.
			int list_count = 1 + (m_show_data == null ? 0 : m_show_data.costumeids == null ? 0 : m_show_data.costumeids.Length);
			
			gameObject.SetActive(true);
			m_model_list.setItemCount(list_count);
			
			// 初期選択肢を設定.
			m_first_select_idx = 0;
			CardMgr cardMgr = ServiceLocator<CardMgr>.getInstance;
			if (cardMgr != null && cardMgr.avatars != null && 0 < cardMgr.avatars.Length) {
				// Avatars are indexed by type minus one, so type 2 reads avatars[1]. A match at
				// costumeids[i] selects row i+1; a costume id of 0 or one not offered leaves row
				// 0.
				int avatars_idx = (int)arthur_type - 1;
				proto.AvatarInfo avatar_info = (avatars_idx < cardMgr.avatars.Length) ? cardMgr.avatars[avatars_idx] : null;
				if (avatar_info != null && avatar_info.costumeid != 0 &&
					m_show_data != null && m_show_data.costumeids != null) {
					for (int i = 0; i < m_show_data.costumeids.Length; ++i) {
						if (avatar_info.costumeid == m_show_data.costumeids[i]) {
							m_first_select_idx = i + 1;
							break;
						}
					}
				}
			}
			m_model_list.setItemIndex(m_first_select_idx, false);
			// select_idx was reset to -1 above, so this call never returns early and always
			// refreshes the title, preview and rows.
			notifySelectModel(m_first_select_idx);
			
			Open();
		}

		//! モデル選択の通知.
		public void notifySelectModel(int index)
		{
			// Clicking the row that is already selected does nothing.
			if (select_idx == index) {
				return;
			}
			select_idx = index;

			CostumeCsvData costume_data = geCostumeData(index);
			if (costume_data != null) {
				m_title_text.text = costume_data.name;
			} else {
				// Without costume data, the title falls back to a per-type string indexed by type
				// minus one.
				m_title_text.text = StrTable.getString(StrTable.MAIN_ID.STORY, 1, (int)arthur_type - 1);
			}

			m_select_model_tex.setImage(
				(costume_data == null) ? 0 : costume_data.pict_id,
				arthur_type
			);

			// Refreshing every row moves the selection icon to the new row.
			m_model_list.updateItems();
		}
		#endregion

		#region プライベートFunction.
		// 閉じるボタン.
		private void onCloseButton()
		{
			Close();
		}
		#endregion
	}
}

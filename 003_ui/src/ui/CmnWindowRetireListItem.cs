/*
 * One row of the retire window's reward list, reading CmnWindowRetire.Instance.rewardinfo_list at
 * m_index. The first update spawns the icon prefab under m_link_item asynchronously and sets the
 * count label at once. OnSetupItemIcon fills in the icon picture when creation finishes or on a
 * later update.
 */
using System;
using UnityEngine;

namespace ui
{
	namespace cmn
	{
		////////////////////////////////////////////////////////////////////////////////////////
		// クラス
		public class CmnWindowRetireListItem : ui.common.DynamicListItem
		{
			// インスペクタで設定しているもの
			[SerializeField]
			protected UILabel			m_num_lbl			= null;

			[SerializeField]
			protected GameObject		m_link_item			= null;

			// ************************************************************************// 
			// メンバ変数 

			// コンテンツ
			protected ui.common.ItemIcon10_01			m_item_icon		= null;


			// オーバーライドしたデストラクタです
			// 削除予定のオブジェクトに対して呼び出されます
			protected override void OnDestroy ()
			{
				// Destroys the icon object before base cleanup and clears the reference.
				if (m_item_icon != null) {
					Destroy (m_item_icon.gameObject);
					m_item_icon = null;
				}
				base.OnDestroy ();
			}


			// 個数をセットします
			private void setItemNum ( int num )
			{
				m_num_lbl.text = StrTable.format( StrTable.MAIN_ID.RESULT, 100, 30, new object[]{ num } );
			} 


			// リストアイテムが更新された
			protected override bool updateItem()
			{
				// Fails without touching the row when the retire window no longer exists, or when
				// m_index is beyond the reward count, for example index 5 with five rewards.
				if (CmnWindowRetire.Instance == null) {
					return false;
				}
				
				if (m_index >= CmnWindowRetire.Instance.rewardinfo_list.Count) {
					return false;
				}	

				proto.RewardInfo rewardinfo = CmnWindowRetire.Instance.rewardinfo_list [m_index];
				
				if (m_item_icon == null) {			
					UIMgr.create2DAsync ("Item/Item10_01", m_link_item.transform, OnCreateItemIcon, this);			
				} else {
					OnSetupItemIcon ();
				}		
				
				setItemNum (rewardinfo.num);
					
				return true;
			}		


			// アイテムアイコンが出来た
			private void OnCreateItemIcon (GameObject obj )
			{
				
				if (obj == null) {
					return;
				}
				
				// A second creation can finish after the first has already set m_item_icon; that
				// copy is discarded and the current icon is simply refreshed.
				if (m_item_icon != null) {
					// もしアイコン取得中にアイコン差し替わってたら、アイコン削除して二度手間防止
					Destroy (obj);
					OnSetupItemIcon();
					return;
				}
				
				// なんとオブジェクト削除しちゃうのはダメなんヤンス！我慢するんやー
				obj.collider.enabled = false;
					
				// From here on, updateItem skips creation and goes straight to OnSetupItemIcon.
				m_item_icon = obj.GetComponent<ui.common.ItemIcon10_01> ();
				
				OnSetupItemIcon ();
			}


			// アイテムアイコン初期化
			private void OnSetupItemIcon ()
			{
					
				proto.RewardInfo rewardinfo = CmnWindowRetire.Instance.rewardinfo_list [m_index];

				ItemDataContainer itemdata = TSingleton<ItemDataContainer>.getInstance;
				//ドロップアイテム画像
				ItemCsvData data = itemdata.getItemCsvData(rewardinfo.reward_typeid);
				int pictid = rewardinfo.reward_typeid;
				// Uses the item CSV picture when reward_typeid names a known item; otherwise it
				// asks TextureMgr for the picture of that reward type.
				if (data != null)
				{	
					pictid = data.pict_id;
				}
				else
				{
					pictid = TextureMgr.getRewardPictID((REWARD_TYPE)rewardinfo.type, rewardinfo.reward_typeid);
				}
				m_item_icon.setImageFromPictID(pictid);					
			}
		
		}	
	}
}

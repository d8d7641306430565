/*
 * Base for drop-result windows that rebuild a reward list from RewardMgr and show it in a
 * DynamicList. updateItemList regroups RewardMgr's reward entries into a fixed display order.
 * Derived windows expose the result through rewardinfo_list, and list rows read from it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace ui
{
	namespace cmn
	{
		////////////////////////////////////////////////////////////////////////////////////////
		// クラス
		public class CmnWindowDropBase : CmnWindowBase
		{
			//システム
			[SerializeField]
			protected UILabel									m_brank_lbl		= null;
		
			[SerializeField]
			protected ui.common.DynamicList						m_item_list		= null;

			protected List<proto.RewardInfo>					m_rewardinfo_list		= new List<proto.RewardInfo>();

			public List<proto.RewardInfo> rewardinfo_list
			{
				get { return m_rewardinfo_list;}
			}


			protected void updateItemList ()
			{

				//報酬クリスタルがあれば維持のリストを頭に持ってくる
				List<proto.RewardInfo> rewardinfo_list = TSingleton<RewardMgr>.getInstance.getRewardInfoList ();
				
				m_rewardinfo_list.Clear ();
				// Display order is the coin reward, then card rewards by rarity (bronze, silver,
				// gold), then item rewards, then gold. Each createRewardInfo call receives the
				// source list by ref, and a null result is skipped.
				if (rewardinfo_list.Count > 0) {

					proto.RewardInfo rewardinfo = null;
					proto.RewardInfo[] iteminfos = null;

					//報酬クリスタル
					rewardinfo = TSingleton<RewardMgr>.getInstance.createRewardInfo (ref rewardinfo_list, REWARD_TYPE.COIN);
					if (rewardinfo != null) {
						m_rewardinfo_list.Add (rewardinfo);
					}

					//カード
					CARD_RARITYRANK[] sortrank = new CARD_RARITYRANK[3] {
						CARD_RARITYRANK.BRONZE,
						CARD_RARITYRANK.SILVER,
						CARD_RARITYRANK.GOLD
					};
					for (int ii = 0; ii < sortrank.Length; ii++) {
						rewardinfo = TSingleton<RewardMgr>.getInstance.createRewardInfo (ref rewardinfo_list, sortrank [ii]);
						if (rewardinfo != null) {
							m_rewardinfo_list.Add (rewardinfo);
						}
					}

					//アイテム（リボン）
					iteminfos = TSingleton<RewardMgr>.getInstance.createItemRewardInfos (ref rewardinfo_list);
					m_rewardinfo_list.AddRange (iteminfos);

					//報酬ゴールド
					rewardinfo = TSingleton<RewardMgr>.getInstance.createRewardInfo (ref rewardinfo_list, REWARD_TYPE.GOLD);
					if (rewardinfo != null) {
						m_rewardinfo_list.Add (rewardinfo);
					}
				}

				// The row count drops to zero before the real count is applied, so the list starts
				// from empty instead of keeping the previous count.
				m_item_list.setItemCount (0);
				m_item_list.setItemCount (m_rewardinfo_list.Count, m_rewardinfo_list.Count);
				m_item_list.updateItems ();

				// The blank label shows only when nothing was collected, which includes the case
				// where RewardMgr returned an empty list.
				m_brank_lbl.gameObject.SetActive (m_rewardinfo_list.Count == 0 ? true : false);
			}
		}	
	}
}

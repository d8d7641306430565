/*
 * Shows how many cards of each rarity (bronze, silver, gold) the player has won, one label per
 * rarity. update asks the reward manager for each rarity's count and passes it to setGetCardNum.
 * That method either writes the label directly or starts a loaded script that animates it, and
 * uses cached counts to skip unchanged values.
 */
namespace ui.battle
{
	using battle;
	using System.Collections.Generic;
	using UnityEngine;

	//	アイテム入手
	public class GetItemSet : TMonoBehaviourSingleton<GetItemSet>
	{
		static protected readonly string IN_ANIM_NAME = "Cmn_Std_In02_00";
		static protected readonly string OUT_ANIM_NAME = "Cmn_Std_Out02_00";

		//	スクリプト
		static protected readonly string DIRECT_PLAYER_GETCARD_FILE_PATH = "player_getcard";
		static protected readonly string DIRECT_NUM_LBL_VALUE_NAME = "num_lbl";
		static protected readonly string DIRECT_NUM_VALUE_NAME = "num";
		static protected readonly string DIRECT_RARITYRANK_VALUE_NAME = "rarityrank";

		[SerializeField]protected UILabel[] m_cardnum_lbls;

		/// <summary>
		/// Last count shown per label; -1 after initialize, so the first update writes every label
		/// even when the count is 0.
		/// </summary>
		protected int[] m_cardnums;

		public bool initialize()
		{
			// Requires m_cardnum_lbls to hold at least three labels, because setGetCardNum indexes
			// up to 2.
			m_cardnums = new int[m_cardnum_lbls.Length];
			for(int i=0; i<m_cardnums.Length; ++i){
				m_cardnums[i] = -1;
			}
			update(false);
			return true;
		}

		public void update(bool is_direct)
		{
			List<proto.RewardInfo> reward_info_list = TSingleton<RewardMgr>.getInstance.getRewardInfoList();
			CARD_RARITYRANK[] rarityrank = new CARD_RARITYRANK[]{
				CARD_RARITYRANK.BRONZE,
				CARD_RARITYRANK.SILVER,
				CARD_RARITYRANK.GOLD
			};
			foreach(CARD_RARITYRANK cardrarityrank in rarityrank){
				// A rarity with no reward info is shown as 0.
				proto.RewardInfo cardreward_info = TSingleton<RewardMgr>.getInstance.createRewardInfo(ref reward_info_list, cardrarityrank);
				if(cardreward_info != null){
					setGetCardNum(cardrarityrank, cardreward_info.num, is_direct);
				}else{
					setGetCardNum(cardrarityrank, 0, is_direct);
				}
			}
		}

		public void uiInOut(bool is_in)
		{
			animation.Stop();
			if(is_in){
				animation.Play(IN_ANIM_NAME);
			}else{
				animation.Play(OUT_ANIM_NAME);
			}
		}

		public Scriptor setGetCardNum(CARD_RARITYRANK rarityrank, int num, bool is_direct)
		{
			Scriptor scriptor = null;
			// The enum value minus one gives the label index; only results 0 to 2 are used, so a
			// rank whose value is 1 writes label 0, and any other value returns null.
			int idx = (int)rarityrank - 1;
			if(idx < 0){ return scriptor; }
			if(3 <= idx){ return scriptor; }
			if(num == m_cardnums[idx]){ return scriptor; }

			UILabel lbl = m_cardnum_lbls[idx];
			m_cardnums[idx] = num;
			if(is_direct){
				// If the script fails to load, the count is already cached but the label is left
				// unchanged.
				if(_loadScriptor( out scriptor, DIRECT_PLAYER_GETCARD_FILE_PATH )){
					//	設定
					scriptor.setValue(DIRECT_NUM_LBL_VALUE_NAME, new ScriptorVariableLabel(lbl.gameObject));
					scriptor.setValue(DIRECT_NUM_VALUE_NAME, new ScriptorVariableInt(num));
					scriptor.setValue(DIRECT_RARITYRANK_VALUE_NAME, new ScriptorVariableInt((int)rarityrank));
					//	開始
					scriptor.start();
				}
			}else{
				lbl.text = num.ToString();
			}
			return scriptor;
		}

		protected bool _loadScriptor(out Scriptor scriptor, string file_name)
		{
			ScriptorMgr scriptormgr = TSingleton<ScriptorMgr>.getInstance;

			scriptor = scriptormgr.createScriptor(file_name);
			// On a failed load, the created scriptor is removed from the manager and the out value
			// is set to null.
			if(scriptor.loadCSV("script/" + file_name)){
				return true;
			}

			scriptormgr.removeScriptor(scriptor);
			scriptor = null;
			return false;
		}
	}
}

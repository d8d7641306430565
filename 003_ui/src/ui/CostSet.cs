/*
 * Player cost gauge: m_cost_maxnum holds the shown maximum and m_cost_num the shown remaining
 * cost, and slot i of m_cost_imgs and m_cost_objs stands for cost point i. updateCost and
 * updateUse recompute both from the player's hand data in BattleParamMgr, while playCostHeal and
 * playCostAdd step the counters by one and light the slot when their effect arrives. Spawned
 * effects go into m_cost_fx_list until clear destroys them.
 */
using System.Collections.Generic;
using UnityEngine;

using battle;

namespace ui {
namespace battle {
	public class CostSet : TMonoBehaviourSingleton<CostSet> {
		private static readonly string	IN_ANIM_NAME			= "Battle_CpBar_In_00";
		private static readonly string	OUT_ANIM_NAME			= "Battle_CpBar_Out_00";
		
		private static readonly string	COST_HEAL_FX_NAME		= "ef_Btl_CostAdd00";
		private static readonly string	COST_ADD_FX_NAME		= "ef_Btl_CostAdd00";
		private static readonly string	COST_USE_FX_NAME		= "ef_Btl_CostUse00";

		[SerializeField]
		private GameObject[]			m_cost_objs;		// コスト全体

		[SerializeField]
		private UISprite[]				m_cost_imgs;		// アイコンの全体

		[SerializeField]
		private ui.common.NumberTipSpriteLong	m_cost_num;			// 現在のコスト

		[SerializeField]
		private ui.common.NumberTipSpriteLong	m_cost_maxnum;		// MAXのコスト

		List<GameObject>				m_cost_fx_list	= new List<GameObject>();


		//-------------------------------------------------------------
		public bool	initialize() {
			clear();
			return true;
		}

		//-------------------------------------------------------------
		public void release() {
			clear();
		}

		//-------------------------------------------------------------
		public void clear() {
			for(int i = 0; i < m_cost_fx_list.Count; ++i) {
				Destroy( m_cost_fx_list[i] );
			}
			m_cost_fx_list.Clear();
		}
		
		//-------------------------------------------------------------
		public void	updateCost() {
			MemberData		member_data		= TSingleton<BattleParamMgr>.getInstance.getPlayerMemberData();

			m_cost_maxnum.paramNum			= member_data.user.hand_data.cost;

			for(int i = 0; i < m_cost_imgs.Length; ++i) {
				UISprite	cost_img		= m_cost_imgs[i];
				// Slots at or above the maximum are hidden; with a maximum of 5, slots 0 to 4 stay
				// enabled.
				cost_img.enabled			= (i >= m_cost_maxnum.paramNum)? false: true;
			}
			updateUse();
		}

		//-------------------------------------------------------------
		public void	updateUse() {
			MemberData		member_data		= TSingleton<BattleParamMgr>.getInstance.getPlayerMemberData();

			// Remaining is maximum minus the cost of selected hands; with maximum 5 and 2 used,
			// remaining is 3, so slots 0 to 2 are lit and 3 and 4 dim.
			int				use				= m_cost_maxnum.paramNum - member_data.user.hand_data.getUseCost();
			m_cost_num.paramNum				= use;

			for(int i = 0; i < m_cost_maxnum.paramNum; ++i) {
				UISprite	cost_img		= m_cost_imgs[i];
				setEnableCost(cost_img, (i >= use)? false: true);
			}
		}

		//-------------------------------------------------------------
		public void	inout(bool b) {
			if(b) {
				if(animation.IsPlaying(IN_ANIM_NAME) == false) {
					animation.Stop();
					animation.Play(IN_ANIM_NAME);
				}
			} else {
				if(animation.IsPlaying(OUT_ANIM_NAME) == false) {
					animation.Stop();
					animation.Play(OUT_ANIM_NAME);
				}
			}
		}

		//-------------------------------------------------------------
		public bool	playCostHeal() {
			// m_cost_num indexes the first empty slot; the counter rises at once, but the icon
			// lights only when the effect callback runs.
			if(isCostMax())	return false;

			GameObject	anchor	= m_cost_objs[ m_cost_num.paramNum ];
			UISprite	cost_img= m_cost_imgs[ m_cost_num.paramNum ];

			m_cost_num.paramNum++;
			TSingleton<EffectMgr>.getInstance.create2DAsync(
				COST_HEAL_FX_NAME,
				anchor.transform,
				0.0f,
				fx => {
					cost_img.enabled	= true;
					setEnableCost(cost_img, true);
					m_cost_fx_list.Add(fx);
				}
			);			

			return true;
		}

		//-------------------------------------------------------------
		public bool	playCostAdd() {
			if(!isCostAdd())	return false;

			// Grows the maximum by one and refills the remaining count to it; the new slot is
			// enabled and lit in the callback.
			GameObject	anchor	= m_cost_objs[ m_cost_maxnum.paramNum ];
			UISprite	cost_img= m_cost_imgs[ m_cost_maxnum.paramNum ];

			m_cost_maxnum.paramNum++;
			m_cost_num.paramNum		= m_cost_maxnum.paramNum;
			TSingleton<EffectMgr>.getInstance.create2DAsync(
				COST_ADD_FX_NAME,
				anchor.transform,
				0.0f,
				fx => {
					cost_img.enabled	= true;
					setEnableCost(cost_img, true);
					m_cost_fx_list.Add(fx);
				}
			);

			return true;
		}

		//-------------------------------------------------------------
		public bool	playCostUse() {
			// Earlier effects are cleared, then the use effect plays on the first slots, one per
			// cost point of the last hand, or none if that hand is not selected.
			clear();

			MemberData		member_data		= TSingleton<BattleParamMgr>.getInstance.getPlayerMemberData();
			UserHandData.Hand	last_hand	= member_data.user.hand_data.getLastSelectHand();
			int				sel_cost		= (last_hand != null && last_hand.isSelect())? last_hand.cost: 0;
			for(int cnt = 0;cnt < sel_cost; ++cnt)
			{
				GameObject	anchor	= m_cost_objs[cnt];

				TSingleton<EffectMgr>.getInstance.create2DAsync(
					COST_USE_FX_NAME,
					anchor.transform,
					0.0f,
					fx => {
						if( fx == null ) return;

						m_cost_fx_list.Add(fx);
					}
				);
			}
	
			return true;
		}

		//-------------------------------------------------------------
		public bool	isCostMax() {
			return (m_cost_num.paramNum < m_cost_maxnum.paramNum)? false: true;
		}

		//-------------------------------------------------------------
		public bool	isCostAdd() {
			MemberData		member_data		= TSingleton<BattleParamMgr>.getInstance.getPlayerMemberData();
			// True while the shown maximum is below the hand data's cost, meaning playCostAdd
			// still has a slot to add.
			return (m_cost_maxnum.paramNum < member_data.user.hand_data.cost)? true: false;
		}

		//-------------------------------------------------------------
		public void	notifyComeback() {
			updateCost();
		}
		
		//-------------------------------------------------------------
		private void setEnableCost(UISprite cost_img, bool b) {
			// Swaps the sprite name's last two characters for 01 when lit or 00 when dim.
			cost_img.spriteName		= string.Format("{0}{1:d2}", cost_img.spriteName.Substring(0, cost_img.spriteName.Length-2), (b)? 1:0);
		}
	}
}
}

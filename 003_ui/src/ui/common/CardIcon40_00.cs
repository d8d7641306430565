/*
 * Extends the card image into a battle hand icon that shows emblem, frame, skill kind, job icon, a
 * whole-target mark, cost and skill power. setDataFromBattleCardType clears earlier effects and
 * state, reads the hand from the battle parameter singleton and records the arousal flag and chain
 * count. It then loads the card, and _setData picks the arthur or normal skill according to that
 * flag. Afterwards it overwrites cost and power with the hand's values and, for an unsealed card,
 * starts the job and chain effects asynchronously. updateCostOver and updateDecide refresh two
 * overlay icons independently.
 */
using UnityEngine;

namespace ui.common
{
	public class CardIcon40_00 : CardImage
	{
		/// <summary>
		/// Effect names are formatted with a two-digit number; for example 3 becomes "03".
		/// </summary>
		private static readonly string JOB_FX_NAME_FMT = "ef_Cmn_ArthurIcon{0:d2}";
		private static readonly string CHAIN_FX_NAME_FMT = "ef_Btl_CardAttrAgree{0:d2}";

		[SerializeField] private UISprite	m_emb_icon;					//!< 属性アイコン.
		[SerializeField] private UISprite	m_frame_icon;				//!< フレームアイコン.
		[SerializeField] private UISprite	m_skill_icon;				//!< スキル種別アイコン.
		[SerializeField] private UISprite	m_job_icon;					//!< 技名アイコン.
		[SerializeField] private UISprite	m_all_icon;					//!< 全体アイコン.
		[SerializeField] private NumberTipSpriteLong		m_cost_num;	//!< コスト番号.

		[SerializeField] private GameObject[]				m_skillparam_objs;	//スキル威力表示コンテナ.
		[SerializeField] private NumberTipSpriteLong[]		m_skillpower_nums;	//スキル威力表示番号.
		[SerializeField] private UISprite	m_costover_icon;			//!< コストオーバーアイコン.
		[SerializeField] private UISprite    m_decide_icon;              //!< 決定アイコン.

		/// <summary>
		/// Effects currently attached to this icon; each is destroyed before a replacement is
		/// adopted.
		/// </summary>
		private GameObject m_chain_fx = null;
		private GameObject m_job_fx = null;
		private bool m_is_arousal = false;
		private int m_chain_num = 0;

		private SkillCsvData m_skill_data;

		public SkillCsvData skill_data { get { return m_skill_data; } }

		//! コスト.
		public int cost { get { return m_cost_num.paramNum; } }

		//! チェインクリティカル発動可能数.
		public int chain_num { get { return m_chain_num; } }

		//===============================================
		//!	初期化.
		//===============================================
		private void Awake()
		{
			initialize(20, false);
		}

		//! バトルで使用する状態にする.
		public void setDataFromBattleCardType(BATTLE5_MEMBER_TYPE member_type, BATTLE5_CARD_TYPE card_type)
		{
			// Clearing first means every early return below leaves no stale effects, arousal flag
			// or chain count. m_is_arousal must be set before setDataFromCardInfo, because
			// _setData reads it to choose the skill.
			GameObject.Destroy(m_chain_fx);
			m_chain_fx = null;
			GameObject.Destroy(m_job_fx);
			m_job_fx = null;
			m_is_arousal = false;
			m_chain_num = 0;

			if (member_type == BATTLE5_MEMBER_TYPE.NONE) return;
			if (card_type == BATTLE5_CARD_TYPE.NONE) return;

			global::battle.MemberData member_data = TSingleton<global::battle.BattleParamMgr>.getInstance.getMemberData(member_type);
			global::battle.UserHandData.Hand hand = member_data.user.hand_data.getHand(card_type);
			if (hand == null) return;

			m_is_arousal = hand.isArousal();
			m_chain_num = hand.getChainNum();

			global::battle.CardBattleData card_data = member_data.arthur.getCardBattleData(card_type);
			if (!setDataFromCardInfo(card_data.info))
			{
				return;
			}

			m_cost_num.paramNum = hand.cost;
			if (m_skill_data.skill_info_param_show_type != SKILL_INFO_PARAM_SHOW_TYPE.NULL)
			{
				// The power widget index is the show type minus one, matching the container that
				// _setData left visible.
				m_skillpower_nums[(int)m_skill_data.skill_info_param_show_type - 1].paramNum = hand.power;
			}

			//!< シール.
			if (hand.isState(BATTLE_CARD_STATE.SEAL) == false)
			{
				if (global::battle.BattleDefs.isPlayerMemberType(member_type))
				{
					setArthurType(member_data.arthur.user_data.arthur_type);
				}

				if (m_chain_num != 0)
				{
					// チェイン・クリティカルの局面エフェクト.
					TSingleton<EffectMgr>.Instance.create2DAsync(string.Format(CHAIN_FX_NAME_FMT, (int)m_skill_data.attr), null, 0, (fx) =>
					{
						// Destroys whatever chain effect is held when the load finishes, then
						// keeps the new one parented to this icon.
						GameObject.Destroy(m_chain_fx);
						m_chain_fx = fx;
						GameObjectMgr.setTransform(ref m_chain_fx, base.transform, true, true);
					});
				}
			}
		}

		//! コストオーバー状態を更新する.
		public void updateCostOver(BATTLE5_MEMBER_TYPE member_type, BATTLE5_CARD_TYPE card_type)
		{
			global::battle.MemberData member_data = TSingleton<global::battle.BattleParamMgr>.getInstance.getMemberData(member_type);
			global::battle.UserHandData.Hand hand = member_data.user.hand_data.getHand(card_type);
			// The overlay is hidden for a missing hand, a non-player member or a card that is
			// already selected.
			if ((hand == null)
				|| !global::battle.BattleDefs.isPlayerMemberType(member_type)
				|| hand.isSelect())
			{
				m_costover_icon.gameObject.SetActive(false);
				return;
			}

			// Shown when this card's cost plus the cost already used exceeds the hand's capacity:
			// cost 3, used 5 and capacity 7 give 8 > 7, so it shows.
			m_costover_icon.gameObject.SetActive((cost + member_data.user.hand_data.getUseCost() > member_data.user.hand_data.cost) ? true : false);
		}

		//! 決定状態にする.
		public void updateDecide(BATTLE5_MEMBER_TYPE member_type, BATTLE5_CARD_TYPE card_type)
		{
			global::battle.MemberData member_data = TSingleton<global::battle.BattleParamMgr>.getInstance.getMemberData(member_type);
			global::battle.UserHandData.Hand hand = member_data.user.hand_data.getHand(card_type);
			if ((hand == null) || !global::battle.BattleDefs.isPlayerMemberType(member_type))
			{
				m_decide_icon.gameObject.SetActive(false);
				return;
			}

			// Shown only for a player member whose hand reports this card as decided.
			m_decide_icon.gameObject.SetActive(hand.isDecide() ? true : false);
		}

		//===============================================
		protected override bool _setDataFromID(int id)
		{
			// Unlike the base version, there is no early return for the same id, so _setData
			// always runs and the skill icons follow any change in the arousal flag.
			CardDataContainer card_data_container = TSingleton<CardDataContainer>.getInstance;
			CardCsvData data = card_data_container.getCardCsvData(id);
			if (data == null)
			{
				_setData(null);
				return false;
			}

			_setData(data);
			return true;
		}
		//===============================================
		protected override void _setData(CardCsvData data)
		{
			// With null this only clears m_data and leaves every widget as it was.
			if (data == null)
			{
				m_data = null;
				return;
			}
			// The base call may skip the image reload for an unchanged id, but the job, skill and
			// target icons below are rebuilt every time.
			base._setData(data);


			ARTHUR_TYPE arthur_type	= CardUtility.GetArthurType(m_data);
			m_job_icon.gameObject.SetActive(true);
			m_job_icon.spriteName	= TextureMgr.getSkillArthurIconName(arthur_type, 40);

			//===============================================
			SkillDataContainer skill_data_container = TSingleton<SkillDataContainer>.getInstance;
			m_skill_data		= skill_data_container.getSkillCsvData((m_is_arousal) ? m_data.skill_id.arthur_skillid : m_data.skill_id.normal_skillid);

			m_emb_icon.spriteName	= TextureMgr.getEmblemIconName(m_skill_data.attr, 40);
			m_frame_icon.spriteName = TextureMgr.getCardFrameIconName((RARITY)m_data.rarity, 40);
			m_skill_icon.spriteName = TextureMgr.getSkillKindIconName(m_skill_data.kind, 40);

			// Whole-target skills show the all icon; every other target hides it.
			switch (m_skill_data.target)
			{
			case SKILL_TARGET.USER_ALL:
			case SKILL_TARGET.ENEMY_ALL:
			case SKILL_TARGET.ALL:
				{
					int target = 0;
					m_all_icon.gameObject.SetActive(true);
					switch (m_skill_data.target)
					{
					case SKILL_TARGET.USER_ALL:
						target = 1;
						break;

					case SKILL_TARGET.ENEMY_ALL:
						target = 0;
						break;

					case SKILL_TARGET.ALL:
						target = 1;
						break;

					default:
						break;
					}
					// Replaces the last two characters of the current sprite name with the
					// two-digit target; a name ending "00" with target 1 becomes one ending "01".
					// USER_ALL and ALL give 1, ENEMY_ALL gives 0.
					m_all_icon.spriteName = string.Format("{0}{1:d2}", m_all_icon.spriteName.Substring(0, m_all_icon.spriteName.Length-2) , target);
					break;
				}
			case SKILL_TARGET.ENEMY_ONE:
			case SKILL_TARGET.DEAD_ENEMY_ONE:
			case SKILL_TARGET.DEAD_ENEMY_ALL:
			default:
				{
					m_all_icon.gameObject.SetActive(false);
					break;
				}
			}
			
			// Only the container whose index equals the show type minus one stays active, so at
			// most one is visible.
			int show_index = (int)m_skill_data.skill_info_param_show_type - 1;
			for (int i = 0; i < m_skillparam_objs.Length; ++i)
			{
				m_skillparam_objs[i].SetActive(show_index == i);
			}

			WidgetChildColorChange highlight_color = this.GetComponent<WidgetChildColorChange>();
			if (highlight_color != null)
			{
				highlight_color.updateWidgetList(false);
			}
		}

		//===============================================
		//! 技名アイコンのFX発生.
		//===============================================
		protected void setArthurType(ARTHUR_TYPE arthur_type)
		{
			// The old effect is destroyed in every case; a new one is created only for valid data
			// whose own type equals the given type, and it is positioned on the job icon.
			GameObject.Destroy(m_job_fx);
			m_job_fx = null;

			if (!isValid())
			{
				return;
			}

			ARTHUR_TYPE card_arthur_type = CardUtility.GetArthurType(m_data);
			if (arthur_type != card_arthur_type)
			{
				return;
			}

			TSingleton<EffectMgr>.Instance.create2DAsync(string.Format(JOB_FX_NAME_FMT, (int)arthur_type), null, 0, (fx) =>
			{
				GameObject.Destroy(m_job_fx);
				m_job_fx = fx;
				//ここで、位置補正
				GameObjectMgr.setTransform(ref m_job_fx, m_job_icon.transform, true, true);
			});
		}
	}
}

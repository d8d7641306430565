/*
 * Battle panel for a party member: it handles the player-type image, the card-select highlight,
 * the shared skill-info popup and a card open/close animation. Update fires a one-shot callback
 * once the base panel reports its animation ended. notifySelectCardClick uses that callback to
 * mark the card open only after the open animation finishes. setHand and resetHand stop and hide
 * the highlight that selectHand turns on.
 */
using System;
using UnityEngine;

namespace ui.battle
{
	using global::battle;

	public class ArthurMemberPanel : ArthurPanelBase
	{
		public enum PLAYER_TYPE
		{
			SELF,
			NPC,
			ONLINE
		}

		[SerializeField]
		protected UISprite m_player_type_img;

		[SerializeField]
		protected GameObject m_card_select_obj;

		[SerializeField]
		protected GameObject m_link_skillinfo_obj;

		protected static readonly string CARD_SELECT_ANIM_NAME = "Party_MemberSelect_Loop_00";

		protected static readonly string CARD_OPEN_ANIM_NAME = "Party_MemberCard_In_00";

		protected static readonly string CARD_CLOSE_ANIM_NAME = "Party_MemberCard_Out_00";

		/// <summary>
		/// One-shot: Update invokes it after isAnimEnd turns true, then clears it.
		/// </summary>
		protected Action m_animend_cb;

		protected override void Update()
		{
			base.Update();
			if (this.m_animend_cb != null && base.isAnimEnd())
			{
				this.m_animend_cb();
				this.m_animend_cb = null;
			}
		}

		public override bool initialize(BATTLE5_MEMBER_TYPE member_type, ARTHUR_TYPE arthur_type, string arthur_name, int base_hp, int base_atk, int base_int, int base_mnd, int costume_id)
		{
			// When a BattleMgr exists and the mode is not PVP, the parameter panel is cleared
			// before the base setup runs; with no BattleMgr it is kept.
			if (TSingleton<BattleMgr>.getInstance != null && TSingleton<BattleMgr>.getInstance.battle_mode != BATTLE5_MODE.PVP)
			{
				this.m_parampanel = null;
			}
			return base.initialize(member_type, arthur_type, arthur_name, base_hp, base_atk, base_int, base_mnd, costume_id);
		}

		public override ArthurPanelBase.PANEL_TYPE getPanelType()
		{
			return ArthurPanelBase.PANEL_TYPE.MEMBER;
		}

		public override void RoomIn(RoomMemberInfo room_member_info)
		{
			base.RoomIn(room_member_info);
			this.setPlayerType((room_member_info.is_cpu == 0) ? ArthurMemberPanel.PLAYER_TYPE.ONLINE : ArthurMemberPanel.PLAYER_TYPE.NPC);
		}

		public void setPlayerType(ArthurMemberPanel.PLAYER_TYPE player_type)
		{
			this.m_player_type_img.gameObject.SetActive(false);
		}

		public override Scriptor setHand(BATTLE5_CARD_TYPE card_type)
		{
			Scriptor scriptor = base.setHand(card_type);
			// The highlight is dropped only when the base actually placed a card.
			if (scriptor != null && this.m_card_select_obj.activeSelf)
			{
				this.m_card_select_obj.animation.Stop();
				this.m_card_select_obj.SetActive(false);
			}
			return scriptor;
		}

		public override void resetHand()
		{
			if (this.m_card_select_obj.activeSelf)
			{
				this.m_card_select_obj.animation.Stop();
				this.m_card_select_obj.SetActive(false);
			}
			base.resetHand();
		}

		/// <summary>
		/// Ignored for dead members. A played card is reset through base.resetHand, skipping this
		/// class's highlight teardown, since the highlight is shown right after and its loop starts
		/// only if not already playing.
		/// </summary>
		public void selectHand()
		{
			if (!this.is_live)
			{
				return;
			}
			if (this.is_cardplay)
			{
				base.resetHand();
			}
			this.m_card_select_obj.SetActive(true);
			if (!this.m_card_select_obj.animation.IsPlaying(ArthurMemberPanel.CARD_SELECT_ANIM_NAME))
			{
				this.m_card_select_obj.animation.Play(ArthurMemberPanel.CARD_SELECT_ANIM_NAME);
			}
		}

		public void showSkillInfo(bool is_show)
		{
			// Passes the shared SkillInfoPanel object to GameObjectMgr.setTransform with this
			// panel's link transform, resetting its position first only when showing.
			GameObject gameObject = TMonoBehaviourSingleton<SkillInfoPanel>.Instance.gameObject;
			if (is_show)
			{
				TMonoBehaviourSingleton<SkillInfoPanel>.Instance.initPosition();
			}
			GameObjectMgr.setTransform(ref gameObject, this.m_link_skillinfo_obj.transform, true, true);
			TMonoBehaviourSingleton<SkillInfoPanel>.Instance.show(is_show);
		}

		private void cbCardOpen()
		{
			this.m_is_cardopen = true;
		}

		/// <summary>
		/// Acts as a toggle. If the card is open, it clears the flag and plays the close animation.
		/// If closed, it starts the open animation, and the flag is set only when Update sees that
		/// animation end, so clicks made while it is opening do nothing.
		/// </summary>
		public void notifySelectCardClick()
		{
			if (this.m_is_cardopen)
			{
				this.m_is_cardopen = false;
				this.m_panel_obj.animation.Play(ArthurMemberPanel.CARD_CLOSE_ANIM_NAME);
			}
			else if (!this.m_panel_obj.animation.IsPlaying(ArthurMemberPanel.CARD_OPEN_ANIM_NAME))
			{
				this.m_animend_cb = new Action(this.cbCardOpen);
				this.m_panel_obj.animation.Play(ArthurMemberPanel.CARD_OPEN_ANIM_NAME);
			}
		}
	}
}

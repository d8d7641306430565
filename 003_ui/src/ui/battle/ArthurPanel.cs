/*
 * Panel for the player's own Arthur. After the base setup succeeds, it shows the auto marker to
 * match the AutoBtn singleton. It also mirrors every HP change into a numeric display.
 */
using UnityEngine;

namespace ui.battle
{
	public class ArthurPanel : ArthurPanelBase
	{
		[SerializeField]
		protected ui.common.NumberTipSpriteLong m_hp_num;

		[SerializeField]
		protected GameObject m_auto_obj;

		protected static readonly string HP_COLOR00_ANIM_NAME = "Party_ArthurFace_Color_00";

		protected static readonly string HP_COLOR01_ANIM_NAME = "Party_ArthurFace_Color_01";

		protected static readonly string HP_COLOR02_ANIM_NAME = "Party_ArthurFace_Color_02";

		public override bool initialize(BATTLE5_MEMBER_TYPE member_type, ARTHUR_TYPE arthur_type, string arthur_name, int base_hp, int base_atk, int base_int, int base_mnd, int costume_id)
		{
			if (!base.initialize(member_type, arthur_type, arthur_name, base_hp, base_atk, base_int, base_mnd, costume_id))
			{
				return false;
			}
			// A missing AutoBtn instance counts as auto off.
			this.setAuto(TMonoBehaviourSingleton<AutoBtn>.Instance != null && TMonoBehaviourSingleton<AutoBtn>.Instance.is_auto);
			return true;
		}

		public override ArthurPanelBase.PANEL_TYPE getPanelType()
		{
			return ArthurPanelBase.PANEL_TYPE.SELF;
		}

		public void setAuto(bool is_auto)
		{
			this.m_auto_obj.SetActive(is_auto);
		}

		public override void setHP(int hp)
		{
			base.setHP(hp);
			// The base setHP runs first, then the same value goes to the number display.
			this.m_hp_num.updateNumber(hp);
		}
	}
}

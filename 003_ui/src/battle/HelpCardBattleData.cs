/*
 * Holds one help card and its target type. clear resets only the card, setting its id to 0, which
 * isValid reads as no card.
 */
using UnityEngine;

namespace battle {
	public class HelpCardBattleData {
		public HelpCardData data;
		public BATTLE5_HELP_CARD_TARGET_TYPE target_type;

		public HelpCardBattleData(){}

		public bool initialize()
		{
			clear();
			return true;
		}

		public bool isValid()
		{
			return data.card.cardid != 0;
		}

		public void clear()
		{
			data = new HelpCardData();
			data.card.cardid = 0;
		}
	}
}

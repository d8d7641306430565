/*
 * Pairs a protocol card info with its card data. After clear there is no info and the card id is
 * 0, which isValid reports as no card.
 */
using UnityEngine;

namespace battle {
	public class CardBattleData {
		public proto.CardInfo info;
		public CardData data;

		public CardBattleData(){}

		public bool initialize()
		{
			clear();
			return true;
		}

		public bool isValid()
		{
			return data.cardid != 0;
		}

		public void clear()
		{
			info = null;
			data = new CardData();
			data.cardid = 0;
		}
	}
}

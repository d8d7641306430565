/*
 * Adds up the master-data sell price of each card in a sell list; a null or empty list gives 0.
 */
using UnityEngine;

public static class CardSellCalculator
{
	/*
	 * 売却価格を算出する
	 */
	public static int CalcSellPrice( long[] sell_cards, int[] sell_card_ids )
	{
		if ( sell_cards == null )
		{
			return 0;
		}

		if ( sell_cards.Length == 0 )
		{
			return 0;
		}

		CardMgr card_mgr = ServiceLocator<CardMgr>.Instance;
		CardDataContainer card_cont = TSingleton<CardDataContainer>.getInstance;

		int ret_money = 0;

		for ( int i = 0, _max = sell_cards.Length; i < _max; ++i )
		{
			long uniqid = sell_cards[i];

			if ( uniqid == 0 )
			{
				// Unique id 0 marks a stacked card, so the card id at the same index is used
				// instead; sell_card_ids must be at least as long as sell_cards.
				uniqid = sell_card_ids[i];
			}

			proto.CardInfo card_info = card_mgr.GetCardInfoFromID( uniqid );
			CardCsvData card_cress = card_cont.getCardCsvData( card_info.cardid );

			ret_money += card_cress.sell;
		}

		return ret_money;
	}
}

/*
 * Sends a card sale request built from parallel arrays of unique ids and card ids through the
 * proto manager, and passes the reply to whatever handlers are subscribed at that moment.
 */
using System;

public static class CardSellSender
{
	public static event Action<proto.CardSellReceiveData, proto.CommonReceiveData> cardSellReceiveFunc;

	public static bool Initialize()
	{
		CardSellSender.cardSellReceiveFunc = null;
		return true;
	}

	public static void CardSellSend(long[] uniq_ids, int[] card_ids)
	{
		proto.CardSellSendData cardSellSendData = new proto.CardSellSendData();
		cardSellSendData.uniqids = uniq_ids;
		cardSellSendData.cardids = card_ids;
		proto_cl.ProtoMgr.Instance.CardSellSend(cardSellSendData);
	}

	public static void OnCardSellReceive(proto.CardSellReceiveData data, proto.CommonReceiveData cmndata)
	{
		if (CardSellSender.cardSellReceiveFunc != null)
		{
			CardSellSender.cardSellReceiveFunc(data, cmndata);
			// Handlers are cleared after one delivery, so each send needs a fresh subscription
			// before its reply arrives; a reply with no subscriber is dropped.
			CardSellSender.cardSellReceiveFunc = null;
		}
	}
}

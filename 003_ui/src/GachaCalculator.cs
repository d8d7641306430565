/*
 * Works out how many times the player can run a gacha and how much of its currency they hold.
 */
using UnityEngine;


public static class GachaCalculator
{
	public static int PossibleExecutionNum(proto.GachaInfo gacha_info, int user_point)
	{
		int result = NoLimitPossibleExecutionNum(gacha_info, user_point);
		
		GACHA_TYPE gacha_type = (GACHA_TYPE)gacha_info.gacha_type;
		
		switch(gacha_type)
		{
		case GACHA_TYPE.NORMAL:
			break;
		default:
			// Every type other than NORMAL is also capped at card_num_max.
			if(result > gacha_info.card_num_max)
				result = gacha_info.card_num_max;
			break;
		}
		
		// When card_num equals card_num_max the result becomes 1, whatever the earlier steps gave,
		// even 0.
		if(gacha_info.card_num == gacha_info.card_num_max)
			result = 1;
		
		return result;
    }
	
	/// <summary>
    /// 可能実行回数 (限界を考慮しない:上限チェックを別で行う)
    /// </summary>
    /// <returns>Possible execution number</returns>
	public static int NoLimitPossibleExecutionNum(proto.GachaInfo gacha_info, int user_point)
	{
		if (user_point <= 0) return 0;
		if (gacha_info.price == 0) return 0;
		// 金額的に払えるかどうか
		int result = user_point / gacha_info.price;
		// ガチャ上限回数
		if (gacha_info.play_count_max != 0) 
		{
			// With a play limit, the remaining plays cap the result: 1000 points at price 300
			// allow 3, but play_count_max 5 with play_count 4 leaves 1.
			int rest = gacha_info.play_count_max - gacha_info.play_count;
			if (rest < result) {
				result = rest;
			}
		}
		return result;
	}
	
	public static int GetPossessionNumFromPayType(PAY_TYPE pay_type, int pay_typeid, proto.UserInfo user_info, ItemCache item_cache)
	{
		switch (pay_type)
		{
		case PAY_TYPE.FP:   return user_info.fp;
		// Paid and free coins count together as one balance.
		case PAY_TYPE.COIN: return user_info.coin + user_info.coin_free;
		case PAY_TYPE.ITEM: return item_cache.GetHaveItemNumFromID(pay_typeid);
		default: break;
		}
		
		return 0;
	}
}

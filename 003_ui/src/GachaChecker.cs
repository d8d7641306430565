/*
 * Decides whether a gacha may be played or its box reset. Play checks card capacity, then the
 * balance in the gacha's currency, then box stock, and returns the first failure as an ErrorType.
 */
using System.Linq;

/// <summary>
/// ガチャチェック処理をまとめたクラス
/// </summary>
public static class GachaChecker
{
	public enum ErrorType
	{
		None		= 0,
		FriendPoint	= 1,
		Crystal		= 2,
		Item		= 3,
		BoxEmpty	= 4,
		CardLimit	= 5,
		Other		= 6,
	}
	
	/// <summary>
	/// ガチャを実行していいかどうか
	/// </summary>
	/// <returns>エラーの種類を返す</returns>
	/// <param name="gacha_info">ガチャinfo</param>
	/// <param name="user_info">ユーザーinfo</param>
	public static ErrorType IsGachaPlayPossible(proto.GachaInfo gacha_info, proto.UserInfo user_info)
	{
		if(gacha_info == null) return ErrorType.Other;
		
		GACHA_TYPE gacha_type = (GACHA_TYPE)gacha_info.gacha_type;
		
		switch(gacha_type)
		{
		case GACHA_TYPE.NORMAL:
			break;
		default:
			// Only non-NORMAL gachas check capacity, and only once card_num exceeds card_max, so
			// being exactly at the maximum still passes.
			if(user_info.card_num > user_info.card_max)
				return ErrorType.CardLimit;
			break;
		}
		
		// A pay_type other than FP, COIN or ITEM skips the balance check.
		switch(gacha_info.pay_type)
		{
		case PAY_TYPE.FP:
			if(user_info.fp < gacha_info.price)
				return ErrorType.FriendPoint;
			break;
		case PAY_TYPE.COIN:
			if(user_info.coin + user_info.coin_free < gacha_info.price)
				return ErrorType.Crystal;
			break;
		case PAY_TYPE.ITEM:
			if(ServiceLocator<ItemCache>.Instance.GetHaveItemNumFromID(gacha_info.pay_typeid) < gacha_info.price)				return ErrorType.Item;
			break;
		}
		
		// Only gachas with a box lineup can be empty; a box_now of zero or less blocks play.
		if(gacha_info.box_lineup != null && gacha_info.box_now <= 0)
			return ErrorType.BoxEmpty;
		
		return ErrorType.None;
	}
	
	/// <summary>
	/// ボックスのリセットが可能かどうかの確認部分
	/// </summary>
	/// <returns><c>true</c>, if resettable box was ised, <c>false</c> otherwise.</returns>
	/// <param name="gacha_info">Gacha info.</param>
	public static bool IsResettableBox(proto.GachaInfo gacha_info)
	{
		if(gacha_info == null)
			return false;
		
		if(gacha_info.box_lineup == null)
			return false;
		
		// The first lineup entry of type 0 decides: a reset is allowed only once its remaining
		// count has reached zero.
		proto.GachaBoxLineupInfo checker = gacha_info.box_lineup.FirstOrDefault(card => card.type == 0);
		
		if(checker == null)
			return false;
		
		return (checker.now <= 0);
	}
}

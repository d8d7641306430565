/*
 * Static arithmetic for the card fusion screens: experience gained from materials, the gold cost
 * of experience and evolution fusion, and the growth percentage shown afterwards. Card data comes
 * from the CardMgr held by ServiceLocator, and evolution prices from the CardEvoDataContainer
 * singleton.
 */
using UnityEngine;

public static class FusionCalculator
{
	public static int CalcAddExp(long[] material_uniqids, int[] material_cardids)
	{
		if(material_uniqids == null)
			return 0;
		
		CardMgr		card_mgr	= ServiceLocator<CardMgr>.Instance;
		int			result		= 0;
		
		foreach(long uniq_id in material_uniqids)
		{
			// A zero unique ID marks an empty material slot and adds nothing.
			if(uniq_id == 0)
				continue;
			
			proto.CardInfo	card_info	= card_mgr.GetCardInfoFromUniqID(uniq_id);
			
			result			+= card_info.add_exp;
		}
		
		// Entries in material_cardids add experience only when the ID is a stack card; other card
		// IDs are ignored here.
		foreach(int cardid in material_cardids)
			if(card_mgr.isStackCard(cardid))
			{
				proto.CardInfo	card_info	= card_mgr.GetCardInfo(cardid);
			
				result			+= card_info.add_exp;
			}
		
		return result;
	}
	
	public static int CalcAddExp(proto.CardInfo[] material_infos)
	{
		if(material_infos == null)
			return 0;
		
		int		result		= 0;
		
		foreach(proto.CardInfo mat in material_infos)
		{
			result			+= mat.add_exp;
		}
		
		return result;
	}
	
	public static int CalcExpPrice(long base_uniqid, long[] material_cards)
	{
		if(base_uniqid == 0)
			return 0;
		
		if(material_cards == null)
			return 0;
		
		CardMgr		card_mgr	= ServiceLocator<CardMgr>.Instance;
		proto.CardInfo		base_card	= card_mgr.GetCardInfoFromUniqID(base_uniqid);
		
		// The price ignores which materials are chosen and counts only array slots, zero entries
		// included: a base_add_price of 50 with five slots gives 250.
		int	result	= 0;
		
		// 1ステータスアップのお値段×素材カードの枚数で掛ける
		result	= (int)(base_card.base_add_price * material_cards.Length);
		
		return result;
	}
	
	// 進化の値段は進化先で決まっているので引数は進化先のindexにしている
	public static int CalcEvoPrice(long base_uniqid, int future_index)
	{
		if(base_uniqid == 0)
			return 0;
		
		CardMgr		card_mgr	= ServiceLocator<CardMgr>.Instance;
		proto.CardInfo		base_card	= card_mgr.GetCardInfoFromUniqID(base_uniqid);
		CardEvoCsvData	evo_info	= TSingleton<CardEvoDataContainer>.getInstance.getCardEvoCsvData(base_card.cardid);
		
		// future_index must lie within evo_infos, and the base card must have evolution data, or
		// this lookup throws.
		return evo_info.evo_infos[future_index].price;
	}
	
	
	/// <summary>
	/// 合成後のカードの情報を参照し、育成率を算出する
	/// 合成前の育成状態を比較し、その差が育成率になるように算出する
	/// 育成率は整数なので小数点以下は全て捨てる
	/// </summary>
	/// <param name='old_card'>
	/// Old card.
	/// </param>
	/// <param name='new_card'>
	/// New card.
	/// </param>
	public static int CalcGrowthRate(proto.CardInfo old_card, proto.CardInfo new_card)
	{
		// Progress within the current level, from 0 up to 1: now_lv_exp 60 with next_lv_exp 20
		// gives 0.75. Zero in both, as at maximum level, gives 0.
		float	new_num	= (new_card.now_lv_exp + new_card.next_lv_exp == 0) ? 0f : (float)(new_card.now_lv_exp) / (float)(new_card.now_lv_exp + new_card.next_lv_exp);
		float	old_num	= (old_card.now_lv_exp + old_card.next_lv_exp == 0) ? 0f : (float)(old_card.now_lv_exp) / (float)(old_card.now_lv_exp + old_card.next_lv_exp);
		
		// 最大育成率を100％と仮定して計算する
		float	demo	= (float)(new_card.lv - old_card.lv + new_num - old_num) * 100;
		
		// The cast truncates the fraction: going from level 3 at 0.5 to level 4 at 0.25 gives (1 +
		// 0.25 - 0.5) * 100 = 75.
		return (int)demo;
	}
}

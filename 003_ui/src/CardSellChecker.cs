/*
 * Runs static checks before cards are sold: whether the list is empty, whether any card is locked
 * or placed in a deck, and which warnings to show. CreateCautionText applies each warning check
 * through IsSellCheck. IsSellCheck skips 0 entries and stops at the first card that matches, and
 * each matching check adds one localized line.
 */
using UnityEngine;
using System;

public static class CardSellChecker
{
	public static bool IsEmptyCards( long [] sell_uids )
	{
		// Only Length is checked, so sell_uids must not be null.
		if ( sell_uids.Length == 0 )
		{
			return true;
		}
		return false;
	}

	// ロックしてあるか調査する.
	public static bool IsLockInCards( long [] sell_uids )
	{
		CardMgr card_mgr = ServiceLocator<CardMgr>.Instance;
		foreach(long uniq in sell_uids) {
			// Entries of 0 are skipped, so stacked cards chosen by card id are never reported as
			// locked.
			if (uniq == 0) { continue; }

			var card_info = card_mgr.GetCardInfoFromUniqID(uniq);

			if (card_info.is_lock != 0) {
				return true;
			}
		}
		return false;
	}

	// 売却するカードに対して警告が必要かどうか、警告メッセージを生成する.
	public static string CreateCautionText( long [] sell_uids )
	{
		// The checks run in a fixed order (rarity, skill level, level, loyalty), each adding a
		// line ending in a newline. An empty result means no warning is needed.
		string cation_text = string.Empty;

		// レアリティチェック
		if ( IsSellCheck( sell_uids, RarityCheckFunc ) )
		{
			cation_text += StrTable.getString(221,20,12)+"\n";
		}

		// スキルレベルチェック
		if ( IsSellCheck( sell_uids, SkillLevelCheckFunc ) )
		{
			cation_text += StrTable.getString(221,20,13)+"\n";
		}

		// レベルチェック
		if ( IsSellCheck( sell_uids, LevelCheckFunc ) )
		{
			cation_text += StrTable.getString(221,20,14)+"\n";
		}

		// loveチェック
		if ( IsSellCheck( sell_uids, LoyaltyCheckFunc ) )
		{
			cation_text += StrTable.getString(221,20,15)+"\n";
		}

		return cation_text;
	}

	// 任意のチェックを行う.
	private static bool IsSellCheck( long [] sell_uids, Func<long,bool> check_func )
	{
		foreach(long uniqid in sell_uids) {

			if ( uniqid == 0 ) { continue; }

			if ( check_func( uniqid) )
			{
				return true;
			}
		}
		return false;
	}

	private static bool RarityCheckFunc( long uniqid )
	{
		CardMgr card_mgr = ServiceLocator<CardMgr>.Instance;

		CardDataContainer card_cont = TSingleton<CardDataContainer>.getInstance;

		proto.CardInfo card_info = card_mgr.GetCardInfoFromUniqID(uniqid);
		CardCsvData card_cress = card_cont.getCardCsvData(card_info.cardid);

		if ( card_cress.rarity >= 4 )
		{
			return true;
		}
		return false;
	}

	private static bool SkillLevelCheckFunc( long uniqid )
	{
		CardMgr card_mgr = ServiceLocator<CardMgr>.Instance;
		proto.CardInfo card_info = card_mgr.GetCardInfoFromUniqID(uniqid);

		// Only the first skill slot's level is compared; any level above 1 triggers the warning.
		if ( card_info.skill_lv[0] > 1 )
		{
			return true;
		}
		return false;
	}

	private static bool LevelCheckFunc( long uniqid )
	{
		CardMgr card_mgr = ServiceLocator<CardMgr>.Instance;
		proto.CardInfo card_info = card_mgr.GetCardInfoFromUniqID(uniqid);

		if ( card_info.lv > 1 )
		{
			return true;
		}

		return false;
	}

	private static bool LoyaltyCheckFunc( long uniqid )
	{
		CardMgr card_mgr = ServiceLocator<CardMgr>.Instance;
		proto.CardInfo card_info = card_mgr.GetCardInfoFromUniqID(uniqid);

		if ( card_info.love > 1 )
		{
			return true;
		}
		return false;
	}

	public static bool IsExistsCardInDeck( long[] uniqids )
	{
		CardMgr card_mgr = ServiceLocator<CardMgr>.Instance;

		foreach ( long uid in uniqids )
		{
			// Unlike the warning checks, this loop does not skip 0 entries; each id goes straight
			// to isUseCard.
			if ( card_mgr.isUseCard( uid ) )
			{
				return true;
			}
		}

		return false;
	}
}

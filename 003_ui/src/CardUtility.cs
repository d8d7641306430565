/*
 * Static helpers over card master data and the player's cards: skill, job and type lookups, level
 * from total experience, evolution targets and materials, counting distinct card groups, filling
 * evolution material slots, and copying or building CardInfo objects. Lookups go through the
 * CardMgr service and the card data singletons. Both material pickers return one entry per
 * material slot, in slot order, with 0 where no card fills the slot. GetEvoMatUniqueIDs picks
 * cards by unique id, and GetEvoMatCardIDs picks stacked cards by card id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using proto;
using fusion;

public static class CardUtility
{
	public static readonly int MAX_STACK_CARD_NUM = 999;		//重ねられるカードの最大数

	// スキルIDを取得
	public static int GetNormalSkillID(
		CardCsvData card_data
	)
	{
		return card_data.skill_id.normal_skillid;
	}
		
	public static int GetBonusSkillID(
		CardCsvData card_data
	)
	{
		return card_data.GetBonusSkillID();
	}

	// カードIDをUniqueIDから取得
	public static int GetCardIDFromUniqID(long uniqid)
	{
		// Unique id 0 means no specific card, so it returns 0 without a lookup.
		if (uniqid == 0) { return 0; }
		int id = ServiceLocator<CardMgr>.Instance.GetCardInfoFromUniqID(uniqid).cardid;
		return id;
	}

	public static CardCsvData[] GetCardDataArrayFromCardInfoArray(
		CardInfo[] card_infos
		)
	{
		List<CardCsvData> list = new List<CardCsvData>();

		foreach (CardInfo info in card_infos) {
			list.Add(TSingleton<CardDataContainer>.getInstance.getCardCsvData(info.cardid));
		}
		return list.ToArray();
	}

	public static JOB_TYPE GetJobType(CardCsvData card_data)
	{
		return card_data.GetJobType();
	}

	public static ARTHUR_TYPE GetArthurType(CardCsvData card_data)
	{
		return card_data.GetArthurType();
	}

	public static int GetLevelFromTotalExp(
		int exp_table_id,
		int total_exp,
		int max_lv
	)
	{
		// 経験値テーブル取得.
		CardExpCsvData exp = TSingleton<CardExpDataContainer>.getInstance.getCardExpCsvData(exp_table_id);
		if (exp == null) {
			return 1;
		}

		int lv_cnt = 0;
		// Subtracts each level step's cost while enough experience remains; a 0 entry or the
		// table's end stops the loop. With table [100, 200, 0] and total 350, two steps pass
		// (leaving 50), then the 0 entry stops the loop, giving level 3. A max_lv of 2 would clamp
		// this to 2.
		while (total_exp >= exp.exp_table[lv_cnt]) {
			if (exp.exp_table[lv_cnt] == 0) {
				break;
			}
			total_exp -= exp.exp_table[lv_cnt];
			lv_cnt++;
			if (lv_cnt >= exp.exp_table.Length) {
				break;
			}
		}
		if (lv_cnt + 1 > max_lv) {
			return max_lv;
		}
		return lv_cnt + 1;
	}


	// 進化後のカードIDをUniqueIDから取得
	public static int GetEvoCardIDFromUniqID(
		long uniqid,
		int future_index
	)
	{
		if (uniqid == 0) { return 0; }

		int evo_id = ServiceLocator<CardMgr>.Instance.GetCardInfoFromUniqID(uniqid).cardid;

		// future_index picks one of the card's evolution paths; no range or null check is made on
		// this path.
		return TSingleton<CardEvoDataContainer>.getInstance.getCardEvoCsvData(evo_id).evo_infos[future_index].cardid; ;
	}

	// 進化に必要なカードのCardIDを取得
	public static int[] GetEvolutionMaterialCardIDs(
		int cardid,
		int future_index
		)
	{
		CardEvoCsvData cardEvoData = TSingleton<CardEvoDataContainer>.getInstance.getCardEvoCsvData(cardid);
		List<int> m = new List<int>();
		foreach(var i in cardEvoData.evo_infos[future_index].mat_infos)
		{
			m.Add(i.cardid);
		}
		return m.ToArray();
	}

	// 進化に必要なカードの情報を取得
	public static CardEvoCsvData.EvoInfo.MatInfo[] GetEvolutionMaterialInfos(
		int cardid,
		int future_index
	)
	{
		CardEvoCsvData cardEvoData = TSingleton<CardEvoDataContainer>.getInstance.getCardEvoCsvData(cardid);
		return cardEvoData.evo_infos[future_index].mat_infos;
	}

	// 進化方法を取得
	public static EVOLUTION_TYPE GetEvolutionType(
		int cardid,
		int future_index
	)
	{
		CardEvoCsvData card_evo_data = TSingleton<CardEvoDataContainer>.getInstance.getCardEvoCsvData(cardid);

		if (card_evo_data == null) { return EVOLUTION_TYPE.NORMAL; }
		// Missing evolution data or an index past the last path both fall back to NORMAL.
		if (future_index >= card_evo_data.evo_infos.Length) { return EVOLUTION_TYPE.NORMAL; }

		return card_evo_data.evo_infos[future_index].type;
	}


	// 手持ちの同じカードをカードタイプ数でくくってその数を返す
	public static int GetCardTypeNum(long[] exclude_uniqids)
	{
		CardMgr cardmgr = ServiceLocator<CardMgr>.Instance;
		List<int> same_card_ids = new List<int>();
		// With an exclude list, stacked cards (unique id 0) and the excluded ids are left out;
		// with null, every card counts. Groups are counted once, so cards in groups 5, 5 and 8
		// give 2.
		foreach (var info in cardmgr.cards.Where( info => exclude_uniqids != null ? info.uniqid != 0 && !exclude_uniqids.Contains(info.uniqid) : true )) {
			var card_data = TSingleton<CardDataContainer>.getInstance.getCardCsvData(info.cardid);
			if (!same_card_ids.Contains(card_data.same_cardid)) same_card_ids.Add(card_data.same_cardid);
		}
		return same_card_ids.Count();
	}




	// すでに持っている素材から進化素材のUniqueIDを取得
	public static long[] GetEvoMatUniqueIDs(CardEvoCsvData.EvoInfo.MatInfo[] material_infos, long[] neglect_uniqids)
	{
		CardMgr cardmgr = ServiceLocator<CardMgr>.Instance;

		List<long> result_uniqids = new List<long>();


		for (int mat_idx = 0; mat_idx < material_infos.Length; ++mat_idx)
		{
			int targetCardid = material_infos[mat_idx].cardid;

			// カードIDがInvalidだったら追加しない.
			if (targetCardid == 0) {
				// カードがなかった
				result_uniqids.Add(0);
				continue;
			}

			// 全ての持ち合わせの素材カードを取得する
			proto.CardInfo[] haveCardInfoArray = cardmgr.GetCardInfoArray(targetCardid);

			// もっていない場合は0を入れ込んでスキップ
			if (haveCardInfoArray.Length == 0)
			{
				// カードがなかった
				result_uniqids.Add(0);
				continue;
			}

			// LINQ OrderBy is a stable sort, so the last OrderBy is the primary key. Cards sort by
			// distance from the wanted fame, then higher fame first, then lower level. With wanted
			// fame 3, the order is fame 3, then fame 4, then fame 2.
			proto.CardInfo[] sortedCardInfoArray =
				haveCardInfoArray.OrderBy( info => info.lv )
				.OrderByDescending( info => info.fame )
				.OrderBy( info => UnityEngine.Mathf.Abs(info.fame - material_infos[mat_idx].fame) )
				.ToArray();

			int _i;
			// Remembers the first candidate that failed a usability, lock or deck check, as a
			// fallback for this slot.
			long _id = 0;

			/*
			 * マッチするカードを取得する
			 * 一番マッチするカードの順でループ
			 */
			for (_i = 0; _i < sortedCardInfoArray.Length; ++_i) {
				// カードはすでにほかの素材枠に入ってないか？
				if (result_uniqids.Contains(sortedCardInfoArray[_i].uniqid)) {
					// Skips cards already given to an earlier slot, so no card fills two slots.
					continue;
				}

				// 除外指定されたカードは使わない.
				if (neglect_uniqids.Contains(sortedCardInfoArray[_i].uniqid))
				{
					continue;
				}

				/*** 下記の条件に一つも当てはまらなかったらそのカードは使う ***/

				// 使えないカードだったら
				if (!FusionChecker.IsUsableEvoMaterial(material_infos[mat_idx], sortedCardInfoArray[_i].uniqid )) {
					// 素材にはできないが再強化の素材にはできるという理由で
					// 保持カードの可能性もある.
					// IDのみ保持しておく.
					if (_id == 0)
					{
						_id = sortedCardInfoArray[_i].uniqid;
					}
					continue;
				}
				// カードがロックされてるかつマッチングカードがみつかってない
				if (cardmgr.GetCardInfoFromUniqID(sortedCardInfoArray[_i].uniqid).is_lock != 0) {
					if (_id == 0)
					{
						_id = sortedCardInfoArray[_i].uniqid;
					}
					continue;
				}
				// 持ってるデッキにセットされているならマッチングカードがみつかってない
				if (cardmgr.isUseCard(sortedCardInfoArray[_i].uniqid)) {
					if (_id == 0)
					{
						_id = sortedCardInfoArray[_i].uniqid;
					}
					continue;
				}

				// いままでの条件に合わないカードを使う
				result_uniqids.Add( sortedCardInfoArray[_i].uniqid );
				// Clearing _id and breaking with _i below the length tells the code after the loop
				// that this slot is filled, so neither fallback branch adds another entry.
				_id = 0;

				break;
			}
			/*
			 * 該当カードがみつかったが何かの条件で
			 * 使えなかったので入れ込む
			 */
			if (_id != 0)
			{
				// Every remaining candidate failed a check, so the first of them fills the slot.
				// If instead all candidates were taken or excluded, the next branch puts 0.
				result_uniqids.Add(_id);
			}
			/*
			 * 指定カードの数に達しなかった場合
			 * カードがないと判断し0を入れ込む
			 */
			else if (_i >= sortedCardInfoArray.Length) {
				// カードがなかった
				result_uniqids.Add(0);
				continue;
			}
		}
			
		return result_uniqids.ToArray();
	}


	// 必要素材を配列で取得する
	/*
	 * material_infos
	 * 進化素材データ
	 */
	public static int[] GetEvoMatCardIDs(CardEvoCsvData.EvoInfo.MatInfo[] material_infos)
	{
		int cardid;
		CardMgr cardmgr = ServiceLocator<CardMgr>.Instance;

		List<int> result_ids = new List<int>();

		int tmp, max, mat_id_cnt = 0;
		CardInfo info = null;
		for ( tmp = 0, max = material_infos.Length; tmp < max; ++tmp )
		{
			cardid = material_infos[tmp].cardid;

			// The owned record found by card id feeds the lock and deck checks below; card id 0 or
			// a missing record gives the slot 0.
			info = cardmgr.GetCardInfo( cardid );

			/*
			 * カードのデータがない場合
			 */
			if ( cardid == 0 || info == null )
			{
				result_ids.Add( 0 );
				continue;
			}

			/*
			 * 重ね合わせ不可のカードは
			 * 素材として使えない.
			 */
			if ( !cardmgr.isStackCard( cardid ) )
			{
				result_ids.Add( 0 );
				continue;
			}

			int cardNum = cardmgr.GetCardNum( cardid );
			// Counts the earlier slots already given this card id, so with 2 owned copies and
			// three slots asking for it, the third slot gets 0.
			mat_id_cnt = result_ids.FindAll(
				(int id) => { return id == cardid; }
				).Count();
			/*
			 * 持っていない場合は０を入れ込んで終了
			 */
			if ( mat_id_cnt >= cardNum )
			{
				result_ids.Add( 0 );
				continue;
			}

			/*
			 * 使えないカードはスキップ
			 */
			if ( !FusionChecker.IsUsableEvoMaterial(material_infos[tmp], (long)cardid) )
			{
				result_ids.Add( 0 );
				continue;
			}

			if ( info.is_lock != 0 )
			{
				result_ids.Add( 0 );
				continue;
			}

			if ( cardmgr.isUseCard( info.uniqid ) )
			{
				result_ids.Add( 0 );
				continue;
			}

			result_ids.Add( cardid );
		}

		return result_ids.ToArray();
	}

	/*
	 * カード情報のコピー.
	 * from から to にすべての情報をコピーして上書きする。
	 * from か to が null なら何も実行しない
	 */
	public static bool CopyCardInfo( CardInfo from, CardInfo to )
	{
		if ( from == null || to == null )
		{
			return false;
		}

		to.uniqid = from.uniqid;
		to.cardid = from.cardid;
		to.lv = from.lv;
		to.lv_max = from.lv_max;
		to.exp = from.exp;
		to.love = from.love;

		// スキルレベルのコピー
		if ( from.skill_lv != null )
		{
			// A new array is made so that later edits to one card's skill levels do not show in
			// the other.
			to.skill_lv = new short[from.skill_lv.Length];
			for ( int i = 0, _max = from.skill_lv.Length; i < _max; ++i )
			{
				to.skill_lv[i] = from.skill_lv[i];
			}
		}
		else
		{
			to.skill_lv = null;
		}

		to.hp = from.hp;
		to.atkp = from.atkp;
		to.intp = from.intp;
		to.mndp = from.mndp;
		to.next_lv_exp = from.next_lv_exp;
		to.now_lv_exp = from.now_lv_exp;
		to.add_exp = from.add_exp;
		to.base_add_price = from.base_add_price;
		to.is_lock = from.is_lock;
		to.create_time = from.create_time;
		to.fame = from.fame;

		// パッシブのコピー
		if ( from.passive != null )
		{
			// Copies hp and atkp into to's existing passive elements at the same index, so
			// to.passive must already hold at least as many elements as from.passive.
			foreach (var dat in from.passive.Select((passive, idx) => new { passive, idx }))
			{
				to.passive[dat.idx].hp = dat.passive.hp;
				to.passive[dat.idx].atkp = dat.passive.atkp;
			}
		}
		else
		{
			to.passive = null;
		}

		return true;
	}

	/*
	 * カード情報のクローンを作り出す
	 * Proto.CardInfo オブジェクトの中身をクローニングする
	 */
	public static CardInfo CloneCardInfo( CardInfo from )
	{
		if ( from == null )
		{
			return null;
		}

		CardInfo ret = new CardInfo();

		CopyCardInfo( from, ret );

		return ret;
	}


	/// <summary>
	/// Builds a CardInfo for a stacked card. It has unique id 0; level, love and fame at the master
	/// maximums; stats from the stack info; and no skill levels, passives, lock or creation time.
	/// </summary>
	public static CardInfo ConvCardStackInfoToCardInfo( CardStackInfo from )
	{
		if ( from == null )
		{
			return null;
		}

		CardCsvData card_data = TSingleton<CardDataContainer>.getInstance.getCardCsvData( from.cardid );

		CardInfo ret = new CardInfo();

		ret.uniqid = 0;
		ret.cardid = from.cardid;
		ret.lv = card_data.lv_max;
		ret.lv_max = card_data.lv_max;
		ret.exp = 0;
		ret.love = card_data.love_max;
		ret.skill_lv = null;
		ret.hp = from.hp;
		ret.atkp = from.atkp;
		ret.intp = from.intp;
		ret.mndp = from.mndp;
		ret.next_lv_exp = 0;
		ret.now_lv_exp = 0;
		ret.add_exp = from.add_exp;
		ret.base_add_price = from.base_add_price;
		ret.is_lock = 0;
		ret.create_time = 0;
		ret.fame = card_data.fame_max;
		ret.passive = null;

		return ret;
	}
}

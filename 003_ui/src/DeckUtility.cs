/*
 * Copies, inspects and scores decks whose slots hold card uniqids, with 0 as an empty slot.
 * GetDeckCardInfoArray turns the slots into CardInfo objects through CardMgr, keeping slot order
 * so leader_card_idx still points at the leader; the stat sums and the rank calculation work from
 * that array. A deck rank is the lower of a status rank and a skill rank, each looked up in its
 * own table from a score computed here. The recommended-deck builder scores cards the same way,
 * sorts them and takes the best ones with no two sharing a same_cardid.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CSharpExtension;


public static class DeckUtility
{
	/// <summary>
	/// Added to a card's skill score when the card's arthur type matches the type being scored for.
	/// </summary>
	const int ArthurTypeMatchBonus = 100;

	/// <summary>
	/// Returns null for null input. The uniqid array is copied into a new array, so editing the
	/// clone's slots leaves the source deck unchanged.
	/// </summary>
	static public proto.DeckInfo CloneDeckInfo( proto.DeckInfo from )
	{
		if( from == null )
		{
			return null;
		}

		proto.DeckInfo to = new proto.DeckInfo();

		to.arthur_type = from.arthur_type;
		to.idx = from.idx;
		to.job_type = from.job_type;
		to.leader_card_idx = from.leader_card_idx;
		if( from.card_uniqid == null )
		{
			to.card_uniqid = null;
		}
		else
		{
			to.card_uniqid = new Int64[from.card_uniqid.Length];

			foreach (var data in from.card_uniqid.Select((id, idx) => new { id, idx }))
			{
				to.card_uniqid[data.idx] = data.id;
			}
		}
		to.name = from.name;
		to.is_active = from.is_active;
		to.is_rental = from.is_rental;

		return to;
	}

	static public bool IsEmptyDeck( proto.DeckInfo deck_info )
	{
		// A null deck counts as not empty, while a deck with a null array or only zero uniqids
		// counts as empty.
		if( deck_info == null )
		{
			return false;
		}

		// カードが入っている場合
		if( deck_info.card_uniqid != null )
		{
			if( deck_info.card_uniqid.Any( id => id != 0 ) )
			{
				return false;
			}
		}

		return true;
	}

	static public bool IsUseCardFromDeck( Int64 uniq_id, proto.DeckInfo deck_info )
	{
		if( deck_info == null )
		{
			return false;
		}

		return deck_info.card_uniqid.Contains( uniq_id );
	}

	static public proto.CardInfo[] GetDeckCardInfoArray( proto.DeckInfo deck_info )
	{
		// Holds one entry per slot, in slot order, with whatever CardMgr returns for that uniqid.
		// The sums below skip null entries, and the index must stay aligned with leader_card_idx.
		List<proto.CardInfo> card_list = new List<proto.CardInfo>();

		CardMgr card_mgr = ServiceLocator<CardMgr>.Instance;

		foreach( Int64 uniqid in deck_info.card_uniqid )
		{
			card_list.Add( card_mgr.GetCardInfoFromUniqID( uniqid ) );
		}

		return card_list.ToArray();
	}

	static public int GetSumHp( proto.DeckInfo deck_info )
	{
		proto.CardInfo[] card_list = DeckUtility.GetDeckCardInfoArray( deck_info );
		if( card_list == null || card_list.Length == 0)
		{
			return 0;
		}

		int hp = 0;

		for( int i = 0; i < card_list.Length; i++ )
		{
			if( card_list[ i ] == null )
			{
				continue;
			}

			// The leader's stat is scaled by CardMgr.DECK_LEADER_CARD_BONUS as a percentage with
			// integer division; with a bonus of 50, hp 205 adds 102.
			if( i == deck_info.leader_card_idx )
			{
				// リーダー減衰
				hp += card_list[ i ].hp * CardMgr.DECK_LEADER_CARD_BONUS / 100;
			}
			else
			{
				hp += card_list[ i ].hp;
			}
		}

		return hp;
	}

	/// <summary>
	/// Same pattern as GetSumHp for atkp; GetSumInt and GetSumMnd repeat it for intp and mndp.
	/// </summary>
	static public int GetSumAtk( proto.DeckInfo deck_info )
	{
		proto.CardInfo[] card_list = DeckUtility.GetDeckCardInfoArray( deck_info );
		if( card_list == null || card_list.Length == 0)
		{
			return 0;
		}

		int atk = 0;

		for(int i = 0; i < card_list.Length; i++)
		{
			if( card_list[i] == null )
			{
				continue;
			}

			if( i == deck_info.leader_card_idx )
			{
				atk += card_list[i].atkp * CardMgr.DECK_LEADER_CARD_BONUS / 100;
			}
			else 
			{
				atk += card_list[i].atkp;
			}
		}

		return atk;
	}

	static public int GetSumInt( proto.DeckInfo deck_info )
	{
		proto.CardInfo[] card_list = DeckUtility.GetDeckCardInfoArray( deck_info );
		if( card_list == null || card_list.Length == 0 )
		{
			return 0;
		}

		int int_value = 0;

		for( int i = 0; i < card_list.Length; i++ )
		{
			if( card_list[ i ] == null )
			{
				continue;
			}

			if( i == deck_info.leader_card_idx )
			{
				int_value += card_list[ i ].intp * CardMgr.DECK_LEADER_CARD_BONUS / 100;
			}
			else
			{
				int_value += card_list[i].intp;
			}
		}

		return int_value;
	}

	static public int GetSumMnd( proto.DeckInfo deck_info )
	{
		proto.CardInfo[] card_list = DeckUtility.GetDeckCardInfoArray( deck_info );
		if( card_list == null || card_list.Length == 0 )
		{
			return 0;
		}

		int mnd = 0;

		for( int i = 0; i < card_list.Length; i++ )
		{
			if( card_list[ i ] == null )
			{
				continue;
			}

			if( i == deck_info.leader_card_idx )
			{
				mnd += card_list[ i ].mndp * CardMgr.DECK_LEADER_CARD_BONUS / 100;
			}
			else
			{
				mnd += card_list[ i ].mndp;
			}
		}

		return mnd;
	}

	/// <summary>
	/// Keeps the decks whose slots contain uniq_id, in input order. An empty result means no deck
	/// uses the card.
	/// </summary>
	static public proto.DeckInfo[] GetDeckArrayContainUniqueID( proto.DeckInfo[] decks, Int64 uniq_id )
	{
		List<proto.DeckInfo> deck_list = new List<proto.DeckInfo>();

		foreach( proto.DeckInfo deck in decks )
		{
			if( IsUseCardFromDeck( uniq_id, deck ) )
			{
				deck_list.Add( deck );
			}
		}

		return deck_list.ToArray();
	}

	static public DECK_RANK CalcDeckRank( //
		proto.DeckInfo deck_info, 
		proto.JobInfo job_info, 
		CardDataContainer card_table, 
		SkillDataContainer skill_table, 
		ArthurStatusRankContainer statur_rank_table, 
		SkillRankContainer skill_rank_table )
	{
		// Resolves the deck's slots to cards and passes the leader index on to the overload below.
		return CalcDeckRank( (ARTHUR_TYPE)(int)deck_info.arthur_type, //
							 job_info, //
							 GetDeckCardInfoArray( deck_info ), //
							 (int)deck_info.leader_card_idx, //
							 card_table, //
							 skill_table, //
							 statur_rank_table, //
							 skill_rank_table );
	}

	static public DECK_RANK CalcDeckRank( //
		ARTHUR_TYPE arthur_type, 
		proto.JobInfo job_info, 
		proto.CardInfo[] card_infos, 
		int leader_card_index, 
		CardDataContainer card_table, 
		SkillDataContainer skill_table, 
		ArthurStatusRankContainer status_rank_table, 
		SkillRankContainer skill_rank_table )
	{
		// Each score is mapped to a rank by its own table before the two are compared. On equal
		// ranks skill_rank is returned, which is the same value.
		DECK_RANK status_rank = status_rank_table.GetStatusRank( CalcArthurStatusEvaluation( job_info, card_infos, leader_card_index ) );
		DECK_RANK skill_rank = skill_rank_table.GetSkillRank( CalcCardSkillTotalEvaluation( arthur_type, card_infos, card_table, skill_table ) );

		// 低い方のランクを採用
		return ( status_rank >= skill_rank ) ? skill_rank : status_rank;
	}

	/// <summary>
	/// Adds the job's base stats to the stats of each non-null card and scores the totals as atk +
	/// int + mnd + hp / 6, with integer division. For example, totals of atk 100, int 50, mnd 30
	/// and hp 600 score 100 + 50 + 30 + 100 = 280.
	/// </summary>
	static public int CalcArthurStatusEvaluation( proto.JobInfo job_info, proto.CardInfo[] card_infos, int leader_card_index )
	{
		int hp = job_info.hp;
		int atk = job_info.atkp;
		int int_value = job_info.intp;
		int mnd = job_info.mndp;

		foreach( proto.CardInfo card_info in card_infos )
		{
			if( card_info == null )
			{
				continue;
			}

			hp += card_info.hp;
			atk += card_info.atkp;
			int_value += card_info.intp;
			mnd += card_info.mndp;
		}

		if( hp == 0 )
		{
			return atk + int_value + mnd;
		}

		return atk + int_value + mnd + hp / 6;
	}

	/// <summary>
	/// Per-card version of the same formula, used as the second sort key when recommending a deck;
	/// hp 5 adds 0 after integer division.
	/// </summary>
	static public int CalcCardParameterEvaluation( proto.CardInfo card_info )
	{
		if( card_info.hp == 0 )
		{
			return card_info.atkp + card_info.intp + card_info.mndp;
		}

		return card_info.atkp + card_info.intp + card_info.mndp + card_info.hp / 6;
	}

	static public int CalcCardSkillEvaluation( //
		ARTHUR_TYPE arthur_type, 
		proto.CardInfo card_info, 
		CardDataContainer card_table, 
		SkillDataContainer skill_table )
	{
		if( card_info == null )
		{
			return 0;
		}

		CardCsvData card_data = card_table.getCardCsvData( card_info.cardid );
		ARTHUR_TYPE card_arthur = card_data.GetArthurType();

		// On a type match the card's bonus skill is scored and ArthurTypeMatchBonus is added;
		// otherwise its normal skill is scored. A matching card with rank_point 30 at lv 10 scores
		// 100 + 30 + 10 = 140.
		int evaluation = 0;
		SkillCsvData skill_data = null;

		// 召喚士タイプが一致する場合はボーナススキル
		if( arthur_type == card_arthur )
		{
			skill_data = skill_table.getSkillCsvData( card_data.GetBonusSkillID(), false );
			evaluation += ArthurTypeMatchBonus;
		}
		else
		{
			skill_data = skill_table.getSkillCsvData( card_data.skill_id.normal_skillid, false );
		}

		evaluation += (int)skill_data.rank_point + card_info.lv;

		return evaluation;
	}

	static public int CalcCardSkillTotalEvaluation( //
		ARTHUR_TYPE arthur_type, 
		proto.CardInfo[] card_infos, 
		CardDataContainer card_table, 
		SkillDataContainer skill_table )
	{
		// Null cards add 0, so an empty or all-null array scores 0.
		int evaluation = 0;

		foreach( proto.CardInfo card_info in card_infos )
		{
			evaluation += CalcCardSkillEvaluation( arthur_type, card_info, card_table, skill_table );
		}

		return evaluation;
	}

	static public Int64[] CreateRecommendDeckUniqueIDArray( //
		ARTHUR_TYPE arthur_type, 
		proto.CardInfo[] cards, 
		CardDataContainer card_table, 
		SkillDataContainer skill_table )
	{
		// 0:proto.CardInfo.card, 1:CalcCardParameterEvaluation, 2:CalcCardSkillEvaluation
		List< CSharpExtension.Tuple< proto.CardInfo, int, int> > sort_list = new List<CSharpExtension.Tuple<proto.CardInfo, int, int>>();

		foreach (var card in cards) 
		{
			CardCsvData card_data = card_table.getCardCsvData( card.cardid );

			// ベース召喚士カードは除外
			if( card_data.is_stack >= 1 ) { continue; }

			sort_list.Add( new CSharpExtension.Tuple<proto.CardInfo, int, int>( //
						  card, //
						  DeckUtility.CalcCardParameterEvaluation( card ), //
						  DeckUtility.CalcCardSkillEvaluation( arthur_type, card, card_table, skill_table ) ) );
		}
			
		// Sorts best first. Cards of arthur type NULL go last, then the order follows higher skill
		// score, higher parameter score, the stat tied to the chosen arthur type, and finally
		// higher cardid. Each step subtracts left from right, so a positive result puts the right
		// card first.
		sort_list.Sort(	(l_tuple, r_tuple) =>
		{
			CardCsvData l_card_data = card_table.getCardCsvData( l_tuple.first.cardid );
			ARTHUR_TYPE l_card_arthur = l_card_data.GetArthurType();
			CardCsvData r_card_data = card_table.getCardCsvData( r_tuple.first.cardid );
			ARTHUR_TYPE r_card_arthur = r_card_data.GetArthurType();

			// Cards with type NON sort after all others. Two NON cards are ordered by the rules
			// below like any other pair.
			if( l_card_arthur == ARTHUR_TYPE.NULL && r_card_arthur != ARTHUR_TYPE.NULL ){ return 1; }
			if( r_card_arthur == ARTHUR_TYPE.NULL && l_card_arthur != ARTHUR_TYPE.NULL ){ return -1; }

			// カード補正値が高い順
			var compare_value = r_tuple.third - l_tuple.third;
			if( compare_value != 0 )
			{
				return compare_value;
			}

			// カードパラメータ値が高い順
			compare_value = r_tuple.second - l_tuple.second;
			if( compare_value != 0 )
			{
				return compare_value;
			}

			// 使用召喚士ステータスに加算されるパラメータが高い順
			switch( arthur_type )
			{
				// Only these four types pick a stat. For any other type compare_value is still 0
				// from the parameter step, so the cardid decides.
				case ARTHUR_TYPE.MERCENARY:
				{
					compare_value = r_tuple.first.atkp - l_tuple.first.atkp;
				}
				break;

				case ARTHUR_TYPE.MILLIONAIRE:
				{
					compare_value = r_tuple.first.hp - l_tuple.first.hp;
				}
				break;

				case ARTHUR_TYPE.THIEF:
				{
					compare_value = r_tuple.first.intp - l_tuple.first.intp;
				}
				break;

				case ARTHUR_TYPE.SINGER:
				{
					compare_value = r_tuple.first.mndp - l_tuple.first.mndp;
				}
				break;
			}

			if( compare_value != 0 )
			{
				return compare_value;
			}

			// Two copies of one cardid compare equal here, and List.Sort is not stable, so their
			// relative order is not fixed.
			return r_tuple.first.cardid - l_tuple.first.cardid;
		} 
		);

		// 上から順に判定
		List<proto.CardInfo> use_card_list = new List<proto.CardInfo>();

		foreach( CSharpExtension.Tuple<proto.CardInfo, int, int> sort_data in sort_list )
		{
			// Walks the sorted list until Const.DECK_CARD_MAX cards are picked. A card whose
			// same_cardid is already taken is skipped, so the higher-ranked card wins. With fewer
			// distinct characters the result is shorter than a full deck. This loop reads card
			// data through the TSingleton container, not the card_table parameter.
			if( use_card_list.Count() >= Const.DECK_CARD_MAX ) { break; }

			CardCsvData card_data = TSingleton<CardDataContainer>.getInstance.
										getCardCsvData( sort_data.first.cardid );

			// 使用候補から同名カードを省く
			if( use_card_list.Any( info => TSingleton<CardDataContainer>.getInstance.
								   getCardCsvData( info.cardid ).same_cardid == card_data.same_cardid ) 
			  )
			{
				continue;
			}

			use_card_list.Add( sort_data.first );
		}

		// The uniqids come out in picked order, best first.
		List<Int64> uniqid_list = new List<Int64>();
		foreach( var card_info in use_card_list )
		{
			uniqid_list.Add( card_info.uniqid );
		}

		return uniqid_list.ToArray();
	}
}

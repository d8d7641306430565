/*
 * Static checks over card arrays and deck records. The card checks drop null entries and then look
 * for a repeated or given ID, either the raw cardid or the same_cardid read from the card CSV
 * table. The deck checks count filled slots against Const.DECK_CARD_MAX and compare two decks
 * field by field.
 */
using System;
using System.Linq;
using CSharpExtension;

public static class DeckChecker
{
	/// <summary>
	/// Returns true when two non-null cards share a cardid, by comparing the card count with the
	/// distinct ID count. For IDs 5, 5, 7 that is 3 against 2, so true. An empty or all-null array
	/// gives 0 against 0, so false.
	/// </summary>
	static public bool IsSameCardIDInCards( proto.CardInfo[] check_cards )
	{
		proto.CardInfo[] cards = check_cards.Where(info => info != null).ToArray();

		Int32 CheckNum = cards.Count();
		Int32 SameNum = (from card in cards select card.cardid).Distinct().Count();

		if(CheckNum != SameNum)
		{
			return true;
		}

		return false;
	}

	
	static public bool IsSameCardIDFromCardID( proto.CardInfo[] check_cards, Int32 card_id )
	{
		proto.CardInfo[] cards = check_cards.Where(info => info != null).ToArray();

		return cards.Any(info => info.cardid == card_id );
	}
	

	/// <summary>
	/// Same test on same_cardid from the card CSV data, so two different cardids mapped to one
	/// same_cardid count as a repeat.
	/// </summary>
	static public bool IsCharaCardIDInCards( proto.CardInfo[] check_cards )
	{
		proto.CardInfo[] cards = check_cards.Where(info => info != null).ToArray();

		Int32 CheckNum = cards.Count();
		Int32 SameNum = (from card in cards select TSingleton<CardDataContainer>.getInstance.getCardCsvData( card.cardid ).same_cardid).Distinct().Count();

		if(CheckNum != SameNum)
		{
			return true;
		}

		return false;
	}


	static public bool IsCharaCardIDFromCharaID( proto.CardInfo[] check_cards, Int32 char_id )
	{
		proto.CardInfo[] cards = check_cards.Where(info => info != null).ToArray();

		return cards.Any(info => TSingleton<CardDataContainer>.getInstance.getCardCsvData( info.cardid ).same_cardid == char_id );
	}


	static public bool HasCardOfAll( proto.DeckInfo deck_info )
	{
		// A uniqid of 0 is an empty slot and doesn't count toward the required
		// Const.DECK_CARD_MAX.
		Int64[] uniqids = deck_info.card_uniqid.Where(uniqid => uniqid != 0).ToArray();

		if( uniqids.Length < Const.DECK_CARD_MAX )
		{
			return false;
		}

		return true;
	}

	static public bool HasCardOfAllArray( proto.DeckInfo[] check_decks )
	{
		// Decks with is_active 0 are skipped, so an array with no active decks passes.
		foreach (var deck in check_decks.Where(info => info.is_active != 0)) 
		{
			if( !HasCardOfAll( deck ) )
			{
				return false;
			}
		}

		return true;
	}

	static public bool IsCorrectRentalDeck( proto.DeckInfo[] check_decks )
	{
		foreach (var deck in check_decks.Where(info => info.is_rental != 0)) 
		{
			if( !HasCardOfAll( deck ) )
			{
				return false;
			}
		}
		return true;
	}

	static public bool IsEqualDeckInfo( proto.DeckInfo l_deck, proto.DeckInfo r_deck )
	{
		if( l_deck.arthur_type != r_deck.arthur_type){ return false; }
		if( l_deck.idx != r_deck.idx){ return false; }
		if( l_deck.job_type != r_deck.job_type){ return false; }
		if( l_deck.leader_card_idx != r_deck.leader_card_idx){ return false; }
		// Two null card arrays are equal, and one null against one set is not. Otherwise every
		// index must match, so the same cards in another order differ.
		if( l_deck.card_uniqid == null || r_deck.card_uniqid == null)
		{
			if(l_deck.card_uniqid != r_deck.card_uniqid)
			{
				return false;
			}
		}
		else 
		{
			if( l_deck.card_uniqid.Length != r_deck.card_uniqid.Length){ return false; }
			for (int i = 0; i < l_deck.card_uniqid.Length; i++) 
			{
				if( l_deck.card_uniqid[i] != r_deck.card_uniqid[i]){ return false; }
			}
		}
		if( l_deck.name != r_deck.name){ return false; }
		if( l_deck.is_active != r_deck.is_active){ return false; }
		if( l_deck.is_rental != r_deck.is_rental){ return false; }

		return true;
	}
}

/*
 * Reports whether a card id appears in any collection page; id 0 is always reported as not
 * acquired, and page slots holding 0 are skipped.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using proto;

public static class CardCollectionUtility
{
	public static bool IsAcquiredCard( CardCollectionPageInfo[] page_infos, int card_id )
	{
		if ( card_id == 0 ) return false;
		List<int> acquired_cardids = new List<int>();
		foreach (var page in page_infos) {
			foreach (var info in page.cards.Where(info => info.cardid != 0)) {
				acquired_cardids.Add(info.cardid);
			}
		}
		return acquired_cardids.Contains(card_id);
	}
}

/*
 * Shows a deck rank badge: ranks 0 to 13 select a sprite named with a two-digit number, e.g. 5
 * becomes Deck_Rank_05, and any other value hides the badge and its background.
 */
using UnityEngine;
using ui;
using ui.common;

namespace ui.decksl
{
	public class Rank : INSMonoBehaviour
	{
		[SerializeField] UISprite m_rank = null;		// ランク.
		[SerializeField] UISprite m_rank_back = null;	// ランク背景.

	    public void SetRank(int rank)
		{
			if (0 <= rank && rank < 14)
			{
				if (m_rank_back != null)
				{
					m_rank_back.gameObject.SetActive(true);
				}
				if (m_rank != null)
				{
					m_rank.gameObject.SetActive(true);
					m_rank.spriteName = string.Format("Deck_Rank_{0:D2}", rank);
				}
			}
			else
			{
				if (m_rank_back != null)
				{
					m_rank_back.gameObject.SetActive(false);
				}
				if (m_rank != null)
				{
					m_rank.gameObject.SetActive(false);
				}
			}
		}
	}
}

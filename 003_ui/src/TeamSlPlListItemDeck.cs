/*
 * Shows a list row's deck rank, taken from the partner when present, else from the entry itself.
 */
using UnityEngine;

public class TeamSlPlListItemDeck : INSMonoBehaviour 
{
	[SerializeField] private ui.decksl.Rank m_rank;
	
	public void SetInfo(TeamSlPl.PartnerData data)
	{
		if (data.partner != null)
		{
			SetRank(data.partner.deck_rank);
		}
		else
		{
			SetRank(data.deck_rank);
		}
	}

	private void SetRank(int rank)
	{
		m_rank.SetRank(rank);
	}
}

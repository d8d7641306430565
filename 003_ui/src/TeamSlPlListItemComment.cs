/*
 * Shows the partner's comment on a list row, or empty text for entries without a partner.
 */
using UnityEngine;

public class TeamSlPlListItemComment : INSMonoBehaviour 
{
	[SerializeField] private UILabel m_comment;
	
	public void SetInfo(TeamSlPl.PartnerData data)
	{
		if (data.partner != null)
		{
			SetComment(data.partner.comment);
		}
		else
		{
			SetComment(string.Empty);
		}
	}

	private void SetComment(string comment)
	{
		m_comment.text = comment;
	}
}

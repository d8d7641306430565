/*
 * Component that writes a given room comment string into its label.
 */
using proto;
using UnityEngine;

public class TeamRmComment : UI_InOutObject
{
	[SerializeField]
	private UILabel m_comment_label;

	public void SetComment(string comment)
	{
		this.m_comment_label.text = comment;
	}
}

using UnityEngine;

/// <summary>
/// The player's own slot on the partner selection: the player's deck shown in a member slot.
/// </summary>
public class TeamSlPlPlayerInfo : UI_InOutObject
{
	[SerializeField] private TeamSlPlInfo m_info;

	public void SetInfo(TeamSlPl.PartnerData data)
	{
		m_info.player = true;
		m_info.SetArthur((ARTHUR_TYPE)data.deck.arthur_type);
		m_info.SetInfo(data, -1);
	}
}

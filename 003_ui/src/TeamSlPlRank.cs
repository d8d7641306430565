using UnityEngine;

/// <summary>
/// The player's PvP rank on the partner selection; shown in PvP mode only.
/// </summary>
public class TeamSlPlRank : UI_InOutObject
{
	[SerializeField] private PvP_RankStar m_rank_star;

	private TeamSlPl.MODE m_mode = TeamSlPl.MODE.QUEST;

	public void setMode(TeamSlPl.MODE mode)
	{
		m_mode = mode;
		if (m_mode != TeamSlPl.MODE.PVP) {
			Hide();
		}
	}

	public override void Open(System.Action callback = null)
	{
		if (m_mode != TeamSlPl.MODE.PVP) {
			if (callback != null) callback();
			return;
		}
		base.Open(callback);
	}

	public override void Close(System.Action callback = null)
	{
		if (!is_open) {
			if (callback != null) callback();
			return;
		}
		base.Close(callback);
	}

	public void setRank(int pvp_point)
	{
		m_rank_star.setPvPPoint(pvp_point);
	}
}

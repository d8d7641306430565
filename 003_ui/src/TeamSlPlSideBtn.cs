using UnityEngine;

/// <summary>
/// Side buttons of the partner selection: recommended party, display switch and sortie; quest
/// mode shows one sortie button, PvP mode the ranked and free match buttons.
/// </summary>
public class TeamSlPlSideBtn : UI_InOutObject
{
	[SerializeField] private GameObject m_quest_btn;
	[SerializeField] private GameObject m_pvp_btns;

	public void setMode(TeamSlPl.MODE mode)
	{
		m_quest_btn.SetActive(mode == TeamSlPl.MODE.QUEST);
		m_pvp_btns.SetActive(mode == TeamSlPl.MODE.PVP);
	}

	private void OnClickRecommended()
	{
		TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.onRecommended();
	}

	private void OnClickDisplaySwitch()
	{
		TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.onDisplaySwitch();
	}

	private void OnClickQuest()
	{
		TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.onNext(TeamSlPl.NEXT.QUEST);
	}

	private void OnClickPvPRank()
	{
		TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.onNext(TeamSlPl.NEXT.PVP_RANK);
	}

	private void OnClickPvPFree()
	{
		TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.onNext(TeamSlPl.NEXT.PVP_FREE);
	}
}

using UnityEngine;

/// <summary>
/// Stage information window of a boss: stage and floor names, the navigator's hint and the reward
/// cards (one card icon a link object).
/// </summary>
public class TeamSlStDropInfoWindow : ui.cmn.CmnWindowBase
{
	[SerializeField] private UILabel		m_stage_label;
	[SerializeField] private UILabel		m_floor_label;
	[SerializeField] private UILabel		m_navi_comment_label;
	[SerializeField] private GameObject[]	m_reward_links;

	private ui.common.CardIcon20_00[]	m_reward_icons;
	private int[]						m_reward_cardids;

	public void SetStageText(string text) { m_stage_label.text = text; }
	public void SetFloorText(string text) { m_floor_label.text = text; }
	public void SetNaviCommentText(string text) { m_navi_comment_label.text = StrTable.convTag(text); }

	// 報酬カード: one icon a link, links past the list are hidden.
	public void SetRewardCardID(ref int[] reward_cardids)
	{
		m_reward_cardids = reward_cardids;
		if (m_reward_icons == null) {
			m_reward_icons = new ui.common.CardIcon20_00[m_reward_links.Length];
		}
		for (int i = 0; i < m_reward_links.Length; i++) {
			bool is_use = (m_reward_cardids != null && i < m_reward_cardids.Length && 0 < m_reward_cardids[i]);
			m_reward_links[i].SetActive(is_use);
			if (!is_use) {
				continue;
			}
			if (m_reward_icons[i] != null) {
				m_reward_icons[i].setDataFromID(m_reward_cardids[i]);
				continue;
			}
			int idx = i;
			UIMgr.create2DAsync("Card/Card20_00", m_reward_links[i].transform, (GameObject obj) => {
				if (obj == null) {
					return;
				}
				if (m_reward_icons[idx] != null) {
					GameObject.Destroy(obj);
					return;
				}
				m_reward_icons[idx] = obj.GetComponent<ui.common.CardIcon20_00>();
				if (m_reward_icons[idx] != null && m_reward_cardids != null && idx < m_reward_cardids.Length) {
					m_reward_icons[idx].setDataFromID(m_reward_cardids[idx]);
				}
			}, this);
		}
	}
}

/*
 * Manages the team's member slots beside the player's own panel. SetPlayerArthur gives each slot
 * an arthur type other than the player's and keeps entries whose type is still present. The cursor
 * moves through SelectMemeber, which notifies the TeamSlPl scene, and MoveCursorMember, which
 * jumps to the next empty slot. SetMemberInfo fills a slot and by default advances the cursor,
 * while Recommended fills every slot with the best entry of its type.
 */
using System;
using UnityEngine;

public class TeamSlPlMember : UI_InOutObject
{
	[SerializeField] private TeamSlPlPlayerInfo m_player;
	[SerializeField] private TeamSlPlInfo[] m_member;
	private int m_select_idx = -1;
	private class SortData
	{
		public TeamSlPl.PartnerData data;
		public int idx;
	}

	public int member_num
	{
		get
		{
			return m_member.Length;
		}
	}

	protected void Start()
	{
		// Links each slot back to this object and its array index, so a slot's click reaches
		// SelectMemeber.
		for (int i = 0; i < m_member.Length; i++)
		{
			var member = m_member[i];
			member.player = false;
			member.admin = this;
			member.idx = i;
		}
	}

	public override void Show()
	{
		// The player panel is shown, hidden, opened and closed together with the slots.
		m_player.Show();
		base.Show();
	}

	public override void Hide()
	{
		m_player.Hide();
		base.Hide();
	}

	public override void Open(System.Action callback = null)
	{
		m_player.Open();
		base.Open(callback);
	}

	public override void Close(System.Action callback = null)
	{
		m_player.Close();
		base.Close(callback);
	}

	public void Clear()
	{
		foreach (var member in m_member)
		{
			member.Clear();
		}
	}

	public void SetPlayerArthur(TeamSlPl.PartnerData data)
	{
		if (data == null)
		{
			return;
		}
		if (data.deck == null)
		{
			return;
		}
		//プレイヤー情報の決定
		m_player.SetInfo(data);
		//メンバー情報のクリアと決定.
		ARTHUR_TYPE[] arthur_list = new ARTHUR_TYPE[m_member.Length];
		int[] new_idx_list = new int[m_member.Length];
		// Types and list indices are saved before SetArthur, which clears any slot whose type
		// changes.
		for (var i = 0; i < m_member.Length; i++)
		{
			arthur_list[i] = m_member[i].arthur_type;
			new_idx_list[i] = m_member[i].partner_info_idx;
		}

		// Types are handed out in order from MERCENARY, skipping the player's; with three slots
		// and the player on MERCENARY + 1, the slots get MERCENARY, MERCENARY + 2 and MERCENARY +
		// 3.
		var memebr_arthur = ARTHUR_TYPE.MERCENARY;
		foreach (var member in m_member)
		{
			if (memebr_arthur == (ARTHUR_TYPE)data.deck.arthur_type)
			{
				memebr_arthur += 1;
			}
			member.SetArthur(memebr_arthur);
			memebr_arthur += 1;
		}

		//メンバー情報の再設定
		for (var i = 0; i < m_member.Length; i++)
		{
			// A slot whose new type was held by some slot before gets that slot's old entry back,
			// looked up by type and index; other slots stay empty.
			for (int j = 0; j < arthur_list.Length; j++)
			{
				if (m_member[i].arthur_type == arthur_list[j])
				{
					var pl_data = new_idx_list[j] == -1 ? null : TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.GetArthurPartnerList(arthur_list[j]).data[new_idx_list[j]];
					m_member[i].SetInfo(pl_data, new_idx_list[j]);
					break;
				}
			}
		}

		m_select_idx = -1;
	}

	public void MoveCursorMember(int start_idx = 0)
	{
		if (start_idx < 0)
		{
			start_idx = 0;
		}
		if (m_member.Length <= start_idx)
		{
			start_idx = m_member.Length - 1;
		}
		// While any slot is empty, the scan wraps from start_idx to the first empty one, so with
		// three slots, only slot 0 empty and start 2, slot 0 is selected. When all are filled,
		// start_idx itself is selected.
		if (MemberSelectionExitConfirmation() == false)
		{
			for (int i = start_idx; ; i = ((i + 1) % m_member.Length))
			{
				// 未決定を発見
				if (m_member[i].partner_info == null)
				{
					SelectMemeber(i);
					break;
				}
			}
		}
		else
		{
			SelectMemeber(start_idx);
		}
	}

	public void SetMemberInfo(int idx, TeamSlPl.PartnerData info, int info_idx, bool next = true)
	{
		if (idx < 0 || m_member.Length <= idx)
		{
			return;
		}
		m_member[idx].SetInfo(info, info_idx);
		if (next)
		{
			MoveCursorMember(m_select_idx);
		}
	}

	public void SetSelectMemberInfo(TeamSlPl.PartnerData info, int info_idx)
	{
		SetMemberInfo(m_select_idx, info, info_idx);
	}

	public bool MemberSelectionExitConfirmation()
	{
		foreach (var info in m_member)
		{
			if (info.partner_info == null)
			{
				return false;
			}
		}
		return true;
	}

	public TeamSlPlInfo GetMemberInfo(int idx)
	{
		if (0 <= idx && idx < m_member.Length)
		{
			return m_member[idx];
		}
		return null;
	}

	public TeamSlPlInfo GetMemberInfo(ARTHUR_TYPE type)
	{
		for (int i = 0, max = m_member.Length; i < max; i++)
		{
			if (m_member[i].arthur_type == type)
			{
				return GetMemberInfo(i);
			}
		}
		return null;
	}

	public TeamSlPlInfo GetSelectMember()
	{
		if (0 <= m_select_idx && m_select_idx < m_member.Length)
		{
			return m_member[m_select_idx];
		}
		return null;
	}

	public void SelectMemeber(int idx)
	{
		// An out-of-range idx such as -1 deselects the current slot and passes null to
		// onMemberSelection.
		if (idx == m_select_idx)
		{
			return;
		}
		TeamSlPlInfo cur_member = (0 <= m_select_idx && m_select_idx < m_member.Length) ? m_member[m_select_idx] : null;
		TeamSlPlInfo new_member = (0 <= idx && idx < m_member.Length) ? m_member[idx] : null;

		//カーソルの切り替え
		if (cur_member != null)
		{
			cur_member.SetBG(false);
		}
		if (new_member != null)
		{
			new_member.SetBG(true);
		}
		m_select_idx = idx;
		if (TSceneBaseBehaviourSingleton<TeamSlPl>.Instance != null)
		{
			TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.onMemberSelection(new_member);
		}
	}

	public void Recommended()
	{
		if( TSceneBaseBehaviourSingleton<TeamSlPl>.Instance == null )
		{
			return;
		}

		foreach( var member in m_member )
		{
			var arthur_partner_list = TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.GetArthurPartnerList(member.arthur_type);
			var arthur_partner_list_id = StrongestPartnerSelection(arthur_partner_list);
			// next is false, so filling all slots does not move the cursor.
			SetMemberInfo(member.idx, arthur_partner_list.data[arthur_partner_list_id], arthur_partner_list_id, false);
		}
	}

	//各アーサーの中で一番強いパートナーを返す.
	private int StrongestPartnerSelection(TeamSlPl.PartnerDataList partners)
	{
		var data = new SortData[partners.data.Count];
		for (int i = 0, max = partners.data.Count; i < max; i++)
		{
			data[i] = new SortData();
			data[i].data = partners.data[i];
			data[i].idx = i;
		}
		// After sorting, the first element holds the original index of the strongest entry.
		Array.Sort(data, DeckRankSort);
		return data[0].idx;
	}

	//デッキランク比較.降順.
	private int DeckRankSort(SortData x, SortData y)
	{
		//パートナー優先
		if (x.data.partner != null)
		{
			// Partner entries come before deck-only ones; among partners, higher deck_rank goes
			// first, then higher get_fp, then lower original index, so ranks 5 and 7 put the 7
			// first. Deck-only entries compare by deck_rank, then index.
			if (y.data.partner != null)
			{
				int result = y.data.partner.deck_rank - x.data.partner.deck_rank;
				if (result == 0)
				{
					result = y.data.partner.get_fp - x.data.partner.get_fp;
				}
				if (result == 0)
				{
					return (x.idx - y.idx);
				}
				return result;
			}
			else
			{
				return -1;
			}
		}
		else if (x.data.deck != null)
		{
			if (y.data.partner != null)
			{
				return 1;
			}
			else if (y.data.deck != null)
			{
				int result = y.data.deck.deck_rank - x.data.deck.deck_rank;
				if (result == 0)
				{
					return (x.idx - y.idx);
				}
				return result;
			}
		}
		// An entry with neither partner nor deck, or a deck entry against such an entry, keeps
		// original index order.
		return (x.idx - y.idx);
	}
}

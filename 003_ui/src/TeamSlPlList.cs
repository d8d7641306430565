/*
 * Holds the scrollable partner picker and its shared state: which view (deck, status or comment)
 * every row shows, which row was picked, and which arthur's data the list is showing. Rows read
 * display in updateItem and report clicks through onSelectItem.
 */
using UnityEngine;

public class TeamSlPlList : UI_InOutObject
{
	public enum Display
	{
		Deck,
		Status,
		Comment,

		sizeof_Display,
	}
	[SerializeField] private ui.common.DynamicPicker m_list;

	private Display m_display = Display.Deck;
	private int m_select_idx = -1;
	private int m_select_arthur_data_idx = -1;

	public Display display
	{
		get
		{
			return m_display;
		}
	}

	public int select_idx
	{
		get
		{
			return m_select_idx;
		}
	}

	public int select_arthur_data_idx
	{
		get
		{
			return m_select_arthur_data_idx;
		}
	}

	public void ArthurSelectionChange(int item_count, int data_idx)
	{
		m_select_idx = -1;
		m_select_arthur_data_idx = data_idx;
		m_list.setItemCount(item_count);
		m_list.setItemIndex(0, false);
	}

	public void DisplaySwitch()
	{
		// Cycles Deck, Status, Comment and back to Deck, then updates every row already built.
		m_display = (Display)(((int)m_display + 1) % (int)Display.sizeof_Display);
		var list = m_list.gameObject.GetComponentsInChildren<TeamSlPlListItem>();
		foreach (var item in list)
		{
			item.DisplaySwitch(m_display);
		}
	}

	public void onSelectItem(TeamSlPlListItem select_item)
	{
		if (select_item == null)
		{
			return;
		}
		TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.onMembersDecision(select_item.index);
        m_select_idx = select_item.index;
	}
}

/*
 * Sizes the room picker from the current search result, treating missing data or a missing rooms
 * array as zero rooms. It then resets the selection and shows the blank object only when the list
 * is empty.
 */
using proto;
using ui.common;
using UnityEngine;

public class TeamLoRoomList : UI_InOutObject
{
	[SerializeField]
	private DynamicPicker m_picker;

	[SerializeField]
	private GameObject m_brank_obj;

	public void SetItem()
	{
		int n;
		if (TSingleton<TeamBtMgr>.getInstance.mp_multi_search_data == null || TSingleton<TeamBtMgr>.getInstance.mp_multi_search_data.rooms == null)
		{
			n = 0;
		}
		else
		{
			n = TSingleton<TeamBtMgr>.getInstance.mp_multi_search_data.rooms.Length;
		}
		this.SetItemCount(n);
	}

	public void SetItemCount(int n)
	{
		this.m_picker.setItemCount(n, true);
		// The selection is reset to the first item every time the count is set.
		this.m_picker.setItemIndex(0, false);
		this.m_brank_obj.gameObject.SetActive(n == 0);
	}
}

/*
 * Fills a present row from PresentMgr's history list at this row's m_index. It returns false when
 * the manager is missing or the index is past the end of the list.
 */
using UnityEngine;
using ui;

public class Present_LogInfo : Present_ListItem
{
	protected override bool setParam( proto.PresentBoxInfo info )
	{
		if(! base.setParam(info)) {
			return false;
		}

		return true;
	}

	protected override bool updateItem()
	{
		if(ServiceLocator<PresentMgr>.getInstance == null) {
			return false;
		}
		proto.PresentBoxInfo[]	info_list = ServiceLocator<PresentMgr>.getInstance.GetHistoryList();
		if (info_list == null || info_list.Length <= m_index)
		{
			return false;
		}

		return setParam(info_list[m_index]);
	}
}

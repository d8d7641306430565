/*
 * Component that reruns TeamLo's room search, with no argument, when clicked.
 */
using proto;
using ui;
using ui.cmn;
using UnityEngine;

public class TeamLoUpdateBtn : UI_InOutObject
{
	private void OnClick()
	{
		TeamLo.Instance.RoomSearch();
	}
}

/*
 * Component that forwards its click to TeamLo's back handling.
 */
using proto;
using ui;
using ui.cmn;
using UnityEngine;

public class TeamLoBackBtn : UI_InOutObject
{
	private void OnClick()
	{
		TeamLo.Instance.notifyBack();
	}
}

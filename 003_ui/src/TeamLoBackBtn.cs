using Master;
using mypage;
using proto;
using risecore;
using ui;
using ui.cmn;
using UI.Room;
using UnityEngine;

/// <summary>
/// Back button that passes the press to the lobby.
/// </summary>
public class TeamLoBackBtn : UI_InOutObject
{
	private void OnClick()
	{
		TeamLo.Instance.notifyBack();
	}
}

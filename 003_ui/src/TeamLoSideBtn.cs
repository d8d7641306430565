/*
 * A search button that opens a room ID entry window, loading it once and reopening the same
 * instance on later clicks. The OK handler checks the input length, then either shows an error
 * dialog or passes the text to TeamLo.RoomSearch and closes the window.
 */
using System;
using proto;
using ui;
using ui.cmn;
using UnityEngine;

public class TeamLoSideBtn : UI_InOutObject
{
	private TeamLo_PassWindow m_password_window;

	/// <summary>
	/// Set while the window loads so repeated clicks do not start a second load; it is cleared on
	/// completion even when the load failed.
	/// </summary>
	private bool m_password_loading;

	protected override void OnDestroy()
	{
		if (this.m_password_window != null)
		{
			UnityEngine.Object.Destroy(this.m_password_window.gameObject);
			this.m_password_window = null;
		}
		base.OnDestroy();
	}

	private void OnClickSearch()
	{
		if (this.m_password_window == null)
		{
			if (this.m_password_loading)
			{
				return;
			}
			this.m_password_loading = true;
			// The window is built asynchronously, so clicks before it loads are ignored.
			UIMgr.create2DAsync("TeamLo_Info", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject obj)
			{
				this.m_password_loading = false;
				if (obj == null)
				{
					return;
				}
				this.m_password_window = obj.GetComponent<TeamLo_PassWindow>();
				if (this.m_password_window == null)
				{
					return;
				}
				this.m_password_window.onOKButtonFunc += delegate
				{
					// Non-empty input must be exactly max_chars long; with a limit of 4, "12"
					// shows the error and keeps the window open, while "" or "1234" runs
					// RoomSearch and closes it.
					if (0 < this.m_password_window.input_string.Length && this.m_password_window.input_string.Length != this.m_password_window.max_chars)
					{
						string text = StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 20, 20, new object[0]);
						text = string.Format(text, this.m_password_window.max_chars);
						TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(text, DialogMgr.ERROR_DIALOG_CB.CLOSE);
						return;
					}
					TeamLo.Instance.RoomSearch(this.m_password_window.input_string);
					this.m_password_window.Close();
				};
				this.m_password_window.SetType(TeamLo_PassWindow.Type.RoomID);
				this.m_password_window.Open();
			}, this);
		}
		else
		{
			this.m_password_window.Open();
		}
	}
}

/*
 * An input window that asks for either a password or a room ID. SetType fills in the title and
 * body texts and sets a four-character limit for the chosen mode. Callers attach OK and cancel
 * actions through the two events. Opening the window always resets the input. Back behaves like
 * close: the cancel action runs and then the window closes.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using proto;
using ui.cmn;
using UnityEngine.Serialization;

public class TeamLo_PassWindow : ui.cmn.CmnWindowBase
{
	[SerializeField]
	private UILabel m_title_text;

	[SerializeField]
	private UILabel m_body_text;

	[SerializeField]
	private InputLabel m_pass;

	private Action m_ok_button_func;

	private Action m_cancel_button_func;

	/// <summary>
	/// Starts as None so the first SetType call with Password or RoomID always applies its texts.
	/// </summary>
	private TeamLo_PassWindow.Type m_type = TeamLo_PassWindow.Type.None;

	public event Action onOKButtonFunc
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			this.m_ok_button_func += value;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			this.m_ok_button_func -= value;
		}
	}

	public event Action onCancelButtonFunc
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			this.m_cancel_button_func += value;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			this.m_cancel_button_func -= value;
		}
	}

	protected override void DoOpen()
	{
		// The input is cleared on every open, so text from an earlier use does not carry over.
		this.m_pass.Reset();
	}

	protected override void DoNotifyBack()
	{
		this.onClickClose();
	}

	public string input_string
	{
		get
		{
			return this.m_pass.input_string;
		}
	}

	public int max_chars
	{
		get
		{
			return this.m_pass.max_chars;
		}
	}

	public void SetType(TeamLo_PassWindow.Type type)
	{
		// Calling with the current type returns early without resetting the input.
		if (this.m_type == type)
		{
			return;
		}
		this.m_type = type;
		TeamLo_PassWindow.Type type2 = type;
		if (type2 != TeamLo_PassWindow.Type.Password)
		{
			if (type2 == TeamLo_PassWindow.Type.RoomID)
			{
				this.m_title_text.text = StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 20, 42, new object[0]);
				this.m_body_text.text = StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 20, 43, new object[0]));
				this.m_pass.max_chars = 4;
				// Only RoomID mode clears the default input text.
				this.m_pass.SetDefault(string.Empty);
			}
		}
		else
		{
			this.m_title_text.text = StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 20, 40, new object[0]);
			this.m_body_text.text = StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 20, 41, new object[0]));
			this.m_pass.max_chars = 4;
		}
		this.m_pass.Reset();
	}

	private void onClickOK()
	{
		if (this.m_ok_button_func != null)
		{
			this.m_ok_button_func();
		}
	}

	private void onClickClose()
	{
		if (this.m_cancel_button_func != null)
		{
			this.m_cancel_button_func();
		}
		this.Close();
	}

	public enum Type
	{
		Password,
		RoomID,
		None
	}
}

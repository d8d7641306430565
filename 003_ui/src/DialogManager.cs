using System;

/// <summary>
/// Yes/no dialog of the title screen, shown through DialogMgr. SetLabel sets the button texts
/// (submit, cancel, close) used by the next dialogs; the callback gets true for submit.
/// </summary>
public class DialogManager : TSingleton<DialogManager>
{
	private string m_submit_label;
	private string m_cancel_label;
	private string m_close_label;

	public void SetLabel(string submit_label, string cancel_label, string close_label)
	{
		m_submit_label = submit_label;
		m_cancel_label = cancel_label;
		m_close_label = close_label;
	}

	public void ShowSubmitDialog(string message, Action<bool> callback)
	{
		ShowSubmitDialog(string.Empty, message, callback);
	}

	public void ShowSubmitDialog(string title, string message, Action<bool> callback)
	{
		// Labels not set yet fall back to the common yes / no texts.
		string submit_label = m_submit_label ?? StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0);
		string cancel_label = m_cancel_label ?? StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10);
		TSingleton<DialogMgr>.Instance.openTwoBtnDialog(
			title,
			message,
			submit_label,
			cancel_label,
			() => { if (callback != null) callback(true); },
			() => { if (callback != null) callback(false); },
			null,
			null,
			true
		);
	}
}

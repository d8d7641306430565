using UnityEngine;

/// <summary>
/// Difficulty list of the selected boss group (one TeamSlStMItemPickerItem a boss).
/// </summary>
public class TeamSlStMItemList : UI_InOutObject
{
	[SerializeField]
	ui.common.DynamicPicker	m_picker	= null;


	// 難易度一覧を開く(start_idx を選択)
	public void Open(int start_idx)
	{
		Show();
		proto.TeamBattleBossGroupInfo group = TSingleton<TeamBtMgr>.getInstance.mp_select_boss_group;
		m_picker.setItemCount((group == null || group.bosses == null) ? 0 : group.bosses.Length, true);
		m_picker.setItemIndex(start_idx, false);
		TSingleton<TeamBtMgr>.getInstance.SetBossSelectDiffIndex(start_idx);
		UpdateListItems();
		Open((System.Action)null);
	}

	// ボスタイプに応じて表示を設定
	public void SetType()
	{
		if (is_show) {
			UpdateListItems();
		}
	}

	public void UpdateListItems()
	{
		m_picker.updateItems();
	}
}

using UnityEngine;

/// <summary>
/// Boss group list of the current boss type (one TeamSlStLItemPickerItem a group of
/// TeamBtMgr.mp_boss_list).
/// </summary>
public class TeamSlStLItemList : UI_InOutObject
{
	[SerializeField]
	ui.common.DynamicPicker	m_picker	= null;


	// グループ一覧を開く(start_idx を選択); the first page selects the group at once.
	public void Open(int start_idx, bool is_first_page)
	{
		Show();
		m_picker.setItemCount(TSingleton<TeamBtMgr>.getInstance.mp_boss_list.Count, true);
		if (is_first_page) {
			m_picker.setItemIndex(start_idx, false);
		}
		UpdateListItems();
		if (0 < TSingleton<TeamBtMgr>.getInstance.mp_boss_list.Count) {
			TSceneBaseBehaviourSingleton<TeamSlSt>.Instance.NotifySelectLargeItem(m_picker.item_select_index, false);
		}
		Open((System.Action)null);
	}

	// ボスタイプに応じて表示を設定
	public void SetType()
	{
		if (is_show) {
			m_picker.setItemCount(TSingleton<TeamBtMgr>.getInstance.mp_boss_list.Count, true);
			UpdateListItems();
		}
	}

	public void UpdateListItems()
	{
		m_picker.updateItems();
	}
}

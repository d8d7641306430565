/*
 * Draws one boss group row and forwards taps to the stage selection scene. A click plays the
 * decide sound and reports the row with the flag true, while a settled selection reports it with
 * false.
 */
using UnityEngine;

/// <summary>
/// Picker row for one boss group of TeamBtMgr.mp_boss_list; index selects the group.
/// </summary>
public class TeamSlStLItemPickerItem : ui.common.DynamicPickerItem
{
	[SerializeField]
	UILabel		m_name_label	= null;

	[SerializeField]
	UISprite	m_new_sprite	= null;

	[SerializeField]
	UISprite	m_clear_sprite	= null;

	[SerializeField]
	UISprite	m_lock_sprite	= null;

	[SerializeField]
	UILabel		m_time_label	= null;


	// クリック通知
	public override void notifyClick( bool b)
	{
		if(b){
			Sound.onShotSE (Sound.SE_ID.BUTTON_DECIDE00, 1.0f);
			TSceneBaseBehaviourSingleton<TeamSlSt>.Instance.NotifySelectLargeItem( index, true);
		}

		base.notifyClick(b);
	}

	// 選択確定通知
	public override void notifySelect( bool b)
	{
		if(b){
			TSceneBaseBehaviourSingleton<TeamSlSt>.Instance.NotifySelectLargeItem( index, false);
		}
	}

	/// <summary>
	/// Refreshes the row from the group's flags. The time label stays empty unless the group has a
	/// limit timer that reports a time limit, so groups without one show no text.
	/// </summary>
	protected override bool updateItem()
	{
		TeamBtBossData data = TSingleton<TeamBtMgr>.getInstance.mp_boss_list[index];

		m_name_label.text = data.mp_group_info.name;
		m_new_sprite.enabled = data.mp_is_new;
		m_clear_sprite.enabled = data.mp_is_clear;
		m_lock_sprite.enabled = data.mp_is_group_lock;
		m_time_label.text = (data.mp_limit_timer != null && data.mp_limit_timer.mp_is_time_limit) ? data.mp_limit_timer.mp_remaining_time_msg : string.Empty;

		return base.updateItem();
	}
}

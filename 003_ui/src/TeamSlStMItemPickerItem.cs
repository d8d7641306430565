/*
 * Shows one boss of the team-battle boss group currently selected in TeamBtMgr, using this item's
 * index into that group's bosses list. updateItem fills in the new and clear markers, BP cost,
 * difficulty and lock state, then refreshes the base sprite. For bosses with a lock condition,
 * Update runs every frame: it redraws the item once the remaining time reaches zero and refreshes
 * the countdown label. Click, select and scroll notifications pass the index on to the TeamSlSt
 * scene and re-pick the base sprite, so the highlighted variant follows the manager's selected
 * difficulty index.
 */
using System;

using UnityEngine;

public class TeamSlStMItemPickerItem : ui.common.DynamicPickerItem
{
	[SerializeField]
	UISprite	m_new_sprite		= null;

	[SerializeField]
	UISprite	m_base_sprite		= null;

	[SerializeField]
	UISprite	m_clear_sprite		= null;

	[SerializeField]
	UILabel		m_use_bp_label		= null;

	[SerializeField]
	UILabel		m_difficlty_label	= null;

	[SerializeField]
	UISprite	m_lock_sprite		= null;

	[SerializeField]
	GameObject	m_remaining_time_obj	= null;

	[SerializeField]
	UILabel		m_remaining_time_label	= null;

	/// <summary>
	/// Starts at -1, which is neither 0 nor 1, so the first SetBaseSprite call always rewrites the
	/// sprite name.
	/// </summary>
	int m_base_sprite_idx	= -1;

	protected void Update()
	{
		proto.TeamBattleBossGroupInfo group = TSingleton<TeamBtMgr>.getInstance.mp_select_boss_group;
		proto.TeamBattleBossInfo boss = group.bosses[index];

		if (!boss.IsExistLockCondition()) {
			return;
		}

		// 解放時間が過ぎていたら更新
		if (((int)boss.GetRemainingTimeSpan().TotalSeconds) <= 0) {
			updateItem();
		}

		SetRemainingTimeText();
	}

	// クリック通知
	public override void notifyClick( bool b)
	{
		if(b){
			Sound.onShotSE (Sound.SE_ID.BUTTON_DECIDE00, 1.0f);
			// A click passes true to the scene, while a confirmed selection in notifySelect passes
			// false for the same index.
			TSceneBaseBehaviourSingleton<TeamSlSt>.Instance.NotifySelectMiddleItem( index, true);
			SetBaseSprite();
		}

		base.notifyClick(b);
	}
	
	// 選択確定通知
	public override void notifySelect( bool b)
	{
		if(b){	
			TSceneBaseBehaviourSingleton<TeamSlSt>.Instance.NotifySelectMiddleItem( index, false);
			SetBaseSprite();
		}
	}

	// スクロール終了通知
	public override void notifyScroll()
	{
		base.notifyScroll();
		SetBaseSprite();
	}


	protected override bool updateItem()
	{
		proto.TeamBattleBossGroupInfo group = TSingleton<TeamBtMgr>.getInstance.mp_select_boss_group;
		proto.TeamBattleBossInfo boss = group.bosses[index];

		// State 0 shows the new marker and state 2 shows the clear marker; any other state shows
		// neither.
		m_new_sprite.enabled = ( boss.state == 0 );
		m_clear_sprite.enabled = ( boss.state == 2);

		m_use_bp_label.text = boss.bp_use.ToString();
		m_difficlty_label.text = boss.difficulty;

		if (boss.IsExistLockCondition()) {
			bool is_lock = boss.IsLock();
			m_lock_sprite.enabled = is_lock;
			// The countdown object is active only when the boss has a lock condition and is not
			// locked.
			m_remaining_time_obj.SetActive(!is_lock);
		}
		else {
			m_lock_sprite.enabled = false;
			m_remaining_time_obj.SetActive(false);
		}

		SetBaseSprite();

		return base.updateItem();
	}

	// ベースの位置を再設定
	protected void SetBaseSprite()
	{
		int idx = 0;
		if( TSingleton<TeamBtMgr>.getInstance.mp_select_boss_diff_index == index ){
			idx = 1;
		}

		if( m_base_sprite_idx != idx ){
			string name	= m_base_sprite.spriteName;
			// Swaps the last two characters for a two-digit index, so "base_00" becomes "base_01"
			// when this item's index matches the selected difficulty index.
			m_base_sprite.spriteName = string.Format( "{0}{1:D2}", name.Substring( 0, (name.Length - 2) ), idx);		
			m_base_sprite_idx = idx;
		}
	}

	// 解放残り時間表示を更新
	protected void SetRemainingTimeText()
	{
		proto.TeamBattleBossGroupInfo group = TSingleton<TeamBtMgr>.getInstance.mp_select_boss_group;
		proto.TeamBattleBossInfo boss = group.bosses[index];
		if (boss.IsLock()) {
			// まだ条件を満たしていない
			return;
		}

		// 残り時間を取得
		TimeSpan remaining_time = boss.GetRemainingTimeSpan();
		// For example, 90 s left gives TotalMinutes 1.5, which shows the minutes string with 1; 45
		// s left shows the seconds string with 45.
		if (1.0 <= remaining_time.TotalMinutes) {
			// 1分以上の場合は「あとxx分」
			m_remaining_time_label.text = StrTable.format(StrTable.MAIN_ID.TEAM_BATTLE, 20, 35, (int)remaining_time.TotalMinutes);
		}
		else {
			// 1分未満の場合は「あとxx秒」
			m_remaining_time_label.text = StrTable.format(StrTable.MAIN_ID.TEAM_BATTLE, 20, 36, (int)remaining_time.TotalSeconds);
		}
	}

	// クリック通知
	protected void OnClickStageInfo()
	{	
		proto.TeamBattleBossInfo parts_info = TSingleton<TeamBtMgr>.getInstance.mp_select_boss_group.bosses[index];
		TSceneBaseBehaviourSingleton<TeamSlSt>.Instance.OpenStageInfoWindow( parts_info);
	}
}

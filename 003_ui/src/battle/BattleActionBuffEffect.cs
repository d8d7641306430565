/*
 * Plays a buff effect through BattleDamageMgr for one result command group and ends the action
 * after it. Init counts damage, heal and revive commands, registers start and end callbacks with
 * the damage manager and starts the effect. Each successful start adds a pending end, and when the
 * last end arrives Exec waits BUFF_EFFECT_WAIT_TIME before CalcEndCallback. Exit unregisters both
 * callbacks.
 */
using UnityEngine;

namespace battle
{
	/// <summary>
	/// バフ演出のクラス
	/// </summary>
	public class BattleActionBuffEffect : BattleActionInfoBase
	{
		/// <summary>
		/// UPDATEの種類
		/// </summary>
		private enum UPDATE_TYPE
		{
			NONE,						// なし
			WAIT,						// 待ち
		}

		/// <summary>
		/// バフエフェクト後の待機時間
		/// </summary>
		private const float BUFF_EFFECT_WAIT_TIME = 0.2f;

		/// <summary>
		/// バトルスキルの戦闘リザルトコマンド情報
		/// </summary>
		private ResultCmdGroup m_rescmdgrp = new ResultCmdGroup();
		/// <summary>
		/// 演出の更新判定
		/// </summary>
		private UPDATE_TYPE m_update_type;
		/// <summary>
		/// エフェクト終了でコールバックを呼んだ数
		/// </summary>
		private int m_effect_end_callback_num;
		/// <summary>
		/// 経過時間
		/// </summary>
		private float m_elapsed_time;

		/// <summary>
		/// リザルトのループ数
		/// </summary>
		private int m_action_count;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BattleActionBuffEffect()
		{
			// m_update_type already defaults to NONE, so this returns at the equality check.
			ChangeUpdate(UPDATE_TYPE.NONE);
		}

		/// <summary>
		/// 戦闘リザルトコマンド情報をセット
		/// </summary>
		public override void SetResultCmdGroup(ResultCmdGroup res_cmd_grp)
		{
			m_rescmdgrp = res_cmd_grp;
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		public override void Init()
		{
			base.Init();

			// Without a group or damage manager no callback would ever arrive, so the action ends
			// at once.
			if(CalcBuffEffect() == false) {
				CalcEndCallback();
			}
		}

		/// <summary>
		/// 実行処理
		/// </summary>
		public override void Exec()
		{
			switch(m_update_type) {
			case UPDATE_TYPE.WAIT:
				m_elapsed_time += Time.deltaTime;
				// At 0.016 s per frame the 0.2 s wait ends on the 13th frame (0.208 s); later
				// calls in WAIT find end_callback already cleared.
				if(m_elapsed_time >= BUFF_EFFECT_WAIT_TIME) {
					CalcEndCallback();
				}
				break;
			}
		}

		/// <summary>
		/// 終了処理
		/// </summary>
		public override void Exit()
		{
			base.Exit();

			ChangeUpdate(UPDATE_TYPE.NONE);
			// Cleared so effect events arriving after Exit no longer reach this instance.
			TSingleton<BattleDamageMgr>.getInstance.set_anim_start_callback = null;
			TSingleton<BattleDamageMgr>.getInstance.set_anim_end_callback = null;
		}

		/// <summary>
		/// 更新を変更
		/// </summary>
		private void ChangeUpdate(UPDATE_TYPE type)
		{
			// Returning on the same type keeps a repeated WAIT request from restarting the timer.
			if(m_update_type == type)			return;					// 同じ
			m_update_type = type;											// 種類を変更
			m_elapsed_time = 0;
		}

		/// <summary>
		/// バフエフェクト演出
		/// </summary>
		private bool CalcBuffEffect()
		{
			if(m_rescmdgrp == null)	return false;
			if(TSingleton<BattleDamageMgr>.getInstance == null)	return false;

			m_effect_end_callback_num = 0;
			TSingleton<BattleDamageMgr>.getInstance.set_anim_start_callback	= cbEffectStart;						// アニメ開始時のコールバックコールを設定
			TSingleton<BattleDamageMgr>.getInstance.set_anim_end_callback = cbEffectEnd;								// アニメ終了時のコールバックコールを設定

			BATTLE5_MEMBER_TYPE attr_member_type = (BATTLE5_MEMBER_TYPE)m_rescmdgrp.front.args[1];
			m_action_count = 0;
			// One start report is expected per DMG, HEAL or SKILL_REVIVE command; two DMG and one
			// HEAL give a count of 3.
			for(int i = 0; i < m_rescmdgrp.res_cmd_list.Count; ++i) {
				ResultCmd res_cmd = m_rescmdgrp.res_cmd_list[i];
				switch(res_cmd.cmd) {
				case BATTLE5_RESULT_CMD.DMG:
				case BATTLE5_RESULT_CMD.HEAL:
				case BATTLE5_RESULT_CMD.SKILL_REVIVE:
					m_action_count++;
					break;
				}
			}
			TSingleton<BattleDamageMgr>.getInstance.setDamageData(attr_member_type, -1, m_rescmdgrp);
			TSingleton<BattleDamageMgr>.getInstance.BuffEffect(DAMAGE_TYPE.Upper);

			return true;
		}

		/// <summary>
		/// エフェクトの再生が開始された時に呼ばれるコールバック
		/// </summary>
		/// <param name="res">アニメーションが再生開始されたかどうか</param>
		private void cbEffectStart(bool res)
		{
			m_action_count--;
			// animationの開始に成功していたら
			if(res){
				m_effect_end_callback_num++;
			}
			// ダメージ数分を　animationの開始に成功していなくても、終了が来ていたら
			if(m_action_count <= 0 && m_effect_end_callback_num <= 0){
				CalcEndCallback();
			}
		}

		/// <summary>
		/// エフェクトの再生が終了した時に呼ばれるコールバック
		/// </summary>
		private void cbEffectEnd()
		{
			m_effect_end_callback_num--;
			if(m_effect_end_callback_num <= 0) {
				ChangeUpdate(UPDATE_TYPE.WAIT);					// 全て終了
			}
		}

	}
}

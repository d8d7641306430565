/*
 * Starts an enemy skill's staged action in the same order as the card skill action. Init reads the
 * first result command and sets damage data. When the skill's CSV row names a playlist, Init
 * requests it and keeps IsInitWait true until the reply runs the list base's Init. Damage data and
 * the action tag always use ENEMY1, while the acting member type comes from the command.
 */
using System;

namespace battle
{
	/// <summary>
	/// エネミーアクションのクラス
	/// </summary>
	public class BattleActionEnemy : BattleActionListBase
	{
		/// <summary>
		/// エネミーのスキル情報
		/// </summary>
		private ResultCmdGroup m_rescmdgrp;

		/// <summary>
		/// 初期化処理が実行されているか
		/// </summary>
		private bool m_is_init_wait;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BattleActionEnemy(){}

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
			m_is_init_wait = true;
			if(CalcResultList(() => {
				m_is_init_wait = false;
				base.Init();
			}) == true) {
				return;
			}

			m_is_init_wait = false;
			base.Init();
			// When no playlist was requested the action starts now; a repeated Exec reached
			// through base.Init is ignored through mp_is_exec.
			OnInitWait();
		}

		/// <summary>
		/// 初期化待ち判定
		/// </summary>
		/// <returns> true -> 初期化待ち   false -> 初期化完了</returns>
		public override bool IsInitWait()
		{
			return m_is_init_wait || base.IsInitWait();
		}

		/// <summary>
		/// 初期化待ち処理
		/// </summary>
		public override void OnInitWait()
		{
			if(IsInitWait() == false) {
				Exec();
			}
		}

		/// <summary>
		/// 実行処理
		/// </summary>
		public override void Exec()
		{
			if(mp_is_exec == true) {
				return;
			}

			base.Exec();
			OnActionStartCallback();
		}

		/// <summary>
		/// スキルのリザルト情報からアクション情報を構築
		/// </summary>
		private bool CalcResultList(Action callback)
		{
			// A null group, as after a previous Init has cleared it, makes Init start the action
			// without a playlist.
			if(m_rescmdgrp == null) return false;
			if(TSingleton<BattleDamageMgr>.getInstance == null) return false;

			// Argument 2 gives the member type stored as the acting member, and argument 5 gives
			// the skill id.
			BATTLE5_MEMBER_TYPE attr_member_type = (BATTLE5_MEMBER_TYPE)m_rescmdgrp.front.args[2];
			int skill_id = m_rescmdgrp.front.args[5];
			bool is_action =  false;
			// ダメージ情報を設定
			TSingleton<BattleDamageMgr>.getInstance.setDamageData(BATTLE5_MEMBER_TYPE.ENEMY1, skill_id, m_rescmdgrp);

			SkillRoleCsvData csv_data;
			{
				TSingleton<BattleActionMgr>.getInstance.mp_action_member_type = attr_member_type;
				string action_tag = TSingleton<BattleActionMgr>.getInstance.GetActionTag(BATTLE5_MEMBER_TYPE.ENEMY1);
				csv_data = TSingleton<SkillDataContainer>.getInstance.getSkillRoleCsvData(skill_id);
				if(csv_data != null && string.IsNullOrEmpty(csv_data.direct.playlist_name) == false) {
					is_action = true;
					TSingleton<BattleActionMgr>.getInstance.GetPlayList(action_tag, csv_data.direct.playlist_name, play_list => {
						SetActionPlayList(action_tag, play_list);
						callback();
					});
				}
			}
			m_rescmdgrp = null;

			return is_action;
		}
	}
}

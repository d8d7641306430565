/*
 * Starts a card skill's staged action after its playlist is fetched. Init reads the member type
 * and skill id from the first result command and sets damage data. When the skill's CSV row names
 * a playlist, Init requests it and keeps IsInitWait true until the reply. The reply copies the
 * list and runs the list base's Init, which loads the entries. Exec starts the action only once
 * per Init because of the mp_is_exec check.
 */
using System;

namespace battle
{
	/// <summary>
	/// カードスキルアクションのクラス
	/// </summary>
	public class BattleActionCardSkill : BattleActionListBase
	{
		/// <summary>
		/// プレイヤーのスキル情報
		/// </summary>
		private ResultCmdGroup m_rescmdgrp;

		/// <summary>
		/// 初期化処理が実行されているか
		/// </summary>
		private bool m_is_init_wait;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BattleActionCardSkill(){}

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
				// A playlist request is pending; its callback clears the wait flag and runs
				// base.Init.
				return;
			}

			m_is_init_wait = false;
			base.Init();
			// base.Init can already reach OnInitWait and Exec when no playlist is set; the
			// mp_is_exec check in Exec makes this second call do nothing.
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
			BATTLE5_MEMBER_TYPE attr_member_type = (BATTLE5_MEMBER_TYPE)m_rescmdgrp.front.args[0];
			int skill_id = m_rescmdgrp.front.args[8];
			bool is_action =  false;

			// ダメージ情報を設定
			TSingleton<BattleDamageMgr>.getInstance.setDamageData(attr_member_type, skill_id, m_rescmdgrp);

			SkillRoleCsvData csv_data;
			{
				TSingleton<BattleActionMgr>.getInstance.mp_action_member_type = attr_member_type;
				string action_tag = TSingleton<BattleActionMgr>.getInstance.GetActionTag(attr_member_type);
				csv_data = TSingleton<SkillDataContainer>.getInstance.getSkillRoleCsvData(skill_id);
				if(csv_data != null && string.IsNullOrEmpty(csv_data.direct.playlist_name) == false) {
					is_action = true;
					TSingleton<BattleActionMgr>.getInstance.GetPlayList(action_tag, csv_data.direct.playlist_name, play_list => {
						SetActionPlayList(action_tag, play_list);
						callback();
					});
				}
			}
			// The group is consumed here, so SetResultCmdGroup must run again before another Init.
			m_rescmdgrp = null;

			return is_action;
		}
	}
}

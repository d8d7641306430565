
/*
 * Turns the start and end of each named result command group of a team battle into calls on
 * BattleDirectionMgr. After the direction ends, it reports the finished phase to the battle server
 * client. Most phase groups set m_wait_direction when they notify the direction manager. Groups
 * are matched by exact name, and any other name does nothing in these switches.
 */
namespace battle
{
	/// <summary>
	/// BattleResultCmdTeamFunction(チーム用ファンクションクラス)
	/// </summary>
	public class BattleResultCmdTeamFunction : BattleResultCmdFunctionBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BattleResultCmdTeamFunction() {}

		/// <summary>
		/// 戦闘リザルトのコマンドグループ開始処理
		/// </summary>
		protected override void execResultCmdGrpStart()
		{
			base.execResultCmdGrpStart();

			// 方向指示待ち
			switch(m_res_cmd_grp_name)
			{
			case "RecvApiGameStart":			// ゲーム開始
				// Game start only notifies and does not set m_wait_direction.
				TSingleton<BattleDirectionMgr>.getInstance.notifyBattleStart();
				break;
			case "RecvApiTurnPhase":		// ターンフェイズ
				// notifyTurnPhaseをすると処理が返ってきていたので、待機してる方針を消す
				TSingleton<BattleDirectionMgr>.getInstance.notifyCloseSynchroWait();
				// Turn parameters are advanced before the TURN commands are extracted.
				TSingleton<BattleParamMgr>.getInstance.notifyTurnPhase();

				extractExec(BATTLE5_RESULT_CMD.TURN, false, false);
				// COST commands are extracted only on turn 1 or lower.
				if(TSingleton<BattleParamMgr>.getInstance.turn <= 1) {
					extractExec(BATTLE5_RESULT_CMD.COST, false, false);
				}
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.getInstance.notifyTurnPhase();
				break;
			case "RecvApiUserPhase":		// ユーザーフェイズ
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.getInstance.notifyUserPhase();
				break;
			case "RecvApiUserAttack":			// 攻撃
				// m_ignore_wait_direction is set when the user phase ends and input starts, and it
				// is cleared again when an attack group starts.
				m_ignore_wait_direction = false;
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.getInstance.notifyUserAttack();
				break;
			case "RecvApiEnemyPhase":		// 敵フェイズ
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.getInstance.notifyEnemyPhase();
				break;
			}
		}

		/// <summary>
		/// 戦闘リザルトのコマンドグループ終了処理
		/// </summary>
		protected override void execResultCmdGrpEnd()
		{
			base.execResultCmdGrpEnd();

			// 方向指示待ち
			switch(m_last_res_cmd_grp_name)
			{
			case "RecvApiTurnPhase":		// ターンフェイズ
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.getInstance.notifyTurnPhaseEnd();
				break;
			case "RecvApiUserPhase":		// ユーザーフェイズ
				m_ignore_wait_direction = true;
				TSingleton<BattleDirectionMgr>.getInstance.notifyInputStart();
				break;
			case "RecvApiUserAttack":			// 攻撃
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.getInstance.notifyUserAttackEnd();
				break;
			case "RecvApiEnemyPhase":		// 敵フェイズ
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.getInstance.notifyEnemyPhaseEnd();
				break;
			case "RecvApiContinuePhaseStart":	// コンティニュー合図
				// The continue signal notifies without setting m_wait_direction.
				TSingleton<BattleDirectionMgr>.getInstance.notifyContinue();
				break;
			case "RecvApiContinue":	// コンティニューフェイズ
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.getInstance.notifyContinueEnd();
				break;
			case "RecvApiGameOver":			// ゲーム終了判定
				// The continue end is played here only when no continue waits remain and the
				// battle has a continue mode (not NONE).
				if(TSingleton<BattleParamMgr>.getInstance.getContinueWaitNum() <= 0 && TSingleton<BattleMgr>.getInstance.continue_mode != CONTINUE_MODE.NONE) {
					m_wait_direction = true;
					TSingleton<BattleDirectionMgr>.getInstance.notifyContinueEnd();
				}
				break;
			case "RecvApiGameEnd":				// ゲーム終了
				// Game end notifies the result command manager directly instead of setting
				// m_wait_direction.
				TSingleton<BattleResultCmdMgr>.getInstance.notifyDirectionEnd();
				break;
			}
		}

		/// <summary>
		/// 演出終了のコンボを通知
		/// </summary>
		protected override void execDirectionEnd()
		{
			// Nothing is sent outside a battle.
			if(TSingleton<BattleMgr>.getInstance.is_battle == false)	return;

			// Phase finish is sent only once no group is current, using the last group's name.
			if(string.IsNullOrEmpty(m_res_cmd_grp_name) == true) {
				// 戦闘の演出終了処理
				if(TSingleton<BattleParamMgr>.getInstance.is_end) {
					TSingleton<BattleDirectionMgr>.getInstance.notifyBattleEnd();
				}

				// フェイズの演出終了処理
				switch(m_last_res_cmd_grp_name)
				{
				case "RecvApiTurnPhase":		// ターンフェイズ
					// Each phase that waited for direction reports its finish to the server;
					// RecvApiUserPhase and RecvApiGameStart send nothing here.
					TSingleton<BattlesvMgr>.getInstance.mp_battlesv_client.SendTurnPhaseFinish();
					break;
				case "RecvApiUserAttack":			// アタック
					TSingleton<BattlesvMgr>.getInstance.mp_battlesv_client.SendUserAttackFinish();
					break;
				case "RecvApiEnemyPhase":		// 敵フェイズ
					TSingleton<BattlesvMgr>.getInstance.mp_battlesv_client.SendEnemyPhaseFinish();
					break;
				case "RecvApiContinue":	// コンティニューフェイズ
					TSingleton<BattlesvMgr>.getInstance.mp_battlesv_client.SendGameOverPhaseFinish();
					break;
				case "RecvApiGameOver":			// ゲーム終了判定
					// Uses the same condition as the continue end in execResultCmdGrpEnd, so the
					// finish is sent under the same state that played the continue end.
					if(TSingleton<BattleParamMgr>.getInstance.getContinueWaitNum() <= 0 && TSingleton<BattleMgr>.getInstance.continue_mode != CONTINUE_MODE.NONE) {
						TSingleton<BattlesvMgr>.getInstance.mp_battlesv_client.SendGameOverPhaseFinish();
					}
					break;
				}
			}
		}
	}
}

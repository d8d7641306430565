/*
 * Plays the battle-win stage. On Init every user model is shown, and each one not in a down state
 * starts its win animation while end_win_callback_num counts them. Each EndCallback lowers the
 * count, and CalcEndCallback runs when the count reaches zero. If no animation was started,
 * CalcEndCallback runs at once.
 */
using UnityEngine;

namespace battle
{
	/// <summary>
	/// バトル：アクション：勝利演出クラス
	/// </summary>
	public class BattleActionWin : BattleActionBase
	{
		/// <summary>
		/// 勝利演出の終了待ち数
		/// </summary>
		private int end_win_callback_num;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BattleActionWin() : base()
		{

		}

		/// <summary>
		/// アクション開始設定
		/// </summary>
		public override void Init()
		{
			base.Init();

			ChangePlayer();		// プレイヤー設定
		}

		/// <summary>
		/// プレイヤー設定
		/// </summary>
		/// <returns>設定できたかどうか</returns>
		protected bool ChangePlayer()
		{
			BattleModelManage battle_model = BattleModelManage.instance;
			BATTLE5_MEMBER_TYPE member_type = BATTLE5_MEMBER_TYPE.NONE;
			BattleModelManage.ModelInfo model_info = null;

			if(battle_model == null)
			{
				return false;
			}

			// The count is reset so that a repeated Init starts from zero.
			end_win_callback_num = 0;
			
			// #######################
			// ユーザー情報を設定

			for(int i = 0; i < Const.BATTLE5_USER_MAX; i++)
			{
				member_type = (BATTLE5_MEMBER_TYPE)(1 + i);
				model_info = battle_model.GetModelInfo(member_type);

				if(model_info == null || model_info.control == null)
				{
					continue;
				}

				model_info.control.SetActive(true);
				if(model_info.control.isDownState() == false)
				{
					// The count goes up before the animation starts, so a callback that fires
					// right away still sees the correct total.
					end_win_callback_num += 1;
					model_info.control.playWinAnimation(this.EndCallback, delegate(bool res) {
						if(res == false)
						{
							// A false result takes this member out of the count.
							end_win_callback_num -= 1;
						}
					});
				}
			}

			// Example: with every member down, the count stays 0 and the end fires immediately.
			if(end_win_callback_num <= 0)
			{
				CalcEndCallback();
			}

			// #################
			// 正常終了

			return true;
		}

		/// <summary>
		/// 終了時コールバック
		/// </summary>
		protected override void EndCallback()
		{
			// #################
			// 演出終了時処理

			end_win_callback_num -= 1;
			// Example: with 2 animations, the first call leaves 1, and only the second reaches 0
			// and ends the action.
			if(end_win_callback_num == 0)
			{
				CalcEndCallback();
			}
		}
	}
}

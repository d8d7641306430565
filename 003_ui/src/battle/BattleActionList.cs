/*
 * Runs a list of staged actions loaded by the list base and returns idle models to their wait pose
 * on exit. OnInitWait marks that the first step was built and starts it once no load is pending.
 */
using UnityEngine;

namespace battle
{
	/// <summary>
	/// アクションの複数のパターンを扱うクラス
	/// </summary>
	public class BattleActionList : BattleActionListBase
	{
		/// <summary>
		/// 初期化後に、1つ目のアクションを構築したか
		/// </summary>
		protected bool m_is_init_end;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BattleActionList(){}

		/// <summary>
		/// 初期化処理
		/// </summary>
		public override void Init()
		{
			base.Init();

			// With a tag and an empty list no load starts and OnInitWait never runs, so the action
			// ends here.
			if(IsInitWait() == false && m_is_init_end == false) {
				CalcEndCallback();
			}
		}

		/// <summary>
		/// 初期化待ち処理
		/// </summary>
		public override void OnInitWait()
		{
			m_is_init_end = true;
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
		/// 終了処理
		/// </summary>
		public override void Exit()
		{
			base.Exit();

			if(BattleModelManage.instance != null) {
				foreach(BattleModelManage.ModelInfo model_info in BattleModelManage.instance.modelinfos) {
					if(model_info == null || model_info.control == null) continue;
					if(model_info.control.IsPlayAnimation() == false) {
						model_info.control.playWaitAnimation(false);
					}
				}
			}
		}
	}
}

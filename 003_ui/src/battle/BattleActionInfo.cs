using UnityEngine;

namespace battle
{
	/// <summary>
	/// バトルアクション情報を扱うクラス
	/// </summary>
	public class BattleActionInfo : BattleActionInfoBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BattleActionInfo() {}

		/// <summary>
		/// 初期化処理
		/// </summary>
		public override void Init()
		{
			base.Init();

			// Here the start runs directly during Init, with no waiting for loads.
			OnActionStartCallback();
		}
	}
}

/*
 * Sets up the target-selection stage of a battle. On Init it hands the stored camera info to the
 * camera manager together with EndCallback, then shows every user model and the ENEMY1 model and
 * puts each into its wait animation. SetCameraInfo must be called before Init; otherwise the
 * camera step returns false and EndCallback is never handed off.
 */
using UnityEngine;

namespace battle
{
	/// <summary>
	/// バトル：アクション：ターゲット選択カメラ演出クラス
	/// </summary>
	public class BattleActionTarget : BattleActionBase
	{
		/// <summary>
		/// カメラ情報
		/// </summary>
		private BattleCameraManage.CameraInfo camera_info = null;			// カメラ情報

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BattleActionTarget() : base()
		{
			// Stays null until SetCameraInfo is called, and ChangeCamera refuses to run without
			// it.
			camera_info = null;
		}

		/// <summary>
		/// カメラ情報を設定
		/// </summary>
		/// <param name="info">カメラクラス</param>
		public override void SetCameraInfo(BattleCameraManage.CameraInfo info)
		{
			camera_info = info;
		}

		/// <summary>
		/// アクション開始設定
		/// </summary>
		public override void Init()
		{
			base.Init();

			// The three results are ignored, so the models are still shown when the camera step
			// fails.
			ChangeCamera();		// カメラ設定
			ChangePlayer();		// プレイヤー設定
			ChangeEnemy();		// エネミー設定
		}

		/// <summary>
		/// カメラ設定
		/// </summary>
		/// <returns>設定できたかどうか</returns>
		protected bool ChangeCamera()
		{
			// ######################
			// カメラマネージャー取得

			BattleCameraManage camera = BattleCameraManage.instance;
			if(camera == null)
			{
				// Returning here means EndCallback is never passed on, so this method never
				// signals the end of the action.
				return false;
			}

			if(camera_info == null)
			{
				return false;
			}

			// EndCallback goes to the camera manager, so the action's end follows the camera
			// change.
			return camera.ChangeCamera(camera_info, EndCallback);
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

			// #######################
			// ユーザー情報を設定

			for(int i = 0; i < Const.BATTLE5_USER_MAX; i++)	
			{
				// User slots are enum values 1 to BATTLE5_USER_MAX; for example, i = 0 gives value
				// 1.
				member_type = (BATTLE5_MEMBER_TYPE)(1 + i);
				model_info = battle_model.GetModelInfo(member_type);

				// Empty slots are skipped, so a party that is not full still works.
				if(model_info == null || model_info.control == null)
				{
					continue;
				}

				model_info.control.SetActive(true);
				model_info.control.playWaitAnimation(false);
			}

			// #################
			// 正常終了

			return true;
		}

		/// <summary>
		/// エネミー設定
		/// </summary>
		/// <returns>設定できたかどうか</returns>
		protected bool ChangeEnemy()
		{
			BattleModelManage battle_model = BattleModelManage.instance;
			BattleModelManage.ModelInfo model_info = null;

			if(battle_model == null)
			{
				return false;
			}

			// #####################
			// エネミー情報を設定
			
			model_info = battle_model.GetModelInfo(BATTLE5_MEMBER_TYPE.ENEMY1);

			// Only ENEMY1 is set up, and a missing model makes the step return false.
			if(model_info == null || model_info.control == null)
			{
				return false;
			}

			model_info.control.SetActive(true);
			model_info.control.playWaitAnimation(false);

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

			CalcEndCallback();
		}
	}
}

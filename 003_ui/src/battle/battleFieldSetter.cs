/*
 * Builds the battle scene. On Awake it makes sure placement, model and camera manager components
 * exist on this object, adding any that are missing, and prepares the camera manager. Callers then
 * load the placement and map and create player and enemy models asynchronously, with success
 * reported through callbacks. Each model is placed at a position from the placement manager, and
 * players are turned toward the enemy. Member types are checked by the text of their enum names:
 * players need "USER" and no "CARD", and enemies need "ENEMY".
 */
using UnityEngine;
using System;

namespace battle
{
	/// <summary>
	/// バトルフィールド設定クラス
	/// </summary>
	public class BattleFieldSetter : BattleManageBase<BattleFieldSetter>
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BattleFieldSetter() : base()
		{

		}

		/// <summary>
		/// プレイスメント設定
		/// </summary>
		/// <param name="placement_name">プレイスメント名</param>
		/// <param name="ret_callback">設定できたかどうか</param>
		public void SettingPlacement(string placement_name, Action<bool> ret_callback)
		{
			BattlePlacementManage placement = BattlePlacementManage.instance;

			// Without a placement manager the callback gets false at once; a null callback is
			// allowed.
			if(placement == null)
			{
				if(ret_callback != null)
				{
					ret_callback(false);
				}
				return;
			}

			if(string.IsNullOrEmpty(placement_name) == true)
			{
				// A null or empty name falls back to "placement_small".
				placement_name = "placement_small";
			}

			// The callback is passed on, so reporting the result is left to LoadPlacement.
			placement.LoadPlacement(placement_name, ret_callback);

			return;
		}

		/// <summary>
		/// マップ設定
		/// </summary>
		/// <param name="map_id">マップID</param>
		/// <param name="end_callback">設定終了時コールバック</param>
		public void SettingMap(int map_id, Action end_callback)
		{
			// Any negative id, for example -1, is replaced with 1000.
			if(map_id < 0)
			{
				map_id = 1000;
			}

			MapLoader loader = TSingleton<MapLoader>.Instance;

			// The loaded model is discarded. end_callback is called without a null check, so it
			// must be non-null.
			loader.LoadMapModelAsync(map_id, delegate(MapModel model) {
				end_callback();
			});
		}

		/// <summary>
		/// プレイヤー設定
		/// </summary>
		/// <param name="member_type">メンバータイプ</param>
		/// <param name="arthur_type">アーサータイプ</param>
		/// <param name="costume_id">コスチュームID</param>
		/// <param name="res_callback">設定できたかどうか</param>
		public void SettingPlayer(BATTLE5_MEMBER_TYPE member_type, ARTHUR_TYPE arthur_type, int costume_id, Action<bool> res_callback)
		{
			BattleModelManage model_manage = BattleModelManage.instance;

			if(model_manage == null)
			{
				if(res_callback != null)
				{
					res_callback(false);
				}
				return;
			}

			// Type checks use the enum name text. A name containing USER passes, but one that also
			// contains CARD is refused.
			string member_name = member_type.ToString();

			if(member_name.Contains("USER") == false)
			{
				if(res_callback != null)
				{
					res_callback(false);
				}
				return;
			}

			if(member_name.Contains("CARD") == true)
			{
				if(res_callback != null)
				{
					res_callback(false);
				}
				return;
			}

			// The result arrives later in this delegate, and a null model_info reports false.
			model_manage.CreatePlayer(arthur_type, costume_id, member_type, delegate(BattleModelManage.ModelInfo model_info) {
				if(model_info == null)
				{
					if(res_callback != null)
					{
						res_callback(false);
					}
					return;
				}

				if(model_info.control != null)
				{
					model_info.control.playWaitAnimation(false);
				}

				BattlePlacementManage placement = BattlePlacementManage.instance;

				// Without a placement manager the model stays where it was created and the result
				// is still true.
				if(placement != null)
				{
					model_info.SetPosition(placement.GetPlayerPosition(member_type));
					// The rotation is reset to identity before the turn toward
					// placement.enemy_position is applied.
					model_info.SetRotation(Quaternion.identity);
					model_info.SetRotation(model_info.CalcQuaternionDirectionToPositionXZ(placement.enemy_position));
				}
				
				if(res_callback != null)
				{
					res_callback(true);
				}
			});

			return;
		}

		/// <summary>
		/// プレイヤーの位置を取得
		/// </summary>
		/// <param name="member_type">メンバータイプ</param>
		/// <returns>位置</returns>
		public Vector3 GetPlayerPosition(BATTLE5_MEMBER_TYPE member_type)
		{
			BattlePlacementManage placement = BattlePlacementManage.instance;
			string member_name = member_type.ToString();

			// These are the same name checks as in SettingPlayer. A refused type and a missing
			// manager both return Vector3.zero, which looks the same as a real origin position.
			if(member_name.Contains("USER") == false)
			{
				return Vector3.zero;
			}

			if(member_name.Contains("CARD") == true)
			{
				return Vector3.zero;
			}

			if(placement == null)
			{
				return Vector3.zero;
			}

			return placement.GetPlayerPosition(member_type);
		}

		/// <summary>
		/// エネミー設定
		/// </summary>
		/// <param name="member_type">メンバータイプ</param>
		/// <param name="model_id">モデルID</param>
		/// <param name="enemy_id">エネミーID</param>
		/// <param name="res_callback">設定できたかどうか</param>
		public void SettingEnemy(BATTLE5_MEMBER_TYPE member_type, string model_id, int enemy_id, Action<bool> res_callback)
		{
			BattleModelManage model_manage = BattleModelManage.instance;

			if(model_manage == null)
			{
				if(res_callback != null)
				{
					res_callback(false);
				}
				return;
			}

			string member_name = member_type.ToString();

			// Only enemy types pass this check.
			if(member_name.Contains("ENEMY") == false)
			{
				if(res_callback != null)
				{
					res_callback(false);
				}
				return;
			}

			model_manage.CreateEnemy(model_id, member_type, delegate(BattleModelManage.ModelInfo model_info) {
				if(model_info == null)
				{
					if(res_callback != null)
					{
						res_callback(false);
					}
					return;
				}

				if(model_info.control != null)
				{
					// enemy_id is used only to look up CSV data; model_id chooses the model.
					model_info.control.setEnemyCsvData(TSingleton<EnemyDataContainer>.getInstance.getEnemyCsvData(enemy_id));
					model_info.control.playWaitAnimation(false);
				}

				BattlePlacementManage placement = BattlePlacementManage.instance;

				if(placement != null)
				{
					// Enemies are positioned but not rotated.
					model_info.SetPosition(placement.GetEnemyPosition());
				}
				
				if(res_callback != null)
				{
					res_callback(true);
				}
			});

			return;
		}

		/// <summary>
		/// モデル削除
		/// </summary>
		/// <param name="member_type">メンバータイプ</param>
		public void DeleteModel(BATTLE5_MEMBER_TYPE member_type)
		{
			BattleModelManage model_manage = BattleModelManage.instance;

			if(model_manage == null)
			{
				return;
			}

			// Does nothing when the model manager is missing.
			model_manage.DeleteModel(member_type);
		}

		/// <summary>
		/// カメラ情報設定
		/// </summary>
		/// <param name="type">カメラのタイプ</param>
		/// <param name="move_sec">設定にかける時間</param>
		/// <returns>情報設定できたかどうか</returns>
		public bool SettingCamera(BattleCameraManage.CAMERA_TYPE type, float move_sec = 0.0f)
		{
			BattleCameraManage.CameraInfo info = new BattleCameraManage.CameraInfo();

			info.type = type;
			info.move_time = move_sec;

			// With a null callback no completion is reported. This assumes the camera manager
			// instance already exists, and move_sec defaults to 0.
			return BattleCameraManage.instance.ChangeCamera(info, null);
		}

		/// <summary>
		/// プレイスメント管理設定
		/// </summary>
		/// <returns>設定できたかどうか</returns>
		protected virtual bool SettingPlacementManage()
		{
			if(BattlePlacementManage.instance == null)
			{
				// The instance is read again after AddComponent; if it is still null, the method
				// reports false.
				gameObject.AddComponent<BattlePlacementManage>();

				if(BattlePlacementManage.instance == null)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// モデル管理設定
		/// </summary>
		/// <returns>設定できたかどうか</returns>
		protected bool SettingModelManage()
		{
			if(BattleModelManage.instance == null)
			{
				gameObject.AddComponent<BattleModelManage>();

				if(BattleModelManage.instance == null)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// カメラ管理設定
		/// </summary>
		/// <returns>設定できたかどうか</returns>
		protected bool SettingCameraManage()
		{
			if(BattleCameraManage.instance == null)
			{
				gameObject.AddComponent<BattleCameraManage>();

				if(BattleCameraManage.instance == null)
				{
					return false;
				}
			}

			// Setting must succeed before the camera mode is applied.
			if(BattleCameraManage.instance.Setting() == false)
			{
				return false;
			}

			// カメラモード
			BattleCameraManage.instance.SettingCameraMode();

			return true;
		}

		/// <summary>
		/// オブジェクト生成時処理
		/// </summary>
		protected override void Awake()
		{
			// base.Awake runs first, then the managers in the order placement, model, camera;
			// their results are ignored.
			base.Awake();

			// プレイスメント管理設定
			SettingPlacementManage();

			// モデル管理設定
			SettingModelManage();

			// カメラ管理設定
			SettingCameraManage();
		}

	}
}

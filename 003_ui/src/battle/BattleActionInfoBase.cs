/*
 * Drives one staged step of a battle action from an ActionInfo: it switches the camera, plays or
 * hides player and enemy models, places the enemy, and finishes when every animation it started
 * has ended. entry_end_callback_num counts the started animations. EndCallback, passed as each
 * animation's end callback, counts them down, and at zero CalcEndCallback shows hidden models
 * again and fires the end callback. callback_entry_list records which models carry that end
 * callback so Cancel can detach it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace battle
{
	/// <summary>
	/// アクション情報を扱う基本クラス
	/// </summary>
	public class BattleActionInfoBase : BattleActionBase
	{
		/// <summary>
		/// コールバックを保管するリスト
		/// </summary>
		protected List<BATTLE5_MEMBER_TYPE> callback_entry_list = new List<BATTLE5_MEMBER_TYPE>();

		/// <summary>
		/// バトルアクション情報
		/// </summary>
		protected BattleActionMgr.ActionInfo action_info;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BattleActionInfoBase()
		{
			action_info = null;
		}

		/// <summary>
		/// バトルアクション情報をセット
		/// </summary>
		public override void SetActionInfo(BattleActionMgr.ActionInfo info)
		{
			action_info = info;
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		public override void Init()
		{
			base.Init();

			// Cleared along with the counter reset in the base Init, so a reused instance starts
			// with no tracked models.
			callback_entry_list.Clear();
		}

		/// <summary>
		/// 終了処理
		/// </summary>
		public override void Exit()
		{
			base.Exit();

			// Cleared after base.Exit has run the end processing, so OnActionStartCallback ends at
			// once unless SetActionInfo runs again.
			action_info = null;
		}

		/// <summary>
		/// キャンセル処理
		/// </summary>
		public override void Cancel()
		{
			base.Cancel();

			BattleModelManage model_manage = BattleModelManage.instance;
			for(int i = 0;i < callback_entry_list.Count;i++) {
				BattleModelManage.ModelInfo model_info = model_manage.GetModelInfo(callback_entry_list[i]);
				if(model_info != null && model_info.model_anim != null) {
					// Detaching the end callback keeps EndCallback from running for a cancelled
					// action; base.Cancel has already dropped end_callback.
					model_info.model_anim.set_end_callback = null;
				}
			}
		}

		/// <summary>
		/// カメラ変更
		/// </summary>
		protected bool ChangeCamera()
		{
			// Returns false without a camera manager or action info; OnActionStartCallback ignores
			// the result.
			if(BattleCameraManage.instance == null)	return false;
			if(action_info == null)	return false;

			BattleCameraManage.CameraInfo camera_info;
			// Omit play mode uses the shortened camera setting.
			if(TSingleton<BattleActionMgr>.getInstance.mp_omit_play_mode == true) {
				camera_info = action_info.camera_omit_info;
			} else {
				camera_info = action_info.camera_info;
			}
			if(BattleCameraManage.instance.ChangeCamera(camera_info) == false)	return false;

			// アクションタグを設定
			BattleCameraManage.instance.setActionTag = action_info.action_tag;

			return true;
		}

		/// <summary>
		/// プレイヤーアニメーションを変更
		/// </summary>
		protected bool ChangePlayer(bool is_skip_anim_frame)
		{
			BATTLE5_MEMBER_TYPE model_type = BATTLE5_MEMBER_TYPE.NONE;
			BattleModelManage.ModelInfo player_info = null;
			if(action_info == null)	return false;

			// プレイヤーのモデル情報取得
			BattleModelManage model_manage = BattleModelManage.instance;
			if(model_manage == null)	return false;
			switch(action_info.genre) {
			case BattleActionMgr.ACTION_GENRE.PlayerAll:
				// Here player_infos is indexed by user slot, so USER1 + i uses entry i.
				for(int i = 0;i < Const.BATTLE5_USER_MAX;i++) {
					model_type = BATTLE5_MEMBER_TYPE.USER1 + i;
					player_info = model_manage.GetModelInfo(model_type);
					if(player_info == null || player_info.control == null)	continue;		// モデルがなし

					// フレームを飛ばさずの時は、描画完了のフラグを取ってから
					if(action_info.player_infos[i].hide == false) {
						// One count per animation started; the start callback takes it back if
						// playback fails, and EndCallback takes it when playback ends.
						entry_end_callback_num++;
						callback_entry_list.Add(model_type);
						string anim_name = action_info.player_infos[i].anim;
						// model_type and player_info are reassigned by later iterations, so the
						// callbacks capture per-iteration copies.
						BATTLE5_MEMBER_TYPE local_model_type = model_type;
						BattleModelManage.ModelInfo local_player_info = player_info;
						string event_anim_name = action_info.player_infos[i].event_anim;
						player_info.control.playAnimation(anim_name, (bool res) => {
							if(res == false) {
								entry_end_callback_num--;
								callback_entry_list.Remove(local_model_type);
							}else{
								if(event_anim_name != null &&
								  0 < event_anim_name.Length &&
								  local_player_info.control.ChangeEventAnimation(event_anim_name, is_skip_anim_frame) == false){
									// The increment before StopAnimation and the decrement after
									// it keep any end callback raised by the stop from bringing
									// the count to zero inside this branch.
									entry_end_callback_num++;
									local_player_info.control.StopAnimation();
									entry_end_callback_num--;
									callback_entry_list.Remove(local_model_type);
								}
							}
						}, EndCallback);
					} else {
						// Models hidden here are recorded so ChangeShowAll makes them visible
						// again at the end.
						change_hide_list.Add(model_type);
						player_info.control.SetActive(false);
					}
				}
				break;
			case BattleActionMgr.ACTION_GENRE.PlayerOne:
				// Entry 0 describes the acting member set by the skill action; entry 1 only
				// decides whether the other users are hidden.
				BATTLE5_MEMBER_TYPE action_model_type = TSingleton<BattleActionMgr>.getInstance.mp_action_member_type;
				if(action_model_type != BATTLE5_MEMBER_TYPE.NONE) {
					player_info = model_manage.GetModelInfo(action_model_type);
					if(player_info != null && player_info.control != null) {
						// フレームを飛ばさずの時は、描画完了のフラグを取ってから
						if(action_info.player_infos[0].hide == false) {
							entry_end_callback_num++;
							callback_entry_list.Add(action_model_type);
							string anim_name = action_info.player_infos[0].anim;
							BATTLE5_MEMBER_TYPE local_model_type = action_model_type;
							BattleModelManage.ModelInfo local_player_info = player_info;
							string event_anim_name = action_info.player_infos[0].event_anim;
							player_info.control.playAnimation(anim_name, (bool res) => {
								if(res == false) {
									entry_end_callback_num--;
									callback_entry_list.Remove(local_model_type);
								}else{
									if(event_anim_name != null &&
									  0 < event_anim_name.Length &&
									  local_player_info.control.ChangeEventAnimation(event_anim_name, is_skip_anim_frame) == false){
										entry_end_callback_num++;
										local_player_info.control.StopAnimation();
										entry_end_callback_num--;
										callback_entry_list.Remove(local_model_type);
									}
								}
							}, EndCallback);
						} else {
							player_info.control.SetActive(false);
						}
					}
				}

				if(action_info != null &&
				   action_info.player_infos != null &&
				   2 <= action_info.player_infos.Length &&
				   action_info.player_infos[1].hide == true) {
						for(int i = 0;i < Const.BATTLE5_USER_MAX;i++) {
						model_type = BATTLE5_MEMBER_TYPE.USER1 + i;
						if(action_model_type == model_type)	continue;							// アクションの方はスキップ
						player_info = model_manage.GetModelInfo(model_type);
						if(player_info == null || player_info.control == null)	continue;		// モデルがなし

						change_hide_list.Add(model_type);
						player_info.control.SetActive(false);
					}
				}
				break;
			case BattleActionMgr.ACTION_GENRE.EnemyOnly:
				if(action_info != null &&
				   action_info.player_infos != null &&
				   1 <= action_info.player_infos.Length &&
				   action_info.player_infos[0].hide == true) {
						// Entry 0's hide flag hides every user model while only the enemy acts.
						for(int i = 0;i < Const.BATTLE5_USER_MAX;i++) {
						model_type = BATTLE5_MEMBER_TYPE.USER1 + i;
						player_info = model_manage.GetModelInfo(model_type);
						if(player_info == null || player_info.control == null)	continue;		// モデルがなし

						change_hide_list.Add(model_type);
						player_info.control.SetActive(false);
					}
				}
				break;
			default:
				// Any other genre changes no player model and returns false.
				return false;
			}

			return true;
		}

		/// <summary>
		/// エネミーアニメーションを変更
		/// </summary>
		protected bool ChangeEnemy(bool is_skip_anim_frame)
		{
			if(action_info == null)	return false;

			// エネミーのモデル情報取得
			BattleModelManage model_manage = BattleModelManage.instance;
			if(model_manage == null)	return false;
			BattleModelManage.ModelInfo enemy_info = model_manage.GetModelInfo(BATTLE5_MEMBER_TYPE.ENEMY1);
			if(enemy_info == null || enemy_info.control == null)	return false;

			// A visible enemy is animated and placed; a hidden one is recorded for ChangeShowAll.
			if(action_info.enemy_info.hide == false) {
				// フレームを飛ばさずの時は、描画完了のフラグを取ってから
				if(enemy_info.control != null) {
					entry_end_callback_num++;
					callback_entry_list.Add(BATTLE5_MEMBER_TYPE.ENEMY1);
					string anim_name = action_info.enemy_info.anim;
					string event_anim_name = action_info.enemy_info.event_anim;
					enemy_info.control.playAnimation(anim_name, (bool res) => {
						if(res == false) {
							entry_end_callback_num--;
							callback_entry_list.Remove(BATTLE5_MEMBER_TYPE.ENEMY1);
						}else{
							if(event_anim_name != null &&
							  0 < event_anim_name.Length &&
							  enemy_info.control.ChangeEventAnimation(event_anim_name, is_skip_anim_frame) == false){
								entry_end_callback_num++;
								enemy_info.control.StopAnimation();
								entry_end_callback_num--;
								callback_entry_list.Remove(BATTLE5_MEMBER_TYPE.ENEMY1);
							}
						}
					}, EndCallback);
				}

				BattlePlacementManage placement_manage = BattlePlacementManage.instance;
				if(placement_manage != null) {
					BATTLE5_MEMBER_TYPE player_model_type = BattleDefs.getPlayerMemberType();
					switch(action_info.enemy_info.placement) {
					case BattlePlacementManage.PLACEMENT_TYPE.Near:
						BATTLE5_MEMBER_TYPE act_model_type = TSingleton<BattleActionMgr>.getInstance.mp_action_member_type;
						if(act_model_type != BATTLE5_MEMBER_TYPE.NONE) {
							// Maps the acting user to a placement slot where the local player is
							// slot 0 and the others follow in order; with the player at USER3,
							// USER1 maps to 1, USER3 to 0 and USER4 to 3.
							int enemy_idx = act_model_type - BATTLE5_MEMBER_TYPE.USER1;
							if(player_model_type > act_model_type) {
								enemy_idx += 1;
							} else if(player_model_type == act_model_type) {
								enemy_idx = 0;
							}

							// 配置
							if(enemy_idx < Const.BATTLE5_USER_MAX) {
								BattlePlacementManage.PlayerInfo player_info = placement_manage.player_list[enemy_idx];
								enemy_info.SetPosition(player_info.enemy_position);
								// The enemy is turned to face that slot's player position.
								model_manage.SetDirection(player_info.player_position, BATTLE5_MEMBER_TYPE.ENEMY1);
							}
						}
						break;
					case BattlePlacementManage.PLACEMENT_TYPE.Far:
						// 配置
						enemy_info.SetPosition(placement_manage.GetEnemyPosition());
						// Far placement resets the rotation instead of facing a player.
						enemy_info.SetRotation(Quaternion.identity);
						break;
					}
				}
			} else {
				change_hide_list.Add(BATTLE5_MEMBER_TYPE.ENEMY1);
				enemy_info.control.SetActive(false);
			}

			return true;
		}

		/// <summary>
		/// アクションステート開始の時に呼ばれる処理
		/// </summary>
		protected void OnActionStartCallback()
		{
			if(action_info != null) {
				bool is_play_mode = TSingleton<BattleActionMgr>.getInstance.mp_omit_play_mode;
				// With omit play mode on and omit_skip set, EndCallback runs with nothing
				// registered: the counter goes from 0 to -1 and the step finishes.
				if(is_play_mode == true &&
				   action_info.omit_skip == true) {
					EndCallback();
				} else {
					ChangeCamera();
					// The omit mode flag doubles as the skip-frame flag for event animations.
					ChangePlayer(is_play_mode);
					ChangeEnemy(is_play_mode);
					// If no animation was registered, nothing would ever call EndCallback, so the
					// step finishes here.
					if(entry_end_callback_num <= 0) {
						CalcEndCallback();
					}
				}
			} else {
				CalcEndCallback();
			}
		}

		/// <summary>
		/// アクションのカウントがクリアした時の処理
		/// </summary>
		protected override void EndCallback()
		{
			entry_end_callback_num--;
			// With two animations started, the first end leaves 1, and the second reaches 0 and
			// finishes the step.
			if(entry_end_callback_num <= 0) {
				CalcEndCallback();
				// Cleared only after all callbacks have come back, so Cancel has nothing left to
				// detach.
				callback_entry_list.Clear();
			}
		}
	}
}

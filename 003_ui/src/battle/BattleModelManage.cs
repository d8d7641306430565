/*
 * Holds one battle character model per member slot in an 11-entry array, indexed by
 * BATTLE5_MEMBER_TYPE cast to int, and exposes itself as a singleton through BattleManageBase.
 * Loading is asynchronous. ChrLoader loads the model, the code sets its player or enemy type and
 * runs BattleSetup. Only after that does it store a ModelInfo in the slot, rename the object,
 * write target transforms into BattleParamMgr member data and call back the caller. Per-member
 * methods get their model through GetModelInfo, which returns null unless the model is fully
 * usable. The bulk methods loop over every filled slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using chr;

namespace battle {
    /// <summary>
    /// バトルモデルマネージ
    /// </summary>
    public class BattleModelManage : BattleManageBase<BattleModelManage> {
        // --------------------------------------------------------------------
        // const
        // --------------------------------------------------------------------
		/// <summary>
		/// ターゲットノード名(プレイヤー)(基本使用しない)
		/// </summary>
		private static readonly string PLAYER_TARGET_NODE_NAME = "chr_Spine1";

		/// <summary>
		/// ターゲットノード名(エネミー)(基本使用しない)
		/// </summary>
		private static readonly string ENEMY_TARGET_NODE_NAME_BASE = "chr_target_0";

		// --------------------------------------------------------------------
		// parameter
		// --------------------------------------------------------------------
		// モデル
		private ModelInfo[] m_modelinfos = new ModelInfo[11];

		/// <summary>
		/// モデル情報
		/// </summary>
		public ModelInfo[] modelinfos{ get { return m_modelinfos; } }


        // --------------------------------------------------------------------
        // public function
        // --------------------------------------------------------------------
		/// <summary>
		/// 初期化
		/// </summary>
		protected override void Awake()
		{
			// base.Awake runs first, so the static instance is set and the loader and effects are
			// initialized before any slot is used.
			base.Awake();

			// This leaves every slot empty at each Awake. Slots are filled only by the creation
			// callbacks.
			for (int i = 0; i < m_modelinfos.Length; i++) {
				m_modelinfos[i] = null;
			}
		}

		/// <summary>
		/// モデル情報取得
		/// </summary>
		public ModelInfo GetModelInfo(BATTLE5_MEMBER_TYPE member_type)
		{
			// GetModelInfo returns null if ChrLoader has no instance, the slot is empty, or the
			// CharaModel or its model object is missing. Callers treat null as "no usable model".
			// A member_type whose int value is 11 or more is out of the array's range.
			if (ChrLoader.getInstance == null) { return null; }

			ModelInfo model_info = m_modelinfos[(int)member_type];
			if (model_info == null) { return null; }
			if (model_info.chara_model == null) { return null; }
			if (model_info.chara_model.model == null) { return null; }

			return model_info;
		}

		// プレイヤー生成
		public void CreatePlayer(ARTHUR_TYPE arthur_type, int costume_id, BATTLE5_MEMBER_TYPE member_type, System.Action<ModelInfo> get_callback)
		{
			// With a null callback nothing is loaded at all, so the caller cannot get the model
			// any other way.
			if (get_callback == null) { return; }
			ChrLoader.Instance.LoadPlayerModelAsync(arthur_type, costume_id, (CharaModel chara_model) => {
				// A failed load is reported to the caller as a null ModelInfo.
				if (chara_model == null) {
					get_callback(null);
					return;
				}

				// プレイヤーに設定
				chara_model.control.setType(ModelControlBase.TYPE.PLAYER);

				// バトル用のセットアップ
				chara_model.BattleSetup(member_type, () => {
					// モデル情報作成
					ModelInfo model_info = new ModelInfo(chara_model);
					// The slot is filled only after BattleSetup completes, so until then
					// GetModelInfo returns null for this member.
					m_modelinfos[(int)member_type] = model_info;

					// オブジェクト名を変更しておく(デバッグ用)
					chara_model.model.name = member_type.ToString();

					// ターゲット位置を設定
					if (model_info.model_anim != null) {
						// The player's own member data gets the transform of the
						// PLAYER_TARGET_NODE_NAME node. This is skipped when BattleParamMgr has no
						// instance.
						if (BattleParamMgr.getInstance != null) {
							MemberData member_data = BattleParamMgr.getInstance.getMemberData(member_type);
							member_data.target_transfrom = model_info.model_anim.GetNodeTransform(PLAYER_TARGET_NODE_NAME);
						}
					}

					// コールバック通知
					get_callback(model_info);
				});
			});
		}

		// エネミー生成
		public void CreateEnemy(string model_id, BATTLE5_MEMBER_TYPE member_type, System.Action<ModelInfo> get_callback)
		{
			if (get_callback == null) { return; }
			ChrLoader.Instance.LoadChrModelAsync(model_id, (CharaModel chara_model) => {
				if (chara_model == null) {
					get_callback(null);
					return;
				}

				// エネミーに設定
				chara_model.control.setType(ModelControlBase.TYPE.ENEMY);

				// バトル用のセットアップ
				chara_model.BattleSetup(member_type, () => {
					// モデル情報作成
					ModelInfo model_info = new ModelInfo(chara_model);
					m_modelinfos[(int)member_type] = model_info;

					// オブジェクト名を変更しておく(デバッグ用)
					chara_model.model.name = member_type.ToString();

					// ターゲット位置を設定
					if (model_info.model_anim != null && model_info.model_anim.model_nodelist != null) {
						// One enemy model supplies target transforms for every enemy slot, not
						// only for its own member_type. For example, with target_idx 1 the node
						// name is "chr_target_01" and is written to slot ENEMY_TOP + 1. If the
						// node is missing, the lookup result is still assigned.
						for (int target_idx = 0; target_idx < Const.ENEMY_BATTLE_MAX; ++target_idx) {
							BATTLE5_MEMBER_TYPE target_type = BATTLE5_MEMBER_TYPE.ENEMY_TOP + target_idx;
							string target_node_name = ENEMY_TARGET_NODE_NAME_BASE + target_idx.ToString();
							Transform target_transform = model_info.model_anim.model_nodelist.GetNodeTransform(target_node_name);
							if (BattleParamMgr.getInstance != null) {
								MemberData member_data = BattleParamMgr.getInstance.getMemberData(target_type);
								member_data.target_transfrom = target_transform;
							}
						}
					}

					// コールバック通知
					get_callback(model_info);
				});
			});
		}

		/// <summary>
		/// モデルデリート
		/// </summary>
		public void DeleteModel(BATTLE5_MEMBER_TYPE member_type)
		{
			// An empty slot is ignored. The model is handed back to ChrLoader only when the loader
			// exists, but the slot is cleared either way.
			if (m_modelinfos[(int)member_type] == null) { return; }
			if (ChrLoader.getInstance != null) {
				ChrLoader.Instance.ReleaseChrModel(m_modelinfos[(int)member_type].chara_model);
				m_modelinfos[(int)member_type].chara_model = null;
			}
			m_modelinfos[(int)member_type].chara_model = null;

			m_modelinfos[(int)member_type] = null;
		}

		/// <summary>
		/// モデルの方向設定
		/// </summary>
		public bool SetDirection(Vector3 look_position, BATTLE5_MEMBER_TYPE member_type)
		{
			// Returns false when there is no usable model. Otherwise rotation is reset to
			// identity, then replaced by the XZ direction toward look_position computed from the
			// model object.
			ModelInfo model_info = GetModelInfo(member_type);
            if (model_info == null) { return false; }

			// 向きの設定
			model_info.SetRotation(Quaternion.identity);
			model_info.SetRotation(model_info.CalcQuaternionDirectionToPositionXZ(look_position));

			return true;
		}

		/// <summary>
		/// アタッチ
		/// </summary>
		public bool Attach(BATTLE5_MEMBER_TYPE member_type, string attach_name, GameObject attach_object, bool is_active)
		{
			ModelInfo model_info = GetModelInfo(member_type);
            if (model_info == null) { return false; }
			// The object is added through the model's attach control under attach_name. Returns
			// false, without attaching, when the member has no usable model.
			model_info.control.attach_control.AddAttach(attach_name, attach_object, is_active);

			// NodeListを更新
			model_info.model_anim.UpdateNodeList();

			return true;
		}

		/// <summary>
		/// 全てのモデルのActiveを設定
		/// </summary>
		public void SetActiveAll(bool is_active)
		{
			// 表示
			foreach (ModelInfo model_info in m_modelinfos) {
				// The bulk methods skip empty slots and models without control. Unlike
				// GetModelInfo, they do not check ChrLoader or the model object.
				if (model_info == null) { continue; }
				if (model_info.control != null) {
					model_info.control.SetActive(is_active);
				}
			}
		}

		/// <summary>
		/// 全てのモデルのStatusのクリア
		/// </summary>
		public void ClearAllModelStatus()
		{
			// 全て消す
			foreach (ModelInfo model_info in m_modelinfos) {
				if (model_info == null) { continue; }
				if (model_info.control != null) {
					model_info.control.clearStatus();
				}
			}
		}

		/// <summary>
		/// 全てのモデルがキャンセル状態
		/// </summary>
		public void ClearAllCancelAction()
		{
			// 全て消す
			foreach (ModelInfo model_info in m_modelinfos) {
				if (model_info == null) { continue; }
				if (model_info.control != null) {
					model_info.control.CancelAction(false);
				}
			}
		}

		// 生存している味方を状態遷移（退避）
		public void ChangePlayerStepBack(List<BATTLE5_MEMBER_TYPE> damage_member_list)
		{
			// Covers player slots PLAYER_TOP through PLAYER_TOP + BATTLE5_USER_MAX - 1. Members in
			// damage_member_list, which must not be null, keep their current motion. Every other
			// player with a usable model steps back.
			for (int i = 0; i < Const.BATTLE5_USER_MAX; ++i) {
				BATTLE5_MEMBER_TYPE member_type = BATTLE5_MEMBER_TYPE.PLAYER_TOP + i;

				// 攻撃モーションを受けているキャラはスキップ
				if (damage_member_list.Contains(member_type)) { continue; }

				ModelInfo model_info = GetModelInfo(member_type);
				if (model_info == null) { continue; }
				model_info.control.ChangeStepBack(null);
			}
		}

		// 味方を状態遷移（戦闘）
		public void ChangePlayerStepIn()
		{
			// Same player range as the step-back loop, but with no exclusions.
			for (int i = 0; i < Const.BATTLE5_USER_MAX; ++i) {
				BATTLE5_MEMBER_TYPE member_type = BATTLE5_MEMBER_TYPE.PLAYER_TOP + i;

				ModelInfo model_info = GetModelInfo(member_type);
				if (model_info == null) { continue; }
				model_info.control.ChangeStepIn(null);
			}
		}


        // --------------------------------------------------------------------
        // class
        // --------------------------------------------------------------------
		/// <summary>
		/// モデル情報
		/// </summary>
		public class ModelInfo
		{
			/// <summary>
			/// キャラモデル
			/// </summary>
			public CharaModel chara_model;

			/// <summary>
			/// Transform
			/// </summary>
			public Transform transform{ get { return chara_model.transform; } }

			/// <summary>
			/// コントローラ
			/// </summary>
            public ModelControlBase control { get { return chara_model.control; } }

			/// <summary>
			/// アニメーションコントローラ
			/// </summary>
			public ModelAnimation model_anim { get { return control.modelAnimation; } }

			/// <summary>
			/// コンストラクタ
			/// </summary>
			public ModelInfo(CharaModel set_chara_model)
			{
				// ModelInfo keeps only the CharaModel reference. transform, control and model_anim
				// read through it on every access, so they throw once chara_model is null, as
				// DeleteModel leaves it.
				chara_model = set_chara_model;
			}

			/// <summary>
			/// 座標取得
			/// </summary>
			public Vector3 GetPosition()
			{
				return transform.position;
			}

			/// <summary>
			/// 座標設定
			/// </summary>
			public void SetPosition(Vector3 pos)
			{
				transform.position = pos;
			}

			/// <summary>
			/// 回転取得
			/// </summary>
			public Quaternion GetRotation()
			{
				return transform.rotation;
			}

			/// <summary>
			/// 回転設定
			/// </summary>
			public void SetRotation(Quaternion rot)
			{
				transform.rotation = rot;
			}

			/// <summary>
			/// 方向算出(自分のキャラモデルを基準に算出)
			/// </summary>
			public Quaternion CalcQuaternionDirectionToPositionXZ(Vector3 pos)
			{
				// The direction is computed from the model object, chara_model.model, rather than
				// from the transform property used by SetRotation.
				return StaticFunctionBattle.CalcQuaternionDirectionToPositionXZ(chara_model.model, pos);
			}

			/// <summary>
			/// ノードのTransform取得
			/// </summary>
			public Transform GetNodeTransform(string node_name)
			{
				// The node is looked up on the model object through a static helper, not through
				// model_anim's node list.
				return StaticFunctionAnimationEvent.GetNodeTransform(chara_model.model, node_name);
			}
		}

	}
}

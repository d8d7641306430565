/*
 * Lays out battle placement with visible markers: it loads a map, one enemy model and each player
 * model, then builds sphere markers under a "Root" object for the enemy, for each player's
 * position and enemy-attack point, and for each placement camera's position and target. Once set
 * up, each frame it either writes the marker positions into BattlePlacementManage or reads them
 * back from it. It then moves the models to the manager's positions and applies the chosen preview
 * camera. It also plays test actions through BattleActionMgr, with EndCallback handing completion
 * to a stored callback and resetting the models and camera.
 */
using UnityEngine;

namespace battle
{

/// <summary>
/// バトル配置設定
/// </summary>
public class BattlePlacementSetter : BattleFieldSetter
{

	/// <summary>
	/// Marker set for one player slot; player_point and enemy_point are children of player_root, so
	/// their local positions are offsets from it.
	/// </summary>
	[System.Serializable]
	private class PlayerInfo
	{
		public GameObject player_root = null;
		public GameObject player_point = null;
		public GameObject enemy_point = null;

		public PlayerInfo()
		{
		}
	}

	/// <summary>
	/// Marker set for one placement camera, laid out like PlayerInfo with camera_point and
	/// target_point under camera_root.
	/// </summary>
	[System.Serializable]
	private class CameraInfo
	{
		public GameObject camera_root = null;
		public GameObject camera_point = null;
		public GameObject target_point = null;

		public CameraInfo()
		{
		}
	}

	/// <summary>
	/// Kinds of test effect that playAttack can build; each one picks both the target side and the
	/// ResultCmd it sends.
	/// </summary>
	public enum ATTACK_TYPE
	{
		Damage,
		Heal,
		Buff,
		Debuff,
		Erase,
		Dispel,
	}

	private bool is_init = false;
	/// <summary>
	/// When false, Update stops syncing, so neither the markers nor the manager's data are
	/// overwritten.
	/// </summary>
	public bool update_able = true;
	public BattleCameraManage.CAMERA_TYPE camera_type;
	public int map_id;
	public string enemy_model_id = "emt_00134";
	/// <summary>
	/// Indexed by slot i, which OnStart maps to member type USER1 + i; player_costume_ids follows
	/// the same indexing.
	/// </summary>
	public ARTHUR_TYPE[] player_types = new ARTHUR_TYPE[(int)Const.BATTLE5_USER_MAX];
	public int[] player_costume_ids = new int[(int)Const.BATTLE5_USER_MAX];

	public float sphere_scale = 0.3f;
	public bool export_placement = true;

	private GameObject root_object = null;
	private GameObject enemy_object = null;
	private PlayerInfo[] player_list = new PlayerInfo[(int)Const.BATTLE5_USER_MAX];
	private CameraInfo[] camera_list = new CameraInfo[(int)BattlePlacementManage.PLACEMENT_CAMERA.Max];
	System.Action end_callback = null;

	int old_target_frame_rate = 60;
	public Transform[] target_transform = new Transform[(int)BattlePlacementManage.PLACEMENT_CAMERA.Max + 1];  //0番目はルートノード

	//-----------------------------------------------------
	/// <summary>
	/// 起動時処理
	/// </summary>
	//-----------------------------------------------------
	protected override void Awake()
	{
		base.Awake();
		// The current rate is saved before forcing 30, so that OnDestroy can put it back when this
		// object goes away.
		old_target_frame_rate = Application.targetFrameRate;
		Application.targetFrameRate = 30; // placementの構築・利用にかかわるレート。メモリ節約
	}

	//-----------------------------------------------------
	/// <summary>
	/// 破棄時処理
	/// </summary>
	//-----------------------------------------------------
	protected override void OnDestroy()
	{
		Application.targetFrameRate = old_target_frame_rate;
		base.OnDestroy();
	}

	//-----------------------------------------------------
	/// <summary>
	/// Quit時処理 
	/// </summary>
	//-----------------------------------------------------
	public void OnApplicationQuit() {
		// Dropping the stored callback on quit keeps a late EndCallback from running it.
		end_callback = null;
	}

	//-----------------------------------------------------
	/// <summary>
	/// スタート時処理
	/// </summary>
	//-----------------------------------------------------
	void Start()
	{
		//マネージャー準備
		if (BattlePlacementManage.instance != null)
		{
			// With a manager present, OnStart waits until SettingPlacement reports back. The ret
			// value is not checked, so OnStart runs whatever it reports; without a manager,
			// OnStart runs at once.
			BattlePlacementManage.instance.SettingPlacement((bool ret) =>
			{
				this.OnStart();
			});

		}
		else
		{
			this.OnStart();
		}
	}

	//-----------------------------------------------------
	/// <summary>
	/// スタート時処理
	/// </summary>
	//-----------------------------------------------------
	void OnStart()
	{
		// Everything that needs the map, including the models, the markers and the first import,
		// runs in the delegate passed to SettingMap.
		SettingActionManage();
		root_object = new GameObject("Root");
		SettingMap(map_id, delegate() {
			//カメラ起動
			this.SettingCamera(BattleCameraManage.CAMERA_TYPE.All);
			//モンスター起動
			this.SettingEnemy(BATTLE5_MEMBER_TYPE.ENEMY1, enemy_model_id, 0, null);
			TSingleton<BattleFxDataContainer>.Instance.initialize(null);

			//敵情報設定
			enemy_object = GameObject.CreatePrimitive(PrimitiveType.Sphere);
			enemy_object.transform.localScale *= sphere_scale;
			enemy_object.transform.parent = root_object.transform;
			enemy_object.name = "Enemy";

			//プレイヤー情報設定
			for (int i = 0; i < (int)Const.BATTLE5_USER_MAX; i++)
			{
				PlayerInfo info = new PlayerInfo();
				info.player_root = new GameObject("Player " + i);
				info.player_root.transform.parent = root_object.transform;

				info.player_point = GameObject.CreatePrimitive(PrimitiveType.Sphere);
				info.player_point.transform.localScale *= sphere_scale;
				info.player_point.transform.parent = info.player_root.transform;
				info.player_point.name = "Position";

				info.enemy_point = GameObject.CreatePrimitive(PrimitiveType.Sphere);
				info.enemy_point.transform.localScale *= sphere_scale;
				info.enemy_point.transform.parent = info.player_root.transform;
				info.enemy_point.name = "Enemy Attack";

				// Slot i drives member type USER1 + i, so slot 0 is USER1.
				BATTLE5_MEMBER_TYPE type = (BATTLE5_MEMBER_TYPE)((int)BATTLE5_MEMBER_TYPE.USER1 + i);
				SettingPlayer(type, player_types[i], player_costume_ids[i], null);

				player_list[i] = info;
			}


			//カメラ情報設定
			for (int i = 0; i < (int)BattlePlacementManage.PLACEMENT_CAMERA.Max; i++)
			{
				BattlePlacementManage.PLACEMENT_CAMERA camera = (BattlePlacementManage.PLACEMENT_CAMERA)i;
				CameraInfo info = new CameraInfo();
				// Each camera root is named after its PLACEMENT_CAMERA value, and index i in
				// camera_list matches that enum value.
				info.camera_root = new GameObject("Camera(" + camera.ToString() + ")");
				info.camera_root.transform.parent = root_object.transform;
				info.camera_point = GameObject.CreatePrimitive(PrimitiveType.Sphere);
				info.camera_point.transform.parent = info.camera_root.transform;
				info.camera_point.transform.localScale *= sphere_scale;
				info.camera_point.name = "Camera Position";

				info.target_point = GameObject.CreatePrimitive(PrimitiveType.Sphere);
				info.target_point.transform.parent = info.camera_root.transform;
				info.target_point.transform.localScale *= sphere_scale;
				camera_list[i] = info;
				info.target_point.name = "Camera Target";
			}

			//配置情報設定
			ImportPlacement();
			// Set only after the map has loaded and player_list and camera_list are filled, so
			// Update never reads empty entries.
			is_init = true;
		});

	}

	//-----------------------------------------------------
	/// <summary>
	/// 更新時処理
	/// </summary>
	//-----------------------------------------------------
	void Update()
	{
		if (!is_init) return;
		if (!update_able) return;

		// Export and import are exclusive in each frame. With export_placement true, dragged
		// markers become the manager's data; otherwise the manager's data repositions the markers.
		if (export_placement)
		{
			ExportPlacement();
		}
		else
		{
			ImportPlacement();
		}

		// Models follow the manager's positions in either mode, so they track marker edits in the
		// same frame those edits are exported.
		UpdateModelPlacement();

		if (BattleManageBase<BattleCameraManage>.instance != null)
		{
			//カメラをプレビュー確認
			BattleManageBase<BattleCameraManage>.instance.cameraType = camera_type;
		}

	}

	//-----------------------------------------------------
	/// <summary>
	/// 配置情報を取込
	/// </summary>
	//-----------------------------------------------------
	public void ImportPlacement()
	{
		// Needs the markers built in OnStart. Each player and camera root is reset to zero local
		// position, so the point markers alone carry the stored offsets. ExportPlacement adds the
		// root offset back, which folds a dragged root into its points on the next export.
		BattlePlacementManage manage = BattleManageBase<BattlePlacementManage>.instance;
		if (manage != null)
		{
			// The root takes a world position, and every other marker is local to it, so moving
			// the root moves the whole layout.
			root_object.transform.position = manage.root_position;
			enemy_object.transform.localPosition = manage.enemy_position;

			for (int i = 0; i < (int)Const.BATTLE5_USER_MAX; i++)
			{
				player_list[i].player_root.transform.localPosition = Vector3.zero;
				player_list[i].player_point.transform.localPosition = manage.player_list[i].player_position;
				player_list[i].enemy_point.transform.localPosition = manage.player_list[i].enemy_position;
			}

			for (int i = 0; i < (int)BattlePlacementManage.PLACEMENT_CAMERA.Max; i++)
			{
				camera_list[i].camera_root.transform.localPosition = Vector3.zero;
				camera_list[i].camera_point.transform.localPosition = manage.camera_list[i].camera_position;
				camera_list[i].target_point.transform.localPosition = manage.camera_list[i].target_position;
			}

		}

	}

	//-----------------------------------------------------
	/// <summary>
	/// 配置情報を書出
	/// </summary>
	//-----------------------------------------------------
	public void ExportPlacement()
	{
		BattlePlacementManage manage = BattleManageBase<BattlePlacementManage>.instance;
		if (manage != null)
		{
			manage.root_position = root_object.transform.position;
			manage.enemy_position = enemy_object.transform.localPosition;

			for (int i = 0; i < (int)Const.BATTLE5_USER_MAX; i++)
			{
				// Stored positions are root plus point, relative to Root. For a player root at
				// (1,0,0) with its point at (0,0,2), the stored player_position is (1,0,2).
				manage.player_list[i].player_position = player_list[i].player_root.transform.localPosition + player_list[i].player_point.transform.localPosition;
				manage.player_list[i].enemy_position = player_list[i].player_root.transform.localPosition + player_list[i].enemy_point.transform.localPosition;
			}

			for (int i = 0; i < (int)BattlePlacementManage.PLACEMENT_CAMERA.Max; i++)
			{
				Vector3 cameraPos = camera_list[i].camera_root.transform.localPosition + camera_list[i].camera_point.transform.localPosition;
				// The live camera is moved only when this camera's position actually changed, and
				// it is placed in world space at root_position plus the offset.
				if (manage.camera_list[i].camera_position != cameraPos)
				{
					//座標が操作された場合：外部の表示
					manage.camera_list[i].camera_position = cameraPos;
					if (BattleManageBase<BattleCameraManage>.instance != null)
					{
						GameObject cameraObject = BattleManageBase<BattleCameraManage>.instance.getCameraObject;
						if (cameraObject != null)
						{
							cameraObject.transform.position = manage.root_position + cameraPos;
						}
					}
				}
				manage.camera_list[i].target_position = camera_list[i].camera_root.transform.localPosition + camera_list[i].target_point.transform.localPosition;
			}

		}

	}

	//-----------------------------------------------------
	/// <summary>
	/// アクション情報を変更する
	/// </summary>
	//-----------------------------------------------------
	public bool ChangeActionInfo(BattleActionMgr.ActionInfo info, System.Action callback)
	{
		// Any running action is cancelled first. The new callback is stored only when
		// BattleActionMgr accepts the info, so a rejected change returns false without storing
		// callback.
		TSingleton<BattleActionMgr>.getInstance.CancelAction();
		if (!TSingleton<BattleActionMgr>.getInstance.ChangeActionInfo(info, EndCallback))
		{
			return false;
		}
		end_callback = callback;
		return true;
	}

	//-----------------------------------------------------
	/// <summary>
	/// アクションリストを変更する
	/// </summary>
	//-----------------------------------------------------
	public bool ChangeActionPlayList(string tag, System.Collections.Generic.List<string> list, System.Action callback)
	{
		// Stored after CancelAction, so an EndCallback fired by cancelling does not run or clear
		// the new callback.
		TSingleton<BattleActionMgr>.getInstance.CancelAction();
		end_callback = callback;
		return TSingleton<BattleActionMgr>.getInstance.ChangeActionPlayList(tag, list, EndCallback);
	}
	/// <summary>
	/// Variant that reports the outcome. A false return from ChangeActionPlayList calls
	/// callback(false) at once, and callback(true) comes from the end notification only when _res
	/// already holds true.
	/// </summary>
	public void ChangeActionPlayList(string tag, System.Collections.Generic.List<string> list, System.Action<bool> callback){
		bool _res = false;
		TSingleton<BattleActionMgr>.getInstance.CancelAction();
		_res = TSingleton<BattleActionMgr>.getInstance.ChangeActionPlayList(tag, list, () => {
			if(_res){
				callback(true);
			}
		});
		if(!_res){
			callback(false);
		}
	}

	//-----------------------------------------------------
	/// <summary>
	/// モデル座標の更新
	/// </summary>
	//-----------------------------------------------------
	private void UpdateModelPlacement()
	{
		// Runs only when both the model manager and the placement manager exist; models that are
		// missing are skipped one by one.
		if (BattleManageBase<BattleModelManage>.instance != null && BattleManageBase<BattlePlacementManage>.instance != null)
		{
			BattleModelManage.ModelInfo info = null;

			info = BattleManageBase<BattleModelManage>.instance.GetModelInfo(BATTLE5_MEMBER_TYPE.ENEMY1);
			if (info != null)
			{
				info.SetPosition(BattleManageBase<BattlePlacementManage>.instance.GetEnemyPosition());
			}

			for (int i = 0; i < (int)Const.BATTLE5_USER_MAX; i++)
			{
				BATTLE5_MEMBER_TYPE type = (BATTLE5_MEMBER_TYPE)((int)BATTLE5_MEMBER_TYPE.USER1 + i);
				info = BattleManageBase<BattleModelManage>.instance.GetModelInfo(type);
				if (info != null)
				{
					info.SetPosition(BattleManageBase<BattlePlacementManage>.instance.GetPlayerPosition(type));

					//リセットしなければずっと向いてしまう
					info.SetRotation(Quaternion.identity);

					//敵モンスターの場所を見る
					info.SetRotation(info.CalcQuaternionDirectionToPositionXZ(enemy_object.transform.localPosition));
				}
			}
		}

	}

	//-----------------------------------------------------
	/// <summary>
	/// アクションマネージャー準備
	/// </summary>
	//-----------------------------------------------------
	protected bool SettingActionManage()
	{
		// BattleActionMgr is initialized through Instance only when getInstance returns null, and
		// the method returns true in every case.
		if( TSingleton<BattleActionMgr>.getInstance == null )
		{
			TSingleton<BattleActionMgr>.Instance.initialize();
		}
		return true;
	}


	//-----------------------------------------------------
	/// <summary>
	/// アニメーション＆カメラ終了
	/// </summary>
	//-----------------------------------------------------
	void EndCallback()
	{
		if( end_callback != null )
		{
			// Cleared before the call, so each stored callback runs at most once per action and a
			// callback stored during the call is kept.
			System.Action callback = end_callback;
			end_callback = null;
			callback();
		}

		// After the stored callback, every loaded model goes back to its wait animation and the
		// preview camera type is applied again. Each finished action therefore leaves the scene in
		// its idle preview state.
		if( BattleManageBase<BattleModelManage>.instance != null )
		{
			foreach( BattleModelManage.ModelInfo info in BattleManageBase<BattleModelManage>.instance.modelinfos )
			{
				if( info != null && info.control != null )
				{
					info.control.playWaitAnimation(false);
				}
			}
		}

		//カメラをプレビュー確認
		if( BattleManageBase<BattleCameraManage>.instance != null )
		{
			BattleCameraManage.CameraInfo caminfo = new BattleCameraManage.CameraInfo();
			caminfo.type = camera_type;
			BattleManageBase<BattleCameraManage>.instance.ChangeCamera(caminfo);
		}
	}

	//-----------------------------------------------------
	/// <summary>
	/// なんかアニメ＆カメラを設定して再生するテスト
	/// </summary>
	//-----------------------------------------------------
	public void playAttack( ATTACK_TYPE attack_type, BATTLE5_MEMBER_TYPE member_type, DAMAGE_TYPE damage_type)
	{
		if( BattleManageBase<BattleModelManage>.instance == null )
		{
			return;
		}

		// For USER1 to USER4, Damage and Debuff hit ENEMY1, and every other type, Erase and Dispel
		// included, goes to BattleActionMgr's mp_action_member_type. For ENEMY1 to ENEMY4 the two
		// sides swap, and any other member_type leaves target unset.
		BATTLE5_MEMBER_TYPE target = BATTLE5_MEMBER_TYPE.NONE;
		switch( member_type )
		{
			case BATTLE5_MEMBER_TYPE.USER1:
			case BATTLE5_MEMBER_TYPE.USER2:
			case BATTLE5_MEMBER_TYPE.USER3:
			case BATTLE5_MEMBER_TYPE.USER4:
				switch (attack_type) {
					case ATTACK_TYPE.Damage: 
						case ATTACK_TYPE.Debuff:
						target = BATTLE5_MEMBER_TYPE.ENEMY1;
						break;
					case ATTACK_TYPE.Heal: 
						case ATTACK_TYPE.Buff:
					default:
						target = TSingleton<BattleActionMgr>.getInstance.mp_action_member_type;
						break;
				}
				break;
			case BATTLE5_MEMBER_TYPE.ENEMY1:
			case BATTLE5_MEMBER_TYPE.ENEMY2:
			case BATTLE5_MEMBER_TYPE.ENEMY3:
			case BATTLE5_MEMBER_TYPE.ENEMY4:
				switch (attack_type) {
					case ATTACK_TYPE.Damage: 
					case ATTACK_TYPE.Debuff:
						target = TSingleton<BattleActionMgr>.getInstance.mp_action_member_type; 
						break;
					case ATTACK_TYPE.Heal: 
					case ATTACK_TYPE.Buff:
					default:
						target = BATTLE5_MEMBER_TYPE.ENEMY1; 
						break;
				}
				break;
		}
		// A target still at the enum's zero value ends the test here without playing anything, as
		// does a target without a loaded model below.
		if (target == 0) { return;}

		BattleModelManage.ModelInfo info = BattleManageBase<BattleModelManage>.instance.GetModelInfo(target);
		if( info == null )
		{
			return;
		}

		// Each case sizes args by its command's matching MAX constant and fills the slots by
		// BATTLE5_ARG index, with OFC holding the target member type.
		ResultCmd resCmd = new ResultCmd();
		switch (attack_type) {
			case ATTACK_TYPE.Damage:
				resCmd.cmd = BATTLE5_RESULT_CMD.DMG;
				resCmd.args = new int[(int)BATTLE5_ARG.DMG_MAX];
				resCmd.args[(int)BATTLE5_ARG.OFC]		= (int)target;
				resCmd.args[(int)BATTLE5_ARG.ICM_DMG]	= 0;
				resCmd.args[(int)BATTLE5_ARG.IAA]		= -1;
				resCmd.args[(int)BATTLE5_ARG.IATT]		= 1;
				resCmd.args[(int)BATTLE5_ARG.EC]		= 0;
				resCmd.args[(int)BATTLE5_ARG.BL]		= 0;
				resCmd.args[(int)BATTLE5_ARG.NPA]		= 0;
				resCmd.args[(int)BATTLE5_ARG.NPD]		= 0;
				break;
			case ATTACK_TYPE.Heal:
				resCmd.cmd = BATTLE5_RESULT_CMD.HEAL;
				resCmd.args = new int[(int)BATTLE5_ARG.HEAL_MAX];
				resCmd.args[(int)BATTLE5_ARG.OFC]		= (int)target;
				resCmd.args[(int)BATTLE5_ARG.ICM_HEAL]	= 0;
				resCmd.args[(int)BATTLE5_ARG.UAA]		= 1;
				resCmd.args[(int)BATTLE5_ARG.UATT]		= 1;
				break;
			case ATTACK_TYPE.Buff:
				resCmd.cmd = BATTLE5_RESULT_CMD.BUFF;
				resCmd.args = new int[(int)BATTLE5_ARG.BUFF_MAX];
				resCmd.args[(int)BATTLE5_ARG.OFC] 	= (int)target;
				resCmd.args[(int)BATTLE5_ARG.BENM]	= 0;		//禁呪10-100（基本100で発動）
				resCmd.args[(int)BATTLE5_ARG.BT]	= 1;		//1バフ：効果上昇、2デバフ：効果減少
				resCmd.args[(int)BATTLE5_ARG.BC]	= 4;		//状態異常種類・・・1000-1300(攻撃、防御、速度、回復)
				resCmd.args[(int)BATTLE5_ARG.BCM]	= 1;		//状態異常変化度
				resCmd.args[(int)BATTLE5_ARG.BL]	= 0;
				resCmd.args[(int)BATTLE5_ARG.BR]	= 0;
				resCmd.args[(int)BATTLE5_ARG.BAA]	= 0;		//与ダメージ増減1~100%(サーバー計算用の0-100の値)
				resCmd.args[(int)BATTLE5_ARG.BATT]	= 0;		//被ダメージ増減1~100%(サーバー計算用の0-100の値)
				break;
			case ATTACK_TYPE.Debuff:
				resCmd.cmd = BATTLE5_RESULT_CMD.BUFF;
				resCmd.args = new int[(int)BATTLE5_ARG.BUFF_MAX];
				resCmd.args[(int)BATTLE5_ARG.OFC] 	= (int)target;
				resCmd.args[(int)BATTLE5_ARG.BENM]	= 100;		//禁呪10-100（基本100で発動）
				resCmd.args[(int)BATTLE5_ARG.BT]	= 2;		//1バフ：効果上昇、2デバフ：効果減少
				resCmd.args[(int)BATTLE5_ARG.BC]	= 4;		//状態異常種類・・・1000-1300(攻撃、防御、速度、回復)
				resCmd.args[(int)BATTLE5_ARG.BCM]	= 1;		//状態異常変化度
				resCmd.args[(int)BATTLE5_ARG.BL]	= 0;
				resCmd.args[(int)BATTLE5_ARG.BR]	= 0;
				resCmd.args[(int)BATTLE5_ARG.BAA]	= 0;		//与ダメージ増減1~100%(サーバー計算用の0-100の値)
				resCmd.args[(int)BATTLE5_ARG.BATT]	= 0;		//被ダメージ増減1~100%(サーバー計算用の0-100の値)
				break;
			case ATTACK_TYPE.Erase:
				// Erase and Dispel send the same BUFF_RELEASE command and differ only in their RCL
				// and RC values.
				resCmd.cmd = BATTLE5_RESULT_CMD.BUFF_RELEASE;
				resCmd.args = new int[(int)BATTLE5_ARG.BUFF_RELEASE_MAX];
				resCmd.args[(int)BATTLE5_ARG.OFC]	= (int)target;
				resCmd.args[(int)BATTLE5_ARG.URCM]	= 0;		//解除発動確率
				resCmd.args[(int)BATTLE5_ARG.RCL]	= 0;		//状態異常レベル1~100(サーバー側計算に使用する値)
				resCmd.args[(int)BATTLE5_ARG.RC]	= 2;		//解除する状態異常種類(デバフ解除)
				break;
			case ATTACK_TYPE.Dispel:
				resCmd.cmd = BATTLE5_RESULT_CMD.BUFF_RELEASE;
				resCmd.args = new int[(int)BATTLE5_ARG.BUFF_RELEASE_MAX];
				resCmd.args[(int)BATTLE5_ARG.OFC]	= (int)target;
				resCmd.args[(int)BATTLE5_ARG.URCM]	= 0;		//解除発動確率
				resCmd.args[(int)BATTLE5_ARG.RCL]	= 2;		//状態異常レベル1~100(サーバー側計算に使用する値)
				resCmd.args[(int)BATTLE5_ARG.RC]	= 0;		//解除する状態異常種類
				break;
			default:
				return;
		}

		ModelControlBase.DirectionData data = new ModelControlBase.DirectionData();
		data.member_type = target;
		data.res_cmd = resCmd;
		data.role_id = 0;
		// damage_type is passed as the motion number, and the chosen target's own model plays the
		// direction.
		data.motion_no = (int)damage_type;

		info.control.playDirection(data, null, null);
	}
}

}

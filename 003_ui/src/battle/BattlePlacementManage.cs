/*
 * Holds a battle layout read from a comma-separated text asset: a root point, an enemy offset,
 * per-slot player and enemy offsets, and per-slot camera setups. LoadPlacement, or
 * SettingPlacement with the stored placement_name, fetches the asset asynchronously, parses each
 * line into these fields and reports the outcome through a callback. The getters only return
 * loaded data after that callback has run with true. The getters add offsets to the root point and
 * remap member types so the local player always reads slot 0. SetDirectionPlayer and
 * SetDirectionEnemy turn models held by the model manager toward the computed positions.
 */
using UnityEngine;
using LitJson;

namespace battle
{
    [System.Serializable]
    public class BattlePlacementManage: BattleManageBase<BattlePlacementManage>
    {
        // 配置用CSV長ったらしいので略号
        public static string DIRECORY_NAME = "text/Placement";
        public static string FILE_TABLE_EXENTION = ".txt";
        /// <summary>
        /// Each line is split on this comma with empty fields dropped, so "Root,,1,2,3" parses the
        /// same as "Root,1,2,3", and a blank field shifts every later value one place left.
        /// </summary>
        public static string TEXT_SEPARATE = ",";// せっかくなのでダブルクォーテーションは無視する

        // 配置テキストに書かれているコマンド
        public enum PLACEMENT_COMMAND
        {
            Root,
            Enemy,
            Player,
            CameraInfo,
            /// <summary>
            /// None is both the not-found result and the loop bound in ConvertString2Command, so
            /// any new command must be declared before it.
            /// </summary>
            None
        }
        /// <summary>
        /// Matches a line's first field against the enum names by exact text: "Enemy" gives Enemy,
        /// while "enemy" or an unknown word gives None, which the parser's switch skips.
        /// </summary>
        public static PLACEMENT_COMMAND ConvertString2Command(string command)
        {
            for(int i = 0; i < (int)PLACEMENT_COMMAND.None; i++)
            {
                PLACEMENT_COMMAND check_command = (PLACEMENT_COMMAND)i;
                if (command.CompareTo(check_command.ToString()) == 0)
                {
                    return check_command;
                }
            }
            return PLACEMENT_COMMAND.None;
        }

        // 配置タイプ(テンション差で見た目が変わるやつ。飛び道具とか)
        public enum PLACEMENT_TYPE
        {
            Near,
            Far
        }
        /// <summary>
        /// Unknown or misspelled type names fall back to Far rather than failing.
        /// </summary>
        public static PLACEMENT_TYPE ConvertString2PlacementType(string command)
        {
            for (int i = 0; i < System.Enum.GetNames(typeof(PLACEMENT_TYPE)).Length; i++)
            {
                PLACEMENT_TYPE check_command = (PLACEMENT_TYPE)i;
                if (command.CompareTo(check_command.ToString()) == 0)
                {
                    return check_command;
                }
            }
            return PLACEMENT_TYPE.Far;
        }
        
        /// <summary>
        /// Player1 to Player4 must stay consecutive because GetCameraInfo adds a 0-based slot to
        /// Player1; Max sizes camera_list and names no entry.
        /// </summary>
        public enum PLACEMENT_CAMERA
        {
            All, Target, Select, Back, Room,
            Player1, Plyaer2, Player3, Player4,
            Matching,
            Max
        }

        // プレイヤーごとの配置詳細
        [System.Serializable]
        public class PlayerInfo
        {
            // 己の位置
            public Vector3 player_position;
            // 相手(敵)の位置
            public Vector3 enemy_position;

            public PlayerInfo()
            {
                player_position = Vector3.zero;
                enemy_position = Vector3.zero;
            }
        }

        // 配置テキスト名(アクション毎に変更かかる場合用)
        public string placement_name = string.Empty;
        // 配置の基点
        public Vector3 root_position = Vector3.zero;
        // 配置の敵分移動量
        public Vector3 enemy_position = Vector3.zero;
        // 配置の味方分
        public PlayerInfo[] player_list = new PlayerInfo[(int)Const.BATTLE5_USER_MAX];


		// カメラと対象ごとの配置詳細
		[System.Serializable]
		public class CameraInfo
		{
			// カメラ位置
			public Vector3 camera_position;
			// カメラが向いている先(注視先)
			public Vector3 target_position;
			//画角
			public float field_of_view;
			//クリップ面近距離
			public float near_clip;
			
			public CameraInfo()
			{
				camera_position = Vector3.zero;
				target_position = Vector3.zero;
				field_of_view = 0;
				near_clip = 0;
			}
		}
		/// <summary>
		/// There is one slot per PLACEMENT_CAMERA value below Max, and each stays null until a
		/// CameraInfo line with that index is read.
		/// </summary>
		public CameraInfo[] camera_list = new CameraInfo[(int)PLACEMENT_CAMERA.Max];

        /// <summary>
        /// Loads using placement_name, so that field must be set first; an empty name makes the
        /// callback report false at once.
        /// </summary>
        public void SettingPlacement( System.Action<bool> ret_callback)
        {
            LoadPlacement(this.placement_name, ret_callback);
        }

        /// <summary>
        /// Fields are only overwritten by lines present in the file and are never reset, so loading
        /// a second file layers its values over the first. The callback gets false for an empty
        /// name or a missing asset, and true after every line is parsed.
        /// </summary>
        public void LoadPlacement( string name , System.Action<bool> ret_callback )
        {
            // 文字が有るか
            if(string.IsNullOrEmpty(name) == true)
            {
                if( ret_callback != null )
                {
                    ret_callback(false);
                }

                return;
            }
            // ロード名
			string file_name = DIRECORY_NAME + "/" + name ;

            // ロード
            ServiceLocator<Loader>.getInstance.getFileAsync( AssetBundleDef.RESOURCE_TYPE.Other , file_name, file_name , 
                (UnityEngine.Object obj, string list_path ) => {
                // ロードチェック
                if(obj == null)
                {
					if( ret_callback != null )
					{
						ret_callback(false);
					}

					return;
                }

                // テキストファイルに変換
                TextAsset file = obj as TextAsset;
				// Splitting on both carriage-return and line-feed characters, with empty entries
				// removed, handles CRLF and LF files alike and skips blank lines.
				string[] lines = file.text.Split(System.Environment.NewLine.ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
				foreach (string line in lines) {
					string[] split = line.Split(TEXT_SEPARATE.ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);

					// Lines whose first field is not a known command fall through the switch and
					// are ignored.
					switch (ConvertString2Command (split [0])) {
					// 基点位置
					case PLACEMENT_COMMAND.Root:
						// Floats use the invariant culture, so "1.5" reads as one and a half
						// whatever the device locale; a Root line needs three numbers after the
						// command.
						root_position = new Vector3 (float.Parse (split [1], System.Globalization.CultureInfo.InvariantCulture), float.Parse (split [2], System.Globalization.CultureInfo.InvariantCulture), float.Parse (split [3], System.Globalization.CultureInfo.InvariantCulture));
						break;
					// 敵位置
					case PLACEMENT_COMMAND.Enemy:
						enemy_position = new Vector3 (float.Parse (split [1], System.Globalization.CultureInfo.InvariantCulture), float.Parse (split [2], System.Globalization.CultureInfo.InvariantCulture), float.Parse (split [3], System.Globalization.CultureInfo.InvariantCulture));
						break;
					// 味方位置
					case PLACEMENT_COMMAND.Player:
						// A Player line carries a slot index and then six floats, player xyz
						// followed by enemy xyz, e.g. "Player,0,1,0,-2,0,0,3"; an index outside 0
						// to BATTLE5_USER_MAX-1 skips the line.
						int player_no = int.Parse (split [1]);
						if (player_no >= 0 &&
						   player_no < (int)Const.BATTLE5_USER_MAX) {
							if (this.player_list [player_no] == null) {
								this.player_list [player_no] = new PlayerInfo ();
							}
							this.player_list [player_no].player_position = new Vector3 (float.Parse (split [2], System.Globalization.CultureInfo.InvariantCulture),
                                                                           float.Parse (split [3], System.Globalization.CultureInfo.InvariantCulture), float.Parse (split [4], System.Globalization.CultureInfo.InvariantCulture));
							this.player_list [player_no].enemy_position = new Vector3 (float.Parse (split [5], System.Globalization.CultureInfo.InvariantCulture),
                                                                          float.Parse (split [6], System.Globalization.CultureInfo.InvariantCulture), float.Parse (split [7], System.Globalization.CultureInfo.InvariantCulture));
						}
						break;
						//カメラと対象位置
					case PLACEMENT_COMMAND.CameraInfo:
						// A CameraInfo line carries a PLACEMENT_CAMERA index, camera xyz, target
						// xyz, field of view and near clip, ten fields in all; index 5, for
						// example, fills Player1.
						int cam_no = int.Parse (split [1]);
						if (cam_no >= 0 &&
							cam_no < (int)PLACEMENT_CAMERA.Max) {
							if (this.camera_list [cam_no] == null) {
								this.camera_list [cam_no] = new CameraInfo ();
							}
							this.camera_list [cam_no].camera_position = new Vector3 (float.Parse (split [2], System.Globalization.CultureInfo.InvariantCulture),
							                                                                 float.Parse (split [3], System.Globalization.CultureInfo.InvariantCulture), float.Parse (split [4], System.Globalization.CultureInfo.InvariantCulture));
							this.camera_list [cam_no].target_position = new Vector3 (float.Parse (split [5], System.Globalization.CultureInfo.InvariantCulture),
							                                                                float.Parse (split [6], System.Globalization.CultureInfo.InvariantCulture), float.Parse (split [7], System.Globalization.CultureInfo.InvariantCulture));
							this.camera_list [cam_no].field_of_view = float.Parse (split [8], System.Globalization.CultureInfo.InvariantCulture);
							this.camera_list [cam_no].near_clip = float.Parse (split [9], System.Globalization.CultureInfo.InvariantCulture);
						}
						break;
					}
				}
				if ( ret_callback != null ) {
					ret_callback (true);
				}
            }, null , false);
        }

        // 基点移動値取得
        public Vector3 GetRootPosition()
        {
            return this.root_position;
        }

        // プレイヤーの移動地点取得
        public Vector3 GetPlayerPosition( BATTLE5_MEMBER_TYPE player_type )
        {
            // Member types other than USER1 to USER4 get the root point alone.
            Vector3 position = this.GetRootPosition();

            switch( player_type )
            {
                case BATTLE5_MEMBER_TYPE.USER1:
                case BATTLE5_MEMBER_TYPE.USER2:
                case BATTLE5_MEMBER_TYPE.USER3:
                case BATTLE5_MEMBER_TYPE.USER4:
                    BATTLE5_MEMBER_TYPE myplayer_type = BattleDefs.getPlayerMemberType();
                    // Remaps the slot so the local player is slot 0. With the local type value at
                    // 3, value 3 gives 0, 1 gives 0+1=1, 2 gives 1+1=2, and 4 stays 3. The slot's
                    // PlayerInfo exists only if a Player line filled it.
                    int player_no = (int)player_type - 1;
                    if( myplayer_type > player_type )
                    {
                        player_no++;
                    }
                    else if( myplayer_type == player_type )
                    {
                        player_no = 0;
                    }
                    position += player_list[player_no].player_position;
                    break;
            }

            return position;
        }

        // 相手の移動値取得
        public Vector3 GetEnemyPosition()
        {
            return this.GetRootPosition() + enemy_position;
        }

        // プレイヤーの方向セット
        public bool SetDirectionPlayer(int player_no)
        {
            if (BattleManageBase<BattleModelManage>.instance == null)
            {
                return false;
            }
            if (player_no < 0 || player_no >= (int)Const.BATTLE5_USER_MAX)
            {
                return false;
            }

            // Player slot 0 maps to member type value 1, and that model turns to face the
            // root-plus-enemy point.
            BATTLE5_MEMBER_TYPE player_type = (BATTLE5_MEMBER_TYPE)(1 + player_no);
            BattleModelManage.ModelInfo info = BattleManageBase<BattleModelManage>.instance.GetModelInfo(player_type);
            if (info == null)
            {
                return false;
            }
            info.SetRotation(info.CalcQuaternionDirectionToPositionXZ(this.GetEnemyPosition()));

            return true;
        }

        // 相手の方向セット
        public bool SetDirectionEnemy()
        {
            // The enemy model turns toward the root only when its offset is non-zero, because at a
            // zero offset it stands on the root and has no direction to face; the method still
            // returns true in that case.
            Vector3 direction = (-1)*this.enemy_position;
            if (BattleManageBase<BattleModelManage>.instance == null)
            {
                return false;
            }
            BattleModelManage.ModelInfo info = BattleManageBase<BattleModelManage>.instance.GetModelInfo(BATTLE5_MEMBER_TYPE.ENEMY1);
            if (info == null)
            {
                return false;
            }
            if (direction.magnitude > 0f)
            {
                info.SetRotation(info.CalcQuaternionDirectionToPositionXZ(this.GetRootPosition()));
            }
            return true;
        }

        // カメラ情報の取得
        public CameraInfo GetCameraInfo(BattleCameraManage.CAMERA_TYPE type)
        {
            // Camera types with no case here, and Player while the acting member is the CPU,
            // return null.
            switch(type)
            {
            case BattleCameraManage.CAMERA_TYPE.All:
                return GetCameraInfo(PLACEMENT_CAMERA.All);
            case BattleCameraManage.CAMERA_TYPE.Target:
                return GetCameraInfo(PLACEMENT_CAMERA.Target);
            case BattleCameraManage.CAMERA_TYPE.Select:
                return GetCameraInfo(PLACEMENT_CAMERA.Select);
            case BattleCameraManage.CAMERA_TYPE.Back:
                return GetCameraInfo(PLACEMENT_CAMERA.Back);
            case BattleCameraManage.CAMERA_TYPE.Room:
                return GetCameraInfo(PLACEMENT_CAMERA.Room);
            case BattleCameraManage.CAMERA_TYPE.Player:
                if(TSingleton<BattleActionMgr>.getInstance.mp_action_member_type != BATTLE5_MEMBER_TYPE.CPU)
                {
                    BATTLE5_MEMBER_TYPE myplayer_type = BattleDefs.getPlayerMemberType();
                    // Applies the same slot remap as GetPlayerPosition to the acting member, so
                    // the local player's own turn uses Player1 and the others follow in slot
                    // order.
                    int player_no = (int)TSingleton<BattleActionMgr>.getInstance.mp_action_member_type - 1;
                    if (myplayer_type > TSingleton<BattleActionMgr>.getInstance.mp_action_member_type)
                    {
                        player_no++;
                    }
                    else if (myplayer_type == TSingleton<BattleActionMgr>.getInstance.mp_action_member_type)
                    {
                        player_no = 0;
                    }
                    PLACEMENT_CAMERA cam_type = (PLACEMENT_CAMERA)((int)PLACEMENT_CAMERA.Player1 + player_no);
                    return GetCameraInfo(cam_type);
                }
                break;
            case BattleCameraManage.CAMERA_TYPE.Matching:
                return GetCameraInfo(PLACEMENT_CAMERA.Matching);
            }
            return null;
        }

        public CameraInfo GetCameraInfo( PLACEMENT_CAMERA type )
        {
            // Only Max is turned away; every other value indexes camera_list directly and can
            // return a slot that no CameraInfo line filled.
            if( type != PLACEMENT_CAMERA.Max)
            {
                return camera_list[(int)type];
            }
            return null;
        }
    }
}

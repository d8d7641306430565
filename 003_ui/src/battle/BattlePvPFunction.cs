/*
 * Runs the PvP battle mode. Initialization fixes the player as USER1, seeds the battle from the
 * PvP start data and allocates per-battle report arrays. Setup is a chain of asynchronous
 * callbacks: plugin member setup, field container init, camera point, map and placement, then each
 * character in turn. Only the last success sets m_is_battle_setup_end and calls _battleStart. Any
 * load that reports false stops the chain, so the battle does not start. Manager singletons are
 * created only when absent and are released on release.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace battle
{
    public class BattlePvPFunction : BattleFunctionBase
    {
        #region Protected Field
        protected string[] m_input_cmds;
        protected int[] m_enemy_dead_bits;
        #endregion // Protected Field

        #region Public Method
        public override bool initialize( BATTLE5_MODE battle_mode, bool is_2d )
        {
            // The battle_mode argument is not used, so the base is always initialized with PVP.
            if( base.initialize( BATTLE5_MODE.PVP, is_2d ) == false ) return false;

            // プレイヤーのメンバータイプを設定
            BattleDefs.setPlayerMemberType( BATTLE5_MEMBER_TYPE.USER1 );

            // メンバーデータ設定
            TSingleton<BattleParamMgr>.getInstance.setupUserMemberdata();

            // アーサー固有の効果音を追加
            addSoundListArthur( ref m_sound_bind_list );

            // 引数からシードを設定
            TSingleton<BattleParamMgr>.getInstance.seed = TSingleton<PvPMgr>.getInstance.mp_pvp_start_data.seed;

            // 入力コマンド
            m_input_cmds = new string[ m_battle_count ];
            // There is one slot per battle (m_battle_count), written at the current battle index
            // by setReport and read through getInputCmds and getEnemyDeadBits.
            m_enemy_dead_bits = new int[ m_battle_count ];

            return true;
        }

        public override void release()
        {
            // Each manager is released only if an instance exists. The base release runs after all
            // of them.
            if( TSingleton<PvPModelMgr>.getInstance != null ) TSingleton<PvPModelMgr>.getInstance.release();
            if( TSingleton<CameraMgr>.getInstance != null ) TSingleton<CameraMgr>.getInstance.release();
            if( TSingleton<PvPMgr>.getInstance != null ) TSingleton<PvPMgr>.getInstance.release();
            if( TSingleton<PvPFieldContainer>.getInstance != null ) TSingleton<PvPFieldContainer>.getInstance.release();
            if( TSingleton<FieldGimmickContainer>.getInstance != null ) TSingleton<FieldGimmickContainer>.getInstance.release();

            base.release();
        }

        public override void battleEnd()
        {
            // When no battle is running nothing happens. Otherwise the plugin is ended before the
            // base ends the battle.
            if( m_is_battle == false ) return;

            TSingleton<BattlePluginMgr>.getInstance.End();

            base.battleEnd();
        }

        public override void setReport( string input_cmd, int enemy_dead_bit )
        {
            // If the arrays are missing or the index is past their length, the report is dropped.
            // For example, with m_battle_count 3 a report at index 3 is ignored.
            if( m_input_cmds == null ) return;
            if( m_battle_idx >= m_input_cmds.Length ) return;
            if( m_enemy_dead_bits == null ) return;
            if( m_battle_idx >= m_enemy_dead_bits.Length ) return;
            // Trailing NUL characters are trimmed, so "abc\0\0" is stored as "abc".
            m_input_cmds[ battle_idx ] = input_cmd.TrimEnd( '\0' );
            m_enemy_dead_bits[ battle_idx ] = enemy_dead_bit;
        }

        public override void updateReport()
        {
            if( m_is_battle == false ) return;
            // A report is requested from the plugin only while a battle is running and the plugin
            // exists.
            if( TSingleton<BattlePluginMgr>.getInstance == null ) return;

            TSingleton<BattlePluginMgr>.getInstance.Report();
        }

        public override string[] getInputCmds()
        {
            return m_input_cmds;
        }

        public override int[] getEnemyDeadBits()
        {
            return m_enemy_dead_bits;
        }

        public override bool isGameEnd()
        {
            if( TSingleton<BattleParamMgr>.getInstance == null ) return false;
            // Returns false when there is no param manager.
            return TSingleton<BattleParamMgr>.getInstance.is_end == true ? true : false;
        }
        #endregion // Public Method

        #region Protected Method
        protected override void cbBattleSetup()
        {
            // User, NPC AI and field skill are set only for the first battle. Enemy and hand are
            // set for every battle. A false from any step returns early, so m_is_battle_setup_end
            // stays false.
            if( battle_idx == 0 ) {
                // ユーザー
                if( TSingleton<BattlePluginMgr>.getInstance.UserSet() == false ) return;

                // NPC-AI
                if( TSingleton<BattlePluginMgr>.getInstance.NpcAISet() == false ) return;

                // フィールドスキル
                if( TSingleton<BattlePluginMgr>.getInstance.FieldSkillSet() == false ) return;
            }

            // エネミー
            if( TSingleton<BattlePluginMgr>.getInstance.EnemySet() == false ) return;

            // 手持ち
            if( TSingleton<BattlePluginMgr>.getInstance.HandSet() == false ) return;

            // フィールド・ランキングコンテナ
            TSingleton<PvPFieldContainer>.getInstance.initialize(
                delegate ( bool res_container )
                {
                    // Object creation starts only from the field container's initialize callback.
                    createObjec(
                        delegate ( bool res )
                        {
                            if( res == true ) {
                                // The flag is set before _battleStart because that method checks
                                // it.
                                m_is_battle_setup_end = true;
                                _battleStart();
                            }
                        }
                    );
                }
            );
        }

        public override void _battleStart()
        {
            // Returns early until both the preload and the setup flags are set, so calling it
            // sooner has no effect.
            if( m_is_preload_end == false ) return;
            if( m_is_battle_setup_end == false ) return;

            base._battleStart();

            TSingleton<BattlePluginMgr>.getInstance.Start();
        }

        protected override bool createMgrInstance()
        {
            // Each singleton is created only if absent, so a repeat call keeps existing instances.
            // The damage manager exists only in 3D.
            if( TSingleton<BattleParamMgr>.getInstance == null ) TSingleton<BattleParamMgr>.Instance.initialize( battle_mode );
            if( TSingleton<BattleResultCmdMgr>.getInstance == null ) TSingleton<BattleResultCmdMgr>.Instance.initialize( battle_mode, is_2d );
            if( is_2d == false && TSingleton<BattleDamageMgr>.getInstance == null ) TSingleton<BattleDamageMgr>.Instance.initialize();
            if( TSingleton<BattleDirectionMgr>.getInstance == null ) TSingleton<BattleDirectionMgr>.Instance.initialize( battle_mode, is_2d );

            if( TSingleton<PvPModelMgr>.getInstance == null ) TSingleton<PvPModelMgr>.Instance.initialize();

            // The PvP camera control is registered and activated only when the camera manager is
            // first created. loadCameraPoint casts the active control to PvPCameraControl and
            // relies on this.
            if( TSingleton<CameraMgr>.getInstance == null ) {
                TSingleton<CameraMgr>.Instance.initialize();
                TSingleton<CameraMgr>.getInstance.addCameraControl( "PvPCamera", new PvPCameraControl() );
                TSingleton<CameraMgr>.getInstance.setCameraControl( "PvPCamera" );
            }

            // The containers are first initialized here with no callback. cbBattleSetup
            // initializes the field container again with a callback that continues the load chain.
            if( TSingleton<PvPFieldContainer>.getInstance == null ) TSingleton<PvPFieldContainer>.Instance.initialize( null );
            if( TSingleton<PvPRankContainer>.getInstance == null ) TSingleton<PvPRankContainer>.Instance.initialize( null );
            if( TSingleton<FieldGimmickContainer>.getInstance == null ) TSingleton<FieldGimmickContainer>.Instance.initialize( null );

            return true;
        }

        protected void createObjec( System.Action<bool> end_callback )
        {
            // Steps run in the order camera, map, characters. Each one starts only from the
            // previous step's success callback.
            loadCameraPoint(
                delegate ( bool res_cam )
                {
                    if( res_cam == false ) {
                        end_callback( false );
                        return;
                    }
                    loadMap(
                        delegate ( bool res_map )
                        {
                            if( res_map == false ) {
                                end_callback( false );
                                return;
                            }

                            loadCharacter( end_callback );
                        }
                    );
                }
            );
        }

        protected void loadCameraPoint( System.Action<bool> end_callback )
        {
            // The cast assumes the active control is the PvPCameraControl that createMgrInstance
            // set.
            PvPCameraControl cam_cont = ( PvPCameraControl )TSingleton<CameraMgr>.getInstance.mp_active_camera_control;
            cam_cont.loadCameraPoint( "target", "Resources/text/Placement/PvP/Camera/target",
                delegate ( bool res_camp )
                {
                    if( res_camp == false ) {
                        end_callback( false );
                        return;
                    }
                    // The camera moves to the "target" point only after that point has loaded.
                    cam_cont.moveCameraPoint( "target", 0.0f );
                    end_callback( true );
                }
            );
        }

        protected void loadMap( System.Action<bool> end_callback )
        {
            PvPFieldCsvData pvp_field_data = TSingleton<PvPFieldContainer>.getInstance.getData(
                                TSingleton<PvPMgr>.getInstance.mp_pvp_start_data.fieldid );
            // The field id from the PvP start data picks the map. When the container has no data
            // for that id, map id 1000 is used.
            TSingleton<PvPModelMgr>.getInstance.createMap( pvp_field_data == null ? 1000 : pvp_field_data.map_id,
                delegate ( bool res )
                {
                    if( res == false ) {
                        end_callback( false );
                        return;
                    }
                    // The "default" placement is loaded only after the map has been created.
                    TSingleton<PvPModelMgr>.getInstance.loadPlacementData( "default",
                        delegate ( bool res_plac )
                        {
                            if( res_plac == false ) {
                                end_callback( false );
                                return;
                            }
                            end_callback( true );
                        }
                    );
                }
            );
        }

        /// <summary>
        /// Character loading starts from USER1 and walks the enum one type at a time until it
        /// reaches a type outside the member cases.
        /// </summary>
        protected void loadCharacter( System.Action<bool> end_callback )
        {
            loadCharacter( BATTLE5_MEMBER_TYPE.USER1, end_callback );
        }

        /// <summary>
        /// Characters load one at a time. The next type is requested only from the previous
        /// createPlayer callback, and the first failure ends the chain with false.
        /// </summary>
        protected void loadCharacter( BATTLE5_MEMBER_TYPE member_type, System.Action<bool> end_callback )
        {
            switch( member_type ) {
                case BATTLE5_MEMBER_TYPE.USER1:
                case BATTLE5_MEMBER_TYPE.USER2:
                case BATTLE5_MEMBER_TYPE.USER3:
                case BATTLE5_MEMBER_TYPE.USER4:
                case BATTLE5_MEMBER_TYPE.ENEMY1:
                case BATTLE5_MEMBER_TYPE.ENEMY2:
                case BATTLE5_MEMBER_TYPE.ENEMY3:
                case BATTLE5_MEMBER_TYPE.ENEMY4:
                {
                    MemberData md = TSingleton<BattleParamMgr>.getInstance.getMemberData( member_type );
                    ARTHUR_TYPE arthur_type = md.arthur.user_data.arthur_type;
                    int costume_id = md.arthur.user_data.costume_id;
                    // The member type is passed for both of the first two arguments. Arthur type
                    // and costume come from the member's user data.
                    TSingleton<PvPModelMgr>.getInstance.createPlayer( member_type, member_type, arthur_type, costume_id,
                        delegate ( bool res )
                        {
                            if( res == false ) {
                                end_callback( false );
                                return;
                            }

                            member_type++;
                            loadCharacter( member_type, end_callback );
                        }
                    );
                }
                break;

                default:
                {
                    // Reaching a type outside the listed cases means every listed member has
                    // loaded, so the chain ends with true.
                    end_callback( true );
                }
                break;
            }
        }

        #endregion // Protected Method
    }
}

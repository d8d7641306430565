/*
 * Runs PvP battle result commands and their named command groups. The TURN command is applied
 * directly; every other command goes to the base. The start and end of each known group notify the
 * direction manager and set the wait flags that hold command processing for direction. Once
 * direction ends with no group open, the next plugin phase is requested. If the player's member
 * has died, a living user member takes over first, chosen automatically or by the user through a
 * window.
 */
using System;
using UnityEngine;

namespace battle
{
    public class BattleResultCmdPvPFunction : BattleResultCmdFunctionBase
    {
        #region Private & Protected Method
        protected override void execResultCmd( ResultCmd res_cmd )
        {
            if( res_cmd == null ) return;

            switch( res_cmd.cmd ) {
                case BATTLE5_RESULT_CMD.TURN:
                {
                    // The first argument becomes the current turn number.
                    TSingleton<BattleParamMgr>.getInstance.turn = res_cmd.args[ 0 ];
                }
                break;

                default:
                {
                    base.execResultCmd( res_cmd );
                }
                break;
            }
        }

        protected override void execResultCmdGrpStart()
        {
            // The base runs first, then the PvP group name selects the notification.
            base.execResultCmdGrpStart();

            switch( m_res_cmd_grp_name ) {
                case "battle5_api_pvp_start":
                {
                    TSingleton<BattleDirectionMgr>.getInstance.notifyBattleStart();
                }
                break;

                case "battle5_api_pvp_turn_phase":
                {
                    TSingleton<BattleParamMgr>.getInstance.notifyTurnPhase();

                    // TURN is applied first so that the check below sees the new turn. COST is
                    // applied only when turn is 1 or less, so turn 1 applies it and turn 2 does
                    // not.
                    extractExec( BATTLE5_RESULT_CMD.TURN, false, false );
                    if( TSingleton<BattleParamMgr>.getInstance.turn <= 1 ) {
                        extractExec( BATTLE5_RESULT_CMD.COST, false, false );
                    }

                    // The wait flag is set before the direction manager is told about the turn
                    // phase.
                    m_wait_direction = true;
                    TSingleton<BattleDirectionMgr>.getInstance.notifyTurnPhase();
                }
                break;

                case "battle5_api_pvp_user_phase":
                {
                    m_wait_direction = true;
                    TSingleton<BattleDirectionMgr>.getInstance.notifyUserPhase();
                }
                break;

                case "battle5_api_pvp_user_attack":
                {
                    // This clears the ignore flag that the end of the user phase group set, so the
                    // attack direction is waited for again.
                    m_ignore_wait_direction = false;
                    m_wait_direction = true;
                    TSingleton<BattleDirectionMgr>.getInstance.notifyUserAttack();
                }
                break;
            }
        }

        protected override void execResultCmdGrpEnd()
        {
            base.execResultCmdGrpEnd();

            switch( m_last_res_cmd_grp_name ) {
                case "battle5_api_pvp_turn_phase":
                {
                    m_wait_direction = true;
                    TSingleton<BattleDirectionMgr>.getInstance.notifyTurnPhaseEnd();
                }
                break;

                case "battle5_api_pvp_user_phase":
                {
                    // Setting the ignore flag when input starts lets commands continue without
                    // waiting for direction during user input.
                    m_ignore_wait_direction = true;
                    TSingleton<BattleDirectionMgr>.getInstance.notifyInputStart();
                }
                break;

                case "battle5_api_pvp_user_attack":
                {
                    m_wait_direction = true;
                    TSingleton<BattleDirectionMgr>.getInstance.notifyUserAttackEnd();
                }
                break;
            }
        }

        protected override void execDirectionEnd()
        {
            if( TSingleton<BattleMgr>.getInstance.is_battle == false ) return;
            // Continues only when no command group is open, meaning the group name is null or
            // empty.
            if( string.IsNullOrEmpty( m_res_cmd_grp_name ) == false ) return;

            // When the battle has ended, only the end notification is sent. The phase switch below
            // runs only when the battle has neither ended nor is continuing.
            if( TSingleton<BattleParamMgr>.getInstance.is_end == true ) {
                TSingleton<BattleDirectionMgr>.getInstance.notifyBattleEnd();
            }

            if( TSingleton<BattleParamMgr>.getInstance.is_end == false && TSingleton<BattleParamMgr>.getInstance.is_continue == false ) {
                switch( m_last_res_cmd_grp_name ) {
                    case "battle5_api_pvp_turn_phase":
                    {
                        // After turn phase direction, the user phase is requested.
                        TSingleton<BattlePluginMgr>.getInstance.UserPhase();
                    }
                    break;

                    case "battle5_api_pvp_user_attack":
                    {
                        // 自分が戦闘不能かどうかを調べる
                        MemberData player_data = TSingleton<BattleParamMgr>.getInstance.getMemberData( BattleDefs.getPlayerMemberType() );
                        // A dead player needs a replacement before the next turn. A living player,
                        // or no player data, goes straight to TurnPhase.
                        if( player_data != null && player_data.isDead() == true ) {
                            // 戦闘不能の場合
                            if( ui.battle.AutoBtn.Instance != null && ui.battle.AutoBtn.Instance.is_auto == true ) {
                                // オートの場合
                                for( BATTLE5_MEMBER_TYPE type = BATTLE5_MEMBER_TYPE.USER1; type <= BATTLE5_MEMBER_TYPE.USER4; type++ ) {
                                    if( BattleDefs.isPlayerMemberType( type ) == true ) continue;
                                    MemberData member_data = TSingleton<BattleParamMgr>.getInstance.getMemberData( type );
                                    if( member_data == null ) continue;
                                    if( member_data.isDead() == true ) continue;
                                    ui.battle.ArthurPanelSet.Instance.changePlayer( type );
                                    break;
                                }
                                TSingleton<BattlePluginMgr>.getInstance.TurnPhase();
                            } else {
                                // オートでない場合
                                // 操作カードを引いて、戦闘不能の場合
                                TSingleton<ScreenEffectMgr>.getInstance.createWall();
                                UIMgr.create2DAsync( "Cmn_PvpWindow01", Global.getAnchor( Global.ANCHOR.C ).transform,
                                    delegate ( GameObject obj ) {
                                        TSingleton<ScreenEffectMgr>.getInstance.clearCreateWall();
                                        ui.cmn.CmnWindow01 win = obj.GetComponent<ui.cmn.CmnWindow01>();
                                        win.setMsg( StrTable.getString( StrTable.MAIN_ID.PVP, 40 ));
                                        win.Open();

                                        // The user picks a target panel. Closing the window then
                                        // runs, after the close animation, the window component's
                                        // destroy, the player change and TurnPhase, in that order.
                                        ui.battle.ArthurPanelSet.Instance.setTargetChangePlayer( ui.battle.ArthurPanelBase.TARGET_STATE.ON,
                                            delegate ( BATTLE5_MEMBER_TYPE member_type ) {
                                                win.endedCloseAnimationFunc += delegate () {
                                                    UnityEngine.Object.Destroy( win );
                                                    ui.battle.ArthurPanelSet.Instance.changePlayer( member_type );
                                                    TSingleton<BattlePluginMgr>.getInstance.TurnPhase();
                                                };
                                                win.Close();
                                            }
                                        );
                                    }
                                );
                            }
                        } else {
                            // Here the player's member is alive or has no data, so the next turn
                            // phase is requested directly.
                            TSingleton<BattlePluginMgr>.getInstance.TurnPhase();
                        }
                    }
                    break;
                }
            }
        }
        #endregion // Private & Protected Method
    }
}

/*
 * Adds PvP behaviour on top of the base battle direction. It puts the PvP script folder first in
 * the parent's lookup paths and forwards card-play, input and direction-end events to the battle
 * plugin manager as PvP turn steps. At the first battle it binds each user slot's panel to that
 * slot's member data. When the end direction finishes, it fills the result manager's temporary
 * info, saves PvP data and sends the PvP end.
 */
using System;
using UnityEngine;

public class BattleDirectionExtendPvP : BattleDirectionExtendBase
{
    #region Public Method
    public override bool initialize( BattleDirectionBase parent, bool is_2d )
    {
        if( base.initialize( parent, is_2d ) == false ) return false;

        // Inserting at index 0 puts this folder ahead of the paths the base added, so PvP scripts
        // are found first. is_2d picks the 2D or the 3D folder.
        m_parent.head_path_list.Insert( 0, ( is_2d == false ) ? "script/battle/3d/pvp/" : "script/battle/2d/pvp/" );

        return true;
    }

    public override void notifyCardPlay()
    {
        TSingleton<battle.BattlePluginMgr>.getInstance.UserCardPlay();
    }

    public override void notifyCardPlayAuto()
    {
        battle.MemberData player_data = TSingleton<battle.BattleParamMgr>.getInstance.getPlayerMemberData();
        // With no decided hands, the plugin chooses cards itself. Otherwise the cards already
        // decided are played as a normal user card play.
        if( player_data.user.hand_data.decide_hands.Count <= 0 ) {
            TSingleton<battle.BattlePluginMgr>.getInstance.UserAutoCardPlay();
        } else {
            TSingleton<battle.BattlePluginMgr>.getInstance.UserCardPlay();
        }
    }

    public override void cbBattleStartDirectEnd()
    {
        TSingleton<battle.BattlePluginMgr>.getInstance.TurnPhase();
    }

    public override void cbBattleEndDirectEnd()
    {
        // Every end type except ENEMY_WIN is reported as a win.
        bool is_win = ( TSingleton<battle.BattleParamMgr>.getInstance.end_type == battle.BATTLE_END_TYPE.ENEMY_WIN ) ? false : true;

        //---------------------------------

        m_is_nextbattle = false;
        // リザルト要求
        ResultMgr result_mgr = TSingleton<ResultMgr>.getInstance;
        // The result is keyed by the battle uid from the PvP start data.
        result_mgr.temp_info.battle_id = TSingleton<PvPMgr>.getInstance.mp_pvp_start_data.btluid;
        result_mgr.temp_info.is_win = is_win;

        // These are the per-battle command strings that BattlePvPFunction.setReport stores,
        // indexed by battle.
        result_mgr.temp_info.input_cmds = TSingleton<battle.BattleMgr>.getInstance.function.getInputCmds();

        // Saving happens before PvPEndSend is called.
        TSingleton<SaveDataMgr>.getInstance.savePvP();

        result_mgr.PvPEndSend();
    }

    public override void cbActionDirectEnd()
    {
        // An attack is requested only after user input has ended and every panel reports all of
        // its cards played. In any other case the end of an action direction does nothing here.
        if( m_parent.step == BattleDirectionBase.STEP.USER_PHASE_INPUTEND ) {
            if( ui.battle.ArthurPanelSet.Instance.isAllCardPlay() == true ) {
                TSingleton<battle.BattlePluginMgr>.getInstance.UserAttack();
            }
        }
    }

    public override void battleStart()
    {
        // Panels are set up only for battle index 0, so later battles keep them as they are.
        if( TSingleton<battle.BattleMgr>.getInstance.battle_idx == 0 ) {
            for( int idx = 0; idx < Const.BATTLE5_USER_MAX; idx++ ) {
                // The slot index is added to USER1, so idx 2 gives USER1 + 2 and is read together
                // with arthurpanels[2]. Panel order must match member order.
                BATTLE5_MEMBER_TYPE type = ( BATTLE5_MEMBER_TYPE )( BATTLE5_MEMBER_TYPE.USER1 + idx );
                ui.battle.ArthurPanelBase panel = ui.battle.ArthurPanelSet.Instance.arthurpanels[ idx ];
                battle.MemberData member_data = TSingleton<battle.BattleParamMgr>.getInstance.getMemberData( type );
                // A slot with no member data is skipped, so its panel is neither initialized,
                // moved in nor shown.
                if( member_data == null ) continue;

                switch( panel.getPanelType() ) {
                    case ui.battle.ArthurPanelBase.PANEL_TYPE.SELF: {
                        ui.battle.ArthurPanel arthur_panel = ( ui.battle.ArthurPanel )panel;
                        arthur_panel.initialize( type, member_data );
                    }
                    break;

                    case ui.battle.ArthurPanelBase.PANEL_TYPE.MEMBER: {
                        ui.battle.ArthurMemberPanel arthur_panel = ( ui.battle.ArthurMemberPanel )panel;
                        arthur_panel.initialize( type, member_data );
                        // Member panels are always marked as NPC.
                        arthur_panel.setPlayerType( ui.battle.ArthurMemberPanel.PLAYER_TYPE.NPC );
                    }
                    break;
                }
                panel.inout( true );
                panel.show( true );
            }
        }
        m_is_nextbattle = false;
    }

    public override void inputStart()
    {
        // At the start of input, CPU card play is triggered at once.
        TSingleton<battle.BattlePluginMgr>.getInstance.CPUCardPlay();
    }

    public override void showUI( bool is_show )
    {
        // Only the enemy set object is toggled. Other UI is moved in and out through inoutUI.
        ui.battle.EnemySet.Instance.gameObject.SetActive( is_show );
    }

    public override void inoutUI( bool is_in )
    {
        ui.battle.Diagram.Instance.inout( is_in );
        ui.battle.AutoBtn.Instance.inout( is_in );
        ui.battle.RetireBtn.Instance.inout( is_in );
    }
    #endregion // Public Method
}

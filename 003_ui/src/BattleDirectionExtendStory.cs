/*
 * Story battle variant of the solo handler. It adds the story script path ahead of the solo one
 * and records the story battle id and intro mode at setup, which it uses to pick NPC event
 * scripts. At battle end it reports the outcome to the story manager instead of saving and sending
 * solo results.
 */
using proto;
using battle;
using ui.battle;
using UnityEngine;

/**
 *  @brief  components/battle
 */
public class BattleDirectionExtendStory : BattleDirectionExtendSolo
{

	//  --------------------------------------------------
    //  --------------------------------------------------
	//  変数
	private int		m_btl_id	= -1;
	private bool	m_is_tutorial = false;


	//  --------------------------------------------------
    //  --------------------------------------------------
	/**
	 *	@brief	初期化
	 *	@param	is_2d	演出モード
	 */
	public override bool initialize( BattleDirectionBase parent, bool is_2d )
	{
		if( !base.initialize( parent, is_2d ) ){
			return false;
		}

		// The solo override has already inserted its prefix, so the list starts with the story
		// prefix and then the solo prefix, e.g. "script/battle/2d/story/" then
		// "script/battle/2d/solo/".
		m_parent.head_path_list.Insert( 0, !is_2d ? "script/battle/3d/story/" : "script/battle/2d/story/" );
		StoryBattleCsvData csv_data = (TSingleton<StoryMgr>.getInstance == null) ? null : TSingleton<StoryMgr>.getInstance.btl_csvdata;
		// Stays -1 when there is no story manager or no battle csv data. That -1 is passed to NPC
		// event lookups and also skips the story result report.
		m_btl_id = (csv_data == null) ? -1 : csv_data.id;
		m_is_tutorial = TSingleton<GameMgr>.getInstance.intro_mode;

		return true;
	}


	//  --------------------------------------------------
    //  --------------------------------------------------
	/**
	 *  @brief  NPCイベント用のスクリプタ読み込み
	 */
	public override Scriptor loadNPCEventScriptor()
	{
		//  読み込み
		Scriptor s = TSingleton<NPCEventMgr>.getInstance.play( NPCEventMgr.EVENT_TYPE.STORYBATTLE, m_btl_id, m_is_tutorial, TSingleton<BattleParamMgr>.getInstance.turn, m_parent.step );
		return s;
	}

	//  終了演出終了
	public override void cbBattleEndDirectEnd()
	{
		// Unlike the solo override, this never raises the next-battle flag, so isNextBattle stays
		// false after initialize.
		bool is_master_win = TSingleton<BattleParamMgr>.getInstance.end_type != BATTLE_END_TYPE.ENEMY_WIN;
		//	ストーリー戦闘に戦闘終了を通知 (a battle with no story battle, the simulator's, stays on its scene)
		if( m_btl_id >= 0 ) TSingleton<StoryMgr>.getInstance.onStoryBattleResult( is_master_win );
	}

	//  戦闘開始
	public override void battleStart()
	{
		BattleParamMgr paramMgr = TSingleton<BattleParamMgr>.getInstance;
		// Same first-battle panel setup as the solo handler, but without the continue window, the
		// item message UI or the next-battle reset.
		if( TSingleton<BattleMgr>.getInstance.battle_idx == 0 ){
			//	パネルデータの初期化
			for( int i = 0; i < Const.BATTLE5_USER_MAX; ++i )
			{
				BATTLE5_MEMBER_TYPE type = (BATTLE5_MEMBER_TYPE)(1+i);
				ArthurPanelBase panel    = ArthurPanelSet.Instance.arthurpanels[i] as ArthurPanelBase;
				MemberData md            = paramMgr.getMemberData( type );
				if( md == null ){
					continue;
				}
				switch(panel.getPanelType())
				{
					case ArthurPanelBase.PANEL_TYPE.SELF:
						{
							ArthurPanel self	= panel as ArthurPanel;
							self.initialize( type, md );
						}
						break;
					case ArthurPanelBase.PANEL_TYPE.MEMBER:
						{
							ArthurMemberPanel member = panel as ArthurMemberPanel;
							member.initialize( type, md );
							member.setPlayerType( ArthurMemberPanel.PLAYER_TYPE.NPC );
						}
						break;
				}
				panel.inout(true);
				panel.show(true);
			}
		}
	}

	//  バトルUIイン・アウト設定
	public override void inoutUI( bool is_in )
	{
		// Only the diagram slides in or out; the auto and retire buttons are left as they are.
		Diagram.Instance.inout( is_in );
	}
}

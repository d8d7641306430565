/*
 * Pause window for solo battles and team-battle lobbies, reachable through the static Instance set
 * in DoInitialize. In SOLOBATTLE mode, DoOpen freezes Time.timeScale and the script manager, and
 * onBackClick restores the saved values. TEAMBATTLE mode only fills the stage labels.
 * onRetireClick hands over to CmnWindowRetire, creating it on first use; that window's back button
 * reopens this one.
 */
using UnityEngine;
using proto;

namespace ui
{
	namespace cmn
	{
		////////////////////////////////////////////////////////////////////////////////////////
		// クラス
		public class CmnWindowPause : CmnWindowBase
		{

			public enum MODE
			{
				SOLOBATTLE,		// バトルシーン専用
				TEAMBATTLE,		// チームバトル大部屋用
			}

			protected static CmnWindowPause				m_instance		= null;

			[SerializeField]
			private UILabel								m_stage_lbl		= null;		// ステージ表示
			[SerializeField]
			private UILabel								m_floor_lbl		= null;		// 階層表示
			[SerializeField] 
			private UILabel								m_evnum_l_lbl	= null;		// イベント残り回数表示
			[SerializeField] 
			private UILabel								m_evnum_r_lbl	= null;		// イベント残り回数表示
			[SerializeField] 
			private UILabel								m_evnum_slash_lbl= null;	// イベント残り回数表示

			protected MODE								m_mode					= MODE.SOLOBATTLE;
			
			/// <summary>
			/// While true, the two saved scales keep the values from before the first solo pause
			/// and are not overwritten.
			/// </summary>
			protected bool								m_is_timescale_protect 	= false;	// タイムスケール保護
			protected float								m_timescale_system		= 1f;
			protected float								m_timescale_game		= 1f;

			//　Get,Set
			static public CmnWindowPause					Instance		{ get { return m_instance; } }


			// ************************************************************************ //

			// オーバーライドしたアニメーションを返します
			public override string InAnimationName()
			{
				return null;
			}
			
			// オーバーライドしたアニメーションを返します
			public override string OutAnimationName()
			{
				return null;
			}
			
			public void setMode(MODE mode )
			{
				m_mode = mode;
			}


			// リタイアボタン
			public void onRetireClick()
			{
				Close();
				
				if( CmnWindowRetire.Instance == null )
				{
					// The mode is applied inside the creation callback, because
					// CmnWindowRetire.Instance only exists once the asynchronous load has
					// finished.
					UIMgr.create2DAsync( "Cmn_WindowRetire", Global.getAnchor(Global.ANCHOR.C).transform, delegate(GameObject obj){
							switch ( m_mode ) {
							case MODE.SOLOBATTLE: CmnWindowRetire.Instance.setMode( CmnWindowRetire.MODE.SOLOBATTLE ); break;
							case MODE.TEAMBATTLE: CmnWindowRetire.Instance.setMode( CmnWindowRetire.MODE.TEAMBATTLE ); break;
							}
							CmnWindowRetire.Instance.Open();
					}, this );
				} else {
					switch ( m_mode ) {
					case MODE.SOLOBATTLE: CmnWindowRetire.Instance.setMode( CmnWindowRetire.MODE.SOLOBATTLE ); break;
					case MODE.TEAMBATTLE: CmnWindowRetire.Instance.setMode( CmnWindowRetire.MODE.TEAMBATTLE ); break;
					}
					CmnWindowRetire.Instance.Open();
				}				
			}

			// 戻るボタン
			public void onBackClick()
			{
				Close();
				
				switch( m_mode )
				{
				case MODE.SOLOBATTLE:
					m_is_timescale_protect = false;
					// Restores the scales captured in DoOpen and clears the protection, so the
					// next pause captures fresh values.
					Time.timeScale = m_timescale_system;
					TMonoBehaviourSingleton< App >.Instance.timescale_game = m_timescale_game;
					
					TSingleton< ScriptorMgr >.getInstance.pause( false );
					break;
				case MODE.TEAMBATTLE:
					break;
				}
			}
			

			// 初期化完了時に呼ばれるコールバック
			protected override bool DoInitialize()
			{
				m_instance = this;
				
				gameObject.SetActive( false );
		
				return true;
			}
			

			// クローズ完了時に呼ばれるコールバック
			protected override void DoDestroy()
			{
				// The retire window is created on demand from here, so it is destroyed together
				// with this window.
				if( CmnWindowRetire.Instance != null )	GameObject.Destroy( CmnWindowRetire.Instance.gameObject );
	
				base.DoDestroy();
				m_instance = null;
			}

			// オープン完了時に呼ばれるコールバック
			protected override void DoOpen()
			{
				switch( m_mode )
				{
				case MODE.SOLOBATTLE:	// バトルシーン専用
					
					// タイムスケールがゲージ進行などで操作されないように保護
					if( !m_is_timescale_protect )
					{
						// Capturing only when unprotected matters when the window reopens from the
						// retire window: Time.timeScale is already 0 then, and saving it would
						// leave the battle frozen after onBackClick.
						m_is_timescale_protect 		= true;
						m_timescale_system 			= Time.timeScale;
						m_timescale_game 			= TMonoBehaviourSingleton< App >.Instance.timescale_game;	
					}
								
					// Unity time stops entirely; the App game scale is pinned to 1 until
					// onBackClick puts back the saved one.
					Time.timeScale = 0f;
					TMonoBehaviourSingleton< App >.Instance.timescale_game = 1f;
					
					TSingleton< ScriptorMgr >.getInstance.pause( true );
					
					TeamBtMgr teamBtMgr_0 		= TSingleton< TeamBtMgr >.getInstance;
					
					proto.TeamBattleBossGroupInfo	teamBtMgr_0_selectGroupInfo	 = teamBtMgr_0.mp_select_boss_group;
					proto.TeamBattleBossInfo		teamBtMgr_0_bossInfo		 = teamBtMgr_0.mp_select_boss_info;
					
					
					m_stage_lbl.text			= teamBtMgr_0_selectGroupInfo.name;
					m_floor_lbl.text			= teamBtMgr_0_bossInfo.difficulty;
					
					proto.TeamBattleSoloStartReceiveData	teamBtInfo  = teamBtMgr_0.mp_solo_start_data;
					// battle_idx is zero-based, so the third of five battles reads 3 / 5.
					m_evnum_l_lbl.text			= (TSingleton<global::battle.BattleMgr>.getInstance.battle_idx + 1).ToString();
					m_evnum_r_lbl.text			= (teamBtInfo.battles.Length).ToString();
					m_evnum_slash_lbl.gameObject.SetActive(true);
					
					break;
				case MODE.TEAMBATTLE:	// チームバトル用
					
					TeamBtMgr teamBtMgr_1 = TSingleton<TeamBtMgr>.getInstance;
					
					proto.TeamBattleBossGroupInfo teamBtMgr_1_selectGroupInfo 	= teamBtMgr_1.mp_select_boss_group;
					proto.TeamBattleBossInfo teamBtMgr_1_bossInfo				= teamBtMgr_1.mp_select_boss_info;
					
					
					m_stage_lbl.text			= teamBtMgr_1_selectGroupInfo.name;
					m_floor_lbl.text			= teamBtMgr_1_bossInfo.difficulty;
					
					// Team mode leaves time running and hides the battle counter and its slash.
					m_evnum_l_lbl.text			= string.Empty;
					m_evnum_r_lbl.text			= string.Empty;
					m_evnum_slash_lbl.gameObject.SetActive(false);
					
					break;
				}
			}
			
			// バックボタンが呼ばれた
			protected override void DoNotifyBack()
			{	
				onBackClick();
			}
		}
	}
}

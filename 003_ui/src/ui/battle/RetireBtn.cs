/*
 * Retire button for battle, kept as a singleton. Awake maps the battle mode to a pause window
 * mode, or destroys the button when there is no BattleMgr or the mode is not handled. In PvP, a
 * click opens a confirm dialog and manages the time scales around it. Otherwise a click opens the
 * pause window, creating it asynchronously if needed. Destroying the button also destroys the
 * pause window.
 */
using UnityEngine;

using battle;

namespace ui.battle
{
	public class RetireBtn : TMonoBehaviourSingleton<RetireBtn> {

		ui.cmn.CmnWindowPause.MODE	m_mode;

		static readonly string IN_ANIM_NAME = "Cmn_Std_In02_00";
		static readonly string OUT_ANIM_NAME = "Cmn_Std_Out02_00";
		
		protected override void Awake()
		{
			base.Awake();

			//戦闘管理周りの初期化が後なので、AWAKEで呼ぶとエラーになる
			if( TSingleton<BattleMgr>.getInstance != null ){
				// EXPLORE and PVP map to SOLOBATTLE and TEAMBATTLE to TEAMBATTLE; any other mode
				// destroys the button.
				switch( TSingleton<BattleMgr>.getInstance.battle_mode )
				{
				case BATTLE5_MODE.EXPLORE:
					m_mode = ui.cmn.CmnWindowPause.MODE.SOLOBATTLE;
					break;
				case BATTLE5_MODE.TEAMBATTLE:
					m_mode = ui.cmn.CmnWindowPause.MODE.TEAMBATTLE;
					break;
				case BATTLE5_MODE.PVP:
					m_mode = ui.cmn.CmnWindowPause.MODE.SOLOBATTLE;//暫定対応
					break;
				default:
					Destroy(gameObject);
					break;
				}
			}
			else{
				Destroy(gameObject);
			}
		}

		protected override void OnDestroy()
		{
			// The pause window is destroyed along with the button.
			if(ui.cmn.CmnWindowPause.Instance != null ){
				Destroy( ui.cmn.CmnWindowPause.Instance.gameObject );
			}

			base.OnDestroy();
		}

		public void inout( bool b )
		{
			if( b )
			{
				// Stop clears any other clip before this one plays, and a clip that is already
				// playing is not restarted.
				if( !animation.IsPlaying( IN_ANIM_NAME ) ){
					animation.Stop();
					animation.Play( IN_ANIM_NAME );
				}
			}else{
				if( !animation.IsPlaying( OUT_ANIM_NAME ) ){
					animation.Stop();
					animation.Play( OUT_ANIM_NAME );
				}
			}
		}

		public void onClick() {
			if (TSingleton<BattleMgr>.getInstance.battle_mode == BATTLE5_MODE.PVP) {
				string message = string.Format(StrTable.getString(StrTable.MAIN_ID.PVP, 30, 1), TSingleton<PvPMgr>.getInstance.mp_pvp_start_data.enemy_info.name);
				if (TSingleton<PvPMgr>.getInstance.mp_pvp_battle_mode == PVP_BATTLE_TYPE.RANK) {
					message += StrTable.getString(StrTable.MAIN_ID.PVP, 30, 3);
				} else {
					message += StrTable.getString(StrTable.MAIN_ID.PVP, 30, 2);
				}

				// Captured before the dialog so the No callback can restore both time scales.
				float timescale_system = Time.timeScale;
				float timescale_game = App.Instance.timescale_game;

				TSingleton<DialogMgr>.getInstance.openTwoBtnDialog(
					StrTable.getString(StrTable.MAIN_ID.PVP, 30, 0),
					message,
					StrTable.getString(StrTable.MAIN_ID.PVP, 30, 10),
					StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10),	//No
					() => {				//Yes
						// Yes restores normal speed and unpauses. In rank mode it then sends a
						// loss for the current battle id with no commands; otherwise it retires
						// through BattleMgr.
						Time.timeScale = 1.0f;
						TMonoBehaviourSingleton<App>.Instance.timescale_game = 1.0f;
						TSingleton<ScriptorMgr>.getInstance.pause(false);
						if (TSingleton<PvPMgr>.getInstance.mp_pvp_battle_mode == PVP_BATTLE_TYPE.RANK) {
							TSingleton<ResultMgr>.getInstance.temp_info.battle_id = TSingleton<PvPMgr>.getInstance.mp_pvp_start_data.btluid;
							TSingleton<ResultMgr>.getInstance.temp_info.is_win = false;
							TSingleton<ResultMgr>.getInstance.temp_info.input_cmds = null;
							TSingleton<ResultMgr>.getInstance.PvPEndSend();
						}
						else {
							TSingleton<BattleMgr>.getInstance.retire();
						}
					},
					() => { 			
						Time.timeScale = timescale_system;
						TMonoBehaviourSingleton<App>.Instance.timescale_game = timescale_game;
						TSingleton<ScriptorMgr>.getInstance.pause(false);
					},
					() => { 			
						// The third callback freezes Time.timeScale at 0, sets the game scale to 1
						// and pauses the scriptor.
						Time.timeScale = 0f; 
						TMonoBehaviourSingleton<App>.Instance.timescale_game = 1.0f;
						TSingleton<ScriptorMgr>.getInstance.pause(true);
					}
				);
			}
			else {

				if (ui.cmn.CmnWindowPause.Instance == null )
				{
					// The mode is set and the window opened inside the callback, which reads
					// CmnWindowPause.Instance after creation.
					UIMgr.create2DAsync( "Cmn_WindowPause", Global.getAnchor( Global.ANCHOR.C ).transform, ( obj )=>
					{
						ui.cmn.CmnWindowPause.Instance.setMode( m_mode );
						ui.cmn.CmnWindowPause.Instance.Open();
					});
				}
				else{
					ui.cmn.CmnWindowPause.Instance.setMode( m_mode );
					ui.cmn.CmnWindowPause.Instance.Open();
				}
			}
		}
	}
}

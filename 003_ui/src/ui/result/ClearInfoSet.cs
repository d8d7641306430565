/*
 * Fills the stage or boss name line of a result screen and plays this object's own in/out
 * animation.
 */
using UnityEngine;

namespace ui.result
{
	public class ClearInfoSet : TMonoBehaviourSingleton<ClearInfoSet>
	{
		public bool initialize( ResultMgr.ResultData res_data )
		{
			if( res_data == null ) { return false; }
			// Explore results show the stage name and floor; solo and team battles show the boss
			// name with empty info; story and PvP results blank both labels. Any other kind
			// returns false and leaves the labels unchanged.
			switch( res_data.kind )
			{
			case ResultMgr.RESULT_KIND.EXPLORE:
				ResultMgr.ExploreResultData data_e = res_data as ResultMgr.ExploreResultData;
				setName( data_e.explore.stage );
				setInfo( data_e.explore.floor );
				break;
			case ResultMgr.RESULT_KIND.SOLOBATTLE:
			case ResultMgr.RESULT_KIND.TEAMBATTLE:
				ResultMgr.TeamBattleResultData data_b = res_data as ResultMgr.TeamBattleResultData;
				setName( data_b.team_battle.boss );
				setInfo( string.Empty );
				break;
			case ResultMgr.RESULT_KIND.STORY_MAIN:
			case ResultMgr.RESULT_KIND.STORY_SUB:
			case ResultMgr.RESULT_KIND.PVP:
				setName( string.Empty );
				setInfo( string.Empty );
				break;
			default:
				return false;
			}
			return true;
		}

		public void setName( string name )
		{
			m_name_lbl.text = name;
		}

		public void setInfo( string info )
		{
			m_info_lbl.text = info;
		}

		// 初期インアウト
		public void uiInOut( bool is_in )
		{
			animation.Stop();
			if( is_in == true ) {
				animation.Play(UI_IN01_ANIM00_NAME);
			}
			else {
				animation.Play(UI_OUT01_ANIM00_NAME);
			}
		}

		[SerializeField] protected UILabel m_name_lbl = null;
		[SerializeField] protected UILabel m_info_lbl = null;

		private const string UI_IN01_ANIM00_NAME = "Cmn_Std_In01_00";
		private const string UI_OUT01_ANIM00_NAME = "Cmn_Std_Out01_00";
	}

}

/*
 * Holds display state for one team battle boss group taken from a server record. SetInfo must
 * succeed before Update or UpdateLockInfo, which read the timer and group it stores. It derives
 * the new, clear and lock flags from the bosses, and icon names from the stage type and first
 * boss. LimitTimer builds a remaining-time string in the largest nonzero unit and rebuilds it only
 * when its scheduled refresh time has passed.
 */
using System;

/// <summary>
/// チームバトルのボスのデータ
/// </summary>
public class TeamBtBossData
{

	/// <summary>
	/// 制限時間関連処理
	/// </summary>
	public class LimitTimer
	{
		public event Action me_update_callback;
		/// <summary>制限時間の有無</summary>
		public bool mp_is_time_limit{ get; private set; }
		/// <summary>制限時間をすでにすぎているか</summary>
		public bool mp_is_time_out{ get; private set; }
		/// <summary>制限時間表示用文字列</summary>
		public System.String mp_remaining_time_msg{ get; private set; }
		/// <summary>制限時間の切れるDateTime</summary>
		public System.DateTime mp_limit_date_time{ get; private set; }
		/// <summary>制限時間の表示を次に更新するDateTime</summary>
		public System.DateTime mp_next_update_time{ get; private set; }

		public LimitTimer( int appear_end )
		{
			// Zero or negative appear_end means no limit: no message is built and Update always
			// returns false.
			mp_is_time_limit = 0 < appear_end;
			if( mp_is_time_limit )
			{
				mp_limit_date_time = Global.UnixTime.FromUnixTime( appear_end ).ToLocalTime();
				SetTimer();
			}
		}

		public bool Update()
		{
			// After time-out no further refresh happens.
			if( mp_is_time_limit && ( false == mp_is_time_out ) )
			{
				if( mp_next_update_time <= TSingleton<SVTime>.getInstance.GetNow() )
				{
					SetTimer();
					return true;
				}
			}
			return false;
		}

		private void SetTimer()
		{
			var now = TSingleton<SVTime>.getInstance.GetNow();
			var span = mp_limit_date_time - now;

			int str_id = 10;
			int zanzonnsu = -1;

			// ０日以上の場合
			if( 0 < span.Days )
			{
				str_id = 10;
				zanzonnsu = span.Days;
				// Refresh roughly when the shown count next drops: 2 days 5 hours left shows 2 and
				// refreshes in 5 hours.
				mp_next_update_time = now.AddHours( span.Hours );
				mp_is_time_out = false;
			}
			// ０時間以上の場合
			else if( 0 < span.Hours )
			{
				str_id = 11;
				zanzonnsu = span.Hours;
				mp_next_update_time = now.AddMinutes( span.Minutes );
				mp_is_time_out = false;
			}
			// ０分以上の場合
			else if( 0 < span.Minutes )
			{
				str_id = 12;
				// Minutes round up: 3 min 20 s shows 4 and refreshes after 20 s, when 3 is shown.
				zanzonnsu = span.Minutes + ((0 < span.Seconds)? 1: 0 );
				mp_next_update_time = now.AddSeconds( span.Seconds );
				mp_is_time_out = false;
			}
			// ０秒以上の場合
			else if( 0 < span.Seconds )
			{
				str_id = 13;
				zanzonnsu = span.Seconds;
				mp_next_update_time = now.AddMilliseconds( span.Milliseconds );
				mp_is_time_out = false;
			}
			// ０秒以下
			else
			{
				// zanzonnsu stays -1 here, so this string is used without a count argument.
				str_id = 14;
				mp_is_time_out = true;
			}

			if( -1 != zanzonnsu )
			{
				mp_remaining_time_msg = System.String.Format( StrTable.getString( 200, 20, str_id ), zanzonnsu.ToString() );
			}
			else
			{
				mp_remaining_time_msg = StrTable.getString( 200, 20, str_id );
			}

			// No handler can be attached during construction, so the callback in practice fires
			// only from Update.
			if( null != me_update_callback )
			{
				me_update_callback();
			}
		}
	}

	public TeamBtBossData()
	{
	}

	public proto.TeamBattleBossGroupInfo mp_group_info{ get; private set; }
	public TeamBtBossData.LimitTimer mp_limit_timer{ get; private set; }
	/// <summary>NEW!!ボスが一体以上ある場合はtrue</summary>
	public bool mp_is_new{ get; private set; }
	/// <summary>ボスが全て倒されている場合はtrue</summary>
	public bool mp_is_clear{ get; private set; }
	/// <summary>左下に表示されている開催種類表示の文字列</summary>
	public string mp_stage_icon_sprite_name{ get; private set; }
	/// <summary>適正有りの場合はTrue</summary>
	public bool mp_is_arthur_limit{ get; private set; }
	/// <summary>アーサー制限職業アイコンのスプライト名</summary>
	public string mp_arthur_limit_icon{ get; private set; }
	/// <summary>全てのボスが戦闘ロックしている場合はTrue</summary>
	public bool mp_is_group_lock{ get; private set; }

	public bool Update()
	{
		return mp_limit_timer.Update();
	}
	
	public bool SetInfo( proto.TeamBattleBossGroupInfo info )
	{
		// Rejected data leaves every earlier value in place.
		if( ( null == info.bosses ) || ( info.bosses.Length <= 0 ) )
		{
			Dbg.LogWarning( System.String.Format( "TeamBtBossData:bossデータが空です!!!\nname:{0}\nboss_groupid:{1}\nstage_type:{2}"
			                                      , info.name, info.boss_groupid, info.stage_type ) );
			return false;
		}
		
		mp_group_info = info;

		// 制限時間情報データ作成
		mp_limit_timer = new TeamBtBossData.LimitTimer( info.appear_end );

		// NEW!!情報
		mp_is_new = false;
		// One boss with state 0 is enough for NEW, while clear needs state 2 on every boss.
		foreach( var boss in info.bosses )
		{
			if( 0 == boss.state )
			{
				mp_is_new = true;
				break;
			}
		}

		// クリア情報
		mp_is_clear = true;
		foreach( var boss in info.bosses )
		{
			if( 2 != boss.state )
			{
				mp_is_clear = false;
				break;
			}
		}

		// サイドバイサイドのロック情報
		mp_is_group_lock = true;
		// Lock and UpdateLockInfo use the same rule: the group locks only when every boss reports
		// IsLock.
		foreach( var boss in info.bosses )
		{
			if( false == boss.IsLock() )
			{
				mp_is_group_lock = false;
				break;
			}
		}

		// エリアアイコン文字列
		switch( (STAGE_TYPE)mp_group_info.stage_type )
		{
		// default sits between cases; C# label order does not change which branch runs.
		case STAGE_TYPE.NORMAL:
			mp_stage_icon_sprite_name = "TeamSlSt_Icon01";
			break;
		default:
			mp_stage_icon_sprite_name = "TeamSlSt_Icon02";
			break;
		case STAGE_TYPE.GUERRILLA:
		case STAGE_TYPE.EVENT:
			mp_stage_icon_sprite_name = "TeamSlSt_Icon03";
			break;
		case STAGE_TYPE.SOLO:
			mp_stage_icon_sprite_name = "TeamSlSt_Icon04";
			break;
		}

		// 最初のボスの情報を採用
		mp_is_arthur_limit = ( null != info.bosses )
			&& ( 0 != info.bosses[0].arthur_limit );
		if( mp_is_arthur_limit )
		{
			// D2 pads to two digits: arthur_limit 3 gives TeamSlSt_JobIcon03.
			mp_arthur_limit_icon = System.String.Format( "TeamSlSt_JobIcon{0:D2}", info.bosses[0].arthur_limit );
		}
		else
		{
			mp_arthur_limit_icon = System.String.Empty;
		}

		return true;
	}

	public void UpdateLockInfo()
	{
		// サイドバイサイドのロック情報
		mp_is_group_lock = true;
		// Rechecks the stored bosses, so lock changes on those objects after SetInfo show up here.
		foreach( var boss in mp_group_info.bosses )
		{
			if( false == boss.IsLock() )
			{
				mp_is_group_lock = false;
				break;
			}
		}
	}
}

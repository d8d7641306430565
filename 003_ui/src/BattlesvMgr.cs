/*
 * Routes traffic between the game and a battle server for team multiplayer rooms. Each Update
 * polls the client, and server events arrive as text payloads that small SimpleCsvParser
 * subclasses split into typed fields. BattlesvMgr then stores room and member state and forwards
 * results to the team room scene, chat, dialogs and battle direction. The room info and member
 * table filled by create, enter and member events are later read by the host checks, the comeback
 * request and the scene. Disconnection is asynchronous: Disconnect stores a callback and a delete
 * flag that OnClosed consumes, and mp_gameend and mp_comeback decide whether a dropped connection
 * during battle is reported.
 */
using System;
using System.Collections.Generic;
using proto;


// バトルサーバー通信制御.
public class BattlesvMgr : TSingleton<BattlesvMgr>
{
	public BattlesvClient mp_battlesv_client { get; private set; }                // バトルサーバークライアント.
	public RoomInfo mp_room_info { get; private set; }                            // 入室時に受信したマルチ部屋情報.
	/// <summary>
	/// Eleven slots indexed by the member type value; entries stay null until a member event for
	/// that type arrives, and a later event for the same type replaces the earlier one.
	/// </summary>
	private RoomMemberInfo[] m_member_info_list = new RoomMemberInfo[11];       // メンバー情報リスト（添字がBATTLE5_MEMBER_TYPE）.
	/// <summary>
	/// NONE until a member event marks the local user; RoomMemberInfo.CsvParse decides is_player.
	/// </summary>
	public BATTLE5_MEMBER_TYPE mp_member_type_player { get; private set; }       // 戦闘者メンバー種別.
	public RoomCountdownFinish mp_multi_start_data { get; private set; }          // マルチ戦開始時情報.
	/// <summary>
	/// Set by retire and OnGameEnd, cleared by OnApiGameStart; while true, Update does not treat a
	/// closed connection as a drop.
	/// </summary>
	public bool mp_gameend { get; set; }                                       // ゲーム終了フラグ.
	public bool mp_gamenext_start { get; set; }                                // 次戦開始指示フラグ.
	/// <summary>
	/// Raised by Update when a drop is detected mid-battle, lowered by OnRoomComeback and retire.
	/// </summary>
	public bool mp_comeback { get; set; }                                      // バトルサーバー復帰中フラグ.

	// 初期化.
	public BattlesvMgr Initialize()
	{
		// A fresh client on each initialization, so no connection state carries over.
		mp_battlesv_client = new BattlesvClient();
		mp_member_type_player = BATTLE5_MEMBER_TYPE.NONE;
		mp_gameend = false;
		mp_gamenext_start = false;
		mp_comeback = false;
		return this;
	}

	// Updateスレッド.
	public void Update()
	{
		if (mp_battlesv_client == null)
		{
			return;
		}

		// Polling comes before the connection check so events handled during polling, such as
		// OnClosed, are seen in this same frame.
		mp_battlesv_client.Poll();

		// バトル中に切断が発生した場合はダイレクションに切断を通知する.
		if (!mp_battlesv_client.IsConnected() && !mp_gameend &&
			TSingleton<battle.BattleMgr>.getInstance != null && TSingleton<battle.BattleMgr>.getInstance.is_battle &&
			!m_disconnect_notify)
		{
			// Latched so the direction is told only once per connection; OnConnected and OnClosed
			// reset it.
			m_disconnect_notify = true;
			mp_comeback = true;
			TSingleton<BattleDirectionMgr>.getInstance.notifyDisconnect();
		}
	}

	// コールバック登録.
	private System.Action m_disconnect_callback;
	// 切断時の削除有り無しフラグ.
	private bool m_disconnect_delete;
	// 切断通知フラグ.
	private bool m_disconnect_notify;
	// 切断.
	public void Disconnect(bool is_delete, System.Action callback)
	{
		// When connected, the callback and delete flag are stored for OnClosed to run once the
		// close completes; otherwise both happen right away, so the caller sees the same order
		// either way.
		if (mp_battlesv_client.IsConnected())
		{
			m_disconnect_callback = callback;
			m_disconnect_delete = is_delete;
			mp_battlesv_client.Close();
		}
		else
		{
			if (callback != null)
			{
				callback();
			}
			if (is_delete)
			{
				// Deletion comes after the callback so the callback still runs while this manager
				// exists.
				TSingleton<BattlesvMgr>.delete();
			}
		}
	}

	// メンバー情報取得.
	public RoomMemberInfo GetRoomMemberInfo(BATTLE5_MEMBER_TYPE idx)
	{
		// Any type outside the eleven slots gives null instead of throwing.
		if ((int)idx < 0 || m_member_info_list.Length <= (int)idx)
		{
			return null;
		}
		return m_member_info_list[(int)idx];
	}

	// 戦闘者のメンバー情報取得.
	public RoomMemberInfo GetRoomMemberInfoPlayer()
	{
		// Before any member event marks the player this looks up NONE, returning that slot's entry
		// or null if NONE falls outside the table.
		return GetRoomMemberInfo(mp_member_type_player);
	}

	// ルームメンバー最低人数（自分以外にCPU以外がいるか）かどうか.
	public bool IsRoomMemberMinimum()
	{
		int num_notcpu = 0;
		// Only PLAYER1 through PLAYER8 are counted; empty slots and CPU members are skipped.
		for (int i = (int)BATTLE5_MEMBER_TYPE.PLAYER1; i <= (int)BATTLE5_MEMBER_TYPE.PLAYER8; i++)
		{
			if (m_member_info_list[i] == null)
			{
				continue;
			}
			if (m_member_info_list[i].is_cpu == Const.TRUE)
			{
				continue;
			}

			// Example: the local user, one other human and three CPUs give 2, so the method
			// returns true; the local user alone with CPUs gives 1 and false.
			num_notcpu++;
		}
		// 自分がいるため自分を除いて一人以上CPU以外がいればスタート待ちできる.
		return 1 < num_notcpu;
	}

	// ルームメンバーが揃っているかどうか.
	public bool IsRoomMemberGathered()
	{
		// True only when every slot from PLAYER1 to PLAYER8 holds a non-CPU member; a single empty
		// or CPU slot gives false.
		for (int i = (int)BATTLE5_MEMBER_TYPE.PLAYER1; i <= (int)BATTLE5_MEMBER_TYPE.PLAYER8; i++)
		{
			if (m_member_info_list[i] == null)
			{
				return false;
			}
			if (m_member_info_list[i].is_cpu == Const.TRUE)
			{
				return false;
			}
		}
		return true;
	}

	// ホストメンバーかどうか.
	public bool IsHostMember(BATTLE5_MEMBER_TYPE member_type)
	{
		// Needs mp_room_info from a successful create or enter result.
		return member_type == mp_room_info.owner_member_type;
	}

	// ホストセルフかどうか.
	public bool IsHostSelf()
	{
		return IsHostMember(mp_member_type_player);
	}

	// 接続イベント：バトルサーバーランタイムのスレッドから呼ばれます.
	public void OnConnected()
	{
		// 切断通知フラグ初期化.
		m_disconnect_notify = false;
	}

	// 切断イベント：バトルサーバーランタイムのスレッドから呼ばれます.
	public void OnClosed()
	{
		// 切断通知フラグ初期化.
		m_disconnect_notify = false;

		// 切断時コールバック.
		// （相手切断起動ダイアログ、ルーム移動完了、ホスト参加中止の戻り、バトル用のクラス削除）.
		if (m_disconnect_callback != null)
		{
			// Cleared after running so a later close does not fire it again.
			m_disconnect_callback();
			m_disconnect_callback = null;
		}

		// チームルームシーンで切断されたらシーンに切断を通知する.
		if (TSceneBaseBehaviourSingleton<TeamRoom>.Instance != null)
		{
			// The team room hears about every close, whether or not a callback was registered.
			TSceneBaseBehaviourSingleton<TeamRoom>.Instance.OnBattlesvClosed();
		}

		// 切断時に削除される場合はここでクラス削除する.
		if (m_disconnect_delete)
		{
			// Done last so the callback and the scene notification run while the manager still
			// exists.
			TSingleton<BattlesvMgr>.delete();
		}
	}

	// イベント：ルーム作成要求結果受信.
	public void OnRoomCreateRequestResult(string csvdata)
	{
		RoomCreateRequestResult cmd = new RoomCreateRequestResult();
		cmd.CsvParse(csvdata);
		// A res_code of 0 means success; only then is the room info kept and its id copied to
		// TeamBtMgr.
		if (cmd.res_code == 0)
		{
			mp_room_info = cmd.room_info;
			TSingleton<TeamBtMgr>.getInstance.mp_room_id = mp_room_info.roomid;
		}
		// TeamBtMgr is told the code and message on failure as well.
		TSingleton<TeamBtMgr>.getInstance.onBattleSvRoomCreateRequest(cmd.res_code, cmd.res_str);
	}
	// イベント：ルーム参加要求結果受信.
	public void OnRoomEnterRequestResult(string csvdata)
	{
		RoomEnterRequestResult cmd = new RoomEnterRequestResult();
		cmd.CsvParse(csvdata);
		if (cmd.res_code == 0)
		{
			mp_room_info = cmd.room_info;
			TSingleton<TeamBtMgr>.getInstance.mp_room_id = mp_room_info.roomid;
		}
		TSingleton<TeamBtMgr>.getInstance.onBattleSvRoomEnterRequest(cmd.res_code, cmd.res_str);
	}
	// イベント：ルームメンバー通知受信（入室時に全部来る）.
	public void OnRoomMember(string csvdata)
	{
		RoomMemberInfo cmd = new RoomMemberInfo();
		cmd.CsvParse(csvdata);
		// A member whose type falls outside the table is dropped and never reaches the scene.
		if ((int)cmd.member_type < 0 || m_member_info_list.Length <= (int)cmd.member_type)
		{
			return;
		}
		m_member_info_list[(int)cmd.member_type] = cmd;
		if (cmd.is_player)
		{
			// If the local user's entry arrives again, this follows the latest one.
			mp_member_type_player = cmd.member_type;
		}

		// ルーム入室時にシーンがチームルームの場合はメンバーダイアログ操作を通知する.
		if (TSceneBaseBehaviourSingleton<TeamRoom>.Instance != null)
		{
			TSceneBaseBehaviourSingleton<TeamRoom>.Instance.OnMembersEntry(cmd);
		}
	}
	// イベント：メンバーチャット通知受信.
	public void OnMemberChat(string csvdata)
	{

		// The payload is parsed only when a chat scene exists; messages arriving without one are
		// discarded.
		if(TSceneBaseBehaviourSingleton<Chat>.Instance != null){
			MemberChat cmd = new MemberChat();
			cmd.CsvParse(csvdata);
			TSceneBaseBehaviourSingleton<Chat>.Instance.RecvChat(cmd.member_type, cmd.msg_id);
		}
	}
	// イベント：ルームカウントダウン開始通知受信.
	public void OnRoomCountdownStart(string csvdata)
	{
		RoomCountdownStart cmd = new RoomCountdownStart();
		cmd.CsvParse(csvdata);
		if (TSceneBaseBehaviourSingleton<TeamRoom>.Instance != null)
		{
			TSceneBaseBehaviourSingleton<TeamRoom>.Instance.OnRoomCountdownStart(cmd.count);
		}
	}
	// イベント：ルームカウントダウン終了通知（シーン制御のタイミングを合わせるためシーン系に委譲）.
	public void OnRoomCountdownFinish(string csvdata)
	{
		// Stored even when no team room scene exists, so the start data stays available through
		// mp_multi_start_data.
		mp_multi_start_data = new RoomCountdownFinish();
		mp_multi_start_data.CsvParse(csvdata);
		if (TSceneBaseBehaviourSingleton<TeamRoom>.Instance != null)
		{
			TSceneBaseBehaviourSingleton<TeamRoom>.Instance.OnRoomCountdownFinish();
		}
	}
	// イベント：ルームカウントダウン失敗通知受信.
	public void OnRoomCountdownFailed(string csvdata)
	{
		RoomCountdownFailed cmd = new RoomCountdownFailed();
		cmd.CsvParse(csvdata);
		if (TSceneBaseBehaviourSingleton<TeamRoom>.Instance != null)
		{
			TSceneBaseBehaviourSingleton<TeamRoom>.Instance.OnRoomCountdownFailed(cmd.res_code, cmd.res_str);
		}

	}

	// 撤退時にバトルサーバーを切断して削除する.
	public void retire()
	{
		// Setting mp_gameend first keeps Update from reporting the coming close as a drop.
		mp_gameend = true;
		mp_comeback = false;
		// With is_delete true the singleton is deleted, immediately if already disconnected,
		// otherwise in OnClosed.
		Disconnect(true, null);
	}
	//バトルサーバーへの戦闘処理の準備完了パケット送信
	public bool SendGameStartSetupFinish()
	{
		if (!TSingleton<battle.BattleMgr>.getInstance.is_battle) return false;
		// The first battle sends loading-finished. Later battles send only after OnGameNextStart
		// has set mp_gamenext_start, and the flag is consumed so one request gives one send.
		if (TSingleton<battle.BattleMgr>.getInstance.battle_idx == 0)
		{
			// ロード完了通知
			mp_battlesv_client.SendLoadingFinish();
		}
		else if (mp_gamenext_start)
		{
			// 次戦開始指示フラグが立っていたら起動要求.
			mp_gamenext_start = false;
			mp_battlesv_client.SendGameNextFinish();
		}
		else
		{
			// Not the first battle and no next-start request, so nothing is sent.
			return false;
		}
		return true;
	}

	// カード選択パケット送信.
	public bool SendCardPlay()
	{
		battle.MemberData member_data = TSingleton<battle.BattleParamMgr>.getInstance.getPlayerMemberData();
		if (member_data.user == null)
		{
			Dbg.LogBattle("SendCardPlay: error! hand_data null", true);
			return false;
		}

		// Slots past the decided hands, or holding a null hand, go out as card 0 and target 0;
		// with two decided hands, slots 0 and 1 carry real values and slots 2 to 4 are zeros.
		int[] changeCardIndex = new int[(int)Const.BATTLE5_CARD_HAND_MAX];
		int[] changeCardTarget = new int[(int)Const.BATTLE5_CARD_HAND_MAX];
		for (int i = 0; i < Const.BATTLE5_CARD_HAND_MAX; ++ i)
		{
			battle.UserHandData.Hand hand = (i <= member_data.user.hand_data.decide_hands.Count-1) ? member_data.user.hand_data.decide_hands[i]: null ;
			if ( hand != null ) {
				changeCardIndex[i] = (int)hand.card_type;
				changeCardTarget[i] = (int)hand.getTarget();
			} else {
				changeCardIndex[i] = 0;
				changeCardTarget[i] = 0;
			}
		}
		// Indexes 0 to 4 are read, so BATTLE5_CARD_HAND_MAX must be at least 5.
		mp_battlesv_client.SendCardPlay(changeCardIndex[0], changeCardTarget[0],
										changeCardIndex[1], changeCardTarget[1],
										changeCardIndex[2], changeCardTarget[2],
										changeCardIndex[3], changeCardTarget[3],
										changeCardIndex[4], changeCardTarget[4]);
		return true;
	}

	// カード選択タイムアップパケット送信.
	public bool SendCardPlayTimeup()
	{
		battle.MemberData member_data = TSingleton<battle.BattleParamMgr>.getInstance.getPlayerMemberData();
		if (member_data.user == null)
		{
			Dbg.LogBattle("SendCardPlayTimeup: error! hand_data null", true);
			return false;
		}

		// Same packing as SendCardPlay, sent through the timeup packet instead.
		int[] changeCardIndex = new int[(int)Const.BATTLE5_CARD_HAND_MAX];
		int[] changeCardTarget = new int[(int)Const.BATTLE5_CARD_HAND_MAX];
		for (int i = 0; i < Const.BATTLE5_CARD_HAND_MAX; ++i)
		{
			battle.UserHandData.Hand hand = (i <= member_data.user.hand_data.decide_hands.Count-1) ? member_data.user.hand_data.decide_hands[i] : null;
			if (hand != null)
			{
				changeCardIndex[i] = (int)hand.card_type;
				changeCardTarget[i] = (int)hand.getTarget();
			}
			else
			{
				changeCardIndex[i] = 0;
				changeCardTarget[i] = 0;
			}
		}
		mp_battlesv_client.SendCardPlayTimeup(	changeCardIndex[0], changeCardTarget[0],
												changeCardIndex[1], changeCardTarget[1],
												changeCardIndex[2], changeCardTarget[2],
												changeCardIndex[3], changeCardTarget[3],
												changeCardIndex[4], changeCardTarget[4]);
		return true;
	}

	// バトルサーバー復帰リクエストパケット送信.
	public bool SendComeback()
	{
		UserInfo user_info = TSingleton<GameMgr>.getInstance.user_info;

		// Room id and comeback token come from the stored room info, so a comeback needs an
		// earlier successful create or enter.
		if (mp_room_info == null)
		{
			Dbg.LogBattle("SendComeback: error! room_info null", true);
			return false;
		}

		// Sends the user id, room id, the latest token and the current battle_idx.
		mp_battlesv_client.SendComeback(
			user_info.userid,
			mp_room_info.roomid,
			mp_room_info.comeback_token,
			TSingleton<battle.BattleMgr>.getInstance.battle_idx);
		return true;
	}

	//バトルサーバーが戦闘処理を開始するのを受けて、ゲーム終了フラグを下ろす
	public void OnApiGameStart()
	{
		mp_gameend = false;
	}

	//戦闘中のユーザーが次戦開始フラグを振ったのを受けて、戦闘準備完了フラグと同時に戦闘開始要求をバトルサーバーに出す
	public void OnGameNextStart()
	{
		mp_gamenext_start = true;
		// If no battle is running the send is skipped but mp_gamenext_start stays set, so a later
		// SendGameStartSetupFinish with battle_idx above 0 still sends the next-finish packet.
		SendGameStartSetupFinish();
	}

	//バトルサーバーでの戦闘が終了して、リザルトの最初の画面をユーザーに見せる直前に、バトルサーバーを再利用しないという意味で切断する
	public void OnGameEnd()
	{
		// Set before Close so the resulting disconnect is not reported by Update as a drop.
		mp_gameend = true;
		mp_battlesv_client.Close();
	}

	// 復帰結果受信.
	public void OnComebackResult(string csvdata)
	{
		ComebackResult cmd = new ComebackResult();
		cmd.CsvParse(csvdata);
		// Any code other than NONE is a failure; ComebackResult starts at NG, so a payload with no
		// first field also lands here.
		if (cmd.res_code != (int)GAMEAPI_AUTH_RESULT.NONE)
		{
			TSingleton<DialogMgr>.getInstance.openErrorDialog(cmd.res_str,
				(UnityEngine.GameObject obj) => {
					// Closing the dialog calls the battle manager's retire.
					TSingleton<battle.BattleMgr>.getInstance.retire();
				}
			);
		}
		else
		{
			// 復帰成功はダイレクション通知してダイレクション内で復帰結果受信を受ける.
			TSingleton<BattleDirectionMgr>.getInstance.notifyComebackResult();
		}
	}

	// バトルサーバー復帰完了通知(step5_1).
	public void OnRoomComeback(string csvdata)
	{
		mp_comeback = false;
		RoomComeback cmd = new RoomComeback();
		cmd.CsvParse( csvdata );
		// The new token replaces the old one so the next comeback request carries it; mp_room_info
		// must already exist.
		mp_room_info.comeback_token = cmd.comeback_token;

        // Everything after the token is passed on unchanged under the "RecvRoomComeback" label.
        TSingleton<battle.BattleResultCmdMgr>.getInstance.onRecvAdd( "RecvRoomComeback", cmd.result_cmd);

		// ダイレクションに通知.
		TSingleton<BattleDirectionMgr>.getInstance.notifyRoomComeback();
	}

	// バトルサーバー復帰失敗通知(step5_1).
	public void OnRoomComebackFailed(string csvdata)
	{
		// The direction is notified before the error dialog opens; confirming the dialog calls the
		// battle manager's retire.
		RoomComebackFailed cmd = new RoomComebackFailed();
		cmd.CsvParse(csvdata);

		// ダイレクションに通知
		TSingleton<BattleDirectionMgr>.getInstance.notifyComebackFailed();

		// エラーダイアログ（OKでバトルクラス削除まで繋げる）.
		TSingleton<DialogMgr>.getInstance.openErrorDialog(cmd.res_str,
			(UnityEngine.GameObject obj) => {
				TSingleton<battle.BattleMgr>.getInstance.retire();
			}
		);
	}

	// イベント：コンティニュー結果通知受信.
	public void OnContinueResult(string csvdata)
	{
		ContinueResult cmd = new ContinueResult();
		cmd.CsvParse(csvdata);
		// Coins, the free-continue count and the continue mode are updated only when the continue succeeded.
		if (cmd.is_continue)
		{
			// Both coin values come from the server result rather than being computed locally.
			TSingleton<GameMgr>.getInstance.setUserInfoCoin(cmd.coin, cmd.coin_free);
			TSingleton<TeamBtMgr>.getInstance.mp_free_continue_remain = cmd.free_continue_remain;
			// as after a solo continue: the continue mode from the new count
			TSingleton<battle.BattleMgr>.getInstance.function.updateContinueMode();
		}
	}

	// イベント：コンティニュー失敗通知受信.
	public void OnContinueFailed(string csvdata)
	{
		ContinueFailed cmd = new ContinueFailed();
		cmd.CsvParse(csvdata);
		// Only res_str is shown; res_code is parsed but not read here.
		TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(cmd.res_str, DialogMgr.ERROR_DIALOG_CB.CLOSE);
	}
}
public class SimpleCsvParser
{
	protected List<string> m_str_list = new List<string>();
	public virtual void CsvParse(string csvdata)
	{
		// Commas and newlines both end a field, so a multi-line payload becomes one flat list.
		char[] csv_separator = { ',', '\n' };
		int prev_index = 0;
		int cut_index = 0;
		// Cleared first so a reused parser does not mix in fields from an earlier payload.
		m_str_list.Clear();
		while (true)
		{
			// A field is kept only when a separator follows it, and text after the last separator
			// is not added. For example, "0,ok,\n" gives "0", "ok" and an empty field between the
			// comma and the newline, while "0,ok" gives only "0".
			cut_index = csvdata.IndexOfAny(csv_separator, prev_index);
			if (cut_index == -1)
			{
				break;
			}
			m_str_list.Add(csvdata.Substring(prev_index, cut_index - prev_index));
			cut_index++;
			prev_index = cut_index;
		}
	}
}
// APIサーバーへのバトルサーバー入室クレデンシャル要求POST結果.
public class SvEnterResult : SimpleCsvParser
{
	public int res_code;
	public string res_str;
	public string host;
	public ushort port;
	public long roomid;
	public string auth_token;

	/// <summary>
	/// Field order is res_code, res_str, host, port, roomid, auth_token. The port is read as a
	/// ushort, the whole port range 0-65535.
	/// </summary>
	public override void CsvParse(string csvdata)
	{
		base.CsvParse(csvdata);
		// Fields are assigned by position: missing trailing fields leave the fields' current
		// values, and fields past the last case are ignored.
		for (int i = 0; i < m_str_list.Count; i++)
		{
			switch (i)
			{
				// int.Parse throws FormatException on non-numeric or empty text, so one bad number
				// stops the parse partway.
				case 0: res_code = int.Parse(m_str_list[i]); break;
				case 1: res_str = m_str_list[i]; break;
				case 2: host = m_str_list[i]; break;
				case 3: port = ushort.Parse(m_str_list[i]); break;
				case 4: roomid = long.Parse(m_str_list[i]); break;
				case 5: auth_token = m_str_list[i]; break;
			}
		}
		// Emptied after use so no payload text is held between calls.
		m_str_list.Clear();
	}
}
// ルーム情報.
public class RoomInfo
{
	public long roomid;
	public int bossid;
	public BATTLE5_MEMBER_TYPE owner_member_type;
	public TEAMBATTLE_ROOM_TYPE room_type;
	public string comeback_token;
}
// バトルサーバーへのルーム作成要求結果.
public class RoomCreateRequestResult : SimpleCsvParser
{
	public int res_code;
	public string res_str;
	/// <summary>
	/// Created up front so parsing writes straight into it; on success the manager keeps this
	/// object as mp_room_info.
	/// </summary>
	public RoomInfo room_info = new RoomInfo();
	public override void CsvParse(string csvdata)
	{
		base.CsvParse(csvdata);
		for (int i = 0; i < m_str_list.Count; i++)
		{
			switch (i)
			{
				case 0: res_code = int.Parse(m_str_list[i]); break;
				case 1: res_str = m_str_list[i]; break;
				case 2: room_info.roomid = long.Parse(m_str_list[i]); break;
				case 3: room_info.bossid = int.Parse(m_str_list[i]); break;
				case 4: room_info.owner_member_type = (BATTLE5_MEMBER_TYPE)int.Parse(m_str_list[i]); break;
				case 5: room_info.comeback_token = m_str_list[i]; break;
			}
		}
		m_str_list.Clear();
	}
}
// バトルサーバーへのルーム参加要求結果.
public class RoomEnterRequestResult : SimpleCsvParser
{
	public int res_code;
	public string res_str;
	public RoomInfo room_info = new RoomInfo();
	/// <summary>
	/// Same field layout as the create result.
	/// </summary>
	public override void CsvParse(string csvdata)
	{
		base.CsvParse(csvdata);
		for (int i = 0; i < m_str_list.Count; i++)
		{
			switch (i)
			{
				case 0: res_code = int.Parse(m_str_list[i]); break;
				case 1: res_str = m_str_list[i]; break;
				case 2: room_info.roomid = long.Parse(m_str_list[i]); break;
				case 3: room_info.bossid = int.Parse(m_str_list[i]); break;
				case 4: room_info.owner_member_type = (BATTLE5_MEMBER_TYPE)int.Parse(m_str_list[i]); break;
				case 5: room_info.comeback_token = m_str_list[i]; break;
			}
		}
		m_str_list.Clear();
	}
}

// バトルサーバーへのルーム参加者情報通知.
public class RoomMemberInfo : SimpleCsvParser
{
	public BATTLE5_MEMBER_TYPE member_type;
	public int userid;
	public int lv;
	public int arthur_type;
	public int job_type;
	public int hp_max;
	public int atkp;
	public int intp;
	public int mndp;
	public int is_cpu;
	public string name;
	public int leader_cardid;
	public int leader_fame;
	public int leader_lv;
	public DECK_RANK deck_rank;
	public int is_room_loading;
	public bool is_first_matching;
	public int costume_id;
	public bool is_player;

	public override void CsvParse(string csvdata)
	{
		base.CsvParse(csvdata);
		for (int i = 0; i < m_str_list.Count; i++)
		{
			switch (i)
			{
				case 0: member_type = (BATTLE5_MEMBER_TYPE)int.Parse(m_str_list[i]); break;
				case 1: userid = int.Parse(m_str_list[i]); break;
				case 2: lv = int.Parse(m_str_list[i]); break;
				case 3: arthur_type = int.Parse(m_str_list[i]); break;
				case 4: job_type = int.Parse(m_str_list[i]); break;
				case 5: hp_max = int.Parse(m_str_list[i]); break;
				case 6: atkp = int.Parse(m_str_list[i]); break;
				case 7: intp = int.Parse(m_str_list[i]); break;
				case 8: mndp = int.Parse(m_str_list[i]); break;
				case 9: is_cpu = int.Parse(m_str_list[i]); break;
				case 10: name = m_str_list[i]; break;
				case 11: leader_cardid = int.Parse(m_str_list[i]); break;
				case 12: leader_fame = int.Parse(m_str_list[i]); break;
				case 13: leader_lv = int.Parse(m_str_list[i]); break;
				case 14: deck_rank = (DECK_RANK)int.Parse(m_str_list[i]); break;
				case 15: is_room_loading = int.Parse(m_str_list[i]); break;
				// Any nonzero number gives true.
				case 16: is_first_matching = int.Parse(m_str_list[i]) != 0; break;
				case 17: costume_id = int.Parse(m_str_list[i]); break;
			}
		}

		// is_player is true only when the parsed userid equals the logged-in user's id and is_cpu
		// is 0; a CPU entry carrying that id, or absent user info, gives false.
		UserInfo user_info = TSingleton<GameMgr>.getInstance.user_info;
		if (user_info != null && user_info.userid == userid && is_cpu == 0)
		{
			is_player = true;
		}
		else
		{
			is_player = false;
		}
		m_str_list.Clear();
	}
}
// バトルサーバーへのゲストコンティニュー要求結果.
public class ContinueResult : SimpleCsvParser
{
	public bool is_continue;
	public int coin;
	public int coin_free;
	public int free_continue_remain;
	public override void CsvParse(string csvdata)
	{
		base.CsvParse(csvdata);
		for (int i = 0; i < m_str_list.Count; i++)
		{
			switch (i)
			{
				// Any nonzero value gives true, so "2" and "1" both mean a continue and "0" does
				// not.
				case 0: is_continue = (int.Parse(m_str_list[i]) != 0 ? 1 : 0) != 0; break;
				case 1: coin = int.Parse(m_str_list[i]); break;
				case 2: coin_free = int.Parse(m_str_list[i]); break;
				case 3: free_continue_remain = int.Parse(m_str_list[i]); break;
			}
		}
		m_str_list.Clear();
	}
}

// バトルサーバーへのゲストコンティニュー要求結果失敗.
public class ContinueFailed : SimpleCsvParser
{
	public int res_code;
	public string res_str;
	public override void CsvParse(string csvdata)
	{
		base.CsvParse(csvdata);
		for (int i = 0; i < m_str_list.Count; i++)
		{
			switch (i)
			{
				case 0: res_code = int.Parse(m_str_list[i]); break;
				case 1: res_str = m_str_list[i]; break;
			}
		}
		m_str_list.Clear();
	}
}
// ルームカウントダウン開始通知.
public class RoomCountdownStart : SimpleCsvParser
{
	public int count;
	public override void CsvParse(string csvdata)
	{
		base.CsvParse(csvdata);
		for (int i = 0; i < m_str_list.Count; i++)
		{
			switch (i)
			{
				case 0: count = int.Parse(m_str_list[i]); break;
			}
		}
		m_str_list.Clear();
	}
}
// ルームカウントダウン終了通知.
public class RoomCountdownFinish : SimpleCsvParser
{
	public int battle_num;
	/// <summary>
	/// Four enemy slots filled from alternating party id and type fields; "3,101,1,102,2\n" sets
	/// battle_num to 3, slot 0 to 101 and 1, and slot 1 to 102 and 2, leaving slots 2 and 3 at 0.
	/// </summary>
	public int[] enemy_partyid = new int[4];
	public int[] enemy_type = new int[4];
	public override void CsvParse(string csvdata)
	{
		base.CsvParse(csvdata);
		for (int i = 0; i < m_str_list.Count; i++)
		{
			switch (i)
			{
				case 0: battle_num = int.Parse(m_str_list[i]); break;
				case 1: enemy_partyid[0] = int.Parse(m_str_list[i]); break;
				case 2: enemy_type[0] = int.Parse(m_str_list[i]); break;
				case 3: enemy_partyid[1] = int.Parse(m_str_list[i]); break;
				case 4: enemy_type[1] = int.Parse(m_str_list[i]); break;
				case 5: enemy_partyid[2] = int.Parse(m_str_list[i]); break;
				case 6: enemy_type[2] = int.Parse(m_str_list[i]); break;
				case 7: enemy_partyid[3] = int.Parse(m_str_list[i]); break;
				case 8: enemy_type[3] = int.Parse(m_str_list[i]); break;
			}
		}
		m_str_list.Clear();
	}
}
// ルームカウントダウン失敗通知.
public class RoomCountdownFailed : SimpleCsvParser
{
	public int res_code;
	public string res_str;
	public override void CsvParse(string csvdata)
	{
		base.CsvParse(csvdata);
		for (int i = 0; i < m_str_list.Count; i++)
		{
			switch (i)
			{
				case 0: res_code = int.Parse(m_str_list[i]); break;
				case 1: res_str = m_str_list[i]; break;
			}
		}
		m_str_list.Clear();
	}
}

// メンバーチャット通知: member_type,msg_id (msg_id = tab * 10 + msg).
public class MemberChat : SimpleCsvParser
{
	/// <summary>
	/// Stays NONE when the payload has no first field.
	/// </summary>
	public BATTLE5_MEMBER_TYPE member_type = BATTLE5_MEMBER_TYPE.NONE;
	public int msg_id;
	public override void CsvParse(string csvdata)
	{
		base.CsvParse(csvdata);
		for (int i = 0; i < m_str_list.Count; i++)
		{
			switch (i)
			{
				case 0: member_type = (BATTLE5_MEMBER_TYPE)int.Parse(m_str_list[i]); break;
				case 1: msg_id = int.Parse(m_str_list[i]); break;
			}
		}
		m_str_list.Clear();
	}
}

// バトルサーバー復帰完了通知(step5_1).
public class RoomComeback : SimpleCsvParser
{
	public string comeback_token = string.Empty;
	public string result_cmd	 = string.Empty;
	public override void CsvParse(string csvdata)
	{
		// Does not use the base splitter and cuts only at the first comma; everything after it,
		// commas and newlines included, becomes result_cmd. For example, "tok,A,B" gives token
		// "tok" and result_cmd "A,B".
		char[] csv_separator = { ','};
		int prev_index = 0;
		int cut_index = 0;

        cut_index		= csvdata.IndexOfAny(csv_separator, prev_index);
        comeback_token	= csvdata.Substring(prev_index, cut_index - prev_index);

        cut_index++;
        prev_index		= cut_index;

		cut_index       = csvdata.Length;
        result_cmd      = csvdata.Substring(prev_index, cut_index - prev_index);

        m_str_list.Clear();
	}
}

// バトルサーバー復帰失敗通知(step5_1).
public class RoomComebackFailed : SimpleCsvParser
{
	/// <summary>
	/// FAILED remains when the payload has no first field.
	/// </summary>
	public int		res_code = (int)Battle5ResCode.FAILED;
	public string	res_str  = string.Empty;
	
	public override void CsvParse(string csvdata)
	{
		base.CsvParse(csvdata);
		for (int i = 0; i < m_str_list.Count; i++)
		{
			switch (i)
			{
				case 0: res_code = Global.parseInt(m_str_list[i], 0); break;
				case 1: res_str  = m_str_list[i]; break;
			}
		}
		m_str_list.Clear();
	}
}

// 復帰結果(step5_1).
public class ComebackResult : SimpleCsvParser
{
	/// <summary>
	/// Starts as NG so an empty payload reads as a failure in OnComebackResult.
	/// </summary>
	public int		res_code = (int)GAMEAPI_AUTH_RESULT.NG;
	public string	res_str  = string.Empty;

	public override void CsvParse(string csvdata)
	{
		base.CsvParse(csvdata);
		for (int i = 0; i < m_str_list.Count; i++)
		{
			switch (i)
			{
				case 0: res_code = Global.parseInt(m_str_list[i], 0); break;
				case 1: res_str  = m_str_list[i]; break;
			}
		}
		m_str_list.Clear();
	}
}

/*
 * Connects the UI to the battle server through the TbpClient transport. Outgoing requests are a
 * command name plus a comma-joined field string, handed to Merge. Incoming commands are dispatched
 * by name to the Recv handlers registered in the constructor. Each handler logs its payload and
 * then does one of four things: nothing more, pass the raw CSV to the BattlesvMgr singleton, pass
 * it to TeamRoom.Instance when one exists, or queue it in battle.BattleResultCmdMgr under its own
 * name. The connection callbacks report to BattlesvMgr and settle whatever operations TeamBtMgr is
 * flagged as waiting on.
 */
using ui.common;

/// <summary>
/// Declares no fields of its own; all state it reads or changes lives in the singletons reached
/// through TSingleton and in TeamRoom.Instance.
/// </summary>
public class BattlesvClient : TbpClient
{
    public BattlesvClient()
    {
        // Each server command name is bound to exactly one handler here. The string must match the
        // name the server sends, and a command not listed here has no handler in this class.
        RegistRecvMethod("MessageTest", RecvMessageTest);
        RegistRecvMethod("RoomCreateRequestResult", RecvRoomCreateRequestResult);
        RegistRecvMethod("RoomEnterRequestResult", RecvRoomEnterRequestResult);
        RegistRecvMethod("RoomMember", RecvRoomMember);
        RegistRecvMethod("RoomMemberRoomLoadingFinish", RecvRoomMemberRoomLoadingFinish);
        RegistRecvMethod("RoomDelete", RecvRoomDelete);
        RegistRecvMethod("RoomCountdownStart", RecvRoomCountdownStart);
        RegistRecvMethod("RoomCountdownFinish", RecvRoomCountdownFinish);
        RegistRecvMethod("RoomCountdownFailed", RecvRoomCountdownFailed);
        RegistRecvMethod("RoomCountdownCancel", RecvRoomCountdownCancel);
        RegistRecvMethod("RoomMatchingConditionReset", RecvRoomMatchingConditionReset);
        RegistRecvMethod("MemberChat", RecvMemberChat);
        RegistRecvMethod("MemberGameOver", RecvMemberGameOver);
        RegistRecvMethod("ApiGameStart", RecvApiGameStart);
        RegistRecvMethod("ApiTurnPhase", RecvApiTurnPhase);
        RegistRecvMethod("ApiUserPhase", RecvApiUserPhase);
        RegistRecvMethod("ApiCardPlayR", RecvApiCardPlayR);
        RegistRecvMethod("ApiUserAttack", RecvApiUserAttack);
        RegistRecvMethod("ApiEnemyPhase", RecvApiEnemyPhase);
        RegistRecvMethod("GamePause", RecvGamePause);
        RegistRecvMethod("GameNextStart", RecvGameNextStart);
        RegistRecvMethod("GameEnd", RecvGameEnd);
        RegistRecvMethod("RoomComeback", RecvRoomComeback);
        RegistRecvMethod("RoomComebackFailed", RecvRoomComebackFailed);
        RegistRecvMethod("ComebackResult", RecvComebackResult);
        RegistRecvMethod("ApiContinuePhaseStart", RecvApiContinuePhaseStart);
        RegistRecvMethod("ApiContinue", RecvApiContinue);
        RegistRecvMethod("ApiGameOver", RecvApiGameOver);
        RegistRecvMethod("ApiGameEnd", RecvApiGameEnd);
        RegistRecvMethod("ContinueResult", RecvContinueResult);
        RegistRecvMethod("ContinueFailed", RecvContinueFailed);
    }


    /// <summary>
    /// BattlesvMgr is told first. TeamBtMgr is resumed only when it is flagged as waiting for a
    /// connect, so a connect that TeamBtMgr did not start leaves it untouched.
    /// </summary>
    protected override void onConnected()
    {
        Log("onConnected");
        TSingleton<BattlesvMgr>.getInstance.OnConnected();
        {
            var teamBtMgr = TSingleton<TeamBtMgr>.getInstance;
            if (teamBtMgr != null && teamBtMgr.mp_is_busy_connect)
            {
                teamBtMgr.onBattleSvConnect();
            }
        }
    }

    /// <summary>
    /// A close while TeamBtMgr is waiting on a connect is reported through the same
    /// onBattleSvConnect callback used on connect, and this happens before BattlesvMgr hears of the
    /// close.
    /// </summary>
    protected override void onClosed()
    {
        Log("onClosed");
        {
            var teamBtMgr = TSingleton<TeamBtMgr>.getInstance;
            if (teamBtMgr != null && teamBtMgr.mp_is_busy_connect)
            {
                teamBtMgr.onBattleSvConnect();
            }
        }
        // BattlesvMgr is notified only if the singleton currently exists.
        if (TSingleton<BattlesvMgr>.getInstance != null)
        {
            TSingleton<BattlesvMgr>.getInstance.OnClosed();
        }
    }

    /// <summary>
    /// Settles every TeamBtMgr operation still flagged as busy, each through its own completion
    /// callback, so no waiter is left pending. Several flags can be set at once, and each is
    /// handled on its own in the order shown.
    /// </summary>
    protected override void onException(TBP_EXCEPTION except, System.Exception e)
    {
        Log("onException");
        {
            var teamBtMgr = TSingleton<TeamBtMgr>.getInstance;
            if (teamBtMgr != null)
            {
                if (teamBtMgr.mp_is_busy_connect)
                {
                    teamBtMgr.onBattleSvConnect();
                }
                if (teamBtMgr.mp_is_busy_multi_enter)
                {
                    // The multi-room-enter callback gets an empty receive record together with a
                    // CommonReceiveData whose only set field is result code -3202.
                    var data = new proto.TeamBattleMultiRoomEnterReceiveData();
                    var cd = new proto.CommonReceiveData();
                    cd.res_code = -3202;
                    teamBtMgr.onTeamBattleMultiRoomEnter(ref data, cd);
                }
                if (teamBtMgr.mp_is_busy_room_enter_req)
                {
                    // The room-enter waiter receives the same code -3202 with an empty message
                    // string.
                    teamBtMgr.onBattleSvRoomEnterRequest(-3202, string.Empty);
                }
                if (teamBtMgr.mp_is_busy_multi_room_create_req)
                {
                    // Room creation is answered with -1 and a BATTLE string-table message that
                    // takes the exception kind's name as its argument.
                    teamBtMgr.onBattleSvRoomCreateRequest(-1, StrTable.format(StrTable.MAIN_ID.BATTLE, 1, 5, except.ToString()));
                }
            }
        }
        // The connection is closed here only when no BattleMgr exists; while one exists, this
        // method leaves it open.
        if (TSingleton<battle.BattleMgr>.getInstance == null)
        {
            Close();
        }
        // Only CONNECT_REFUSED gets extra handling; every other exception kind ends after the
        // steps above.
        switch (except)
        {
            case TBP_EXCEPTION.CONNECT_REFUSED:
                // Applies only while BattlesvMgr is in comeback mode. The refused reconnect is
                // shown as an error dialog, and dismissing it hides the dialog object and retires
                // the battle through BattleMgr.
                if (TSingleton<BattlesvMgr>.getInstance.mp_comeback)
                {
                    TSingleton<DialogMgr>.getInstance.openErrorDialog(StrTable.format(StrTable.MAIN_ID.BATTLE, 1, 3),
                        (UnityEngine.GameObject obj) =>
                        {
                            obj.SetActive(false);
                            TSingleton<battle.BattleMgr>.getInstance.retire();
                        });
                }
                break;
        }
    }

    /// <summary>
    /// Override of the base hook, left with no work in this client.
    /// </summary>
    protected override void onThink()
    {
    }

    /// <summary>
    /// A pong is only logged; nothing else here reacts to it.
    /// </summary>
    protected override void onRecvPong()
    {
        Log("onRecvPong");
    }


    /// <summary>
    /// Sends a fixed multi-line test payload under the command name Test; the text goes out
    /// verbatim.
    /// </summary>
    public void SendTest()
    {
        string commandName = "Test";
        string commandData = "ああああああ\n";
        commandData += "（＾Д＾）,";
        commandData += "test2,";
        commandData += "test3,";
        Merge(commandName, commandData);
    }

    /// <summary>
    /// Same command pattern with an empty payload under the name Test2.
    /// </summary>
    public void SendTest2()
    {
        string commandName = "Test2";
        string commandData = string.Empty;
        Merge(commandName, commandData);
    }

    /// <summary>
    /// The command line becomes the whole payload unchanged, so any commas it contains reach the
    /// server as field separators.
    /// </summary>
    public void SendAdminCmd(string cmdline)
    {
        string commandName = "AdminCmd";
        string commandData = cmdline;
        Log(commandName + ": " + commandData);
        Merge(commandName, commandData);
    }

    /// <summary>
    /// Fields go out in parameter order, comma-joined with no escaping, so the string arguments
    /// must not contain commas or every later field shifts. Example: (10, 3, 1, "pw", 0, 0, 0,
    /// "tok", "sig") sends "10,3,1,pw,0,0,0,tok,sig". A null or empty room_pass still keeps its
    /// slot, giving "10,3,1,,0,0,0,tok,sig".
    /// </summary>
    public void SendRoomCreateRequest(int userid, int bossid, int room_type, string room_pass, int need_deck_rank, int need_hp, int need_fame, string auth_token, string signature)
    {
        string commandName = "RoomCreateRequest";
        string commandData = userid.ToString();
        commandData += "," + bossid.ToString();
        commandData += "," + room_type.ToString();
        commandData += "," + room_pass;
        commandData += "," + need_deck_rank.ToString();
        commandData += "," + need_hp.ToString();
        commandData += "," + need_fame.ToString();
        commandData += "," + auth_token;
        commandData += "," + signature;
        Log(commandName);
        Merge(commandName, commandData);
    }

    /// <summary>
    /// Uses the same comma-joined layout with six fields, and roomid is written as a full long.
    /// Example: (10, 1234567890123, 2, "", "tok", "sig") gives "10,1234567890123,2,,tok,sig".
    /// </summary>
    public void SendRoomEnterRequest(int userid, long roomid, int arthur_type, string room_pass, string auth_token, string signature)
    {
        string commandName = "RoomEnterRequest";
        string commandData = userid.ToString();
        commandData += "," + roomid.ToString();
        commandData += "," + arthur_type.ToString();
        commandData += "," + room_pass;
        commandData += "," + auth_token;
        commandData += "," + signature;
        Log(commandName);
        Merge(commandName, commandData);
    }

    public void SendRoomLoadingFinish()
    {
        string commandName = "RoomLoadingFinish";
        string commandData = string.Empty;
        Log(commandName + ": " + commandData);
        Merge(commandName, commandData);
    }

    /// <summary>
    /// This and the other parameterless requests below carry an empty payload, so only the command
    /// name tells them apart.
    /// </summary>
    public void SendRoomLeaveRequest()
    {
        string commandName = "RoomLeaveRequest";
        string commandData = string.Empty;
        Merge(commandName, commandData);
    }

    public void SendRoomCountdownStartRequest()
    {
        string commandName = "RoomCountdownStartRequest";
        string commandData = string.Empty;
        Merge(commandName, commandData);
    }

    public void SendRoomCountdownCancelRequest()
    {
        string commandName = "RoomCountdownCancelRequest";
        string commandData = string.Empty;
        Merge(commandName, commandData);
    }

    public void SendRoomMatchingConditionResetRequest()
    {
        string commandName = "RoomMatchingConditionResetRequest";
        string commandData = string.Empty;
        Merge(commandName, commandData);
    }

    /// <summary>
    /// Sends the message id as a single decimal field, not the chat text itself.
    /// </summary>
    public void SendChat(int msg_id)
    {
        string commandName = "Chat";
        string commandData = msg_id.ToString();
        Merge(commandName, commandData);
    }

    public void SendLoadingFinish()
    {
        string commandName = "LoadingFinish";
        string commandData = string.Empty;
        Merge(commandName, commandData);
    }

    public void SendGameStartFinish()
    {
        string commandName = "GameStartFinish";
        string commandData = string.Empty;
        Merge(commandName, commandData);
    }

    public void SendGameNextFinish()
    {
        string commandName = "GameNextFinish";
        string commandData = string.Empty;
        Merge(commandName, commandData);
    }

    /// <summary>
    /// Always sends exactly ten fields, five (card_type, target) pairs in slot order 0 to 4.
    /// Example: type 7 on target 2 in slot 0, with all other arguments 0, gives
    /// "7,2,0,0,0,0,0,0,0,0".
    /// </summary>
    public void SendCardPlay(int card_type0, int target0, int card_type1, int target1, int card_type2, int target2, int card_type3, int target3, int card_type4, int target4)
    {
        string commandName = "CardPlay";
        string commandData = card_type0.ToString();
        commandData += "," + target0.ToString();
        commandData += "," + card_type1.ToString();
        commandData += "," + target1.ToString();
        commandData += "," + card_type2.ToString();
        commandData += "," + target2.ToString();
        commandData += "," + card_type3.ToString();
        commandData += "," + target3.ToString();
        commandData += "," + card_type4.ToString();
        commandData += "," + target4.ToString();
        Merge(commandName, commandData);
    }

    /// <summary>
    /// Uses the same ten-field layout as SendCardPlay and differs only in the command name, so a
    /// layout change has to be made in both.
    /// </summary>
    public void SendCardPlayTimeup(int card_type0, int target0, int card_type1, int target1, int card_type2, int target2, int card_type3, int target3, int card_type4, int target4)
    {
        string commandName = "CardPlayTimeup";
        string commandData = card_type0.ToString();
        commandData += "," + target0.ToString();
        commandData += "," + card_type1.ToString();
        commandData += "," + target1.ToString();
        commandData += "," + card_type2.ToString();
        commandData += "," + target2.ToString();
        commandData += "," + card_type3.ToString();
        commandData += "," + target3.ToString();
        commandData += "," + card_type4.ToString();
        commandData += "," + target4.ToString();
        Merge(commandName, commandData);
    }

    public void SendUserAttackFinish()
    {
        string commandName = "UserAttackFinish";
        string commandData = string.Empty;
        Merge(commandName, commandData);
    }

    public void SendEnemyPhaseFinish()
    {
        string commandName = "EnemyPhaseFinish";
        string commandData = string.Empty;
        Merge(commandName, commandData);
    }

    public void SendTurnPhaseFinish()
    {
        string commandName = "TurnPhaseFinish";
        string commandData = string.Empty;
        Merge(commandName, commandData);
    }

    /// <summary>
    /// Example: (10, 55, "abc", 3) sends "10,55,abc,3". The token is appended raw, so it must not
    /// contain a comma.
    /// </summary>
    public void SendComeback(int userid, long roomid, string comeback_token, int progress)
    {
        string commandName = "Comeback";
        string commandData = userid.ToString();
        commandData += "," + roomid.ToString();
        commandData += "," + comeback_token;
        commandData += "," + progress.ToString();
        Merge(commandName, commandData);
    }

    public void SendContinue()
    {
        string commandName = "Continue";
        string commandData = string.Empty;
        Merge(commandName, commandData);
    }

    public void SendContinuePhaseFinish()
    {
        string commandName = "ContinuePhaseFinish";
        string commandData = string.Empty;
        Merge(commandName, commandData);
    }

    public void SendGameOverPhaseFinish()
    {
        string commandName = "GameOverPhaseFinish";
        string commandData = string.Empty;
        Merge(commandName, commandData);
    }

    /// <summary>
    /// Like every handler here, it returns 0 whatever the payload; this one only logs.
    /// </summary>
    private int RecvMessageTest(string csvdata)
    {
        Log("RecvMessageTest: " + csvdata);
        return 0;
    }

    /// <summary>
    /// The raw CSV is passed on unparsed, as in each BattlesvMgr-bound handler.
    /// </summary>
    private int RecvRoomCreateRequestResult(string csvdata)
    {
        Log("RecvRoomCreateRequestResult: " + csvdata);
        TSingleton<BattlesvMgr>.getInstance.OnRoomCreateRequestResult(csvdata);
        return 0;
    }

    private int RecvRoomEnterRequestResult(string csvdata)
    {
        Log("RecvRoomEnterRequestResult: " + csvdata);
        TSingleton<BattlesvMgr>.getInstance.OnRoomEnterRequestResult(csvdata);
        return 0;
    }

    private int RecvRoomMember(string csvdata)
    {
        Log("RecvRoomMember: " + csvdata);
        TSingleton<BattlesvMgr>.getInstance.OnRoomMember(csvdata);
        return 0;
    }

    /// <summary>
    /// Only logged; no manager is told of this command.
    /// </summary>
    private int RecvRoomMemberRoomLoadingFinish(string csvdata)
    {
        Log("RecvRoomMemberRoomLoadingFinish: " + csvdata);
        return 0;
    }

    /// <summary>
    /// Routed to the TeamRoom screen rather than BattlesvMgr. When no TeamRoom instance exists, the
    /// command has no effect beyond the log, and the payload is never used.
    /// </summary>
    private int RecvRoomDelete(string csvdata)
    {
        Log("RecvRoomDelete: " + csvdata);
        if (TeamRoom.Instance != null)
        {
            TeamRoom.Instance.OnRoomDelete();
        }
        return 0;
    }

    private int RecvRoomCountdownStart(string csvdata)
    {
        Log("RecvRoomCountdownStart: " + csvdata);
        TSingleton<BattlesvMgr>.getInstance.OnRoomCountdownStart(csvdata);
        return 0;
    }

    private int RecvRoomCountdownFinish(string csvdata)
    {
        Log("RecvRoomCountdownFinish: " + csvdata);
        TSingleton<BattlesvMgr>.getInstance.OnRoomCountdownFinish(csvdata);
        return 0;
    }

    private int RecvRoomCountdownFailed(string csvdata)
    {
        Log("RecvRoomCountdownFailed: " + csvdata);
        TSingleton<BattlesvMgr>.getInstance.OnRoomCountdownFailed(csvdata);
        return 0;
    }

    /// <summary>
    /// Like RecvRoomDelete, this depends on a live TeamRoom instance and ignores the payload.
    /// </summary>
    private int RecvRoomCountdownCancel(string csvdata)
    {
        Log("RecvRoomCountdownCancel: " + csvdata);
        if (TeamRoom.Instance != null)
        {
            TeamRoom.Instance.OnRoomCountdownCancel();
        }
        return 0;
    }

    private int RecvRoomMatchingConditionReset(string csvdata)
    {
        Log("RecvRoomMatchingConditionReset: " + csvdata);
        if (TeamRoom.Instance != null)
        {
            TeamRoom.Instance.OnRoomMatchingConditionReset();
        }
        return 0;
    }

    private int RecvMemberChat(string csvdata)
    {
        Log("RecvMemberChat: " + csvdata);
        TSingleton<BattlesvMgr>.getInstance.OnMemberChat(csvdata);
        return 0;
    }

    /// <summary>
    /// Only logged, like RecvGamePause below.
    /// </summary>
    private int RecvMemberGameOver(string csvdata)
    {
        Log("RecvMemberGameOver: " + csvdata);
        return 0;
    }

    /// <summary>
    /// Battle-progress commands are queued in BattleResultCmdMgr rather than acted on here. The key
    /// is a string literal equal to the method name, so renaming the method does not change the
    /// key.
    /// </summary>
    private int RecvApiCardPlayR(string csvdata)
    {
        Log("RecvApiCardPlayR: " + csvdata);
        TSingleton<battle.BattleResultCmdMgr>.getInstance.onRecvAdd("RecvApiCardPlayR", csvdata);
        return 0;
    }

    /// <summary>
    /// BattlesvMgr is notified before the game-start command is queued, so its state is updated
    /// first.
    /// </summary>
    private int RecvApiGameStart(string csvdata)
    {
        Log("RecvApiGameStart: " + csvdata);
        TSingleton<BattlesvMgr>.getInstance.OnApiGameStart();
        TSingleton<battle.BattleResultCmdMgr>.getInstance.onRecvAdd("RecvApiGameStart", csvdata);
        return 0;
    }

    private int RecvApiTurnPhase(string csvdata)
    {
        Log("RecvApiTurnPhase: " + csvdata);
        TSingleton<battle.BattleResultCmdMgr>.getInstance.onRecvAdd("RecvApiTurnPhase", csvdata);
        return 0;
    }

    private int RecvApiUserPhase(string csvdata)
    {
        Log("RecvApiUserPhase: " + csvdata);
        TSingleton<battle.BattleResultCmdMgr>.getInstance.onRecvAdd("RecvApiUserPhase", csvdata);
        return 0;
    }

    private int RecvApiUserAttack(string csvdata)
    {
        Log("RecvApiUserAttack: " + csvdata);
        TSingleton<battle.BattleResultCmdMgr>.getInstance.onRecvAdd("RecvApiUserAttack", csvdata);
        return 0;
    }

    private int RecvApiEnemyPhase(string csvdata)
    {
        Log("RecvApiEnemyPhase: " + csvdata);
        TSingleton<battle.BattleResultCmdMgr>.getInstance.onRecvAdd("RecvApiEnemyPhase", csvdata);
        return 0;
    }

    private int RecvGamePause(string csvdata)
    {
        Log("RecvGamePause: " + csvdata);
        return 0;
    }

    /// <summary>
    /// BattlesvMgr is called without the payload; the CSV is only logged.
    /// </summary>
    private int RecvGameNextStart(string csvdata)
    {
        Log("RecvGameNextStart: " + csvdata);
        TSingleton<BattlesvMgr>.getInstance.OnGameNextStart();
        return 0;
    }

    private int RecvGameEnd(string csvdata)
    {
        Log("RecvGameEnd: " + csvdata);
        TSingleton<BattlesvMgr>.getInstance.OnGameEnd();
        return 0;
    }

    /// <summary>
    /// Comeback results go straight to BattlesvMgr with the raw CSV, not through the battle command
    /// queue.
    /// </summary>
    private int RecvRoomComeback(string csvdata)
    {
        Log("RecvRoomComeback: " + csvdata);
        TSingleton<BattlesvMgr>.getInstance.OnRoomComeback(csvdata);
        return 0;
    }

    private int RecvRoomComebackFailed(string csvdata)
    {
        Log("RecvRoomComebackFailed: " + csvdata);
        TSingleton<BattlesvMgr>.getInstance.OnRoomComebackFailed(csvdata);
        return 0;
    }

    private int RecvComebackResult(string csvdata)
    {
        Log("RecvComebackResult: " + csvdata);
        TSingleton<BattlesvMgr>.getInstance.OnComebackResult(csvdata);
        return 0;
    }

    /// <summary>
    /// The continue and game-over Api commands are queued just like the other Api commands.
    /// </summary>
    private int RecvApiContinuePhaseStart(string csvdata)
    {
        Log("RecvApiContinuePhaseStart: " + csvdata);
        TSingleton<battle.BattleResultCmdMgr>.getInstance.onRecvAdd("RecvApiContinuePhaseStart", csvdata);
        return 0;
    }

    private int RecvApiContinue(string csvdata)
    {
        Log("RecvApiContinue: " + csvdata);
        TSingleton<battle.BattleResultCmdMgr>.getInstance.onRecvAdd("RecvApiContinue", csvdata);
        return 0;
    }

    private int RecvApiGameOver(string csvdata)
    {
        Log("RecvApiGameOver: " + csvdata);
        TSingleton<battle.BattleResultCmdMgr>.getInstance.onRecvAdd("RecvApiGameOver", csvdata);
        return 0;
    }

    private int RecvApiGameEnd(string csvdata)
    {
        Log("RecvApiGameEnd: " + csvdata);
        TSingleton<battle.BattleResultCmdMgr>.getInstance.onRecvAdd("RecvApiGameEnd", csvdata);
        return 0;
    }

    /// <summary>
    /// ContinueResult and ContinueFailed go to BattlesvMgr directly instead of the queue.
    /// </summary>
    private int RecvContinueResult(string csvdata)
    {
        Log("RecvContinueResult: " + csvdata);
        TSingleton<BattlesvMgr>.getInstance.OnContinueResult(csvdata);
        return 0;
    }

    private int RecvContinueFailed(string csvdata)
    {
        Log("RecvContinueFailed: " + csvdata);
        TSingleton<BattlesvMgr>.getInstance.OnContinueFailed(csvdata);
        return 0;
    }
}

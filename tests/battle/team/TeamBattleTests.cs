using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using proto;
using StandInServer;
using tests.uiparts;
using ui.battle;
using UnityEngine;
using Xunit;

namespace tests.battle
{
	/// <summary>
	/// Team battle as the screens join TeamBtMgr, BattlesvMgr, BattlesvClient and TbpClient, against the
	/// stand-in server and its battle server in-process on free loopback ports.
	/// </summary>
	[Collection("Engine")]
	public class TeamBattleTests
	{
		// Frames until the condition holds, each lasting its time on the wall clock, where the battle server's timers run.
		static void RunUntil(Func<bool> done, float seconds = 20f)
		{
			for (float t = 0f; !done() && t < seconds; t += Engine.FixedDelta) Engine.RunRealTime(Engine.FixedDelta);
			Assert.True(done(), "timed out");
		}

		static CommonReceiveData s_reply;
		static void Reply(CommonReceiveData r) { s_reply = r; }
		static CommonReceiveData Await(Action<Action<CommonReceiveData>> send)
		{
			s_reply = null;
			send(Reply);
			RunUntil(() => s_reply != null);
			return s_reply;
		}

		static TeamBtMgr Team { get { return TSingleton<TeamBtMgr>.getInstance; } }
		static BattlesvMgr Sv { get { return TSingleton<BattlesvMgr>.getInstance; } }

		static GameServer Start(TeamBtMgr.PLAY_MODE mode)
		{
			World.Reset();
			TSingleton<BattlesvMgr>.delete();
			World.InstallCpk();
			GameServer server = World.GoHome();
			server.Battlesv.BotDelayMs = 50;
			server.Battlesv.CountdownSec = 1;
			ServiceLocator<CardMgr>.Instance.CardShowSend();				// TeamSt: the cards and decks
			RunUntil(() => !ServiceLocator<CardMgr>.Instance.is_busy);
			ServiceLocator<CardMgr>.Instance.select_deck_arthur_type = 1;	// as the deck choice leaves it
			TSingleton<TeamBtMgr>.Instance.Initialize(mode);					// TeamStMake / TeamStSearch
			return server;
		}

		// BattleSvConnect then the room request, as TeamStMake.RoomCreateSend / TeamStSearch.RoomEnterSend chain them.
		static int ConnectAndRequest(bool create)
		{
			bool? connected = null;
			Team.BattleSvConnect(r => connected = r);
			RunUntil(() => connected != null);
			Assert.True(connected);
			int? code = null;
			if (create) Team.BattleSvRoomCreateRequest((c, s) => code = c);
			else Team.BattleSvRoomEnterRequest((c, s) => code = c);
			RunUntil(() => code != null);
			return code.Value;
		}

		static void Search(string pass)
		{
			Assert.Equal(0, Await(r => Team.TeamBattleMultiRoomSearchSend(1, 0, GameServer.TEAM_BOSSID, pass, r)).res_code);
			Team.SetRoomIdx(0);												// TeamLoListItem
		}

		[Fact]
		public void RoomCreatedFilledCountedDownPlayedToItsResult()
		{
			GameServer server = Start(TeamBtMgr.PLAY_MODE.ROOM_CREATE);
			Assert.Equal(0, Await(r => Team.TeamBattleMultiShowSend(r)).res_code);
			Team.SetBossSelectGroupIndex(0);								// TeamSlSt
			Team.SetBossSelectDiffIndex(0);
			Assert.Equal(0, Await(r => Team.TeamBattleMultiRoomCreateSend(1, 0, r)).res_code);
			server.Battlesv.BotFillTo = 4;
			Assert.Equal(0, ConnectAndRequest(true));
			RunUntil(() => Sv.IsRoomMemberMinimum());						// computer-run members join
			Assert.True(Sv.IsHostSelf());
			string log = string.Empty;
			Sv.mp_battlesv_client.LogPrinter = m => log += m + "\n";
			TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID(20, 0, 0L, scene.SimpleSceneMgr.RENDITION.DEFAULT);	// TeamStMake: on to TeamRm
			RunUntil(() => Sv.IsRoomMemberGathered());						// all four seats
			RunUntil(() => ArthurPanelSet.Instance != null && Array.TrueForAll(ArthurPanelSet.Instance.arthurpanels, p => Shown(p)));	// the room shows them
			TeamRmStartBtn start = UnityEngine.Object.FindObjectOfType<TeamRmStartBtn>();
			RunUntil(() => start.is_open);									// the host's start button
			RunUntil(() => log.Contains("RecvRoomMemberRoomLoadingFinish: " + (int)Sv.mp_member_type_player + "\n"));	// TeamRoom.Ready, once the members' models are in
			int gold = server.Accounts[GameServer.SAVED_USER_UUID].gold;
			start.SendMessage("OnClick");									// the countdown, then the room goes to battle
			RunUntil(() => Sv.mp_multi_start_data != null);
			Assert.Equal(GameServer.TEAM_ENEMY_PARTYID, Sv.mp_multi_start_data.enemy_partyid[0]);
			Assert.True(tests.start.StartRun.Until(() => Application.loadedLevelName == "Result", 10000));	// the battle: no timers, its replies come at once
			Assert.Equal(gold + GameServer.TEAM_WIN_GOLD, server.Accounts[GameServer.SAVED_USER_UUID].gold);
			Assert.NotNull(TSingleton<ResultMgr>.getInstance.res_data);
		}

		// The arthur panels (the battle UI's set; the room shows the same), set up from the room's members as TeamRoom.SetupMember does.
		static ArthurPanelBase[] Panels()
		{
			host.Scenes.Load("Party");
			ArthurPanelBase[] panels = ArthurPanelSet.Instance.arthurpanels;
			for (int i = 0; i < 4; i++)
			{
				RoomMemberInfo info = Sv.GetRoomMemberInfo(BATTLE5_MEMBER_TYPE.USER1 + i);
				if (info != null) panels[i].initialize(BATTLE5_MEMBER_TYPE.USER1 + i, info);
				else panels[i].initialize(BATTLE5_MEMBER_TYPE.USER1 + i, ARTHUR_TYPE.MERCENARY, string.Empty, 0, 0, 0, 0, 0);
			}
			return panels;
		}

		static bool Shown(ArthurPanelBase panel)
		{
			RoomMemberInfo info = Sv.GetRoomMemberInfo(panel.member_type);
			return info != null && panel.arthur_name == (info.is_cpu == 0 ? info.name : string.Empty);
		}

		static string Said(ArthurPanelBase panel)
		{
			return ((UILabel)typeof(ArthurPanelBase).GetField("m_msg_lbl", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel)).text;
		}

		[Fact]
		public void RoomFoundBySearchJoinedAndChattedIn()
		{
			Start(TeamBtMgr.PLAY_MODE.ROOM_ENTER);
			Search(string.Empty);											// no room waits: a computer-run member opens one
			Assert.Equal(0, Await(r => Team.TeamBattleMultiRoomEnterSend(r)).res_code);
			Assert.Equal(0, ConnectAndRequest(false));
			RunUntil(() => Sv.GetRoomMemberInfoPlayer() != null);
			Assert.Equal(BATTLE5_MEMBER_TYPE.USER2, Sv.mp_member_type_player);
			Assert.False(Sv.IsHostSelf());
			host.Scenes.Load("Chat");										// TeamRoom's added scene
			ArthurPanelBase[] panels = Panels();
			string text = StrTable.getString(200, 0, 3);					// the strategy tab's fourth message
			Assert.NotEmpty(text);
			Chat.Instance.SendChat(0, 3);									// ChatWindow.onClickWinMsg04: msg_id 3
			Assert.Equal(text, Said(panels[1]));							// shown at once on the sender's panel
			RunUntil(() => Said(panels[0]) == text);						// the computer-run host answers it
			Sv.mp_battlesv_client.SendRoomLoadingFinish();					// the computer-run host then counts down
			RunUntil(() => Sv.mp_multi_start_data != null);
		}

		[Fact]
		public void TbpFramingSplitJoinedAndBroken()
		{
			World.Reset();
			Assert.NotNull(TSingleton<GameMgr>.Instance);						// RoomMember asks it for the player
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			BattlesvMgr sv = TSingleton<BattlesvMgr>.Instance.Initialize();
			Assert.Equal(0, sv.mp_battlesv_client.Connect("127.0.0.1", ((IPEndPoint)l.LocalEndpoint).Port));
			NetworkStream s = l.AcceptTcpClient().GetStream();
			Action<string> send = text => { byte[] b = Encoding.UTF8.GetBytes(text); s.Write(b, 0, b.Length); };
			Func<BATTLE5_MEMBER_TYPE, RoomMemberInfo> member = t => sv.GetRoomMemberInfo(t);
			// a message cut inside its method line and inside a body line
			send("RoomMem");
			sv.Update();
			send("ber{\n1,7,3,1,1,900,1,1,1,0,Al");
			sv.Update();
			send("ice,0,0,1,2,0,0,0\n}\n");
			RunUntil(() => { sv.Update(); return member(BATTLE5_MEMBER_TYPE.USER1) != null; });
			Assert.Equal("Alice", member(BATTLE5_MEMBER_TYPE.USER1).name);
			// two messages in one read; a body line that only starts with "}" is data; unknown methods are skipped
			send("Unknown{\n}x\n}\nRoomMember{\n2,8,3,1,1,900,1,1,1,0,}Bob,0,0,1,2,0,0,0\n}\n");
			RunUntil(() => { sv.Update(); return member(BATTLE5_MEMBER_TYPE.USER2) != null; });
			Assert.Equal("}Bob", member(BATTLE5_MEMBER_TYPE.USER2).name);
			// the client pings the server in the same framing
			byte[] buf = new byte[256];
			Assert.StartsWith("Ping{\n}\n", Encoding.UTF8.GetString(buf, 0, s.Read(buf, 0, buf.Length)));
			// a method line without "{" ends the connection
			send("RoomMember\n");
			RunUntil(() => { sv.Update(); return !sv.mp_battlesv_client.IsConnected(); });
			l.Stop();
			// a refused connection is told apart from other failures
			string log = string.Empty;
			sv.mp_battlesv_client.LogPrinter = m => log += m + "\n";
			Assert.Equal(-1, sv.mp_battlesv_client.Connect("127.0.0.1", ((IPEndPoint)l.LocalEndpoint).Port));
			Assert.Contains("Exception[CONNECT_REFUSED]", log);
		}
	}
}

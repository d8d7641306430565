using System;
using System.Collections.Generic;
using System.Linq;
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

		static BattlesvMgr Sv { get { return TSingleton<BattlesvMgr>.getInstance; } }

		// A line as the user types it, then half a second on the wall clock.
		static void Tap(string line) { host.Program.Command(line); Engine.RunRealTime(0.5f); }

		// The saved user at Home; the battle server's computer-run members join a waiting room at once.
		static GameServer Home()
		{
			World.Reset();
			TSingleton<BattlesvMgr>.delete();
			GameServer server = World.GoHome();
			server.Battlesv.BotDelayMs = 50;
			server.Battlesv.CountdownSec = 1;
			return server;
		}

		// The battle menu's team battle for everyone, one of its two ways in.
		static void Everyone(string way)
		{
			Tap("Menu/m_itemm_mgr/m_items[1] onClickMain");
			Tap("Menu/m_itemm_mgr/m_items[1] onClickEveryone");
			Tap("Menu/m_itemm_mgr/m_items[1] " + way);
		}

		static ArthurPanelBase Panel(BATTLE5_MEMBER_TYPE member) { return ArthurPanelSet.Instance.getArthurPanel(member); }

		static string Said(ArthurPanelBase panel)
		{
			return ((UILabel)typeof(ArthurPanelBase).GetField("m_msg_lbl", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel)).text;
		}

		// A room made from the menu for the boss at that row, its two computer-run members in, started by the host.
		static void MakeRoomAndStart(int boss_row)
		{
			Everyone("onClickRoomMake");
			RunUntil(() => GameObject.Find("TeamSlSt/m_large_item_list/m_picker/Connect/item(Clone)") != null);
			Tap("TeamSlSt/m_large_item_list/m_picker/Connect/item(Clone)#0 notifyClick true");
			Tap("TeamSlSt/m_middle_item_list/m_picker/Connect/item(Clone)#" + boss_row + " OnClickStageInfo");	// the boss's info window, closed by the back key
			Assert.Equal(TSingleton<TeamBtMgr>.getInstance.mp_select_boss_group.bosses[boss_row].difficulty, GameObject.Find("TeamSlSt_StageInfo(Clone)/m_floor_label").GetComponent<UILabel>().text);
			Tap("key Escape");
			Assert.Null(GameObject.Find("TeamSlSt_StageInfo(Clone)"));
			Tap("TeamSlSt/m_middle_item_list/m_picker/Connect/item(Clone)#" + boss_row + " notifyClick true");
			Tap("DeckSl/ok_btn onClick");
			RunUntil(() => Application.loadedLevelName == "TeamRm" && Sv != null && Sv.GetRoomMemberInfo(BATTLE5_MEMBER_TYPE.USER3) != null);
			Assert.True(Sv.IsHostSelf());
			string log = string.Empty;
			Sv.mp_battlesv_client.LogPrinter = m => log += m + "\n";
			RunUntil(() => ArthurPanelSet.Instance != null && Panel(BATTLE5_MEMBER_TYPE.USER3) != null && Panel(BATTLE5_MEMBER_TYPE.USER3).arthur_name == Sv.GetRoomMemberInfo(BATTLE5_MEMBER_TYPE.USER3).name);
			RunUntil(() => log.Contains("RecvRoomMemberRoomLoadingFinish: " + (int)Sv.mp_member_type_player + "\n"));	// TeamRoom.Ready, once the members' models are in
			Assert.Equal(string.Format("Deck_Rank_{0:D2}", (int)Sv.GetRoomMemberInfo(BATTLE5_MEMBER_TYPE.USER2).deck_rank), Panel(BATTLE5_MEMBER_TYPE.USER2).member_info.transform.Find("m_disp[1]/m_deck_rank_sprite").GetComponent<UISprite>().spriteName);	// a member's info: its deck rank
			Tap("TeamRm/m_start_btn OnClick");								// the countdown fills the last seat, then the battle
			Assert.Null(GameObject.Find("TeamRm/m_start_btn"));				// the start button closed by its Out clip
			RunUntil(() => Sv.mp_multi_start_data != null);
		}

		[Fact]
		public void RoomMadeFromTheMenuFilledPlayedToItsResultAndBackHome()
		{
			GameServer server = Home();
			server.Battlesv.BotFillTo = 3;									// two computer-run members join
			Account user = server.Accounts[GameServer.SAVED_USER_UUID];
			int bp = int.Parse(GameObject.Find("Menu/m_status/m_bp_now_label").GetComponent<UILabel>().text);
			MakeRoomAndStart(0);
			Assert.True(tests.start.StartRun.Until(() => Application.loadedLevelName == "Result", 20000));	// the battle: its replies come at once
			Assert.Equal(3, TSingleton<ResultMgr>.getInstance.res_data.friend.members.Length);	// the three who fought beside
			Assert.All(TSingleton<ResultMgr>.getInstance.res_data.friend.members, m => Assert.Equal(0, m.state));	// computer-run, no friends
			Assert.Single(((ResultMgr.TeamBattleResultData)TSingleton<ResultMgr>.getInstance.res_data).fame.rewards);	// the fame step shows
			string[] fame = null;											// the fame step's names, a slot a hero type
			for (int i = 0; i < 20 && GameObject.Find("Result_Window01(Clone)") == null; i++)	// the clear, the arthur, the fame bonus
			{
				Tap("touch");
				Tap("Result/NextBtn onClick");
				GameObject last = GameObject.Find("Result/FameResultSet/bonusWindow/fameBonusDisps[3]/playerNameLabel");
				if (last != null && last.GetComponent<UILabel>().text != string.Empty)
					fame = Enumerable.Range(0, 4).Select(k => GameObject.Find("Result/FameResultSet/bonusWindow/fameBonusDisps[" + k + "]/playerNameLabel").GetComponent<UILabel>().text).ToArray();
			}
			Assert.True(fame != null, "the fame step's names never filled");
			Assert.Equal(user.name, fame[0]);								// the user's own hero type's slot, the others each member's own name once
			Assert.Equal(4, fame.Distinct().Count());
			Tap("Result_Window01(Clone) onClickClose");						// the members who fought beside
			Assert.True(tests.start.StartRun.Until(() => Application.loadedLevelName == "Home", 3000));
			UILabel bp_now = GameObject.Find("Menu/m_status/m_bp_now_label").GetComponent<UILabel>();
			RunUntil(() => bp_now.text != string.Empty);
			Assert.Equal((bp - GameServer.TEAM_BP).ToString(), bp_now.text);	// the room's BP spent
		}

		[Fact]
		public void FallenPartyContinuedFromTheContinueWindowThenRetired()
		{
			Home();
			MakeRoomAndStart(1);												// the Ogre: a member falls each turn, the user's own one waits out its card choices
			Assert.True(tests.start.StartRun.Until(() => GameObject.Find("Cmn_WindowContinue(Clone)") != null, 20000));	// the party is down
			Tap("Cmn_WindowContinue(Clone) onYesClick");					// the free continue
			RunUntil(() => TSingleton<TeamBtMgr>.getInstance.mp_free_continue_remain == 0 && !TSingleton<global::battle.BattleParamMgr>.getInstance.getPlayerMemberData().isDead());
			Tap("RetireBtn onClick");										// then retired from the pause window
			Assert.Equal("Goblin / Ogre / Troll", GameObject.Find("Cmn_WindowPause(Clone)/m_stage_lbl").GetComponent<UILabel>().text);	// the boss group's name
			Tap("Cmn_WindowPause(Clone) onRetireClick");
			Tap("Cmn_WindowRetire(Clone) onRetireClick");
			Assert.True(tests.start.StartRun.Until(() => Application.loadedLevelName == "Home", 3000));
		}

		[Fact]
		public void RoomFoundInTheLobbyJoinedAndChattedIn()
		{
			Home();
			Everyone("onClickRoomSearch");
			RunUntil(() => DeckSl.Instance != null && DeckSl.Instance.ok_btn.is_open);
			Tap("DeckSl/ok_btn onClick");									// no room waits: a computer-run member opens one
			RunUntil(() => GameObject.Find("TeamLo/m_list/m_picker/Connect/item(Clone)") != null);
			Assert.Equal("TeamLo_Member01", GameObject.Find("TeamLo/m_list/m_picker/Connect/item(Clone)/m_member_sprite[1]").GetComponent<UISprite>().spriteName);	// its host at the second hero type, the user's left free
			Assert.Equal("TeamLo_Member00", GameObject.Find("TeamLo/m_list/m_picker/Connect/item(Clone)/m_member_sprite[0]").GetComponent<UISprite>().spriteName);
			Tap("TeamLo/m_side_btn OnClickSearch");							// a room ID too short is refused with the game's text
			Tap("TeamLo_Info(Clone)/m_pass/m_input OnInput ab");
			Tap("TeamLo_Info(Clone) onClickOK");
			Assert.Equal(string.Format(StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 20, 20), 4), GameObject.Find("Cmn_Window01(Clone)/m_msg_lbl").GetComponent<UILabel>().text);
			Tap("key Escape");
			Tap("TeamLo_Info(Clone) onClickClose");
			Tap("TeamLo/m_list/m_picker/Connect/item(Clone)#0 OnClick");
			RunUntil(() => Application.loadedLevelName == "TeamRm" && Sv != null && Sv.GetRoomMemberInfoPlayer() != null && ArthurPanelSet.Instance != null);
			Assert.Equal(BATTLE5_MEMBER_TYPE.USER2, Sv.mp_member_type_player);
			Assert.Null(GameObject.Find("TeamRm/m_start_btn"));				// a joiner gets no start button
			Tap("ChatButton onSwitch");
			Assert.True(ChatWindow.Instance.is_open);
			Tap("ChatWindow onClickWinMsg04");								// the strategy tab's fourth message
			string text = StrTable.getString(200, 0, 3);
			Assert.Equal(text, Said(Panel(BATTLE5_MEMBER_TYPE.USER2)));		// shown at once on the sender's panel
			RunUntil(() => Said(Panel(BATTLE5_MEMBER_TYPE.USER1)) == text);	// the computer-run host answers it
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
			// the API's enter credential with a port above 32767
			SvEnterResult enter = new SvEnterResult();
			enter.CsvParse("0,ok,127.0.0.1,40000,5,tok");
			Assert.Equal(40000, enter.port);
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

		[Fact]
		public void DeckTwoSwipedToInTheDeckSelectGoesIntoTheRoom()
		{
			GameServer server = Home();
			List<CardDeck> decks = server.Accounts[GameServer.SAVED_USER_UUID].Decks().FindAll(d => d.arthur_type == 1);
			decks[0].card_uniqid.CopyTo(decks[1].card_uniqid, 0);				// the first hero's deck 2 filled
			string created = null;
			server.Log = s => { if (s.Contains("TeamBattleMultiRoomCreate")) created = s; };
			Everyone("onClickRoomMake");
			RunUntil(() => GameObject.Find("TeamSlSt/m_large_item_list/m_picker/Connect/item(Clone)") != null);
			Tap("TeamSlSt/m_large_item_list/m_picker/Connect/item(Clone)#0 notifyClick true");
			Tap("TeamSlSt/m_middle_item_list/m_picker/Connect/item(Clone)#0 notifyClick true");
			Tap("swipe /DeckSl/deckList -300 0");							// the deck list one row on, where it comes to rest
			Tap("wait 60");
			Tap("DeckSl/ok_btn onClick");
			RunUntil(() => created != null);
			Assert.Contains("\"deck_arthur_type\":1,\"deck_arthur_type_idx\":1,", created);
		}
	}
}

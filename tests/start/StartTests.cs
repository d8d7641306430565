using System.Collections.Generic;
using StandInServer;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace tests.start
{
	/// <summary>
	/// The program's start as a user meets it: boot to the title, then the taps a user makes, answered by the
	/// server stand-in.
	/// </summary>
	[Collection("Engine")]
	public class StartTests
	{
		[Fact]
		public void BootReachesTitle()
		{
			using (StartRun run = new StartRun())
			{
				Assert.True(run.RunUntil(StartRun.AtTouchPrompt));
				string empty = System.IO.Path.GetTempFileName(), got = null;		// a reply with an empty body
				TSingleton<HttpMgr>.Instance.send("{}", null, text => { got = text; return 0; }, false, new HttpMgr.RequestData { url = empty });
				Assert.True(run.RunUntil(() => got != null));
				Assert.Equal(string.Empty, got);
				System.IO.File.Delete(empty);
			}
		}

		static bool Shown(string path)
		{
			return GameObject.Find(path) != null;
		}

		// A new user: the terms, the sound download choice, the intro's story (a tap a line), then a hero (the second)
		// and a name, which the game sends as UserCreate; the intro ends back at the title with the uuid saved. At
		// Home the team battle search's deck select opens on that hero's first deck and sends it.
		[Fact]
		public void NewUserMakesUserAndPlaysTheHeroPicked()
		{
			using (StartRun run = new StartRun())
			{
				Dictionary<string, object> search = null;
				GameServer.ActionHandler answer = run.server.Actions["TeamBattleMultiRoomSearch"];
				run.server.Actions["TeamBattleMultiRoomSearch"] = (account, param) => { search = param; return answer(account, param); };
				Assert.True(run.RunUntil(StartRun.AtTouchPrompt));
				run.Tap("Title OnTouchScreen");
				Assert.True(run.RunUntil(() => Shown("FenvirioAgreement")));
				run.Tap("FenvirioAgreement Agree");
				Assert.True(run.RunUntil(() => Shown("Intro/DownloadSound")));
				run.Tap("Intro/DownloadSound/Anm_Scale/Btn01 OnClick");
				for (int line = 0; line < 10 && StartRun.Scene != "IntroSlPl"; line++)
				{
					Assert.True(run.RunUntil(() => Shown("Story_Msg(Clone)") || StartRun.Scene == "IntroSlPl"));
					if (Shown("Story_Msg(Clone)")) run.Tap("Story_Msg(Clone) onClick");
					run.RunUntil(() => false, 30);
				}
				Assert.True(run.RunUntil(() => Shown("IntroSlPl/m_chr[1]")));
				run.Tap("IntroSlPl/m_chr[1] OnClick");
				run.Tap("IntroSlPl/m_side_btn OnClickOK");
				Assert.True(run.RunUntil(() => Shown("Cmn_Window02(Clone)")));
				run.Tap("Cmn_Window02(Clone) OnLeftButton");
				Assert.True(run.RunUntil(() => Shown("IntroSlPl/m_input_name_window")));
				run.Tap("IntroSlPl/m_input_name_window/input OnInput Arthur");
				run.Tap("IntroSlPl/m_input_name_window OnCenterButton");
				Assert.True(run.RunUntil(StartRun.AtTouchPrompt));
				Assert.Contains("UserCreate", run.server.Answered);
				string uuid = PlayerPrefs.GetString(AES2.EncryptRJ256(Global.key_uuid));
				Assert.Equal("Arthur", run.server.Accounts[uuid].name);
				Assert.Equal((sbyte)ARTHUR_TYPE.MILLIONAIRE, run.server.Accounts[uuid].arthur_type);
				run.Tap("Title OnTouchScreen");
				Assert.True(run.RunUntil(() => Shown("Home_FtLoginWindow(Clone)")));
				run.Tap("Home_FtLoginWindow(Clone) OnCloseButton");
				Assert.True(run.RunUntil(() => Shown("Home_TutorialWindow(Clone)")));
				run.Tap("Home_TutorialWindow(Clone) OnCloseButton");
				Assert.True(run.RunUntil(() => !Shown("Home_TutorialWindow(Clone)") && menu.Menu.Instance.is_open));
				run.Tap("Menu/m_itemm_mgr/m_items[1] onClickMain");
				run.Tap("Menu/m_itemm_mgr/m_items[1] onClickEveryone");
				run.Tap("Menu/m_itemm_mgr/m_items[1] onClickRoomSearch");
				Assert.True(run.RunUntil(() => DeckSl.Instance != null && DeckSl.Instance.ok_btn.is_open));
				run.RunUntil(() => false, 30);										// a moment on show, as a user looks
				run.Tap("DeckSl/ok_btn onClick");
				Assert.True(run.RunUntil(() => search != null));
				Assert.Equal((long)ARTHUR_TYPE.MILLIONAIRE, GameServer.Num(search, "deck_arthur_type"));
				Assert.Equal(0, GameServer.Num(search, "deck_arthur_type_idx"));
			}
		}

		// A reply with res_code not 0 (here the server refuses the Connect) is shown to the user in an error dialog.
		[Fact]
		public void ErrorReplyShowsDialog()
		{
			using (StartRun run = new StartRun(() => StartRun.SavedUser(GameServer.SAVED_USER_UUID)))
			{
				run.server.Actions["Connect"] = (account, param) => Reply.Error(-1, "The server is under maintenance.");
				Assert.True(run.RunUntil(StartRun.AtTouchPrompt));
				run.Tap("Title OnTouchScreen");
				ui.cmn.CmnWindow01 dialog = null;
				Assert.True(run.RunUntil(() => (dialog = Object.FindObjectOfType<ui.cmn.CmnWindow01>()) != null && dialog.isOpen));
				Assert.Equal("The server is under maintenance.", dialog.GetComponentInChildren<UILabel>().text);
				run.Tap("touch");											// an error dialog closes at a touch anywhere
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<ui.cmn.CmnWindow01>() == null));
			}
		}

		static string Text(string path)
		{
			GameObject go = GameObject.Find(path);
			UILabel label = go != null ? go.GetComponent<UILabel>() : null;
			UISprite sprite = go != null ? go.GetComponent<UISprite>() : null;
			return label != null ? label.text : sprite != null ? sprite.spriteName : null;
		}

		// A device with the saved user's uuid and no game data yet: the full download first (the user picks the
		// sound download), back at the title the touch goes Home, which shows the HomeShow reply. Started again,
		// the device keeps the download: the touch goes Home at once.
		[Fact]
		public void SavedUserGoesHome()
		{
			using (StartRun run = new StartRun(() => StartRun.SavedUser(GameServer.SAVED_USER_UUID)))
			{
				run.FirstStartHome();
				Assert.True(run.RunUntil(() => Text("Menu/m_status/m_crystal_label") == "50"));
				Assert.Equal("Tester", GameMgr.getInstance.user_info.name);
				Assert.Equal("menu_lv_5", Text("Menu/m_status/m_lv_num/sp_num[0]"));
				Assert.Contains("HomeShow", run.server.Answered);
				// started again, the device that has the download goes from the touch straight Home
				run.Restart();
				Assert.True(run.RunUntil(StartRun.AtTouchPrompt));
				run.Tap("Title OnTouchScreen");
				Assert.True(run.RunUntil(() => StartRun.Scene == "Home" || StartRun.Scene == "Intro"));
				Assert.Equal("Home", StartRun.Scene);
				Assert.True(run.RunUntil(() => Text("Menu/m_status/m_crystal_label") == "50"));
				TSingleton<LoginMgr>.Instance.login();						// a login without the publisher flag: the uuid alone
				Assert.True(run.RunUntil(() => TSingleton<LoginMgr>.Instance.is_login));
			}
		}

		// At Home, the options' sound effect slider dragged to a quarter sets the SE volume (0.8 at full), which the
		// options' close keeps (the application sent to the background and back: SystemJobTests.ResumeAfterAnotherDeviceLogsInAgain).
		[Fact]
		public void VolumeSlider()
		{
			using (StartRun run = new StartRun(() => StartRun.SavedUser(GameServer.SAVED_USER_UUID)))
			{
				run.FirstStartHome();
				run.Tap("Menu/m_itemm_mgr/m_items[0] onClickOption");
				Assert.True(run.RunUntil(() => Shown("Option_Window(Clone)/seVolumeSlider")));
				run.Tap("slide Option_Window(Clone)/seVolumeSlider 0.25");
				Assert.Equal(0.2f, CriAtom.GetCategoryVolume("SE"), 3);
				run.Tap("Option_Window(Clone) OnCloseButton");
				Assert.Equal(0.25f, PlayerPrefs.GetFloat("SEVolume", 1f));
			}
		}
	}
}

using System;
using System.IO;
using System.Net.Http;
using System.Text;
using StandInServer;
using tests.start;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace tests.system
{
	/// <summary>
	/// The system jobs as a user meets them, the game started in-process with the server stand-in (tests.start.StartRun):
	/// the resource download, the web view's commands, the resume of a saved session, the banner commands.
	/// </summary>
	[Collection("Engine")]
	public class SystemJobTests
	{
		// The saved user's device: its first download (the light sound set) done, back at the title.
		static StartRun Played()
		{
			StartRun run = new StartRun(() => StartRun.SavedUser(GameServer.SAVED_USER_UUID));
			Assert.True(Until(StartRun.AtTouchPrompt));
			run.Tap("Title OnTouchScreen");
			Assert.True(Until(() => GameObject.Find("Intro/DownloadSound") != null));
			run.Tap("Intro/DownloadSound/Anm_Scale/Btn02 OnClick");
			Assert.True(Until(StartRun.AtTouchPrompt));
			return run;
		}

		// Frames until the condition holds (each waits for the server's replies and the installs).
		static bool Until(Func<bool> done)
		{
			return StartRun.Until(done);
		}

		static string Installed(string name)
		{
			return Path.Combine(CPKAssetbundle.CPKAssetbundleConst.cpk_install_directory, name);
		}

		static ui.cmn.CmnWindow01 OpenDialog()
		{
			ui.cmn.CmnWindow01 w = Object.FindObjectOfType<ui.cmn.CmnWindow01>();
			return w != null && w.isOpen ? w : null;
		}

		// A package the server's patch list names is gone from the device: at the next start the resource check opens
		// the Download scene, which installs it again with its bar growing, then shows its close button, which goes
		// back to the title; 'delete all patches' on the title removes every package.
		[Fact]
		public void DownloadShowsProgressThenDeleteAll()
		{
			using (StartRun run = Played())
			{
				Assert.True(File.Exists(Installed("se_e.cpk")));
				File.Delete(Installed("bgm_e.cpk"));
				run.Restart();
				Assert.True(Until(StartRun.AtTouchPrompt));
				run.Tap("Title OnTouchScreen");
				Assert.True(Until(() => StartRun.Scene == "Download"));
				Transform bar = GameObject.Find("Download/m_dl_info/Anm_Bar").transform;
				float least = 1f;
				Assert.True(Until(() =>
				{
					if (DownloadMgr.Instance.is_busy && bar.localScale.x < least) least = bar.localScale.x;
					return GameObject.Find("Download/m_close_button") != null;
				}));
				Assert.True(least < 1f);
				foreach (string name in new[] { "bgm_e.cpk", "se_e.cpk", "cpk_patch.txt", "cpk_file.csv" })
					Assert.True(File.Exists(Installed(name)), name);
				Assert.False(File.Exists(Installed("bgm.cpk")));

				run.Tap("Download OnCloseButton");
				Assert.True(Until(() => StartRun.Scene == "Title"));
				run.Tap("Title OnPatchDeleteAll");
				Assert.True(Until(() => GameObject.Find("Cmn_Window02(Clone)") != null));
				run.Tap("Cmn_Window02(Clone) OnLeftButton");
				Assert.True(Until(() => !File.Exists(Installed("se_e.cpk")) && OpenDialog() != null));
				Assert.Empty(Directory.GetFiles(CPKAssetbundle.CPKAssetbundleConst.cpk_install_directory));
				Assert.Equal(0, PlayerPrefs.GetInt(AES2.EncryptRJ256("init_dl_complete"), 0));
			}
		}

		// The package to fetch again is missing on the server too: the download stops with the error dialog, whose
		// button leads back to the title, to try again.
		[Fact]
		public void MissingFileEndsInRetryDialog()
		{
			using (StartRun run = Played())
			{
				File.Delete(Installed("bgm_e.cpk"));
				string served = Path.Combine(run.server.ResourceRoot, "Android", "CPK", "bgm_e.cpk");
				File.Move(served, served + ".away");
				try
				{
					run.Tap("Title OnTouchScreen");
					Assert.True(Until(() => StartRun.Scene == "Download" && OpenDialog() != null));
					Assert.False(DownloadMgr.Instance.is_busy);
					Assert.False(File.Exists(Installed("bgm_e.cpk")));
					run.Tap("Cmn_Window01(Clone) onEventCallBack");
					Assert.True(Until(StartRun.AtTouchPrompt));
				}
				finally
				{
					File.Move(served + ".away", served);
				}
			}
		}

		static StartRun Home()
		{
			StartRun run = Played();
			run.Tap("Title OnTouchScreen");
			// (the home banners' pictures downloaded: a page's command sent while the client is busy is dropped)
			Assert.True(Until(() => StartRun.Scene == "Home" && GameMgr.getInstance.user_info != null && !TSingleton<HttpMgr>.getInstance.isBusy()
				&& TSingleton<BannerCache>.getInstance.GetBannerList(BannerCache.KIND.HOME).TrueForAll(b => b.tex != null)));
			return run;
		}

		// A web page (opened by a banner's URL) sends its commands through the web view: a serial code puts its
		// gift in the present box and the page shows the result; a wrong invite code shows the error; a scene
		// name changes the scene.
		[Fact]
		public void WebViewCommands()
		{
			using (StartRun run = Home())
			{
				new Banner(new proto.HomeBannerInfo { open_url = run.server.BaseUrl + "web/info", home_banner_type = 2 }).OnClick();
				WebViewObject page = null;
				Assert.True(Until(() => (page = Object.FindObjectOfType<WebViewObject>()) != null && WebMgr.getInstance.is_open));
				Account user = run.server.Accounts[GameServer.SAVED_USER_UUID];
				int presents = user.presents.Count;
				run.Tap("WebViewObject CallFromJS unity:code:STANDIN-0001");
				Assert.True(Until(() => page.lastJS != null));
				Assert.StartsWith("showCodeResult('success','Launch campaign',", page.lastJS);
				Assert.Equal(presents + 1, user.presents.Count);
				run.Tap("WebViewObject CallFromJS unity:invite:nobody");
				Assert.True(Until(() => page.lastJS.StartsWith("showInviteResult")));
				Assert.Equal("showInviteResult('error','No user has this invite code.',false,false);", page.lastJS);
				run.Tap("WebViewObject CallFromJS unity:review");
				Assert.True(Until(() => !WebMgr.getInstance.is_open));
				Assert.Contains("AppReview", run.server.Answered);
				WebMgr.getInstance.openWeb(run.server.BaseUrl + "web/info");
				Assert.True(Until(() => (page = Object.FindObjectOfType<WebViewObject>()) != null && WebMgr.getInstance.is_open));
				run.Tap("WebViewObject CallFromJS unity:scene:Shop");
				Assert.True(Until(() => StartRun.Scene == "Shop"));
			}
		}

		// The web view's close button shows on the notices page and stays hidden on the bridge page, whose URL
		// holds the part the string table's page test (400,20,0) names.
		[Fact]
		public void CloseButtonOnNoticesNotOnBridge()
		{
			using (StartRun run = Home())
			{
				run.Tap("Menu/m_itemm_mgr/m_items[0] onClickNotice");
				Assert.True(Until(() => WebMgr.getInstance.is_open));
				run.Tap("wait 5");
				Assert.NotNull(GameObject.Find("Cmn_WindowWebView(Clone)/m_close_btn_obj"));
				run.Tap("WebViewObject CallFromJS unity:close");
				Assert.True(Until(() => !WebMgr.getInstance.is_open));
				run.Tap("Menu/m_itemm_mgr/m_items[0] onClickOption");
				Assert.True(Until(() => GameObject.Find("Option_Window(Clone)") != null));
				run.Tap("Option_Window(Clone) OnOpenBridgeWeb");
				run.Tap("Cmn_Window02(Clone) OnLeftButton");
				Assert.True(Until(() => WebMgr.getInstance.is_open));
				run.Tap("wait 5");
				Assert.Contains("/web/bridge/", Object.FindObjectOfType<WebViewObject>().url);
				Assert.Null(GameObject.Find("Cmn_WindowWebView(Clone)/m_close_btn_obj"));
			}
		}

		// Push notices switched off and on again before the first reply, which fails: only the last switch's handler
		// rolls it back, so one more send goes out, not one for each switch.
		[Fact]
		public void PushSwitchedTwiceBeforeAFailedReply()
		{
			using (StartRun run = Home())
			{
				run.Tap("Menu/m_itemm_mgr/m_items[0] onClickOption");
				Assert.True(Until(() => GameObject.Find("Option_Window(Clone)") != null && !HttpMgr.Instance.isBusy()));

				GameServer.ActionHandler update = run.server.Actions["UpdPushOption"];
				bool failed = false;
				run.server.Actions["UpdPushOption"] = (account, param) => { if (failed) return update(account, param); failed = true; return Reply.Error(-1, "Try again later."); };
				int answered = run.server.Answered.Count;
				run.Tap("Option_Window(Clone)/pushNoticeButtonGroup/toggles[1] OnClick");
				run.Tap("Option_Window(Clone)/pushNoticeButtonGroup/toggles[0] OnClick");
				Assert.True(Until(() => failed && !HttpMgr.Instance.isBusy()));
				Assert.Equal(3, run.server.Answered.GetRange(answered, run.server.Answered.Count - answered).FindAll(a => a == "UpdPushOption").Count);
			}
		}

		// An explore saved on its start and not ended (the game left for the title) is ended at the next start:
		// the game sends its end and shows its result.
		[Fact]
		public void InterruptedExploreResumes()
		{
			using (StartRun run = Home())
			{
				ServiceLocator<ExploreMgr>.Instance.ExploreStartSend();
				Assert.True(Until(() => SaveDataMgr.getInstance.isExistSaveData()));
				scene.SimpleSceneMgr.Instance.setNextSceneID((int)scene.SCENE_ID.SCENE_TITLE);
				Assert.True(Until(StartRun.AtTouchPrompt));
				Assert.DoesNotContain("ExploreEnd", run.server.Answered);
				run.Tap("Title OnTouchScreen");
				Assert.True(Until(() => StartRun.Scene == "Result"));
				Assert.Contains("ExploreEnd", run.server.Answered);
			}
		}

		// Another device signs in as the same user while this one is paused: at the resume the ping goes out at once,
		// is told the session expired (-5200), and the game logs in again and connects; its calls go on.
		[Fact]
		public void ResumeAfterAnotherDeviceLogsInAgain()
		{
			using (StartRun run = Home())
			{
				Assert.True(Until(() => !HttpMgr.Instance.isBusy()));
				int answered = run.server.Answered.Count;
				run.Tap("pause");					// the application sent to the background
				string login = "param=" + Uri.EscapeDataString("{\"uuid\":\"" + GameServer.SAVED_USER_UUID + "\"}");
				using (HttpClient other = new HttpClient())
					other.PostAsync(run.server.BaseUrl + "login/", new StringContent(login, Encoding.UTF8, "application/x-www-form-urlencoded")).Wait();
				run.Tap("resume");
				Assert.True(Until(() => run.server.Answered.Count == answered + 2 && LoginMgr.Instance.is_connect));
				Assert.Equal(new[] { "Ping", "Connect" }, run.server.Answered.GetRange(answered, 2));
				bool shown = false;
				GameMgr.getInstance.HomeShowSend(data => shown = true);
				Assert.True(Until(() => shown));
			}
		}

		// An exception in a frame's update with no request in flight: the frame's handler releases the network and
		// opens the error dialog, whose touch goes back to the title.
		[Fact]
		public void UpdateFailureOpensErrorDialog()
		{
			using (StartRun run = Home())
			{
				Assert.True(Until(() => !HttpMgr.Instance.isBusy() && scene.SimpleSceneMgr.Instance.step_none));
				bool thrown = false;				// the scene change fails once
				scene.SimpleSceneMgr.Instance.rendition_out_end_callback += () => { if (thrown) return; thrown = true; throw new InvalidOperationException("scene change failed"); };
				scene.SimpleSceneMgr.Instance.setNextSceneID((int)scene.SCENE_ID.SCENE_SHOP);
				Assert.True(Until(() => OpenDialog() != null));
				Assert.Equal("Could not connect to the battle server.", OpenDialog().GetComponentInChildren<UILabel>().text);
				run.Tap("touch");
				Assert.True(Until(StartRun.AtTouchPrompt));
			}
		}

		// The banners' commands, as a tap on each runs it: a scene of the game (the gacha's: ShopJobTests.BannerRowJumps),
		// or the web view for a URL.
		[Fact]
		public void BannerCommands()
		{
			using (StartRun run = Home())
			{
				scene.SimpleSceneMgr scenes = scene.SimpleSceneMgr.Instance;
				(string, scene.SCENE_ID)[] commands = {
					("arena", scene.SCENE_ID.SCENE_PVP_START_NPC),
					("mainstory", scene.SCENE_ID.SCENE_STORY_SELECT), ("substory", scene.SCENE_ID.SCENE_SUBSTORY_SELECT),
					("teambattle:12.top", scene.SCENE_ID.SCENE_TEAMSELECTSTAGE), ("teambattleone:3", scene.SCENE_ID.SCENE_TEAM_START_ONE),
				};
				foreach ((string command, scene.SCENE_ID id) in commands)
				{
					new Banner(new proto.HomeBannerInfo { open_url = command, home_banner_type = 2 }).OnClick();
					Assert.Equal((int)id, scenes.next_scene_id);
				}
				new Banner(new proto.HomeBannerInfo { open_url = run.server.BaseUrl + "web/event", home_banner_type = 2 }).OnClick();
				Assert.True(Until(() => WebMgr.getInstance.is_open));
				Assert.Equal(run.server.BaseUrl + "web/event", Object.FindObjectOfType<WebViewObject>().url);
			}
		}
	}
}
using System;
using System.IO;
using CPKAssetbundle;
using proto;
using UnityEngine;
using Xunit;

namespace tests.system
{
	/// <summary>
	/// The rules the system jobs rest on: the CPK patch list against the device's, the saved session's round trip,
	/// the banner command that names nothing.
	/// </summary>
	[Collection("Engine")]
	public class SystemRulesTests : IDisposable
	{
		readonly string cpk = CPKAssetbundleConst.cpk_install_directory;

		// Managers another test left behind are forgotten, as in a new process.
		static void Fresh()
		{
			foreach (Type t in new[] { typeof(SoundMgr), typeof(CardMgr), typeof(ExploreMgr) }) tests.uiparts.World.Forget(t);
		}

		public SystemRulesTests()
		{
			Engine.Reset();
			Fresh();
			TSingleton<GameMgr>.delete(); TSingleton<SaveDataMgr>.delete(); TSingleton<scene.SimpleSceneMgr>.delete();
			if (Directory.Exists(cpk)) Directory.Delete(cpk, true);
			Directory.CreateDirectory(cpk);
			// the light sound set is this device's choice; the catalogue names a package of each kind
			TSingleton<GameMgr>.Instance.initialize();
			ServiceLocator<SoundMgr>.Instance.setDownloadMode(SoundMgr.DOWNLOAD_SOUND_MODE.EASY);
			TSingleton<CpkFileDataContainer>.Instance.loadCsvDataFromText("bgm.cpk,BGM,0,1\nbgm_e.cpk,EASY_BGM,0,1\nse_e.cpk,EASY_SE,0,1\n");
		}

		public void Dispose()
		{
			TSingleton<SaveDataMgr>.Instance.deleteSaveData();
			Fresh();
			TSingleton<CpkFileDataContainer>.delete();
			TSingleton<GameMgr>.delete();
			Directory.Delete(cpk, true);
			Engine.Reset();
		}

		// The device holds these packages and the patch list it installed them by.
		CPKVersionChecker Device(string patch, params string[] files)
		{
			File.WriteAllText(Path.Combine(cpk, CPKVersionChecker.CPK_PATCH_TEXT_NAME), patch);
			foreach (string f in files) File.WriteAllText(Path.Combine(cpk, f), "package");
			CPKVersionChecker checker = new CPKVersionChecker();
			checker.initialize();
			return checker;
		}

		[Fact]
		public void UpdateIsANewerVersionANewNameOrALostPackageToDownload()
		{
			CPKVersionChecker checker = Device("bgm_e.cpk,1\nse_e.cpk,1\n", "bgm_e.cpk", "se_e.cpk");
			Assert.False(checker.IsExistsUpdateFile("bgm_e.cpk,1\nse_e.cpk,1\n"));
			Assert.False(checker.IsExistsUpdateFile("bgm_e.cpk,0\n\nse_e.cpk,1"));		// older, blank lines, no last newline
			Assert.True(checker.IsExistsUpdateFile("bgm_e.cpk,2\nse_e.cpk,1\n"));
			Assert.True(checker.IsExistsUpdateFile("bgm_e.cpk,1\nse_e.cpk,1\nbgm.cpk,1\n"));	// any name the device never had
			File.Delete(Path.Combine(cpk, "se_e.cpk"));
			Assert.True(checker.IsExistsUpdateFile("bgm_e.cpk,1\nse_e.cpk,1\n"));
			File.WriteAllText(Path.Combine(cpk, CPKVersionChecker.CPK_PATCH_TEXT_NAME), "bgm_e.cpk\n");
			Assert.False(new CPKVersionChecker().initialize());							// a line without its version
		}

		[Fact]
		public void DownloadListIsTheChosenSetsMissingOrOlderPackages()
		{
			CPKVersionChecker checker = Device("bgm_e.cpk,1\nse_e.cpk,1\n", "bgm_e.cpk", "stray.cpk");
			// bgm_e newer on the server, se_e missing on the device; bgm is not in the light set; stray.cpk is in no catalogue
			Assert.Equal(new[] { "bgm_e.cpk", "se_e.cpk" }, checker.GetNeedUpdateFileList("bgm_e.cpk,2\nse_e.cpk,1\nbgm.cpk,1\n"));
			Assert.False(File.Exists(Path.Combine(cpk, "stray.cpk")));
			Assert.Empty(checker.GetNeedUpdateFileList("bgm_e.cpk,1\nse_e.cpk,1\n").FindAll(n => n == "bgm_e.cpk"));
		}

		[Fact]
		public void SavedExploreComesBackAsSaved()
		{
			SaveDataMgr save = TSingleton<SaveDataMgr>.Instance;
			Assert.True(save.initialize());
			UserInfo user = new UserInfo { userid = 7, name = "Arthur", lv = 12, coin_free = 30, comment = "", inviteid = "x7", jobs = new[] { new JobInfo { hp = 900 } } };
			TSingleton<GameMgr>.Instance.setUserInfo(ref user);
			CardInfo[] cards = { new CardInfo { uniqid = 5000000001L, cardid = 10010010, lv = 3, skill_lv = new short[] { 2 } } };
			DeckInfo[] decks = { new DeckInfo { arthur_type = 1, name = "A", card_uniqid = new[] { 5000000001L } } };
			ServiceLocator<CardMgr>.Instance.restoration(ref cards, ref decks, 1, 0);
			ExploreMgr explore = ServiceLocator<ExploreMgr>.Instance;
			explore.exec_data.enter_data = new ExploreStartReceiveData { arthur_type = 1, stage = new ExploreStageInfo { stage_name = "Forest", floors = new[] { new ExploreFloorInfo { floor_name = "B1" } } } };
			save.saveExplore();

			explore.exec_data = null;
			ServiceLocator<CardMgr>.Instance.restoration(ref cards, ref decks, 0, 0);
			Assert.True(save.isExistSaveData());
			Assert.Equal(SaveDataMgr.LOAD_RESULT.S_EXPLORE, save.load());
			Assert.Equal("Forest", explore.exec_data.stage_name);
			Assert.Equal("B1", explore.exec_data.floor_name);
			Assert.Equal(1, explore.exec_data.enter_data.arthur_type);
			Assert.Equal("Arthur", GameMgr.getInstance.user_info.name);
			Assert.Equal(12, GameMgr.getInstance.user_info.lv);
			Assert.Equal(900, GameMgr.getInstance.user_info.jobs[0].hp);
			Assert.Equal(new short[] { 2 }, ServiceLocator<CardMgr>.Instance.cards[0].skill_lv);
			Assert.Equal(1, ServiceLocator<CardMgr>.Instance.select_deck_arthur_type);

			save.deleteSaveData();
			Assert.False(save.isExistSaveData());
			Assert.Equal(SaveDataMgr.LOAD_RESULT.E_HEADER, save.load());
		}

		[Fact]
		public void SaveOfAnOlderFormatIsRefused()
		{
			SaveDataMgr save = TSingleton<SaveDataMgr>.Instance;
			save.initialize();
			File.WriteAllText(Path.Combine(Application.persistentDataPath, "save", "sh.txt"), AES2.EncryptRJ256("{\"version\":99,\"kind\":\"EXPLORE\"}"));
			Assert.Equal(SaveDataMgr.LOAD_RESULT.E_VERSION, save.load());
		}

		// A window whose parts are still loading: Open and Close are held until they are in.
		class LoadingWindow : ui.cmn.CmnWindowBase
		{
			protected override bool DoInitialize() { InitWait(); return true; }
			public void Loaded() { InitWaitEnd(); }
		}

		[Fact]
		public void WindowClosedWhileLoadingStaysShut()
		{
			LoadingWindow window = new GameObject("LoadingWindow").AddComponent<LoadingWindow>();
			window.Open();
			window.Close();
			window.Loaded();
			Assert.False(window.isOpen);
		}

		[Fact]
		public void UnknownBannerCommandDoesNothing()
		{
			Assert.Equal(CommandExecutor.TYPE.NONE, CommandExecutor.GetCommandType("calendar"));
			Assert.Equal(CommandExecutor.TYPE.NONE, CommandExecutor.GetCommandType("https://example.test/"));	// only plain http opens
			Assert.Equal(CommandExecutor.TYPE.WEB, CommandExecutor.GetCommandType("http://example.test/"));
			Assert.Equal(CommandExecutor.TYPE.TEAM_BATTLE_ONE, CommandExecutor.GetCommandType("teambattleone:3"));
			CommandExecutor.ExecCommand("calendar");
			Assert.Null(TSingleton<scene.SimpleSceneMgr>.getInstance);					// no scene asked for
		}
	}
}

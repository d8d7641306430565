using System;
using System.Collections.Generic;
using System.IO;
using battle;
using tests.uiparts;
using UnityEngine;
using Xunit;

namespace tests.debugscenes
{
	/// <summary>The debug scenes of the first commit, each opened by name as the editor plays it (no boot before it).</summary>
	[Collection("Engine")]
	public class DebugSceneTests
	{
		static readonly List<string> s_errors = new List<string>();

		static void Log(string message, string stack, LogType type)
		{
			if (type == LogType.Exception || type == LogType.Error) s_errors.Add(message + "\n" + stack);
		}

		// A fresh player loop as the host leaves it (scenes, prefabs, Resources), no manager of an earlier test left.
		static void Fresh()
		{
			World.Reset();
			foreach (Type t in typeof(App).Assembly.GetTypes())
				for (Type b = t.BaseType; b != null && !t.IsGenericTypeDefinition; b = b.BaseType)
					if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(TSingleton<>) && b.GetGenericArguments()[0] == t)
						b.GetMethod("delete").Invoke(null, null);
			// a new process: the CRIWARE library is not set up yet
			typeof(CriWareInitializer).GetField("s_initialized", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, false);
			s_errors.Clear();
		}

		static void Open(string scene)
		{
			Fresh();
			if (scene == "test_sound")	// the device holds the sound download: music, SE and voice CPKs
				World.InstallCpk("bgm_e.cpk", "se_e.cpk", "CueSheet_First.cpk");
			Application.logMessageReceived -= Log;
			Application.logMessageReceived += Log;
			host.Program.Command("load " + scene);			// as the host is asked for it
			World.Run(1f);
		}

		static void Tap(string line) { host.Program.Command(line); World.Run(0.5f); }

		// The cue the sound player reports it plays after the tap.
		static string Played(string line)
		{
			string played = null;
			Application.LogCallback player = (text, stack, type) => { if (text.StartsWith("CriAtomExPlayer: ")) played = text; };
			Application.logMessageReceived += player;
			Tap(line);
			Application.logMessageReceived -= player;
			return played;
		}

		static object Field(Component c, string name)
		{
			for (Type t = c.GetType(); t != null; t = t.BaseType)
			{
				System.Reflection.FieldInfo f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
				if (f != null) return f.GetValue(c);
			}
			return null;
		}

		// Each scene's first observable thing (test_anim, test_exproler and TestBattle compute nothing; test_teambattle
		// binds its voices before CRIWARE is up, which binds none; BattleSimulatorRoot and test_selectcard have their own tests below).
		[Theory]
		[InlineData("test_effect")]
		[InlineData("test_enemytarget")]
		[InlineData("test_sound")]
		[InlineData("AnimationPlayTest")]
		[InlineData("MotionLoadTest")]
		[InlineData("CPKLoadTest")]
		[InlineData("PvPTest")]
		[InlineData("store_test")]
		public void DebugSceneOpensByNameAndDoesItsFirstThing(string scene)
		{
			Open(scene);
			Assert.Equal(scene, Application.loadedLevelName);
			GameObject root = GameObject.Find(scene);
			switch (scene)
			{
			case "test_effect":			// its 2D button plays the effect at the UI's centre anchor, on the effects' top layer
				Tap("test_effect onPlay2D");
				Transform fx = GameObject.Find("ef_Cmn_Meisei00(Clone)").transform;
				Assert.Equal(Global.getAnchor(Global.ANCHOR.C).transform, fx.parent);
				Assert.Equal(-329f, fx.localPosition.z);
				break;
			case "test_enemytarget":	// its party (1: one Goblin, size S) as one 2D enemy of size S, where the UI positions of an S party put it
				Tap("test_enemytarget onUpdate");
				Transform targets = global::ui.battle.EnemyTargetSet.Instance.transform;
				Assert.Equal(1, targets.childCount);
				Assert.Equal(new Vector3(0f, 100f, 0f), targets.Find("EnemyPos00").localPosition);
				Assert.NotNull(targets.Find("EnemyPos00/Battle_EnemyS(Clone)").GetComponent<global::ui.battle.Enemy2D>());
				break;
			case "test_sound":
				root.GetComponent<test_sound>().se_category_vol = 0.5f;	// as set in the inspector
				Tap("test_sound onApplyCategoryVolume");
				Assert.Equal(0.5f, Field(ServiceLocator<SoundMgr>.Instance, "m_se_vol"));
				Tap("test_sound onPlayBGM");
				Assert.Equal(10010, Sound.getBGMID());
				// its voice button plays its voice, the cue sheet found in the voice package bound at the start
				Assert.Equal("CriAtomExPlayer: CriAtomExAcb(3000001.acb) cue 3000001 Playing at volume 1", Played("test_sound onPlayVoice"));
				break;
			case "AnimationPlayTest":	// lists the clips of the model below it; its NEXT button steps to the next one, which it plays
				Assert.Equal("mot_0000", Field(root.GetComponent<AnimationPlayTest>(), "now_anim"));
				Tap("button NEXT");
				Tap("button mot_0005");
				Assert.True(root.GetComponentInChildren<Animation>().IsPlaying("mot_0005"));
				break;
			case "MotionLoadTest":		// plays the first clip under Battle/Player/Motion on the model below it, its name shown; Fire1 the next
				Assert.StartsWith("mot_0000 : ", root.GetComponentInChildren<GUIText>().text);
				Tap("key LeftControl");
				Assert.StartsWith("mot_0005 : ", root.GetComponentInChildren<GUIText>().text);
				break;
			case "CPKLoadTest":			// its button adds the cue sheet from StreamingAssets and plays its cue
				Assert.Equal("CriAtomExPlayer: CriAtomExAcb(" + Path.Combine(CriWare.streamingAssetsPath, "600010010.acb") + ") cue 600010010 Playing at volume 1",
					Played("CPKLoadTest PlaySoundFromStreamingAssets"));
				break;
			case "PvPTest":				// the spheres stand where the default placement puts them
				Assert.True(PvPTest.Instance.mp_initialized);
				Assert.Equal(TSingleton<PvPModelMgr>.Instance.getPlacementData("default").data[(int)BATTLE5_MEMBER_TYPE.PLAYER1].position,
					PvPTest.Instance.getMemberSphere(BATTLE5_MEMBER_TYPE.PLAYER1).transform.position);
				break;
			case "store_test":			// its purchase window made, hidden till a purchase reports, both buttons "OK"
				Component window = (Component)Field(root.GetComponent<store_test>(), "m_window");
				Assert.False(window.gameObject.activeSelf);
				Assert.Equal("OK", window.transform.Find("leftButton/label").GetComponent<UILabel>().text);
				Assert.Equal("OK", window.transform.Find("rightButton/label").GetComponent<UILabel>().text);
				break;
			}
			Assert.True(s_errors.Count == 0, string.Join("\n", s_errors));
		}

		// The simulator's IMGUI command toggles, pressed by their labels: the player's invincibility goes on and off.
		[Fact]
		public void BattleSimulatorCommandTogglesInvincible()
		{
			Open("BattleSimulatorRoot");
			BattleSimulatorCommand command = UnityEngine.Object.FindObjectOfType<BattleSimulatorCommand>();
			Tap("button 無敵");
			Assert.Equal(true, Field(command, "is_muteki"));
			Tap("button 無敵");
			Assert.Equal(false, Field(command, "is_muteki"));
		}

		// After the start's login the card list comes and fills the lists; a deck card goes out, an inventory card in.
		[Fact]
		public void SelectCardAfterTheLoginMovesCardsBetweenItsLists()
		{
			Fresh();
			World.GoHome();
			s_errors.Clear();
			Tap("load test_selectcard");
			test_selectcard scene = test_selectcard.Instance;
			World.RunUntil(() => scene.deck_info != null);
			long first = scene.deck_info.card_uniqid[0];
			int n = scene.deck_info.card_uniqid.Length;
			Tap("test_selectcard selectDeck 0");
			Assert.Equal(n - 1, scene.deck_info.card_uniqid.Length);
			int idx = Array.FindIndex(ServiceLocator<CardMgr>.Instance.cards, c => c.uniqid == first);
			InventoryCardListItem[] rows = GameObject.Find("test_selectcard/m_inventorycard_list/Connect").GetComponentsInChildren<InventoryCardListItem>();
			Tap("test_selectcard/m_inventorycard_list/Connect/Item(Clone)#" + Array.FindIndex(rows, r => r.index == idx) + " notifyClick true");	// its row tapped
			Assert.Equal(first, scene.deck_info.card_uniqid[n - 1]);
			Assert.Equal(n, scene.GetComponentsInChildren<DeckCardListItem>().Length);	// the deck list shows a row a card
			Assert.True(s_errors.Count == 0, string.Join("\n", s_errors));
		}

		// The simulator's battle runs through the native stand-in until the battle library reports its end.
		[Fact]
		public void BattleSimulatorRunsItsBattleToTheEnd()
		{
			Open("BattleSimulatorRoot");
			World.RunUntil(() => (int)TSingleton<BattleParamMgr>.getInstance.end_type != 0, 30f);
			Assert.Equal(BATTLE_END_TYPE.USER_WIN, TSingleton<BattleParamMgr>.getInstance.end_type);
			World.Run(10f);										// its end direction: the simulator stays on its scene
			Assert.Equal("BattleSimulatorRoot", Application.loadedLevelName);
			Assert.True(s_errors.Count == 0, string.Join("\n", s_errors));
		}

		// The weapon test attaches a copy of its entry's weapon under the node the entry names, on the model below it.
		[Fact]
		public void AttachWeaponTestAttachesItsEntry()
		{
			Open("AttachWeaponTest");
			Assert.NotNull(GameObject.Find("AttachWeaponTest/pl_00101/chr_root/weapon00(Clone)"));
			Assert.True(s_errors.Count == 0, string.Join("\n", s_errors));
		}
	}
}

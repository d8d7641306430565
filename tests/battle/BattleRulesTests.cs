using System;
using System.Runtime.InteropServices;
using battle;
using Xunit;

namespace tests.battle
{
	/// <summary>The battle's rules: result lines as the plugin reads them, and what they leave in BattleParamMgr.</summary>
	[Collection("Engine")]
	public class BattleRulesTests
	{
		// Result lines "code,arg,..." (codes as BATTLE5_RESULT_CMD numbers), one a line, as the native library writes them.
		static string Line(BATTLE5_RESULT_CMD cmd, params int[] args)
		{
			return (int)cmd + (args.Length > 0 ? "," + string.Join(",", args) : "");
		}

		public class Parsing
		{
			[Fact]
			public void LinesAreCutAtTheFirstNulAndSplitIntoFields()
			{
				string dmg = Line(BATTLE5_RESULT_CMD.DMG, 5, 0, 30, 70), end = Line(BATTLE5_RESULT_CMD.END, 1);
				string[] lines = BattlePlugin.ConvertString2ResultList(dmg + "\n\n" + end + "\n\0\0" + Line(BATTLE5_RESULT_CMD.TURN, 9));
				Assert.Equal(new[] { dmg, end }, lines);
				Assert.Equal(new[] { ((int)BATTLE5_RESULT_CMD.DMG).ToString(), "5", "0", "30", "70" }, BattlePlugin.ConvertResultString2CommandList(lines[0]));
			}

			[Fact]
			public void AnEmptyOrMissingResultIsNoLines()
			{
				Assert.Null(BattlePlugin.ConvertString2ResultList(""));
				Assert.Null(BattlePlugin.ConvertString2ResultList(null));
				Assert.Null(BattlePlugin.ConvertIntPtr2String(IntPtr.Zero));		// a NULL result from the library
			}

			[Fact]
			public void NativeTextIsReadAsUtf8UpToItsNul()
			{
				byte[] text = new byte[10000];
				System.Text.Encoding.UTF8.GetBytes("61,2\n").CopyTo(text, 0);
				IntPtr p = Marshal.AllocHGlobal(text.Length);
				try
				{
					Marshal.Copy(text, 0, p, text.Length);
					Assert.Equal(new[] { "61,2" }, BattlePlugin.ConvertString2ResultList(BattlePlugin.ConvertIntPtr2String(p)));
				}
				finally { Marshal.FreeHGlobal(p); }
			}
		}

		// BattleParamMgr and the result command manager of a solo battle, fed result groups as the plugin adds them.
		public class Bookkeeping : IDisposable
		{
			readonly BattleParamMgr m_param;
			readonly BattleResultCmdMgr m_cmds;

			public Bookkeeping()
			{
				TSingleton<BattleParamMgr>.delete();
				TSingleton<BattleResultCmdMgr>.delete();
				TSingleton<BattleMgr>.delete();
				Assert.False(TSingleton<BattleMgr>.Instance.is_battle);			// no battle running: showings end without a next phase
				m_param = TSingleton<BattleParamMgr>.Instance;
				Assert.True(m_param.initialize(BATTLE5_MODE.EXPLORE));
				m_cmds = TSingleton<BattleResultCmdMgr>.Instance;
				Assert.True(m_cmds.initialize(BATTLE5_MODE.EXPLORE, true));
				TSingleton<BattleDirectionMgr>.delete();
				Assert.True(TSingleton<BattleDirectionMgr>.Instance.initialize(BATTLE5_MODE.EXPLORE, true));	// the 2D showing the groups go to
			}

			public void Dispose()
			{
				TSingleton<BattleDirectionMgr>.getInstance.release();
				m_cmds.release();
				m_param.release();
				TSingleton<BattleMgr>.delete();
			}

			void Apply(params string[] lines)
			{
				m_cmds.add("battle5_api_user_card_set", lines);	// a group no phase waits on: applied straight away
				for (int i = 0; i < 4; i++) m_cmds.update();
			}

			[Fact]
			public void DamageAndHealLeaveTheHpTheLineCarries()
			{
				MemberData enemy = m_param.getMemberData(BATTLE5_MEMBER_TYPE.ENEMY1);
				Apply(Line(BATTLE5_RESULT_CMD.DMG, (int)BATTLE5_MEMBER_TYPE.ENEMY1, 0, 30, 70, 0, 1, 100, 0));
				Assert.Equal(70, enemy.hp);
				Apply(Line(BATTLE5_RESULT_CMD.DMG, (int)BATTLE5_MEMBER_TYPE.ENEMY1, 0, 30, 70, 0, 1, 100, 0));
				Assert.Equal(70, enemy.hp);										// the same line twice: the same hp
				Apply(Line(BATTLE5_RESULT_CMD.HEAL, (int)BATTLE5_MEMBER_TYPE.ENEMY1, 0, 20, 90));
				Assert.Equal(90, enemy.hp);
			}

			[Fact]
			public void ABuffIsKeptUntilItIsLost()
			{
				MemberData user = m_param.getMemberData(BATTLE5_MEMBER_TYPE.USER2);
				BATTLE_BUFF buff = (BATTLE_BUFF)1;
				Apply(Line(BATTLE5_RESULT_CMD.BUFF, (int)BATTLE5_MEMBER_TYPE.USER2, 0, (int)buff, 0, 1, 1, 0, 0, 0, 0));
				Assert.True(user.buff_data.isBuff(buff));
				Assert.False(m_param.getMemberData(BATTLE5_MEMBER_TYPE.USER1).buff_data.isBuff(buff));
				Apply(Line(BATTLE5_RESULT_CMD.BUFF_LOST, (int)BATTLE5_MEMBER_TYPE.USER2, (int)buff, 1, 1));
				Assert.False(user.buff_data.isBuff(buff));
			}

			[Fact]
			public void TheEndLineDecidesTheWinner()
			{
				Assert.Equal(BATTLE_END_TYPE.STAY, m_param.end_type);
				Apply(Line(BATTLE5_RESULT_CMD.END, (int)BATTLE_END.ENEMY_WIN));
				Assert.Equal(BATTLE_END_TYPE.ENEMY_WIN, m_param.end_type);
				Assert.True(m_param.is_end);
			}

			[Fact]
			public void LinesThatCannotBeReadAreDroppedAndAnUnknownMemberIsLeftAlone()
			{
				Apply("", "x,y", Line(BATTLE5_RESULT_CMD.DMG, 99, 0, 1, 0, 0, 0, 0, 0));
				Assert.Null(m_param.getMemberData((BATTLE5_MEMBER_TYPE)99));
				Assert.Equal(BATTLE_END_TYPE.STAY, m_param.end_type);
			}
		}
	}
}

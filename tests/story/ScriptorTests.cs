/*
 * Tests of the script engine: each test resets the game, initializes the Loader and then
 * ScriptorMgr, creates a scriptor from a script text, starts it, and steps frames so the manager
 * advances it. The test then reads the scriptor's variables or state back. Run steps the engine
 * and calls the manager's update once per fixed frame, so Play must come first to set up the
 * manager that Run and later checks use.
 */
using System;
using UnityEngine;
using Xunit;

namespace tests.story
{
	/// <summary>
	/// The script engine's rules, run by ScriptorMgr as App runs it each frame (one space a level of indent).
	/// </summary>
	[Collection("Engine")]
	public class ScriptorTests
	{
		Scriptor Play(string text, float seconds = 0.1f)
		{
			Story.Reset();
			Assert.True(ServiceLocator<Loader>.Instance.initialize());
			Assert.True(TSingleton<ScriptorMgr>.Instance.initialize());
			Scriptor s = TSingleton<ScriptorMgr>.getInstance.createScriptor("test");
			// With autoDestroy off, the scriptor's values are still readable once isEnd is true.
			s.autoDestroy(false);
			Assert.True(s.setScript(text));
			Assert.True(s.start(true));
			Run(seconds);
			return s;
		}

		static void Run(float seconds)
		{
			// Runs ceil(seconds / FixedDelta) frames; with 0 seconds it runs none, so the script
			// is only started.
			for (float t = 0f; t < seconds; t += Engine.FixedDelta)
			{
				Engine.Step();
				TSingleton<ScriptorMgr>.getInstance.update(Engine.FixedDelta, Engine.FixedDelta);
			}
		}

		static int Int(ScriptorBase s, string name)
		{
			return s.getValue<ScriptorVariableNumber>(name).getInt();
		}

		[Fact]
		public void VariablesArithmeticAndPercentNames()
		{
			// n ends at 2 + 3 * 2 = 8, since multiplication binds first; v_%n% takes n's value at
			// that line (2), giving v_2.
			Scriptor s = Play(
				"# comment line\n" +
				"Int n = 2\n" +
				"Int v_%n% = 7\n" +
				"n = n + 3 * 2\n" +
				"Float f = 1\n" +
				"String name = \"knight\"\n" +
				"Int g = G_TRUE\n" +
				"Int tmp = 1\n" +
				"Del tmp\n");
			Assert.True(s.isEnd());
			Assert.Equal(8, Int(s, "n"));
			Assert.Equal(7, Int(s, "v_2"));
			Assert.Equal("knight", s.getValue("name").getString());
			Assert.Equal(1, Int(s, "g"));						// read from the global script
			Assert.Null(s.getValue("tmp"));
		}

		[Fact]
		public void OperatorsOfOneRankRunLeftToRight()
		{
			// Left to right: 8 / 2 * 2 = 4 * 2 = 8 (not 8 / 4 = 2), and 10 - 2 + 3 = 11 (not 5).
			Scriptor s = Play("Int a = 8 / 2 * 2\nInt b = 10 - 2 + 3\nFloat f = 7 - 2 + 1\n");
			Assert.Equal(8, Int(s, "a"));
			Assert.Equal(11, Int(s, "b"));
			Assert.Equal(6f, s.getValue<ScriptorVariableNumber>("f").getFloat());
		}

		[Fact]
		public void InsertPutsAnotherScriptInPlace()
		{
			Scriptor s = Play("Int before = 1\nInsert \"script/global\"\nbefore = before + 1\nInt after = G_FALSE + 5\n", 0.3f);
			Assert.True(s.isEnd());
			Assert.True(s.isValidValue("G_TRUE"));				// made in this script, not only the global one
			Assert.Equal(2, Int(s, "before"));
			Assert.Equal(5, Int(s, "after"));
		}

		[Fact]
		public void IfElseIfElse()
		{
			Scriptor s = Play(
				"Int n = 2\nInt r = 0\nInt q = 0\n" +
				"IF n == 1\n{\n r = 1\n}\nELSEIF n == 2\n{\n r = 2\n}\nELSE\n{\n r = 3\n}\n" +
				"IFN n == 2\n q = 5\nELSE\n q = 6\n" +
				"IF n > 5\n{\n r = 9\n}\n");
			Assert.True(s.isEnd());
			Assert.Equal(2, Int(s, "r"));
			Assert.Equal(6, Int(s, "q"));
		}

		[Fact]
		public void WhileRepeatsItsBlock()
		{
			Scriptor s = Play(
				"Int i = 0\nInt sum = 0\n" +
				"While i < 4\n{\n i = i + 1\n IF i == 2\n {\n  sum = sum + 100\n }\n sum = sum + i\n}\n");
			Assert.True(s.isEnd());
			Assert.Equal(4, Int(s, "i"));
			Assert.Equal(110, Int(s, "sum"));
		}

		[Fact]
		public void JumpToALabel()
		{
			// The jump skips r = 2, so r becomes 1 + 10 = 11.
			Scriptor s = Play("Int r = 1\nJump [SKIP]\nr = 2\n[SKIP]\nr = r + 10\n");
			Assert.True(s.isEnd());
			Assert.Equal(11, Int(s, "r"));
		}

		[Fact]
		public void WaitHoldsTheScript()
		{
			// After 0.25 s the 0.5 s wait still holds; the further 0.4 s (0.65 s in all) passes
			// it.
			Scriptor s = Play("Wait 0.5\nInt done = 1\n", 0.25f);
			Assert.Null(s.getValue("done"));
			Assert.False(s.isEnd());
			Run(0.4f);
			Assert.Equal(1, Int(s, "done"));
			Assert.True(s.isEnd());
		}

		[Fact]
		public void SignalCallsTheRegisteredFunction()
		{
			int calls = 0;
			// With 0 seconds no frame runs before AddSignalFunc, so the handler is in place before
			// the wait ends and the Signal line runs.
			Scriptor s = Play("Wait 0.1\nSignal \"hello\"\nInt after = 1\n", 0f);
			s.AddSignalFunc("hello", sc => calls++);
			Run(0.3f);
			Assert.Equal(1, calls);
			Assert.Equal(1, Int(s, "after"));
		}

		[Fact]
		public void BadCommandsAreSkippedAndTheScriptGoesOn()
		{
			Scriptor s = Play("Bogus 1 2\nJump [NOWHERE]\nSignal \"nobody\"\nInt after = 1\n");
			Assert.True(s.isEnd());
			Assert.Equal(1, Int(s, "after"));
		}
	}
}

/*
 * Checks that the character loader returns a live copy of each model with its named bones, answers
 * null for models it lacks, and destroys a released model. Load turns the loader's callback into a
 * blocking call by stepping the world until the callback has run. Each test resets the world and
 * initialises the Loader before loading anything.
 */
using UnityEngine;
using Xunit;

namespace tests.uiparts
{
	[Collection("Engine")]
	public class ChrTests
	{
		static global::battle.CharaModel Load(string model_id)
		{
			global::battle.CharaModel got = null;
			// The wait ends on this flag, not on got, because a missing model calls back with
			// null.
			bool called = false;
			TSingleton<chr.ChrLoader>.Instance.LoadChrModelAsync(model_id, m => { got = m; called = true; });
			World.RunUntil(() => called);
			return got;
		}

		[Fact]
		public void CharacterModelLoadsWithItsBones()
		{
			World.Reset();
			Assert.True(ServiceLocator<Loader>.Instance.initialize());
			global::battle.CharaModel model = Load("em_00101");
			Assert.NotNull(model);
			Assert.True(model.model.activeInHierarchy);						// a live copy of the asset
			ModelAnimation anim = model.control.modelAnimation;
			Assert.Equal("em_00101", anim.model.name);
			Assert.Equal(("chr_root", "Bip01_Spine1"), (anim.model_root.name, anim.model_center.name));
			Assert.Equal("Bip01_Head", anim.GetNodeTransform("Bip01_Head").name);
			Assert.Same(model.transform, anim.GetNodeTransform("no_such_node"));	// unknown nodes fall back to the model
			Assert.NotSame(model.model, Load("em_00101").model);				// each load its own copy
			global::battle.CharaModel player = null;
			TSingleton<chr.ChrLoader>.Instance.LoadPlayerModelAsync(ARTHUR_TYPE.MERCENARY, 0, m => player = m);	// explore's and battle's hero
			World.RunUntil(() => player != null);
			Assert.Equal("pl_001", player.action_tag);
			Assert.Equal("pl_00101", player.control.modelAnimation.model.name);
			// Destruction takes effect after a frame, hence the step before the check.
			TSingleton<chr.ChrLoader>.Instance.ReleaseChrModel(model);
			Engine.Step();
			// Unity's overloaded == reports a destroyed object as null even though the reference
			// remains, so Assert.Null would not see it.
			Assert.True(model.model == null);
		}

		[Fact]
		public void MissingModelsAnswerNull()
		{
			World.Reset();
			Assert.True(ServiceLocator<Loader>.Instance.initialize());
			Assert.Null(Load("em_09901"));
			Assert.Null(Load(""));
		}
	}
}

namespace Explore
{
	/// <summary>
	/// First stage action: plays the explore tutorial script once, then goes on to Start.
	/// </summary>
	public class Explore_ScriptTutorial : Explore_ActionBase
	{
		public override void Init()
		{
			// runScript answers null when the tutorial was already shown (or failed to load).
			if(TSingleton<tutorial.TutorialMgr>.Instance.runScript(tutorial.TutorialKind.Explore, ScriptEndCallback) == null){
				ChangeAction(EXPLORE_STAGE_ACTION.Start);
			}
		}

		//------------------------------------
		//スクリプト終了時のコールバック
		//------------------------------------
		public void ScriptEndCallback(ScriptorBase scriptor)
		{
			ChangeAction(EXPLORE_STAGE_ACTION.Start);
		}
	}
}

/*
 * Last exploration step before Result: returns the player to the stand animation, and once that
 * starts, stops random animations and switches to Result.
 */
namespace Explore {
	public class Explore_ActionEnd : Explore_ActionBase {
		public override void Init()
		{
			ChangePlayerAnimation(ModelCmnAnimData.ANIMATION_TYPE.stand, (res) =>
			{
				stopRandAnim(false);
				EndCallback();
			});
		}
		public override void Exec()
		{
		}
		public override void Exit()
		{
		}
		public void EndCallback()
		{
			ChangeAction(EXPLORE_STAGE_ACTION.Result);
		}
	}
}

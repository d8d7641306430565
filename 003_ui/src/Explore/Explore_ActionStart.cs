/*
 * Plays run with no fade, sets the animation rate to 1 at once and the field camera, then shows
 * and slides in the explore UI and moves to the Run action.
 */
namespace Explore {
	public class Explore_ActionStart : Explore_ActionBase {

		protected override bool ChangeActionEventEnd()
		{
			return ChangeAction(EXPLORE_STAGE_ACTION.Run);
		}
		public override void Init()
		{
			ChangePlayerAnimation(ModelCmnAnimData.ANIMATION_TYPE.run, (res) =>
			{
				ChangeRate(1f, 0);
				ChangeCameraAnimation(EXPLORE_CAMERA_ANIM.fld);
				EndCallback();
			}, null, 0);
		}

		public override void Exec()
		{
		}

		public override void Exit()
		{
		}

		public virtual void EndCallback()
		{
			SetInOutActive(IN_OUT_TYPE.Explore, true);
			ChangeInOut(IN_OUT_TYPE.Explore, IN_OUT_ANIMATION.In);
			ChangeActionEventEnd();
		}
	}
}

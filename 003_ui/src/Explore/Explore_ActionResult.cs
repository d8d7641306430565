/*
 * On entry, tells ExploreMgr through ExploreEndSend that the exploration has ended.
 */
namespace Explore {
	public class Explore_ActionResult : Explore_ActionBase {
		public override void Init()
		{
			ServiceLocator<ExploreMgr>.Instance.ExploreEndSend();
		}
		public override void Exec()
		{
		}
		public override void Exit()
		{
		}
	}
}

/*
 * Values -1, 0 and 1 choose disabling after reverse play, never disabling, or disabling after
 * forward play.
 */
namespace AnimationOrTween
{
	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable,
		DisableAfterForward
	}
}

/*
 * Two choices: 0 does nothing, and 1 enables then plays.
 */
namespace AnimationOrTween
{
	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay
	}
}

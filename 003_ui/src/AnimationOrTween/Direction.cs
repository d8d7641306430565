/*
 * Three play directions whose values run from -1 (Reverse) through 0 (Toggle) to 1 (Forward).
 */
namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle,
		Forward
	}
}

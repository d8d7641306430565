/*
 * In (0) or Out (1) animation choice, with None at 2.
 */
namespace Explore
{
	public enum IN_OUT_ANIMATION
	{
		In,
		Out,
		None
	}
}

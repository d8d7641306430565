/*
 * Two treasure ranks: NORMAL is 0 and RARE is 1.
 */
namespace Explore
{
	public enum EXPLORE_TREASURE_RANK
	{
		NORMAL,
		RARE
	}
}

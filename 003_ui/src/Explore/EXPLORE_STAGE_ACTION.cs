/*
 * Stage action steps from Tutorial (0) through Result (6), with None last at 7.
 */
namespace Explore
{
	public enum EXPLORE_STAGE_ACTION
	{
		Tutorial,
		Start,
		Run,
		Dash,
		Treasure,
		End,
		Result,
		None
	}
}

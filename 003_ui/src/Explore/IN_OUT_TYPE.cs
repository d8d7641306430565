/*
 * Four in/out kinds, Explore, Button, Talk and Treasure, numbered 0 to 3.
 */
namespace Explore
{
	public enum IN_OUT_TYPE
	{
		Explore,
		Button,
		Talk,
		Treasure
	}
}

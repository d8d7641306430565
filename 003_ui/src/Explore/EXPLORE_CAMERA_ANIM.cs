/*
 * Nine camera animation states for exploring, ending with none at value 8.
 */
namespace Explore
{
	public enum EXPLORE_CAMERA_ANIM
	{
		fld,
		btlin,
		btlwait,
		btlatk,
		btldmg,
		btlout,
		dashin,
		dashout,
		none
	}
}

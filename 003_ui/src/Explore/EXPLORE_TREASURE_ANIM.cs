/*
 * Four treasure animations; sizeof_ANIM takes value 4, the count of the entries before it.
 */
namespace Explore
{
	public enum EXPLORE_TREASURE_ANIM
	{
		Entry,
		Wait,
		Open,
		Close,
		sizeof_ANIM
	}
}

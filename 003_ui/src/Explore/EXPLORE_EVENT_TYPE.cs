namespace Explore
{
	/// <summary>
	/// Kind of an explore event; NONE when there is no event left.
	/// </summary>
	public enum EXPLORE_EVENT_TYPE
	{
		NONE,
		SYMBOL,
		TREASUREBOX
	}
}

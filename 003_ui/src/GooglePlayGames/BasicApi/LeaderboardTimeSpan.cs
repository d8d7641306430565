/*
 * Leaderboard spans Daily, Weekly and AllTime, valued 1 to 3.
 */
namespace GooglePlayGames.BasicApi
{
	public enum LeaderboardTimeSpan
	{
		Daily = 1,
		Weekly,
		AllTime
	}
}

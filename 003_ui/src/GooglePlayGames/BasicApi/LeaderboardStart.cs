/*
 * Leaderboard start point: top scores (1) or centered on the player (2).
 */
namespace GooglePlayGames.BasicApi
{
	public enum LeaderboardStart
	{
		TopScores = 1,
		PlayerCentered
	}
}

/*
 * Public (1) or Social (2) leaderboard collections; zero matches no member.
 */
namespace GooglePlayGames.BasicApi
{
	public enum LeaderboardCollection
	{
		Public = 1,
		Social
	}
}

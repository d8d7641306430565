/*
 * Conflict resolution choices: longest playtime 0, original 1, or unmerged 2.
 */
namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum ConflictResolutionStrategy
	{
		UseLongestPlaytime = 0,
		UseOriginal = 1,
		UseUnmerged = 2
	}
}

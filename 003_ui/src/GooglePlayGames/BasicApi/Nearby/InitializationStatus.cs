/*
 * Initialization outcomes: success 0, version update required 1, internal error 2.
 */
namespace GooglePlayGames.BasicApi.Nearby
{
	public enum InitializationStatus
	{
		Success = 0,
		VersionUpdateRequired = 1,
		InternalError = 2
	}
}

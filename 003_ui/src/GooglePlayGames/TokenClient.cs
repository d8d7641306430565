/*
 * Internal source of the email, access token, and codes or tokens for a server client id.
 */
namespace GooglePlayGames
{
	internal interface TokenClient
	{
		string GetEmail();
		string GetAccessToken();
		string GetAuthorizationCode(string serverClientId);
		string GetIdToken(string serverClientId);
	}
}

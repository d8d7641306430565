/// <summary>
/// Codes of the portal API sent with the login request (lang).
/// </summary>
public static class PortalApiConstant
{
	public enum LanguageCd
	{
		Ja = 1
	}
}

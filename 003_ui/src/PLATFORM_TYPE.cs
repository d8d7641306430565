/// <summary>
/// Platform of the signed-in user (GlobalData.Utype); 4 is Android, the only platform that reports
/// achievements to Google Play Games.
/// </summary>
public enum PLATFORM_TYPE
{
	ANDROID = 4
}

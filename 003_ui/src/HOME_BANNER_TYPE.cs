/// <summary>
/// ホームバナーの種類 (HomeBannerInfo.home_banner_type; BannerCache が載せる先を決める)
/// </summary>
public enum HOME_BANNER_TYPE
{
	HOME = 1,
	QUEST,
	EXPLORE,
	TEAMBATTLE,
	GACHA,
}

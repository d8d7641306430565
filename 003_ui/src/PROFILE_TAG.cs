/// <summary>
/// プロフィールのタグ (card.csv; 空きは NULL)
/// </summary>
public enum PROFILE_TAG
{
	NULL,
}

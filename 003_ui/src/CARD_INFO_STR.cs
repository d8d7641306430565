/// <summary>
/// カード情報の文字列 (StrTable.MAIN_ID.CARD_INFO の sub_id)
/// </summary>
public enum CARD_INFO_STR
{
	MAX = 1,		// 最大レベル (次のレベルまでの経験値の代わり)
}

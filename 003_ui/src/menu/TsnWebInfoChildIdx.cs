/// <summary>
/// Web の子ページ (StrTable.MAIN_ID.WEB の sub_id)
/// </summary>
public enum TsnWebInfoChildIdx
{
	MYPAGE = 10,
}

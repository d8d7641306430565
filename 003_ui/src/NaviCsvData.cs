/// <summary>
/// ナビゲーター情報CSVデータ (Container/navi/navi.csv の1行; NaviDataContainer が埋める)
/// </summary>
public class NaviCsvData
{
	public int		id;
	public string	name;
	public int		pict_id;
	public string	folder_name;

	/// <summary>
	/// このナビのコメント (navi_comment_cl.csv)
	/// </summary>
	public string GetCommentText(NaviCommentCsvData.COMMENT_TYPE type)
	{
		return TSingleton<NaviCommentDataContainer>.getInstance.getCommentText(id, (int)type);
	}

	/// <summary>
	/// このナビのコメントのボイスID
	/// </summary>
	public int GetCommentVoiceID(NaviCommentCsvData.COMMENT_TYPE type)
	{
		return TSingleton<NaviCommentDataContainer>.getInstance.getCommentVoiceID(id, (int)type);
	}
}

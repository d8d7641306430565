/// <summary>
/// ナビコメントCSVデータ (Container/navi/navi_comment_cl.csv の1行; 1行がコメントID、列がナビID毎のコメント)
/// </summary>
public class NaviCommentCsvData
{
	// コメントID (0 はメッセージ無し)
	public enum COMMENT_TYPE
	{
		LV_UP = 1,
		STORY_WAIT,
		AP_RECOMMEND,
		BP_RECOMMEND,
		AP_WAIT,
		BP_CRYSTAL_USE,
		BP_CRYSTAL_BUY,
	}

	public class COMMENT
	{
		public string	msg;
		public int		voice_id;
	}

	public int			id;
	public COMMENT[]	comments;
}

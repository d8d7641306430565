/*
 * Loads navigator comment rows. Each row has a comment id followed by a variable number of message
 * and voice-id pairs. The position of a pair in the row is the navigator id. getCommentText and
 * getCommentVoiceID first find the row by comment id, then index its comments by navigator id.
 * initialize sets scene_change_clear before handing off to the base class.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NaviCommentDataContainer : DataContainerBase<NaviCommentDataContainer, NaviCommentCsvData>
{
	// CSVファイルのパス
	private static readonly string NAVI_COMMENT_CSV_FILE_PATH = "Container/navi/navi_comment_cl.csv";

	/// <summary>
	/// データコンテナの初期化
	/// </summary>
	/// <param name="initialize_end_call">初期化後呼ばれるコールバック</param>
	/// <returns>true: 実行中 / false: 実行していない</returns>
	public override bool initialize(Action<bool> initialize_end_call = null)
	{
		// Set before delegating, so the base initialization already sees the flag.
		scene_change_clear = true;
		return base.initialize(initialize_end_call);
	}

	/// <summary>
	/// 指定したIDに該当するコメント情報CSVデータを取得する
	/// </summary>
	/// <param name="id"> ID.</param>
	public NaviCommentCsvData getNaviCommentCsvData(int id)
	{
		for (int i = 0; i < m_datacontainer.Count; i++)
		{
			if (m_datacontainer[i].id == id)
			{
				return m_datacontainer[i];
			}	
		}

		// Callers below also log on null, so a missing id produces two warnings.
		Dbg.LogWarning("Not Found NaviCommentID!! " + id);
		return null;
	}

	/// <summary>
	/// コメントを取得
	/// </summary>
	/// <param name="navi_id">ナビゲーターID</param>
	/// <param name="comment_id">コメントID</param>
	/// <returns>ナビ用CSVテキストデータ</returns>
	public string getCommentText(int navi_id, int comment_id)
	{
		// CSVデータ取得
		NaviCommentCsvData csv_data = getNaviCommentCsvData(comment_id);
		if (csv_data == null)
		{
			Dbg.LogWarning("Not Found NaviCommentID!! " + comment_id);
			return null;
		}
		// Example: a row with three pairs accepts navi_id 0 to 2, and navi_id 3 returns null here.
		if (navi_id >= csv_data.comments.Length)
		{
			Dbg.LogWarning("Not Found NaviID!! " + navi_id);
			return null;
		}
		return csv_data.comments[navi_id].msg;
	}
	/// <summary>
	/// ボイスIDを取得
	/// </summary>
	/// <param name="navi_id">ナビゲーターID</param>
	/// <param name="comment_id">コメントID</param>
	public int getCommentVoiceID(int navi_id, int comment_id)
	{
		NaviCommentCsvData csv_data = getNaviCommentCsvData(comment_id);
		if (csv_data == null)
		{
			Dbg.LogWarning("Not Found NaviCommentID!! " + comment_id);
			// Returns 0 on a miss, which callers cannot tell apart from a voice id stored as 0.
			return 0;
		}
		if (navi_id >= csv_data.comments.Length)
		{
			Dbg.LogWarning("Not Found NaviID!! " + navi_id);
			return 0;
		}
		return csv_data.comments[navi_id].voice_id;
	}

	/// <summary>
	/// CSVの読み込み
	/// </summary>
	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(NAVI_COMMENT_CSV_FILE_PATH);
	}

	/// <summary>
	/// CSVの読み込み
	/// </summary>
	/// <param name="textAsset">取り込んだCSVファイル</param>
	/// <param name="file_path">CSVファイルのパス</param>
	/// <returns>true変換終了・false変換失敗</returns>
	protected override bool loadCsvData(TextAsset textAsset, string file_path)
	{
		CSV csv = new CSV();
		if (!csv.setData(textAsset))
		{
			Dbg.LogWarning("not found navi csv data!! file_path" + NAVI_COMMENT_CSV_FILE_PATH);
			return false;
		}

		while (!csv.isLineEnd())
		{
			string id_str = csv.popString(string.Empty);
			// 空行と#から始まる行はスキップ
			if (id_str.CompareTo(string.Empty) != 0 && id_str[0] != '#')
			{
				NaviCommentCsvData data = new NaviCommentCsvData();
				data.id = Global.parseInt(id_str);

				var comments = new List<NaviCommentCsvData.COMMENT>();
				// Pairs are read until the line runs out of columns, so the comments length
				// follows the row's column count.
				while (!csv.isParamEnd())
				{
					var comment = new NaviCommentCsvData.COMMENT();
					// Tags in the text are converted once at load time via StrTable.convTag, not
					// on each lookup.
					comment.msg = StrTable.convTag(csv.popString(string.Empty));
					comment.voice_id = csv.popInt();
					comments.Add(comment);
				}
				data.comments = comments.ToArray();

				m_datacontainer.Add(data);
			}
			csv.nextLine();
		}
		return true;
	}
}

/*
 * Loads navigator rows holding an id, a name, a picture id and a folder name, and looks them up by
 * id. Like the navigator comment container, it sets scene_change_clear before base initialization.
 * A failed lookup logs a warning and returns null.
 */
using System;
using UnityEngine;

/// <summary>
/// ナビゲーターデータコンテナクラス
/// </summary>
public class NaviDataContainer : DataContainerBase<NaviDataContainer, NaviCsvData>
{
	// CSVファイルのパス
	private static readonly string NAVI_CSV_FILE_PATH = "Container/navi/navi.csv";

	/// <summary>
	/// データコンテナの初期化
	/// </summary>
	/// <param name="initialize_end_call">初期化後呼ばれるコールバック</param>
	/// <returns>true: 実行中 / false: 実行していない</returns>
	public override bool initialize(Action<bool> initialize_end_call = null)
	{
		// Set before calling base.initialize, so the base initialization already sees the flag.
		scene_change_clear = true;
		return base.initialize(initialize_end_call);
	}

	/// <summary>
	/// 指定したIDに該当するナビ情報CSVデータを取得する
	/// </summary>
	/// <param name="id"> ID.</param>
	public NaviCsvData getNaviCsvData(int id)
	{
		for (int i = 0; i < m_datacontainer.Count; i++)
		{
			if (m_datacontainer[i].id == id)
			{
				return m_datacontainer[i];
			}
		}

		// Reached only when no row matches. The warning fires on every such call.
		Dbg.LogWarning("Not Found NaviID!! " + id);
		return null;
	}

	/// <summary>
	/// CSVの読み込み
	/// </summary>
	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(NAVI_CSV_FILE_PATH);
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
		if (!csv.setData(textAsset)) {
			Dbg.LogWarning("not found navi csv data!! file_path" + NAVI_CSV_FILE_PATH);
			return false;
		}

		while (!csv.isLineEnd())
		{
			string id_str = csv.popString(string.Empty);
			// 空行と#から始まる行はスキップ
			if (id_str.CompareTo(string.Empty) != 0 && id_str[0] != '#') {
				NaviCsvData data = new NaviCsvData();
				data.id = Global.parseInt(id_str);
				data.name = csv.popString(string.Empty);
				data.pict_id = csv.popInt();
				// The folder name is stored as raw text from the last column that is read.
				data.folder_name = csv.popString(string.Empty);

				m_datacontainer.Add(data);
			}
			csv.nextLine();
		}
		return true;
	}
}

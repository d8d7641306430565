/*
 * Loads the exploration stage map table and looks rows up by id. Each row holds an id, a map type
 * name and two map ids. The type name is turned into a MAP_TYPE by convStringToMapType during
 * loading. A failed lookup logs a warning and returns null.
 */
using UnityEngine;

/// <summary>
/// 探索ステージマップデータコンテナクラス
/// </summary>
public class ExploreStageMapDataContainer : DataContainerBase<ExploreStageMapDataContainer, ExploreStageMapCsvData>
{
	// CSVファイルのパス
	private static readonly string EXPLORE_STAGE_MAP_CSV_FILE_PATH = "Container/explore/explore_stage_map.csv";

	/// <summary>
	/// 個別データ取得
	/// </summary>
	/// <param name="id">マップID</param>
	/// <returns>一致データ</returns>
	public ExploreStageMapCsvData getExploreStageMapData(int id)
	{
		for (int i = 0; i < m_datacontainer.Count; i++)
		{
			if (m_datacontainer[i].id == id)
			{
				return m_datacontainer[i];
			}
		}
		// Logs only when no row matches, so callers can still check for null.
		Dbg.LogWarning("Not Found StageMapID!! " + id);
		return null;
	}

	/// <summary>
	/// CSVの読み込み
	/// </summary>
	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(EXPLORE_STAGE_MAP_CSV_FILE_PATH);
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
			Dbg.LogWarning("not found explore_stage_map csv data!! file_path" + EXPLORE_STAGE_MAP_CSV_FILE_PATH);
			return false;
		}

		while (!csv.isLineEnd())
		{
			string id_str = csv.popString(string.Empty);

			// 空行と#から始まる行はスキップ
			if (id_str.CompareTo(string.Empty) != 0 && id_str[0] != '#')
			{
				ExploreStageMapCsvData data = new ExploreStageMapCsvData();
				data.id = Global.parseInt(id_str);
				// An empty or unknown type name becomes GRASS, so a bad spelling in the file
				// causes no error.
				data.map_type = convStringToMapType(csv.popString(string.Empty));
				// Exactly two map id columns are read into indices 0 and 1.
				data.map_id[0] = csv.popInt();
				data.map_id[1] = csv.popInt();
				m_datacontainer.Add(data);
			}
			csv.nextLine();
		}
		return true;
	}

	/// <summary>
	/// The match is exact and case-sensitive, so the CSV must use these spellings exactly,
	/// including "LABYLINTH". Any other text falls through to GRASS.
	/// </summary>
	private ExploreStageMapCsvData.MAP_TYPE convStringToMapType(string map_type)
	{
		switch (map_type)
		{
			case "GRASS": return ExploreStageMapCsvData.MAP_TYPE.GRASS;
			case "MOUNTAIN": return ExploreStageMapCsvData.MAP_TYPE.MOUNTAIN;
			case "BEACH": return ExploreStageMapCsvData.MAP_TYPE.BEACH;
			case "FOREST": return ExploreStageMapCsvData.MAP_TYPE.FOREST;
			case "CAVE": return ExploreStageMapCsvData.MAP_TYPE.CAVE;
			case "DUNE": return ExploreStageMapCsvData.MAP_TYPE.DUNE;
			case "REMAINS": return ExploreStageMapCsvData.MAP_TYPE.REMAINS;
			case "LABYLINTH": return ExploreStageMapCsvData.MAP_TYPE.LABYLINTH;
			case "TEMPLE": return ExploreStageMapCsvData.MAP_TYPE.TEMPLE;
		}
		return ExploreStageMapCsvData.MAP_TYPE.GRASS;
	}
}

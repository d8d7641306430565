/*
 * Loads the enemy master table from a CSV resource into the inherited list m_datacontainer and
 * answers lookups by numeric id. prevLoadCsvData passes this file's path to the base overload, and
 * loadCsvData hands the text asset to CSV.parser, which calls onCsvParser once per row. Each
 * accepted row becomes one EnemyCsvData, appended in file order.
 */
using UnityEngine;

/// <summary>
/// バトル敵のデータコンテナクラス
/// </summary>
public class EnemyDataContainer : DataContainerBase<EnemyDataContainer, EnemyCsvData>
{
	// CSVファイルのパス
	private static readonly string ENEMY_DATA_CSV_FILE_PATH = "Container/enemy/enemy.csv";

	/// <summary>
	/// 指定したIDに該当する敵情報CSVデータを取得する
	/// </summary>
	/// <param name="id"> Id.</param>
	public EnemyCsvData getEnemyCsvData(int id)
	{
		// Linear scan in file order, so when two rows share an id the earlier one always wins; an
		// unknown id returns null.
		for (int i = 0; i < m_datacontainer.Count; i++) {
			if (m_datacontainer[i].id == id) {
				return m_datacontainer[i];
			}
		}
		return null;
	}

	/// <summary>
	/// CSVの読み込み
	/// </summary>
	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(ENEMY_DATA_CSV_FILE_PATH);
	}

	/// <summary>
	/// CSVの読み込み
	/// </summary>
	/// <param name="textAsset">取り込んだCSVファイル</param>
	/// <param name="file_path">CSVファイルのパス</param>
	/// <returns>true変換終了・false変換失敗</returns>
	protected override bool loadCsvData(TextAsset textAsset, string file_path)
	{
		// Row splitting is left to CSV.parser with a comma separator. The result is always true,
		// whatever the rows contained.
		CSV.parser(textAsset, onCsvParser, ',');
		return true;
	}

	/// <summary>
	/// CSV1行の解析
	/// </summary>
	protected void onCsvParser(CSV csv)
	{
		// The first column is the id. Rows whose id is empty or starts with '#' add nothing.
		string id_str = csv.popString(string.Empty);
		// 空行と#から始まる行はスキップ
		if (id_str.CompareTo(string.Empty) != 0 && id_str[0] != '#') {
			EnemyCsvData data = new EnemyCsvData();
			data.id = Global.parseInt(id_str);
			data.model_id = csv.popString(string.Empty);
			data.effect_scale = csv.popFloat();
			data.image_id = csv.popInt();
			data.name = csv.popString(string.Empty);
			// The attribute column is a name turned into an ATTR value by Global.parseEnum, with
			// "NULL" passed as the default name.
			data.attr = (ATTR)Global.parseEnum(typeof(ATTR), csv.popString(string.Empty), "NULL");
			data.hp = csv.popInt();
			data.atkp = csv.popInt();
			data.intp = csv.popInt();
			data.mndp = csv.popInt();
			data.def = csv.popInt();
			data.mdef = csv.popInt();
			data.dmg_cut = csv.popInt();
			data.size = (EnemyCsvData.SIZE)Global.parseEnum(typeof(EnemyCsvData.SIZE), csv.popString(string.Empty), "S");
			data.cpk_file_name = csv.popString(string.Empty);
			// The last five columns fill voice_ids indices 0 to 4 in order, so the file needs
			// exactly five voice columns after cpk_file_name.
			data.voice_ids [0] = csv.popInt();
			data.voice_ids [1] = csv.popInt();
			data.voice_ids [2] = csv.popInt();
			data.voice_ids [3] = csv.popInt();
			data.voice_ids [4] = csv.popInt();

			m_datacontainer.Add(data);
		}
	}
}

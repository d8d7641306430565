/*
 * Loads enemy party rows and looks them up by id with a linear scan, where the first match wins.
 * Each row holds an id and a placement string. Then come Const.BATTLE5_ENEMY_MAX enemy slots of
 * three columns each (id, lv, parent_idx), and finally a BGM id.
 */
using UnityEngine;

/// <summary>
/// バトル敵のパーティデータコンテナクラス
/// </summary>
public class EnemyPartyDataContainer : DataContainerBase<EnemyPartyDataContainer, EnemyPartyCsvData>
{
	// CSVファイルのパス
	private static readonly string ENEMY_PARTY_DATA_CSV_FILE_PATH = "Container/enemy/enemy_party.csv";

	/// <summary>
	/// 指定したIDに該当する敵パーティ情報CSVデータを取得する
	/// </summary>
	/// <param name="id"> Id.</param>
	public EnemyPartyCsvData getEnemyPartyCsvData(int id)
	{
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
		prevLoadCsvData(ENEMY_PARTY_DATA_CSV_FILE_PATH);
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
			Dbg.LogWarning("not found enemy party csv data!! file_path=" + ENEMY_PARTY_DATA_CSV_FILE_PATH);
			return false;
		}
		
		while (!csv.isLineEnd()) {
			string id_str = csv.popString(string.Empty);
			// 空行と#から始まる行はスキップ
			if (id_str.CompareTo(string.Empty) != 0 && id_str[0] != '#') {
				EnemyPartyCsvData data = new EnemyPartyCsvData();
				data.id = Global.parseInt(id_str);
				data.placement = csv.popString(string.Empty);
				// Every slot always reads its three columns, so column positions are fixed no
				// matter how many enemies a party really has.
				for (int i = 0; i < data.enemy.Length; i++) {
					data.enemy[i].id = csv.popInt();
					data.enemy[i].lv = csv.popInt();
					data.enemy[i].parent_idx = csv.popInt();
				}

				// The BGM column passes -1 to popInt as its default, unlike the slot columns.
				data.bgm_id = csv.popInt ( -1 );

				m_datacontainer.Add(data);
			}
			csv.nextLine();
		}
		return true;
	}
}

/*
 * Loads field gimmick rows and looks them up by id with a linear scan, where the first match wins.
 * Each row holds an id, a skill id, a skill level, a turn and a period.
 */
using System;
using UnityEngine;


/// <summary>
/// フィールドギミックデータコンテナクラス
/// </summary>
public class FieldGimmickContainer : DataContainerBase<FieldGimmickContainer, FieldGimmickCsvData> {
	// CSVファイルのパス
	static readonly string CSV_FILE_PATH = "Container/skill/field_gimmick.csv";

	/// <summary>
	/// 指定したIDに該当するフィールドギミック情報CSVデータを取得する
	/// </summary>
	/// <param name="id"> Id.</param>
	public FieldGimmickCsvData getData(int id) {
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
	protected override void prevLoadCsvData() {
		prevLoadCsvData(CSV_FILE_PATH);
	}

	/// <summary>
	/// CSVの読み込み
	/// </summary>
	/// <param name="textAsset">取り込んだCSVファイル</param>
	/// <param name="file_path">CSVファイルのパス</param>
	/// <returns>true変換終了・false変換失敗</returns>
	protected override bool loadCsvData(TextAsset textAsset, string file_path) {
		CSV csv = new CSV();
		if (!csv.setData(textAsset)) {
			Dbg.LogWarning("not found gacha csv data!! file_path=" + CSV_FILE_PATH);
			return false;
		}

		while (!csv.isLineEnd()) {
			string id_str = csv.popString(string.Empty);
			// 空行と#から始まる行はスキップ
			if (id_str.CompareTo(string.Empty) != 0 && id_str[0] != '#') {
				FieldGimmickCsvData data = new FieldGimmickCsvData();
				// int.Parse throws FormatException on non-numeric text. A malformed id therefore
				// stops the whole load instead of being read leniently as Global.parseInt does
				// elsewhere.
				data.id = int.Parse(id_str);
				data.skill_id = csv.popInt();
				data.skill_lv = csv.popInt();
				data.turn = csv.popInt();
				data.period = csv.popInt();
				// Rows are kept in file order, and this order decides which duplicate getData
				// returns.
				m_datacontainer.Add(data);
			}
			csv.nextLine();
		}
		return true;
	}
}

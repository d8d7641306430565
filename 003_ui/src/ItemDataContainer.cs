/*
 * Loads item rows and looks them up by id with a linear scan, where the first match wins. Each row
 * holds an id, a name, a picture id, an item type name and a description. An unknown id returns
 * null without logging.
 */
using System;
using UnityEngine;

/// <summary>
/// アイテムデータコンテナクラス
/// </summary>
public class ItemDataContainer : DataContainerBase<ItemDataContainer, ItemCsvData> {
	// CSVファイルのパス
	private static readonly string ITEM_CSV_FILE_PATH = "Container/item/item.csv";

	/// <summary>
	/// 指定したIDに該当するアイテム情報CSVデータを取得する
	/// </summary>
	/// <param name="id"> ID.</param>
	public ItemCsvData getItemCsvData(int id) {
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
		prevLoadCsvData(ITEM_CSV_FILE_PATH);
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
			// Logged through Dbg.Log, not as a warning as in the other containers. The load still
			// returns false.
			Dbg.Log("not found! file_path=" + ITEM_CSV_FILE_PATH);
			return false;
		}

		while (!csv.isLineEnd()) {
			string id_str = csv.popString(string.Empty);
			// 空行と#から始まる行はスキップ
			if (id_str.CompareTo(string.Empty) != 0 && id_str[0] != '#') {
				ItemCsvData data = new ItemCsvData();
				data.id = Global.parseInt(id_str);
				data.name = csv.popString(string.Empty);
				data.pict_id = csv.popInt();
				// The type column is converted with Global.parseEnum, passing "NULL" as the
				// default name.
				data.item_type = (ITEM_TYPE)Global.parseEnum(typeof(ITEM_TYPE), csv.popString(string.Empty), "NULL");
				// The description is read as the last column, and any columns after it are
				// ignored.
				data.description = csv.popString(string.Empty);

				m_datacontainer.Add(data);
			}
			csv.nextLine();
		}
		return true;
	}
}

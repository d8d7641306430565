/*
 * Loads enemy level-up rows keyed by enemy id and level, and builds the stats for any requested
 * level from them. Each row is a breakpoint. Its param values are added once per level, from the
 * previous breakpoint (or level 1) up to that row's level. getEnemyLevelupCsvDataList keeps the
 * matching rows in file order, and getEnemyLevelupCsvData walks them to accumulate stats. Because
 * of this, the rows for one id must appear in ascending level order in the file. Non-stat fields
 * such as attribute rates, resistances and skills come from the highest-level row that was used.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バトル敵のレベルアップデータコンテナクラス
/// </summary>
public class EnemyLevelupDataContainer : DataContainerBase<EnemyLevelupDataContainer, EnemyLevelupCsvData>
{
	// CSVファイルのパス
	private static readonly string ENEMY_LEVELUP_DATA_CSV_FILE_PATH = "Container/enemy/enemy_lvup.csv";

	/// <summary>
	/// 指定したIDに該当する敵レベルアップ情報CSVデータを取得する
	/// </summary>
	/// <param name="id"> Id.</param>
	/// <param name="lv">レベル</param>
	public EnemyLevelupCsvData getEnemyLevelupCsvData(int id, int lv)
	{
		// IDに対応するCSVリストを取得
		List<EnemyLevelupCsvData> datas = getEnemyLevelupCsvDataList(id, lv);
		// Covers an unknown id and a requested level below the id's lowest row.
		if (datas.Count <= 0) {
			return null;
		}

		EnemyLevelupCsvData levelup_data = new EnemyLevelupCsvData();

		EnemyLevelupCsvData data = null;
		// Counting starts at level 1, so a row at lv 1 adds nothing and level 1 stats are all
		// zero. Example for rows lv10 (hp 5) and lv20 (hp 3): a request for lv 15 gives 9*5=45. A
		// request for lv 20 gives 45+10*3=75. A request for lv 25 also gives 75, because levels
		// past the last row add nothing.
		int befor_lv = 1;
		int add_lv;
		for (int i = 0; i < datas.Count; i++) {
			data = datas[i];
			// The list holds only rows with lv at or below the target, so this is true only for a
			// row whose lv equals the target.
			if (lv <= data.lv) {
				// 最後のCSVデータまで来た時(加算終了)
				if (befor_lv >= lv) {
					// 加算なしのキーまで到達したと判断する
				} else {
					// Adds the levels between the previous breakpoint and the target.
					add_lv = lv - befor_lv;
					levelup_data.param.hp += (add_lv * data.param.hp);
					levelup_data.param.atkp += (add_lv * data.param.atkp);
					levelup_data.param.intp += (add_lv * data.param.intp);
					levelup_data.param.mndp += (add_lv * data.param.mndp);
					levelup_data.param.def += (add_lv * data.param.def);
					levelup_data.param.mdef += (add_lv * data.param.mdef);
					levelup_data.param.dmg_cut += (add_lv * data.param.dmg_cut);
				}
				break;
			}

			// Adds the whole span up to this row's level before moving on to the next row.
			add_lv = data.lv - befor_lv;
			levelup_data.param.hp += (add_lv * data.param.hp);
			levelup_data.param.atkp += (add_lv * data.param.atkp);
			levelup_data.param.intp += (add_lv * data.param.intp);
			levelup_data.param.mndp += (add_lv * data.param.mndp);
			levelup_data.param.def += (add_lv * data.param.def);
			levelup_data.param.mdef += (add_lv * data.param.mdef);
			levelup_data.param.dmg_cut += (add_lv * data.param.dmg_cut);
			befor_lv = data.lv;
		}

		// Here data is the last row visited. That is the highest-level row at or below lv, and the
		// non-stat fields are copied from it.
		levelup_data.id = data.id;
		levelup_data.lv = lv;
		levelup_data.hp_bar_num = data.hp_bar_num;
		for (int idx = 0; idx < data.attr_rates.Length; idx++) {
			levelup_data.attr_rates [idx] = data.attr_rates [idx];
		}
		for (int idx = 0; idx < data.bad_statuss.Length; idx++) {
			levelup_data.bad_statuss [idx] = data.bad_statuss [idx];
		}
		levelup_data.turn_action_num = data.turn_action_num;
		levelup_data.passive_skill = data.passive_skill;
		for (int idx = 0; idx < data.skills.Length; idx++) {
			// SKILL is a struct, so each element is copied by value into the new record's own
			// array.
			levelup_data.skills [idx] = data.skills [idx];
		}
		return levelup_data;
	}

	/// <summary>
	/// CSVの読み込み
	/// </summary>
	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(ENEMY_LEVELUP_DATA_CSV_FILE_PATH);
	}

	/// <summary>
	/// CSVの読み込み
	/// </summary>
	/// <param name="textAsset">取り込んだCSVファイル</param>
	/// <param name="file_path">CSVファイルのパス</param>
	/// <returns>true変換終了・false変換失敗</returns>
	protected override bool loadCsvData(TextAsset textAsset, string file_path)
	{
		// Rows are read here by hand, one line per loop pass. An unreadable asset logs a warning
		// and returns false.
		CSV csv = new CSV();
		if (!csv.setData(textAsset)) {
			Dbg.LogWarning("not found enemy levelup csv data!! file_path=" + ENEMY_LEVELUP_DATA_CSV_FILE_PATH);
			return false;
		}

		while (!csv.isLineEnd()) {
			string id_str = csv.popString(string.Empty);
			// 空行と#から始まる行はスキップ
			if (id_str.CompareTo(string.Empty) != 0 && id_str[0] != '#') {
				EnemyLevelupCsvData data = new EnemyLevelupCsvData();
				data.id = Global.parseInt(id_str);
				data.lv = csv.popInt();
				data.param.hp = csv.popInt();
				data.param.atkp = csv.popInt();
				data.param.intp = csv.popInt();
				data.param.mndp = csv.popInt();
				data.param.def = csv.popInt();
				data.param.mdef = csv.popInt();
				data.param.dmg_cut = csv.popInt();
				data.hp_bar_num = csv.popInt();
				// Each attribute index takes one column, except the ATTR.NULL index. That slot
				// stays 0 and consumes no column.
				for (int i = 0; i < data.attr_rates.Length; i++) {
					if (i == (int)ATTR.NULL) {
						// 無属性は敵の属性として使われない。
						continue;
					}
					data.attr_rates [i] = csv.popInt();
				}
				// Same rule as above: the BAD_STATUS.NULL index is skipped and consumes no column.
				for (int i = 0; i < data.bad_statuss.Length; i++) {
					if (i == (int)BAD_STATUS.NULL) {
						continue;
					}
					data.bad_statuss [i] = csv.popInt();
				}
				data.turn_action_num = csv.popInt();
				data.passive_skill.id = csv.popInt();
				data.passive_skill.lv = 1;	// パッシブスキルはレベルなし固定
				// Twenty skill blocks follow, each with eight columns: id, ai_id, priority, target
				// name, consume count, exec max, exec rate and flag. That makes 160 columns in
				// total.
				for (int i = 0; i < data.skills.Length; i++) {
					EnemyLevelupCsvData.SKILL skill;
					skill.id = csv.popInt();
					skill.lv = 1;	// Lvなし固定
					skill.ai_id = csv.popInt();
					skill.priority = csv.popInt();
					skill.target_type = (ENEMY_AI_TARGET)Global.parseEnum(typeof(ENEMY_AI_TARGET), csv.popString(string.Empty), "NULL");
					skill.consume_action_num = csv.popInt();
					skill.exec_max = csv.popInt();
					skill.exec_rate = csv.popInt();
					skill.is_rate_failed_add_flag = csv.popInt();
					data.skills [i] = skill;
				}
				m_datacontainer.Add(data);
			}
			// Advances for every line, including skipped comment and blank lines.
			csv.nextLine();
		}
		return true;
	}

	/// <summary>
	/// IDに対応するレベルアップCSVリスト取得
	/// 指定したレベル以下のものをレベルの小さい順に取得する
	/// </summary>
	/// <param name="id"> Id.</param>
	/// <param name="lv">指定レベル</param>
	protected List<EnemyLevelupCsvData> getEnemyLevelupCsvDataList(int id, int lv)
	{
		// IDに対応するCSVリストを取得
		List<EnemyLevelupCsvData> datas = new List<EnemyLevelupCsvData>();
		// Keeps rows in file order and does not sort them.
		for (int i = 0; i < m_datacontainer.Count; i++) {
			if (m_datacontainer[i].id == id && m_datacontainer[i].lv <= lv) {
				datas.Add(m_datacontainer[i]);
			}
		}
		return datas;
	}
}

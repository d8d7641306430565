/*
 * Loads three skill CSV tables in a chain (role parameter rules, then roles, then skills) into
 * lists, and looks records up by role or id. The order matters because each role row turns its
 * parameter strings into numbers using the rule row for its role. So the rule list must be filled
 * before the role file is parsed. loadCsvData picks the parser by file path. In the role and skill
 * files, a row that repeats an earlier id is merged into the existing record as a new slot
 * (set_cnt goes up) rather than added as a new record. clear empties both local lists and the base
 * container.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// スキル用データコンテナ.
/// </summary>
public class SkillDataContainer : DataContainerBase<SkillDataContainer, SkillCsvData>
{
	private static readonly string SKILL_ROLE_PARAM_RULE_DATA_CSV_FILE_PATH = "Container/skill/skill_role_param_rule.csv"; // スキル効果パラメータルールCSVファイル
	private static readonly string SKILL_ROLE_DATA_CSV_FILE_PATH = "Container/skill/skill_role.csv";	// スキル効果テーブルCSVのファイル相対パス
	private static readonly string SKILL_DATA_CSV_FILE_PATH = "Container/skill/skill.csv";	// スキルテーブルCSVのファイル相対パス

	/// <summary>
	/// Rule rows in file order; a repeated role is appended, but lookups only ever return the first
	/// row for that role.
	/// </summary>
	protected List<SkillRoleParamRuleCsvData> m_roleparamrule_datacontainer = new List<SkillRoleParamRuleCsvData>();
	/// <summary>
	/// One record per role id; rows that repeat an id add entries to that record's roles array
	/// instead of new records.
	/// </summary>
	protected List<SkillRoleCsvData> m_role_datacontainer = new List<SkillRoleCsvData>();

	//=============================================
	// オーバーライド.
	//=============================================
	public override void clear()
	{
		// Both lists are emptied before the base list. Otherwise a reload would merge repeated ids
		// into records left from the previous load.
		m_roleparamrule_datacontainer.Clear();
		m_role_datacontainer.Clear();
		base.clear();
	}

	//=============================================
	// 取得.
	//=============================================
	public SkillRoleParamRuleCsvData getSkillRoleParamRuleCsvData(SKILL_ROLE role)
	{
		// Linear scan that returns the first row whose role matches, or null if none does.
		for (int i = 0; i < m_roleparamrule_datacontainer.Count; ++i)
		{
			if (m_roleparamrule_datacontainer[i].role == role)
				return m_roleparamrule_datacontainer[i];
		}
		return null;
	}

	public SkillRoleCsvData getSkillRoleCsvData(int id)
	{
		// Linear scan by id; returns null when no role record has it.
		for (int i = 0; i < m_role_datacontainer.Count; ++i)
		{
			if (m_role_datacontainer[i].id == id)
				return m_role_datacontainer[i];
		}
		return null;
	}

	public SkillCsvData getSkillCsvData(int id, bool is_reverse = false)
	{
		// With is_reverse the scan starts from the end. A record created by the row just above is
		// then found on the first check, which is how the parser finds the record to merge into.
		if (!is_reverse)
		{
			for (int i = 0; i < m_datacontainer.Count; ++i)
			{
				if (m_datacontainer[i].id == id)
					return m_datacontainer[i];
			}
		}
		else {
			for (int i = m_datacontainer.Count - 1; i >= 0; --i)
			{
				if (m_datacontainer[i].id == id)
					return m_datacontainer[i];
			}
		}
		return null;
	}

	//CSVのコールバック.
	protected void onCsvParser(CSV csv)
	{
		string first_param = csv.popString();
		// Blank lines and lines whose first column starts with '#' are skipped as comments.
		if (first_param.CompareTo(string.Empty) == 0 || first_param[0] == '#')
			return;

		int id = Global.parseInt(first_param);
		// Rows whose id is zero or negative are dropped.
		if (id <= 0)
			return;

		SkillCsvData data = getSkillCsvData(id, true);
		if (data == null)
		{
			// First row for this id: it fills the shared columns and slot 0 of extends and
			// chain.rate, since set_cnt starts at 0.
			SkillCsvData.EXTEND extend = new SkillCsvData.EXTEND();
			data = new SkillCsvData();
			data.set_cnt = 0;
			data.id = id;
			data.name = csv.popString();
			data.sub_name = csv.popString();
			data.explan = StrTable.convTag(csv.popString());
			data.skill_info_param_no = csv.popInt(-1);
			extend.skill_value_role_no = csv.popInt();
			data.skill_info_param_show_type = (SKILL_INFO_PARAM_SHOW_TYPE)Global.parseEnum(typeof(SKILL_INFO_PARAM_SHOW_TYPE), csv.popString(), "NULL");
			data.type = (SKILL_TYPE)Global.parseEnum(typeof(SKILL_TYPE), csv.popString(), "NORMAL");
			data.kind = (SKILL_KIND)Global.parseEnum(typeof(SKILL_KIND), csv.popString(), "NULL");
			data.attr = (ATTR)Global.parseEnum(typeof(ATTR), csv.popString(), "NULL");
			data.job_type = (JOB_TYPE)Global.parseEnum(typeof(JOB_TYPE), csv.popString(), "NULL");
			data.physics_type = (SKILL_PHYSICS_TYPE)Global.parseEnum(typeof(SKILL_PHYSICS_TYPE), csv.popString(), "PHYSICS");
			data.cost = csv.popInt();
			data.priority = csv.popInt();
			data.rank_point = (SKILL_RANK_POINT)Global.parseEnum(typeof(SKILL_RANK_POINT), csv.popString(), "RANK1");
			data.hate_rate = csv.popInt();
			data.target = (SKILL_TARGET)Global.parseEnum(typeof(SKILL_TARGET), csv.popString(), "SELF");
			data.chain.rate[data.set_cnt] = csv.popInt();
			extend.order = (SKILL_EXTEND_EXEC_ORDER)Global.parseEnum(typeof(SKILL_EXTEND_EXEC_ORDER), csv.popString(), "NONE");
			// extend.order has to be read first, because it decides how each order parameter
			// string is turned into a number.
			for (int i = 0; i < Const.SKILL_EXTEND_ORDER_PARAM_MAX; ++i)
			{
				extend.order_params[i] = getExtendExecOrderParam(csv.popString(), extend.order, i);
			}
			extend.priority = csv.popInt();
			extend.roleid = csv.popInt();
			data.extends[data.set_cnt] = extend;

			// Only first rows are added to the list; continuation rows just fill further slots of
			// this record.
			m_datacontainer.Add(data);
		}
		else {
			SkillCsvData.EXTEND extend = new SkillCsvData.EXTEND();
			// Continuation row: slot index moves up one, so three rows with id 5 fill slots 0, 1
			// and 2.
			data.set_cnt += 1;
			// Skips name, sub_name, explan and skill_info_param_no, which only the first row
			// supplies. The skip counts must stay in step with the column order of the first-row
			// path above.
			for (int i = 0; i < 4; ++i)
				csv.nextParam();
			extend.skill_value_role_no = csv.popInt();
			// Skips the 11 shared columns from skill_info_param_show_type through target, so the
			// next read lands on the chain rate column.
			for (int i = 0; i < 11; ++i)
				csv.nextParam();
			data.chain.rate[data.set_cnt] = csv.popInt();
			extend.order = (SKILL_EXTEND_EXEC_ORDER)Global.parseEnum(typeof(SKILL_EXTEND_EXEC_ORDER), csv.popString(), "NONE");
			for (int i = 0; i < Const.SKILL_EXTEND_ORDER_PARAM_MAX; ++i)
			{
				extend.order_params[i] = getExtendExecOrderParam(csv.popString(), extend.order, i);
			}
			extend.priority = csv.popInt();
			extend.roleid = csv.popInt();
			data.extends[data.set_cnt] = extend;
		}
	}

	//=============================================
	// CSVファイルの読み込み.
	//=============================================
	protected override void prevLoadCsvData()
	{
		// Each later file is requested inside the callback of the one before it. This keeps rule,
		// role and skill loading in that order.
		prevLoadCsvData(SKILL_ROLE_PARAM_RULE_DATA_CSV_FILE_PATH, () =>
		{
			prevLoadCsvData(SKILL_ROLE_DATA_CSV_FILE_PATH, () =>
			{
				prevLoadCsvData(SKILL_DATA_CSV_FILE_PATH);
			});
		});
	}

	protected override bool loadCsvData(TextAsset textAsset, string file_path)
	{
		bool ret = false;
		// Paths are matched exactly against the three constants; any other path returns false.
		if (file_path.CompareTo(SKILL_DATA_CSV_FILE_PATH) == 0)
		{
			// The skill file always reports success here, since the parser's result is not
			// checked.
			CSV.parser(textAsset, onCsvParser);
			ret = true;
		}
		else if (file_path.CompareTo(SKILL_ROLE_PARAM_RULE_DATA_CSV_FILE_PATH) == 0)
		{
			ret = loadRoleParamRuleCsvData(textAsset, file_path);
		}
		else if (file_path.CompareTo(SKILL_ROLE_DATA_CSV_FILE_PATH) == 0)
		{
			ret = loadRoleCsvData(textAsset, file_path);
		}
		return ret;
	}

	protected bool loadRoleParamRuleCsvData(TextAsset textAsset, string file_path)
	{
		// Each rule row holds a role name, a pvp_rate, then SKILL_ROLE_PARAM_MAX column types that
		// say how the matching role columns are read.
		CSV csv = new CSV();
		if (!csv.setData(textAsset))
		{
			Dbg.LogWarning("not found SkillRoleParamRule csv data!! file_path=" + SKILL_ROLE_PARAM_RULE_DATA_CSV_FILE_PATH);
			return false;
		}

		while (!csv.isLineEnd())
		{
			string first_param = csv.popString();
			if (first_param.CompareTo(string.Empty) != 0 && first_param[0] != '#')
			{
				SkillRoleParamRuleCsvData data = new SkillRoleParamRuleCsvData();
				data.role = (SKILL_ROLE)Global.parseEnum(typeof(SKILL_ROLE), first_param, "NULL");
				data.pvp_rate = csv.popInt(0);
				for (int i = 0, max = Const.SKILL_ROLE_PARAM_MAX; i < max; ++i)
				{
					data.param[i] = (SKILL_ROLE_PARAM)Global.parseEnum(typeof(SKILL_ROLE_PARAM), csv.popString(), "NULL");
				}
				m_roleparamrule_datacontainer.Add( data );
			}
			// nextLine runs for every line, skipped ones included, so the next popString starts on
			// a new row.
			csv.nextLine();
		}

		return true;
	}

	/// <summary>
	/// Builds role records. The first row of an id also carries the direct (presentation) columns,
	/// and every row adds one ROLE entry.
	/// </summary>
	protected bool loadRoleCsvData(TextAsset textAsset, string file_path)
	{
		CSV csv = new CSV();
		if (!csv.setData(textAsset))
		{
			Dbg.LogWarning("not found SkillRole csv data!! file_path=" + SKILL_ROLE_DATA_CSV_FILE_PATH);
			return false;
		}

		while (!csv.isLineEnd())
		{
			string first_param = csv.popString();
			if (first_param.CompareTo(string.Empty) != 0 && first_param[0] != '#')
			{
				int id = Global.parseInt(first_param);
				if (id > 0)
				{
					SkillRoleCsvData data = getSkillRoleCsvData(id);
					if (data == null)
					{
						data = new SkillRoleCsvData();
						data.set_cnt = 0;
						data.id = id;
					
						{
							// Presentation columns are read only from the first row of an id;
							// continuation rows skip these five.
							data.direct.script2d_name = csv.popString();
							data.direct.playlist_name = csv.popString();
							data.direct.effect_fx_name = csv.popString();
							data.direct.effect_fx_pos = (BUFF_EFFECT_POS)Global.parseEnum(typeof(BUFF_EFFECT_POS), csv.popString(), "TARGET");
							data.direct.charge_playlist_name = csv.popString();
						}
						SkillRoleCsvData.ROLE role = new SkillRoleCsvData.ROLE();
						{
							role.role = (SKILL_ROLE)Global.parseEnum(typeof(SKILL_ROLE), csv.popString(), "NULL");
							role.role_target = (SKILL_ROLE_TARGET)Global.parseEnum(typeof(SKILL_ROLE_TARGET), csv.popString(), "SELECT");
							// Only the exact value 1 sets is_ignore_self; any other number leaves
							// it false.
							role.target_rule.is_ignore_self = (csv.popInt() == 1) ? true : false;
							// Attribute columns start at bit 1, so bit 0 is never set. The first
							// column sets 1<<1 = 2, the second 1<<2 = 4, for each column whose
							// value is positive.
							for (int i = 1, max = Const.ATTR_BASE_MAX; i < max; ++i)
							{
								if (csv.popInt() > 0)
									role.target_rule.attr_bit |= (1 << i);
							}

							// A role with no matching rule row gets all parameters 0 and a pvp_rate
							// of 0.
							SkillRoleParamRuleCsvData rule_csvdata = getSkillRoleParamRuleCsvData(role.role);
							for (int i = 0; i < Const.SKILL_ROLE_PARAM_MAX; ++i)
							{
								// Each parameter string is read according to the rule row's type
								// for that index; see getRoleParam.
								role.role_params[i] = getRoleParam(csv.popString(), rule_csvdata, i);
							}
							role.is_deck_combo_rate_use = csv.popInt();
							role.hate_limit = csv.popInt(Const.HATE_LIMIT_MAX);
							role.pvp_rate = (rule_csvdata != null) ? rule_csvdata.pvp_rate : 0;
						}
						data.roles[data.set_cnt] = role;
						m_role_datacontainer.Add( data );
					}
					else {
						data.set_cnt += 1;
						{
							// Skips the five presentation columns, which belong to the first row
							// only.
							for (int i = 0; i < 5; ++i)
								csv.nextParam();
						}
						// This block must read the same columns in the same order as the first-row
						// path.
						SkillRoleCsvData.ROLE role = new SkillRoleCsvData.ROLE();
						{
							role.role = (SKILL_ROLE)Global.parseEnum(typeof(SKILL_ROLE), csv.popString(), "NULL");
							role.role_target = (SKILL_ROLE_TARGET)Global.parseEnum(typeof(SKILL_ROLE_TARGET), csv.popString(), "SELECT");
							role.target_rule.is_ignore_self = (csv.popInt() == 1) ? true : false;
							for (int i = 1, max = Const.ATTR_BASE_MAX; i < max; ++i)
							{
								if (csv.popInt() > 0)
									role.target_rule.attr_bit |= (1 << i);
							}

							SkillRoleParamRuleCsvData rule_csvdata = getSkillRoleParamRuleCsvData(role.role);
							for (int i = 0; i < Const.SKILL_ROLE_PARAM_MAX; ++i)
							{
								role.role_params[i] = getRoleParam(csv.popString(), rule_csvdata, i);
							}
							role.is_deck_combo_rate_use = csv.popInt();
							role.hate_limit = csv.popInt(Const.HATE_LIMIT_MAX);
							role.pvp_rate = (rule_csvdata != null) ? rule_csvdata.pvp_rate : 0;
						}
						data.roles[data.set_cnt] = role;
					}
				}
			}
			csv.nextLine();
		}

		return true;
	}

	// 数値を返す
	protected int getRoleParam(string str, SkillRoleParamRuleCsvData rule_csvdata, int idx)
	{
		// Without a rule row every parameter becomes 0.
		if (rule_csvdata == null) return 0;
		switch (rule_csvdata.param[idx])
		{
		case SKILL_ROLE_PARAM.NULL:
			return 0;
		// "ALL" gives -1, a blank gives 0, anything else is read as an integer.
		case SKILL_ROLE_PARAM.VALUE:
			if (str == "ALL") return -1;
			if (!string.IsNullOrEmpty(str)) return Global.parseInt(str);
			return 0;
		case SKILL_ROLE_PARAM.SKILL_KIND:
			// A blank SKILL_KIND falls through to the final -1, unlike VALUE where a blank gives
			// 0.
			if (!string.IsNullOrEmpty(str)) return Global.parseEnum2Int(typeof(SKILL_KIND), str);
			break;
		case SKILL_ROLE_PARAM.SKILL_KIND_BIT:
			// No blank check here, and the enum's number becomes a single bit: kind value 3 gives
			// 1<<3 = 8.
			if (str == "ALL") return -1;
			//二進数化
			int skill_kind = Global.parseEnum2Int(typeof(SKILL_KIND), str);
			return (1 << skill_kind);
		case SKILL_ROLE_PARAM.ATTR:
			if (!string.IsNullOrEmpty(str)) return Global.parseEnum2Int(typeof(ATTR), str);
			break;
		case SKILL_ROLE_PARAM.ATTR_BIT:
			// "ALL" gives -1, an attribute of value 2 gives 1<<2 = 4, and a blank falls through to
			// -1.
			if (str == "ALL") return -1;
			if (!string.IsNullOrEmpty(str))
			{
				//二進数化
				int attr = Global.parseEnum2Int(typeof(ATTR), str);
				return (1 << attr);
			}
			break;
		case SKILL_ROLE_PARAM.SKILL_ROLE_BATTLE_PARAM:
			return Global.parseEnum2Int(typeof(SKILL_ROLE_BATTLE_PARAM), str);
		case SKILL_ROLE_PARAM.SKILL_PHYSICS_TYPE:
			return Global.parseEnum2Int(typeof(SKILL_PHYSICS_TYPE), str);
		case SKILL_ROLE_PARAM.SKILL_ROLE_KIND_DEBUFF:
			return Global.parseEnum2Int(typeof(SKILL_ROLE_KIND_DEBUFF), str);
		case SKILL_ROLE_PARAM.SKILL_ROLE_KIND_BUFF:
			return Global.parseEnum2Int(typeof(SKILL_ROLE_KIND_BUFF), str);
		case SKILL_ROLE_PARAM.DOT:
			return Global.parseEnum2Int(typeof(SKILL_ROLE_DOT), str);
		}
		// Reached by blank SKILL_KIND, ATTR or ATTR_BIT strings and by any parameter type not
		// listed.
		return -1;
	}

	//追加効果発動判定のextend.order_paramsの値取得
	protected int getExtendExecOrderParam(string str, SKILL_EXTEND_EXEC_ORDER order, int idx)
	{
		// A blank parameter is 0 whatever the order type is.
		if (string.IsNullOrEmpty(str)) return 0;
		switch (order)
		{
		case SKILL_EXTEND_EXEC_ORDER.TARGET_ATTR:
		case SKILL_EXTEND_EXEC_ORDER.SELF_OTHER_PLAY_ATTR:
			// For these order types only index 0 is read as an enum; other indices fall through to
			// the plain integer parse at the end.
			if (idx == 0) return Global.parseEnum2Int(typeof(ATTR), str, 0);
			break;
		case SKILL_EXTEND_EXEC_ORDER.TARGET_DEBUFF:
			if (idx == 0) return Global.parseEnum2Int(typeof(SKILL_ROLE_KIND_DEBUFF), str, 0);
			break;
		case SKILL_EXTEND_EXEC_ORDER.SELF_OTHER_PLAY_SKILL_KIND:
		case SKILL_EXTEND_EXEC_ORDER.SELF_PLAYED_SKILL_KIND:
		case SKILL_EXTEND_EXEC_ORDER.FRIEND_PLAYED_SKILL_KIND:
			if (idx == 0) return Global.parseEnum2Int(typeof(SKILL_KIND), str, 0);
			break;
		case SKILL_EXTEND_EXEC_ORDER.SELF_OTHER_PLAY_RARITY:
			if (idx == 0) return Global.parseEnum2Int(typeof(RARITY), str, 0);
			break;
		case SKILL_EXTEND_EXEC_ORDER.TARGET_JOB_TYPE:
			// TARGET_JOB_TYPE reads every index as a JOB_TYPE name, not just index 0.
			return Global.parseEnum2Int(typeof(JOB_TYPE), str, 0);
		}
		// Used by any order type not listed and by indices other than 0 for the listed ones; for
		// example, TARGET_ATTR with "30" at index 1 gives 30.
		return Global.parseInt(str);
	}
}

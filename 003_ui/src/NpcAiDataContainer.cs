/*
 * Loads NPC AI rows and looks up a row by id with a linear scan. Each row holds an id, enemy type,
 * situation, situation parameters, a skill selection and priorities. It depends on
 * NpcAISituationParamRuleContainer being loaded first: the row's situation selects a rule, and the
 * rule's parameter kinds decide how each parameter column is parsed. If a rule is missing, the
 * load stops and returns false, and the rows added before it stay in the list.
 */
using System;
using UnityEngine;

/*
 * 敵AIデータコンテナ
 */
public class NpcAIDataContainer : DataContainerBase<NpcAIDataContainer, NpcAICsvData>
{
	public NpcAIDataContainer() { }

	// かんたんなデータベースの方のCSVのパス
	static private readonly string NPC_AI_DATA_CSV_FILE_PATH = "Container/npc_ai/npc_ai.csv";


	/*
	 * npc_ai_idで探して返す
	 */
	public NpcAICsvData getNpcAiCsvData(int id)
	{
		for( int i = 0; i < m_datacontainer.Count; ++i )
		{
			 // Returns the first row with this id, or null if there is none.
			 if( m_datacontainer[i].id == id ) return m_datacontainer[i];
		}

		return null;
	}


	#region インターフェース系
	/* [override]
	 * 読み込み前実行関数
	 */
	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(NPC_AI_DATA_CSV_FILE_PATH);
	}

	/* [override]
	 * CSVデータロード
	 */
	protected override bool loadCsvData(TextAsset textAsset, string file_path)
	{
		// CSV処理
		CSV csv = new CSV();
		if(csv.setData(textAsset, ',') == false)
		{
			Dbg.LogWarning("not found npc ai csv data!! file_path=" + NPC_AI_DATA_CSV_FILE_PATH);
			return false;
		}

		// データ参照
		while(!csv.isLineEnd())
		{
			string abs_token = csv.popString("");
			// 終端かヘッダー列(#から開始)
			if(abs_token.CompareTo("") == 0 || abs_token[0] == '#')
			{
			}
			else
			{
				// 汎用
				NpcAICsvData add_data = new NpcAICsvData();
				
				// ID
				add_data.id  = Global.parseInt(abs_token, 0);

				// The enum columns are parsed by name, with "MOB", "SELF_HP_DOWN" and later "NULL"
				// passed as the defaults.
				add_data.enemy_type = (ENEMY_TYPE)(int)Global.parseEnum(typeof(ENEMY_TYPE), csv.popString(""), "MOB" );
				add_data.situation = (NPC_AI_SITUATION)(int)Global.parseEnum(typeof(NPC_AI_SITUATION), csv.popString(""), "SELF_HP_DOWN" );

				// AIの発動状況で出現させるパラメータが変わるのでCSVから何が出現するのか取得する。
				NpcAISituationParamRuleCsvData rule = TSingleton<NpcAISituationParamRuleContainer>.Instance.getNpcAiSituationParamRuleCsvData(add_data.situation);
				// A missing rule ends the whole load with false rather than skipping this row.
				// Rows already added before it are kept.
				if(rule == null)
				{
					Dbg.LogWarning("not found npc ai situation param data situation=" + add_data.situation);
					return false;
				}

				// パラメータ2本分
				for(int cnt=0; cnt<Const.NPC_AI_SITUATION_PARAM_MAX; ++cnt)
				{
					// A column is consumed for every parameter slot, even when the rule's kind is
					// NULL, so the columns that follow stay aligned.
					string param_token = csv.popString("");
					add_data.situation_param[cnt] = getSituationParam(rule, param_token, cnt);
				}

				add_data.select_skill = (NPC_AI_SELECT_SKILL)(int)Global.parseEnum(typeof(NPC_AI_SELECT_SKILL), csv.popString(""), "NULL");
				// Index 0 is never read from the CSV and keeps its initial value. Only four
				// columns are read, into priority[1] through priority[4].
				for(int i = 0; i < 5; i++)
				{
					if(i == 0) continue;	// 初手は固定
					add_data.priority[i] = csv.popInt(0);
				}

				// 汎用登録
				m_datacontainer.Add(add_data);
			}

			csv.nextLine();
		}

		return true;
	}
	#endregion

	/*
	 * パラメーター文字列を分析して詰める
	 */
	protected int getSituationParam(NpcAISituationParamRuleCsvData rule, string tok, int idx)
	{
		// With no rule, every parameter is 0.
		if(rule == null) return 0;

		// The rule's kind at the same slot index picks the parser for this token.
		switch(rule.param[idx])
		{
		case NPC_AI_SITUATION_PARAM.NULL:
			return 0;

		case NPC_AI_SITUATION_PARAM.VALUE:
			// An empty token gives 0 without calling the parser.
			if(tok.CompareTo("") != 0)
			{
				return Global.parseInt(tok, 0);
			}
			else
			{
				return 0;
			}

		// Enum-typed parameters are converted from their member name to an int, with 0 passed as
		// the default.
		case NPC_AI_SITUATION_PARAM.SKILL_PHYSICS_TYPE:
			return Global.parseEnum2Int(typeof(SKILL_PHYSICS_TYPE), tok, 0);

		case NPC_AI_SITUATION_PARAM.SKILL_ROLE_KIND_BUFF:
			return Global.parseEnum2Int(typeof(SKILL_ROLE_KIND_BUFF), tok, 0);

		case NPC_AI_SITUATION_PARAM.SKILL_ROLE_KIND_DEBUFF:
			return Global.parseEnum2Int(typeof(SKILL_ROLE_KIND_DEBUFF), tok, 0);
		}

		// Any kind not handled above also gives 0.
		return 0;
	}
}

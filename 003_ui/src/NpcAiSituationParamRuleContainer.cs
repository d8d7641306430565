/*
 * Loads the table that maps each AI situation to the kinds of its parameters. NpcAIDataContainer
 * uses this table to decide how to parse the parameter columns of its own rows. Each row holds a
 * situation name followed by Const.NPC_AI_SITUATION_PARAM_MAX parameter-kind names. Lookup is a
 * linear scan.
 */
using System;
using UnityEngine;

/*
 * 敵AIパラメーターのルールデータコンテナ
 */
public class NpcAISituationParamRuleContainer : DataContainerBase<NpcAISituationParamRuleContainer, NpcAISituationParamRuleCsvData>
{
	public NpcAISituationParamRuleContainer() { }
	
	/* private */
	// かんたんなデータベースの方のCSVのパス
	static private readonly string NPC_AI_SITUATION_PARAM_RULE_DATA_CSV_FILE_PATH = "Container/npc_ai/npc_ai_situation_param_rule.csv";


	/*
	 * situationで探して返す
	 */
	public NpcAISituationParamRuleCsvData getNpcAiSituationParamRuleCsvData(NPC_AI_SITUATION situation)
	{
		for( int i = 0; i < m_datacontainer.Count; ++i )
		{
			 // Returns the first row for this situation. A duplicate situation row later in the
			 // file is never returned. Returns null if there is no match.
			 if( m_datacontainer[i].situation == situation ) return m_datacontainer[i];
		}
		return null;
	}


	#region インターフェース
	/* [override]
	 * 読み込み前実行関数
	 */
	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(NPC_AI_SITUATION_PARAM_RULE_DATA_CSV_FILE_PATH);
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
			Dbg.LogWarning("not found gacha csv data!! file_path=" + NPC_AI_SITUATION_PARAM_RULE_DATA_CSV_FILE_PATH);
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
				NpcAISituationParamRuleCsvData addData = new NpcAISituationParamRuleCsvData();
				
				// situation
				addData.situation = (NPC_AI_SITUATION)(int)Global.parseEnum(typeof(NPC_AI_SITUATION), abs_token , "SELF_HP_DOWN" );


				// Param×2回
				for(int param_cnt = 0; param_cnt < Const.NPC_AI_SITUATION_PARAM_MAX; ++param_cnt)
				{
					// Each kind is parsed by name, with "NULL" passed as the default. For a NULL
					// kind, the AI loader always stores 0 in that slot.
					addData.param[param_cnt] = (NPC_AI_SITUATION_PARAM)(int)Global.parseEnum(typeof(NPC_AI_SITUATION_PARAM), csv.popString(""), "NULL" );
				}

				// 汎用登録
				m_datacontainer.Add(addData);
			}

			csv.nextLine();
		}

		return true;
	}
	#endregion
}

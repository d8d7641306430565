/*
 * Loads quest rows, of which only the id column is read, and finds a quest by id. Initialization
 * sets the scene-change clear flag before delegating to the base. Loading runs through the base
 * class, which calls prevLoadCsvData with the path and then loadCsvData with the text.
 */
using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// クエストデータコンテナ
/// </summary>
public class QuestDataContainer : DataContainerBase<QuestDataContainer, QuestData>
{
	// クエストCSVのパス
	private static readonly string QUEST_CSV_FILE_PATH = "Container/quest/quest.csv";
	
	/**
	 * 初期化
	 */ 
	public override bool initialize(Action<bool> initialize_end_call = null)
	{
		scene_change_clear = true;

		return base.initialize(initialize_end_call);
	}

	/**
	 * クエストデータの取得
	 */ 
	public QuestData getQuestData(int quest_id)
	{
		// Returns the first row with a matching id, or the default value if there is none.
		return m_datacontainer.FirstOrDefault(data => data.quest_id == quest_id);
	}

	/** 
	 * 読み込み前実行関数(オーバーライド用)
	 */ 
	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(QUEST_CSV_FILE_PATH);
	}

	/**
	 * CSVデータロード
	 */ 
	protected override bool loadCsvData(TextAsset textAsset, string file_path)
	{
		// CSV処理
		CSV csv = new CSV();
		if(!csv.setData(textAsset, ','))
		{
			Dbg.LogWarning("not found quest csv data!! file_path" + QUEST_CSV_FILE_PATH);
			return false;
		}

		// データ参照
		while(!csv.isLineEnd())
		{
			// The first column is the quest id. Blank rows and '#' rows are skipped.
			string abs_token = csv.popString("");
			// 終端かヘッダー列(#から開始)
			if(abs_token.CompareTo("") == 0 || abs_token[0] == '#')
			{
			}
			else
			{
				// Any further columns in the row are ignored, and only quest_id is filled.
				QuestData add_data = new QuestData();
					
				// ID
				add_data.quest_id  = Global.parseInt(abs_token, 0);

				m_datacontainer.Add(add_data);
			}
			
			csv.nextLine();
		}
		
		return true;
	}
}

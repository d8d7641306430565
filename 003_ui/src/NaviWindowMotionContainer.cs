/*
 * Loads a comma-separated table of navigation window motions into the base container's list and
 * looks up an entry by navi id. Initialization marks the container for clearing on scene change
 * and then delegates to the base. prevLoadCsvData hands this file's path to the base, which later
 * passes the loaded text to loadCsvData. Each data row becomes one record whose motion array has
 * one slot per MotionType value, filled in order from the row's later columns.
 */
using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// ナビゲーションウィンドウモーションデータコンテナ
/// </summary>
public class NaviWindowMotionContainer : DataContainerBase<NaviWindowMotionContainer, NaviWindowMotionData>
{
	// ナビゲーションウィンドウモーションCSVのパス
	private static readonly string NAVI_WINDOW_MOTION_CSV_FILE_PATH = "Container/navi/navi_window_motion.csv";
	
	/**
	 * 初期化
	 */ 
	public override bool initialize(Action<bool> initialize_end_call = null)
	{
		// Set before base.initialize is called, so the flag is already in place when base
		// initialization runs.
		scene_change_clear = true;

		return base.initialize(initialize_end_call);
	}

	/**
	 * ナビゲーションウィンドウモーションデータの取得
	 */ 
	public NaviWindowMotionData getNaviWindowMotionData(int navi_id)
	{
		// Returns the first match in load order, so a later row with the same navi_id is never
		// returned; an unknown id gives the default value.
		return m_datacontainer.FirstOrDefault(data => data.navi_id == navi_id);
	}

	/** 
	 * 読み込み前実行関数(オーバーライド用)
	 */ 
	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(NAVI_WINDOW_MOTION_CSV_FILE_PATH);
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
			Dbg.LogWarning("not found navi window motion csv data!! file_path" + NAVI_WINDOW_MOTION_CSV_FILE_PATH);
			return false;
		}

		// データ参照
		while(!csv.isLineEnd())
		{
			// The first column is the id. The empty check runs before abs_token[0], so an empty
			// token never reaches the index. Empty rows and '#' header rows are skipped.
			string abs_token = csv.popString("");
			// 終端かヘッダー列(#から開始)
			if(abs_token.CompareTo("") == 0 || abs_token[0] == '#')
			{
			}
			else
			{
				NaviWindowMotionData add_data = new NaviWindowMotionData();
					
				// ナビゲーションID
				add_data.navi_id  = Global.parseInt(abs_token, 0);

				// モーション情報
				add_data.motion_infos = new NaviWindowMotionData.MotionInfo[Enum.GetValues(typeof(NaviWindowMotionData.MotionType)).Length];

				// The row must hold a group/index pair for each MotionType value, in enum order.
				// For example, three motion types consume six more columns: group, index, group,
				// index, group, index.
				foreach(var num in Enumerable.Range(0, add_data.motion_infos.Length))
				{
					add_data.motion_infos[num] = new NaviWindowMotionData.MotionInfo();

					add_data.motion_infos[num].motion_group = csv.popString("");	// モーショングループ
					add_data.motion_infos[num].motion_idx = csv.popInt(0);	// モーションインデックス
				}

				m_datacontainer.Add(add_data);
			}
			
			// This runs for skipped rows too, so header and blank lines still advance the reader.
			csv.nextLine();
		}
		
		return true;
	}
}

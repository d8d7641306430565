/*
 * Loads user boost rows (id, item id, required count, shortage message, duration in seconds) from
 * one CSV and looks them up by id.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// ユーザーブーストcsvデータ
/// </summary>
public class UserBuffCsvData
{
	public int id;
	public int itemid;
	public int require_num;
	public string not_enough_error_text;
	public int buff_time_sec;
}
/// <summary>
/// ユーザーブースト用データコンテナ.
/// </summary>
public class UserBuffDataContainer : DataContainerBase<UserBuffDataContainer, UserBuffCsvData>
{
	//CSVファイル相対パス
	private static readonly string USER_BUFF_CSV_FILE_PATH = "Container/user/user_buff.csv";
	public UserBuffCsvData getUserBuffCsvData(int id)
	{
		// Returns the first record with the id, or null when none matches.
		return m_datacontainer.FirstOrDefault(data => data.id == id);
	}
	
	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(USER_BUFF_CSV_FILE_PATH);
	}

	protected override bool loadCsvData(TextAsset textAsset, string file_path)
	{
		CSV csv = new CSV();
		if (!csv.setData(textAsset))
		{
			Dbg.LogWarning("not found gacha csv data!! file_path=" + USER_BUFF_CSV_FILE_PATH);
			return false;
		}

		while (!csv.isLineEnd())
		{
			string first_param = csv.popString();
			// Blank lines and lines starting with '#' are skipped, but nextLine still moves past
			// them.
			if (first_param.CompareTo(string.Empty) != 0 && first_param[0] != '#')
			{		
				UserBuffCsvData data = new UserBuffCsvData();
				data.id						= Global.parseInt(first_param);//0
				data.itemid					= csv.popInt();//1
				data.require_num			= csv.popInt();//2
				data.not_enough_error_text	= csv.popString();//3
				data.buff_time_sec			= csv.popInt();//4
				m_datacontainer.Add(data);
			}
			
			csv.nextLine();
		}

		return true;
	}
}

/*
 * Loads costume rows from a CSV into the shared container and finds them by id. Each non-comment
 * row gives, in column order, id, name, picture id, item picture id, model id and voice id.
 */
using UnityEngine;

public class CostumeCsvData
{
	public int id;
	public string name;
	public int pict_id;
	public int item_pict_id;
	public int model_id;
	public int voice_id;
}

public class CostumeContainer : DataContainerBase<CostumeContainer, CostumeCsvData>
{
	private static readonly string CSV_FILE_PATH = "Container/avatar/costume.csv";

	/// <summary>
	/// Linear scan that returns the first row with this id, or null when none matches.
	/// </summary>
	public CostumeCsvData getData(int id)
	{
		for (int i = 0; i < m_datacontainer.Count; i++) 
		{
			if (m_datacontainer[i].id == id) 
			{
				return m_datacontainer[i];
			}
		}
		return null;
	}

	protected override void prevLoadCsvData()
	{
		prevLoadCsvData (CSV_FILE_PATH);
	}

	protected override bool loadCsvData(TextAsset textAsset, string file_path)
	{
		CSV csv = new CSV();
		if( false == csv.setData( textAsset, ',' ) )
		{
			Dbg.LogWarning("not found gacha csv data!! file_path=" + CSV_FILE_PATH);
			return false;
		}

		while( !csv.isLineEnd() )
		{
			string str = csv.popString(string.Empty);
			if( ( str.CompareTo(string.Empty) != 0 ) && ( str[ 0 ] != '#' ) )
			{
				CostumeCsvData dat = new CostumeCsvData();

				// int.Parse throws a FormatException if the first column is not an integer, where
				// the other containers use Global.parseInt.
				dat.id = int.Parse (str);
				dat.name = csv.popString (string.Empty);
				dat.pict_id = csv.popInt (0);
				dat.item_pict_id = csv.popInt (0);
				dat.model_id = csv.popInt (0);
				dat.voice_id = csv.popInt (0);

				m_datacontainer.Add( dat );
			}
			csv.nextLine();
		}

		return true;
	}
}

/*
 * Loads the card level-up experience table from a CSV through the shared container base and looks
 * rows up by id. Each data row becomes one CardExpCsvData whose first column is the id; every
 * later usable column is appended to exp_table, so rows may differ in length.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class CardExpCsvData
{
	public int id;
	public int[] exp_table;
}

public class CardExpDataContainer : DataContainerBase<CardExpDataContainer, CardExpCsvData>
{
	private static readonly string CARD_EXP_CSV_FILE_PATH = "Container/card/card_lvup_exp.csv";

	public CardExpCsvData getCardExpCsvData(int table_id)
	{
		// Linear search. With duplicate ids the first row loaded wins, and an unknown id gives
		// null.
		return m_datacontainer.FirstOrDefault(data => data.id == table_id);
	}

	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(CARD_EXP_CSV_FILE_PATH);
	}

	protected override bool loadCsvData(TextAsset textAsset, string file_path)
	{
		CSV csv = new CSV();
		if( !csv.setData( textAsset, ',' ) )
		{
			Dbg.LogWarning("not found card exp csv data!! file_path" + CARD_EXP_CSV_FILE_PATH);
			return false;
		}

		while( !csv.isLineEnd() )
		{
			string str = csv.popString (string.Empty);
			if( ( str.CompareTo (string.Empty) != 0 ) && ( str [ 0 ] != '#' ) )
			{
				CardExpCsvData dat = new CardExpCsvData ();
				dat.id = Global.parseInt (str, 0);

				var exp_table = new List<int> ();
				while (!csv.isParamEnd ())
				{
					// Cells that are empty or start with '#' are consumed and dropped, so a row
					// 3,10,,20 yields id 3 and exp_table {10, 20}.
					if ((csv.getString (string.Empty).CompareTo (string.Empty) != 0) && (csv.getString (string.Empty)[0] != '#'))
					{
						exp_table.Add (csv.popInt (0));
					}
					else
					{
						csv.popString (string.Empty);
					}
				}
				dat.exp_table = exp_table.ToArray ();

				m_datacontainer.Add (dat);
			}
			csv.nextLine ();
		}
            
		return true;
	}
}

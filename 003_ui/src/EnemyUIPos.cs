/*
 * Defines enemy UI placement records keyed by a string id, and a container that loads them from
 * CSV. Each record holds two position sets, and each set has Const.ENEMY_BATTLE_MAX slots. Each
 * row therefore reads 2 * ENEMY_BATTLE_MAX * 2 floats: all x,y pairs of set 0, then all pairs of
 * set 1. z is always 0.
 */
using UnityEngine;

/// <summary>
/// 3の配置情報
/// </summary>
public class EnemyUIPosCsvData
{
	public string id;
	/// <summary>
	/// A jagged array: poss[j][i] is slot i of set j, and both sets are allocated at their full
	/// length.
	/// </summary>
	public Vector3[][] poss = new Vector3[2][]{new Vector3[(int)Const.ENEMY_BATTLE_MAX],new Vector3[(int)Const.ENEMY_BATTLE_MAX]};
}

public class EnemyUIPosDataContainer : DataContainerBase<EnemyUIPosDataContainer, EnemyUIPosCsvData>
{
	// CSVファイルのパス
	private static readonly string ENEMY_UIPOS_DATA_CSV_FILE_PATH = "Container/enemy/enemy_uipos.csv";

	/// <summary>
	/// 指定したIDに該当する敵UI配置情報CSVデータを取得する
	/// </summary>
	/// <param name="id"> Id.</param>
	public EnemyUIPosCsvData getEnemyUIPosCsvData( string id )
	{
        for( int i = 0;i < m_datacontainer.Count;i++ )
		{
			// C# string == compares by value and case-sensitively.
			if( m_datacontainer[ i ].id == id )
			{
                return m_datacontainer[ i ];
			}
		}
		return null;
	}

	/// <summary>
	/// CSVの読み込み
	/// </summary>
	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(ENEMY_UIPOS_DATA_CSV_FILE_PATH);
	}

	/// <summary>
	/// CSVの読み込み
	/// </summary>
	/// <param name="textAsset">取り込んだCSVファイル</param>
	/// <param name="file_path">CSVファイルのパス</param>
	/// <returns>true変換終了・false変換失敗</returns>
	protected override bool loadCsvData(TextAsset textAsset, string file_path)
	{
		CSV csv = new CSV();
		if (!csv.setData(textAsset)) {
			Dbg.LogWarning("not found enemy 2dpos csv data!! file_path=" + ENEMY_UIPOS_DATA_CSV_FILE_PATH);
			return false;
		}

		while (!csv.isLineEnd())
		{
			string id_str = csv.popString(string.Empty);
			// 空行と#から始まる行はスキップ
			if (id_str.CompareTo(string.Empty) != 0 && id_str[0] != '#')
			{
                EnemyUIPosCsvData data = new EnemyUIPosCsvData();
                // The id is kept as raw text, so "1" and "01" are different keys.
                data.id = id_str;
                for (int j = 0; j < data.poss.Length; j++)
                {
                    for (int i = 0; i < (int)Const.ENEMY_BATTLE_MAX; i++)
                    {
                        // Arguments are evaluated left to right, so the columns are read as x,
                        // then y.
                        data.poss[j][i] = new Vector3(csv.popFloat(), csv.popFloat(), 0);
                    }
                }
				m_datacontainer.Add(data);
			}
			csv.nextLine();
		}
		return true;
	}
}

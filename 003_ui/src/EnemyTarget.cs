/*
 * Defines a record that holds two pairs of 2D screen points per id, and a container that loads
 * these records from CSV. The container looks them up by id with a linear scan. Each row reads
 * eight floats: e.x, e.y, s.x, s.y for poss[0], then the same four for poss[1]. x and y come from
 * the file, while z is always the fixed constant for that point kind.
 */
using UnityEngine;

/// <summary>
/// 3のスロットのイメージ座標取得(2D)
/// </summary>
public class EnemyTargetCsvData
{
	public struct POS
	{
		public Vector3 e;
		public Vector3 s;
	};

	public int id;
	/// <summary>
	/// Two entries, filled in CSV order with index 0 first.
	/// </summary>
	public POS[] poss = new POS[2];

	/// <summary>
	/// Both entries start at the origin until the loader overwrites them.
	/// </summary>
	public EnemyTargetCsvData()
	{
		for (int i = 0; i < poss.Length; ++i) {
			poss[i].s = Vector3.zero;
			poss[i].e = Vector3.zero;
		}
	}
}

/// <summary>
/// バトル敵のターゲット座標データコンテナクラス
/// </summary>
public class EnemyTargetDataContainer : DataContainerBase<EnemyTargetDataContainer, EnemyTargetCsvData>
{
	// CSVファイルのパス
	private static readonly string ENEMY_TARGET_DATA_CSV_FILE_PATH = "Container/enemy/enemy_target.csv";

	// カメラ位置補正
	private const float TARGET_EZ = -1.0f;
	/// <summary>
	/// Both z constants are -1, so every loaded point lies on the z = -1 plane.
	/// </summary>
	private const float TARGET_SZ = -1.0f;

	/// <summary>
	/// 指定したIDに該当する敵ターゲット座標CSVデータを取得する
	/// </summary>
	/// <param name="id"> Id.</param>
	public EnemyTargetCsvData getEnemyTargetCsvData(int id)
	{
		for (int i = 0; i < m_datacontainer.Count; i++) {
			if (m_datacontainer[i].id == id) {
				return m_datacontainer[i];
			}
		}
		return null;
	}

	/// <summary>
	/// CSVの読み込み
	/// </summary>
	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(ENEMY_TARGET_DATA_CSV_FILE_PATH);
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
			Dbg.LogWarning("not found enemy 2d target csv data!! file_path=" + ENEMY_TARGET_DATA_CSV_FILE_PATH);
			return false;
		}
		
		while (!csv.isLineEnd())
		{
			string id_str = csv.popString(string.Empty);
			// 空行と#から始まる行はスキップ
			if (id_str.CompareTo(string.Empty) != 0 && id_str[0] != '#')
			{
				EnemyTargetCsvData data = new EnemyTargetCsvData();
				data.id = Global.parseInt(id_str);
				for (int i = 0; i < data.poss.Length; ++i)
				{
					// C# evaluates arguments left to right, so the first popFloat is x and the
					// second is y.
					data.poss[i].e = new Vector3
					(
						csv.popFloat(),
						csv.popFloat(),
						TARGET_EZ
					);
					data.poss[i].s = new Vector3
					(
						csv.popFloat(),
						csv.popFloat(),
						TARGET_SZ
					);
				}
				m_datacontainer.Add(data);
			}
			csv.nextLine();
		}
		return true;
	}
}

/// <summary>
/// 敵パーティCSVデータ
/// </summary>
public class EnemyPartyCsvData
{
	public struct ENEMY
	{
		public int id;
		public int lv;
		/// <summary>
		/// Index into the same party's enemy array.
		/// </summary>
		public int parent_idx;
	}

	// // CSVデータ
	// ID
	public int id;
	// 配置図
	public string placement;
	// 敵情報
	public ENEMY[] enemy = new ENEMY[(int)Const.BATTLE5_ENEMY_MAX];
	// Bgm
	public int bgm_id;
}

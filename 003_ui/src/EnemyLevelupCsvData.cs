/// <summary>
/// 敵 レベルアップCSVデータ
/// </summary>
public class EnemyLevelupCsvData
{
	/// <summary>
	/// Per-level stat increments. getEnemyLevelupCsvData multiplies them by a level count and sums
	/// them, so these are not absolute stats.
	/// </summary>
	public struct PARAM
	{
		public int hp;
		public int atkp;
		public int intp;
		public int mndp;
		public int def;
		public int mdef;
		public int dmg_cut;
	}

	/// <summary>
	/// The loader reads only the passive skill id and always sets lv to 1.
	/// </summary>
	public struct PASSIVE_SKILL
	{
		public int id;
		public int lv;
	}

	/// <summary>
	/// One of the twenty skill slots in a row. Each slot reads eight columns from the CSV, and lv
	/// is always set to 1.
	/// </summary>
	public struct SKILL
	{
		public int id;
		public int lv;
		public int ai_id;
		public int priority;
		public ENEMY_AI_TARGET target_type;
		public int consume_action_num;
		public int exec_max;
		public int exec_rate;
		/// <summary>
		/// Stored as the raw integer from the CSV.
		/// </summary>
		public int is_rate_failed_add_flag;
	}

	// // CSVデータ
	// 敵ID
	public int id;
	// レベル
	public int lv;
	// 各パラメータ
	public PARAM param;
	// 属性値に対する防御率テーブル
	public int[] attr_rates = new int[(int)(Const.ATTR_BASE_MAX)];
	// 状態異常耐性テーブル(防御力・防御魔法と入れ替え可能テーブル)
	public int[] bad_statuss = new int[10];
	// バーの数
	public int hp_bar_num;
	// ターン行動予定数(1行動の行動プライオリティ＝行動スロット数)
	public int turn_action_num;
	// パッシブスキル
	public PASSIVE_SKILL passive_skill;
	// スキル情報
	public SKILL[] skills = new SKILL[20];
}

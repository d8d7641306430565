/// <summary>
/// クエスト本体で使用するデータ
/// </summary>
public class SkillCsvData
{
	public class CHAIN
	{
		/// <summary>
		/// There is one chain rate per extend slot, because both arrays use Const.SKILL_EXTEND_MAX.
		/// </summary>
		public int[]	rate = new int[Const.SKILL_EXTEND_MAX];		// チェインのレート
	};
	
	// データ構造
	public class EXTEND
	{
		public SKILL_EXTEND_EXEC_ORDER		order;										// 実行条件
		
		public int				priority;				// 優先度
		/// <summary>
		/// These are parameters for the condition set in order, with one slot per
		/// Const.SKILL_EXTEND_ORDER_PARAM_MAX.
		/// </summary>
		public int[]			order_params = new int[Const.SKILL_EXTEND_ORDER_PARAM_MAX];			// 条件のパラメータ
		
		// スキル効果本体
		public int	skill_value_role_no;							// 効果を発揮するスキル効果
		
		public int	roleid;		// ロールID
	};
	
	public int	set_cnt; // CSVの横に並んでいる数
	
	//------------------------
	
	public int					id;
	
	public string				name;
	public string				sub_name;
	public string				explan;
	public int			skill_info_param_no;
	public SKILL_INFO_PARAM_SHOW_TYPE			skill_info_param_show_type;
	
	public SKILL_TYPE			type;
	public SKILL_KIND			kind;
	public ATTR					attr;
	public JOB_TYPE			job_type;
	public SKILL_PHYSICS_TYPE	physics_type;
	public int					cost;
	public int					priority;
	public SKILL_RANK_POINT		rank_point;
	public int					hate_rate;
	
	public SKILL_TARGET			target;
	
	public CHAIN chain        = new CHAIN();
	/// <summary>
	/// The array is allocated with null elements, so whatever fills it must create each EXTEND
	/// before writing its fields.
	/// </summary>
	public EXTEND[] extends   = new EXTEND[Const.SKILL_EXTEND_MAX];


	/// <summary>
	/// アーサー時代のタイプを取得
	/// </summary>
	public ARTHUR_TYPE GetArthurType()
	{
		// A plain numeric cast, so the result depends on job_type's underlying values matching the
		// ARTHUR_TYPE members.
		return (ARTHUR_TYPE)job_type;
	}
}

/// <summary>
/// Plain data holders for skill roles. SkillRoleParamRuleCsvData lists a role's PvP rate and the
/// kind of each parameter. SkillRoleCsvData holds one skill's presentation names and up to
/// Const.SKILL_ROLE_MAX role entries, each with role parameters and target rules.
/// </summary>
public class SkillRoleParamRuleCsvData
{
	public SKILL_ROLE			role;										// スキル効果
	public int					pvp_rate;		// PvP時の補正値(%)
	public SKILL_ROLE_PARAM[]	param = new SKILL_ROLE_PARAM[Const.SKILL_ROLE_PARAM_MAX];		// パラメーター
}

//------------------------------------------------------------------------

/// <summary>
/// クエスト本体で使用するデータ
/// </summary>
public class SkillRoleCsvData
{
	/// <summary>
	/// 演出のCSVで使用するデータ
	/// </summary>
	public class DIRECT
	{
		public string script2d_name;
		public string playlist_name;
		public string effect_fx_name;
		public BUFF_EFFECT_POS effect_fx_pos;

		public string charge_playlist_name;
	}

	/// <summary>
	/// Roleで使用するデータ
	/// </summary>
	public class ROLE
	{
		/// <summary>
		/// ターゲットルール
		/// </summary>
		public struct SKILL_TARGET_RULE
		{
			public bool is_ignore_self;	// SelfからRoleを出しているならば除外するか
			public int attr_bit;		// フィールドターゲット属性にあたるRoleに適用
		}
		
		public SKILL_ROLE			role;										// スキル効果
		public SKILL_ROLE_TARGET	role_target;							// スキル効果の適用範囲
		/// <summary>
		/// This array has the same length as the param array in SkillRoleParamRuleCsvData, so the
		/// two can be matched index by index.
		/// </summary>
		public int[]				role_params = new int[Const.SKILL_ROLE_PARAM_MAX];				// スキル効果パラメータ
		
		// フィールドターゲットのみ使えるデータ
		public SKILL_TARGET_RULE target_rule;										// ターゲットルール
		
		public int is_deck_combo_rate_use;			// デッキコンボを使うか
		public int hate_limit;						// ヘイトリミット
		public int pvp_rate;						// PvP時の補正値(%)
	};

	public int	set_cnt; // CSVの横に並んでいる数

	//------------------------

	public int id;

	public DIRECT direct = new DIRECT();
	/// <summary>
	/// The array elements start as null, so each ROLE must be created before it is used.
	/// </summary>
	public ROLE[] roles = new ROLE[Const.SKILL_ROLE_MAX];
}

//=======================================================
// カードCSVデータ (Container/card/card.csv の1行; CardDataContainer が埋める)
//=======================================================
public class CardCsvData
{
	// ステータス
	public class PARAM
	{
		public int hp;
		public int atkp;
		public int intp;
		public int mndp;
	}

	// スキル
	public class SKILL_ID
	{
		public int normal_skillid;
		// アーサーのタイプが合うときに使うボーナススキル
		public int arthur_skillid;
		public int skilllv_max;
		public int cutin_kind;
	}

	// 絵
	public class PICT_ID
	{
		public int normal;
		public int normal_kind;
		public int max;
		public int max_kind;
	}

	// プロフィール
	public class PROFILE
	{
		public SEX sex;
		public int bust;
		public int waist;
		public int hip;
		public int height;
		public int weight;
		public HAND hand;
		/// <summary>
		/// One slot per profile tag, Const.CARD_PROFILE_TAG_MAX long. Slots stay at the enum's
		/// default value until CardDataContainer fills them.
		/// </summary>
		public PROFILE_TAG[] tags = new PROFILE_TAG[Const.CARD_PROFILE_TAG_MAX];
	}

	// 表示用プロフィール (DISP_PROFILE_TYPE 毎)
	public enum DISP_PROFILE_TYPE
	{
		NORMAL,
		LOVE_MAX,
		sizeof_DISP_PROFILE_TYPE,
	}

	public class DISP_PROFILE
	{
		public string sex;
		public string three_size;
		public string height;
		public string weight;
		public string hand;
		public string[] tags = new string[Const.CARD_PROFILE_TAG_MAX];
	}

	// コメント (CSVの列順); SKILL_* は SKILL_KIND の順
	public enum COMMENT_TYPE
	{
		GACHA,
		LEVEL_UP,
		LEVEL_MAX,
		EVOLUTION,
		EXPLORE_START,
		CONTINUE,
		DOWNLOADING,
		SKILL_ATTACK,
		SKILL_SORCERY,
		SKILL_RECOVERY,
		SKILL_SUPPORT,
		SKILL_DEFENSE,
		SKILL_JAMMING,
		SKILL_SPECIAL,
		sizeof_COMMENT_TYPE,
	}

	// ボイス (CSVの列順); SKILL_* は SKILL_KIND の順
	public enum VOICE_TYPE
	{
		GREETING,
		LEVEL_UP,
		EXPLORE_START,
		SKILL_ATTACK,
		SKILL_SORCERY,
		SKILL_RECOVERY,
		SKILL_SUPPORT,
		SKILL_DEFENSE,
		SKILL_JAMMING,
		SKILL_SPECIAL,
		sizeof_VOICE_TYPE,
	}

	public int			id;
	public int			base_cardid;
	public int			same_cardid;
	public string		eponym;
	public string		name;
	public string		sub_name;
	public int			is_stack;
	public int			rarity;			// RARITY
	public int			cost;
	public PARAM		param_init	= new PARAM();
	public PARAM		param_max	= new PARAM();
	public PARAM		param_bonus	= new PARAM();
	public int			lv_max;
	public int			love_max;
	public int			fame_max;
	public SKILL_ID		skill_id	= new SKILL_ID();
	public PICT_ID		pict_id		= new PICT_ID();
	public int			enlarged_size;	// ENLARGED_SIZE
	public int			exp_table_id;
	public int			sell;
	public bool			is_synthon;
	public string		flavor_text;
	public string		author;
	public string		voicer;
	public PROFILE		profile		= new PROFILE();
	/// <summary>
	/// Two entries, indexed by DISP_PROFILE_TYPE: NORMAL at 0 and LOVE_MAX at 1. This matches
	/// sizeof_DISP_PROFILE_TYPE.
	/// </summary>
	public DISP_PROFILE[] disp_profiles = new DISP_PROFILE[] { new DISP_PROFILE(), new DISP_PROFILE() };
	/// <summary>
	/// Sized by the sizeof_ members, so every COMMENT_TYPE and VOICE_TYPE value below that member
	/// indexes one slot. Passing the sizeof_ member itself to GetComment or GetVoiceID throws
	/// IndexOutOfRangeException.
	/// </summary>
	public string[]		comments	= new string[(int)COMMENT_TYPE.sizeof_COMMENT_TYPE];
	public int[]		voices		= new int[(int)VOICE_TYPE.sizeof_VOICE_TYPE];
	public bool			is_downloading_view;

	// ボーナススキル(アーサースキル)
	public int GetBonusSkillID()
	{
		// An id of 0 means the card has no bonus skill; IsExistBonusSkill tests exactly that.
		return skill_id.arthur_skillid;
	}

	public bool IsExistBonusSkill()
	{
		return GetBonusSkillID() != 0;
	}

	// ボーナススキルのアーサータイプ; 無ければ NULL
	public ARTHUR_TYPE GetArthurType()
	{
		// The lookup returns null when no skill with the bonus id is found, and the card then
		// reports ARTHUR_TYPE.NULL.
		SkillCsvData skill = TSingleton<SkillDataContainer>.getInstance.getSkillCsvData(GetBonusSkillID(), false);
		return (skill != null) ? skill.GetArthurType() : ARTHUR_TYPE.NULL;
	}

	// 通常スキルのジョブ
	public JOB_TYPE GetJobType()
	{
		SkillCsvData skill = TSingleton<SkillDataContainer>.getInstance.getSkillCsvData(skill_id.normal_skillid, false);
		return (skill != null) ? skill.job_type : JOB_TYPE.NULL;
	}

	// 指定アーサーでボーナススキルが覚醒するか
	public bool isArousal(ARTHUR_TYPE arthur_type)
	{
		// Passing ARTHUR_TYPE.NULL never matches. This keeps a card without a bonus skill, whose
		// type is also NULL, from counting as aroused.
		return IsExistBonusSkill() && arthur_type != ARTHUR_TYPE.NULL && GetArthurType() == arthur_type;
	}

	public string GetComment(COMMENT_TYPE type)
	{
		return comments[(int)type];
	}

	public int GetVoiceID(VOICE_TYPE type)
	{
		return voices[(int)type];
	}

	public string GetSkillInvokeComment(SKILL_KIND kind)
	{
		// Offsets the kind from SKILL_KIND.ATTACK onto COMMENT_TYPE.SKILL_ATTACK, which is 7. For
		// example, the third kind, ATTACK + 2, gives 9, which is SKILL_RECOVERY. A kind outside
		// the range the enum covers gives an index outside the array and throws.
		return comments[(int)COMMENT_TYPE.SKILL_ATTACK + (int)kind - (int)SKILL_KIND.ATTACK];
	}

	public int GetSkillInvokeVoiceID(SKILL_KIND kind)
	{
		// Same offset over VOICE_TYPE, where SKILL_ATTACK is 3. For example, ATTACK + 2 gives 5,
		// which is SKILL_RECOVERY.
		return voices[(int)VOICE_TYPE.SKILL_ATTACK + (int)kind - (int)SKILL_KIND.ATTACK];
	}
}

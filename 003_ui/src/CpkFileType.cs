/// <summary>
/// Kind of a CPK package; the cpk_file.csv type column holds these names.
/// </summary>
public enum CpkFileType
{
	BGM,
	SE,
	BUILT_IN_SE,
	BATTLE_VOICE,
	TEAMBATTLE_VOICE,
	CARD_VOICE,
	NAVI_VOICE,
	STORY_BGM,
	STORY_SE,
	STORY_VOICE,
	EVENT_BGM,
	EVENT_SE,
	EVENT_VOICE,
	EASY_BGM,
	EASY_SE,
	EASY_BATTLE_VOICE,
	EASY_TEAMBATTLE_VOICE,
	EASY_NAVI_VOICE,
	MOVIE
}

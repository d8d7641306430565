/// <summary>
/// Deck combo card criteria: profile fields, skill kind, attribute or skill ID.
/// </summary>
public enum SKILL_DECK_COMBO_CARD_ORDER
{
	NONE,

	PROFILE_SEX,
	PROFILE_BUST,
	PROFILE_WAIST,
	PROFILE_HIP,
	PROFILE_HEIGHT,
	PROFILE_WEIGHT,
	PROFILE_HAND,
	PROFILE_TAG,
	SKILL_KIND,
	ATTR,
	SKILLID,
}

/// <summary>
/// Enumerations of ARTHUR_TYPE values, with a trailing count entry, and ATTR element values, where
/// pair values combine two single attributes as first * 100 + second.
/// </summary>
public enum ARTHUR_TYPE
{
	NULL,
	MERCENARY,		// === 義勇軍 ===
	MILLIONAIRE,	// === 富豪 ===
	THIEF,			// === やごろー ===
	SINGER,			// === 歌い手 ===
	//==================================
	sizeof_ARTHUR_TYPE
};
public enum ATTR
{
	NULL,
	FIRE = 1,		// === 赤 ===
	ICE = 2,		// === 青 ===
	WIND = 3,		// === 緑 ===
	LIGHT = 4,		// === 黄 ===
	DARK = 5,		// === 紫 ===
	EARTH = 6,		// === 茶色 ===
	THUNDER = 7,	// === 水色 ===
	WATER = 8,		// === 橙 ===
	NEUTRAL = 9,	// === 無色 ===
	//================
	FIRE_ICE = FIRE * 100 + ICE,
	FIRE_WIND = FIRE * 100 + WIND,
	FIRE_LIGHT = FIRE * 100 + LIGHT,
	FIRE_DARK = FIRE * 100 + DARK,

	ICE_WIND = ICE * 100 + WIND,
	ICE_LIGHT = ICE * 100 + LIGHT,
	ICE_DARK = ICE * 100 + DARK,

	WIND_LIGHT = WIND * 100 + LIGHT,
	WIND_DARK = WIND * 100 + DARK,

	LIGHT_DARK = LIGHT * 100 + DARK,
};

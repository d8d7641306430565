namespace proto
{
	/// <summary>
	/// HomeNotificationInfo.unlock_feature_flag のビット (FEATURE_TYPE と同じビット位置; それ以外は 25 から)
	/// </summary>
	public enum unlockFeatureFlag : long
	{
		PRESENT		= 1L << (int)FEATURE_TYPE.HOME_PRESENT,
		MAINQUEST	= 1L << (int)FEATURE_TYPE.STORY_MAIN,
		SUBQUEST	= 1L << (int)FEATURE_TYPE.STORY_SUB,
		CARD_CL		= 1L << (int)FEATURE_TYPE.STORY_COLLECTION,
		DECK		= 1L << (int)FEATURE_TYPE.CARD_DECK,
		FUSION		= 1L << (int)FEATURE_TYPE.CARD_FUSION,
		CHANGE		= 1L << (int)FEATURE_TYPE.CARD_EVOLUTION,
		SELL		= 1L << (int)FEATURE_TYPE.CARD_SELL,
		ITEM_INV	= 1L << (int)FEATURE_TYPE.ITEM,
		/// <summary>
		/// These bits belong to no FEATURE_TYPE. A FEATURE_TYPE value from 25 to 30 would share a
		/// bit with them.
		/// </summary>
		ITEM_SHOP	= 1L << 25,
		SUBCAMPAIGN	= 1L << 26,
		PVP			= 1L << 27,
		STORY		= 1L << 28,		// クエスト
		MISSION		= 1L << 30,		// 29 はモデル変更 (DeckSlModelChangeBtn)
	}
}

public static class UserInfoExtension
{
	/// <summary>
	/// 機能が解放済みか (ホーム通知の unlock_feature_flag のビット)
	/// </summary>
	public static bool checkFeatureUnlock(this proto.UserInfo info, FEATURE_TYPE feature_type)
	{
		long unlock_feature_flag = TSingleton<GameMgr>.getInstance.notification_info.unlock_feature_flag;
		// Bit n stands for FEATURE_TYPE value n, so value 3 tests mask 8. The flags come from the
		// home notification, not from info.
		return (unlock_feature_flag & (1L << (int)feature_type)) != 0;
	}
}

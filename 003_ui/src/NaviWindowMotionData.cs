/// <summary>
/// ナビゲーションウィンドウモーションデータ (Container/navi/navi_window_motion.csv の1行; NaviWindowMotionContainer が埋める)
/// </summary>
public class NaviWindowMotionData
{
	// 場面 (CSVの列順)
	public enum MotionType
	{
		BeginnerLoginBonus,
		DailyLoginBonus,
		TotalLoginBonus,
		OrderQuest,
		ClearQuest,
	}

	public class MotionInfo
	{
		public string	motion_group;
		public int		motion_idx;
	}

	public int				navi_id;
	public MotionInfo[]		motion_infos;

	/// <summary>
	/// Indexes motion_infos by the enum value, so the array must hold one entry per scene in enum
	/// order; ClearQuest reads index 4.
	/// </summary>
	public MotionInfo GetMotionInfo(MotionType type)
	{
		return motion_infos[(int)type];
	}
}

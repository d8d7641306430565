/// <summary>
/// Reports whether a gacha entry has a nonzero step-up price or daily-first flag.
/// </summary>
public static class GachaInfoExtension
{
	/// <summary>
	/// サービスガチャ、日替わりガチャのどちらかか
	/// </summary>
	public static bool IsInService(this proto.GachaInfo info)
	{
		return (info.is_stepup_price != 0) || (info.is_daily_first != 0);
	}
}

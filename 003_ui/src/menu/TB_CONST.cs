/// <summary>
/// テーブルの定数
/// </summary>
public static class TB_CONST
{
	// ナビーの種類の上限 (解禁フラグ long の 1 ビットが 1 種類)
	public const int MAX_NAVI_TYPE = 64;
}

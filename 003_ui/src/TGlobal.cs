/// <summary>
/// 共通の定数
/// </summary>
public static class TGlobal
{
	// TextureMgr.getCardIconName の大きさ
	public static class CARD_ICON_SIZE
	{
		public const int CARD_ILLUST = 50;		// カードの絵 (拡大表示)
	}
}

/// <summary>
/// プッシュ通知の有効ビット (PushOption.enable_flag: 0x01 特別, 0x02 イベント, 0x04 クエスト, 0x08 回復)
/// </summary>
public enum pop_not_bit
{
	POP_NOTICE_FLAG_ON = 0x0F,		// 全て有効
}

/// <summary>
/// フレンドとのつながり (0:繋がっていない、1:申請中、2:受諾待ち、3:繋がっている; MYSELF は自分)
/// </summary>
public enum FRIEND_STATE
{
	OTHER,
	REQUEST_SEND,
	REQUEST_RECEIVE,
	FRIEND,
	MYSELF,
}

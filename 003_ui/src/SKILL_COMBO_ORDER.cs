/// <summary>
/// Combo orders, split by who plays or trashes; NONE is 0.
/// </summary>
public enum SKILL_COMBO_ORDER
{
	NONE,

	SELF_TRASH,
	SELF_LAST_TRASH,
	FRIEND_PLAY_AND_TRASH,
	FRIEND_PLAY_AND_TRASH_NO_SELF,
	FRIEND_LAST_TRASH,
	FRIEND_LAST_TRASH_NO_SELF,
	FRIEND_PLAY,
	FRIEND_PLAY_NO_SELF,
	SELF_PLAY,
}

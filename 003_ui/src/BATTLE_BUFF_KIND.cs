/// <summary>
/// NULL is 0 (no kind), then BUFF and DEBUFF.
/// </summary>
public enum BATTLE_BUFF_KIND
{
	NULL,
	BUFF,
	DEBUFF
}

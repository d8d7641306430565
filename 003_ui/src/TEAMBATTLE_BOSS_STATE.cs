/// <summary>
/// Boss states NEW, PLAY and CLEAR, valued 0 to 2.
/// </summary>
public enum TEAMBATTLE_BOSS_STATE
{
	NEW,
	PLAY,
	CLEAR
}

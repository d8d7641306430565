/// <summary>
/// Story states NEW, CLEAR, LOCK and BATTLE, valued 0 to 3.
/// </summary>
public enum STORY_STATE
{
	NEW,
	CLEAR,
	LOCK,
	BATTLE
}

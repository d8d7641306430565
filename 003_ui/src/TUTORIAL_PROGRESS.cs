/// <summary>
/// Tutorial progress points 0 to 3; the last member equals their count, 4.
/// </summary>
public enum TUTORIAL_PROGRESS
{
	GAME_START,
	SOUND_END,
	DOWNLOAD1_END,
	BATTLE_END,
	sizeof_TUTORIAL_PROGRESS
}

/// <summary>
/// Battle mode handed to the battle library; the team battle screens name solo play
/// TEAMBATTLE_SOLO (played as EXPLORE) and room play TEAMBATTLE_MULTI (played as TEAMBATTLE).
/// </summary>
public enum BATTLE5_MODE
{
	EXPLORE,
	STORY,
	TEAMBATTLE,
	PVP,
	TEAMBATTLE_SOLO = EXPLORE,
	TEAMBATTLE_MULTI = TEAMBATTLE
}

/// <summary>
/// Battle mode handed to the battle library; the team battle screens name solo play
/// TEAMBATTLE_SOLO (played as EXPLORE) and room play TEAMBATTLE_MULTI (played as TEAMBATTLE).
/// Each alias follows its mode's own name so ToString gives the mode's name.
/// </summary>
public enum BATTLE5_MODE
{
	EXPLORE,
	TEAMBATTLE_SOLO = EXPLORE,
	STORY,
	TEAMBATTLE,
	TEAMBATTLE_MULTI = TEAMBATTLE,
	PVP
}

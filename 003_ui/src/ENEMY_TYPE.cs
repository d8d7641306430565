/// <summary>
/// Enemy rank; csv files and the simulator name it, MOB when missing.
/// </summary>
public enum ENEMY_TYPE
{
	MOB,
	BOSS,
	RARE_BOSS
}

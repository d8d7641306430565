/// <summary>
/// Why an HP result command was sent (fourth argument); 0 is a plain change.
/// </summary>
public enum BATTLE_HP_REASON
{
	NONE,
	PARTS_DAMAGE
}

/// <summary>
/// Cut-in kind in the seventh argument of a card command; 0 is no cut-in.
/// </summary>
public enum BATTLE_CUTIN
{
	NONE,
	AGREE_SKILL
}

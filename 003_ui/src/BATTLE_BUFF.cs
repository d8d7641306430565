/// <summary>
/// Buff effect id carried by the BUFF result commands; csv files name the members.
/// </summary>
public enum BATTLE_BUFF
{
	ATTR,
	ATTR_SEE,
	ATTR_HIDE,
	ATTACK_BARRIER,
	CARD_SEAL
}

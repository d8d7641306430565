/// <summary>
/// Hand card state; SEAL is 0 (Hand.updateHandState checks state 0 only).
/// </summary>
public enum BATTLE_CARD_STATE
{
	SEAL
}

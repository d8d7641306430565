/// <summary>
/// Where a buff effect is created; csv files name it, TARGET when missing.
/// </summary>
public enum BUFF_EFFECT_POS
{
	TARGET
}

/// <summary>
/// 利き手 (card.csv のプロフィール)
/// </summary>
public enum HAND
{
	RIGHT,
	LEFT,
}

/// <summary>
/// デッキランク (param_rank.csv / skill_rank.csv の名前; 大きいほど上, 値はスプライト番号)
/// </summary>
public enum DECK_RANK
{
	F,
	E,
	D,
	C,
	B,
	A,
	S,
	SS,
}

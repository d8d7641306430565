/// <summary>
/// カード拡大画像の大きさ (card.csv; 値は CardImage_Enlarged の縦横比表の番号, sizeof_MAX は「なし」)
/// </summary>
public enum ENLARGED_SIZE
{
	L,
	M,
	S,
	sizeof_MAX,
}

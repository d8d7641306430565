/// <summary>
/// ガチャ演出の回し方 (1回 / 複数回)
/// </summary>
public enum GachaPlayType
{
	Single,
	Multi,
}

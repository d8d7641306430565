/// <summary>
/// ガチャ結果演出のステップ (GachaResult が順に進める)
/// </summary>
public enum GachaEffectStep
{
	Initialize,
	GachaEffect,
	GetOnce,
	GetOnceEnded,
	Charactor,
	ShowResult,
	GetMultiPreparation,
	GetMultiOnce,
	GetMultiOnceEnded,
	GetMultiEnded,
	Ended,
}

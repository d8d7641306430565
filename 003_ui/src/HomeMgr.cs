/// <summary>
/// ホーム画面
/// </summary>
public static class HomeMgr
{
	// ホームへ戻るときの演出 (setNextSceneID の page_id; Home は page_data の NaviBehaviourID を見る)
	public enum RENDITION_MODE
	{
		GAME_STARTED,	// ゲーム開始済み (初回ログイン演出なし)
	}
}

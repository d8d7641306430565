using UnityEngine;

/// <summary>
/// ルーム退出ボタン.
/// </summary>
public class TeamRmQuitBtn : UI_InOutObject
{
	//==============================================
	// 関数.
	//==============================================
	/// <summary>
	/// クリック時実行.
	/// </summary>
	private void OnClick()
	{
		// Leaving is handed to the TeamRoom scene singleton, which must exist.
		TSceneBaseBehaviourSingleton<TeamRoom>.Instance.notifyBack();
	}
}

using UnityEngine;

/// <summary>
/// 募集条件設定ボタン.
/// </summary>
public class TeamRmSetupBtn : UI_InOutObject
{
	//==============================================
	// 関数.
	//==============================================
	/// <summary>
	/// クリック時実行.
	/// </summary>
	private void OnClick()
	{
        // Editing the recruiting conditions is handled by the TeamRoom scene.
        TSceneBaseBehaviourSingleton<TeamRoom>.Instance.OnSendRoomMatchingConditionReset();
	}
}

/*
 * Button whose sprite suffix shows the boss type selected in TeamBtMgr; a click asks the TeamSlSt
 * scene to change the type.
 */
using UnityEngine;

public class TeamSlStSwitchBtn : UI_InOutObject
{
	[SerializeField]
	UISprite	m_btn_sprite	= null;


	// ボスタイプに応じて表示を設定
	public void SetType()
	{
		SetBtnSprite(TSingleton<TeamBtMgr>.getInstance.mp_boss_type);
	}

	private void SetBtnSprite(TeamBtMgr.BOSS_TYPE type)
	{
		// ボタンの表示を変更
		string name		= m_btn_sprite.spriteName;
		// EVENT uses the 01 variant and every other type uses 00.
		string idx_str	= (type == TeamBtMgr.BOSS_TYPE.EVENT) ? "01" : "00";
		m_btn_sprite.spriteName = name.Substring( 0, (name.Length - 2) ) + idx_str;
	}

	// クリック通知
	private void OnClick()
	{
		TSceneBaseBehaviourSingleton<TeamSlSt>.Instance.ChangeType();
	}
}

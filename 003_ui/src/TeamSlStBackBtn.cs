using UnityEngine;

/// <summary>
/// Back button of the stage selection: home on the group list, back on the difficulty list; the
/// sprite's two-digit suffix is the button type, plus 2 for event bosses.
/// </summary>
public class TeamSlStBackBtn : UI_InOutObject
{
	public enum TYPE
	{
		HOME,
		BACK,
	}

	[SerializeField]
	UISprite	m_btn_sprite	= null;

	TYPE		m_type			= TYPE.HOME;


	// ボスタイプに応じて表示を設定
	public void SetType()
	{
		SetBtnSprite(m_type);
	}

	public void SetBtnSprite(TYPE type)
	{
		m_type = type;
		int idx = (int)type;
		if (TSingleton<TeamBtMgr>.getInstance.mp_boss_type == TeamBtMgr.BOSS_TYPE.EVENT) {
			idx += 2;
		}
		string name = m_btn_sprite.spriteName;
		m_btn_sprite.spriteName = string.Format("{0}{1:D2}", name.Substring(0, (name.Length - 2)), idx);
	}

	// クリック通知
	private void OnClick()
	{
		TSceneBaseBehaviourSingleton<TeamSlSt>.Instance.notifyBack();
	}
}

/*
 * A button that opens the room setup panel, creating it on first click, reusing it afterwards and
 * destroying it along with the button.
 */
using ui.decksl;

// ルーム設定ボタン管理.
public class DeckSlRmSetupBtn : INSMonoBehaviour
{
	TeamSlStRmSetup m_room_setup;
	
	protected override void OnDestroy()
	{
		if (m_room_setup != null)
		{
			Destroy(m_room_setup.gameObject);
			m_room_setup = null;
		}
		base.OnDestroy();
	}
	
	protected void Awake()
	{
		// ルーム作成時は非表示.
		if (TSingleton<scene.SimpleSceneMgr>.getInstance.now_scene_id != (int)scene.SCENE_ID.SCENE_TEAM_START_MAKE)
		{
			// Runs for every scene other than SCENE_TEAM_START_MAKE, so the button stays visible
			// only there.
			gameObject.SetActive(false);
		}
	}
	
	void OnClickSetup()
	{
		if (m_room_setup == null)
		{
			TSingleton<ScreenEffectMgr>.getInstance.createWall();
			UIMgr.create2DAsync("TeamSlSt_RoomSetup", Global.ANCHOR.C, Global.LAYER.N,
			obj =>
			{
				// The wall created before loading is cleared here whether or not the panel loaded.
				TSingleton<ScreenEffectMgr>.getInstance.clearCreateWall();
				if (obj == null) { return; }
				m_room_setup = obj.GetComponent<TeamSlStRmSetup>();
				m_room_setup.Open();
			}, this);
		}
		else
		{
			m_room_setup.Open();
		}
	}
}

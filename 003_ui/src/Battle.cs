/*
 * Sets up a battle scene from the scene manager's current page id and page data. Awake picks the
 * 2D or 3D camera and initializes the battle, reward and result managers before the base Awake
 * runs. The scene base then drives it: notifyBeginScene caps 3D battles at 30 fps and starts the
 * battle, notifyUpdateDisplay reports the end of preloading, and notifyBack opens the pause
 * window. OnDestroy releases the managers and restores the frame rate saved in Awake.
 */
using UnityEngine;

public class Battle : SceneBaseBehaviour
{
	private const int TARGET_FRAMERATE_3D = 30;
	[SerializeField] private Camera m_cam_2d;
	[SerializeField] private Camera m_cam_3d;
	/// <summary>
	/// Pause window mode chosen in Awake from the battle mode; for modes other than explore and
	/// team battle it keeps the enum's default value.
	/// </summary>
	private ui.cmn.CmnWindowPause.MODE m_mode;

	private int m_old_target_framerate = TARGET_FRAMERATE_3D;

	override protected void Awake()
	{
		BATTLE5_MODE init_mode = (BATTLE5_MODE)TSingleton<scene.SimpleSceneMgr>.getInstance.now_page_id;
		// Any nonzero page_data selects 2D, and exactly one of the two cameras is left active.
		bool is2D = TSingleton<scene.SimpleSceneMgr>.getInstance.page_data==0?false:true;
		m_cam_2d.gameObject.SetActive(is2D);
		m_cam_3d.gameObject.SetActive(!is2D);

		// The reward and result managers are initialized only when getInstance reports no
		// instance, so an existing one is reused rather than initialized again.
		if(TSingleton<RewardMgr>.getInstance == null)
		{
			TSingleton<RewardMgr>.Instance.initialize();
		}
		if(TSingleton<ResultMgr>.getInstance == null)
		{
			TSingleton<ResultMgr>.Instance.initialize();
		}
		// Initialized before base.Awake; registAddScenes reads battle_mode and notifyBeginScene
		// reads is_2d from this instance.
		TSingleton<battle.BattleMgr>.Instance.initialize(init_mode, is2D);


		m_old_target_framerate = Application.targetFrameRate;

		base.Awake();

		if(TSingleton<battle.BattleMgr>.getInstance != null)
		{
			switch(TSingleton<battle.BattleMgr>.getInstance.battle_mode)
			{
				case BATTLE5_MODE.EXPLORE:
					m_mode = ui.cmn.CmnWindowPause.MODE.SOLOBATTLE;
					break;
				case BATTLE5_MODE.TEAMBATTLE:
					m_mode = ui.cmn.CmnWindowPause.MODE.TEAMBATTLE;
					break;
			}
		}
	}

	override protected void OnDestroy()
	{
		// RewardMgr is always released, but ResultMgr survives when the next scene is the result
		// scene.
		if(TSingleton<scene.SimpleSceneMgr>.Instance.next_scene_id != (int)scene.SCENE_ID.SCENE_RESULT)
		{
			//Resutl以外から離れたとき
			if(TSingleton<ResultMgr>.getInstance != null )
				TSingleton<ResultMgr>.getInstance.release();
		}
		if(TSingleton<RewardMgr>.getInstance != null)
		{
			TSingleton<RewardMgr>.getInstance.release();
		}
		if(TSingleton<battle.BattleMgr>.getInstance != null)
		{
			// The server and team battle managers are deleted only when a battle manager exists,
			// and before the battle manager itself is released.
			TSingleton<BattlesvMgr>.delete();
			TSingleton<TeamBtMgr>.delete();
			TSingleton<battle.BattleMgr>.getInstance.release();
		}
		
		Application.targetFrameRate = m_old_target_framerate;

		base.OnDestroy();
	}

	override public void notifyBeginScene()
	{
		// Only 3D battles change the frame rate; 2D keeps the rate already in effect, and
		// OnDestroy restores the saved value in both cases.
		if(!TSingleton<battle.BattleMgr>.getInstance.is_2d)
		{
			Application.targetFrameRate = TARGET_FRAMERATE_3D;
		}

		TSingleton<battle.BattleMgr>.getInstance.battleStart();
	}

	override public void notifyUpdateDisplay()
	{
		TSingleton<battle.BattleMgr>.getInstance.notifyPreLoadEnd();
	}

	override public void notifyBack()
	{
		Debug.Log("Battle notifyBack!!");

		//pauseをはじく
		if(TSingleton<battle.BattleMgr>.getInstance.battle_mode == BATTLE5_MODE.STORY)
		{
			return ;
		}


		if(ui.cmn.CmnWindowPause.Instance == null)
		{
			// The window loads asynchronously, so setting its mode and opening it happen in the
			// callback once it exists.
			UIMgr.create2DAsync("Cmn_WindowPause", Global.getAnchor(Global.ANCHOR.C).transform,
			                    (GameObject obj)=>{
									ui.cmn.CmnWindowPause.Instance.setMode(m_mode);
									ui.cmn.CmnWindowPause.Instance.Open();
								}, null);
		}
		else
		{
			ui.cmn.CmnWindowPause.Instance.setMode(m_mode);
			ui.cmn.CmnWindowPause.Instance.Open();
		}
	}

	override protected void registAddScenes()
	{
		base.registAddScenes();

		m_addscene_list.Add(new AddScene("Party", true));
		m_addscene_list.Add(new AddScene("GetItem", true));
		m_addscene_list.Add(new AddScene("BattleUI", true));
		// Team battles add the team UI and chat scenes, while explore adds nothing beyond the
		// three shared scenes.
		BATTLE5_MODE init_mode = TSingleton<battle.BattleMgr>.getInstance.battle_mode;
		switch(init_mode)
		{
			case BATTLE5_MODE.EXPLORE:
				
				break;
			case BATTLE5_MODE.TEAMBATTLE:
				m_addscene_list.Add(new AddScene("TeamBtUI", true));
				m_addscene_list.Add(new AddScene("Chat", true));
				break;
		}
			
	}
}

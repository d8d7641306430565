/*
 * Shows a result screen by choosing a function object in Awake from the kind of result ResultMgr
 * holds. Update drives that object in two steps: it calls initialize() every frame until it
 * returns true, calls run() once, then calls update() every frame after that. An unhandled kind
 * leaves m_function null, so Update and onNext do nothing. m_is_battleplugin_init records whether
 * this scene created BattlePluginMgr, so OnDestroy releases only a plugin it set up itself.
 */
using UnityEngine;
using battle;

public class Result : TSceneBaseBehaviourSingleton<Result>
{
	// ステップ種別 .
	private enum STEP
	{
		INIT = 0,
		RUN,
	}
	
	[SerializeField]
	private UITexture[] m_bg_img;
	
	private ResultFunctionBase m_function;
	private STEP m_step;
	
	// battle_Plugin初期化処理が行われているか .
	private bool m_is_battleplugin_init;

	//------------------------.
	// 初期化 .
	protected override void Awake()
	{
		base.Awake();
		ResultMgr.ResultData data =TSingleton<ResultMgr>.getInstance.res_data;
		switch(data.kind)
		{
		case ResultMgr.RESULT_KIND.EXPLORE:
			Dbg.Log("ExploreResult!");
			m_function = new ExploreResultFunction();
			break;
		// Solo and team battle results share the same function class.
		case ResultMgr.RESULT_KIND.SOLOBATTLE:
		case ResultMgr.RESULT_KIND.TEAMBATTLE:
			Dbg.Log("TeamBattleResult!");
			m_function = new TeamBattleResultFunction();
			break;
		case ResultMgr.RESULT_KIND.STORY_MAIN:
		case ResultMgr.RESULT_KIND.STORY_SUB:
			Dbg.Log("StoryResult!");
			m_function = new StoryResultFunction();
			break;
		case ResultMgr.RESULT_KIND.PVP:
			Dbg.Log("PvPResult!");
			m_function = new PvPResultFunction();
			break;
		default:
			break;
		}
	}
	
	//------------------------.
	// 始め .
	protected override void Start()
	{
		base.Start();
		m_step = STEP.INIT;
		// 背景画像読み込み.
		TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Result00",m_bg_img[0],this);
		TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Result00",m_bg_img[1],this);
		
		// パーティクルでBattlePluginを多用するクエストは
		// 開始時にも初期化処理をするのでその場合は、同等のインスタンスがある場合は初期化しない
		if(TSingleton<BattlePluginMgr>.getInstance == null)
		{
			TSingleton<BattlePluginMgr>.Instance.initialize(BATTLE5_MODE.TEAMBATTLE);
			m_is_battleplugin_init = true;
		}
	}
	
	//-------------------------.
	// 更新 .
	protected override void Update()
	{
		base.Update();
		if(m_function != null)
		{
			switch(m_step)
			{
			case STEP.INIT:
				// initialize() is polled each frame, so the function can wait on asynchronous
				// loading before run() starts it.
				if(m_function.initialize())
				{
					// function側で必要な初期化が全て終わったら最初の処理開始 .
					m_function.run();
					m_step = STEP.RUN;
				}
				break;
			case STEP.RUN:
				m_function.update();
				break;
			default:
				break;
			}
		}
	}
	
	//------------------------.
	// 終わり .
	protected override void OnDestroy()
	{
		if(m_function != null)
		{
			m_function.release();
			m_function = null;
		}
		// The shared result data is released when this scene is destroyed.
		if(TSingleton<ResultMgr>.getInstance != null)
		{
			TSingleton<ResultMgr>.getInstance.release();
		}
		//
		if(m_is_battleplugin_init)
		{
			if(TSingleton<BattlePluginMgr>.getInstance != null)
			{
				// BattlePlugin解放 .
				TSingleton<BattlePluginMgr>.getInstance.release();
			}
			m_is_battleplugin_init = false;
		}
		base.OnDestroy();
	}
	
	//-------------------------.
	// 次へ .
	public void onNext()
	{
		if (m_function == null) return;
		m_function.onNext();
	}
	
	//------------------------.
	// 戻る .
	public override void notifyBack() {}
	
	//------------------------.
	// シーン登録 .
	protected override void registAddScenes()
	{
		base.registAddScenes();
		// The CardInfo scene is loaded alongside the result screen.
		m_addscene_list.Add(new SceneBaseBehaviour.AddScene("CardInfo",true));
	}
}

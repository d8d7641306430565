/*
 * Runs the PvP result screen as a step machine that advances once per frame. When the rank
 * container does not exist yet, the run begins with a load step that creates it and initializes
 * the rank panel in its completion callback. Otherwise the panel is initialized in _initialize and
 * the run begins at the start step. The panel then slides in, plays its direction, waits through a
 * next-button sub-step and slides out. The end step pushes the current scene and changes to home.
 */
using UnityEngine;

//============================================================================
/// <summary>
/// PVPリザルト.
/// </summary>
//============================================================================
public class PvPResultFunction : ResultFunctionBase
{
	//=============================================================
	/// コンテンツ設定.
	//=============================================================
	private enum STEP:int
	{
		LOAD			= 1,		// ロード.
		START			= 2,		// 開始.
		/// <summary>
		/// PVPRANK and END continue implicitly as 3 and 4.
		/// </summary>
		PVPRANK,					// PVPランク.
		END,						// 終了.
	}
    
	//----------------------------------------------
	/// <summary>
	/// 開放.
	/// </summary>
	//----------------------------------------------
	public override void release()
	{ 
		// When the rank container exists, it is released before the base release.
		if (TSingleton<PvPRankContainer>.getInstance != null)
		{
			TSingleton<PvPRankContainer>.getInstance.release();
		}
		base.release();
    }

	//----------------------------------------------
	/// <summary>
	/// 初期化.
	/// </summary>
	//----------------------------------------------
	protected override bool _initialize()
    {
        // リザルトデータ作成.
		ResultMgr.ResultData res_data = TSingleton<ResultMgr>.getInstance.res_data;
		if (res_data == null)
		{
			return false;
		}
		// The as cast gives null when the shared result is not PvP result data.
		m_res_data = res_data as ResultMgr.PvPResultData;

		// PVP/決闘ランク.
		if (TSingleton<PvPRankContainer>.getInstance != null) {
			// Without the container, the panel is left for stepLoad to initialize.
			TMonoBehaviourSingleton<ui.result.PvPRankResultSet>.Instance.initialize(m_res_data);
		}

		// The bonus and unlock windows are hidden; this screen never opens them.
		m_bonus_wnd.gameObject.SetActive(false);
		m_unlock_wnd.gameObject.SetActive(false);

		if (TSceneBaseBehaviourSingleton<menu.Menu>.Instance != null)
		{
			TSceneBaseBehaviourSingleton<menu.Menu>.Instance.title.SetTitle(
				menu.Title.ExplorePreparation_Result);
		}

		return true;
	}
	//----------------------------------------------
	/// <summary>
	/// 開始.
	/// </summary>
	//----------------------------------------------
	protected override bool _run ()
    {
		// ランキングデータが未取得ならロードから.
        setMainStep(TSingleton<PvPRankContainer>.getInstance != null ? (int)(STEP.START) : (int)(STEP.LOAD));
        return true;
	}
	//----------------------------------------------
	/// <summary>
	/// 動作
	/// </summary>
	//----------------------------------------------
	protected override void _update()
	{
		switch ((STEP)getMainStep())
		{
			case STEP.LOAD:			stepLoad();			break;
            case STEP.START:		stepStart();		break;
            case STEP.PVPRANK:      stepPvPRank();	    break;
			case STEP.END:          stepEnd();    	    break;
        }
    }

	//----------------------------------------------
	/// <summary>
	/// ロードステップ
	/// </summary>
	//----------------------------------------------
	private void stepLoad()
	{
		switch (getSubStep())
		{
			case 0:
			{ 
				// The sub-step moves to 1, which has no case, before the request starts. Later
				// frames therefore do not issue it again while it is in flight.
				setSubStep(1);
				// PVP/決闘ランク取得.
				TSingleton<PvPRankContainer>.Instance.initialize(
					(bool res)=>
					{
						// The result flag is not checked: the panel is initialized and START
						// follows whether or not the load succeeded.
						TMonoBehaviourSingleton<ui.result.PvPRankResultSet>.Instance.initialize(m_res_data);
						setMainStep((int)(STEP.START));
					});
			}
			break;
		}
	}
	//----------------------------------------------
	/// <summary>
	/// 開始ステップ
	/// </summary>
	//----------------------------------------------
	private void stepStart()
	{
		switch (getSubStep())
		{
            case 0:
				TMonoBehaviourSingleton<ui.result.PvPRankResultSet>.Instance.uiInOut(true);
				setSubStep(1);
				break;
			case 1:
				// Sub-step 1 polls each frame until the slide-in animation ends.
				if (TMonoBehaviourSingleton<ui.result.PvPRankResultSet>.Instance.isAnimEnd())
				{
					setMainStep((int)STEP.PVPRANK);
				}
				break;
		}
	}
	//----------------------------------------------
	/// <summary>
	/// PVP/決闘ランク
	/// </summary>
	//----------------------------------------------
	private void stepPvPRank()
	{
        switch (getSubStep())
        {
            case 0:
                TSingleton<ScreenEffectMgr>.getInstance.wall();
				setSubStep(1);
                break;
            case 1:
                // Until its direction ends, updateDirection drives it each frame.
                if (TMonoBehaviourSingleton<ui.result.PvPRankResultSet>.Instance.isDirectionEnd())
                {
                    // NextButtonボタンON
                    TMonoBehaviourSingleton<ui.result.NextBtn>.Instance.uiInOut(true);
                    TSingleton<ScreenEffectMgr>.getInstance.clearWall();
                    UIMgr.create2DAsync("Cmn_TouchScreen",
                        Global.ANCHOR.RB,
						Global.LAYER.N,
                        (GameObject obj) =>
						{
							if (obj == null)
							{
								return;
							}
	                        var touch_screen = obj.GetComponent<ui.common.TouchScreen>();
							touch_screen.is_auto_delete = true;
							touch_screen.show();
						},
                        this);

                    // No case handles sub-step 2, so nothing happens here until the sub-step
                    // becomes 3.
                    setSubStep(2);
                }
                else
                {
                    TMonoBehaviourSingleton<ui.result.PvPRankResultSet>.Instance.updateDirection();
                }
                break;
            case 3:
                // Case 3 raises the wall and slides out the rank panel and the next button. Case 4
                // waits for the panel's animation before moving to END.
                TSingleton<ScreenEffectMgr>.getInstance.wall();
                TMonoBehaviourSingleton<ui.result.PvPRankResultSet>.Instance.uiInOut(false);
                TMonoBehaviourSingleton<ui.result.NextBtn>.Instance.uiInOut(false);
				setSubStep(4);
                break;
			case 4:
				if (TMonoBehaviourSingleton<ui.result.PvPRankResultSet>.Instance.isAnimEnd())
                {
					setMainStep((int)STEP.END);
                }
                break;
        }
	}
	//----------------------------------------------
	/// <summary>
	/// 終了.
	/// </summary>
	//----------------------------------------------
	private void stepEnd()
	{
		switch (getSubStep())
		{
			case 0:
				// Unlike the exploration result, this pushes the current scene before changing to
				// home; sub-step 1 keeps the request from repeating.
				TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange(
					(int)scene.SCENE_ID.SCENE_HOME);
                setSubStep(1);
				break;
		}
	}

	//=============================================================
	ResultMgr.PvPResultData m_res_data;
}

/*
 * Runs the exploration result screen as a step machine that advances once per frame. _initialize
 * reads the shared result data and prepares the clear-info panel, the bonus window and the rank
 * panel. _run enters the first step, and _update dispatches on the main step each frame. Each step
 * handler moves through sub-steps and waits on UI animations or window state before going on. The
 * order is: panels slide in, the bonus window if it has content, the rank direction, one unlock
 * notice per entry, then a request for the home scene.
 */
using System;
using UnityEngine;

//============================================================================
/// <summary>
/// 収集リザルト.
/// </summary>
//============================================================================
public class ExploreResultFunction : ResultFunctionBase
{
	//-------------------------------------------------------------------------
	// コンポーネント.
	//-------------------------------------------------------------------------
	private enum STEP:int
	{
		/// <summary>
		/// Values after BONUS continue implicitly, so ARTHUR is 3, UNLOCK 4 and END 5. _update
		/// casts the main step back to this enum, so a value outside 1 to 5 matches no case and
		/// does nothing.
		/// </summary>
		START       = 1,	// 開始.
		BONUS		= 2,	// キャンペーンお知らせ.
		ARTHUR,				// アーサー演出.
		UNLOCK,				// 機能解放.
		END,				// 終了.
	}

	//=============================================================
	/// <summary>
	/// 生成
	/// </summary>
	public ExploreResultFunction():base()
	{
		// Save data is deleted at construction, before _initialize or any step runs.
		TSingleton<SaveDataMgr>.getInstance.deleteSaveData();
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
		// Returning false here leaves every panel uninitialized.
		if (res_data == null)
		{
			return false;
		}
		// The as cast gives null when the shared result is some other ResultData subtype, and that
		// null is what each panel below receives.
		m_res_data = res_data as ResultMgr.ExploreResultData;

        // ステータス.
		TMonoBehaviourSingleton<ui.result.ClearInfoSet>.Instance.initialize(m_res_data);

        // ボーナス.
		m_bonus_wnd.Initialize();
        // The bonus window gets its reward data now but stays hidden; stepBonus opens it only if
        // isValid reports content.
        m_bonus_wnd.setReward(m_res_data);
		m_bonus_wnd.gameObject.SetActive(false);

        // アーサーランク.
		TMonoBehaviourSingleton<ui.result.ArthurResultSet>.Instance.initialize(m_res_data);

		// The title is set only when the menu scene singleton exists.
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
        setMainStep((int)(STEP.START));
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
            case STEP.START:		stepStart();		break;
			case STEP.BONUS:        stepBonus();		break;
			case STEP.ARTHUR:       stepArthur();	    break;
			case STEP.UNLOCK:       stepUnlock();	    break;
			case STEP.END:          stepEnd();	        break;
		}
    }

	//----------------------------------------------
	/// <summary>
	/// 開始ステップ
	/// </summary>
	//----------------------------------------------
	private void stepStart()
	{
		// Sub-step 0 starts both panels sliding in once. Sub-step 1 polls each frame, and only the
		// rank panel's animation is checked before moving on.
		switch (getSubStep())
		{
            case 0:
                TMonoBehaviourSingleton<ui.result.ClearInfoSet>.Instance.uiInOut(true);
                TMonoBehaviourSingleton<ui.result.ArthurResultSet>.Instance.uiInOut(true);
                setSubStep(1);
                break;
            case 1:
                if (TMonoBehaviourSingleton<ui.result.ArthurResultSet>.Instance.isAnimEnd())
                {
                    setMainStep((int)STEP.BONUS);
                }
				break;
		}
	}
	//----------------------------------------------
	/// <summary>
	/// ボーナス
	/// </summary>
    //----------------------------------------------
    private void stepBonus()
	{
		switch (getSubStep())
		{
		    case 0:
                // When the bonus window has nothing to show, the step skips straight to ARTHUR
                // without opening it.
                if (m_bonus_wnd.isValid())
                {
                    m_bonus_wnd.Open();
				    setSubStep(1);
                }
                else
                {
                    setMainStep((int)STEP.ARTHUR);
                }
                break;
            case 1:
                // Both the open flag and the active state must be off, so the step waits for the
                // close to finish, not only to begin.
                if (!m_bonus_wnd.isOpen &&
                    !m_bonus_wnd.gameObject.activeSelf)
                {
                    setSubStep(2);
                }
                break;
            case 2:
                setMainStep((int)STEP.ARTHUR);
                break;
		}
	}
	//----------------------------------------------
	/// <summary>
	/// アーサーランク
	/// </summary>
	//----------------------------------------------
	private void stepArthur()
	{
        switch (getSubStep())
        {
            case 0:
                // The wall is raised before the direction plays and is cleared once the direction
                // ends.
                TSingleton<ScreenEffectMgr>.getInstance.wall();
				setSubStep(1);
                break;
            case 1:
                // Until the direction reports its end, updateDirection is called every frame to
                // drive it.
                if (TMonoBehaviourSingleton<ui.result.ArthurResultSet>.Instance.isDirectionEnd())
                {
                    // NextButtonボタンON
                    TMonoBehaviourSingleton<ui.result.NextBtn>.Instance.uiInOut(true);
					TSingleton<ScreenEffectMgr>.getInstance.clearWall();
					UIMgr.create2DAsync("Cmn_TouchScreen",
                        Global.ANCHOR.RB,
						Global.LAYER.N,
                        (GameObject obj) =>
                        {
                            // The load callback returns without showing anything if the prefab
                            // failed to load.
                            if (obj == null)
                            {
                                return;
                            }
                            var touch_screen = obj.GetComponent<ui.common.TouchScreen>();
							touch_screen.is_auto_delete = true;
							touch_screen.show();
						},
                        this);

                    // No case handles sub-step 2, so this method does nothing until the sub-step
                    // becomes 3.
                    setSubStep(2);
                }
                else
                {
                    TMonoBehaviourSingleton<ui.result.ArthurResultSet>.Instance.updateDirection();
                }
                break;
            case 3:
                // Case 3 raises the wall again and slides out the clear-info, rank and next-button
                // panels. Case 4 waits for the rank panel's animation before moving to UNLOCK.
                TSingleton<ScreenEffectMgr>.getInstance.wall();
                TMonoBehaviourSingleton<ui.result.ClearInfoSet>.Instance.uiInOut(false);
                TMonoBehaviourSingleton<ui.result.ArthurResultSet>.Instance.uiInOut(false);
                TMonoBehaviourSingleton<ui.result.NextBtn>.Instance.uiInOut(false);
				setSubStep(4);
                break;
            case 4:
                if (TMonoBehaviourSingleton<ui.result.ArthurResultSet>.Instance.isAnimEnd())
                {
                    setMainStep((int)STEP.UNLOCK);
                }
                break;
        }
	}
    //----------------------------------------------
    /// <summary>
    /// 機能解放
    /// </summary>
    //----------------------------------------------
    private void stepUnlock()
    {
        switch (getSubStep())
        {
            case 0:
                {
                    // m_unlock_index walks info_list one entry per pass. With two entries, index 0
                    // and index 1 each show a window and return here; index 2 is not less than the
                    // count of 2, so END follows. An empty list goes to END at once.
                    if (m_unlock_index >= m_res_data.unlock.info_list.Count)
                    {
                        setMainStep((int)STEP.END);
                        return;
                    }
                    setSubStep(1);
                }
                break;
            case 1:
                // The same window is reused for every entry, so the next entry is filled only
                // after the previous window has gone inactive.
                if (m_unlock_wnd != null &&
                    !m_unlock_wnd.gameObject.activeSelf)
                {
                    ResultMgr.ResultData.UNLOCK.INFO info = m_res_data.unlock.info_list[m_unlock_index];
                    // Only BATTLE and STORY set a title; any other type keeps whatever title text
                    // the window already has.
                    switch (info.type)
                    {
                        case ResultMgr.ResultData.UNLOCK.TYPE.BATTLE:
                            m_unlock_wnd.SetTitleText(StrTable.format(StrTable.MAIN_ID.RESULT, 1, (int)TEXT_ID.UNLOCK_BATTLE_TITLE));
                            break;

                        case ResultMgr.ResultData.UNLOCK.TYPE.STORY:
                            m_unlock_wnd.SetTitleText(StrTable.format(StrTable.MAIN_ID.RESULT, 1, (int)TEXT_ID.UNLOCK_STORY_TITLE));
                            break;
                    }
                    m_unlock_wnd.SetBodyText(info.msg);
                    m_unlock_wnd.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.RESULT, 1, (int)TEXT_ID.UNLOCK_OK));
                    m_unlock_wnd.onCenterButtonFunc += OnUnlockGo;//OnCenterButtonではOnUnlockGoのpush分がバグるので。
                    // The wall raised in case 3 of stepArthur is cleared before the window opens.
                    TSingleton<ScreenEffectMgr>.getInstance.clearWall();
                    m_unlock_wnd.Open();
                    setSubStep(2);
                }
                break;
            case 2:
                // Once the window reports closed, the index moves on and sub-step 0 checks whether
                // entries remain.
                if (m_unlock_wnd.isOpen == false)
                {
                    ++m_unlock_index;
                    setSubStep(0);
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
				// Moving to sub-step 1, which has no case, keeps the next-scene request from being
				// repeated every frame.
				TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID(
					(int)scene.SCENE_ID.SCENE_HOME);
                setSubStep(1);
				break;
		}
	}

	/// <summary>
	/// Set in _initialize; stepUnlock reads the unlock list from it.
	/// </summary>
	ResultMgr.ExploreResultData m_res_data;
}

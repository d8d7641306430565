/*
 * Runs the team battle result screen with the same per-frame step machine as the story result,
 * plus two extra steps: FAME_BONUS after ARTHUR and FRIEND before UNLOCK. Building it deletes the
 * save data. _initialize starts creating the member window asynchronously, and stepFriend waits
 * until it exists. ARTHUR and FAME_BONUS share one touch screen through m_touch_screen. END asks
 * SimpleSceneMgr for the next scene instead of returning to the story.
 */
using UnityEngine;
using proto;

public class TeamBattleResultFunction : ResultFunctionBase
{
	private ResultMgr.TeamBattleResultData m_res_data;
	/// <summary>
	/// Stays null until the async creation callback in _initialize runs; release destroys its
	/// GameObject.
	/// </summary>
	private ui.result.TeamBattleMemberWindow m_member_wnd;
    /// <summary>
    /// Created in stepArthur with is_self_close set to false, so it stays up until sub-step 3
    /// closes it, and stepFameBonus shows the same instance again.
    /// </summary>
    private ui.common.TouchScreen m_touch_screen;
    

    private enum STEP
    {
        START = 1,
        BONUS,
		FAME_BONUS,
        ARTHUR,
		FRIEND,
		UNLOCK,
		END,
	};

    public TeamBattleResultFunction()
    {
		// バトル後再遷移する場合を考え、破棄
		TSingleton<SaveDataMgr>.getInstance.deleteSaveData();
    }

	public override void release()
	{
		if (m_member_wnd != null) {
			GameObject.Destroy(m_member_wnd.gameObject);
			m_member_wnd = null;
		}
		base.release();
	}
	
	protected override bool _initialize()
    {
        ResultMgr.ResultData result_data = ResultMgr.Instance.res_data;

        if (result_data == null) {
            return false;
        }

        m_res_data = result_data as ResultMgr.TeamBattleResultData;

		// MemberWindow.
		UIMgr.create2DAsync("Result_Window01", Global.ANCHOR.C, Global.LAYER.N, (GameObject member_wnd_obj) => {
			if (member_wnd_obj == null) {
				return;
			}
			
			m_member_wnd = member_wnd_obj.GetComponent<ui.result.TeamBattleMemberWindow>();
		}, null);
		
		// ClearInfoSet.
		ui.result.ClearInfoSet.Instance.initialize(m_res_data);

        // BonusWindow.
        m_bonus_wnd.Initialize();
        m_bonus_wnd.setReward(m_res_data);
        m_bonus_wnd.gameObject.SetActive(false);

        // ArthurResultSet.
        ui.result.ArthurResultSet.Instance.initialize(m_res_data);

		// FameResultSet.
		ui.result.FameResultSet.Instance.initialize(m_res_data);

		if ( menu.Menu.Instance != null )
		{
			menu.Menu.Instance.title.SetTitle(menu.Title.ExplorePreparation_Result, true ) ;
		}
		return true;
    }

    protected override bool _run()
    {
		setMainStep ((int)STEP.START);
        return true;
    }

    protected override void _update()
    {
        switch ((STEP)getMainStep()) {
        case STEP.START:
            stepStart();
            break;
        case STEP.BONUS:
            stepBonus();
            break;
		case STEP.FAME_BONUS:
			stepFameBonus ();
			break;
        case STEP.ARTHUR:
            stepArthur();
            break;
		case STEP.FRIEND:
			stepFriend();
			break;
		case STEP.UNLOCK:
            stepUnlock();
            break;
        case STEP.END:
            stepEnd();
            break;
        }
    }

    void stepStart()
    {
        switch (getSubStep()) {
        case 0:
            // UI IN.
            ui.result.ClearInfoSet.Instance.uiInOut(true);
            ui.result.ArthurResultSet.Instance.uiInOut(true);

            setSubStep(1);
            break;
        case 1:
            // ARTHUR END.
            if (ui.result.ArthurResultSet.Instance.isAnimEnd()) {
                setMainStep((int)STEP.BONUS);
            }
            break;
        }
    }

    void stepBonus()
    {
        switch (getSubStep()) {
        case 0:
            // BONUS WINDOW OPEN.
            if (m_bonus_wnd.isValid()) {
                m_bonus_wnd.Open();
                setSubStep(1);
            }
            else {
				setMainStep((int)STEP.ARTHUR);
			}
            break;
        case 1:
            // 開くの待ち.
            if (!m_bonus_wnd.isOpen && !m_bonus_wnd.gameObject.activeSelf) {
                setSubStep(2);
            }
            break;
        case 2:
            // クローズは自分で行ってるのでテキトーに待つ.
            setMainStep((int)STEP.ARTHUR);
            break;
        }
    }

    void stepArthur()
    {
		// Runs on every frame of this step, so the title is reset to the result title while ARTHUR
		// is active.
		menu.Menu.Instance.title.SetTitle(menu.Title.ExplorePreparation_Result);
		switch (getSubStep()) {
		case 0:
			TSingleton<ScreenEffectMgr>.getInstance.wall();
			setSubStep(1);
			break;
		case 1:
			// Arthur END.
			if (ui.result.ArthurResultSet.Instance.isDirectionEnd()) {
				ui.result.NextBtn.Instance.uiInOut(true);

				TSingleton<ScreenEffectMgr>.getInstance.clearWall();
				// The touch screen is stored and made not to close itself, so it can be closed by
				// hand at sub-step 3 and reused by the fame bonus step.
				UIMgr.create2DAsync("Cmn_TouchScreen", Global.ANCHOR.RB, Global.LAYER.N_FX_TOP, (GameObject obj) => {
					if (obj == null) {
						return;
					}
					m_touch_screen = obj.GetComponent<ui.common.TouchScreen>();
					m_touch_screen.is_self_close = false;
					m_touch_screen.show();
				}, this);

				setSubStep(2);
			}
			else {
				ui.result.ArthurResultSet.Instance.updateDirection();
			}
			break;
		case 3:
			TSingleton<ScreenEffectMgr>.getInstance.wall();

			// 閉じる.
			m_touch_screen.close();
			ui.result.ClearInfoSet.Instance.uiInOut(false);
			ui.result.ArthurResultSet.Instance.uiInOut(false);
			ui.result.NextBtn.Instance.uiInOut(false);

			setSubStep(4);
			break;
		case 4:
			// 閉じたら次へ.
			if (ui.result.ArthurResultSet.Instance.isAnimEnd()) {
				// FAME_BONUS goes straight on to FRIEND when there is no fame bonus.
				setMainStep((int)STEP.FAME_BONUS);
			}
			break;
		}
    }

	void stepFameBonus()
	{
		switch ( getSubStep() ) {
		case 0:
			// When a bonus exists but the set is not yet initialized, the step stays at sub-step 0
			// and checks again on the next frame.
			if(ui.result.FameResultSet.Instance.isExistsBonus() ) {
				if(ui.result.FameResultSet.Instance.isInitialized() ) {
					TSingleton<ScreenEffectMgr>.getInstance.clearWall();
					menu.Menu.Instance.title.SetTitle(menu.Title.TeamBtFameBonus);
					ui.result.FameResultSet.Instance.open();
					setSubStep(1);
				}
			} else {
				setMainStep((int)STEP.FRIEND);
			}
			break;
		case 1:
			if (ui.result.FameResultSet.Instance.isDirectionEnd()) {
				ui.result.NextBtn.Instance.uiInOut(true);
				
				// Reuses the touch screen from ARTHUR when there is one; if two creations overlap,
				// the check at 664 destroys the later object so only one is kept.
				if(m_touch_screen==null) {
					UIMgr.create2DAsync("Cmn_TouchScreen", Global.ANCHOR.RB, Global.LAYER.N_FX_TOP, (GameObject obj) => {
						if (obj == null) {
							return;
						}	
						if( m_touch_screen!=null ) {
							GameObject.Destroy(obj);
							return;
						}
						m_touch_screen = obj.GetComponent<ui.common.TouchScreen>();
						m_touch_screen.is_self_close = false;
						m_touch_screen.show ();
					}, this);
				}else {
					m_touch_screen.is_self_close = false;
					m_touch_screen.show ();
				}
				setSubStep(2);
			} 
			break;
		// As in stepArthur, no case here moves sub-step 2 on to 3, so the step waits for another
		// caller to advance it.
		case 3:
			// 閉じたら次へ.
			m_touch_screen.close();
			ui.result.FameResultSet.Instance.close();
			ui.result.NextBtn.Instance.uiInOut(false);
			setMainStep((int)STEP.FRIEND);
			break;
		}
	}

	void stepFriend()
	{
		switch(getSubStep()) {
		case 0:
			// Stays at sub-step 0 until the async member window has been created.
			if(m_member_wnd!=null) {
				TSingleton<ScreenEffectMgr>.getInstance.clearWall();
				m_member_wnd.Open();
				setSubStep(1);
			}
			break;
		case 1:
			// 閉じるのを待っているだけ.
			if (!m_member_wnd.is_open) {
				setSubStep(2);
			}
			break;
		case 2: 
			setMainStep((int)STEP.UNLOCK);
			break;
		}
	}

    void stepUnlock()
    {
        switch (getSubStep()) {
        case 0:
            if (m_unlock_index >= m_res_data.unlock.info_list.Count) {
                setMainStep((int)STEP.END);
            }
            else {
                setSubStep(1);
            }
            break;
        case 1:
            // Manage unlockwindow.
            if (m_unlock_wnd != null && !m_unlock_wnd.gameObject.activeSelf) {
                ResultMgr.ResultData.UNLOCK.INFO info = m_res_data.unlock.info_list[m_unlock_index];
                switch (info.type) {
                case ResultMgr.ResultData.UNLOCK.TYPE.BATTLE:
                    m_unlock_wnd.SetTitleText(StrTable.format(StrTable.MAIN_ID.RESULT, 1, 3));
                    break;
                case ResultMgr.ResultData.UNLOCK.TYPE.STORY:
                    m_unlock_wnd.SetTitleText(StrTable.format(StrTable.MAIN_ID.RESULT, 1, 1));
                    break;
                }
                m_unlock_wnd.SetBodyText(info.msg);
                m_unlock_wnd.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.RESULT, 1, 0));
                m_unlock_wnd.onCenterButtonFunc += OnUnlockGo;
                TSingleton<ScreenEffectMgr>.getInstance.clearWall();
                m_unlock_wnd.Open();
                setSubStep(2);
            }
            break;
        case 2:
            if (!m_unlock_wnd.isOpen) {
                m_unlock_index++;
                setSubStep(0);
            }
            break;
        }
    }

    void stepEnd()
    {
        switch (getSubStep()) {
        case 0:
            // No case handles sub-step 1, so the next scene is requested only once.
            TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID(
				1, 
				0, 
				0, 
				scene.SimpleSceneMgr.RENDITION.DEFAULT
			);
            setSubStep(1);
            break;
        }
    }
}

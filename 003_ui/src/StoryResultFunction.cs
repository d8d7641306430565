/*
 * Runs the story result screen as a step machine that is advanced once per frame. _initialize
 * fills the shared result widgets from ResultMgr's StoryResultData, _run sets the first step, and
 * _update dispatches on the main step. The steps go START, BONUS, ARTHUR, UNLOCK, END, and each
 * uses sub-steps to wait for animations or windows before moving on. END returns to the story
 * scene.
 */
using UnityEngine;
using proto;

public class StoryResultFunction : ResultFunctionBase
{
	ResultMgr.StoryResultData m_res_data;

	private enum STEP
	{
		START = 1,
		BONUS,
		ARTHUR,
		UNLOCK,
		END,
	};

	public StoryResultFunction()
	{
	}

	protected override bool _initialize()
	{
		ResultMgr.ResultData result_data = ResultMgr.Instance.res_data;

		if (result_data == null) {
			return false;
		}

		m_res_data = result_data as ResultMgr.StoryResultData;

		// ClearInfoSet.
		ui.result.ClearInfoSet.Instance.initialize(m_res_data);

		// BonusWindow.
		m_bonus_wnd.Initialize();
		m_bonus_wnd.setReward(m_res_data);
		// Starts the bonus window hidden; stepBonus opens it only when isValid reports true, and
		// otherwise skips straight to ARTHUR.
		m_bonus_wnd.gameObject.SetActive(false);
		
		// ArthurResultSet.
		ui.result.ArthurResultSet.Instance.initialize(m_res_data);
		if (menu.Menu.Instance != null) {
			menu.Menu.Instance.title.SetTitle(menu.Title.ExplorePreparation_Result, true);
		}
		return true;
	}

	protected override bool _run()
	{
		setMainStep((int)STEP.START);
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
		case STEP.ARTHUR:
			stepArthur();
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
		switch (getSubStep()) {
		case 0:
			// The wall stays up while the direction plays and is cleared at the same moment the
			// next button and touch screen appear.
			TSingleton<ScreenEffectMgr>.getInstance.wall();
			setSubStep(1);
			break;
		// Nothing in this class sets sub-step 2 to 3, so the step waits at 2 until another caller
		// moves it on to the closing sub-step.
		case 1:
			// Arthur END.
			if (ui.result.ArthurResultSet.Instance.isDirectionEnd()) {
				ui.result.NextBtn.Instance.uiInOut(true);

				TSingleton<ScreenEffectMgr>.getInstance.clearWall();
				UIMgr.create2DAsync("Cmn_TouchScreen", Global.ANCHOR.RB, Global.LAYER.N, (GameObject obj) => {
					if (obj == null) {
						return;
					}
					ui.common.TouchScreen touch_screen = obj.GetComponent<ui.common.TouchScreen>();
					// The touch screen is left to delete itself and is not kept in a field, unlike
					// in the team battle result.
					touch_screen.is_auto_delete = true;
					touch_screen.show();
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
			ui.result.ClearInfoSet.Instance.uiInOut(false);
			ui.result.ArthurResultSet.Instance.uiInOut(false);
			ui.result.NextBtn.Instance.uiInOut(false);

			setSubStep(4);
			break;
		case 4:
			// 閉じたら次へ.
			if (ui.result.ArthurResultSet.Instance.isAnimEnd()) {
				setMainStep((int)STEP.UNLOCK);
			}
			break;
		}
	}

	void stepUnlock()
	{
		switch (getSubStep()) {
		case 0:
			// Walks through the unlock entries one at a time: sub-step 1 shows the entry at
			// m_unlock_index, and sub-step 2 waits for the window to close, increments the index
			// and returns to 0. With two entries the window opens twice, and then END runs.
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
			if(!m_unlock_wnd.isOpen) {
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
			// No case handles sub-step 1, so backStoryScene is called only once.
			TSingleton<StoryMgr>.getInstance.backStoryScene();
			setSubStep(1);
			break;
		}
	}
}

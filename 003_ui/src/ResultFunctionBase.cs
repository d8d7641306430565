using UnityEngine;

/// <summary>
/// Base of the result screens Result runs: creates the bonus and unlock windows, then the
/// subclass's _initialize; main/sub step counters; the next button moves a step waiting at sub
/// step 2 on to 3.
/// </summary>
public class ResultFunctionBase
{
	// StrTable RESULT 1,n texts of the unlock window.
	protected enum TEXT_ID
	{
		UNLOCK_OK = 0,
		UNLOCK_STORY_TITLE = 1,
		UNLOCK_BATTLE_TITLE = 3,
	}

	protected ui.cmn.CmnWindowBonus m_bonus_wnd;
	protected ui.cmn.CmnWindow06 m_unlock_wnd;
	protected int m_unlock_index;

	private int m_main_step;
	private int m_sub_step;
	private bool m_is_create_wnd;
	private bool m_is_initialized;

	public ResultFunctionBase()
	{
	}

	// Polled every frame until it returns true.
	public bool initialize()
	{
		if (m_is_initialized) {
			return true;
		}
		if (!m_is_create_wnd) {
			m_is_create_wnd = true;
			UIMgr.create2DAsync("Cmn_WindowBonus", Global.ANCHOR.C, Global.LAYER.N, (GameObject obj) => {
				if (obj != null) {
					m_bonus_wnd = obj.GetComponent<ui.cmn.CmnWindowBonus>();
				}
			}, this);
			UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N, (GameObject obj) => {
				if (obj != null) {
					m_unlock_wnd = obj.GetComponent<ui.cmn.CmnWindow06>();
					m_unlock_wnd.gameObject.SetActive(false);
				}
			}, this);
		}
		if (m_bonus_wnd == null || m_unlock_wnd == null) {
			return false;
		}
		m_is_initialized = _initialize();
		return m_is_initialized;
	}

	public bool run()
	{
		return _run();
	}

	public void update()
	{
		_update();
	}

	public virtual void release()
	{
		if (m_bonus_wnd != null) {
			GameObject.Destroy(m_bonus_wnd.gameObject);
			m_bonus_wnd = null;
		}
		if (m_unlock_wnd != null) {
			GameObject.Destroy(m_unlock_wnd.gameObject);
			m_unlock_wnd = null;
		}
	}

	// 次へ (next button / touch screen): a step waiting at sub step 2 goes on to 3.
	public void onNext()
	{
		if (getSubStep() == 2) {
			setSubStep(3);
		}
	}

	protected virtual bool _initialize()
	{
		return true;
	}

	protected virtual bool _run()
	{
		return true;
	}

	protected virtual void _update()
	{
	}

	// The sub step starts again at 0 with every main step.
	protected void setMainStep(int step)
	{
		m_main_step = step;
		m_sub_step = 0;
	}

	protected int getMainStep()
	{
		return m_main_step;
	}

	protected void setSubStep(int step)
	{
		m_sub_step = step;
	}

	protected int getSubStep()
	{
		return m_sub_step;
	}

	// 機能解放ウィンドウのボタン: closes the window; the step then moves to the next unlock.
	protected void OnUnlockGo()
	{
		m_unlock_wnd.onCenterButtonFunc -= OnUnlockGo;
		m_unlock_wnd.Close();
	}
}

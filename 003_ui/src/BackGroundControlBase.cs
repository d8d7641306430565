/// <summary>背景制御 基底</summary>
public class BackGroundControlBase : INSMonoBehaviour
{
	protected BackGroundControlManage m_bg_ctrl_mgr = null;
	/// <summary>
	/// Finds a BackGroundControlManage in the scene on first use and caches it; the search repeats
	/// on each access while none is found.
	/// </summary>
	protected BackGroundControlManage bg_ctrl_mgr
	{
		get
		{
			if (m_bg_ctrl_mgr == null)
			{
				m_bg_ctrl_mgr = UnityEngine.Object.FindObjectOfType<BackGroundControlManage>();
			}
			return m_bg_ctrl_mgr;
		}
	}

	/// <summary>初期化時処理</summary>
	protected virtual void Awake()
	{
		if (bg_ctrl_mgr != null)
		{
			// Entry ignores duplicates, so the manager's own scan in Start cannot add this twice.
			m_bg_ctrl_mgr.Entry(this);
		}
	}

	/// <summary>削除処理</summary>
	protected override void OnDestroy()
	{
		if (bg_ctrl_mgr != null)
		{
			m_bg_ctrl_mgr.Release(this);
		}

		base.OnDestroy();
	}

	/// <summary>背景更新</summary>
	/// <params name="vartical">垂直時の制御値</params>
	/// <params name="horizonal">水平時の制御値</params>
	public virtual void UpdateBackGround(float vartical, float horizonal) { }
}

/// <summary>
/// Drives registered background controls from touch drags while the scene's menu.Menu reports
/// closed, and eases them back to neutral when it opens. Update dispatches through a delegate array
/// indexed by UPDATE_TYPE, and ChangeUpdate switches state and runs the reset the new state needs.
/// The two clamped ratios are the shared state: the MenuClose handler adds drag to them and pushes
/// them to every entry, and the MenuOpening handler scales them to zero over restore_sec. Entering
/// MenuOpen zeroes them. Entries arrive from BackGroundControlBase.Awake and from a scene scan in
/// Start.
/// </summary>
public class BackGroundControlManage : INSMonoBehaviour
{
	[System.Serializable]
	private class RatioInfo
	{
		public float ratio = 0f;
		public float min = -1f;
		public float max = 1f;
		public UnityEngine.Vector2 input_ratio = UnityEngine.Vector2.one;

		/// <summary>値を範囲内に収める</summary>
		public void Clamp()
		{
			ratio = UnityEngine.Mathf.Clamp(ratio, min, max);
		}
	}

	private delegate void OnUpdateFunctions();

	/// <summary>
	/// Values double as indexes into the handler array; None (3) lies past its three slots, which
	/// is why Update returns before indexing when the state is None.
	/// </summary>
	private enum UPDATE_TYPE
	{
		MenuOpen,
		MenuClose,
		MenuOpening,
		None
	}

	private OnUpdateFunctions[] m_updateFunctions;
	private OnUpdateFunctions[] updateFunctions
	{
		get
		{
			if (m_updateFunctions == null)
			{// 登録されているグループ数分の空を作る
				m_updateFunctions = new OnUpdateFunctions[3];
				for (int i = 0; i < 3; ++i)
				{
					m_updateFunctions[i] = null;
				}
			}
	
			return m_updateFunctions;
		}
	}

	private UPDATE_TYPE update_type = UPDATE_TYPE.None;

	private InputMgr input_mgr
	{
		get { return TSingleton<InputMgr>.Instance; }
	}

	private UIRoot m_ui_root = null;
	private UIRoot ui_root
	{
		get
		{
			if (m_ui_root == null)
			{
				m_ui_root = UnityEngine.GameObject.FindObjectOfType<UIRoot>();
			}

			return m_ui_root;
		}
	}

	private float input_height
	{
		get
		{
			if (ui_root != null)
			{
				return m_ui_root.manualHeight;
			}
			return 0f;
		}
	}

	private menu.Menu m_get_menu = null;
	private menu.Menu get_menu
	{
		get
		{
			if (m_get_menu == null)
			{
				m_get_menu = UnityEngine.Object.FindObjectOfType<menu.Menu>();
			}
			return m_get_menu;
		}
	}

	/// <summary>背景制御実行リスト</summary>
	private System.Collections.Generic.List<BackGroundControlBase> entry_list =
		new System.Collections.Generic.List<BackGroundControlBase>();

	[UnityEngine.SerializeField] private RatioInfo vartical_ratio = null;
	[UnityEngine.SerializeField] private RatioInfo horizonal_ratio = null;

	/// <summary>レイアウトを戻す時間(秒)</summary>
	[UnityEngine.SerializeField] private float restore_sec = 0.2f;

	/// <summary>レイアウト更新時間</summary>
	private float m_update_time = 0f;

	void Awake()
	{
		entry_list.Clear();
		
		if (updateFunctions != null)
		{
			m_updateFunctions[(int)UPDATE_TYPE.MenuOpen]	= UpdateMenuOpen;
			m_updateFunctions[(int)UPDATE_TYPE.MenuClose]	= UpdateMenuClose;
			m_updateFunctions[(int)UPDATE_TYPE.MenuOpening]	= UpdateMenuOpening;
		}

		// Leaving the initial None state runs the MenuOpen reset in ChangeUpdate, zeroing both
		// ratios.
		ChangeUpdate(UPDATE_TYPE.MenuOpen);
	}

	/// <summary>初期化</summary>
	void Start()
	{
		BackGroundControlBase[] bg_base_list = UnityEngine.Object.FindObjectsOfType<BackGroundControlBase>();
		if (bg_base_list != null)
		{
			foreach (BackGroundControlBase bg_base in bg_base_list)
			{
				// Picks up controls whose Awake ran before this manager could be found.
				Entry(bg_base);
			}
		}
	}

	void Update()
	{
		if(m_updateFunctions == null) { return; }
		if(update_type == UPDATE_TYPE.None) { return; }
		if(m_updateFunctions[(int)update_type] == null) { return; }
		
		m_updateFunctions[(int)update_type].Invoke();
	}

	/// <summary>背景制御 基底の登録</summary>
	public void Entry(BackGroundControlBase ctrl_base)
	{
		if (ctrl_base != null && !entry_list.Contains(ctrl_base))
		{
			entry_list.Add(ctrl_base);
		}
	}

	/// <summary>背景制御 基底の登録解除</summary>
	public void Release(BackGroundControlBase ctrl_base)
	{
		if (ctrl_base != null && entry_list.Contains(ctrl_base))
		{
			entry_list.Remove(ctrl_base);
		}
	}

	/// <summary>背景制御(メニューが開かれるまで実行)</summary>
	private void UpdateMenuOpen()
	{
		// Waits for a menu that reports closed; with no menu.Menu in the scene this state never
		// changes and entries are never updated.
		if (get_menu != null && !get_menu.is_open)
		{
			ChangeUpdate(UPDATE_TYPE.MenuClose);
		}
	}

	/// <summary>背景制御(メニューが開いて制御実行)</summary>
	private void UpdateMenuClose()
	{
		// タッチ移動分を加算
		if (input_mgr != null)
		{
			if (input_mgr.isPress() == true)
			{// タッチ時
				float ui_height = input_height;
				// A missing UIRoot yields height 0, which skips the drag instead of dividing by
				// zero.
				if (ui_height > 0)
				{
					UnityEngine.Vector2 move = input_mgr.getMove(0);
	
					// Both axes are normalised by the UI height, e.g. manualHeight 1280 and move.y
					// 64 add 0.05 times input_ratio.x to the vertical ratio.
					vartical_ratio.ratio += (move.y / ui_height) * vartical_ratio.input_ratio.x;
					horizonal_ratio.ratio += (move.x / ui_height) * horizonal_ratio.input_ratio.y;
	
					vartical_ratio.Clamp();
					horizonal_ratio.Clamp();
	
					// 背景制御
					foreach (BackGroundControlBase ctrl in entry_list)
					{
						ctrl.UpdateBackGround(vartical_ratio.ratio, horizonal_ratio.ratio);
					}
				}
			}
		}

		// A missing or open menu starts the return; the accumulated ratios are kept so the easing
		// starts from them.
		if (get_menu == null || get_menu.is_open)
		{
			ChangeUpdate(UPDATE_TYPE.MenuOpening);
		}
	}

	/// <summary>背景制御(基準の位置に戻る間は、制御を行わない)</summary>
	private void UpdateMenuOpening()
	{
		if (get_menu != null && !get_menu.is_open)
		{
			// Closing mid-return resumes dragging from the stored, unscaled ratios, because
			// switching to MenuClose resets nothing.
			ChangeUpdate(UPDATE_TYPE.MenuClose);
			return;
		}

		m_update_time -= UnityEngine.Time.deltaTime;
		if (m_update_time <= 0f)
		{
			m_update_time = 0f;
			ChangeUpdate(UPDATE_TYPE.MenuOpen);
		}

		float ratio = 0f;
		if (restore_sec > 0f)
		{
			// Linear fade from 1 to 0, e.g. restore_sec 0.2 with 0.05 s elapsed leaves 0.15, so a
			// vertical ratio of 0.4 is sent as 0.3; on the last frame entries receive 0 after the
			// stored ratios were already zeroed.
			ratio = m_update_time / restore_sec;
		}

		foreach (BackGroundControlBase ctrl in entry_list)
		{
			ctrl.UpdateBackGround(vartical_ratio.ratio * ratio, horizonal_ratio.ratio * ratio);
		}
	}

	/// <summary>背景制御の更新変更</summary>
	/// <params name="type">更新変更タイプ</params>
	private void ChangeUpdate(UPDATE_TYPE type)
	{
		// Calls with the current type do nothing, so the resets below run once per transition.
		if (update_type == type)
		{
			return;
		}
		update_type = type;

		switch (update_type)
		{
		case UPDATE_TYPE.MenuOpen:
			vartical_ratio.ratio = 0f;
			horizonal_ratio.ratio = 0f;
			break;

		case UPDATE_TYPE.MenuOpening:
			m_update_time = restore_sec;
			break;
		}
	}
}

/*
 * Shows one card's detail window: a card icon, a status page or a profile page, a lock toggle,
 * voice playback, an enlarged image and side buttons. Callers load a card with setParam or
 * setParamFromCardID and then call openWindow, which works only while the window is hidden.
 * Opening plays an in animation on every CardInfo_InOut in the scene, and each one reports back to
 * openCallback. When all have reported, the state becomes Show, which is the only state in which
 * button handlers act. closeWindow runs the optional veto, queues the close callback and plays the
 * out animations; the last closeCallback moves the state to Hide, which runs the queued callbacks.
 * Buttons are wired by setting the target and function-name string on UIButtonMessage, and these
 * are re-pointed as the page, lock and voice states change.
 */
using System.Collections.Generic;
using UnityEngine;
using proto;
using ui;
using ui.cmn;
using ui.common;

public class CardDetail : TSceneBaseBehaviourSingleton<CardDetail>
{
	/// <summary>
	/// Picks what openWindow does with btn_again: None hides it, Ok shows the OK sprite and wires
	/// the button to closeWindow, and GachaAgain shows the gacha sprite and wires it to gachaAgain.
	/// </summary>
	public enum DecisionButtonType
	{
		None = 0,
		Ok,
		GachaAgain
	}

	/// <summary>
	/// Picks only the back button's visibility and sprite in openWindow. Every visible variant
	/// still calls closeWindow, because prepBackBtn always wires that method.
	/// </summary>
	public enum BackButtonType
	{
		None = 0,
		Return,
		Close,
		Next
	}

	/// <summary>
	/// Records which of the two pages is showing, so afterSetParam can restore that page after new
	/// card data is loaded.
	/// </summary>
	private enum STAT_PHASE
	{
		STATUS,
		PROFILE
	}

	/// <summary>
	/// Lock state read from the card at load. afterSetParam uses it to decide whether the lock
	/// button starts wired to lock or to unlock.
	/// </summary>
	private enum LOCK_PHASE
	{
		LOCK,
		UNLOCK
	}

	/// <summary>
	/// Window life cycle: Hide, then In (opening animations), then Show (input accepted), then Out
	/// (closing animations), then back to Hide. None is only the value held before Start calls
	/// initWindow.
	/// </summary>
	private enum UPDATE_TYPE
	{
		Hide,
		In,
		Show,
		Out,
		None
	}

	//--- public params ---
	public bool is_hide
	{
		// openWindow refuses to run unless this is true, so an open requested during an animation
		// or while the window is shown is ignored.
		get { return (update_type == UPDATE_TYPE.Hide); }
	}

	//--- private params ---
	private CardInfo_InOut[] m_inout_list = null;
	/// <summary>
	/// Found once across the whole scene, not only under this object, and then cached. Its length
	/// is the number of animation reports that openCallback and closeCallback wait for.
	/// </summary>
	private CardInfo_InOut[] inout_list
	{
		get
		{
			if (m_inout_list == null)
			{
				m_inout_list = FindObjectsOfType(typeof(CardInfo_InOut)) as CardInfo_InOut[];
			}
			return m_inout_list;
		}
	}
	/// <summary>
	/// Changed through ChangeUpdate so that the exit and entry actions run. The exception is
	/// initWindow, which sets Hide directly.
	/// </summary>
	private UPDATE_TYPE update_type = UPDATE_TYPE.None;
	/// <summary>
	/// Created on each openWindow call when a CardInfo is loaded. Lock and unlock requests are sent
	/// through it, and while it is null those buttons do nothing.
	/// </summary>
	private CardInfo_Protect card_protect = null;
	private STAT_PHASE mStat_phase;
	private LOCK_PHASE mLock_phase = LOCK_PHASE.UNLOCK;

	[SerializeField]
	private GameObject btn_back = null;
	private UIButtonMessage m_btn_back_message = null;
	/// <summary>
	/// Cached on first use. While btn_back is unassigned or has no such child, it stays null and
	/// the lookup is repeated on each access; the other button getters below follow the same rule.
	/// </summary>
	private UIButtonMessage btn_back_message
	{
		get
		{
			if (m_btn_back_message == null && btn_back != null)
			{
				m_btn_back_message = btn_back.GetComponentInChildren<UIButtonMessage>();
			}
			return m_btn_back_message;
		}
	}
	private UISprite m_btn_back_sprite = null;
	private UISprite btn_back_sprite
	{
		get
		{
			if (m_btn_back_sprite == null && btn_back != null)
			{
				m_btn_back_sprite = btn_back.GetComponentInChildren<UISprite>();
			}
			return m_btn_back_sprite;
		}
	}

	[SerializeField]
	private GameObject btn_profile_status = null;
	private UIButtonMessage m_btn_profile_status_message = null;
	private UIButtonMessage btn_profile_status_message
	{
		get
		{
			if (m_btn_profile_status_message == null && btn_profile_status != null)
			{
				m_btn_profile_status_message = btn_profile_status.GetComponentInChildren<UIButtonMessage>();
			}
			return m_btn_profile_status_message;
		}
	}
	private UISprite m_btn_profile_status_sprite = null;
	private UISprite btn_profile_status_sprite
	{
		get
		{
			if (m_btn_profile_status_sprite == null && btn_profile_status != null)
			{
				m_btn_profile_status_sprite = btn_profile_status.GetComponentInChildren<UISprite>();
			}
			return m_btn_profile_status_sprite;
		}
	}

	[SerializeField]
	private GameObject btn_lock = null;
	private UIButtonMessage m_btn_lock_message = null;
	private UIButtonMessage btn_lock_message
	{
		get
		{
			if (m_btn_lock_message == null && btn_lock != null)
			{
				m_btn_lock_message = btn_lock.GetComponentInChildren<UIButtonMessage>();
			}
			return m_btn_lock_message;
		}
	}
	private UISprite m_btn_lock_sprite = null;
	private UISprite btn_lock_sprite
	{
		get
		{
			if (m_btn_lock_sprite == null && btn_lock != null)
			{
				m_btn_lock_sprite = btn_lock.GetComponentInChildren<UISprite>();
			}
			return m_btn_lock_sprite;
		}
	}

	[SerializeField]
	private GameObject btn_again = null;
	/// <summary>
	/// Unlike the other buttons, these two are assigned in the inspector. prepAgainBtn and
	/// prepDecisionBtn use them directly.
	/// </summary>
	[SerializeField]
	private UIButtonMessage m_btn_again_message = null;
	[SerializeField]
	private UISprite m_btn_again_sprite = null;

	private CardInfo_Status m_card_status = null;
	private CardInfo_Status card_status
	{
		get
		{
			if (m_card_status == null && card_status_window != null)
			{
				// FindChild looks only at direct children named Status, so the status component
				// must sit directly under the status window.
				Transform status = card_status_window.transform.FindChild("Status");
				if (status != null)
				{
					m_card_status = status.gameObject.GetComponent<CardInfo_Status>();
				}
			}
			return m_card_status;
		}
	}

	private CardInfo_Profile m_card_profile = null;
	/// <summary>
	/// The component is added at run time to the clip item named ListItem01 rather than found
	/// there. The cache keeps a second copy from being added on later accesses; if no item matches,
	/// it stays null and the search repeats.
	/// </summary>
	private CardInfo_Profile card_profile
	{
		get
		{
			if (m_card_profile == null && card_profile_cliplist != null)
			{
				ui.common.CtrlClipItem[] ctrl_list = m_card_profile_cliplist.GetComponentsInChildren<ui.common.CtrlClipItem>();
				foreach (ui.common.CtrlClipItem item in ctrl_list)
				{
					if (item.gameObject.name.CompareTo("ListItem01") == 0)
					{
						m_card_profile = item.gameObject.AddComponent<CardInfo_Profile>();
						break;
					}
				}
			}
			return m_card_profile;
		}
	}

	private CardInfo_Author_Voicer m_author_voicer = null;
	/// <summary>
	/// Same pattern as card_profile, but added to ListItem02.
	/// </summary>
	private CardInfo_Author_Voicer author_voicer
	{
		get
		{
			if (m_author_voicer == null && card_profile_cliplist != null)
			{
				ui.common.CtrlClipItem[] ctrl_list = m_card_profile_cliplist.GetComponentsInChildren<ui.common.CtrlClipItem>();
				foreach (ui.common.CtrlClipItem item in ctrl_list)
				{
					if (item.gameObject.name.CompareTo("ListItem02") == 0)
					{
						m_author_voicer = item.gameObject.AddComponent<CardInfo_Author_Voicer>();
						break;
					}
				}
			}
			return m_author_voicer;
		}
	}

	private CardInfo_Background m_card_background = null;
	/// <summary>
	/// Same pattern as card_profile, but added to ListItem03.
	/// </summary>
	private CardInfo_Background card_background
	{
		get
		{
			if (m_card_background == null && card_profile_cliplist != null)
			{
				ui.common.CtrlClipItem[] ctrl_list = m_card_profile_cliplist.GetComponentsInChildren<ui.common.CtrlClipItem>();
				foreach (ui.common.CtrlClipItem item in ctrl_list)
				{
					if (item.gameObject.name.CompareTo("ListItem03") == 0)
					{
						m_card_background = item.gameObject.AddComponent<CardInfo_Background>();
						break;
					}
				}
			}
			return m_card_background;
		}
	}

	/// <summary>
	/// Filled only by the asynchronous load started in Awake. Until that load finishes, card_icon
	/// and card_btn_message are null.
	/// </summary>
	private GameObject m_card_ui = null;
	private GameObject card_ui
	{
		get { return m_card_ui; }
	}
	private CardIcon10_00 m_card_icon = null;
	private CardIcon10_00 card_icon
	{
		get
		{
			if (m_card_icon == null && card_ui != null)
			{
				m_card_icon = card_ui.GetComponentInChildren<CardIcon10_00>();
			}
			return m_card_icon;
		}
	}
	private UIButtonMessage m_card_btn_message = null;
	private UIButtonMessage card_btn_message
	{
		get
		{
			if (m_card_btn_message == null && card_ui != null)
			{
				// Adds the click target to the card object itself. Caching it means only one
				// UIButtonMessage is ever added.
				m_card_btn_message = card_ui.AddComponent<UIButtonMessage>();
			}
			return m_card_btn_message;
		}
	}

	private WidgetChildColorChange m_window_color_change = null;
	private WidgetChildColorChange window_color_change
	{
		get
		{
			if (m_window_color_change == null && card_info_window != null)
			{
				m_window_color_change = card_info_window.GetComponent<WidgetChildColorChange>();
			}
			return m_window_color_change;
		}
	}

	/// <summary>
	/// Not called directly: closeWindow copies it into close_callback_list, and ChangeUpdate runs
	/// that list when the state leaves Out.
	/// </summary>
	private System.Action window_close_callback = null;
	//SetCallback
	public System.Action set_window_close_callback { set { window_close_callback = value; } }

	private System.Action gacha_again_callback = null;
	//SetCallback
	public System.Action set_gacha_again_callback { set { gacha_again_callback = value; } }

	/// <summary>
	/// Holds the close callbacks queued for the current close. ChangeUpdate clears it after running
	/// them, so each callback fires once per close.
	/// </summary>
	private List<System.Action> close_callback_list = new List<System.Action>();

	/// <summary>
	/// Raised once after every in animation has reported, just before the state switches to Show.
	/// </summary>
	public event System.Action window_open_end_callback = null;
	/// <summary>
	/// Veto before closing: if it returns false, closeWindow stops. With several handlers, a
	/// multicast Func gives only the last handler's return value.
	/// </summary>
	public event System.Func<bool> window_prev_close_callback = null;

	/// <summary>
	/// Counts the animation reports for the current open or close. It is reset to 0 each time In or
	/// Out is entered.
	/// </summary>
	private int inout_callback_num = 0;

	private proto.CardInfo mCardInfo = null;
	public proto.CardInfo card_info { get { return (mCardInfo); } }

	/// <summary>
	/// Set only by setParam. setParamFromCardID leaves these at their previous values.
	/// </summary>
	public ARTHUR_TYPE openArthurType { get; private set; }
	public JOB_TYPE openJobType { get; private set; }

	[SerializeField]
	private GameObject card_info_window = null;
	private GameObject m_card_status_window = null;
	private GameObject card_status_window
	{
		get
		{
			if (m_card_status_window == null && card_info_window != null)
			{
				Transform status = card_info_window.transform.FindChild("Anm_Card/CardInfo_Status");
				if (status != null)
				{
					m_card_status_window = status.gameObject;
				}
			}
			return m_card_status_window;
		}
	}
	private GameObject m_card_profile_window = null;
	private GameObject card_profile_window
	{
		get
		{
			if (m_card_profile_window == null && card_info_window != null)
			{
				Transform profile = card_info_window.transform.FindChild("Anm_Card/CardInfo_Profile");
				if (profile != null)
				{
					m_card_profile_window = profile.gameObject;
				}
			}
			return m_card_profile_window;
		}
	}
	private Transform m_card_profile_cliplist = null;
	private Transform card_profile_cliplist
	{
		get
		{
			if (m_card_profile_cliplist == null && card_profile_window != null)
			{
				// Reads the backing field directly, which is safe because the card_profile_window
				// getter in the condition has just filled it.
				Transform clip = m_card_profile_window.transform.FindChild("ClipList");
				if (clip != null)
				{
					m_card_profile_cliplist = clip;
				}
			}
			return m_card_profile_cliplist;
		}
	}
	private Transform m_card_link = null;
	private Transform card_link
	{
		get
		{
			if (m_card_link == null && card_info_window != null)
			{
				m_card_link = card_info_window.transform.FindChild("Anm_Card/Link_Card");
			}
			return m_card_link;
		}
	}
	[SerializeField]
	private GameObject card_image = null;
	private CardImage_Enlarged m_card_image_enlarged = null;
	private CardImage_Enlarged card_image_enlarged
	{
		get
		{
			if (m_card_image_enlarged == null && card_image != null)
			{
				m_card_image_enlarged = card_image.GetComponent<CardImage_Enlarged>();
			}
			return m_card_image_enlarged;
		}
	}

	[SerializeField]
	private UI_InOut card_filter_inout = null;

	[SerializeField]
	private UISprite m_rarity_sprite = null;

	[SerializeField]
	private CardStatusInfoDisplay statusInfoDisp = null;

	private Transform m_play_button = null;
	private Transform play_button
	{
		get
		{
			if (m_play_button == null)
			{
				// Looked up under the status page, so the voice button is visible only while that
				// page is active.
				m_play_button = card_info_window.transform.FindChild("Anm_Card/CardInfo_Status/VoiceBtn");
			}
			return m_play_button;
		}
	}
	private UIButtonMessage m_play_button_message = null;
	private UIButtonMessage play_button_message
	{
		get
		{
			if (m_play_button_message == null && play_button != null)
			{
				m_play_button_message = m_play_button.GetComponent<UIButtonMessage>();
			}
			return m_play_button_message;
		}
	}
	private UISprite m_play_button_sprite = null;
	private UISprite play_button_sprite
	{
		get
		{
			if (m_play_button_sprite == null && play_button != null)
			{
				m_play_button_sprite = m_play_button.GetComponentInChildren<UISprite>();
			}
			return m_play_button_sprite;
		}
	}

	private UILabel m_label_loy = null;
	private UILabel label_loy
	{
		get
		{
			if (m_label_loy == null)
			{
				Transform loy = card_info_window.transform.FindChild("Anm_Card/Label_LoyNum");
				if (loy != null)
				{
					m_label_loy = loy.GetComponent<UILabel>();
				}
			}
			return m_label_loy;
		}
	}
	private UISprite[] m_loy_gauges = null;
	private UISprite[] loy_gauges
	{
		get
		{
			if (m_loy_gauges == null)
			{
				Transform loy = card_info_window.transform.FindChild("Anm_Card/Anm_LoyGage");
				if (loy != null)
				{
					m_loy_gauges = loy.GetComponentsInChildren<UISprite>();
				}
			}
			return m_loy_gauges;
		}
	}

	/// <summary>
	/// Animation variant index, passed unchanged to every CardInfo_InOut when the window opens.
	/// </summary>
	private int open_animation_idx = 0;

	/// <summary>
	/// Taken from the profile after setProfileParam and then added to the author/voicer and
	/// background items. For this reason setProfileParam must run before the other two. If the
	/// profile step fails, the previous value stays.
	/// </summary>
	private float add_height = 0;

	/// <summary>
	/// Keeps the most recent message belt so that a new belt replaces it, and so OnDestroy can
	/// remove it.
	/// </summary>
	private GameObject belt_window_obj = null;

	//--- Function ---
	protected override void Awake()
	{
		base.Awake();

		// Creates the battle plugin manager in TEAMBATTLE mode only if none exists. OnDestroy
		// releases it.
		if (TSingleton<battle.BattlePluginMgr>.getInstance == null)
		{
			TSingleton<battle.BattlePluginMgr>.Instance.initialize(BATTLE5_MODE.TEAMBATTLE);
		}
		// Loads the card prefab asynchronously under card_link. The callback stores it, removes
		// its own WidgetChildColorChange, and wires the card click to enlargedCard. Until then
		// setCardParam returns false.
		UIMgr.create2DAsync("Card/Card10_00", card_link, (obj) =>
			{
				m_card_ui = obj;
				if (m_card_ui != null)
				{
					WidgetChildColorChange wccc = m_card_ui.GetComponent<WidgetChildColorChange>();
					if (wccc != null)
					{
						Destroy(wccc);
					}
					prepCardIcon();
				}
			}, this);

		// Binds the card voice CPK files for playback. OnDestroy unbinds the same list.
		if (ServiceLocator<SoundMgr>.getInstance != null)
		{
			ServiceLocator<SoundMgr>.getInstance.bindCpkFiles(TSingleton<CpkFileDataContainer>.getInstance.getCpkFileNameList(CpkFileType.CARD_VOICE));
		}
	}

	protected override void Start()
	{
		base.Start();

		string main_path = "05_Image_Assets/bg/Bg_CardInfo00";
		string full_path = "CardInfo_Window/Anm_Card/Bg_CardInfo00";
		// Loads the window background asynchronously onto the named object path inside this scene.
		TextureMgr.loadAsyncSceneBg(main_path, full_path, this);

		if (card_filter_inout != null)
		{
			// The filter starts hidden; cardFilterIn activates it again on demand.
			card_filter_inout.gameObject.SetActive(false);
		}
		if (card_image_enlarged != null)
		{
			m_card_image_enlarged.HideImage();
		}
		if (TSingleton<CardDataContainer>.getInstance != null)
		{
			TSingleton<CardDataContainer>.Instance.initialize(null);
		}
		if (TSingleton<SkillDataContainer>.getInstance != null)
		{
			TSingleton<SkillDataContainer>.Instance.initialize(null);
		}
		// Moves the state to Hide, so openWindow accepts calls only after Start has run.
		initWindow();
	}

	protected override void Update()
	{
		base.Update();
		if (voice_data != null)
		{
			// Polls the playing voice each frame. When it ends or becomes invalid, stopVoice
			// releases it and wires the button back to play.
			if (!voice_data.isValid() || voice_data.isEnd())
			{
				stopVoice();
			}
		}
	}

	protected override void OnDestroy()
	{
		if (card_protect != null)
		{
			Destroy(card_protect.gameObject);
		}
		if (m_card_ui != null)
		{
			UnityEngine.Object.Destroy(m_card_ui);
			m_card_ui = null;
		}

		if (belt_window_obj != null)
		{
			UnityEngine.Object.Destroy(belt_window_obj);
			belt_window_obj = null;
		}

		// Deletes the enlarged-image manager service together with this window.
		ServiceLocator<CardEnlargedImageMgr>.delete();

		if (ServiceLocator<SoundMgr>.getInstance != null)
		{
			foreach (string cpk in TSingleton<CpkFileDataContainer>.getInstance.getCpkFileNameList(CpkFileType.CARD_VOICE))
			{
				ServiceLocator<SoundMgr>.getInstance.unbindCpkFile(cpk);
			}
		}

		if (TSingleton<battle.BattlePluginMgr>.getInstance != null)
		{
			TSingleton<battle.BattlePluginMgr>.getInstance.release();
		}

		base.OnDestroy();
	}

	/// <summary>
	/// Does nothing if the state is unchanged, so repeated calls do not restart animations or
	/// re-run callbacks. Otherwise it runs the exit actions of the old state, stores the new state,
	/// and then runs its entry actions.
	/// </summary>
	private void ChangeUpdate(UPDATE_TYPE type)
	{
		if (update_type == type)
		{
			return;
		}

		switch (update_type)
		{
		case UPDATE_TYPE.Out:
			// These callbacks run before update_type is changed, so during them the state still
			// reads Out. A callback that calls openWindow at this point is therefore refused,
			// because is_hide is false.
			foreach (System.Action item in close_callback_list)
			{
				item();
			}
			close_callback_list.Clear();
			break;
		}

		update_type = type;

		switch (update_type)
		{
		case UPDATE_TYPE.In:
			// Each item calls openCallback once when its animation ends. For example, with three
			// CardInfo_InOut objects the third report moves the state to Show.
			inout_callback_num = 0;
			if (inout_list != null)
			{
				foreach (CardInfo_InOut item in m_inout_list)
				{
					item.ChangeInOutWithIndex(UI_InOut.ANIMATION.In, open_animation_idx, openCallback);
				}
				if (window_color_change != null)
				{
					m_window_color_change.updateWidgetList(true);
				}
			}
			else
			{
				openCallback();
			}
			break;
		case UPDATE_TYPE.Out:
			// The color change list is updated before the out animations start, while on open it
			// is updated after they are started.
			inout_callback_num = 0;
			if (inout_list != null)
			{
				if (window_color_change != null)
				{
					m_window_color_change.updateWidgetList(true);
				}
				foreach (CardInfo_InOut item in m_inout_list)
				{
					item.ChangeInOut(UI_InOut.ANIMATION.Out, closeCallback);
				}
			}
			else
			{
				closeCallback();
			}
			break;
		}
	}

	//--- SetParams ---
	public void initWindow()
	{
		// Sets Hide directly instead of using ChangeUpdate, so no queued close callbacks run here.
		belt_window_obj = null;
		setInOutActive(false);
		update_type = UPDATE_TYPE.Hide;
	}

	private void setInOutActive(bool is_active)
	{
		if (inout_list != null)
		{
			foreach (CardInfo_InOut item in m_inout_list)
			{
				item.gameObject.SetActive(is_active);
			}
		}
	}

	private void setStatusActive(bool is_active)
	{
		if (card_status_window != null)
		{
			card_status_window.SetActive(is_active);
		}
	}

	private void setProfileActive(bool is_active)
	{
		if (card_profile_window != null)
		{
			card_profile_window.SetActive(is_active);
		}
	}

	/// <summary>
	/// Everything is switched on first, because the lazy lookups use GetComponentsInChildren, which
	/// skips inactive objects. afterSetParam then sets the final visibility.
	/// </summary>
	public void setParam(CardInfo cinfo, bool is_new = false, ARTHUR_TYPE arthur_type = ARTHUR_TYPE.NULL, JOB_TYPE job_type = JOB_TYPE.NULL)
	{
		mCardInfo = cinfo;
		openArthurType = arthur_type;
		openJobType = job_type;

		setInOutActive(true);
		setStatusActive(true);
		setProfileActive(true);

		setCardParam(cinfo, is_new);
		statusInfoDisp.SetCardStatus(cinfo, openArthurType, openJobType);
		setStatusParam(cinfo, openArthurType);
		setProfileParam(cinfo.cardid, cinfo.love);
		setAuthorVoicerParam(cinfo.cardid);
		setBackgroundParam(cinfo.cardid);
		// Only a value of 1 counts as locked; any other value starts the button in lock mode.
		mLock_phase = ((cinfo.is_lock == 1) ? LOCK_PHASE.LOCK : LOCK_PHASE.UNLOCK);

		afterSetParam();	
	}

	/// <summary>
	/// Loads a card without a CardInfo. As a result, lock and unlock return early, openWindow
	/// creates no CardInfo_Protect, and the profile is given 0 for love.
	/// </summary>
	public void setParamFromCardID(int cardid, bool is_new = false)
	{
		mCardInfo = null;

		setInOutActive(true);
		setStatusActive(true);
		setProfileActive(true);

		setCardParamFromCardID(cardid, is_new);
		statusInfoDisp.SetCardStatus(cardid);
		setStatusParamFromCardID(cardid);
		setProfileParam(cardid, 0);
		setAuthorVoicerParam(cardid);
		setBackgroundParam(cardid);
		mLock_phase = LOCK_PHASE.UNLOCK;

		afterSetParam();
	}

	/// <summary>
	/// The clip list is recalculated only after all three profile items have applied their heights,
	/// then its scroll position is reset.
	/// </summary>
	private void afterSetParam()
	{
		setCtrlClip();
		resetCtrlClipPos();

		prepProfileBtn();
		switch (mLock_phase)
		{
		case LOCK_PHASE.LOCK:
			prepUnLockBtn();
			break;
		case LOCK_PHASE.UNLOCK:
			prepLockBtn();
			break;
		}
		prepBackBtn();

		// In/out objects stay active only while the window isn't hidden. The visible page follows
		// mStat_phase.
		setInOutActive(!is_hide);
		setStatusActive(mStat_phase == STAT_PHASE.STATUS);
		setProfileActive(mStat_phase == STAT_PHASE.PROFILE);
	}

	public bool openWindow(DecisionButtonType button_type = DecisionButtonType.None
		, bool use_protect_btn = true
		, int open_anim_idx = 0
		, BackButtonType return_btn_type = BackButtonType.Return
		)
	{
		// Returns false while open or animating. Returns true once the in animation has been
		// started, which is before the window reaches Show.
		if (!is_hide) { return (false); }

		open_animation_idx = open_anim_idx;

		if (btn_again != null)
		{
			switch (button_type)
			{
			case DecisionButtonType.None:
				btn_again.SetActive(false);
				break;
			case DecisionButtonType.Ok:
				btn_again.SetActive(true);
				m_btn_again_sprite.spriteName = "SideBtn_Ok_10";
				prepDecisionBtn();
				break;
			case DecisionButtonType.GachaAgain:
				btn_again.SetActive(true);
				m_btn_again_sprite.spriteName = "SideBtn_GachaAgain_00";
				prepAgainBtn();
				break;
			}
		}
		if (btn_lock != null)
		{
			// Shown only when requested and the card isn't stackable. m_is_stack comes from the
			// last setCardParam, so the card must be loaded before openWindow for this to match
			// it.
			btn_lock.SetActive(use_protect_btn && !m_is_stack);
		}
		// Depends on the back button's sprite being found; without it, btn_back is left as it was.
		if (btn_back_sprite != null)
		{
			switch (return_btn_type)
			{
			case BackButtonType.None:
				btn_back.SetActive(false);
				break;
			case BackButtonType.Return:
				btn_back.SetActive(true);
				btn_back_sprite.spriteName = "SideBtn_Back_00";
				break;
			case BackButtonType.Close:
				btn_back.SetActive(true);
				btn_back_sprite.spriteName = "SideBtn_Close_00";
				break;
			case BackButtonType.Next:
				btn_back.SetActive(true);
				btn_back_sprite.spriteName = "SideBtn_Next_00";
				break;
			}
		}

		// Every open starts on the status page, whatever page was shown before.
		showStatus();

		// The previous CardInfo_Protect is destroyed and a new one is built for the CardInfo
		// loaded now, so lock requests go for the card currently shown.
		if (card_protect != null)
		{
			GameObject.Destroy(card_protect);
			card_protect = null;
		}
		if (mCardInfo != null)
		{
			card_protect = gameObject.AddComponent<CardInfo_Protect>();
			if (card_protect != null)
			{
				card_protect.Init(mCardInfo);
			}
		}

		ChangeUpdate(UPDATE_TYPE.In);

		return (true);
	}

	bool m_is_stack = false;

	private bool setCardParam(CardInfo cinfo, bool is_new)
	{
		// Without the icon, the card UI object is destroyed. card_icon then stays null for later
		// loads, because its lookup needs card_ui.
		if (card_icon == null)
		{
			if (m_card_ui != null)
			{
				Destroy(m_card_ui);
				m_card_ui = null;
			}

			return (false);
		}

		m_card_icon.setDataFromCardInfo(cinfo);

		m_card_icon.setNewIconVisibleForCardInfoWindow(is_new);

		if (card_image_enlarged != null)
		{
			m_card_image_enlarged.setCardID(cinfo.cardid);
		}

		var cardData = TSingleton<CardDataContainer>.getInstance.getCardCsvData(cinfo.cardid);

		// d2 pads to two digits, so rarity 3 gives "CardInfo_Rarity_03".
		m_rarity_sprite.spriteName = string.Format("CardInfo_Rarity_{0:d2}", cardData.rarity);

		// Any is_stack value of 1 or more marks the card stackable, which hides the lock button in
		// openWindow.
		m_is_stack = (cardData.is_stack >= 1);

		setVoiceData(cardData);

		return (true);
	}

	private bool setCardParamFromCardID(int cardid, bool is_new)
	{
		if (card_icon == null)
		{
			if (m_card_ui != null)
			{
				Destroy(m_card_ui);
				m_card_ui = null;
			}

			return (false);
		}

		m_card_icon.setDataFromID(cardid);

		m_card_icon.setNewIconVisibleForCardInfoWindow(is_new);

		if (card_image_enlarged != null)
		{
			m_card_image_enlarged.setCardID(cardid);
		}

		var cardData = TSingleton<CardDataContainer>.getInstance.getCardCsvData(cardid);

		m_rarity_sprite.spriteName = string.Format("CardInfo_Rarity_{0:d2}", cardData.rarity);

		m_is_stack = (cardData.is_stack >= 1);

		setVoiceData(cardData);

		return (true);
	}

	public bool setStatusParam(CardInfo cinfo, ARTHUR_TYPE arthur_type)
	{
		if (card_status == null) { return (false); }

		return (m_card_status.setStatusData(cinfo, arthur_type));
	}

	public bool setStatusParamFromCardID(int cardid)
	{
		if (card_status == null) { return (false); }

		return (m_card_status.setStatusDataFromCardID(cardid));
	}

	private bool setProfileParam(int cardid, int love)
	{
		// Returns false if the profile item is missing or rejects the data; in that case
		// add_height is not updated.
		if (card_profile == null) { return (false); }

		if (!m_card_profile.setProfileData(cardid, love)) { return (false); }

		add_height = m_card_profile.add_height;

		return (true);
	}

	private bool setAuthorVoicerParam(int cardid)
	{
		if (author_voicer == null) { return (false); }

		if (!m_author_voicer.setAuthorVoicerData(cardid)) { return (false); }

		m_author_voicer.AddHeight(add_height);

		return (true);
	}

	private bool setBackgroundParam(int cardid)
	{
		if (card_background == null) { return (false); }

		if (!m_card_background.setBackgroundData(cardid)) { return (false); }

		m_card_background.AddHeight(add_height);

		return (true);
	}

	private void setCtrlClip()
	{
		if (card_profile_cliplist != null)
		{
			ui.common.CardInfo_CtrlClip ctrl = m_card_profile_cliplist.GetComponent<ui.common.CardInfo_CtrlClip>();
			if (ctrl != null)
			{
				ctrl.reCalc();
			}
		}
	}

	public void resetCtrlClipPos()
	{
		if (card_profile_cliplist != null)
		{
			ui.common.CardInfo_CtrlClip ctrl = m_card_profile_cliplist.GetComponent<ui.common.CardInfo_CtrlClip>();
			if (ctrl != null)
			{
				ctrl.resetPosition();
			}
		}
	}

	//--- Button ---
	//ステータス表示
	public void showStatusButton()
	{
		// Button handlers check IsBtnAble so they act only in Show. The unguarded showStatus is
		// the version used by openWindow while hidden.
		if (!IsBtnAble()) { return; }
		showStatus();
	}

	public void showStatus()
	{
		setStatusActive(true);
		setProfileActive(false);

		mStat_phase = STAT_PHASE.STATUS;

		prepProfileBtn();
	}

	private void prepProfileBtn()
	{
		// A single button toggles the pages: while the status page shows, it offers the profile
		// page, and prepStatusBtn reverses this.
		if (btn_profile_status_message != null)
		{
			m_btn_profile_status_message.target = this.gameObject;
			m_btn_profile_status_message.functionName = "showProfileButton";
		}
		if (btn_profile_status_sprite != null)
		{
			m_btn_profile_status_sprite.spriteName = "SideBtn_CardInfo_00";
		}
	}

	//プロフィール表示
	public void showProfileButton()
	{
		if (!IsBtnAble()) { return; }
		showProfile();
	}

	public void showProfile()
	{
		setStatusActive(false);
		setProfileActive(true);

		mStat_phase = STAT_PHASE.PROFILE;

		prepStatusBtn();
	}

	private void prepStatusBtn()
	{
		if (btn_profile_status_message != null)
		{
			m_btn_profile_status_message.target = this.gameObject;
			m_btn_profile_status_message.functionName = "showStatusButton";
		}
		if (btn_profile_status_sprite != null)
		{
			m_btn_profile_status_sprite.spriteName = "SideBtn_CardInfo_01";
		}
	}

	//カードデータロック
	private void prepLockBtn()
	{
		if (btn_lock_message != null)
		{
			m_btn_lock_message.target = this.gameObject;
			m_btn_lock_message.functionName = "lockCardData";
		}
		if (btn_lock_sprite != null)
		{
			m_btn_lock_sprite.spriteName = "SideBtn_Lock_00";
		}
	}

	public void lockCardData()
	{
		if (!IsBtnAble()) { return; }

		if (mCardInfo == null) { return; }
		if (card_protect == null) { return; }

		// The flag is set on the loaded CardInfo before the request is sent. The button is
		// re-wired only when onLockReceive reports success.
		if (mCardInfo.is_lock == 0)
		{
			mCardInfo.is_lock = 1;
			card_protect.Send(mCardInfo, onLockReceive);
		}
	}

	//カードデータロック解除
	private void prepUnLockBtn()
	{
		if (btn_lock_message != null)
		{
			m_btn_lock_message.target = this.gameObject;
			m_btn_lock_message.functionName = "unlockCardData";
		}
		if (btn_lock_sprite != null)
		{
			m_btn_lock_sprite.spriteName = "SideBtn_Lock_01";
		}
	}

	public void unlockCardData()
	{
		if (!IsBtnAble()) { return; }

		if (mCardInfo == null) { return; }
		if (card_protect == null) { return; }

		if (mCardInfo.is_lock == 1)
		{
			mCardInfo.is_lock = 0;
			card_protect.Send(mCardInfo, onUnLockReceive);
		}
	}

	//ロック反映
	private void onLockReceive(string error_str)
	{
		// A non-empty string is an error and is shown as a belt; the button is then not re-wired.
		// On success, the icon is refreshed, a message from the string table is shown, and the
		// button is wired to unlock.
		if (!string.IsNullOrEmpty(error_str))
		{
			createBelt(error_str);
			return;
		}
		UpdateCardIcon();
		createBelt(StrTable.getString(StrTable.MAIN_ID.CARD_INFO, 10, 0));
		prepUnLockBtn();
	}

	//ロック解除反映
	private void onUnLockReceive(string error_str)
	{
		// Mirrors onLockReceive: on success the button is wired back to lock.
		if (!string.IsNullOrEmpty(error_str))
		{
			createBelt(error_str);
			return;
		}
		UpdateCardIcon();
		createBelt(StrTable.getString(StrTable.MAIN_ID.CARD_INFO, 10, 1));
		prepLockBtn();
	}

	//ガチャもう一回!
	private void gachaAgain()
	{
		if (!IsBtnAble()) { return; }

		if (gacha_again_callback != null)
		{
			gacha_again_callback();
		}
	}

	private void prepAgainBtn()
	{
		// Used without a null check, so m_btn_again_message must be assigned in the inspector when
		// GachaAgain is requested.
		m_btn_again_message.target = this.gameObject;
		m_btn_again_message.functionName = "gachaAgain";
	}

	private void prepDecisionBtn()
	{
		m_btn_again_message.target = this.gameObject;
		m_btn_again_message.functionName = "closeWindow";
	}

	//ウインドウを閉じる
	public void closeWindow()
	{
		// Ignored outside Show. After the veto passes, the close callback is queued and the out
		// animations start.
		if (!IsBtnAble()) { return; }

		bool is_able = true;
		if (window_prev_close_callback != null)
		{
			is_able = window_prev_close_callback();
		}

		if (!is_able) { return; }

		if (window_close_callback != null)
		{
			close_callback_list.Add(window_close_callback);
		}
		ChangeUpdate(UPDATE_TYPE.Out);
	}

	private void prepBackBtn()
	{
		if (btn_back_message != null)
		{
			m_btn_back_message.target = this.gameObject;
			m_btn_back_message.functionName = "closeWindow";
		}
		if (btn_back_sprite != null)
		{
			m_btn_back_sprite.spriteName = "SideBtn_Back_00";
		}
	}

	private void openCallback()
	{
		// Counts reports until it reaches the number of CardInfo_InOut objects. Earlier reports
		// return here, and only the last one raises the event and enters Show.
		inout_callback_num++;
		if (inout_list != null && inout_callback_num < m_inout_list.Length) { return; }
		if (window_open_end_callback != null)
		{
			window_open_end_callback();
		}

		ChangeUpdate(UPDATE_TYPE.Show);
	}

	private void closeCallback()
	{
		// Runs on every report, not only the last, so the enlarged image is ended as soon as any
		// animation finishes.
		if (card_image_enlarged != null)
		{
			m_card_image_enlarged.ChangeEnlargedEnd();
		}

		inout_callback_num++;
		if (inout_list != null && inout_callback_num < m_inout_list.Length) { return; }
		if (inout_list != null)
		{
			foreach (CardInfo_InOut item in m_inout_list)
			{
				// After the last report, every in/out item is hidden before the state moves to
				// Hide, which runs the queued close callbacks.
				item.ChangeHide();
			}
		}

		ChangeUpdate(UPDATE_TYPE.Hide);
	}

	//現在のウィンドウからのボタン押下可否確認
	private bool IsBtnAble()
	{
		// Only Show accepts input, so presses during the in or out animations are ignored.
		return (update_type == UPDATE_TYPE.Show);
	}

	//カード拡大
	public void enlargedCard()
	{
		if (!IsBtnAble()) { return; }

		if (card_image_enlarged == null) { return; }
		// The filter animations and the card click re-wiring are passed in as callbacks; the
		// enlarged image decides when to call them.
		if (!m_card_image_enlarged.ChangeEnlargedStart(cardFilterIn, cardFilterOut, prepCardIcon))
		{
			return;
		}
	}

	public void cardFilterIn()
	{
		if (card_filter_inout != null)
		{
			// The object is re-activated first, because Start deactivates it.
			if (!card_filter_inout.gameObject.activeSelf)
			{
				card_filter_inout.gameObject.SetActive(true);
			}
			card_filter_inout.ChangeInOut(UI_InOut.ANIMATION.In, null);
		}
	}

	public void cardFilterOut()
	{
		if (card_filter_inout != null)
		{
			card_filter_inout.ChangeInOut(UI_InOut.ANIMATION.Out, null);
		}
	}

	public void prepCardIcon()
	{
		// Called once the card prefab has loaded, and also handed to the enlarged image so the
		// card click can be wired again later.
		if (card_btn_message != null)
		{
			m_card_btn_message.target = this.gameObject;
			m_card_btn_message.functionName = "enlargedCard";
		}
	}

	private void createBelt(string text)
	{
		// Empty or null text shows nothing. Otherwise the belt loads asynchronously, and a load
		// that returns no window or no CmnBeltWindow is dropped.
		if (string.IsNullOrEmpty(text)) { return; }

		UIMgr.create2DAsync("Cmn_Belt", Global.ANCHOR.C, Global.LAYER.N, (window) => 
			{
				if (window == null)
				{
					return;
				}

				window.transform.localPosition = new Vector3(0, 0, -1);

				CmnBeltWindow belt = window.GetComponent<CmnBeltWindow>();
				if (belt == null)
				{
					Destroy(window);
					return;
				}
				belt.SetText(text);
				belt.deletedWithAnimationEnd = true;

				// Only one belt is kept: the previous belt is destroyed when the new one is ready.
				if (belt_window_obj != null)
				{
					Destroy(belt_window_obj);
				}
				belt_window_obj = window;
			}, this);
	}

	private int GetCardAttack(int cardid)
	{
		if (TSingleton<CardDataContainer>.getInstance != null)
		{
			CardCsvData data = TSingleton<CardDataContainer>.getInstance.getCardCsvData(cardid);
			if (data != null)
			{
				return (data.param_init.atkp);
			}
		}
		return (0);
	}

	private void UpdateCardInfo()
	{
		if (mCardInfo != null && ServiceLocator<CardMgr>.Instance != null)
		{
			ServiceLocator<CardMgr>.Instance.updateCardInfo(mCardInfo);
		}
	}

	private void UpdateCardIcon()
	{
		if (mCardInfo != null && card_icon != null)
		{
			m_card_icon.setDataFromCardInfo(mCardInfo);
		}
	}

	//--- Sound ---
	List<int> voice_list = new List<int>();
	/// <summary>
	/// Stops any playing voice first. For example, voices {0, 12, 12, 7}, with 12 and 7 playable,
	/// give the list [12, 7].
	/// </summary>
	private bool setVoiceData(CardCsvData card_data)
	{
		stopVoice();

		if (card_data.voices == null) { return (false); }

		voice_list.Clear();
		foreach (int voice in card_data.voices)
		{
			if (voice > 0
				&& !voice_list.Contains(voice) 
				&& Sound.isPlayableSound(voice))
			{
				voice_list.Add(voice);
			}
		}

		// The voice button is shown only when at least one voice can be played.
		play_button.gameObject.SetActive((0 < voice_list.Count));

		return (true);
	}

	/// <summary>
	/// Handle of the voice now playing; Update polls it, and stopVoice releases it.
	/// </summary>
	SoundData2D voice_data = null;

	public void playVoice()
	{
		if (ServiceLocator<SoundMgr>.getInstance != null)
		{
			if (voice_list.Count > 0)
			{
				// The int overload of Random.Range excludes its upper bound, so with the count
				// as the bound every entry can be chosen. With one entry the range is (0, 1),
				// which returns 0.
				int voice_id = voice_list[Random.Range(0, voice_list.Count)];
				if (voice_id > 0)
				{
					// The button switches to stop only when the sound manager returns a handle.
					voice_data = ServiceLocator<SoundMgr>.getInstance.playVoice(voice_id);
					if (voice_data != null)
					{
						prepStopBtn();
					}
				}
			}
		}
	}

	/// <summary>
	/// Also wires the button back to play, even when nothing was playing.
	/// </summary>
	public void stopVoice()
	{
		if (voice_data != null)
		{
			voice_data.release();
			voice_data = null;
		}
		prepPlayBtn();
	}

	private void prepPlayBtn()
	{
		if (play_button_message != null)
		{
			play_button_message.target = this.gameObject;
			play_button_message.functionName = "playVoice";
		}
		if (play_button_sprite != null)
		{
			m_play_button_sprite.spriteName = "CardInfo_VoiceBtn_00";
		}
	}

	private void prepStopBtn()
	{
		if (play_button_message != null)
		{
			play_button_message.target = this.gameObject;
			play_button_message.functionName = "stopVoice";
		}
		if (play_button_sprite != null)
		{
			m_play_button_sprite.spriteName = "CardInfo_VoiceBtn_00";
		}
	}

	public override void notifyBack()
	{
		// The back key acts only in Show: first it closes an enlarged image, and only if none is
		// open does it close the window.
		switch (update_type)
		{
			case UPDATE_TYPE.Show:
				if (m_card_image_enlarged.isEnlarged())
				{
					m_card_image_enlarged.ChangeEnlargedEnd();
				}
				else
				{
					closeWindow();
				}
				break;
		}
	}
}

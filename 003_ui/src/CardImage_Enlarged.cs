/*
 * Shows a card's large illustration over the UI, lets the user pinch-zoom and drag it, and closes
 * it on a tap. ChangeEnlargedStart asks CardEnlargedImageMgr for the image. Its callback starts a
 * state machine that runs from enlarged_in through enlarged and enlarged_out back to none. The In
 * and Out animation end callbacks make each later step, and Update handles input only while
 * enlarged. Pan limits are fixed when the opening animation ends. Pinch and drag input from
 * InputMgr then rescale the card and remap a stored pan position to the current zoom.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Awake stretches this collider to the full UI screen so that presses anywhere over the view reach
/// the press and release messages.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class CardImage_Enlarged : UI_InOut
{
    private enum UPDATE_TYPE
    {
        load,
        enlarged_in,
        enlarged,
        enlarged_out,
        none
    }

	private UIRoot m_ui_root = null;
    private UIRoot ui_root {
        get {
            if(m_ui_root == null) {
                m_ui_root = FindObjectOfType(typeof(UIRoot)) as UIRoot;
            }
            return m_ui_root;
        }
    }

    private UICamera m_ui_camera = null;
    private UICamera ui_camera {
        get {
            if(m_ui_camera == null) {
                m_ui_camera = FindObjectOfType(typeof(UICamera)) as UICamera;
            }
            return m_ui_camera;
        }
    }

    private UITexture m_ui_texture = null;
    private UITexture ui_texture {
        get {
            if(m_ui_texture == null) {
                // The object is briefly activated so the child lookup also finds the texture while
                // the view is hidden, and its previous active state is restored afterwards.
                bool bActive = gameObject.activeSelf;
                gameObject.SetActive(true);
                m_ui_texture = GetComponentInChildren<UITexture>();
                gameObject.SetActive(bActive);
            }
            return m_ui_texture;
	    }
	}

	[SerializeField]
	UITexture cardTexture;

	/// <summary>
	/// Added on first use and set to call pressCard on this object when it is pressed;
	/// release_message does the same for releaseCard.
	/// </summary>
	private UIButtonMessage m_press_message = null;
    private UIButtonMessage press_message {
		get {
            if(m_press_message == null) {
                m_press_message = gameObject.AddComponent<UIButtonMessage>();
                if(m_press_message != null) {
                    m_press_message.trigger      = UIButtonMessage.Trigger.OnPress;
                    m_press_message.target       = gameObject;
                    m_press_message.functionName = "pressCard";
                }
            }
            return m_press_message;
        }
    }

    private UIButtonMessage m_release_message = null;
    private UIButtonMessage release_message {
		get {
			if(m_release_message == null) {
                m_release_message = gameObject.AddComponent<UIButtonMessage>();
                if(m_release_message != null) {
                    m_release_message.trigger      = UIButtonMessage.Trigger.OnRelease;
                    m_release_message.target       = gameObject;
                    m_release_message.functionName = "releaseCard";
                }
            }
            return m_release_message;
        }
    }

	private Vector2 m_screen_size = Vector2.zero;
    private Vector2 m_image_size = Vector2.zero;

    private int card_id = 0;
    private CardCsvData m_card_data = null;
    /// <summary>
    /// Returns null while card_id is not positive, and otherwise caches the first lookup, which is
    /// why entering enlarged_in clears m_card_data to pick up a card set later.
    /// </summary>
    private CardCsvData card_data {
        get {
            if(card_id <= 0) {
                m_card_data = null;
            }else if(m_card_data == null && TSingleton<CardDataContainer>.getInstance != null) {
                m_card_data = TSingleton<CardDataContainer>.getInstance.getCardCsvData(card_id);
	        }            
            return m_card_data;
	    }
	}

	private Vector2 screen_size {
		get {
            // Fits the UI root's fixed height to the screen aspect; for example manualHeight 720
            // on a 1920x1080 screen gives 720 * 1920 / 1080 = 1280, so (1280, 720).
            if(m_screen_size.magnitude == 0 && ui_root != null) {
                m_screen_size = new Vector2(m_ui_root.manualHeight * Screen.width / Screen.height, m_ui_root.manualHeight);
            }
            return m_screen_size;
	    }
	}

	private Vector2 image_size {
		get {
            // The height matches the screen and the width follows the card's ratio: the (3, 5)
            // entry on a 720 high screen gives (432, 720). Stays zero until card data and screen
            // size both exist.
            if(m_image_size.magnitude == 0 && card_data != null) {
			    if(screen_size.magnitude > 0) {
				    Vector2 image_base_size = GetEnlargedSize((ENLARGED_SIZE)card_data.enlarged_size);
					m_image_size.y = screen_size.y;
					m_image_size.x = m_image_size.y * image_base_size.x / image_base_size.y;
			    }
            }
			return m_image_size;
	    }
	}

	private Vector3 enlarged_center = Vector3.zero;
	/// <summary>
	/// Stored pan target, kept within plus or minus enlarged_move_max of enlarged_center and
	/// remapped to the real card position by ConvertMovePosition.
	/// </summary>
	private Vector3 enlarged_move_pos = Vector3.zero;
	private Vector2 enlarged_move_max = Vector2.zero;
	private Vector2 enlarged_surplus = Vector2.zero;
	private Vector2 enlarged_scale = Vector2.one;
	/// <summary>
	/// Each axis ratio divided by this minimum is the zoom up to which that axis cannot pan; with
	/// ratios (2.96, 1), horizontal panning stays locked until the zoom passes 2.96.
	/// </summary>
	private float enlarged_scale_min {
		get {
			return Mathf.Min(enlarged_scale.x, enlarged_scale.y);
		}
	}

	private UPDATE_TYPE update_type = UPDATE_TYPE.none;
	/// <summary>
	/// Only the enlarged state is registered, so the other states advance only through the load and
	/// animation callbacks.
	/// </summary>
	private Dictionary<UPDATE_TYPE, Action> updateFunctions = new Dictionary<UPDATE_TYPE, Action>();

    /// <summary>
    /// These run on entering enlarged_in, on entering enlarged_out and on leaving enlarged_out.
    /// Each is cleared before it is called, so it runs at most once.
    /// </summary>
    private Action enlarged_start_callback = null;
    private Action enlarged_last_start_callback = null;
    private Action enlarged_last_end_callback = null;

    /// <summary>
    /// Total distance the card has moved during the current press; the setter adds each step, and
    /// is_click compares the total with dlag_move.
    /// </summary>
    private float dlag_dist = 0.0f;
	private Vector3 dlag_position {
	    get {
			return cardTexture.gameObject.transform.localPosition;
		}
	    set {
			Vector3 dlag_vec = value - cardTexture.gameObject.transform.localPosition;
			dlag_dist += dlag_vec.magnitude;
			cardTexture.gameObject.transform.localPosition = value;
		}
    }

	private float m_pinch_scale = 1.0f;
    private float pinch_scale {
        get {
            return m_pinch_scale;
        }
        set {
        	m_pinch_scale = value;
        	// A change of more than pinch_fix_max from the scale at pinch start ends the click:
        	// with the defaults, going from 1.0 to 1.02 clears m_pinch_fix.
        	if(m_pinch_fix && Mathf.Abs(pinch_scale - pinch_scale_start) > pinch_fix_max) {
        		m_pinch_fix = false;
        	}
	    }
    }
    private float pinch_scale_start = 1.0f;
    private bool  m_pinch_fix = false;

	private bool m_is_press = false;
	private bool is_press {
		get { return m_is_press; }
		set { 
			if(m_is_press != value) {
			    m_is_press = value;
				m_is_click = true;
				m_is_dlag = false;
                m_pinch_fix = true;
                dlag_dist = 0.0f; 
			}}
	}

	private bool m_is_click = true;
	[SerializeField]
	private float click_sec = 0.5f;
	private bool is_click {
		get { 
			// Once false it stays false until the next press. A pinch that changed the scale,
			// dragging past dlag_move, or holding for click_sec or longer turns it off.
			if(m_is_click) {
                if(!m_pinch_fix) {
                    m_is_click = false;
				}else if(dlag_dist > dlag_move) {
					m_is_click = false;
				} else if(TSingleton<InputMgr>.Instance.getPressTime() >= click_sec) {
					m_is_click = false;
				}
			}
			return m_is_click;}
    }

	private bool  m_is_dlag = false;
	[SerializeField]
	private float dlag_sec  = 0.1f;
	[SerializeField]
	private float dlag_move = 0.2f;
	private bool  is_dlag {
		get {
			// The drag starts once the press has lasted dlag_sec and stays on for the rest of the
			// press; reaching click_sec here also cancels the click.
			if(m_is_press) {
				float press_time = TSingleton<InputMgr>.Instance.getPressTime();
				if(m_is_click && press_time >= click_sec) {
					m_is_click = false;
				}
				if(!m_is_dlag && press_time >= dlag_sec) {
					m_is_dlag = true;
				}
				return m_is_dlag;
			}
			return false;
		}
	}

	private bool  m_is_pinch = false;
	[SerializeField]
    private float pinch_fix_max = 0.01f;
	private bool  is_pinch {
		get { 
			bool pinch_flg = TSingleton<InputMgr>.Instance.isPinch();
			// The scale is saved on the frame a pinch begins, so later pinch ratios apply to it
			// rather than to 1.
			if(pinch_flg != m_is_pinch) {
				m_is_pinch = pinch_flg;
				if(m_is_pinch) {
                	pinch_scale_start = pinch_scale;
				}
			}
            return m_is_pinch;
        }
	}

	[SerializeField]
    private float pinch_scale_min = 1.0f;
	[SerializeField]
    private float pinch_scale_max = 3.0f;
	private float pinch_ratio {
	    get {
            return TSingleton<InputMgr>.Instance.getPinchPerDistance();
	    }
	}

	/// <summary>
	/// Width to height ratios, selected by the card's enlarged_size value through GetEnlargedSize.
	/// </summary>
	private Vector2[] enlarged_size_list = new Vector2[] {
        new Vector2(3, 5),
        new Vector2(1, 1),
        new Vector2(5, 4)
    };

	// Method:

	protected override void Awake()
	{
	    base.Awake();

        ServiceLocator<CardEnlargedImageMgr>.Instance.initialize();
    	enlarged_center = cardTexture.gameObject.transform.localPosition;

        updateFunctions.Add(UPDATE_TYPE.enlarged,       UpdateEnlarged      );
        update_type = UPDATE_TYPE.none;

        if(collider != null) {
            BoxCollider box = collider as BoxCollider;
            if(box != null) {
                box.size = new Vector3(Global.UISCREEN_W, Global.UISCREEN_H, box.size.z);
            }
        }
    }

	protected override void Update()
	{
	    base.Update();

		if(updateFunctions.ContainsKey(update_type)) {
            updateFunctions[update_type]();
	    }
	}

	// PublicMethod:

    public void HideImage()
    {
		HideObject();
	}

    public void setCardID(int id)
    {
        card_id = id;
	}

	public bool isEnlarged()
    {
        switch(update_type) {
        case UPDATE_TYPE.load:
        case UPDATE_TYPE.none:
            return false;
        }
        return true;
	}

	public bool ChangeEnlargedStart(Action start_callback, Action last_start_callback, Action last_end_callback)
	{
		// Refused while a show is already running, when there is no valid card, or when the image
		// request is not accepted. True means the view will open from the load callback.
		if(isEnlarged()) {
			return false;
		}

        if(card_id <= 0) {
			return false;
		}

		// Stored before the request so it is in place whenever LoadEnlargedIconCallback enters
		// enlarged_in, and dropped again if the request is refused.
		enlarged_start_callback = start_callback;
		if(LoadEnlargedIcon(card_id, false) == false) {
			enlarged_start_callback = null;
			return false;
		}
		
		enlarged_last_start_callback = last_start_callback;
		enlarged_last_end_callback   = last_end_callback;
		return true;
	}

	public void ChangeEnlargedEnd()
	{
	    // Closing only begins from enlarged_in or enlarged; while closed or already closing, this
	    // does nothing.
	    switch(update_type) {
	    case UPDATE_TYPE.enlarged_in:
	    case UPDATE_TYPE.enlarged:
	    	ChangeUpdate(UPDATE_TYPE.enlarged_out);
			break;
		}
	}

	// PrivateMethod:

	private void UpdateEnlarged()
	{
		if(is_pinch == true) {
			UpdatePinchScale();
		}

		if(is_dlag == true) {
			UpdateMovePosition();
		}
	}

	private void ChangeUpdate(UPDATE_TYPE type)
	{
		// A request for the current state is ignored; otherwise the old state's exit work runs
		// before the new state's entry work.
		if(update_type != type) {
			switch(update_type) {
            case UPDATE_TYPE.enlarged_in:
	    		// The view is at minimum zoom at this point, so the screen ratios, the surplus and
	    		// the pan limit at maximum zoom are computed once and used for the whole show.
	    		enlarged_scale       = CalcEnlargedScale();
		    	enlarged_surplus     = CalcEnlargedSurplus();
		    	enlarged_move_max    = CalcEnlargedMoveSize(pinch_scale_max);
		    	enlarged_move_pos    = cardTexture.gameObject.transform.localPosition;

                ChangeDlagMessageEnabled(true);
		        break;            
            case UPDATE_TYPE.enlarged_out:
				{
					if(enlarged_last_end_callback != null) {
						Action end_callback = enlarged_last_end_callback;
						enlarged_last_end_callback = null;
	                    end_callback();
	                }

	                if(ui_texture != null) {
                        m_ui_texture.mainTexture = null;
        	        }
        	    }
		        break;
			}

            update_type = type;

			switch(update_type) {
		    case UPDATE_TYPE.enlarged_in:
				m_image_size = Vector2.zero;
                m_card_data  = null;
                cardTexture.gameObject.transform.localPosition = enlarged_center;
                // Assigned directly so the setter's click check does not run.
                m_pinch_scale = pinch_scale_min;
				cardTexture.gameObject.transform.localScale = image_size * m_pinch_scale;
				{
					if(enlarged_start_callback != null) {
						Action start_callback = enlarged_start_callback;
						enlarged_start_callback = null;
                        start_callback();
					}
					ChangeInOut(ANIMATION.In, AnimInEndCallback);
	            }
		        break;            
            case UPDATE_TYPE.enlarged_out:
				// Press and release messages are turned off first so no tap is handled while the
				// view closes.
				ChangeDlagMessageEnabled(false);
                {
					if(enlarged_last_start_callback != null) {
						Action start_callback = enlarged_last_start_callback;
						enlarged_last_start_callback = null;
	                    start_callback();
	                }
					ChangeInOut(ANIMATION.Out, AnimOutEndCallback);
				}
		        break;
			}
        }
	}

	// Conv:

	private void UpdatePinchScale()
	{
        CalcPinchScale(pinch_ratio);
		ConvertMovePosition();
	}

	private void UpdateMovePosition()
    {
		CalcMovePosition(TSingleton<InputMgr>.Instance.getMove(0));
		ConvertMovePosition();
	}

	// Calc:

	private void CalcPinchScale(float ratio)
	{
		// The InputMgr ratio is applied to the scale saved at pinch start and then clamped: a
		// start of 1.5 with a ratio of 2.5 gives 3.75, which is clamped to the default maximum of
		// 3.
		pinch_scale = Mathf.Clamp(pinch_scale_start * ratio, pinch_scale_min, pinch_scale_max);
		cardTexture.gameObject.transform.localScale = new Vector3(image_size.x * pinch_scale, image_size.y * pinch_scale, cardTexture.gameObject.transform.localScale.z);
	}

	private void CalcMovePosition(Vector3 move_vec)
	{
		float scale_x = enlarged_scale.x / enlarged_scale_min;
		// Drag input is amplified as the zoom drops, by pinch_scale_max / pinch_scale (2 at zoom
		// 1.5 with a maximum of 3). An axis still locked at this zoom gets no movement.
		move_vec.x = move_vec.x * (pinch_scale_max / pinch_scale);
		if(pinch_scale < scale_x) {
			move_vec.x = 0;
	    }

		float scale_y = enlarged_scale.y / enlarged_scale_min;
		move_vec.y = move_vec.y * (pinch_scale_max / pinch_scale);
		if(pinch_scale < scale_y) {
			move_vec.y = 0;
		}

		enlarged_move_pos = ClampPinchScalePosition(enlarged_move_pos + move_vec, enlarged_move_max);
	}

	private void ConvertMovePosition()
	{
		// The stored pan is scaled by how far the zoom is past the axis's lock point: with lock 1,
		// zoom 2 and maximum 3, an offset of 100 becomes 100 * (2 - 1) / (3 - 1) = 50.
		Vector3 move_vec = enlarged_move_pos - enlarged_center;
			
		float scale_x = enlarged_scale.x / enlarged_scale_min;
		if(pinch_scale <= scale_x) {
			move_vec.x = 0;
	    }else {
			move_vec.x = move_vec.x * ((pinch_scale - scale_x) / (pinch_scale_max - scale_x));
	    }
		
		float scale_y = enlarged_scale.y / enlarged_scale_min;
		if(pinch_scale <= scale_y) {
			move_vec.y = 0;
		}else {
			move_vec.y = move_vec.y * ((pinch_scale - scale_y) / (pinch_scale_max - scale_y));
		}

		dlag_position = ClampPinchScalePosition(enlarged_center + move_vec, CalcEnlargedMoveSize(pinch_scale));
	}

	private Vector3 ClampPinchScalePosition(Vector3 pos, Vector2 clamp_size)
	{
		// Each axis of the offset from enlarged_center is limited to plus or minus
		// enlarged_move_max.
		Vector3 move_vec = pos - enlarged_center;
		move_vec.x = Mathf.Clamp(move_vec.x, -enlarged_move_max.x, enlarged_move_max.x);
		move_vec.y = Mathf.Clamp(move_vec.y, -enlarged_move_max.y, enlarged_move_max.y);
		return enlarged_center + move_vec;
	}

	private Vector2 CalcEnlargedMoveSize(float p_scale)
	{
		// Half the difference between the card's growth beyond minimum zoom and the screen
		// surplus: image (432, 720), surplus (848, 0), zoom 3 and minimum 1 give (|864 - 848|,
		// |1440 - 0|) * 0.5 = (8, 720).
		float scale = p_scale - pinch_scale_min;
		float size_x, size_y;
		{
			Vector2 size = image_size;
			size_x = size.x * scale;
			size_y = image_size.y * scale;
		}

		return (new Vector2(Mathf.Abs(size_x - enlarged_surplus.x), 
	    		            Mathf.Abs(size_y - enlarged_surplus.y))) * 0.5f;
	}

	private Vector2 CalcEnlargedScale()
	{
		float scale_x, scale_y;
		{
			Vector2 size = screen_size;
			// Screen size over image size per axis, for example (1280 / 432, 720 / 720), about
			// (2.96, 1).
			scale_x = size.x / image_size.x;
		}
		{
			Vector2 size = screen_size;
			scale_y = size.y / image_size.y;
		}
		return new Vector2(scale_x, scale_y);
	}

	private Vector2 CalcEnlargedSurplus()
	{
	    float surplus_x, surplus_y;
		{
			Vector2 size = screen_size;
			surplus_x = Mathf.Abs(size.x - image_size.x);
	    }
		{
			Vector2 size = screen_size;
			surplus_y = Mathf.Abs(size.y - image_size.y);
	    }
		return new Vector2(surplus_x, surplus_y);
	}

	// Load:

	private bool LoadEnlargedIcon(int id, bool is_max)
	{
		if(ServiceLocator<CardEnlargedImageMgr>.getInstance == null) {
			return false;
		}

        string path = GetEnlargedIconPath(id, is_max);
        return ServiceLocator<CardEnlargedImageMgr>.getInstance.LoadImage(path, LoadEnlargedIconCallback);
	}

	private void LoadEnlargedIconCallback(Texture2D card_texture)
	{
		// The texture is assigned before entering enlarged_in, so the opening animation starts
		// with the image in place.
		ui_texture.mainTexture = card_texture;
		ChangeUpdate(UPDATE_TYPE.enlarged_in);
	}

	private const string enlarged_url = "chr51/";
	private const string enlarged_extension = ".png";
	private string GetEnlargedIconPath(int id, bool is_max)
	{
		string icon_name = GetEnlargedIconName(id, is_max);
		return TSingleton<SettingsMgr>.Instance.settings.resource_url + enlarged_url + icon_name + enlarged_extension;
	}

	private string GetEnlargedIconName(int id, bool is_max)
	{
		string icon_file_name = TextureMgr.getCardIconName(id, TGlobal.CARD_ICON_SIZE.CARD_ILLUST, is_max);
		// Only the file name is kept, and any directory part of the icon name is dropped.
		return Path.GetFileName(icon_file_name);
	}

	// Callback:

	private void pressCard()
	{
		is_press = true;
	}

	private void releaseCard()
	{
        // A release during a pinch is ignored and the press stays active. Otherwise the press ends
        // without going through the is_press setter, so this press's click state survives to be
        // checked.
        if(m_is_press == true) {
            if(is_pinch == true) {
    		    return;
    	    }
            m_is_press = false;
		    if(is_click == true) {
		        ChangeEnlargedEnd();
		    }
        }
	}

	private void ChangeDlagMessageEnabled(bool is_enabled)
	{
		// Reading the properties creates and configures the message components on the first call.
		if(press_message != null) {
			m_press_message.enabled = is_enabled;
		}
		if(release_message != null) {
			m_release_message.enabled = is_enabled;
		}
	}

	private void AnimInEndCallback()
	{
		ChangeUpdate(UPDATE_TYPE.enlarged);
	}

	private void AnimOutEndCallback()
	{
		ChangeUpdate(UPDATE_TYPE.none);
	}

	// Util:
	
	private Vector2 GetEnlargedSize(ENLARGED_SIZE size)
	{
		int size_id = (int)size;
	    // A value at or past the end of the list falls back to the square (1, 1) entry.
	    if(enlarged_size_list.Length > size_id) {
	    	return enlarged_size_list[size_id];
		}
		return enlarged_size_list[1];
	}
}

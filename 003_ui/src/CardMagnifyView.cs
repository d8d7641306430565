/*
 * Shows one card enlarged to fit the screen and lets the user pan it by dragging. Start loads a
 * card prefab asynchronously. Once the card exists, each frame runs a chain of dirty-flag steps in
 * a fixed order. A screen size change flags scale, rotation and pan range; a new scale flags the
 * card size; a new card size flags the pan range and position. Drags reach DragCallback through a
 * CardMagnifyCallback added to the card, and UpdateCardPosition applies the accumulated delta. The
 * pan position is kept as a -1..1 ratio so it survives resizes and orientation flips.
 */
using UnityEngine;

public class CardMagnifyView : INSMonoBehaviour
{
	private const float card_scale_min = 1.0f;
	private const float card_scale_max = 2.0f;
	/// <summary>
	/// Minimum accumulated drag, in UI units, before a pan is applied; smaller drags keep
	/// accumulating in move_delta.
	/// </summary>
	private const float card_move_margin = 3.0f;

	private GameObject card_root;
	private CardUIData card_ui_data;

	private Vector2 screen_size = Vector2.zero;
	private Vector3 ui_screen_size = Vector3.zero;
	private bool update_card_scale = true;
	public float m_card_scale = 1.0f;
	private bool update_card_rotate = true;
	private bool update_card_size = true;
	private Vector2 card_size = Vector2.zero;
	private bool update_move_size = true;
	private Vector2 move_size = Vector2.zero;
	private bool update_move_pos = true;
	/// <summary>
	/// Pan position as a fraction of move_size on each axis, kept in -1..1 and stored in the card's
	/// own axes, so the rotated landscape layout and the portrait layout share it.
	/// </summary>
	private Vector2 move_ratio = Vector2.zero;
	private Vector2 move_delta = Vector2.zero;

	protected UIRoot ui_root
	{
		get
		{
			return FindObjectOfType(typeof(UIRoot)) as UIRoot;
		}
	}
	protected UITexture card_object
	{
		get
		{
			if( card_ui_data != null )
			{
				return card_ui_data.Dmy_chr;
			}
			return null;
		}
	}
	protected bool is_screen_oblong
	{
		get
		{
			return (screen_size.x >= screen_size.y);
		}
	}

	/// <summary>
	/// Clamps to 1..2, so setting 3 stores 2. Only a real change sets update_card_scale, so setting
	/// the same value again triggers no rescale.
	/// </summary>
	public float card_scale
	{
		get{ return m_card_scale; }
		set
		{
			float c = Mathf.Clamp(value, card_scale_min, card_scale_max);
			if( card_scale != c )
			{
				m_card_scale = c;
				update_card_scale = true;
			}
		}
	}

	/// <summary>
	/// The card is parented under a global anchor rather than this object, so it is destroyed
	/// explicitly here or it would outlive the view.
	/// </summary>
	protected override void OnDestroy()
	{
		if( card_root != null )
		{
			GameObject.Destroy(card_root);
			card_root = null;
		}

		base.OnDestroy();
	}

	void Start()
	{
		proto.CardInfo package = new proto.CardInfo();
		package.cardid = 10020050;
		package.hp = 30000;
		package.atkp = 1000;
		package.lv = 1;
		CreateCard(package, Global.ANCHOR.C);
	}

	// Update is called once per frame
	void Update()
	{
		UpdateAll();
	}

	/// <summary>
	/// Order matters: each step consumes flags set by the steps before it, so all dependent values
	/// settle within the same frame.
	/// </summary>
	private void UpdateAll()
	{
		UpdateScreenSize();
		UpdateCardScale();
		UpdateCardSize();
		UpdateCardRotate();
		UpdateCardMoveSize();
		UpdateCardPosition();
	}

	private void UpdateScreenSize()
	{
		if( screen_size.x != Screen.width || screen_size.y != Screen.height )
		{
			screen_size = new Vector2(Screen.width, Screen.height);
			if( ui_root != null && screen_size.y > 0.0f )
			{
				// Converts pixels to UI units at the root's fixed height; for example 1920x1080
				// with manualHeight 640 gives about 1137.8x640.
				ui_screen_size = new Vector2(ui_root.manualHeight * screen_size.x / screen_size.y, ui_root.manualHeight);
			}
			else
			{
				ui_screen_size = screen_size;
			}

			update_card_scale = true;
			update_card_rotate = true;
			update_move_size = true;
		}
	}

	private void UpdateCardScale()
	{
		if( card_root != null && update_card_scale  )
		{
			// Fit-to-screen ratio times the user zoom; the z scale is left unchanged, and the new
			// scale flags a card size recalculation.
			float scale = GetCardScaleRatio(ui_screen_size) * m_card_scale;
			Debug.Log(scale + " " + ui_screen_size);
			card_root.transform.localScale = new Vector3(scale, scale, card_root.transform.localScale.z);
			update_card_scale = false;
			update_card_size = true;
		}
	}

	private void UpdateCardSize()
	{
		if( card_root != null && card_object != null && update_card_size )
		{
			// Displayed size is the root scale times the texture's own scale, measured before the
			// 90-degree landscape turn.
			card_size.x = card_root.transform.localScale.x * card_object.transform.localScale.x;
			card_size.y = card_root.transform.localScale.y * card_object.transform.localScale.y;
			update_card_size = false;
			update_move_size = true;
			update_move_pos = true;
		}
	}

	private void UpdateCardRotate()
	{
		if( card_root != null && update_card_rotate )
		{
			card_root.transform.rotation = GetUIScreenRotate(ui_screen_size);
			update_card_rotate = false;
		}
	}

	private void UpdateCardMoveSize()
	{
		if( update_move_size )
		{
			// In landscape the card is turned 90 degrees, so its height spans the screen width and
			// its width spans the screen height. Example: a card of 800x1400 on 1137.8x640 gives
			// move_size 131.1x80. An axis where the card is no larger than the screen gets zero
			// range, and the matching ratio is reset.
			if( is_screen_oblong )
			{
				move_size.x = (card_size.y - ui_screen_size.x) * 0.5f;
				if( move_size.x <= 0.0f )
				{
					move_size.x = 0.0f;
					move_ratio.y = 0.0f;
				}
				move_size.y = (card_size.x - ui_screen_size.y) * 0.5f;
				if( move_size.y <= 0.0f )
				{
					move_size.y = 0.0f;
					move_ratio.x = 0.0f;
				}
			}
			else
			{
				move_size.x = (card_size.x - ui_screen_size.x) * 0.5f;
				if( move_size.x <= 0.0f )
				{
					move_size.x = 0.0f;
					move_ratio.x = 0.0f;
				}
				move_size.y = (card_size.y - ui_screen_size.y) * 0.5f;
				if( move_size.y <= 0.0f )
				{
					move_size.y = 0.0f;
					move_ratio.y = 0.0f;
				}
			}

			update_move_size = false;
		}
	}

	private void UpdateCardPosition()
	{
		if( card_root != null && update_move_pos )
		{
			// Rebuilds the offset from the stored ratio, adds the pending drag, clamps the result
			// to the pan range, then stores it back as a ratio. In landscape, screen x maps to
			// ratio.y and screen y maps to ratio.x to match the rotated card; in portrait the y
			// ratio is negated.
			Vector2 offset = move_size;
			move_ratio.x = Mathf.Clamp(move_ratio.x, -1.0f, 1.0f);
			move_ratio.y = Mathf.Clamp(move_ratio.y, -1.0f, 1.0f);
			if( ui_screen_size.x >= ui_screen_size.y )
			{
				offset.x = offset.x * move_ratio.y;
				offset.y = offset.y * move_ratio.x;
			}
			else
			{
				offset.x = offset.x * move_ratio.x;
				offset.y = offset.y * -move_ratio.y;
			}

			offset.x = Mathf.Clamp(offset.x + move_delta.x, -move_size.x, move_size.x);
			offset.y = Mathf.Clamp(offset.y + move_delta.y, -move_size.y, move_size.y);

			if( ui_screen_size.x >= ui_screen_size.y )
			{
				if( move_size.x > 0.0f )
				{
					move_ratio.y = (offset.x / move_size.x);
				}
				else
				{
					move_ratio.y = 0.0f;
				}
				if( move_size.y > 0.0f )
				{
					move_ratio.x = (offset.y / move_size.y);
				}
				else
				{
					move_ratio.x = 0.0f;
				}
			}
			else
			{
				if( move_size.x > 0.0f )
				{
					move_ratio.x = (offset.x / move_size.x);
				}
				else
				{
					move_ratio.x = 0.0f;
				}
				if( move_size.y > 0.0f )
				{
					move_ratio.y = -(offset.y / move_size.y);
				}
				else
				{
					move_ratio.y = 0.0f;
				}
			}

			// The pending drag is consumed here, so each drag is applied only once.
			move_delta = Vector2.zero;
			card_root.transform.localPosition = new Vector3(offset.x, offset.y, card_root.transform.localPosition.z);
			update_move_pos = false;
		}
	}

	private bool CreateCard(proto.CardInfo cinfo, Global.ANCHOR base_anchor)
	{
		// Loading is asynchronous: card_root stays null until the callback runs, and every update
		// step checks for that. The method returns true before the load completes.
		GameObjectMgr.create2DAsync("00_000_01z_Card10", "Card/00_000_01z_Card10", null, delegate(GameObject prefab)
		{
			if( prefab == null )
			{
				return;
			}

			card_root = Instantiate(prefab) as GameObject;
			if( card_root == null )
			{
				return;
			}

			GameObject anchor = Global.getAnchor(base_anchor);
			if( anchor != null )
			{
				card_root.transform.parent = anchor.transform;
			}

			// Transform values are copied from the prefab after reparenting, so the card keeps the
			// prefab's local placement under the anchor.
			card_root.transform.localPosition = prefab.transform.localPosition;
			card_root.transform.localScale = prefab.transform.localScale;
			card_root.transform.rotation = prefab.transform.rotation;

			card_ui_data = card_root.GetComponent<CardUIData>();
			if( card_ui_data != null )
			{
				if( cinfo != null )
				{
					card_ui_data.SetParam(cinfo, false);
				}
				SetActive(card_ui_data.Dmy_leader, false);
				SetActive(card_ui_data.Dmy_mode, false);
				SetActive(card_ui_data.new_dw, false);
				SetActive(card_ui_data.new_up, false);
			}

			// Drag events on the card object are forwarded to DragCallback.
			CardMagnifyCallback call_back = card_root.AddComponent<CardMagnifyCallback>();
			if( call_back != null )
			{
				call_back.set_drag_callback = DragCallback;
			}

			// Runs the update chain at once so the new card is fitted before the next frame; the
			// flags stayed set while card_root was null.
			UpdateAll();
		}, this, AssetBundleDef.RESOURCE_TYPE.GameObject);
		return true;
	}

	private Vector2 GetUIScreenSize()
	{
		if( ui_root != null )
		{
			return new Vector2(ui_root.manualHeight * Screen.width / Screen.height, ui_root.manualHeight);
		}
		return new Vector2(Screen.width, Screen.height);
	}

	private Quaternion GetUIScreenRotate(Vector2 ui_screen_size)
	{
		if( ui_screen_size.x > ui_screen_size.y )
		{
			return Quaternion.AngleAxis(90.0f, Vector3.forward);
		}
		return Quaternion.identity;
	}

	/// <summary>
	/// Returns the largest uniform scale that fits the card on screen, swapping axes in landscape
	/// to match the 90-degree turn. Example: UI size 1137.8x640 and texture 512x720 give
	/// min(1137.8/720, 640/512) = 1.25. Without a texture it falls back to 1.
	/// </summary>
	private float GetCardScaleRatio(Vector2 ui_screen_size)
	{
		if( card_object == null )
		{
			return 1.0f;
		}
		if( ui_screen_size.x > ui_screen_size.y )
		{
			return Mathf.Min(ui_screen_size.x / card_object.transform.localScale.y, ui_screen_size.y / card_object.transform.localScale.x);
		}
		return Mathf.Min(ui_screen_size.x / card_object.transform.localScale.x, ui_screen_size.y / card_object.transform.localScale.y);
	}

	private void SetActive(UISprite sprite, bool is_active)
	{
		if( sprite != null )
		{
			sprite.gameObject.SetActive(is_active);
		}
	}

	/// <summary>
	/// Converts screen pixels to UI units. For example, a 4-pixel drag at height 1080 with
	/// manualHeight 640 is about 2.37, below the margin of 3, so the view waits for more movement.
	/// </summary>
	private void DragCallback(Vector2 delta)
	{
		if( ui_root != null )
		{
			delta *= (float)ui_root.manualHeight / Screen.height;
		}
		move_delta += delta;
		if( move_delta.magnitude >= card_move_margin )
		{
			update_move_pos = true;
		}
	}
}

/// <summary>
/// Sits on the card object and passes each drag delta it receives to the callback that was set;
/// with no callback set, drags are ignored.
/// </summary>
public class CardMagnifyCallback : INSMonoBehaviour
{
	private System.Action<Vector2> drag_callback = null;

	public System.Action<Vector2> set_drag_callback { set{ drag_callback = value; } }

	private void OnDrag(Vector2 delta)
	{
		if( drag_callback != null )
		{
			drag_callback(delta);
		}
	}
}

/*
 * Shows a card's flavor text and grows the panel behind it to fit. Awake records the label's
 * relative size, the ChrBgBase height and the panel position. setBackgroundData writes the
 * tag-converted text, measures how much taller the label became and passes that to ChangeHeight.
 * ChangeHeight stretches the base and the clip item's sizes and shifts the collider. AddHeight
 * moves the whole panel down from its Awake position.
 */
using UnityEngine;

public class CardInfo_Background : INSMonoBehaviour
{
    private UILabel m_label_background;
    private UILabel label_background {
        get {
            if(m_label_background == null) {
                Transform label_trans = gameObject.transform.FindChild("Label_ChrBgText");
                if(label_trans != null) {
                    m_label_background = label_trans.GetComponent<UILabel>();
                }
            }
            return m_label_background;
        }
    }

    private Transform m_background_base;
    private Transform background_base {
        get {
            if(m_background_base == null) {
                m_background_base = transform.FindChild("ChrBgBase");
            }
            return m_background_base;
        }
    }

    private ui.common.CtrlClipItem m_clip_item;
    private ui.common.CtrlClipItem clip_item {
        get {
            if(m_clip_item == null) {
                m_clip_item = GetComponent<ui.common.CtrlClipItem>();
            }
            return m_clip_item;
        }
    }

    private BoxCollider m_box_collider = null;
    private BoxCollider box_collider {
        get {
            if(m_box_collider == null) {
                m_box_collider = GetComponent<BoxCollider>();
            }
            return m_box_collider;
        }
    }

    private Vector2 label_background_base_size = Vector2.zero;
    private float   background_base_height = 0;
    private Vector3 base_position = Vector3.zero;

    private const int line_string_max = 17;

    // Method:

    private void Awake()
    {
        if(background_base != null) {
            // The base's y scale serves as its height; ChangeHeight adds to this original value,
            // so repeated calls do not pile up.
            background_base_height = background_base.localScale.y;
        }

        if(label_background != null) {
            label_background_base_size = m_label_background.relativeSize;
        }
        base_position = transform.localPosition;
    }

    // PublicMethod:

    public bool setBackgroundData(int cardID)
    {
        if(TSingleton<CardDataContainer>.getInstance == null) {
            return false;
        }

        CardCsvData card_data = TSingleton<CardDataContainer>.getInstance.getCardCsvData(cardID);
        if(card_data == null) {
            return false;
        }

		if(label_background == null) {
            return false;
		}

        string background = card_data.flavor_text;
		// Empty text skips the resize but still returns true.
		if(string.IsNullOrEmpty(background) == false) {
            m_label_background.text = StrTable.convTag(background);

            Vector2 background_size = m_label_background.relativeSize;
            // Growth in relative size is turned into local units by the label's y scale: a
            // relative height going from 2 to 4 with a scale of 24 gives (4 - 2) * 24 = 48.
            float   background_height_diff = (background_size.y - label_background_base_size.y) 
			                                * m_label_background.transform.localScale.y;

            ChangeHeight(background_height_diff);
		}
		return true;
    }

    public void AddHeight(float add_height)
    {
        transform.localPosition = new Vector3(base_position.x, base_position.y - add_height, base_position.z);
    }

	// PrivateMethod:

	private void ChangeHeight(float height)
	{
        float background_height = background_base_height + height;

        if(background_base != null) {
            m_background_base.localScale = new Vector3(m_background_base.localScale.x, background_height, m_background_base.localScale.z);
        }

        if(clip_item != null) {
			m_clip_item.hit_size = new Vector3(m_clip_item.hit_size.x, background_height, m_clip_item.hit_size.z);
			m_clip_item.size     = new Vector3(m_clip_item.size.x,     background_height, m_clip_item.size.z);
		}

		if(box_collider != null) {
			// The collider's center moves down by half the added height, for example to y = -24
			// for 48.
			box_collider.center  = new Vector3(0, -height * 0.5f, 0);
		}
	}
}

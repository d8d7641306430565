/*
 * Fills the profile labels of a card info panel (gender, weight, height, three sizes, hand) from
 * the card's CSV data, using the LOVE_MAX profile text once the love value reaches the card's
 * love_max. The child labels, background, clip item and box collider are found lazily by the
 * properties and cached in the fields. Awake saves the background's starting y scale, and
 * ChangeHeight grows the background, the clip item's sizes and the collider from that saved base.
 */
using UnityEngine;


public class CardInfo_Profile : INSMonoBehaviour
{
	#region 定数の宣言
	//1行あたりの最大文字数
    private const int line_string_max = 13;
	#endregion

    #region メンバ変数の宣言
	//右クリック時に立ち上がる説明文のラベル取得用
    private UILabel m_label_gender;
    private UILabel m_label_weight;
    private UILabel m_label_height;
    private UILabel m_label_bwh;
    private UILabel m_label_hand;

    //背景取得用
    private Transform m_profile_base;

    //ボタン取得用（わずかな掴み時の抜けを防ぐためにこのコンポーネントに当たり判定を伸ばす仕組みを利用する）
    private ui.common.CtrlClipItem m_clip_item;

    //初期の背景の高さ
    private float profile_base_height;

    //当たり判定取得用
    private BoxCollider m_box_collider;

    //伸びた分の高さ
    private float m_add_height;
    #endregion

    #region プロパティの宣言
    /// <summary>
    /// Searches the direct children by name on first use and caches the label. The other label
    /// getters follow the same pattern. If the child or its UILabel is missing, null is returned
    /// and the search repeats on the next access.
    /// </summary>
    private UILabel label_gender
    {
        get
        {
            if (m_label_gender == null)
            {
                Transform tr = this.gameObject.transform.FindChild("Label_GenderText");
                if (tr != null)
                {
                    m_label_gender = tr.GetComponent<UILabel>();
                }
            }
            return m_label_gender;
        }
    }

    private UILabel label_weight
    {
        get
        {
            if (m_label_weight == null)
            {
                Transform tr = this.gameObject.transform.FindChild("Label_WeightText");
                if (tr != null)
                {
                    m_label_weight = tr.GetComponent<UILabel>();
                }
            }
            return m_label_weight;
        }
    }

    private UILabel label_height
    {
        get
        {
            if (m_label_height == null)
            {
                Transform tr = this.gameObject.transform.FindChild("Label_HeightText");
                if (tr != null)
                {
                    m_label_height = tr.GetComponent<UILabel>();
                }
            }
            return m_label_height;
        }
    }

    private UILabel label_bwh
    {
        get
        {
            if (m_label_bwh == null)
            {
                Transform tr = this.gameObject.transform.FindChild("Label_BwhText");
                if (tr != null)
                {
                    m_label_bwh = tr.GetComponent<UILabel>();
                }
            }
            return m_label_bwh;
        }
    }

    private UILabel label_hand
    {
        get
        {
            if (m_label_hand == null)
            {
                Transform tr = this.gameObject.transform.FindChild("Label_HandText");
                if (tr != null)
                {
                    m_label_hand = tr.GetComponent<UILabel>();
                }
            }
            return m_label_hand;
        }
    }

    /// <summary>
    /// Cached like the labels; stays null and is searched again each time if no child of that name
    /// exists.
    /// </summary>
    private Transform profile_base
    {
        get
        {
            if (m_profile_base == null)
            {
                m_profile_base = transform.FindChild("ProfileBase");
            }
            return m_profile_base;
        }
    }

    private ui.common.CtrlClipItem clip_item
    {
        get
        {
            if (m_clip_item == null)
            {
                m_clip_item = GetComponent<ui.common.CtrlClipItem>();
            }
            return m_clip_item;
        }
    }

    /// <summary>
    /// Unlike the label lookups, the clip item and the collider are taken from this object itself,
    /// not from a child.
    /// </summary>
    private BoxCollider box_collider
    {
        get
        {
            if (m_box_collider == null)
            {
                m_box_collider = GetComponent<BoxCollider>();
            }
            return m_box_collider;
        }
    }

    public float add_height
    {
        get { return m_add_height; }
    }
    #endregion

    #region 生成、破棄

    /// <summary>
    /// The starting height is saved here so that ChangeHeight adds to the original scale instead of
    /// compounding. Calling it twice with 50 gives the same result as calling it once. If
    /// ProfileBase is missing, the base stays 0.
    /// </summary>
    private void Awake()
    {
        if (profile_base != null)
        {
            profile_base_height = profile_base.localScale.y;
        }
    }
    #endregion

    #region publicメソッド

	/// 説明文のセットアップを内部で行うメソッド
	/// 呼び出し側は、説明文の反映は自分で行うこと
	/// 引数		cardid:表示するキャラのカードID
	///			love:入手している親愛度数値
	public bool setProfileData(int cardid, int love)
	{
	    // Returning false here or below leaves every label unchanged.
	    if (TSingleton<CardDataContainer>.getInstance == null)
	    {
	        return false;
	    }

	    CardCsvData cardcvsdata = TSingleton<CardDataContainer>.getInstance.getCardCsvData(cardid);
	    if (cardcvsdata == null)
	    {
	        return false;
	    }

        //親愛度数値に応じて表示するプロパティのタイプを決める
        CardCsvData.DISP_PROFILE_TYPE proftype = CardCsvData.DISP_PROFILE_TYPE.NORMAL;
        // For example, with love_max 100, a love of 100 or 120 selects LOVE_MAX, while 99 keeps
        // NORMAL.
        if (love >= cardcvsdata.love_max)
        {
            proftype = CardCsvData.DISP_PROFILE_TYPE.LOVE_MAX;
        }

        // The enum value is cast to an array index, so disp_profiles needs an entry at the index
        // of each profile type.
        CardCsvData.DISP_PROFILE disp_prof = cardcvsdata.disp_profiles[(int)proftype];

        //各ラベルへの反映
        if (label_gender != null)
        {
            // The getter in the condition has filled m_label_gender, so the field is non-null
            // here. Each label below uses the same pattern.
            m_label_gender.text = disp_prof.sex;
        }
        if (label_weight != null)
        {
            m_label_weight.text = disp_prof.weight;
        }
        if (label_height != null)
        {
            m_label_height.text = disp_prof.height;
        }
        if (label_bwh != null)
        {
            m_label_bwh.text = disp_prof.three_size;
        }
        if (label_hand != null)
        {
            m_label_hand.text = disp_prof.hand;
        }

        return true;
	}

    /// 各要素を指定の高さ分伸ばす
    /// 引数		height:伸ばす距離	
    private void ChangeHeight(float height)
    {
        // Example: a starting y scale of 200 and a height of 50 give 250 for the background's y
        // scale and for the clip item's hit_size and size. The collider centre is then set to y
        // -25.
        float new_height = profile_base_height + height;
        if (profile_base != null)
        {
            m_profile_base.localScale = new Vector3(m_profile_base.localScale.x, new_height, m_profile_base.localScale.z);
        }

        if (clip_item != null)
        {
            m_clip_item.hit_size = new Vector3(m_clip_item.hit_size.x, new_height, m_clip_item.hit_size.z);
            m_clip_item.size = new Vector3(m_clip_item.size.x, new_height, m_clip_item.size.z);
        }

        if (box_collider != null)
        {
            // Moving the centre down by half the added height keeps the collider's top fixed while
            // it covers the longer base. The x and z of the centre are reset to 0.
            box_collider.center = new Vector3(0, -(height * 0.5f), 0);
        }

    }
	#endregion

}

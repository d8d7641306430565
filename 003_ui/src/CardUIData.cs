/*
 * Fills one card display prefab from master CSV data or from a server CardInfo. Awake binds
 * widgets by child name. Either SetParam overload then stores the card id and CSV row, writes
 * numbers into the number-tip children and starts an asynchronous icon load. It ends with
 * SetBaseParam, which sets emblem, type, frame, rarity and name and hides the mode, leader and new
 * marks. The CardInfo overload also fills the exp bar and labels, and it must look up m_card_data
 * before those steps and before setCardImage, since they read the card's love maximum. Protected
 * virtual members let subclasses change sprite names, icon loading and label layout.
 */
using UnityEngine;
using System;

using proto;

public class CardUIData : INSMonoBehaviour
{
	/// <summary>
	/// Set only by the CardInfo overload of SetParam, so after the id-only overload it still holds
	/// whatever an earlier call stored.
	/// </summary>
	protected proto.CardInfo m_card_info;
	/// <summary>
	/// CSV row for m_cardID; null after a failed lookup, in which case SetParam returns false
	/// before touching any widget.
	/// </summary>
	protected CardCsvData m_card_data;

	public GameObject Atk;
	public GameObject Cost;
	public GameObject HP;
	public GameObject Lv;

	public UITexture Dmy_chr;
	public UISprite Dmy_emblem;
	public UISprite Dmy_frame;
	public UISprite Dmy_leader;
	public UISprite Dmy_mode;
	public UISprite Dmy_rarity;
	public UISprite Dmy_type;

	public UILabel Label_NameA;
	public UILabel Label_NameBa;
	public UILabel Label_NameBb;
	public UISprite new_dw;
	public UISprite new_up;
	public GameObject ExpBar;
	public UILabel Label_limitover;
	public UILabel Label_Lv;
	public UILabel Label_Love;

	/// <summary>
	/// Per-instance material created on each clone load; a later clone load replaces it with a
	/// fresh copy.
	/// </summary>
	private Material m_mat;
    
    /// <summary>
    /// Sprite names that setModeState switches the mode marker to; subclasses override these three
    /// to use another sprite set.
    /// </summary>
    protected virtual string CARD_MODE_SPRT_SELECT
    {
        get { return mCARD_MODE10_SPRT_SELECT; }
    }

    protected virtual string CARD_MODE_SPRT_USAGE
    {
        get { return mCARD_MODE10_SPRT_USAGE; }
    }

    protected virtual string CARD_MODE_SPRT_PROTECT
    {
        get { return mCARD_MODE10_SPRT_PROTECT; }
    }

    private const string mCARD_MODE10_SPRT_SELECT = "mode10_000_0";
    private const string mCARD_MODE10_SPRT_USAGE = "mode10_001_0";
    private const string mCARD_MODE10_SPRT_PROTECT = "mode10_002_0";

	public int cardID { get { return m_cardID; }set { m_cardID = value; } }
	private int m_cardID;

	/// <summary>
	/// Widgets are bound only while the object is active in the hierarchy; an inactive object keeps
	/// whatever references the inspector set.
	/// </summary>
	protected virtual void Awake()
	{
		//!< アクティブじゃないと、Findできない
		if (!this.gameObject.activeInHierarchy)
		{
			Dbg.Log("This gameObject is Not Activate !!");
			return;
		}

		Transform dmy;

		// Each lookup overwrites its field only when a direct child with that exact name exists,
		// so an absent child leaves the inspector reference unchanged.
		dmy = base.transform.Find("Anm_NumAtk");		if ( dmy ) { Atk = dmy.gameObject; }
		dmy = base.transform.Find("Anm_NumCost");		if ( dmy ) { Cost = dmy.gameObject; }
		dmy = base.transform.Find("Anm_NumHp");			if ( dmy ) { HP = dmy.gameObject; }
		dmy = base.transform.Find("Anm_NumLv");			if ( dmy ) { Lv = dmy.gameObject; }

		dmy = base.transform.Find("Dmy_chr");			if ( dmy ) { Dmy_chr = dmy.GetComponent<UITexture>(); }
		dmy = base.transform.Find("Dmy_emblem");		if ( dmy ) { Dmy_emblem = dmy.GetComponent<UISprite>(); }
		dmy = base.transform.Find("Dmy_frame");			if ( dmy ) { Dmy_frame = dmy.GetComponent<UISprite>(); }
		dmy = base.transform.Find("Dmy_leader");		if ( dmy ) { Dmy_leader = dmy.GetComponent<UISprite>(); }
		dmy = base.transform.Find("Dmy_mode");			if ( dmy ) { Dmy_mode = dmy.GetComponent<UISprite>(); }
		dmy = base.transform.Find("Dmy_rarity");		if ( dmy ) { Dmy_rarity = dmy.GetComponent<UISprite>(); }
		dmy = base.transform.Find("Dmy_type");			if ( dmy ) { Dmy_type = dmy.GetComponent<UISprite>(); }

		dmy = base.transform.Find("Label_NameA");		if ( dmy ) { Label_NameA = dmy.GetComponent<UILabel>(); }
		dmy = base.transform.Find("Label_NameBa");		if ( dmy ) { Label_NameBa = dmy.GetComponent<UILabel>(); }
		dmy = base.transform.Find("Label_NameBb");		if ( dmy ) { Label_NameBb = dmy.GetComponent<UILabel>(); }
		dmy = base.transform.Find("new_dw");			if ( dmy ) { new_dw = dmy.GetComponent<UISprite>(); }
		dmy = base.transform.Find("new_up");			if ( dmy ) { new_up = dmy.GetComponent<UISprite>(); }
	}

	//!<	フラグ制御
	public enum ViewSetting
	{
		MODE,		//!< 保護安定表示制御.
		LEADER,		//!< リーダー表示制御.
		NEW_UP,		//!< NEW UP フレーム.
		NEW_DW,		//!< NEW DW フレーム.
	}
    //!<  Modeのモード識別
    public enum MODE_STATE
    {
        DEFAULT,
        PROTECT,
        USAGE,
        SELECT
    }

	//!<	フラグ制御
	public void SetViewSetting(ViewSetting view, bool flag)
	{
			// Each case only toggles its widget's GameObject and does nothing when that widget is
			// unbound; SetBaseParam calls this with false for all four flags.
			switch (view)
			{
			case ViewSetting.MODE:
				{
					if ( Dmy_mode ) { Dmy_mode.gameObject.SetActive(flag); }
					break;
				}
			case ViewSetting.LEADER:
				{
					if ( Dmy_leader ) { Dmy_leader.gameObject.SetActive(flag); }
					break;
				}
			case ViewSetting.NEW_UP:
				{
					if ( new_up ) { new_up.gameObject.SetActive(flag); }
					break;
				}
			case ViewSetting.NEW_DW:
				{
					if ( new_dw ) { new_dw.gameObject.SetActive(flag); }
					break;
				}
		}
	}

    //!<	表示内容をセットする(マスタデータIDのみセットする場合).
    public virtual bool SetParam(int card_id, bool is_clone = false)
	{
		// Fills from master data alone, so level always shows 1, atk and HP come from the initial
		// parameters, and the exp bar and labels are left as they were.
		CardDataContainer card_data_container = TSingleton<CardDataContainer> .getInstance;

		m_cardID = card_id;
		m_card_data = card_data_container.getCardCsvData(m_cardID);
		if ( m_card_data == null )
		{
			Dbg.LogWarning("Not Found CardID :" + m_cardID);
			return false;
		}

		// ステータス
		if ( Atk )			{ setNumberTip(Atk,		m_card_data.param_init.atkp); }
		if ( Cost )			{ setNumberTip(Cost,	m_card_data.cost); }
		if ( HP )			{ setNumberTip(HP,		m_card_data.param_init.hp); }
		if ( Lv )			{ setNumberTip(Lv,		1); }

		// The texture arrives later through the callback in SetCardImgeCore, not before this
		// method returns.
		setCardImage(m_cardID, is_clone);
		SetBaseParam(m_card_data);

		return true;
	}

	//!<	カード情報をセットする(ステータス更新無しで値をセットする場合に使用).
	public virtual bool SetParam(proto.CardInfo card_info, bool is_clone = false)
	{
		if( card_info == null )
		{
			Dbg.LogWarning("Un Expected NullCardInfo !!");
			return false;
		}

		CardDataContainer card_data_container = TSingleton<CardDataContainer>.getInstance;

		m_card_info = card_info;
		m_cardID = m_card_info.cardid;
		// Must be set here, because setLabelParam and setCardImage(CardInfo) below both read
		// m_card_data.
		m_card_data = card_data_container.getCardCsvData(m_cardID);
		if (m_card_data == null)
		{
			Dbg.LogWarning("Not Found CardID :" + m_cardID);
			return false;
		}

		// ステータス
		if (Atk)		{ setNumberTip(Atk, m_card_info.atkp); }
		// Cost always comes from the CSV row, while atk, HP and level come from the player's
		// CardInfo.
		if (Cost)		{ setNumberTip(Cost, m_card_data.cost); }
		if (HP)			{ setNumberTip(HP, m_card_info.hp); }
		if (Lv)			{ setNumberTip(Lv, m_card_info.lv); }

		setExpBar(card_info);		// ★ // 個別プロジェクト用変更点 // 経験値.
		setLabelParam(card_info);	// ★ // 個別プロジェクト用変更点 // Lv とかリミットオーバーのセット

		setCardImage(m_card_info, is_clone);
		SetBaseParam(m_card_data);

		return true;
	}
	//!< SetParam -> SetParamExpへ変更したいが、古いプロジェクトの為、存置 // 個別プロジェクト用変更点.
	public bool SetParamExp(proto.CardInfo card_info, bool is_clone = false)
	{
		return SetParam(card_info, is_clone);
	}
	//!< 共通項目セッター.
	public void SetBaseParam(CardCsvData card_data)
	{
		// 属性とフレーム.
		SkillCsvData skll_csv = TSingleton<SkillDataContainer>.getInstance.
			getSkillCsvData(card_data.skill_id.normal_skillid);
		// The attribute is taken from the card's normal skill; when that skill has no CSV row,
		// ATTR.NULL is passed instead.
		setEmblemAndType(skll_csv == null ? (int)ATTR.NULL : (int)skll_csv.attr);
		setCardframe(card_data.rarity);
		setRarity(card_data.rarity);


		// 名前テキスト.
		if ( Label_NameA ) { Label_NameA.text = card_data.name; }
		// Both B name labels are hidden, so only Label_NameA shows the name.
		if ( Label_NameBa ) { Label_NameBa.gameObject.SetActive(false); }
		if ( Label_NameBb ) { Label_NameBb.gameObject.SetActive(false); }

		// フラグ非表示処理.
		SetViewSetting(ViewSetting.MODE, false);
		SetViewSetting(ViewSetting.LEADER, false);
		SetViewSetting(ViewSetting.NEW_UP, false);
		SetViewSetting(ViewSetting.NEW_DW, false);
	}

	//_________________________________________________
	//!<	数字にTipを持たせた、ナンバーをセットする.
	void setNumberTip(GameObject go, int num)
	{
		// Does nothing when the object is null or has no NumberTipSpriteLong component.
		if (go)
		{
			ui.common.NumberTipSpriteLong num_tip = go.GetComponent<ui.common.NumberTipSpriteLong>();
			if (num_tip)
			{
				num_tip.updateNumber(num);
			}
		}
	}

	//!<	画像をセット.
	public void setCardImage(int cardid, bool is_clone = false)
	{
		SetCardImgeCore(cardid, false, is_clone);
	}
	/// <summary>
	/// Requests the max-state icon only when both level and love are at maximum; the love check
	/// reads m_card_data, so it must already belong to this card.
	/// </summary>
	public void setCardImage(proto.CardInfo card_info, bool is_clone = false)
	{
		bool max = false;
		if (CardMgr.isLvMax(card_info) && CardMgr.isLoveMax(card_info, m_card_data))
		{
			max = true;
		}

		SetCardImgeCore(card_info.cardid, max, is_clone);
	}
	/// <summary>
	/// The callback captures id and is_clone; a null texture only logs a warning. With is_clone the
	/// texture goes on a new copy of the widget's material, leaving the original material's texture
	/// as it was; otherwise it is set directly as mainTexture. Either way nothing changes once
	/// Dmy_chr is null.
	/// </summary>
	void SetCardImgeCore(int id, bool is_max, bool is_clone = false)
	{
		//----- カードアイコンを読む-----
		loadCardIcon(id, 10, is_max, delegate(Texture2D tex)
		{
			if (tex == null)
			{
				Dbg.LogWarning("Not Found CardID:" + id);
				return;
			}

			if (is_clone)
			{
				if (!Dmy_chr) { return; }
				m_mat					= new Material(Dmy_chr.material);
				m_mat.mainTexture		= tex;
				if (Dmy_chr) { Dmy_chr.material = m_mat; }
			}
			else
			{
				if (Dmy_chr && tex) { Dmy_chr.mainTexture = tex; }
			}
		});
	}

	/// <summary>
	/// Passes this as the owner of the asynchronous load; subclasses can override it to load the
	/// icon another way.
	/// </summary>
	protected virtual void loadCardIcon(int id, int size, bool is_max, System.Action<Texture2D> end_callback)
	{
		TextureMgr.loadCardIconAsync(id, 10, is_max, end_callback, this);
	}

	//!<	属性テクスチャ文字列.
	protected virtual void setEmblemAndType(int attr)
	{
		if (Dmy_emblem) { Dmy_emblem.spriteName = TextureMgr.getEmblemIconName((ATTR)attr, 10); }
		if (Dmy_type) { Dmy_type.spriteName = TextureMgr.getTypeIconName((ATTR)attr, 1); }
	}

	//!<	フレームの種類を設定する.
	protected virtual void setCardframe(int rarity)
	{
		if (Dmy_frame) { Dmy_frame.spriteName = TextureMgr.getCardFrameIconName((RARITY)rarity, 10); }
	}

	//!<	レアリティの設定する.
	protected virtual void setRarity(int rarity)
	{
		if (Dmy_rarity){ Dmy_rarity.spriteName = TextureMgr.getCardRarityIconName((RARITY)rarity, 10); }
	}

	//!<	リーダー表示制御.
	public void setLeaderFrame(bool is_leader = true)
	{
		if (Dmy_leader){ Dmy_leader.gameObject.SetActive(is_leader); }
	}

	public void setNewMarkTop(bool is_new = true)
	{
		if (new_up) { new_up.gameObject.SetActive(is_new); }
	}

	public void setNewMarkBottom(bool is_new = true)
	{
		if (new_dw) { new_dw.gameObject.SetActive(is_new); }
	}

    //!<  保護安定状態設定.
    public void setModeState(MODE_STATE mode = MODE_STATE.DEFAULT)
    {
		// Does nothing when Dmy_mode is unbound. DEFAULT and any unlisted value hide the marker;
		// the other states show it with the sprite from the matching virtual property.
		if ( !Dmy_mode ) { return; }
        switch (mode)
        {
            case MODE_STATE.DEFAULT:
                Dmy_mode.gameObject.SetActive(false);
                break;

			case MODE_STATE.PROTECT:
                Dmy_mode.gameObject.SetActive(true);
                Dmy_mode.spriteName = CARD_MODE_SPRT_PROTECT;
                break;

            case MODE_STATE.USAGE:
                Dmy_mode.gameObject.SetActive(true);
                Dmy_mode.spriteName = CARD_MODE_SPRT_USAGE;
                break;

			case MODE_STATE.SELECT:
				Dmy_mode.gameObject.SetActive(true);
				Dmy_mode.spriteName = CARD_MODE_SPRT_SELECT;
				break;

            default:
                Dmy_mode.gameObject.SetActive(false);
                break;
        }
    }
    
	//!<	Bar表示制御.
    protected virtual void setExpBar(proto.CardInfo card_info)
	{
		// 個別プロジェクト用変更点.
		if ( ExpBar )
		{
			Vector3 exp_scale	= ExpBar.transform.localScale;
			exp_scale.x			= 0.0f;
			if( ( card_info.exp + card_info.next_lv_exp - card_info.now_lv_exp ) != 0 )
			{
				// Progress fraction within the current level. Example: exp 150, now_lv_exp 100,
				// next_lv_exp 50 gives (150-100)/(150+50-100) = 50/100 = 0.5. A zero denominator
				// logs a warning and leaves the bar at 0.
				exp_scale.x = (float)(card_info.exp - card_info.now_lv_exp) / (float)(card_info.exp + card_info.next_lv_exp - card_info.now_lv_exp);
			}
			else
			{
				Dbg.LogWarning("exp_scale ZERO DIVIDE!!");
				exp_scale.x			= 0.0f;
			}
			ExpBar.transform.localScale = exp_scale;
		}
		Dbg.Log("override_ExpParam");
	}

	//!<	リミットオーバーとか表示制御.
    protected virtual void setLabelParam(proto.CardInfo card_info)
	{
		// Level and love are written as current/max; the love maximum comes from m_card_data, so
		// the CSV row has to be looked up first.
		if ( Label_Lv )				{ Label_Lv.text				= string.Format("{0:d}/{1:d}", card_info.lv,card_info.lv_max); }
		if ( Label_limitover )		{ Label_limitover.text		= string.Empty; }
		if ( Label_Love )			{ Label_Love.text			= string.Format("{0:d}/{1:d}", card_info.love,m_card_data.love_max); }
	}
    
	//!<	剥がした時に値をクリアする.
	public void clearBasePlateParam()
	{
		// Zeroes the exp bar and resets the labels to fixed placeholder text, without touching the
		// icon or the number tips.
		if ( ExpBar )
		{
			Vector3 exp_scale	= ExpBar.transform.localScale;
			exp_scale.x			= 0.0f;
			ExpBar.transform.localScale = exp_scale;
		}
		if ( Label_Lv ) { Label_Lv.text = "0"; }
		if ( Label_limitover ) { Label_limitover.text = "あと　0回"; }
		if ( Label_Love ) { Label_Love.text = "0"; }
	}

	//!<	uitextureのvar有効活用のため、UITextureプロパティクリア.
	public void clearUITexture()
	{
		// Icon callbacks still pending for this object then find Dmy_chr null and leave the
		// texture alone.
		Dmy_chr = null;
	}
}

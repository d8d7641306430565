/*
 * Shows one team member slot: name, friend mark, arthur and job icons, a background that marks
 * selection, and a card icon loaded asynchronously in Awake. TeamSlPlMember sets player, admin and
 * idx, then drives the slot through SetArthur, SetInfo, SetBG and Clear, and a click is passed
 * back through admin.SelectMemeber(idx). Card id and level are kept in fields, so a card set
 * before the icon finishes loading is applied once it arrives.
 */
using UnityEngine;

public class TeamSlPlInfo : INSMonoBehaviour
{
	/// <summary>
	/// Index of the shown entry in its partner list, or -1 when the slot is empty.
	/// </summary>
	private int m_partner_info_idx = -1;
	[SerializeField] private UISprite m_bg;
	[SerializeField] private UILabel m_name;
	[SerializeField] private UISprite m_arthur;
	[SerializeField] private UISprite m_job;
	[SerializeField] private UISprite m_friend_mark;
	private bool m_player = false;
	private ARTHUR_TYPE m_arthur_type = ARTHUR_TYPE.NULL;
	private TeamSlPl.PartnerData m_partner_info = null;

	[SerializeField]
	private GameObject m_card_link;
	private ui.common.CardIcon20_00 m_card_icon = null;
	private int m_cardid = 20000001;
	private int m_cardlv = 99;

	private TeamSlPlMember m_admin = null;

	private int m_idx = -1;

	#region accsesor
	public bool player
	{
		set
		{
			m_player = value;
		}
		get
		{
			return m_player;
		}
	}

	public ARTHUR_TYPE arthur_type
	{
		get
		{
			return m_arthur_type;
		}
	}

	public TeamSlPl.PartnerData partner_info
	{
		get
		{
			return m_partner_info;
		}
	}

	public int partner_info_idx
	{
		get
		{
			return m_partner_info_idx;
		}
	}

	public TeamSlPlMember admin
	{
		set
		{
			m_admin = value;
		}
		get
		{
			return m_admin;
		}
	}

	public int idx
	{
		set
		{
			m_idx = value;
		}
		get
		{
			return m_idx;
		}
	}
	#endregion

	protected override void OnDestroy()
	{
		if (m_card_icon != null)
		{
			GameObject.Destroy(m_card_icon.gameObject);
			m_card_icon = null;
		}
		base.OnDestroy();
	}

	void Awake()
	{
		SetFriend(false);
		if (m_card_icon == null)
		{
			// The callback drops a second icon if one is already held, and destroys a loaded
			// object that has no CardIcon20_00.
			UIMgr.create2DAsync("Card/Card20_00", m_card_link.transform, (GameObject obj) =>
			{
				if (obj == null)
				{
					return;
				}
				if (m_card_icon != null)
				{
					GameObject.Destroy(obj);
				}
				else
				{
					obj.GetComponent<BoxCollider>().enabled = false;
					m_card_icon = obj.GetComponent<ui.common.CardIcon20_00>();
					if (m_card_icon == null)
					{
						GameObject.Destroy(obj);
						return;
					}
					else
					{
						m_card_icon.viewMode = ui.common.CardIcon20_00.ViewMode.Level;
                        m_card_icon.notifyLoad += () =>
				        {
                            m_card_icon.gameObject.SetActive(false);
                            m_card_icon.gameObject.SetActive(true);
				        };
					}
				}
				// Applies the stored card id and level, which hold whatever SetCard recorded
				// before the icon existed, or the field defaults.
				OnSetCard();
			}, this);
		}
	}

	public void SetInfo(TeamSlPl.PartnerData info, int info_idx)
	{
		// A partner entry wins over a deck entry; a non-null info with neither leaves the display
		// unchanged but is still stored below.
		if (info != null)
		{
			if (info.partner != null)
			{
				SetName(info.partner.name);
				SetFriend(info.partner.is_friend != 0);
				SetCard(info.partner.leader_card);
			}
			else if (info.deck != null)
			{
				SetName(info.name);
				SetFriend(false);
				SetCard(info.leader_card);
			}
		}
		else
		{
			SetName(string.Empty);
			SetFriend(false);
			SetCardHide(true);
		}
		m_partner_info = info;
		m_partner_info_idx = info_idx;
	}

	public void Clear()
	{
		SetBG(false);
		SetInfo(null, -1);
	}

	public void SetBG(bool select)
	{
		// The player slot always uses one fixed base sprite; other slots swap the last two
		// characters of the current sprite name for 00 or 01, so a name ending in _00 becomes _01
		// when selected.
		if (player)
		{
			m_bg.spriteName = "TeamSlPl_PlayerBase_00";
		}
		else
		{
			var cur = m_bg.spriteName;
			m_bg.spriteName = string.Format("{0}{1:D2}", cur.Substring(0, cur.Length - 2), select ? 1 : 0);
		}
		SetJob(select);
	}

	public void SetName(string name)
	{
		m_name.text = name;
	}

	public void SetArthur(ARTHUR_TYPE type)
	{
		// Changing the arthur type clears the slot's entry and its selection background.
		if (m_arthur_type != type)
		{
			Clear();
		}
		m_arthur_type = type;
		var cur = m_arthur.spriteName;
		m_arthur.spriteName = string.Format("{0}{1:D2}", cur.Substring(0, cur.Length - 2), (int)type);
		SetBG(false);
	}

	private void SetJob(bool select)
	{
		// The job icon is hidden for ARTHUR_TYPE.NULL; otherwise the last five characters of its
		// sprite name are replaced by the type's number and the selection flag, so type value 2,
		// selected, gives a name ending in 02_01.
		m_job.enabled = m_arthur_type != ARTHUR_TYPE.NULL;
		if (m_job.enabled)
		{
			var cur = m_job.spriteName;
			m_job.spriteName = string.Format("{0}{1:D2}_{2:D2}", cur.Substring(0, cur.Length - 5), (int)m_arthur_type, select ? 1 : 0);
		}
	}

	private void SetFriend(bool is_friend)
	{
		if (m_friend_mark != null)
		{
			m_friend_mark.gameObject.SetActive(is_friend);
		}
	}

	private void SetCard(int cardid, int lv)
	{
		m_cardid = cardid;
		m_cardlv = lv;
		// Before the icon has loaded, only the fields change and the Awake callback applies them
		// later.
		if (m_card_icon != null)
		{
			OnSetCard();
		}
	}

	private void OnSetCard()
	{
		SetCardHide(false);
		m_card_icon.setDataFromID(m_cardid);
		m_card_icon.setLevel(m_cardlv);
        m_card_icon.gameObject.SetActive(false);
        m_card_icon.gameObject.SetActive(true);
	}

	private void SetCard(proto.PartnerCardInfo card_info)
	{
		if (card_info == null)
		{
			SetCardHide(true);
		}
		else
		{
			SetCard(card_info.cardid, card_info.lv);
		}
	}

	private void SetCard(proto.CardInfo card_info)
	{
		if (card_info == null)
		{
			SetCardHide(true);
		}
		else
		{
			SetCard(card_info.cardid, card_info.lv);
		}
	}

	private void SetCardHide(bool b)
	{
		if (m_card_icon != null)
		{
			m_card_icon.gameObject.SetActive(!b);
		}
	}

	private void onClick()
	{
		if (admin != null)
		{
			admin.SelectMemeber(idx);
		}
	}
}

/*
 * Draws one row of the partner picker from the TeamSlPl scene's partners data at this row's index:
 * friend points, friend mark, name, leader card and three switchable sub-views. Each frame it
 * highlights itself when its index matches the selected member slot's partner_info_idx, and an
 * accepted click goes to the list's onSelectItem.
 */
using UnityEngine;

public class TeamSlPlListItem : ui.common.DynamicPickerItem
{
	[SerializeField] private UISprite m_bg;
	/// <summary>
	/// True only while updateItem found data for this row; clicks on inactive rows are ignored.
	/// </summary>
	private bool m_active = false;
	private bool m_select = false;

	[SerializeField] private UISprite m_friend_point;
	[SerializeField] private UISprite m_friend_mark;
	[SerializeField] private UILabel m_name;
	[SerializeField] private TeamSlPlListItemDeck m_deck;
	[SerializeField] private TeamSlPlListItemStatus m_status;
	[SerializeField] private TeamSlPlListItemComment m_comment;
	[SerializeField] private GameObject m_card_link;
	private ui.common.CardIcon20_00 m_card_icon = null;

	protected override void OnDestroy()
	{
		if (m_card_icon != null)
		{
			GameObject.Destroy(m_card_icon.gameObject);
			m_card_icon = null;
		}
		base.OnDestroy();
	}

	void Update()
	{
		var partner = TSceneBaseBehaviourSingleton<TeamSlPl>.Instance;
		if( partner != null )
		{
			var member = partner.member.GetSelectMember();
			if (member != null)
			{
				// Compares this row's index with the selected slot's stored list index, so the row
				// of the entry already placed in that slot is lit.
				SetBG(member.partner_info_idx == index);
			}
			else
			{
				SetBG(false);
			}
		}
	}

	public override void notifyClick(bool b)
	{
		base.notifyClick(b);

        // Only the b == true notification of an active row plays the decide sound and selects.
        if( b )
        {
            if (m_active)
            {
                Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00);
                
                var partner = TSceneBaseBehaviourSingleton<TeamSlPl>.Instance;
                if( partner != null )
                {
                    partner.list.onSelectItem( this );
                }
            }
        }
    }

	protected override bool updateItem()
	{
		// Cleared first so the row counts as inactive whenever a check below fails and false is
		// returned.
		m_active = false;
		
		if (TSceneBaseBehaviourSingleton<TeamSlPl>.Instance == null) return false;

		var data_list = TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.partners;
		if (data_list != null)
		{
			if (data_list.data != null)
			{
				if (data_list.data.Count > index)
				{

					var data = data_list.data[index];
					if (data != null)
					{
						m_active = true;

						// Partner fields take precedence; a deck-only entry shows no friend points
						// and no friend mark.
						if (data.partner != null)
						{
							var partner = data.partner;
							SetFriendPoint(partner.get_fp);
							SetFriend(partner.is_friend == 1);
							SetName(partner.name);
							SetCard(partner.leader_card);
						}
						else if (data.deck != null)
						{
							SetFriendPoint(0);
							SetFriend(false);
							SetName(data.name);
							SetCard(data.leader_card);
						}
						// All three sub-views are activated so they can be filled, then
						// DisplaySwitch leaves only the list's current one visible.
						m_deck.gameObject.SetActive(true);
						m_deck.SetInfo(data);
						m_status.gameObject.SetActive(true);
						m_status.SetInfo(data);
						m_comment.gameObject.SetActive(true);
						m_comment.SetInfo(data);
						DisplaySwitch(TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.list.display);
						return true;
                    }
				}
			}
		}

		return false;
	}

	public void DisplaySwitch(TeamSlPlList.Display disp)
	{
		m_deck.gameObject.SetActive(disp == TeamSlPlList.Display.Deck);
		m_status.gameObject.SetActive(disp == TeamSlPlList.Display.Status);
		m_comment.gameObject.SetActive(disp == TeamSlPlList.Display.Comment);
	}

	public void SetBG(bool is_select)
	{
		// The early return keeps Update's per-frame call from rewriting the sprite name; a real
		// change swaps its last two characters for 00 or 01.
		if (m_select == is_select)
		{
			return;
		}
		m_select = is_select;
		var cur = m_bg.spriteName;
		m_bg.spriteName = string.Format("{0}{1:D2}", cur.Substring(0, cur.Length - 2), is_select ? 1 : 0);
	}

	private void SetFriendPoint(int point)
	{
		int frame;
		// Point values map to sprite frames: 20 gives frame 1, 10 gives frame 2, anything else
		// hides the mark; for example 10 shows FriendPoint02_00.
		switch (point)
		{
			case 20:
				frame = 1;
				break;
			case 10:
				frame = 2;
				break;
			default:
				frame = 0;
				break;
		}
		m_friend_point.enabled = frame != 0;
		if (m_friend_point.enabled)
		{
			m_friend_point.spriteName = string.Format("FriendPoint{0:D2}_00", frame);
		}
	}

	private void SetFriend(bool b)
	{
		m_friend_mark.gameObject.SetActive(b);
	}

	private void SetName(string name)
	{
		m_name.text = name;
	}

	private void SetCard(int cardid, int lv)
	{
		// The icon is created on first use; its callback then applies the card from this call
		// unless the id is -1.
		if (m_card_icon == null)
		{
			UIMgr.create2DAsync("Card/Card20_00", m_card_link.transform, (GameObject obj) =>
			{
				if (obj == null)
				{
					return;
				}
				obj.GetComponent<BoxCollider>().enabled = false;
				m_card_icon = obj.GetComponent<ui.common.CardIcon20_00>();
				if (m_card_icon == null)
				{
					GameObject.Destroy(obj);
				}
				else
				{
                    m_card_icon.viewMode = ui.common.CardIcon20_00.ViewMode.Level;
					if (cardid != -1)
					{
						OnSetCard(cardid, lv);
					}
				}
			}, this);
		}
		else
		{
			OnSetCard(cardid, lv);
		}
	}

	private void OnSetCard(int cardid, int lv)
	{
		SetCardHide(false);
		m_card_icon.setDataFromID(cardid);
		m_card_icon.setLevel(lv);
	}

	private void SetCard(proto.PartnerCardInfo card_info)
	{
		if (card_info != null)
		{
			SetCard(card_info.cardid, card_info.lv);
		}
		else
		{
			SetCardHide(true);
		}
	}

	private void SetCard(proto.CardInfo card_info)
	{
		if (card_info != null)
		{
			SetCard(card_info.cardid, card_info.lv);
		}
		else
		{
			SetCardHide(true);
		}
	}

	private void SetCardHide(bool b)
	{
		if (m_card_icon != null)
		{
			m_card_icon.gameObject.SetActive(!b);
		}
	}
}

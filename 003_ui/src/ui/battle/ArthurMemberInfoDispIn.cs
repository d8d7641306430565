/*
 * In-room view showing the member's deck rank sprite, leader fame, leader card icon and
 * first-matching marker. The card icon is created asynchronously on the first SetInfo. The card id
 * and level are kept in fields, so the load callback and later SetInfo calls both apply the latest
 * values through OnSetupCardIcon.
 */
using UnityEngine;

namespace ui.battle
{
	using ui.common;

	public class ArthurMemberInfoDispIn : ArthurMemberInfoDisp
	{
		[SerializeField]
		private UISprite m_deck_rank_sprite;

		[SerializeField]
		private UILabel m_fame_label;

		[SerializeField]
		private Transform m_link_card;

		[SerializeField]
		private GameObject m_first_matching_icon;

		private CardIcon20_00 m_card_icon;

		private int m_card_id;

		private int m_card_lv;

		public override void SetInfo(RoomMemberInfo info)
		{
			base.SetInfo(info);
			string text = this.m_deck_rank_sprite.spriteName;
			// Replaces the last two characters of the current sprite name with the rank padded to
			// two digits; a name ending in "01" with rank 7 keeps its prefix and ends in "07". The
			// name needs at least two characters.
			this.m_deck_rank_sprite.spriteName = string.Format("{0}{1:D2}", text.Substring(0, text.Length - 2), (int)info.deck_rank);
			this.m_fame_label.text = info.leader_fame.ToString();
			this.m_card_id = info.leader_cardid;
			this.m_card_lv = info.leader_lv;
			if (this.m_card_icon == null)
			{
				UIMgr.create2DAsync("Card/Card20_00", this.m_link_card, delegate(GameObject obj)
				{
					if (obj == null)
					{
						return;
					}
					if (this.m_card_icon != null)
					{
						GameObject.Destroy(obj);
					}
					else
					{
						// The icon's collider is disabled, so the icon does not receive input in
						// this view.
						obj.GetComponent<BoxCollider>().enabled = false;
						this.m_card_icon = obj.GetComponent<CardIcon20_00>();
						this.m_card_icon.viewMode = CardIcon20_00.ViewMode.Level;
						this.OnSetupCardIcon();
					}
				}, this);
			}
			else
			{
				this.OnSetupCardIcon();
			}
			this.m_first_matching_icon.SetActive(info.is_first_matching);
		}

		private void OnSetupCardIcon()
		{
			this.m_card_icon.setDataFromID(this.m_card_id);
			this.m_card_icon.setLevel(this.m_card_lv);
		}
	}
}

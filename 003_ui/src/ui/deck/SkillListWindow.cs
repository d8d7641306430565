/*
 * A window that lists the skills of one deck's cards. SetDeckCards must run before the window
 * opens, because DoOpen sizes the list from cardInfos. Items read cards through SkillListItem's
 * static delegate, which is subscribed in DoInitialize and removed in DoDestroy.
 */
using ui.common;
using UnityEngine;
using ui.cmn;
using System.Linq;
using proto;

namespace ui.deck
{
	public class SkillListWindow : CmnWindowBase
	{
		protected override bool DoInitialize()
		{
			SkillListItem.GetCardInfoDelegate += this.GetCardInfo;
			return true;
		}

		protected override void DoOpen()
		{
			// The item count is set, the items are refreshed, and the list is moved to its first
			// item.
			this.skillList.setItemCount(this.cardInfos.Length, true);
			this.skillList.updateItems();
			this.skillList.setItemIndex(0, false);
		}

		protected override void DoNotifyBack()
		{
			this.OnCloseButton();
		}

		public void SetDeckCards(CardInfo[] cards, ARTHUR_TYPE arthur_type, int deck_index)
		{
			// Null cards are dropped, so [A, null, B] gives two items, A and B.
			CardInfo[] array = (from info in cards
			where info != null
			select info).ToArray<CardInfo>();
			this.cardInfos = array.ToArray<CardInfo>();
			// The deck name uses the same format as DeckListItem: arthur type minus one, and a
			// 1-based deck number.
			this.deckNameLabel.text = StrTable.format(StrTable.MAIN_ID.DECK, 0, (int)arthur_type - 1, new object[]
			{
				deck_index + 1
			});
		}

		private CardInfo GetCardInfo(int index)
		{
			if (this.cardInfos == null)
			{
				return null;
			}
			// Index checks keep items past the end returning null, so they are left unfilled.
			if (index >= this.cardInfos.Length)
			{
				return null;
			}
			return this.cardInfos[index];
		}

		private void OnCloseButton()
		{
			// Clearing the cards makes every item lookup return null until SetDeckCards runs
			// again.
			this.cardInfos = null;
			this.Close();
		}

		protected override void DoDestroy()
		{
			SkillListItem.GetCardInfoDelegate -= this.GetCardInfo;
		}

		[SerializeField]
		private ui.common.SkillList skillList;

		[SerializeField]
		private UILabel deckNameLabel;

		private CardInfo[] cardInfos;
	}
}

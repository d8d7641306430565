/*
 * A skill list row that loads a Card20_00 icon under cardLink, gets its card from the static
 * GetCardInfoDelegate by item index, and shows that card's skill text. The bonus skill replaces
 * the normal one when the card's arthur type matches the one selected in DeckSl, and the class
 * sprite marks which skill was used.
 */
using System;
using ui.common;
using UnityEngine;
using proto;

namespace ui.deck
{
	public class SkillListItem : DynamicListItem
	{
		/// <summary>
		/// A static multicast Func returns the result of its last subscriber; SkillListWindow
		/// subscribes while it exists.
		/// </summary>
		public static event Func<int, CardInfo> GetCardInfoDelegate;

		protected override void Awake()
		{
			base.Awake();
			// The icon's colliders are disabled, and updateItem runs once the icon exists, because
			// earlier calls return false.
			UIMgr.create2DAsync("Card/Card20_00", this.cardLink, delegate(GameObject obj)
			{
				this.cardIcon = obj.GetComponent<CardIcon20_00>();
				Collider[] components = obj.GetComponents<Collider>();
				foreach (Collider component in components)
				{
					component.enabled = false;
				}
				this.updateItem();
			}, this);
			// The skill list found here is passed to the card control, whose long press refreshes
			// it.
			ui.common.SkillList skill_list = UnityEngine.Object.FindObjectOfType<ui.common.SkillList>();
			this.skillListCardControl.skill_list = skill_list;
		}

		protected override bool updateItem()
		{
			if (this.cardIcon == null)
			{
				return false;
			}
			if (SkillListItem.GetCardInfoDelegate == null)
			{
				return false;
			}
			CardInfo cardInfo = SkillListItem.GetCardInfoDelegate(this.index);
			if (cardInfo == null)
			{
				return false;
			}
			this.cardIcon.setDataFromCardInfo(cardInfo);
			CardCsvData cardCsvData = TSingleton<CardDataContainer>.getInstance.getCardCsvData(cardInfo.cardid);
			int skill_id = CardUtility.GetNormalSkillID(cardCsvData);
			bool flag = false;
			// A bonus skill id of zero means there is no bonus, so the normal skill stays.
			if (cardCsvData.GetBonusSkillID() != 0)
			{
				ARTHUR_TYPE arthurType = cardCsvData.GetArthurType();
				if (arthurType == TSceneBaseBehaviourSingleton<DeckSl>.Instance.selectedArthurType)
				{
					skill_id = CardUtility.GetBonusSkillID(cardCsvData);
					flag = true;
				}
			}
			SkillCsvData skillCsvData = TSingleton<SkillDataContainer>.getInstance.getSkillCsvData(skill_id, false);
			// The description is built for the card's level.
			this.descriptLabel.text = TSingleton<global::battle.BattlePluginMgr>.getInstance.GetSkillInfo2Explan(skillCsvData.explan, skillCsvData, cardInfo.lv);
			if (flag)
			{
				this.skillClassSprite.spriteName = "Deck_SkillType_00";
			}
			else
			{
				this.skillClassSprite.spriteName = "Deck_SkillType_01";
			}
			return true;
		}

		public override void notifyScroll()
		{
			base.notifyScroll();
			this.skillListCardControl.notifyScroll();
		}

		/// <summary>
		/// Only the loaded icon object is destroyed here; the remaining cleanup is left to the base
		/// class.
		/// </summary>
		protected override void OnDestroy()
		{
			if (this.cardIcon != null)
			{
				UnityEngine.Object.Destroy(this.cardIcon.gameObject);
			}
			base.OnDestroy();
		}

		[SerializeField]
		private Transform cardLink;

		[SerializeField]
		private UILabel descriptLabel;

		[SerializeField]
		private UISprite skillClassSprite;

		[SerializeField]
		private SkillListCardControl skillListCardControl;

		private CardIcon20_00 cardIcon;
	}
}

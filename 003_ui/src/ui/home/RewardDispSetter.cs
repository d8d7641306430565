/*
 * Shows a login reward on one of two icons. Card rewards go to the card icon and hide the item
 * icon; gold, item, FP, coin, navi character and costume rewards go to the item icon and hide the
 * card icon. Any other reward type leaves both icons unchanged. SetItemIcon picks the picture by
 * reward type, using a fixed picture ID, the reward's type ID, or costume data.
 */
using UnityEngine;
using proto;
using ui.common;

namespace ui.home {
    public static class RewardDispSetter {
        /// <summary>
        /// Fixed picture IDs for reward types whose picture does not depend on the reward's type
        /// ID.
        /// </summary>
        static readonly int BondsPointIconID = 10020;
        static readonly int GoldIconID = 10030;
        static readonly int CrystalIconID = 10050;

        public static void SetRewardDisp(RewardInfo reward_info, ItemImage item_icon, CardIcon20_00 card_icon, bool is_show_cardnum) {
            switch ((REWARD_TYPE)reward_info.type) {
            case REWARD_TYPE.CARD:
            case REWARD_TYPE.CARD_STACK:
                item_icon.gameObject.SetActive(false);

                SetCardIcon(reward_info, card_icon, is_show_cardnum);
                break;
            case REWARD_TYPE.GOLD:
            // Only these types reach SetItemIcon from here; SetItemIcon also handles COMPLETE_ITEM
            // for direct callers.
            case REWARD_TYPE.ITEM:
            case REWARD_TYPE.FP:
            case REWARD_TYPE.COIN:
            case REWARD_TYPE.NAVI_CHARACTER:
            case REWARD_TYPE.COSTUME:
                card_icon.gameObject.SetActive(false);

                SetItemIcon(reward_info, item_icon);
                break;
            }
        }

        public static void SetCardIcon(RewardInfo reward_info, CardIcon20_00 card_icon, bool is_show_cardnum) {
            card_icon.gameObject.SetActive(true);
            card_icon.setDataFromID(reward_info.reward_typeid);
            // With is_show_cardnum false the count is always 1; otherwise it is the reward's num.
            card_icon.setCardNum(!is_show_cardnum ? 1 : reward_info.num);			// 枚数表示
        }

        public static void SetItemIcon(RewardInfo reward_info, ItemImage item_icon) {
            item_icon.gameObject.SetActive(true);

            switch ((REWARD_TYPE)reward_info.type) {
            case REWARD_TYPE.GOLD:
                item_icon.setImageFromPictID(GoldIconID);
                item_icon.setNum(reward_info.num);
                break;
            case REWARD_TYPE.COMPLETE_ITEM:
            case REWARD_TYPE.ITEM:
                item_icon.setDataFromID(reward_info.reward_typeid);
                item_icon.setNum(reward_info.num);
                break;
            case REWARD_TYPE.FP:
                item_icon.setImageFromPictID(BondsPointIconID);
                item_icon.setNum(reward_info.num);
                break;
            case REWARD_TYPE.COIN:
                item_icon.setImageFromPictID(CrystalIconID);
                item_icon.setNum(reward_info.num);
                break;
            case REWARD_TYPE.NAVI_CHARACTER:
                // Puts 3 in front of the type ID padded to four digits, so ID 12 gives 30012; an
                // ID of five or more digits is only prefixed, so 12345 gives 312345.
                item_icon.setImageFromPictID(int.Parse(string.Format("3{0:d4}", reward_info.reward_typeid)));
                // Navi character and costume rewards hide the count.
                item_icon.setNumVisible(false);
                break;
            case REWARD_TYPE.COSTUME:
                // The costume's picture ID is looked up in CostumeContainer by the reward's type
                // ID.
                item_icon.setImageFromPictID(TSingleton<CostumeContainer>.getInstance.getData(reward_info.reward_typeid).item_pict_id);
                item_icon.setNumVisible (false);
                break;
            }
        }
    }
}

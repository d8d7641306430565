/*
 * Dynamic list of beginner login bonus days: the arrow buttons move the shown index by one, and
 * PlayGetAnimation plays the get effect on the child item with a given index.
 */
using System.Linq;
using UnityEngine;

namespace ui.home {
    public class BeginnerLoginBonusList : ui.common.DynamicList {
        public void PlayGetAnimation(int item_index) {
            // GetComponentsInChildren with no argument skips inactive children, so only active
            // items are searched.
            BeginnerLoginBonusListItem[] items = this.GetComponentsInChildren<BeginnerLoginBonusListItem>();

            //GetAnimationするListItemを取り出し
            var item = items.FirstOrDefault(list_item => list_item.index == item_index);
            item.PlayGetAnimation();
        }

        #region votton_event
        void OnLeftButton(GameObject button) {
            setItemIndex(item_index - 1, true);
        }

        void OnRightButton(GameObject button) {
            setItemIndex(item_index + 1, true);
        }
        #endregion votton_event
    }
}

/*
 * Dynamic list whose left and right button handlers move the item index by one.
 */
using UnityEngine;

namespace ui.common
{
    public class DeckArthurList : DynamicList
    {
        private void OnLeftButton( GameObject button )
        {
            setItemIndex( item_index - 1, true );
        }

        private void OnRightButton( GameObject button )
        {
            setItemIndex( item_index + 1, true );
        }
    }
}

/*
 * A pooled cell that DynamicPicker places, indexes and notifies as the grid scrolls. After each
 * reposition, notifyScroll updates the selection flag against the owner's selected index and
 * refreshes content only when the index has changed. m_old_index starts at -1, so the first
 * notification always refreshes.
 */
using UnityEngine;

namespace ui.common
{
    public class DynamicPickerItem : CtrlClipItem
    {
        protected DynamicPicker m_owner;
        protected int m_index;
        protected bool m_is_select;
        protected int m_old_index;

        public DynamicPickerItem():base()
        {
            this.m_old_index = -1;
        }

        public DynamicPicker owner
        {
            set
            {
                this.m_owner = value;
            }
        }

        public int index
        {
            get
            {
                return this.m_index;
            }
            set
            {
                this.m_index = value;
            }
        }

        /// <summary>
        /// The old index is recorded only after updateItem succeeds, so a failed refresh is tried
        /// again on the next scroll notification.
        /// </summary>
        public override void update()
        {
            if (!this.updateItem())
            {
                return;
            }
            this.m_old_index = this.m_index;
            return;
        }

        public override void notifyClick(bool b)
        {
            if (b != this.m_is_select)
            {
                this.m_is_select = b;
                this.notifySelect(this.m_is_select);
            }
            // A click also asks the owner to scroll to this cell; with is_scroll true, the owner
            // only sets its target.
            if (b && this.m_owner != null)
            {
                this.m_owner.setItemIndex(this.m_index, true);
            }
        }

        public override void notifyScroll()
        {
            if (this.isSelectItem() != this.m_is_select)
            {
                this.m_is_select = !this.m_is_select;
                this.notifySelect(this.m_is_select);
            }
            if (this.m_index == this.m_old_index)
            {
                return;
            }
            this.update();
        }

        public virtual void notifySelect(bool b)
        {
            return;
        }

        protected bool isSelectItem()
        {
            if (this.m_owner == null)
            {
                return false;
            }
            return this.m_index == this.m_owner.item_select_index;
        }
    }
}

/*
 * Shows a grid of item_count cells laid out row by row, item_count_x per row, but builds only
 * enough DynamicPickerItem copies to cover the visible area plus one spare in the scrolling
 * direction. The scroll position lives in m_pos and moves the copies rather than a container:
 * applyScroll repositions each copy and gives it the cell index it now shows. Initialization finds
 * an inactive template item, waits for a parent AtlasSettings if there is one, then clones the
 * template. Count changes rerun calcLength, createShowItem, calcItemIndex and applyScroll in that
 * order, because each step reads what the one before set. When the press ends, snapItem pulls the
 * target onto a cell boundary, and setTarget turns the target into the selected cell.
 */
namespace ui.common
{
    using UnityEngine;

    public class DynamicPicker : CtrlClip
    {
        /// <summary>
        /// Reference point that the template's local position is measured from; the difference
        /// becomes m_patting.
        /// </summary>
        [SerializeField]
        protected Vector2 m_base_pos;
        [SerializeField]
        protected Vector2 m_margin;
        [SerializeField]
        protected int m_item_count;
        [SerializeField]
        protected int m_item_count_x = 1;
        protected DynamicPickerItem m_org_item;
        /// <summary>
        /// Offset of the template from m_base_pos, added to every item position and counted in the
        /// scroll range.
        /// </summary>
        protected Vector2 m_patting;
        /// <summary>
        /// Current scroll offset, kept here instead of moving a container; applyScroll adds it to
        /// every item position.
        /// </summary>
        protected Vector3 m_pos;
        /// <summary>
        /// Column and row of the first visible cell, derived from m_pos in calcItemIndex.
        /// </summary>
        protected int m_item_index_x;
        protected int m_item_index_y;
        /// <summary>
        /// Column and row of the cell the scroll target points at, set in setTarget and combined by
        /// item_select_index.
        /// </summary>
        protected int m_item_select_index_x;
        protected int m_item_select_index_y;
        /// <summary>
        /// Number of item copies built, and their columns and rows, fixed by createShowItem.
        /// </summary>
        protected int m_item_show_count;
        protected int m_item_show_count_x;
        protected int m_item_show_count_y;
        /// <summary>
        /// Item width and height; m_im_w and m_im_h add the margin and give the distance from one
        /// cell to the next.
        /// </summary>
        protected float m_item_w;
        protected float m_item_h;
        protected float m_im_w;
        protected float m_im_h;
        /// <summary>
        /// Cleared by every setTarget, so snapItem acts once per new target.
        /// </summary>
        protected bool m_is_snaped;
        /// <summary>
        /// Guards the atlas callback so the copies are built once even if it is invoked again.
        /// </summary>
        protected bool m_is_load_atlas;

        public DynamicPicker()
        {
        }

        public int item_count
        {
            get
            {
                return this.m_item_count;
            }
        }

        public int item_count_x
        {
            get
            {
                return this.m_item_count_x;
            }
        }

        /// <summary>
        /// Rows needed to hold every item, rounded up: 10 items with 3 per row give 3 full rows
        /// plus one partial row, so 4. The result is clamped between 1 and item_count.
        /// </summary>
        public int item_count_y
        {
            get
            {
                int num = this.item_count / this.item_count_x;
                if ((this.item_count % this.item_count_x) != 0)
                {
                    num += 1;
                }
                return Mathf.Clamp(num, 1, this.item_count);
            }
        }

        /// <summary>
        /// Row-major index of the first visible cell.
        /// </summary>
        public int item_index
        {
            get
            {
                return ((this.item_count_x * this.item_index_y) + this.item_index_x);
            }
        }

        public int item_index_x
        {
            get
            {
                return this.m_item_index_x;
            }
        }

        public int item_index_y
        {
            get
            {
                return this.m_item_index_y;
            }
        }

        /// <summary>
        /// Row-major index of the selected cell; DynamicPickerItem compares its own index with this
        /// to decide whether it is selected.
        /// </summary>
        public int item_select_index
        {
            get
            {
                return ((this.item_count_x * this.item_select_index_y) + this.item_select_index_x);
            }
        }

        public int item_select_index_x
        {
            get
            {
                return this.m_item_select_index_x;
            }
        }

        public int item_select_index_y
        {
            get
            {
                return this.m_item_select_index_y;
            }
        }

        public int item_show_count
        {
            get
            {
                return this.m_item_show_count;
            }
        }

        public int item_show_count_x
        {
            get
            {
                return this.m_item_show_count_x;
            }
        }

        public int item_show_count_y
        {
            get
            {
                return this.m_item_show_count_y;
            }
        }

        /// <summary>
        /// Lets every item copy refresh itself, initializing the picker first if needed.
        /// </summary>
        public void updateItems()
        {
            if (!this.m_initialized)
            {
                this.initialize();
            }
            for (int num = 0; num < this.m_items.Length; num++)
            {
                this.m_items[num].update();
            }
        }

        /// <summary>
        /// Rebuilds the pool of item copies. Old copies are deactivated before Destroy because
        /// Destroy only takes effect at the end of the frame, and inactive objects are left out of
        /// the GetComponentsInChildren call at the end. The template is kept inactive, so it is
        /// likewise never collected or destroyed here.
        /// </summary>
        protected virtual void createShowItem()
        {
            this.m_items = base.GetComponentsInChildren<DynamicPickerItem>();
            if (this.m_items != null)
            {
                for (int num = 0; num < this.m_items.Length; num++)
                {
                    GameObject obj2 = this.m_items[num].gameObject;
                    obj2.SetActive(false);
                    Object.Destroy(obj2);
                }
                this.m_items = null;
            }
            // Visible columns are the width divided by the cell pitch, rounded up, plus one spare
            // when scrolling horizontally so a partly scrolled edge stays filled. For width 500
            // and pitch 120 this gives 4, then 5 for the remainder, then 6 with scrolling, then
            // the value is clamped to the column count.
            if (this.m_im_w != 0f)
            {
                this.m_item_show_count_x = (int) (base.size.x / this.m_im_w);
                if (base.size.x > (this.m_im_w * this.m_item_show_count_x))
                {
                    this.m_item_show_count_x += 1;
                }
                if (this.isScrollH())
                {
                    this.m_item_show_count_x += 1;
                }
            }
            // At least one column, even while m_im_w is still zero.
            this.m_item_show_count_x = Mathf.Clamp(this.m_item_show_count_x, 1, this.item_count_x);
            if (this.m_im_h != 0f)
            {
                this.m_item_show_count_y = (int) (base.size.y / this.m_im_h);
                if (base.size.y > (this.m_im_h * this.m_item_show_count_y))
                {
                    this.m_item_show_count_y += 1;
                }
                if (this.isScrollV())
                {
                    this.m_item_show_count_y += 1;
                }
            }
            this.m_item_show_count_y = Mathf.Clamp(this.m_item_show_count_y, 1, this.item_count_y);
            // The number of copies never exceeds item_count, so a short list builds fewer copies
            // than the grid window holds.
            this.m_item_show_count = Mathf.Clamp((this.m_item_show_count_x * this.m_item_show_count_y), 0, this.item_count);
            for (int num2 = 0; num2 < this.item_show_count; num2++)
            {
                // Clones of the inactive template start inactive, so each one is activated after
                // being parented under m_connect_obj.
                GameObject obj3 = Object.Instantiate(this.m_org_item.gameObject) as GameObject;
                GameObjectMgr.setTransform(ref obj3, this.m_connect_obj.transform, true, true);
                obj3.SetActive(true);
            }
            this.m_items = base.GetComponentsInChildren<DynamicPickerItem>();
        }

        public void setItemCount(int count)
        {
            this.setItemCount(count, false);
        }

        /// <summary>
        /// A count change rebuilds geometry and items in a fixed order. calcLength sets the cell
        /// pitch, createShowItem needs that pitch to size the pool, calcItemIndex reads the new
        /// limits, and applyScroll places the copies. is_force rebuilds even when the count is
        /// unchanged, and a negative count becomes zero.
        /// </summary>
        public void setItemCount(int count, bool is_force)
        {
            if (!this.m_initialized)
            {
                this.initialize();
            }
            if (!is_force && count == this.item_count)
            {
                return;
            }
            this.m_item_count = count;
            if (this.m_item_count < 0)
            {
                this.m_item_count = 0;
            }
            this.calcLength();
            this.createShowItem();
            this.calcItemIndex();
            this.applyScroll();
        }

        public void setItemCount(int count_x, int count)
        {
            this.setItemCount(count_x, count, false);
        }

        /// <summary>
        /// Also sets the row width, raised to at least 1 so the row-major divisions never divide by
        /// zero.
        /// </summary>
        public void setItemCount(int count_x, int count, bool is_force)
        {
            if (!this.m_initialized)
            {
                this.initialize();
            }
            if (!is_force && count_x == this.item_count_x && count == this.item_count)
            {
                return;
            }
            this.m_item_count_x = count_x;
            if (this.m_item_count_x < 1)
            {
                this.m_item_count_x = 1;
            }
            this.m_item_count = count;
            if (this.m_item_count < 0)
            {
                this.m_item_count = 0;
            }
            this.calcLength();
            this.createShowItem();
            this.calcItemIndex();
            this.applyScroll();
        }

        /// <summary>
        /// Splits a row-major index into column and row: with 3 per row, index 7 is column 1, row
        /// 2.
        /// </summary>
        public virtual void setItemIndex(int index, bool is_scroll = true)
        {
            int num;
            int num2;
            num = index % this.item_count_x;
            num2 = index / this.item_count_x;
            this.setItemIndex(num, num2, is_scroll);
            return;
        }

        /// <summary>
        /// Moves the target to the cell's offset, clamping only the upper bounds. With is_scroll
        /// the method stops once the target is set, leaving the view to travel there over later
        /// updates. Otherwise the visible index is set at once and one scroll update runs with
        /// m_is_skip raised around it.
        /// </summary>
        public virtual void setItemIndex(int x, int y, bool is_scroll)
        {
            if (!this.m_initialized)
            {
                this.initialize();
            }
            if (x >= this.item_count_x)
            {
                x = this.item_count_x - 1;
            }
            if (y >= this.item_count_y)
            {
                y = this.item_count_y - 1;
            }
            this.setTarget(new Vector3(-(this.m_im_w * x), this.m_im_h * y, 0f), true);
            if (is_scroll)
            {
                return;
            }
            this.m_item_index_x = x;
            this.m_item_index_y = y;
            this.m_is_skip = true;
            this.updateScroll();
            this.m_is_skip = false;
        }

        /// <summary>
        /// Derives the selected cell by dividing the target by the pitch and truncating, then
        /// clamps it into the grid: a target x of -250 with pitch 120 selects column 2. Clearing
        /// m_is_snaped lets the next snapItem pass act on this target.
        /// </summary>
        public override void setTarget(Vector3 target, bool is_clamp, bool is_scroll)
        {
            base.setTarget(target, is_clamp, is_scroll);
            this.m_is_snaped = false;
            this.m_item_select_index_x = (int) (-this.m_target.x / this.m_im_w);
            this.m_item_select_index_y = (int) (this.m_target.y / this.m_im_h);
            if (this.m_item_select_index_x >= this.item_count_x)
            {
                this.m_item_select_index_x = this.item_count_x - 1;
            }
            if (this.m_item_select_index_x < 0)
            {
                this.m_item_select_index_x = 0;
            }
            if (this.m_item_select_index_y >= this.item_count_y)
            {
                this.m_item_select_index_y = this.item_count_y - 1;
            }
            if (this.m_item_select_index_y < 0)
            {
                this.m_item_select_index_y = 0;
            }
        }

        /// <summary>
        /// Normalizes the serialized counts before anything divides by them, then takes the first
        /// active DynamicPickerItem child as the template and hides it.
        /// </summary>
        protected override bool _initialize()
        {
            if (this.item_count_x < 1)
            {
                this.m_item_count_x = 1;
            }
            if (this.item_count < 0)
            {
                this.m_item_count = 0;
            }
            this.m_org_item = base.GetComponentInChildren<DynamicPickerItem>();
            if (this.m_org_item == null)
            {
                Dbg.LogWarning("DynamicPicker::initialize : not found! org_item");
                return false;
            }
            this.m_org_item.gameObject.SetActive(false);
            if (!base._initialize())
            {
                return false;
            }
            // With an AtlasSettings above, the copies are built only in its completion callback,
            // which runs right away if the atlases are already set.
            AtlasSettings atlas_settings = NGUITools.FindInParents<AtlasSettings>(base.gameObject);
            if (atlas_settings != null)
            {
                atlas_settings.setAtlas(delegate
                {
                    if (this.m_is_load_atlas)
                    {
                        return;
                    }
                    this.m_is_load_atlas = true;
                    this.createShowItem();
                    // When the callback arrives after initialization has finished, the counts are
                    // reapplied with force, so geometry, pool and positions are rebuilt for the
                    // new copies.
                    if (this.m_initialized)
                    {
                        this.setItemCount(this.m_item_count_x, this.m_item_count, true);
                    }
                });
            }
            else
            {
                this.m_is_load_atlas = true;
                this.createShowItem();
            }
            this.m_pos = Vector3.zero;
            this.m_item_select_index_x = 0;
            this.m_item_select_index_y = 0;
            return true;
        }

        /// <summary>
        /// Finds the first visible column and row by dividing the scroll offset, less the padding,
        /// by the pitch. A negative offset gives 0, and a result past the last cell is clamped
        /// back.
        /// </summary>
        protected void calcItemIndex()
        {
            Vector3 vector;
            float num;
            float num2;
            vector = this.getScrollPos();
            num = -vector.x - this.m_patting.x;
            num2 = vector.y + this.m_patting.y;
            this.m_item_index_x = (this.m_item_w != 0f) ? ((num < 0f) ? 0 : ((int) (num / this.m_im_w))) : 0;
            this.m_item_index_y = (this.m_item_h != 0f) ? ((num2 < 0f) ? 0 : ((int) (num2 / this.m_im_h))) : 0;
            if (this.m_item_index_x >= this.item_count_x)
            {
                this.m_item_index_x = this.item_count_x - 1;
            }
            if (this.m_item_index_y >= this.item_count_y)
            {
                this.m_item_index_y = this.item_count_y - 1;
            }
        }

        /// <summary>
        /// Computes the grid extent and scroll length from the template size, margin and padding.
        /// With item width 100, margin 20, padding 10 and 3 columns, the pitch is 120, the range is
        /// 3*120-20+2*10 = 360, and the scroll length is 120*2 = 240, the distance that brings the
        /// last column to the first column's place.
        /// </summary>
        protected override void calcLength()
        {
            int num;
            int num2;
            // Cells actually occupied along each axis, never more than item_count; used for
            // m_item_range.
            num = (this.item_count_x >= this.item_count) ? this.item_count : this.item_count_x;
            num2 = (this.item_count_y >= this.item_count) ? this.item_count : this.item_count_y;
            this.m_patting.Set(this.m_org_item.transform.localPosition.x - this.m_base_pos.x, this.m_org_item.transform.localPosition.y - this.m_base_pos.y);
            this.m_item_w = this.m_org_item.size.x;
            this.m_item_h = this.m_org_item.size.y;
            this.m_im_w = this.m_item_w + this.m_margin.x;
            base.m_range.x = ((this.m_im_w * ((float) this.item_count_x)) - this.m_margin.x) + (this.m_patting.x * 2f);
            base.m_item_range.x = ((this.m_im_w * ((float) num)) - this.m_margin.x) + (this.m_patting.x * 2f);
            if (this.item_count_x > 1)
            {
                base.m_length.x = this.m_im_w * (this.item_count_x - 1);
            }
            else
            {
                base.m_length.x = 0f;
            }
            this.m_im_h = this.m_item_h + this.m_margin.y;
            // The vertical forms subtract twice the padding where the horizontal ones add it.
            base.m_range.y = ((this.m_im_h * ((float) this.item_count_y)) - this.m_margin.y) - (this.m_patting.y * 2f);
            base.m_item_range.y = ((this.m_im_h * ((float) num2)) - this.m_margin.y) - (this.m_patting.y * 2f);
            if (this.item_count_y > 1)
            {
                base.m_length.y = this.m_im_h * (this.item_count_y - 1);
            }
            else
            {
                base.m_length.y = 0f;
            }
            if (base.m_scrollbar == null)
            {
                return;
            }
            // The scrollbar covers one item plus the scroll length, with one item as the page, and
            // it is hidden unless its scroll_range is above zero.
            if (base.m_scrollbar.isDirH())
            {
                base.m_scrollbar.setRange(0f, this.m_item_w + base.m_length.x, false);
                base.m_scrollbar.setPage(this.m_item_w, false);
            }
            else if (base.m_scrollbar.isDirV())
            {
                base.m_scrollbar.setRange(0f, this.m_item_h + base.m_length.y, false);
                base.m_scrollbar.setPage(this.m_item_h, false);
            }
            base.m_scrollbar.gameObject.SetActive(base.m_scrollbar.scroll_range > 0f);
        }

        protected override void setScrollPos(Vector3 pos)
        {
            this.m_pos = pos;
        }

        /// <summary>
        /// Rounds the scroll target to a cell once per target, depending on the direction of
        /// travel. A target ahead of the current position rounds up, a target equal to it rounds to
        /// the nearest cell, and otherwise the value is truncated. With pitch 120 and target 250,
        /// moving forward gives cell 3 (360), while resting gives cell 2 because 250 is under
        /// 240+60. A target already at the scroll end uses the column or row count, passed to
        /// setTarget with clamping on.
        /// </summary>
        protected virtual void snapItem()
        {
            int num;
            int num2;
            Vector3 vector;
            if (this.m_is_snaped)
            {
                return;
            }
            // Nothing to snap to until the item size is known.
            if ((this.m_item_w == 0f) || (this.m_item_h == 0f))
            {
                return;
            }
            vector = this.getScrollPos();
            if (-this.m_target.x != base.m_length.x)
            {
                float num3 = -this.m_target.x;
                num = (int) (num3 / this.m_im_w);
                if (num3 > -vector.x)
                {
                    if (num3 > (this.m_im_w * num))
                    {
                        num += 1;
                    }
                }
                else if ((num3 == -vector.x) && (num3 > ((this.m_im_w * num) + (this.m_im_w * 0.5f))))
                {
                    num += 1;
                }
            }
            else
            {
                num = 0;
                if (this.item_count > 0)
                {
                    num = this.item_count_x;
                }
            }
            if (this.m_target.y != base.m_length.y)
            {
                float num4 = this.m_target.y;
                num2 = (int) (num4 / this.m_im_h);
                if (num4 > vector.y)
                {
                    if (num4 > (this.m_im_h * num2))
                    {
                        num2 += 1;
                    }
                }
                else if ((num4 == vector.y) && (num4 > ((this.m_im_h * num2) + (this.m_im_h * 0.5f))))
                {
                    num2 += 1;
                }
            }
            else
            {
                num2 = 0;
                if (this.item_count > 0)
                {
                    num2 = this.item_count_y;
                }
            }
            this.setTarget(new Vector3(-(this.m_im_w * num), this.m_im_h * num2, 0f), true);
            this.m_is_snaped = true;
        }

        /// <summary>
        /// One scroll step: the base moves the position, then the visible cell is recomputed and
        /// the copies are placed from it.
        /// </summary>
        protected override void updateScroll()
        {
            this.runScroll();
            this.calcItemIndex();
            this.applyScroll();
            return;
        }

        /// <summary>
        /// While the scrollbar thumb is held the target is left alone; otherwise the target follows
        /// the press, or snaps to a cell once the press ends.
        /// </summary>
        protected override void updateTarget()
        {
            if ((base.m_scrollbar != null) && (base.m_scrollbar.thumb != null) && base.m_scrollbar.thumb.is_press)
            {
                return;
            }
            if (this.isScroll())
            {
                if (this.m_is_press)
                {
                    this.updateTargetPress();
                }
                else
                {
                    this.snapItem();
                }
            }
        }

        public override Vector3 getScrollPos()
        {
            return this.m_pos;
        }

        /// <summary>
        /// Places every copy. The window start is pulled back so the window fits inside the grid,
        /// or reset to 0 when the window is wider than item_count.
        /// </summary>
        protected override void applyScroll()
        {
            if (this.m_items == null)
            {
                return;
            }
            base.updateScrollBar();
            int num = this.m_item_index_x;
            int num2 = this.m_item_index_y;
            if ((num + this.m_item_show_count_x) > this.item_count_x)
            {
                num = this.item_count_x - this.m_item_show_count_x;
            }
            if ((num + this.m_item_show_count_x) > this.item_count)
            {
                num = 0;
            }
            if ((num2 + this.m_item_show_count_y) > this.item_count_y)
            {
                num2 = this.item_count_y - this.m_item_show_count_y;
            }
            if ((num2 + this.m_item_show_count_y) > this.item_count)
            {
                num2 = 0;
            }
            // Copy k takes column start+k%show_x and row start+k/show_x. Cells past the last item
            // are mapped to cells just before the window start instead: with 10 items, 3 per row
            // and the window starting at index 3, cells 10 and 11 become 2 and 1.
            for (int num3 = 0; num3 < this.m_items.Length; num3++)
            {
                DynamicPickerItem item = (DynamicPickerItem) this.m_items[num3];
                int num7 = num + (num3 % this.m_item_show_count_x);
                int num8 = num2 + (num3 / this.m_item_show_count_x);
                int num9 = (this.item_count_x * num8) + num7;
                if (num9 >= this.m_item_count)
                {
                    num9 = ((this.item_count_x * num2) + num) - ((num9 - this.m_item_count) + 1);
                    num7 = num9 % this.item_count_x;
                    num8 = num9 / this.item_count_x;
                }
                // The position is the cell offset plus the padding, the base point and the current
                // scroll offset.
                Vector2 vector = new Vector2(this.m_im_w * num7, -(this.m_im_h * num8));
                item.owner = this;
                item.index = (this.item_count_x * num8) + num7;
                item.pos = vector + this.m_patting + this.m_base_pos;
                item.pos = item.pos + this.getScrollPos();
                item.notifyScroll();
            }
        }
    }
}

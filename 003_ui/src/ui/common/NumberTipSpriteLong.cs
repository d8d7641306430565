/*
 * Draws a non-negative integer with one sprite per digit: sp_num[0] holds the ones digit and each
 * later entry the next power of ten. Setup maps digits 0 to 9 to atlas sprites that share the
 * target sprite's name stem and records the box around all digit sprites; when an AtlasSettings
 * parent exists, this work waits for its setAtlas callback. Each updateNumber then sets the digit
 * sprites, hides leading zeros unless fix_digit is set, and shifts the digits left or to the
 * center relative to the full box. Until setup finishes, a new value is only stored, and the
 * deferred callback draws it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ui.common
{
    public class NumberTipSpriteLong : INSMonoBehaviour
    {
        [SerializeField] protected UISprite TargetSprite;
        /// <summary>
        /// Only the lowest sp_num.Length digits are drawn: with three sprites, this default of
        /// 2147483647 shows as 647.
        /// </summary>
        [SerializeField] protected int param_num = int.MaxValue;
        [SerializeField] protected UISprite[] sp_num;
        [SerializeField] protected Color num_color = Color.white;
        [SerializeField] protected ALIGN_FLAG align_flag = ALIGN_FLAG.RIGHT;
        [SerializeField] protected bool fix_digit;
        /// <summary>
        /// Slot i holds the sprite name for digit i; Awake fills all ten slots with placeholders so
        /// indexing by any digit works even when the atlas has no match.
        /// </summary>
        protected List<string> m_myList = new List<string>(10);
        protected short[] m_number;
        protected Rect m_rect;   // 座標のとり方がWindows系なのでUnity2DとはY座標の符号が反転していることに注意
        /// <summary>
        /// The offset that alignNumber added to every digit position, kept so the next alignment
        /// can undo it first.
        /// </summary>
        protected Vector2 m_revise;

        private bool m_init;
        private bool m_setup;

        public enum ALIGN_FLAG
        {
            RIGHT,   // 右詰め
            LEFT,    // 左詰め
            CENTER,  // 中央詰め
        }

        public UISprite targetSprite
        {
            get { return TargetSprite; }
            set
            {
                if (value == targetSprite) return;

                TargetSprite = value;
                // Setup returns at once after a completed setup, so a new target sprite only takes
                // effect if setup had not finished yet.
                Setup();
            }
        }

        public int paramNum
        {
            get { return param_num; }
            set { updateNumber(value); }
        }

        public NumberTipSpriteLong.ALIGN_FLAG alianFlag
        {
            get { return align_flag; }
            set
            {
                if (value == align_flag) return;

                align_flag = value;
                updateNumber();
            }
        }

        public bool fixDigit
        {
            get { return fix_digit; }
            set
            {
                if (value == fix_digit) return;

                fix_digit = value;
                updateNumber();
            }
        }

        public Color numColor
        {
            get { return num_color; }
            set { updateColor(value); }
        }

        private void Awake()
        {
            // Setup may call this before Unity does, so the guard keeps the later call from
            // rebuilding the arrays and appending ten more placeholders.
            if (m_init) return;

            m_number = new short[sp_num.Length];
            for (int i=0; i<m_number.Length; ++i)
            {
                m_number[i] = 0;
            }

            for (int i = 0; i < m_myList.Capacity; ++i)
            {
                m_myList.Add("dummy_num_" + i);
            }

            m_init = true;
        }
        
        private void Start()
        {
            Setup();
        }

        // 使用する前に一度は必ず呼ぶ
        public void Setup()
        {
            if (m_setup) return;
            if (TargetSprite == null) return;
            if (!m_init) Awake();

            AtlasSettings set = NGUITools.FindInParents<AtlasSettings>(gameObject);
            if (set != null)
            {
                // The sprite name is captured now and reapplied inside the callback, and the
                // m_setup check there makes any repeated callback do nothing.
                string sprite_name = TargetSprite.spriteName;
                set.setAtlas(delegate()
                {
                    if (m_setup) return;
                    TargetSprite.spriteName = sprite_name;
                    setup_core();
                    updateNumber();
                });
            }
            else
            {
                // Without AtlasSettings, setup finishes synchronously, and the first number is
                // drawn by the next updateNumber call.
                setup_core();
            }
        }

        public void updateNumber()
        {
            if (!m_setup)
            {
                Setup();
                if (!m_setup) return;
            }

            // The order matters: visibility must be set before alignNumber, which measures only
            // enabled sprites.
            updateSpriteNumber();
            checkDisplayNumber();
            alignNumber();
        }

        public void updateNumber(int num)
        {
            if (m_setup && num == param_num) return;  // セットアップ前なら必ず更新が行われるようにしておく

            param_num = num;
            updateNumber();
        }

        public void updateColor(Color color)
        {
            if (num_color.Equals(color)) return; // セットアップ前だと起こりえないが念の為

            num_color = color;
            setColor();
        }

        public Vector3 getLocalPositionFromPivot(UIWidget.Pivot pivot)
        {
            switch (pivot)
            {
                case UIWidget.Pivot.Right:
                    {
                        Transform base_num = sp_num[0].transform;
                        // The right edge is the ones-digit sprite's position plus half the target
                        // sprite's scale, added to this object's local position.
                        return transform.localPosition + new Vector3(base_num.localPosition.x + (TargetSprite == null ? 0 : TargetSprite.transform.localScale.x * 0.5f), base_num.localPosition.y, base_num.localPosition.z);
                    }
                case UIWidget.Pivot.Left:
                    {
                        // The sprite of the highest drawn digit is found from the decimal length:
                        // 42 gives index 1, and values longer than the sprite count use the last
                        // sprite.
                        int base_idx = paramNum.ToString().Length;
                        Transform base_num = null;
                        if (base_idx <= sp_num.Length) {
                            base_num = sp_num[base_idx - 1].transform;
                        }
                        else
                        {
                            base_num = sp_num[sp_num.Length - 1].transform;
                        }
                        return transform.localPosition + new Vector3(base_num.localPosition.x - (TargetSprite == null ? 0 : TargetSprite.transform.localScale.x * 0.5f), base_num.localPosition.y, base_num.localPosition.z);
                    }
                default:
                    return transform.localPosition;
            }
        }

        private void setup_core()
        {
            // 基準スプライトと同じ接頭辞を持つ数字スプライトを 0～9 に割り当てる
            BetterList<string> sprite_list = TargetSprite.atlas.GetListOfSprites();
            // The stem is the target name minus its last two characters; an atlas sprite is used
            // only if its own stem matches, and its last character, if a digit, picks its slot.
            string prefix = TargetSprite.spriteName.Substring(0, TargetSprite.spriteName.Length - 2);
            foreach (string sprite_name in sprite_list)
            {
                if (string.Compare(sprite_name.Substring(0, sprite_name.Length - 2), prefix) != 0) continue;

                for (int digit = 0; digit < 10; ++digit)
                {
                    if (string.Compare(sprite_name[sprite_name.Length - 1].ToString(), digit.ToString()) == 0)
                    {
                        m_myList[digit] = sprite_name;
                        break;
                    }
                }
            }

            setColor();

            // 全桁を囲む範囲を記録する
            float left = 0f;
            float top = 0f;
            float right = 0f;
            float bottom = 0f;
            // Widths and heights come from localScale and y grows upward, so bottom is y minus the
            // height.
            for (int i = 0; i < sp_num.Length; ++i)
            {
                Transform tr = sp_num[i].transform;
                float x = tr.localPosition.x;
                float y = tr.localPosition.y;
                float r = x + tr.localScale.x;
                float b = y - tr.localScale.y;
                if (i == 0)
                {
                    left = x;
                    top = y;
                    right = r;
                    bottom = b;
                }
                else
                {
                    if (x < left) left = x;
                    if (y > top) top = y;
                    if (r > right) right = r;
                    if (b < bottom) bottom = b;
                }
            }

            // Rect.Set fills x, y, width and height, so here width holds right and height holds
            // bottom, and alignNumber reads them back the same way.
            m_rect.Set(left, top, right, bottom);
            m_revise = Vector2.zero;
            m_setup = true;
        }

        private void setNumber()
        {
            // A negative value is stored back as 0 before the digits are split.
            if (param_num < 0) param_num = 0;

            int num = param_num;
            for (int i = 0; i < sp_num.Length; ++i)
            {
                // Digits are taken lowest first; for 305 with four sprites this gives 5, 0, 3, 0.
                m_number[i] = (short)(num % 10);
                num /= 10;
            }
        }

        public void setColor()
        {
            for (int i = 0; i < sp_num.Length; ++i)
            {
                sp_num[i].color = num_color;
            }
        }

        private void updateSpriteNumber()
        {
            if (TargetSprite == null) return;
            if (m_myList.Count == 0)
            {
                Debug.Log("Error m_myList.Count: Zero");
                return;
            }

            setNumber();
            for (int i = 0; i < sp_num.Length; ++i)
            {
                sp_num[i].spriteName = m_myList[m_number[i]];
            }
        }

        private void checkDisplayNumber()
        {
            // With fix_digit set, every enabled flag is left as it is.
            if (fix_digit) return;

            // 上位の 0 は表示しない（1桁目は常に表示）
            int num = param_num;
            for (int i = 0; i < sp_num.Length; ++i)
            {
                // For 105 with four sprites, digits 0 to 2 are enabled and digit 3 is hidden,
                // because the running quotient reaches 0 there.
                sp_num[i].enabled = (i == 0 || num > 0);
                num /= 10;
            }
        }

        private void alignNumber()
        {
            // 前回の補正を戻す
            for (int i = 0; i < sp_num.Length; ++i)
            {
                // Removing the previous offset first keeps repeated updates from adding up their
                // shifts.
                sp_num[i].transform.localPosition -= new Vector3(m_revise.x, m_revise.y, 0f);
            }
            m_revise = Vector2.zero;

            // 表示中の桁を囲む範囲を求める
            Vector2 diff = Vector2.zero;
            Rect disp_rect = new Rect();
            float left = 0f;
            float top = 0f;
            float right = 0f;
            float bottom = 0f;
            for (int i = 0; i < sp_num.Length; ++i)
            {
                UISprite sp = sp_num[i];
                if (!sp.enabled) continue;

                Transform tr = sp.transform;
                float x = tr.localPosition.x;
                float y = tr.localPosition.y;
                float r = x + tr.localScale.x;
                float b = y - tr.localScale.y;
                if (i == 0)
                {
                    left = x;
                    top = y;
                    right = r;
                    bottom = b;
                }
                else
                {
                    if (x < left) left = x;
                    if (y > top) top = y;
                    if (r > right) right = r;
                    if (b < bottom) bottom = b;
                }
            }
            disp_rect.Set(left, top, right, bottom);

            // diff.x is the full span minus the drawn span: if all digits cover 60 units and the
            // drawn ones cover 20, diff.x is 40.
            diff.Set(m_rect.width - m_rect.x - (disp_rect.width - disp_rect.x), m_rect.height - m_rect.y - (disp_rect.height - disp_rect.y));

            // With diff.x at 40, LEFT moves every digit by -40 and CENTER by -20; RIGHT adds no
            // offset because m_revise stays zero.
            switch (align_flag)
            {
                case ALIGN_FLAG.LEFT:
                    m_revise.Set(-diff.x, 0f);
                    break;
                case ALIGN_FLAG.CENTER:
                    m_revise.Set(-diff.x * 0.5f, 0f);
                    break;
            }

            for (int i = 0; i < sp_num.Length; ++i)
            {
                sp_num[i].transform.localPosition += new Vector3(m_revise.x, m_revise.y, 0f);
            }
        }
    }
}

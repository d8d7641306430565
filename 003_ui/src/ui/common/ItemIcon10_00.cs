/*
 * Item icon at size 1, version 0, with a count label driven through the base class's setNum hooks.
 */
using UnityEngine;

namespace ui.common
{
    public class ItemIcon10_00 : ItemImage
    {
        [SerializeField]
        private UILabel m_num_lbl;

        protected int m_num = -1;
        public int num
        {
            get { return m_num; }
        }

        private void Awake()
        {
            initialize(1, 0);
        }

        /// <summary>
        /// The label is shown first, so even an unchanged count makes it visible. Negative counts
        /// are stored as 0, and because m_num starts at -1, a first call with -1 leaves the label
        /// text unwritten.
        /// </summary>
        public override void setNum(int num)
        {
            setNumVisible(true);

            // 数量が同じなら帰る
            if (num == m_num)
                return;

            // 数量を設定
            m_num = num;
            if (m_num < 0)
                m_num = 0;

            // ラベル更新
            m_num_lbl.text = StrTable.format(100, 10, 0, m_num);
        }

        public override void setNumVisible(bool is_visible)
        {
            m_num_lbl.gameObject.SetActive(is_visible);
        }
    }
}

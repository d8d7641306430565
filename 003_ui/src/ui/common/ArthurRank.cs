/*
 * Shows a rank as an icon chosen from its tens part plus a digit sprite for its ones part, with -1
 * as the unset marker.
 */
using UnityEngine;

namespace ui.common
{
    public class ArthurRank : INSMonoBehaviour
    {
        #region association

        /// <summary>
        /// ランクアイコン
        /// </summary>
        [SerializeField] UISprite m_rank_icon;

        /// <summary>
        /// ランクの数字
        /// </summary>
        [SerializeField] NumberTipSpriteLong m_rank_num;

        #endregion
        #region member variable

        private int m_rank = -1;
        public int rank { get { return m_rank; } }

        #endregion
        #region method

        public bool isValid()
        {
            return this.m_rank != -1;
        }

        /// <summary>
        /// 設定
        /// </summary>
        /// <param name="rank"></param>
        public bool setRank(int rank)
        {
            // -1はありえないので設定した場合は無効にする
            if (rank == -1)
            {
                // Clearing to -1 leaves the icon and digit sprites as they were.
                this.m_rank = -1;
                return false;
            }

            if (this.isValid() && rank == this.m_rank) return true;

            this.m_rank                         = rank;
            // For rank 23 the icon is looked up with 2 and the digit shows 3; setting the same
            // valid rank again skips this work.
            this.m_rank_icon.spriteName         = global::TextureMgr.getArthurRankIconName(this.m_rank / 10, 1);
            this.m_rank_num.updateNumber(this.m_rank % 10);

            return true;
        }

        #endregion
    }
}

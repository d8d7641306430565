/*
 * Shows the whole-number part of a Timer's value through a digit sprite display and plays a count
 * sound each time that number changes while running, optionally only past a border value.
 */
using UnityEngine;

namespace ui.common
{
    public class TimeCounter : Timer
    {
        [SerializeField] private NumberTipSpriteLong m_time_num;

        protected int            m_last_count;
        protected int            m_boader = -1;

        public override bool initialize(float s, float e, bool is_real)
        {
            if(!base.initialize(s, e, is_real)) return false;

            m_time_num.Setup();
            m_time_num.updateNumber((int)s);
            this.m_last_count   = this.m_time_num.paramNum;
            this.m_boader       = -1;
            return true;
        }

        /// <summary>
        /// 設定幅のどこかに更新ボーダー値がある場合はこれを使用（数値が減少していく場面で有効）
        /// </summary>
        /// <param name="s"></param>
        /// <param name="e"></param>
        /// <param name="boader"></param>
        /// <param name="is_real"></param>
        /// <returns></returns>
        public bool initialize(float s, float e, float boader, bool is_real)
        {
            // The three-argument initialize resets the border to -1, so the border is set only
            // after that call returns.
            if(!this.initialize(s, e, is_real)) return false;

            this.m_boader = (int)boader;
            return true;
        }

        /// <summary>
        ///継承先更新処理
        /// </summary>
        protected override void updateTime(bool is_set)
        {
            // The cast truncates toward zero, so a value of 4.9 shows as 4.
            int count_down = (int)val;
            //値の更新
            if (is_set)
            {
                m_time_num.updateNumber(count_down);
                this.m_last_count   = count_down;
            }
            else if (count_down != this.m_last_count)
            {
                // A border of -1 makes every change play the sound; with s 30, e 0 and border 5,
                // only changes to 5 and below play it.
                if (this.m_boader == -1 || (this.isCountDown() && count_down <= this.m_boader) || (!this.isCountDown() && count_down >= this.m_boader))
                {
                    Sound.onShotSE(Sound.SE_ID.BATTLE_TIME_COUNT, 1f);
                }
                m_time_num.updateNumber(count_down);
                this.m_last_count   = count_down;
            }
        }
    }
}

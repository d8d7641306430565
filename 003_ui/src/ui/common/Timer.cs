/*
 * Moves a value from s toward e each frame while running, clamping it at e; it counts down when s
 * is at least e and up otherwise. Time advances by Time.deltaTime, or by real elapsed time when
 * initialized with is_real. Subclasses get updateTime(true) whenever the value is set directly and
 * updateTime(false) after each running frame. Reaching e stops the timer and calls the end
 * function. initialize leaves the timer stopped, so setRun(true) must follow.
 */
using UnityEngine;


namespace ui.common
{
    public class Timer : INSMonoBehaviour
    {
        public delegate void notifyTimerEventFunc(Timer timer);

        private float m_s;
        private float m_e;
        private float m_val;

        /// <summary>
        /// This also serves as the real-time flag: any positive value means real-time mode, and
        /// initialize stores -1 for frame-time mode.
        /// </summary>
        private float m_last_time = -1f;
        private bool m_run;
        private notifyTimerEventFunc m_end_func;

        public float s
        {
            get { return m_s; }
        }

        public float e
        {
            get { return m_e; }
        }

        public float val
        {
            get { return m_val; }
        }

        void Update()
        {
            if (!isRun())
            {
                if (isRealTime())
                {
                    // Refreshed while stopped, so the pause is not counted on the next running
                    // frame.
                    m_last_time = Time.realtimeSinceStartup;
                }
                return;
            }

            float dt = Time.deltaTime;
            if (isRealTime())
            {
                dt = Time.realtimeSinceStartup - m_last_time;
            }


            if (isCountDown())
            {
                m_val -= dt;
                if (m_val < e)
                {
                    m_val = e;
                }
            }
            else
            {
                m_val += dt;
                if (m_val > e)
                {
                    m_val = e;
                }
            }


            if (isRealTime())
            {
                m_last_time = Time.realtimeSinceStartup;
            }

            updateTime(false);

            // The exact comparison works because the clamp above assigns e itself; m_run is
            // cleared before the callback, so the callback fires once per run.
            if (isEnd())
            {
                m_run = false;
                if (m_end_func != null)
                {
                    m_end_func(this);
                }
            }
        }

        public virtual bool initialize(float s, float e, bool is_real)
        {
            setRange(s, e);
            setTime(s);

            if (!is_real)
            {
                m_last_time = -1f;
            }
            else
            {
                m_last_time = Time.realtimeSinceStartup;
            }

            m_run = false;

            return true;
        }

        /// <summary>
        /// 終了通知設定
        /// </summary>
        public void setNotifyEndFunc(notifyTimerEventFunc func)
        {
            m_end_func = func;
        }

        /// <summary>
        /// 時間の更新レンジを設定
        /// </summary>
        public void setRange(float s, float e)
        {
            m_s = s;
            m_e = e;
            // Re-clamps the current value into the new range, which also reports it through
            // updateTime(true).
            this.setTime(this.val);
        }

        /// <summary>
        /// 時間の更新変更(範囲外の値だったら自動で丸める)
        /// </summary>
        public void setTime(float time)
        {
            // For s 10 and e 0, setting 12 gives 10 and setting -1 gives 0; for s 0 and e 10,
            // setting 12 gives 10.
            if (isCountDown())
            {
                if (time > s)
                {
                    time = s;
                }
                if (time < e)
                {
                    time = e;
                }
            }
            else
            {
                if (time < s)
                {
                    time = s;
                }
                if (time > e)
                {
                    time = e;
                }
            }

            m_val = time;

            updateTime(true);
        }

        /// <summary>
        /// 稼働状態変更
        /// </summary>
        public void setRun(bool run)
        {
            if (run == m_run)
            {
                return;
            }
            m_run = run;
            // Starting again in real-time mode resets the reference time, so the stopped period is
            // skipped.
            if (m_run && isRealTime())
            {
                m_last_time = Time.realtimeSinceStartup;
            }
        }


        /// <summary>
        /// 動いているかどうか
        /// </summary>
        public bool isRun()
        {
            return m_run;
        }

        /// <summary>
        /// 実時間ベースかどうか
        /// </summary>
        public bool isRealTime()
        {
            return m_last_time > 0f;
        }

        /// <summary>
        /// カウントダウンかどうか
        /// </summary>
        public bool isCountDown()
        {
            // Equal ends count as a countdown, and such a timer ends on its first running frame.
            return s >= e;
        }

        /// <summary>
        /// Timerが定義された範囲の終了状態まで来たかどうか
        /// </summary>
        /// <returns></returns>
        public bool isEnd()
        {
            return val == e;
        }

        /// <summary>
        /// 継承先更新処理
        /// </summary>
        protected virtual void updateTime(bool is_set)
        {

        }
    }
}

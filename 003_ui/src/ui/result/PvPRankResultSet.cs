/*
 * Drives the PvP result panel, which holds the player's character image and the PvP rank counter.
 * initialize fills both from the result data and starts the RANK step. The owner then calls
 * updateDirection every frame, which steps the rank points one at a time with a delay between
 * steps until PvPRank reports the change done. It then moves to RANK_WAIT and, on the next call,
 * to END. A push during RANK jumps the counter to its final value, and uiInOut and isAnimEnd open
 * or close both parts and report when their animations finish.
 */
using UnityEngine;
using proto;

namespace ui.result
{
    public class PvPRankResultSet : TMonoBehaviourSingleton<PvPRankResultSet>
	{
        enum STEP
        {
            RANK,
            RANK_WAIT,
            END
        }

        /// <summary>
        /// 演出管理
        /// </summary>
        struct DIRECTION
        {
            public STEP step;
            public float rank_update_time;
        }

        /// <summary>
        /// A 10-point change takes about 10 × 0.3 = 3 seconds, plus any rank effects.
        /// </summary>
        const float RANK_UP_INTERVAL = 0.3f;  // 1ポイントずつ上昇させていくのでその時にちょっとディレイを入れる

		[SerializeField] ui.common.ArthurImage	m_arthur_img = null;
        UI_InOutObject m_arthur_img_inout = null;
        [SerializeField] PvPRank				m_pvp_rank = null;

        ResultMgr.PvPResultData m_res_data;
        /// <summary>
        /// rank_update_time starts at 0, so the first point step happens on the first
        /// updateDirection call.
        /// </summary>
        DIRECTION m_direction;

        public bool initialize( ResultMgr.PvPResultData res_data )
        {
            if( res_data == null ) { return false; }

            m_res_data = res_data;

            // Gives the character image its own open/close animation handler, which uiInOut and
            // isAnimEnd use.
            m_arthur_img_inout = m_arthur_img.gameObject.AddComponent<UI_InOutObject>();
            m_arthur_img.initialize( 80, 30 );
            setArthurImage( m_res_data.arthur.select_arthur_type, m_res_data.arthur.costume_id );

            m_pvp_rank.setRankPoint( m_res_data.pvp.bf_pvp_point, m_res_data.pvp.af_pvp_point );

            initDirection();
            return true;
        }

        /// <summary>
        /// 演出用更新
        /// </summary>
        public void updateDirection()
        {
            switch( m_direction.step )
            {
                case STEP.RANK:
                    // Checked before busy, so a finished counter moves on even while a last rank
                    // effect is still playing.
                    if( m_pvp_rank.isEnd() )
                    {
                        // ランクポイントの演出が終了
                        m_direction.step = STEP.RANK_WAIT;
                    }
                    else if( !m_pvp_rank.isBusy() )
                    {
                        // ランク上昇演出待ち

                        // 時間待ち
                        if (0.0f < m_direction.rank_update_time)
                        {
                            // 時間減算
                            m_direction.rank_update_time -= Time.deltaTime;
                        }
                        else
                        {
                            // ランク更新
                            m_pvp_rank.update();
                            m_direction.rank_update_time = RANK_UP_INTERVAL; // 更新インターバル
                        }                        
                    }

                    break;
                case STEP.RANK_WAIT:
                    // Waits one extra call before END, so isDirectionEnd turns true on the call
                    // after the counter finishes.
                    m_direction.step = STEP.END;
                    break;
                default:
                    // 何もしない
                    break;
            }

            // Checked after the step logic, so a push in the same call in which the counter
            // finishes finds RANK_WAIT and is ignored.
            if (TSingleton<InputMgr>.Instance.isPush())
            {
                switch (m_direction.step)
                {
                    case STEP.RANK:
                        // end applies the remaining points at once and plays any rank effect
                        // immediately.
                        m_pvp_rank.end();
                        m_direction.step = STEP.RANK_WAIT;
                        break;
                }
            }
        }

        /// <summary>
        /// 上下UIのイン、アウト演出
        /// </summary>
        public void uiInOut( bool is_in )
        {
            // アニメーションストップ
            m_arthur_img.animation.Stop();

            if (is_in)
            {
                // Passes no completion callback, and callers poll isAnimEnd instead.
                m_arthur_img_inout.Open(null);
                m_pvp_rank.Open(null);
            }
            else
            {
                m_arthur_img_inout.Close(null);
                m_pvp_rank.Close(null);
            }
        }

        /// <summary>
        /// アニメーションが終了状態かどうかを取得
        /// </summary>
        public bool isAnimEnd()
        {
            return !m_arthur_img_inout.is_playing && !m_pvp_rank.is_playing;
        }

        /// <summary>
        /// 演出終了しているかどうか.
        /// </summary>
        public bool isDirectionEnd()
        {
            return m_direction.step == STEP.END;
        }

        void initDirection()
        {
            m_direction.step = STEP.RANK;
        }

        void setArthurImage(ARTHUR_TYPE type, int costume_id)
        {
            m_arthur_img.setType( (int)type );
            m_arthur_img.setCostume( costume_id );
        }
	}
}

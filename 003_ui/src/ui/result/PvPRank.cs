/*
 * Shows the player's PvP rank number and star gauge and animates a point change one point at a
 * time. setRankPoint stores the starting points and the signed difference, and each update call
 * moves one point toward the target. When the rank changes, it waits for the star gauge animation
 * to finish, then spawns a rank-up or rank-down effect and redraws. end skips straight to the
 * final points, and isEnd and isBusy let the caller pace the steps.
 */
using UnityEngine;
using proto;
using weltador;

namespace ui.result
{
    public class PvPRank : UI_InOutObject
    {
		[SerializeField] ui.common.NumberTipSpriteLong	m_rank_num;		// ランクの数値
		[SerializeField] PvP_RankStar					m_rank_star;
        PvPRankCsvData m_rank_data = null;
        int m_pvp_point = 0;
        int m_add_point = 0;
        /// <summary>
        /// Effect component from the last rank change. While it is set, isBusy waits for its IsEnd.
        /// </summary>
        zenderiaFX m_rakn_up_dwon_fx = null;

        /// <summary>
        /// Set when update finds a rank change. Update clears it once the star gauge stops and then
        /// plays the rank effect.
        /// </summary>
        bool m_is_star_wait = false;

        protected override void OnDestroy ()
        {
            if( m_rakn_up_dwon_fx != null )
            {
                Destroy( m_rakn_up_dwon_fx );
                m_rakn_up_dwon_fx = null;
            }
            base.OnDestroy();
        }

        protected void Update()
        {
            if( m_is_star_wait )
            {
                m_is_star_wait = m_rank_star.isPlay();
                if( !m_is_star_wait )
                {
                    // ランク再生
                    playRankEffect();
                }
            }
        }

        public void setRankPoint( int bf_pvp_point, int af_pvp_point )
        {
            m_pvp_point = bf_pvp_point;
            // Signed difference; for example, 120 before and 117 after gives -3, which update or
            // end counts down to 0.
            m_add_point = af_pvp_point - bf_pvp_point;

            m_rank_data = TSingleton<PvPRankContainer>.getInstance.getRankDataByTotalPoint( m_pvp_point );

            updateDisp(false);
        }

        public void update()
        {
            // 終了確認
            if (isEnd())
            {
                return;
            }

            // ビジー確認（再生終了）
            if (isBusy())
            {
                return;
            }

            // ランクのオブジェクトを破棄
            if( m_rakn_up_dwon_fx != null )
            {
                Destroy( m_rakn_up_dwon_fx );
                m_rakn_up_dwon_fx = null;
            }

            // ポイント更新
            int add_num = 0 < m_add_point ? 1 : -1;
            m_add_point -= add_num;
            m_pvp_point += add_num;
            if (m_pvp_point < 0)
            {
                // Points never go below 0, and reaching 0 also drops the rest of the change.
                m_pvp_point = 0;
                m_add_point = 0;
            }

            _update(true);
        }

        public void end()
        {
            // 終了確認
            if (isEnd())
            {
                return;
            }

            // Applies the whole remaining difference at once without the star animation, and a
            // rank change plays its effect immediately.
            m_pvp_point += m_add_point;
            _update(false);
            m_add_point = 0;
        }

        /// <summary>
        /// 終了確認.
        /// </summary>
        public bool isEnd()
        {
            return m_add_point == 0;
        }

        /// <summary>
        /// ビジー確認.
        /// </summary>
        public bool isBusy()
        {
            // While an effect object exists, busy means it has not ended. Otherwise busy means
            // waiting on the star gauge.
            return (m_rakn_up_dwon_fx != null) ? !m_rakn_up_dwon_fx.IsEnd() : m_is_star_wait;
        }

        void _update(bool is_play)
        {
            var new_rank_data = TSingleton<PvPRankContainer>.getInstance.getRankDataByTotalPoint(m_pvp_point);
            // On a rank change m_rank_data keeps the old rank, so playRankEffect can compare the
            // old rank with the new one.
            if( m_rank_data.rank != new_rank_data.rank )
            {
                if( is_play )
                {
                    m_is_star_wait = true;
                }
                else
                {
                    // ランク再生
                    playRankEffect();
                }
            }
            else
            {
                m_rank_data = new_rank_data;
                updateDisp(is_play);
            }
        }

        /// <summary>
        /// 表示更新
        /// </summary>
        void updateDisp( bool is_play )
        {
			m_rank_num.updateNumber( (int)(m_rank_data.rank) );
            m_rank_star.setPvPPoint( m_pvp_point, is_play );
        }

        void playRankEffect()
        {
            var new_rank_data = TSingleton<PvPRankContainer>.getInstance.getRankDataByTotalPoint(m_pvp_point);
            // ランクアップか、ダウンか
            if (m_rakn_up_dwon_fx != null)
            {
                Destroy(m_rakn_up_dwon_fx);
                m_rakn_up_dwon_fx = null;
            }
            // Uses the down effect when the new rank value is not greater than the old one, and
            // the up effect otherwise. The effect is created asynchronously, and its component is
            // stored once it arrives.
            TSingleton<EffectMgr>.Instance.create2D(
                m_rank_data.rank >= new_rank_data.rank ? "ef_Cmn_RankDown" : "ef_Cmn_RankUp",
                Global.ANCHOR.C,
                Global.LAYER.FX_TOP,
                0.0f,
                delegate( GameObject effect )
                {
                    if (effect == null) { return; }
                    m_rakn_up_dwon_fx = effect.GetComponent<zenderiaFX>();
                }
            );
            // Rank data and display update immediately while the effect plays over them.
            m_rank_data = new_rank_data;
            updateDisp(false);
            m_is_star_wait = false;
        }
    }
}

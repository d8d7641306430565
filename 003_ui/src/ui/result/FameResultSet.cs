/*
 * Singleton holding the team battle result for the fame bonus window. initialize only stores the
 * data, and open fills the window with the fame info and friend members before opening it.
 * initialize must come before open, isExistsBonus and isDirectionEnd, because they read
 * m_res_data.
 */
using UnityEngine;

namespace ui.result
{
    public class FameResultSet : TMonoBehaviourSingleton<FameResultSet>
    {
        [SerializeField, Label("称号獲得報酬ウィンドウ")]
        private FameBonusWindow bonusWindow = null;
    
        private ResultMgr.TeamBattleResultData m_res_data;

        public bool initialize( ResultMgr.TeamBattleResultData res_data )
        {
            this.m_res_data = res_data;

            return true;
        }

        public void open()
        {
            bonusWindow.SetRewards(m_res_data.fame, m_res_data.friend.members);
            bonusWindow.Open();
        }

        public void close()
        {
            bonusWindow.Close();
        }

        public bool isInitialized()
        {
            return bonusWindow.IsInitialized();
        }

        public bool isExistsBonus()
        {
            // Only a null rewards array counts as no bonus; an empty array still returns true.
            if (m_res_data.fame.rewards == null)
            {
                return false;
            }
            return true;
        }

        // 報酬が流れ終わったかどうか（取りこぼし防止で、閉じ中・閉じていたときはそれも考慮）
        public bool isDirectionEnd()
        {
            return bonusWindow.isDirectionEnd() || !bonusWindow.isOpen;
        }
    }
}

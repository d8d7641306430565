/*
 * Side buttons for the new-story screen: start, log, voice download and voice delete.
 * StMainSl_NewBase calls setVoiceBtnForStatus with the newest section's voice status, and the
 * buttons are exposed read-only for wiring.
 */
using UnityEngine;

namespace ui.story
{
    public class StMainSl_NewSideBtn : TMonoBehaviourSingleton<StMainSl_NewSideBtn>
    {

        // ストーリー開始
        [SerializeField] GameObject m_start_btn = null;
        public GameObject start_btn { get { return m_start_btn; } }

        // ログ
        [SerializeField] GameObject m_log_btn = null;
        public GameObject log_btn { get { return m_log_btn; } }

        [SerializeField]
        GameObject m_voicedl_btn = null;
        public GameObject voicedl_btn { get { return m_voicedl_btn; } }

        [SerializeField] 
        GameObject m_voicedel_btn = null;
        public GameObject voicedel_btn { get { return m_voicedel_btn; } }




        /// <summary>
        /// Does no setup and returns true.
        /// </summary>
        public bool initialize()
        {
            return true;
        }


        public void setVoiceBtnForStatus(SoundMgr.DOWNLOAD_VOICE_STATUS status)
        {
            // DOWNLOADED shows only delete, UN_DOWNLOAD shows only download, and anything else
            // hides both.
            switch (status)
            {
                case  SoundMgr.DOWNLOAD_VOICE_STATUS.DOWNLOADED:
                    m_voicedl_btn.SetActive(false);
                    m_voicedel_btn.SetActive(true);
                    break;

                case SoundMgr.DOWNLOAD_VOICE_STATUS.UN_DOWNLOAD:
                    m_voicedl_btn.SetActive(true);
                    m_voicedel_btn.SetActive(false);
                    break;

                default:
                    m_voicedl_btn.SetActive(false);
                    m_voicedel_btn.SetActive(false);
                    break;
            }
        }

    }

}

/*
 * Holds the log screen's side buttons and switches the voice download and delete buttons by
 * SoundMgr download status. LogMainListItem calls setVoiceBtnForStatus for the selected chapter.
 */
using UnityEngine;

namespace ui.story
{
public class StMainSl_LogSideBtn : TMonoBehaviourSingleton<StMainSl_LogSideBtn>
{

    // シーン開始
    [SerializeField]
    GameObject m_select_btn = null;
    public GameObject select_btn { get { return m_select_btn; } }

    [SerializeField]
    GameObject m_voicedl_btn = null;
    public GameObject voicedl_btn { get { return m_voicedl_btn; } }

    [SerializeField]
    GameObject m_voicedel_btn = null;
    public GameObject voicedel_btn { get { return m_voicedel_btn; } }



    /// <summary>
    /// Does no setup work and returns true.
    /// </summary>
    public bool initialize()
    {
        return true;
    }

    public void setVoiceBtnForStatus(SoundMgr.DOWNLOAD_VOICE_STATUS status)
    {
        // DOWNLOADED shows only delete, UN_DOWNLOAD shows only download, and any other status
        // hides both.
        switch (status)
        {
            case SoundMgr.DOWNLOAD_VOICE_STATUS.DOWNLOADED:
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

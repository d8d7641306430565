/*
 * Story message history panel. open shows it and scrolls StoryLogList to the newest entry of
 * StoryMgr.log_list. At most one log voice plays at a time: the previous one is released before
 * another starts and when the panel closes.
 */
using UnityEngine;

namespace ui.story
{
public class StoryLog : TMonoBehaviourSingleton<StoryLog>
{
    [SerializeField] protected StoryLogList m_log_list = null;

    private SoundData2D m_log_voice;

    // ===========================================================
    // 起動
    //
    public void open()
    {
        gameObject.SetActive(true);

        stopLogVoice();

        StoryMgr mgr = TSingleton<StoryMgr>.getInstance;
        
        // アイテム数をリセットしないと、選択しているものだけ正常に更新されない
        m_log_list.setItemCount(0);
        m_log_list.setItemCount(mgr.log_list.Count);
        // The index is count minus one, which is the latest message.
        m_log_list.setItemIndex(mgr.log_list.Count - 1, false);
    }

    public void close()
    {
        stopLogVoice();

        gameObject.SetActive(false);
    }

    public void playLogVoice(int id)
    {
        stopLogVoice();

        m_log_voice = Sound.onShotVoice(id, 1.0f);
    }

    public void stopLogVoice()
    {
        if (m_log_voice != null) {
            m_log_voice.release();
            m_log_voice = null;
        }
    }
}

}

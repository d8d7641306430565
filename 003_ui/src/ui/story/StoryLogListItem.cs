/*
 * One history row bound by index to StoryMgr.log_list, showing the speaker name and text. Its
 * voice button asks StoryLog to play that line's voice.
 */
using UnityEngine;

namespace ui.story
{
public class StoryLogListItem : ui.common.DynamicListItem
{
	[SerializeField]
	protected UILabel m_title_lbl = null;
	[SerializeField]
	protected UILabel m_body_lbl = null;
    [SerializeField]
    protected GameObject m_voice_btn = null;

    protected override bool updateItem()
    { 
        StoryMgr mgr = TSingleton<StoryMgr>.getInstance;

        if (m_index >= mgr.log_list.Count) {
            return false;
        }

        ui.common.MessageWindowBase.MsgData data = mgr.log_list[m_index];

        m_title_lbl.text = data.name;
        m_body_lbl.text = data.msg;

        // Voice id 0 means no button; a nonzero id also has to pass Sound.isPlayableSound.
        if (data.voice_id != 0 && Sound.isPlayableSound(data.voice_id)) {
            m_voice_btn.SetActive(true);
        }else{
            m_voice_btn.SetActive(false);
        }

        return true;
    }

    public void onPlayVoice()
    {
        if (TMonoBehaviourSingleton<StoryLog>.Instance == null) {
            return;
        }
        
        StoryMgr mgr = TSingleton<StoryMgr>.getInstance;

        // The bounds check is repeated here because the log may have changed since the row was
        // drawn.
        if (m_index >= mgr.log_list.Count) {
            return;
        }

        ui.common.MessageWindowBase.MsgData data = mgr.log_list[m_index];

        TMonoBehaviourSingleton<StoryLog>.Instance.playLogVoice(data.voice_id);
    }
}

}

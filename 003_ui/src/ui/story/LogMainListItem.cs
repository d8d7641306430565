/*
 * Chapter row in the story log picker, bound by index to StoryMgr.main_storyinfo.sections. A click
 * or select writes the index to StoryMgr.select_chapter_idx before asking StMainSl to refill the
 * story list, which reads that index. PanelSelect refreshes the voice-downloaded icon, the side
 * voice buttons for the selected row and the row's selected sprite.
 */
using UnityEngine;

namespace ui.story
{
public class LogMainListItem : ui.common.DynamicPickerItem {

    [SerializeField] UILabel m_title_lbl = null; // EUJPタイトル
    [SerializeField]
    UISprite m_panel_btn_icon = null; //リストアイコン
    [SerializeField]
    UISprite m_voice_icon = null; //ボイスダウンロード状態アイコン

    // ===========================================================
    // List Handle
    //

    public override void notifyClick(bool b)
    {
        base.notifyClick(b);
        // Only a click that selects plays the sound and calls selectBtnClick; notifySelect does
        // the chapter refill without either.
        if (b)
        {
            Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1.0f);
            StoryMgr mgr = TSingleton<StoryMgr>.getInstance;
            mgr.select_chapter_idx = index;

            //章を選択したときに、その章のstoryリストにアイテムセットする
            TSceneBaseBehaviourSingleton<StMainSl>.Instance.ChapterPanelClick();

            TSceneBaseBehaviourSingleton<StMainSl>.Instance.selectBtnClick();
        }

        PanelSelect();
    }

    public override void notifySelect(bool b)
    {
        base.notifySelect(b);
        if (b) {
            TSingleton<StoryMgr>.getInstance.select_chapter_idx = index;

            //章を選択したときに、その章のstoryリストにアイテムセットする
            TSceneBaseBehaviourSingleton<StMainSl>.Instance.ChapterPanelClick();
        }

        PanelSelect();
    }

    // ===========================================================
    // override
    //
    protected override bool updateItem()
    {
        StoryMgr mgr = TSingleton<StoryMgr>.getInstance;
    
        proto.StoryMainShowReceiveData data = mgr.main_storyinfo;

        if (m_index >= data.sections.Length)
        {
            // Returning false marks an index past the last section as having no data.
            return false;
        }

        proto.StoryMainSectionInfo info = data.sections[m_index];

        // Only the last two decimal digits of the section id are passed to the format; for
        // example, 1203 gives 3.
        m_title_lbl.text = StrTable.format(StrTable.MAIN_ID.STORY, 20, 0, info.story_main_sectionid % 100);
        PanelSelect();

        return true;
    }

    private void PanelSelect()
    {
        StoryMgr mgr = TSingleton<StoryMgr>.getInstance;

        proto.StoryMainShowReceiveData data = mgr.main_storyinfo;

        if (m_index >= data.sections.Length)
        {
            return;
        }

        proto.StoryMainSectionInfo info = data.sections[m_index];
        SoundMgr.DOWNLOAD_VOICE_STATUS status = ServiceLocator<SoundMgr>.Instance.getCpkFileStatus(string.Format(SoundMgr.STORY_VOICE_FILE_NAME_FORMAT, info.story_main_sectionid));
        // The icon appears only for DOWNLOADED, and every other status hides it.
        switch (status)
        {
            case SoundMgr.DOWNLOAD_VOICE_STATUS.DOWNLOADED:
                m_voice_icon.gameObject.SetActive(true);
                break;

            default:
                m_voice_icon.gameObject.SetActive(false);
                break;
        }

        // Only the selected row pushes its status to the side buttons, so redrawing unselected
        // rows does not overwrite them.
        if (isSelectItem())
        {
            TMonoBehaviourSingleton<StMainSl_LogSideBtn>.Instance.setVoiceBtnForStatus(status);
        }
        
        // Swaps the last two characters of the sprite name for 01 when this row is selected and 00
        // otherwise.
        m_panel_btn_icon.spriteName = string.Format("{0}{1:d2}",
        m_panel_btn_icon.spriteName.Substring(0, m_panel_btn_icon.spriteName.Length - 2),
        isSelectItem() ? 1 : 0);
    }
}

}

/*
 * Story row inside the chosen chapter of the log picker. updateItem reads
 * StoryMgr.select_chapter_idx, so that index must be set before this list refreshes;
 * LogMainListItem sets it. A click or select stores the row index in select_story_idx and asks
 * StMainSl to show that story's log, and a click also plays the decide sound.
 */
using UnityEngine;

namespace ui.story
{
    public class LogSubListItem : ui.common.DynamicPickerItem
    {

        [SerializeField]
        UILabel m_subtitle_lbl = null; // EUJPリスト内タイトル
        [SerializeField]
        UISprite m_battle_icon = null; // バトルあり
        [SerializeField]
        UISprite m_panel_btn_icon = null; //リストアイコン

        // ===========================================================
        // List Handle
        //

        public override void notifyClick(bool b)
        {
            base.notifyClick(b);
            if (b)
            {
                Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1.0f);
                TSingleton<StoryMgr>.getInstance.select_story_idx = index;

                //Storyを選択したときに、そのStoryのログ文章をセットしてPanel入れ替えを行う
                TSceneBaseBehaviourSingleton<StMainSl>.Instance.StoryPanelClick();
            }

            PanelSelect();

        }

        public override void notifySelect(bool b)
        {
            base.notifySelect(b);

            if (b)
            {
                StoryMgr mgr = TSingleton<StoryMgr>.getInstance;
                mgr.select_story_idx = index;

                //Storyを選択したときに、そのStoryのログ文章をセットしてPanel入れ替えを行う
                TSceneBaseBehaviourSingleton<StMainSl>.Instance.StoryPanelClick();

            }

            PanelSelect();

        }


        // ===========================================================
        // override
        //
        protected override bool updateItem()
        {
            StoryMgr mgr = TSingleton<StoryMgr>.getInstance;
            int chapter_idx = mgr.select_chapter_idx;
            proto.StoryMainShowReceiveData data = mgr.main_storyinfo;

            // Rows past the chapter's story count report no data.
            if (m_index >= data.sections[chapter_idx].stories.Length)
            {
                return false;
            }

            proto.StoryMainInfo info = data.sections[chapter_idx].stories[m_index];

            m_subtitle_lbl.text = info.title;

            SetBattleLavel(info);

            PanelSelect();

            return true;
        }

        private void PanelSelect()
        {
            // Replaces the last two sprite-name characters with 01 for the selected row and 00
            // otherwise.
            m_panel_btn_icon.spriteName = string.Format("{0}{1:d2}",
            m_panel_btn_icon.spriteName.Substring(0, m_panel_btn_icon.spriteName.Length - 2),
            isSelectItem() ? 1 : 0);

        }

        private void SetBattleLavel(proto.StoryMainInfo main_info)
        {

            // Battle icon visibility follows Global.bit_and of the story's state_flag with 3.
            if (Global.bit_and(main_info.state_flag, 3))
            {
                m_battle_icon.gameObject.SetActive(true);
            }
            else
            {
                m_battle_icon.gameObject.SetActive(false);
            }
        }
    }
}

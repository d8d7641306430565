/*
 * Fills the new-story screen header from the final story of the final section in
 * StoryMgr.main_storyinfo: chapter title, story title, voice download info and battle icon. It
 * also pushes that section's voice status to StMainSl_NewSideBtn so the side buttons match.
 * SetChapterImg loads the still image separately by id. SetDlDataInfo turns the voice file size
 * and status into one label string.
 */
using UnityEngine;

namespace ui.story
{
    public class StMainSl_NewBase : TMonoBehaviourSingleton<StMainSl_NewBase>
    {
        [SerializeField] UITexture m_chapter_img = null; //送信された、ストーリーIDからのスチル画像
        [SerializeField] UILabel m_title_lbl = null;       // 選択された章
        [SerializeField] UILabel m_subtitle_lbl = null;    // 選択されたストーリー
        [SerializeField] UILabel m_dldatainfo_lbl = null;  //ボイスダウンロード情報
        [SerializeField] GameObject m_battle_obj = null; //バトルありアイコン

        // ===========================================================
        // mono
        //
        public void SetNewStory()
        {
            StoryMgr mgr = TSingleton<StoryMgr>.getInstance;

            proto.StoryMainShowReceiveData data = mgr.main_storyinfo;

            if (data == null) {
                return;
            }

            // Needs at least one section and one story in it, because the newest story is taken as
            // the last entry of each array.
            int sections_length = data.sections.Length;
            proto.StoryMainSectionInfo section = data.sections[sections_length - 1];
            proto.StoryMainInfo story = section.stories[section.stories.Length - 1];

            // Only the last two decimal digits of the section id go to the format; for example,
            // 1203 gives 3.
            m_title_lbl.text = StrTable.format(StrTable.MAIN_ID.STORY, 20, 0, section.story_main_sectionid % 100);
            m_subtitle_lbl.text = story.title;

            //ログメッセージ横のダウンロードボタンをセットする
            SoundMgr.DOWNLOAD_VOICE_STATUS status = ServiceLocator<SoundMgr>.Instance.getCpkFileStatus(string.Format(SoundMgr.STORY_VOICE_FILE_NAME_FORMAT, section.story_main_sectionid));
            TMonoBehaviourSingleton<StMainSl_NewSideBtn>.Instance.setVoiceBtnForStatus(status);


            //サイズ表示
            m_dldatainfo_lbl.text = SetDlDataInfo(section.story_main_sectionid);

            //バトルありアイコン
            m_battle_obj.SetActive(Global.bit_and(story.state_flag, 3) ? true : false);
        }

        public void SetChapterImg(int id)
        {

            string path = "05_Image_Assets/storyimg/storyimg_" + id.ToString();
            // The texture replaces the image when the asynchronous load calls back, not during
            // this call.
            TextureMgr.loadAsync(path, (texture) =>
            {
                m_chapter_img.mainTexture = texture;
            }, this);
            return;
        }

        /// <summary>
        /// Returns null when the voice file size is zero or less. When the voice is UN_DOWNLOAD, it
        /// returns the size text and time text joined by a space; otherwise it returns the size
        /// text alone. The caller passes a section id.
        /// </summary>
        private string SetDlDataInfo(int story_id)
        {
            string ret = null;
            float dl_allsize = 0;
            double dl_3g_time = 0;
            double dl_wifi_time = 0;
            string dl_sizetext, dl_timetext;


            dl_allsize = ServiceLocator<SoundMgr>.Instance.getDownloadSoundFileSize(new System.Collections.Generic.List<string>()
              { string.Format(SoundMgr.STORY_VOICE_FILE_NAME_FORMAT, story_id) });
            if (dl_allsize <= 0.0f)
            {
                return null;
            }

            // Both times are computed before the status check but are shown only for UN_DOWNLOAD.
            dl_3g_time = DownloadMgr.Reference3GTime(dl_allsize);
            dl_wifi_time = DownloadMgr.ReferenceWifiTime(dl_allsize);

            dl_sizetext = StrTable.format(StrTable.MAIN_ID.STORY, 20, 1, dl_allsize);

            SoundMgr.DOWNLOAD_VOICE_STATUS status = ServiceLocator<SoundMgr>.Instance.getCpkFileStatus(string.Format(SoundMgr.STORY_VOICE_FILE_NAME_FORMAT, story_id));
            switch (status)
            {
                case SoundMgr.DOWNLOAD_VOICE_STATUS.UN_DOWNLOAD:
                    // Each time is divided by 60 and rounded up, so 90 becomes 2.
                    dl_timetext = StrTable.format(StrTable.MAIN_ID.STORY, 20, 2,
                       System.Math.Ceiling(((double)dl_3g_time / 60)), System.Math.Ceiling(((double)dl_wifi_time / 60)));
                    ret = dl_sizetext + " " + dl_timetext;
                    break;

                default:
                    ret = dl_sizetext;
                    break;
            }

            return ret;
        }

    }
}

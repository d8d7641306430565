/*
 * Fills the log screen header for one story: chapter title, subtitle, voice download size,
 * estimated download times and the still image. Story data comes from StoryMgr.main_storyinfo,
 * indexed by section and story. Voice size and status come from SoundMgr for the section's voice
 * file. The image loads asynchronously from a path built from the story id.
 */
using UnityEngine;

namespace ui.story
{
    public class StMainSl_LogImgBase : TMonoBehaviourSingleton<StMainSl_LogImgBase>
    {
        [SerializeField] UITexture m_chapter_img = null; //送信された、ストーリーIDからのスチル画像
        [SerializeField] UILabel m_title_lbl = null;       // 選択された章
        [SerializeField] UILabel m_subtitle_lbl = null;    // 選択されたストーリー(ストーリーログはここにストーリータイトル)
        [SerializeField] UILabel m_dldatainfo_lbl = null;  //ボイスダウンロード情報（サイズ）
        [SerializeField] UILabel m_dltimeinfo_lbl = null;  //ボイスダウンロード情報（時間）

        // ===========================================================
        // mono
        //



        public void SetLogStory(int sectionIdx, int storyIdx, bool chapFlag)
        {
            StoryMgr mgr = TSingleton<StoryMgr>.getInstance;

            proto.StoryMainShowReceiveData data = mgr.main_storyinfo;

            // Without story data nothing changes. The indexes are not range-checked, so callers
            // must pass valid ones.
            if (data == null) {
                return;
            }
            
            proto.StoryMainSectionInfo section = data.sections[sectionIdx];
            proto.StoryMainInfo story = section.stories[storyIdx];

            m_title_lbl.text = StrTable.format(StrTable.MAIN_ID.STORY, 20, 0, section.story_main_sectionid % 100);

            //サイズ表示
            string dl_sizetext = null;
            string dl_timetext = null;
            float dl_allsize = 0;
            double dl_3g_time = 0;
            double dl_wifi_time = 0;

            dl_allsize = ServiceLocator<SoundMgr>.Instance.getDownloadSoundFileSize(new System.Collections.Generic.List<string>()
              { string.Format(SoundMgr.STORY_VOICE_FILE_NAME_FORMAT, section.story_main_sectionid) });

            // A size of zero or less leaves both the size label and the time label with null text.
            if (dl_allsize > 0) {
                dl_sizetext = StrTable.format(StrTable.MAIN_ID.STORY, 20, 1, dl_allsize);
            
                
            //ボイスをまだダウンロードしていない人用の案内メッセージなので
            //ダウンロードしている人はサイズだけ表示する
            SoundMgr.DOWNLOAD_VOICE_STATUS status = ServiceLocator<SoundMgr>.Instance.getCpkFileStatus(string.Format(SoundMgr.STORY_VOICE_FILE_NAME_FORMAT, section.story_main_sectionid));
            
                // Times are shown only when the voice is UN_DOWNLOAD; other statuses show the size
                // alone.
                switch (status) {
                    case SoundMgr.DOWNLOAD_VOICE_STATUS.UN_DOWNLOAD:
                    dl_3g_time = DownloadMgr.Reference3GTime(dl_allsize);
                    dl_wifi_time = DownloadMgr.ReferenceWifiTime(dl_allsize);
                    // Each time is divided by 60 and rounded up, so 61 becomes 2 and 120 stays 2.
                    dl_timetext = StrTable.format(StrTable.MAIN_ID.STORY, 20, 2,
                       System.Math.Ceiling(((double)dl_3g_time / 60)), System.Math.Ceiling(((double)dl_wifi_time / 60)));
                    break;

                    default:
                    break;
                }
            }

            m_dldatainfo_lbl.text = dl_sizetext;
            m_dltimeinfo_lbl.text = dl_timetext;
            //ストーリータイトルを表示（ログ表示された時のサブタイトル）
            if (chapFlag == false)
            {
                // When chapFlag is false the section title is shown; when it is true the story
                // title is shown.
                m_subtitle_lbl.text = section.section_title;
            }
            else
            {
                m_subtitle_lbl.text = story.title;
            }

            string path = "05_Image_Assets/storyimg/storyimg_" + story.story_mainid.ToString();
            // The path ends in story_mainid; for example, id 305 loads storyimg_305 under
            // 05_Image_Assets/storyimg.
            TextureMgr.loadAsync(path, (texture) =>
            {
                m_chapter_img.mainTexture = texture;
            }, this);

        }

    }
}

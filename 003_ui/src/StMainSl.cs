/*
 * Runs the main story selection scene. On Awake it asks StoryMgr for the main story data. Update
 * waits until StoryMgr is no longer busy, then opens one of two views, picked by the packed page
 * data of SimpleSceneMgr: the newest story, or the recollection chapter list. retbtn records which
 * of three nested views is showing (newest story, chapter list, or story list of one chapter).
 * Click handlers move deeper through these views, and returnBtnClick steps back one level at a
 * time until it leaves the scene. Selections live in StoryMgr's select_chapter_idx,
 * select_story_idx and story_id, and the voice handlers pick their chapter from retbtn.
 */
using System.Collections.Generic;
using UnityEngine;
using ui.common;
using ui.story;

/**<usingディレクティブ　ココまで>**/


public class StMainSl : TSceneBaseBehaviourSingleton<StMainSl> {

   
	/**<データ定義 ココから>**/
	private enum PageID {
		/// <summary>
		/// Low byte value 0 of the page data; Open shows the newest chapter and its newest story.
		/// </summary>
		MainStory,//メインストーリー
		/// <summary>
		/// Low byte value 1; Open shows the recollection chapter list and restores the chapter
		/// index carried in bits 8 to 15.
		/// </summary>
		RecollectionStory,//思い出のストーリー
	}
	
	/// <summary>
	/// Names the view that the back button leads to from the current view; returnBtnClick, the
	/// voice handlers and updateItem all branch on it.
	/// </summary>
	public enum State {
		ReturnHome,
		ReturnNewStory,
        ReturnChapter,
	}
	/**<データ定義 ココまで>**/

	/**<SerializeFeild ココから>**/
	[SerializeField] GameObject		m_logmain_obj;
	[SerializeField] GameObject		m_logsub_obj;
	[SerializeField] GameObject		m_back_btn_obj;
	[SerializeField] GameObject		m_home_btn_obj;

	/// <summary>
	/// Its item count is the number of chapters offered for recollection, set in logBtnClick.
	/// </summary>
	[SerializeField] DynamicPicker	m_chapter_list;//ストーリー章一覧
	[SerializeField] DynamicPicker	m_story_list;//ストーリー一覧

	/**<SerializeFeild ココまで>**/

	//アニメーションを取るためのコンポーネント
	private UI_InOut	inout_newBase;
	private UI_InOut	inout_newLock;
	private UI_InOut	inout_chapterList;
	private UI_InOut	inout_storyList;
	private UI_InOut	inout_logImageBase;
	private UI_InOut	inout_btn_newSide;
	private UI_InOut	inout_btn_logSide;
	private UI_InOut	inout_btn_back;
	private UI_InOut	inout_btn_home;
	private UI_InOut	inout_errorWindow;

	/// <summary>
	/// Starts as ReturnHome, the enum's first value, so the newest-story view is the default state.
	/// </summary>
	private State	retbtn;//戻るためのid保存
	/// <summary>
	/// Set after Open runs, so each scene instance opens its page only once.
	/// </summary>
	private bool	m_reading;

   	/**<Unity関数 ココから>**/
	protected override void Awake(){

		base.Awake();

		// StoryMgr is initialized here when getInstance yields null, because the show request
		// below goes through it.
		if (StoryMgr.getInstance == null) {
			StoryMgr.Instance.initialize();
		}

		// Update holds off reading main_storyinfo until StoryMgr.is_busy turns false after this
		// request.
		StoryMgr.getInstance.StoryMainShowSend();
        ServiceLocator<CardMgr>.Instance.CardShowSend();
    }

	protected override void Start() {
		base.Start();
        
        // The UI_InOut lookups must be done before the first Update calls Open, which plays these
        // animations.
        SetInOutAnim();
		TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Cmn00", "Bg_StMainSl00/Bg_StMainSl00", this);
	}

	protected override void Update() {
		base.Update();
		if( m_reading ){
			return;
		}

		if (!StoryMgr.getInstance.is_busy) {//事情がfalseだったら
			long page_data	= TSingleton<scene.SimpleSceneMgr>.Instance.page_data;	
			// The low byte selects the page and bits 8 to 15 the chapter; for example 0x301 gives
			// RecollectionStory with select_index 3.
			Open((PageID)(int)(page_data & 0xff), (int)((page_data & 0xff00) >> 8));

			m_reading	= true;
		}
	}

	protected override void OnDestroy() {
		// StoryMgr data is released on leaving, except when the next scene id is 11, where it is
		// kept.
		if (TSingleton<scene.SimpleSceneMgr>.Instance.next_scene_id != 11) {
			if (StoryMgr.getInstance != null) {
				StoryMgr.getInstance.release();
			}
		}
		base.OnDestroy();
	}
	/**<Unity関数 ココまで>**/



	public override void notifyBack() {
		returnBtnClick();
	}

	private void SetInOutAnim() {
		inout_newBase		= StMainSl_NewBase.Instance.GetComponent<UI_InOut>();
		inout_newLock		= StMainSl_NewLock.Instance.GetComponent<UI_InOut>();
		inout_chapterList	= m_logmain_obj.GetComponent<UI_InOut>();
		inout_storyList		= m_logsub_obj.GetComponent<UI_InOut>();
		inout_logImageBase	= StMainSl_LogImgBase.Instance.GetComponent<UI_InOut>();
		inout_btn_newSide	= StMainSl_NewSideBtn.Instance.GetComponent<UI_InOut>();
		inout_btn_logSide	= StMainSl_LogSideBtn.Instance.GetComponent<UI_InOut>();
		inout_btn_back		= m_back_btn_obj.GetComponent<UI_InOut>();
		inout_btn_home		= m_home_btn_obj.GetComponent<UI_InOut>();
	}

	/// <summary>
	/// 最新章と最新ストーリーの表示
	/// </summary>
	private void SetStory() {
		// Expects at least one section with at least one story, since it indexes the last of each.
		StoryMgr					storyMgr	= StoryMgr.getInstance;
		proto.StoryMainShowReceiveData storyInfo = storyMgr.main_storyinfo;
		if (storyInfo == null) {
			return;
		}

		int							chapter_length= storyInfo.sections.Length;
		inout_newBase.ChangeInOut(UI_InOut.ANIMATION.In);
		inout_btn_newSide.ChangeInOut(UI_InOut.ANIMATION.In);
		inout_btn_home.ChangeInOut(UI_InOut.ANIMATION.In);
		menu.Menu.Instance.title.SetTitle(menu.Title.MainStory);
		StMainSl_NewSideBtn.Instance.start_btn.SetActive(true);
		StMainSl_NewSideBtn.Instance.log_btn.SetActive(true);

		// The newest entry is the last story of the last section; with 3 sections and 4 stories in
		// the last, this reads sections[2].stories[3].
		proto.StoryMainSectionInfo	sectionInfo	= storyInfo.sections[chapter_length-1];
		proto.StoryMainInfo			story		= sectionInfo.stories[sectionInfo.stories.Length-1];

		StMainSl_NewBase.Instance.SetNewStory();
		StMainSl_NewBase.Instance.SetChapterImg(story.story_mainid);

		// Recorded as the current story, so a start from this view plays the newest one.
		storyMgr.story_id	= story.story_mainid;
		SoundMgr.DOWNLOAD_VOICE_STATUS soundStatus	= ServiceLocator<SoundMgr>.Instance.getCpkFileStatus(string.Format(SoundMgr.STORY_VOICE_FILE_NAME_FORMAT	, sectionInfo.story_main_sectionid));

		// The waiting flag is tested before the lock flag, so a story with both set is shown as
		// waiting and its whole new-story and lock panels are hidden.
		if (Global.bit_and(story.state_flag, (int)eSTORY_STATE_FLAG.IS_WAITING) == true) {
			// 配信待機中
			StMainSl_Waiting.Instance.initialize();
			StMainSl_NewSideBtn.Instance.start_btn.SetActive(false);
			StMainSl_NewSideBtn.Instance.voicedl_btn.SetActive(false);
			StMainSl_NewSideBtn.Instance.voicedel_btn.SetActive(false);
			StMainSl_NewBase.Instance.gameObject.SetActive(false);
			StMainSl_NewLock.Instance.gameObject.SetActive(false);
		}
		else if (Global.bit_and(story.state_flag, (int)eSTORY_STATE_FLAG.IS_LOCK) == true) {
			// A locked story shows its unlock text, and the start and voice buttons are hidden so
			// it cannot be played.
			inout_newLock.ChangeInOut(UI_InOut.ANIMATION.In);
			StMainSl_NewLock.Instance.unlockText(story.unlock_text);
			StMainSl_NewSideBtn.Instance.start_btn.SetActive(false);
			StMainSl_NewSideBtn.Instance.voicedl_btn.SetActive(false);
			StMainSl_NewSideBtn.Instance.voicedel_btn.SetActive(false);
        }
		else {
			// Playable case: voice download or delete buttons follow whether the chapter's voice
			// file is present.
			StMainSl_NewLock.Instance.gameObject.SetActive(false);
			StMainSl_NewSideBtn.Instance.setVoiceBtnForStatus(soundStatus);
		}
	}

	/// <summary>
	/// Starts the chosen story; from the newest view it first points the selection indices at the
	/// last chapter and story.
	/// </summary>
	public void onEnter() {

		StoryMgr			storyMgr	= StoryMgr.getInstance;
		proto.StoryMainShowReceiveData storyInfo = storyMgr.main_storyinfo;
		if(storyInfo == null) return;

        proto.StoryMainSectionInfo sectionInfo = null;
		proto.StoryMainInfo		story = null; 
        
		if(retbtn == State.ReturnHome){
			storyMgr.select_chapter_idx	= storyInfo.sections.Length - 1;
			storyMgr.select_story_idx	= storyInfo.sections[storyMgr.select_chapter_idx].stories.Length - 1;
	        sectionInfo					= storyInfo.sections[storyMgr.select_chapter_idx];
			story						= sectionInfo.stories[storyMgr.select_story_idx];

		}else{
	        // Otherwise the indices left by the picker lists in StoryMgr decide the story.
	        sectionInfo					= storyInfo.sections[storyMgr.select_chapter_idx];
			story						= sectionInfo.stories[storyMgr.select_story_idx];

		}

		storyMgr.story_id				= story.story_mainid;

		//ロック画面だったら、ストーリーの開始をしない
		if (Global.bit_and(story.state_flag, (int)eSTORY_STATE_FLAG.IS_LOCK) == false) {
			// A locked story never sends a start request.
			StoryPlay();
		}
	}

	private void StoryPlay() {	
		StoryMgr	storyMgr	= StoryMgr.getInstance;
		storyMgr.StoryMainStartSend();
	}

	//回想思い出ストーリーボタン
	public void logBtnClick() {	
		// Opens the recollection chapter list, starting on chapter 0.
		StoryMgr					storyMgr= StoryMgr.getInstance;
		proto.StoryMainShowReceiveData storyInfo = storyMgr.main_storyinfo;
		// story_open is set to true even when no data has arrived and the method returns.
		storyMgr.story_open	= true;
		if (storyInfo == null) {
			return;
		}

        proto.StoryMainSectionInfo sectionInfo = null;
		proto.StoryMainInfo			story = null;
		int length = storyInfo.sections.Length;
		int chapter_length			= storyInfo.sections.Length - 1;

		int story_length			= storyInfo.sections[chapter_length].stories.Length-1;
		sectionInfo					= storyInfo.sections[chapter_length];
		story						= sectionInfo.stories[story_length];
		//最新が配信待機中でなく、章の最初のストーリーだったら
		if(Global.bit_and(story.state_flag,(int)eSTORY_STATE_FLAG.IS_WAITING) == false && story_length <= 0)
		{
			// When the newest story is not waiting and is the only story of the last chapter, that
			// chapter is left out; for example 5 sections with a single story in the last give 4
			// items.
			length = chapter_length;
		}
		m_chapter_list.setItemCount(length);

		// Selection and image are reset to chapter 0 to match the list position set just below.
		storyMgr.select_chapter_idx	= 0;
		m_chapter_list.updateItems();
		m_chapter_list.setItemIndex(0, false);
		StMainSl_LogImgBase.Instance.SetLogStory(storyMgr.select_chapter_idx, 0, false);
		inout_newBase.ChangeInOut(UI_InOut.ANIMATION.Out);
		StMainSl_NewSideBtn.Instance.gameObject.SetActive(false);

        sectionInfo = storyInfo.sections[0];
		// Voice buttons reflect chapter 0 because that is the chapter selected on opening.
		SoundMgr.DOWNLOAD_VOICE_STATUS soundStatus	= ServiceLocator<SoundMgr>.Instance.getCpkFileStatus(string.Format(SoundMgr.STORY_VOICE_FILE_NAME_FORMAT	, sectionInfo.story_main_sectionid));
		StMainSl_LogSideBtn.Instance.setVoiceBtnForStatus(soundStatus);
		StMainSl_LogSideBtn.Instance.select_btn.SetActive(false);
		
		StMainSl_Waiting.Instance.gameObject.SetActive(false);

		inout_btn_logSide.ChangeInOut(UI_InOut.ANIMATION.In);
		inout_chapterList.ChangeInOut(UI_InOut.ANIMATION.In);
		inout_logImageBase.ChangeInOut(UI_InOut.ANIMATION.In);
		inout_btn_home.ChangeInOut(UI_InOut.ANIMATION.Out);
		inout_btn_back.ChangeInOut(UI_InOut.ANIMATION.In);
		if (StMainSl_NewLock.Instance.gameObject.activeInHierarchy) {
			inout_newLock.ChangeInOut(UI_InOut.ANIMATION.Out);
		}
		menu.Menu.Instance.title.SetTitle(menu.Title.MainStory_RecollectionPlay);
		// Back from here returns to the newest-story view.
		retbtn	= State.ReturnNewStory;
	}

	//章を選択したとき
	public void selectBtnClick() {
		StoryMgr					storyMgr	= StoryMgr.getInstance;
		proto.StoryMainShowReceiveData storyInfo = storyMgr.main_storyinfo;
		if (storyInfo == null) {
			return;
		}

		// Shows the chapter's image for its first story.
		StMainSl_LogImgBase.Instance.SetLogStory(storyMgr.select_chapter_idx, 0, true);

        proto.StoryMainSectionInfo	sectionInfo					= storyInfo.sections[storyMgr.select_chapter_idx];
		int streystream				= sectionInfo.stories.Length;
		int		story_length		= sectionInfo.stories.Length - 1;
		proto.StoryMainInfo			story						= sectionInfo.stories[story_length];

		// When the chapter's last story is not waiting and the chapter has more than one story,
		// the last story is left out; for example 4 stories give 3 items.
		if(Global.bit_and(story.state_flag,(int)eSTORY_STATE_FLAG.IS_WAITING) == false && story_length > 0)
		{
			streystream = story_length;
		}


		// Button状態の調整
		StMainSl_NewSideBtn.Instance.start_btn.SetActive(true);
		StMainSl_NewSideBtn.Instance.log_btn.SetActive(false);
		StMainSl_NewSideBtn.Instance.voicedl_btn.SetActive(false);
		StMainSl_NewSideBtn.Instance.voicedel_btn.SetActive(false);
		StMainSl_LogSideBtn.Instance.gameObject.SetActive(false);
		m_logmain_obj.SetActive(false);
		inout_btn_newSide.ChangeInOut(UI_InOut.ANIMATION.In);
		inout_btn_back.ChangeInOut(UI_InOut.ANIMATION.In);
		inout_storyList.ChangeInOut(UI_InOut.ANIMATION.In);

		storyMgr.select_story_idx	= 0;	
		m_story_list.updateItems();
		m_story_list.setItemIndex(0, false);
		m_story_list.setItemCount(0);
		m_story_list.setItemCount(streystream);

		// Back from the story list returns to the chapter list.
		retbtn						= State.ReturnChapter;
	}

	//章の一覧を触っていたら
	public void ChapterPanelClick() {
		StoryMgr						storyMgr= StoryMgr.getInstance;
		// Redraws the log image from whatever select_chapter_idx holds, using story 0 of that
		// chapter.
		StMainSl_LogImgBase.Instance.SetLogStory(storyMgr.select_chapter_idx, 0, false);
	}

	//ストーリーの一覧を触っていたら
	public void StoryPanelClick() {
		StoryMgr					storyMgr	= StoryMgr.getInstance;
		// Redraws from both selection indices, then records the touched story as story_id.
		StMainSl_LogImgBase.Instance.SetLogStory(storyMgr.select_chapter_idx, storyMgr.select_story_idx, true);

		proto.StoryMainShowReceiveData storyInfo = storyMgr.main_storyinfo;
		if (storyInfo == null) {
			return;
		}

        proto.StoryMainSectionInfo sectionInfo = storyInfo.sections[storyMgr.select_chapter_idx];
		proto.StoryMainInfo			story = sectionInfo.stories[storyMgr.select_story_idx];

		storyMgr.story_id	= story.story_mainid;
	}

	//ページデータに応じた画面を開く
	private void Open(PageID page_id, int select_index) {
		StoryMgr	storyMgr	= StoryMgr.getInstance;
		switch (page_id) {
			case PageID.MainStory:
				SetStory();
				storyMgr.story_open	= false;
				retbtn				= State.ReturnHome;
				break;
			case PageID.RecollectionStory:
				// logBtnClick resets the selection to chapter 0, so the lines below move it to the
				// chapter carried in the page data.
				logBtnClick();
				m_chapter_list.setItemIndex(select_index, false);
				if (storyMgr.main_storyinfo != null) {
					storyMgr.select_chapter_idx	= select_index;
					StMainSl_LogImgBase.Instance.SetLogStory(storyMgr.select_chapter_idx, 0, false);
					proto.StoryMainSectionInfo	restoreSection	= storyMgr.main_storyinfo.sections[select_index];
					// Voice buttons are refreshed for the restored chapter rather than chapter 0.
					SoundMgr.DOWNLOAD_VOICE_STATUS restoreStatus	= ServiceLocator<SoundMgr>.Instance.getCpkFileStatus(string.Format(SoundMgr.STORY_VOICE_FILE_NAME_FORMAT	, restoreSection.story_main_sectionid));
					StMainSl_LogSideBtn.Instance.setVoiceBtnForStatus(restoreStatus);
				}
				break;
		}
	}

	//戻るボタンを押したら
	private void returnBtnClick() {
		StoryMgr	storyMgr	= StoryMgr.getInstance;
		// Each back press goes one level up: story list to chapter list, chapter list to newest
		// story, newest story out to scene 1.
		switch (retbtn) {
			case State.ReturnHome:
			TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID(1, 0, 0);
				break;
			case State.ReturnNewStory:
				StMainSl_LogSideBtn.Instance.gameObject.SetActive(false);
				m_logmain_obj.SetActive(false);
				inout_logImageBase.ChangeInOut(UI_InOut.ANIMATION.Out);
				inout_btn_back.ChangeInOut(UI_InOut.ANIMATION.Out);
				SetStory();
				storyMgr.story_open	= false;
				retbtn				= State.ReturnHome;
				break;
			case State.ReturnChapter:
				StMainSl_NewSideBtn.Instance.gameObject.SetActive(false);
				m_logsub_obj.SetActive(false);
				inout_btn_logSide.ChangeInOut(UI_InOut.ANIMATION.In);
				inout_chapterList.ChangeInOut(UI_InOut.ANIMATION.In);
				inout_btn_back.ChangeInOut(UI_InOut.ANIMATION.In);
				StMainSl_LogImgBase.Instance.SetLogStory(storyMgr.select_chapter_idx,0, false);
				retbtn				= State.ReturnNewStory;
				break;
		}
	}

	/// <summary>
	/// ボイスダウンロード
	/// </summary>
	public void voiceDlBtnClick(){

    // The newest view uses the last chapter and the chapter list uses the selected one; in the
    // story-list state the index stays 0.
    int storyIndex                    = 0;

		StoryMgr					storyMgr= StoryMgr.getInstance;
		switch(retbtn){
		case State.ReturnHome:
			proto.StoryMainShowReceiveData storyInfo = storyMgr.main_storyinfo;
			storyIndex						= storyInfo.sections.Length - 1;
			break;
		case State.ReturnNewStory:
			storyIndex						= storyMgr.select_chapter_idx;
			break;
		}
		proto.StoryMainSectionInfo	sectionInfo					= storyMgr.main_storyinfo.sections[storyIndex];

		DownloadMgr				downloadMgr	= TSingleton<DownloadMgr>.Instance;

		// The voice file name is built from the chapter's section id; with no matching cpk entry
		// nothing is queued and the scene stays.
		CpkFileCsvData			cpkFileData	= TSingleton<CpkFileDataContainer>.getInstance.getCpkDataFromCpkName(string.Format(SoundMgr.STORY_VOICE_FILE_NAME_FORMAT	, sectionInfo.story_main_sectionid));
		if(cpkFileData!=null){
			// ボイスcpkファイルを取得する
			List<DownloadMgr.DownloadRequest> downloadRequestHolder	= new List<DownloadMgr.DownloadRequest>();
			downloadRequestHolder.Add(new DownloadMgr.DownloadRequest {
				request_path		= System.IO.Path.Combine(CPKAssetbundle.CPKAssetbundleConst.cpk_download_directory	, cpkFileData.cpk_name),
				install_path		= System.IO.Path.Combine(SoundMgr.CPK_INSTALL_DIRECTORY						, cpkFileData.cpk_name),
			});
			// Queues the chapter's voice cpk from the download directory to the sound install
			// directory.
			downloadMgr.addDownloadRequests(downloadRequestHolder.ToArray());

			// パッチリストを更新する必要があるので、更新が発生したフラグを落としておく
			ServiceLocator<SoundMgr>.Instance.is_update_patch_list	= false;
			// The page to come back to is chosen from retbtn, and any other state maps to
			// MainStory.
			PageID	pageId	= PageID.MainStory;
			switch(retbtn){
			case State.ReturnHome:
				pageId	= PageID.MainStory;
				break;
			case State.ReturnNewStory:
				pageId	= PageID.RecollectionStory;
				break;
			default:
				pageId	= PageID.MainStory;
				break;
			}
			// Packs page and chapter in the layout Update decodes; RecollectionStory with chapter
			// 2 gives 1 | 0x200 = 0x201.
			TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange(21, 0, ((int)pageId | (storyIndex << 8)), 0);
		}

	}

	/// <summary>
	/// ボイスデリートボタンを押した
	/// </summary>
	public void voiceDelBtnClick(){

    // The chapter is chosen from retbtn in the same way as in voiceDlBtnClick.
    int storyIndex                    = 0;

		StoryMgr					storyMgr= StoryMgr.getInstance;
		switch(retbtn){
		case State.ReturnHome:
			proto.StoryMainShowReceiveData storyInfo = storyMgr.main_storyinfo;
			storyIndex						= storyInfo.sections.Length - 1;
			break;
		case State.ReturnNewStory:
			storyIndex						= storyMgr.select_chapter_idx;
			break;
		}
		proto.StoryMainSectionInfo	sectionInfo					= storyMgr.main_storyinfo.sections[storyIndex];

		CpkFileCsvData			cpkFileData	= TSingleton<CpkFileDataContainer>.getInstance.getCpkDataFromCpkName(string.Format(SoundMgr.STORY_VOICE_FILE_NAME_FORMAT	, sectionInfo.story_main_sectionid));
		if(cpkFileData!=null){
		
			ServiceLocator<SoundMgr>.Instance.deleteSoundCpkFile(cpkFileData.cpk_name);

			// Redraws the views so the voice buttons and images reflect the deleted file.
			updateItem();
		}
	}

	/// <summary>
	/// アイテムを更新する
	/// </summary>
	public void updateItem() {
		// Refreshes the chapter list items, then redraws the panel of the current view; in the
		// story-list state only the list is refreshed.
		m_chapter_list.updateItems();
		switch (retbtn) {
			case State.ReturnHome:
				StMainSl_NewBase.Instance.SetNewStory();
				break;
			case State.ReturnNewStory:
				StoryMgr m_story_mgr = StoryMgr.getInstance;
				StMainSl_LogImgBase.Instance.SetLogStory(m_story_mgr.select_chapter_idx, 0, false);
				break;
		}
	}
}

/*
 * Drives main and sub story playback: it requests story lists, starts and ends stories through
 * paired protocol send and receive handlers, loads talk, deck and script CSV files, and moves
 * between the story, battle, result and selection scenes. A start request's receive handler fills
 * the talk list, sets the mode, arms the INIT state and queues the story scene. update() then
 * loads the script for the current story_id and part_id and starts it once its asynchronous load
 * finishes. A won battle sets the next part and re-arms INIT, and the end handlers read the
 * selection indices to choose between the result scene and the selection scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// Process-wide singleton; the mode, state, step, scriptor and CSV lists persist across scene
/// changes, so one story flow runs at a time.
/// </summary>
public class StoryMgr : TSingleton<StoryMgr> {
	#region DEF
	/// <summary>
	/// Each story id is zero-padded to five digits for main stories and eight for sub stories. The
	/// part id becomes a two-digit suffix on the script name.
	/// </summary>
	static private readonly string	MAINSTORY_SCRIPT_FILE_PATH_FMT	= "script/story/main/{0:d5}/";
	static private readonly string	MAINSTORY_SCRIPT_FILE_NAME_FMT	= "{0:d5}_{1:d2}";
	static private readonly string	MAINSTORY_TALK_CSV_FILE_PATH_FMT= "story/main/{0:d5}.csv";
	static private readonly string	SUBSTORY_SCRIPT_FILE_PATH_FMT	= "script/story/sub/{0:d8}/";
	static private readonly string	SUBSTORY_SCRIPT_FILE_NAME_FMT	= "{0:d8}_{1:d2}";
	static private readonly string	SUBSTORY_TALK_CSV_FILE_PATH_FMT	= "story/sub/{0:d8}.csv";
	static private readonly string	DECK_CSV_FILE_PATH_FMT			= "story/deck/{0:d8}.csv";

	/// <summary>
	/// Names of the variables injected into each loaded script, holding the background image and
	/// the clear flag as 1 or 0.
	/// </summary>
	static private readonly string	IS_CLEAR_VALUE_NAME				= "is_clear";
	static private readonly string	BG_VALUE_NAME					= "bg";

	/// <summary>
	/// Used only in intro mode, as the section number when formatting the voice cpk name.
	/// </summary>
	static private readonly int CHAPTER_0_STORY_ID = 100;

	/// <summary>
	/// One row of a talk CSV, read as id, speaker name, tag-converted message and voice id; looked
	/// up by id through getTalkCsvData.
	/// </summary>
	public class TalkCsvData {
		public int id;
		public string name	= string.Empty;
		public string msg	= string.Empty;
		public int voice_id;
	}
	/// <summary>
	/// One row of a deck CSV. The rows are indexed by battle member type minus one in
	/// getDeckCsvData, so row order in the file matters.
	/// </summary>
	public class DeckCsvData {
		public string	name;
		public ARTHUR_TYPE arthur_type;
		public JOB_TYPE job_type;
		public int hp;
		public int atkp;
		public int intp;
		public int mndp;
		public proto.CardInfo[] card_infos;
	}
	
	/// <summary>
	/// Chosen by the start receive handlers; it decides which script loader, end request and return
	/// scene are used.
	/// </summary>
	public enum MODE {
		NONE = 0,
		MAIN_STORY,
		SUB_STORY,
	};
	/// <summary>
	/// INIT loads and starts a script; CHANGE first fades to black and clears the loader cache.
	/// NONE makes update() idle.
	/// </summary>
	enum STATE {
		NONE,
		INIT,
		CHANGE,
	};
	#endregion

	// 現在遊んでいるストーリーのIdなど
	private int m_story_id;
	public int story_id { 
		get { return m_story_id; } 
		set { m_story_id = value; }
	}
	/// <summary>
	/// Selects the script file suffix; reset to 0 by both start requests and replaced by the battle
	/// CSV's next_part_id after a win.
	/// </summary>
	private int m_part_id = 0;
	public int part_id { 
		get { return m_part_id; } 
		set { m_part_id = value; }
	}

	// 現在遊んでいるストーリースクリプト
	StoryScriptor m_scriptor = null;
	StoryMgr.MODE m_mode = StoryMgr.MODE.NONE;

	/// <summary>
	/// Public and cleared before each reload; the asynchronous loaders fill them later, so they can
	/// be empty right after a load is requested.
	/// </summary>
	public List<StoryMgr.TalkCsvData> m_talkdata_list = new List<TalkCsvData>();
	public List<StoryMgr.DeckCsvData> m_deckdata_list = new List<DeckCsvData>();


	// ビジーフラグ
	bool m_is_busy = false;
	/// <summary>
	/// Set by every send method and cleared at the top of every receive handler, including when the
	/// handler reports an error.
	/// </summary>
	public bool is_busy { 
		get { return m_is_busy; }
	}

	// ストーリーは開ける状態かフラグ
	bool m_story_open = false;
	public bool story_open { 
		get { return m_story_open; }
		set { m_story_open = value; }
	}

	// story系プロトコル受信データ
	proto.StoryMainShowReceiveData m_main_storyinfo;
	public proto.StoryMainShowReceiveData main_storyinfo { get { return m_main_storyinfo; } }

	proto.StoryMainStartReceiveData m_mainstart_data;
	public proto.StoryMainStartReceiveData mainstart_data { get { return m_mainstart_data; } }

	proto.StoryMainEndReceiveData m_mainexit_data;
	public proto.StoryMainEndReceiveData mainexit_data { get { return m_mainexit_data; } }

	proto.StorySubShowReceiveData m_sub_storyinfo;
	public proto.StorySubShowReceiveData sub_storyinfo { get { return m_sub_storyinfo; } }

	proto.StorySubStartReceiveData m_substart_data;
	public proto.StorySubStartReceiveData substart_data { get { return m_substart_data; } }

	proto.StorySubEndReceiveData m_subexit_data;
	public proto.StorySubEndReceiveData subexit_data { get { return m_subexit_data; } }

	// story選択index話数・
	int m_select_chapter_idx = 0;
	/// <summary>
	/// These indices must address the story being played: the main end handler and the main script
	/// loader read its clear flag through them.
	/// </summary>
	public int select_chapter_idx {
		get { return m_select_chapter_idx; }
		set { m_select_chapter_idx = value; }
	}
	int m_select_story_idx = 0;
	public int select_story_idx {
		get { return m_select_story_idx; }
		set { m_select_story_idx = value; }
	}

	// story選択index [MAIN/サブ]
	int m_substory_main_idx = 0;
	/// <summary>
	/// Together with the two indices below, this addresses types, then sections, then stories in
	/// the sub story data, for the sub end handler and the sub script loader.
	/// </summary>
	public int substory_main_idx {
		get { return m_substory_main_idx; }
		set { m_substory_main_idx = value; }
	}
	// story選択index [チェックポイント/キャラ]
	int m_substory_chr_idx = 0;
	public int substory_cha_idx {
		get { return m_substory_chr_idx; }
		set { m_substory_chr_idx = value; }
	}
	// story選択index [話数/タイトル]
	int m_substory_sub_idx = 0;
	public int substory_sub_idx {
		get { return m_substory_sub_idx; }
		set { m_substory_sub_idx = value; }
	} 

	List<ui.common.MessageWindowBase.MsgData> m_log_list = new List<ui.common.MessageWindowBase.MsgData>();
	/// <summary>
	/// Cleared each time a script is loaded, so it only ever holds entries for the current script.
	/// </summary>
	public List<ui.common.MessageWindowBase.MsgData> log_list{
		get { return m_log_list; }
	}

	/// <summary>
	/// m_step counts the sub-steps inside the current state and is reset to 0 whenever the state is
	/// set or finished.
	/// </summary>
	StoryMgr.STATE	m_state = STATE.NONE;
	int				m_step = 0;
	StoryBattleCsvData m_btl_csvdata = null;

	// ストーリーボイスのcpk名
	string m_soundcpk_name = string.Empty;

	public StoryMgr.MODE mode { get { return m_mode; } }
	public StoryBattleCsvData btl_csvdata { get { return m_btl_csvdata; } }

	//初期化
	public bool initialize() {
		// Drops leftover CSV data and logs from any previous session before use.
		clear();

		// 必要なデータコンテナの初期化
		if(TSingleton<StoryBattleDataContainer>.getInstance == null) {
			// Created only when absent; a failure is only logged, and initialize still returns
			// true.
			StoryBattleDataContainer con = TSingleton<StoryBattleDataContainer>.Instance;
			con.initialize((bool ret) => { 
				if(!ret) { 
					Dbg.LogError("failed! StoryBattleDataContainer::initialize");
					return;
				} 
			});
		}

		return true;
	}
	//開放
	public void release() {
		// Clears data and releases the battle data container before deleting this singleton, so
		// the instance must not be used after this call.
		clear();

		if(TSingleton<StoryBattleDataContainer>.getInstance != null) {
			TSingleton<StoryBattleDataContainer>.getInstance.release();
		}

		// シングルトン削除
		TSingleton<StoryMgr>.delete();

		return;
	}
	public void clear()
	{
		// Leaves the mode, state, scriptor and protocol data untouched; only the lists and the
		// battle CSV reference are reset.
		m_talkdata_list.Clear();
		m_deckdata_list.Clear();
		m_btl_csvdata = null;
		m_log_list.Clear();
	}

	// 更新
	public void update() {
		// Called every frame. Each step either advances at once or waits for a condition, so a
		// script load spans at least two frames.
		switch(m_state) {
			case STATE.INIT:
				switch(m_step) {
					// Step 0 requests the script load; step 1 polls until the asynchronous load
					// finishes, then starts the script and returns to NONE.
					case 	0:
						this._loadStoryScript();
						m_step++;
						break;
					
					case	1:
						if(m_scriptor.isWaitAsyncLoad() == false) {
							m_scriptor.start(false, null);
							m_state = STATE.NONE;
							m_step = 0;
						}
						break;
				}
				break;
			
			case STATE.CHANGE:
				switch(m_step) {
					case	0:
						// Fades from clear to black over 0.5 seconds; the script is reloaded only
						// after the fade ends, so the swap happens on a black screen.
						TSingleton<ScreenEffectMgr>.getInstance.fade(
							Color.clear, Color.black, 0.5f, Global.LAYER.FADE, false, true
						);
						m_step++;
						break;
						
					case	1:
						if(TSingleton<ScreenEffectMgr>.getInstance.isFade(Global.LAYER.FADE) == false) {
							// The cache is dropped before the next script loads, so assets from
							// the previous script are not kept.
							ServiceLocator<Loader>.getInstance.clearAllCache();
							this._loadStoryScript();
							m_step++;
						}
						break;
					
					case	2:
						if(m_scriptor.isWaitAsyncLoad() == false) {
							m_scriptor.start(false, null);
							m_state = STATE.NONE;
							m_step = 0;
						}
						break;
				}
				break;
		}
	}
	// ストーリー中断し次のストーリースクリプト開始準備
	public void changeStoryScript() {
		// Only arms the state machine; update() performs the fade and reload on later frames,
		// using story_id and part_id as they stand then.
		m_state = STATE.CHANGE;
		m_step = 0;
	}

	// ストーリースクリプト終了時
	public void endStoryScript() {
		// サーバー通信して終端
		if(m_scriptor == null) {
			return;
		}
		
		// Pauses the script while the end request is in flight; the request always reports the
		// story as cleared. Nothing happens if no script is loaded.
		m_scriptor.pause(true);

		switch(m_mode)
		{
			case StoryMgr.MODE.MAIN_STORY:
				StoryMainEndSend(true);
				break;
			
			case StoryMgr.MODE.SUB_STORY:
				StorySubEndSend(true);
				break;
		}
	}

	// ストーリーバトルから戻る
	public void backStoryScene()
	{
		// Returns to the main or sub selection scene according to the mode; with mode NONE no
		// scene is queued.
		switch(m_mode)
		{
			case StoryMgr.MODE.MAIN_STORY:
				TSingleton<scene.SimpleSceneMgr>.getInstance.setNextSceneID(
					(int)scene.SCENE_ID.SCENE_STORY_SELECT, 0, 0, scene.SimpleSceneMgr.RENDITION.DEFAULT
				);
				break;
			
			case StoryMgr.MODE.SUB_STORY:
				TSingleton<scene.SimpleSceneMgr>.getInstance.setNextSceneID(
					(int)scene.SCENE_ID.SCENE_SUBSTORY_SELECT, 0, 0, scene.SimpleSceneMgr.RENDITION.DEFAULT
				);
				break;
		}

	}

	//! サブストーリー主人公ステータスを所得
	public int subStoryMainState(proto.StorySubTypeInfo subTypeInfo) {
		// ret is reset to 2 for each story, so a returned 1 or 2 reflects the last story visited.
		// The method returns 0 at the first story whose flag passes the second test, and returns 2
		// when there are no stories.
		int ret = 2;	//!< サブストーリー開始条件は全てクリアしている
		for(int i=0;i<subTypeInfo.sections.Length; ++i) {
			for(int j=0;j<subTypeInfo.sections[i].stories.Length;++j) {
				ret = 2;
				if(Global.bit_and(subTypeInfo.sections[i].stories[j].state_flag, 1)) {
					ret = 1;
				}
				// Global.bit_and takes a bit number, so this tests bit 0.
				if(Global.bit_and(subTypeInfo.sections[i].stories[j].state_flag, 0)) {
					return 0;	//!< サブストーリーを開放していない
				}
			}
		}
		return ret;
	}

	//! サブストーリーキャラクターステータスを所得
	public int subStoryChrState(proto.StorySubSectionInfo subSectionInfo) {
		// Same rule for the stories of one section: 0 is returned as soon as one story passes the
		// second flag test, otherwise 1 or 2 from the last story, and 2 for an empty section.
		int ret = 2;	//!< サブストーリー開始条件は全てクリアしている
		for(int i=0;i<subSectionInfo.stories.Length;++i) {
			ret = 2;
			if(Global.bit_and(subSectionInfo.stories[i].state_flag, 1)) {
				ret = 1;
			}
			if(Global.bit_and(subSectionInfo.stories[i].state_flag, 0)) {
				return 0;	//!< サブストーリーを開放していない
			}
		}
		return ret;
	}

	//! バトルへ移行
	public void startStoryBattle(int btl_id)
	{
		// csv所得
		m_btl_csvdata = TSingleton<StoryBattleDataContainer>.getInstance.getStoryBattleCsvData(btl_id);
		// Without battle CSV data no deck is loaded and the scene is not changed.
		if(btl_csvdata == null) {
			Dbg.LogWarning("null StoryBattleCsvData");
			return;
		}

		// デッキ所得
		this._loadDeckCsvData(btl_id);

		// 敵情報取得 コマンド解析に使用
		if(TSingleton<EnemyPartyDataContainer>.getInstance == null ||
			TSingleton<EnemyDataContainer>.getInstance == null) {
			// The deck load has already been requested here, but without both enemy containers the
			// battle scene is never queued.
			return;
		}

		// Only the first enemy of the party is looked up; the battle scene is queued only when
		// both the party and that enemy have CSV data.
		EnemyPartyCsvData enemyparty_data = 
			TSingleton<EnemyPartyDataContainer>.getInstance.getEnemyPartyCsvData(btl_csvdata.enemyparty_id);
		if(enemyparty_data != null) {
			EnemyCsvData enemy_data = TSingleton<EnemyDataContainer>.getInstance.getEnemyCsvData(enemyparty_data.enemy[0].id);
			if(enemy_data != null)
			{
				// 3D is used only when the battle CSV allows it and system memory is not low; the
				// scene receives 0 for 3D and 1 otherwise.
				bool is_3d = btl_csvdata.is_3d && Global.CheckSystemMemoryLow() == false;

				//battle scene 2番へ
				TSingleton<scene.SimpleSceneMgr>.getInstance.setNextSceneID(
						(int)scene.SCENE_ID.SCENE_BATTLE,
						(int)BATTLE5_MODE.STORY, 
						is_3d ? 0 : 1,
						scene.SimpleSceneMgr.RENDITION.ONEWAY
					);
			}
		}

		return;
	}

	// バトル終了時
	public void onStoryBattleResult(bool is_win)
	{
		GameMgr game_mgr = TSingleton<GameMgr>.getInstance;

		// 初登場イントロ対応。プロト送らずストーリーを抜ける。
		if(game_mgr.intro_mode) {
			// Intro mode always counts as a win, and the KPI progress is sent only when the battle
			// came from part 0.
			is_win = true;

			// KPI計測インタビュー版
			if(TSingleton<KPIMgr>.getInstance != null) {
				// チュートリアルストーリー終了
				if(m_part_id==0){
					TSingleton<KPIMgr>.getInstance.TutorialProgressSend (TUTORIAL_PROGRESS.BATTLE_END);
				}
			}
		}

		if(is_win) {
			// 次のストーリーシーンへ
			m_part_id = btl_csvdata.next_part_id;
			// Re-arming INIT before the scene change makes update() load the script of the new
			// part once the story scene runs, without sending any start request.
			m_state = STATE.INIT;
			m_step = 0;
			TSingleton<scene.SimpleSceneMgr>.getInstance.setNextSceneID(
					(int)scene.SCENE_ID.SCENE_STORY,
					0, 0,
					scene.SimpleSceneMgr.RENDITION.ONEWAY
				);
		}
		else {
			// ストーリーメイン画面に戻る
			this.backStoryScene();
		}
		return;
	}

	// トークデータを所得
	public TalkCsvData getTalkCsvData(int id)
	{
		// Returns the first row with a matching id, or null when none exists or the talk CSV has
		// not finished loading.
		return m_talkdata_list.FirstOrDefault((data) => data.id == id);
	}

	// デッキデータを所得
	public DeckCsvData getDeckCsvData(BATTLE5_MEMBER_TYPE member_type)
	{
		// Member type value 1 maps to row 0. For example, value 3 gives index 2; with only two
		// rows loaded the method returns null.
		int idx = ((int)member_type) - 1;
		if(idx >= m_deckdata_list.Count)
			return null;
		return m_deckdata_list[idx];
	}

	// プロトコル送信 MAIN ストーリー開始初期化(メイン)
	public void StoryMainShowSend()
	{
		proto_cl.ProtoMgr mgr = proto_cl.ProtoMgr.Instance;

		proto.StoryMainShowSendData send_data = new proto.StoryMainShowSendData();
		// The flag stays set until onStoryMainShow runs.
		m_is_busy = true;
		mgr.StoryMainShowSend(send_data);

		return;
	}
	
	// プロトコル受信 MAIN ストーリー開始初期化(メイン)
	public void onStoryMainShow(ref proto.StoryMainShowReceiveData data, proto.CommonReceiveData cmndata)
	{
		// ビジーフラグをクリア
		m_is_busy = false;

		// 失敗したか？
		if(cmndata.res_code < 0) {
			// エラー発生！！
			TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(ref cmndata, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
			return;
		}

		// Sections are sorted by section id and each section's stories by story id. The chapter
		// and story indices therefore follow ascending id order, whatever order the server sent.
		m_main_storyinfo = data;

		// sort
		m_main_storyinfo.sections = m_main_storyinfo.sections.OrderBy(
				(proto.StoryMainSectionInfo section_data) => { return section_data.story_main_sectionid; }
			).ToArray();

		foreach(proto.StoryMainSectionInfo section_data in m_main_storyinfo.sections)
		{
			section_data.stories = section_data.stories.OrderBy(
				(proto.StoryMainInfo story_data) => { return story_data.story_mainid; }
			).ToArray();
		}

		// Only the chapter index is reset; select_story_idx keeps its previous value.
		m_select_chapter_idx = 0;
		return;
	}


	// プロトコル送信 MAIN ストーリー開始リクエスト
	public void StoryMainStartSend()
	{
		// Every new main story starts from the script with part suffix 00.
		m_part_id = 0;

		GameMgr game_mgr = TSingleton<GameMgr>.getInstance;
		m_is_busy = true;
		if(game_mgr.intro_mode == false) {
			
			proto_cl.ProtoMgr mgr = proto_cl.ProtoMgr.Instance;

			proto.StoryMainStartSendData send_data = new proto.StoryMainStartSendData();
			send_data.story_mainid = m_story_id;
			mgr.StoryMainStartSend(send_data);
		}
		else {
			// In intro mode no request is sent; a success result with cost_initial -1 and seed 0
			// is built locally and the handler is called at once, clearing the busy flag again.
			proto.StoryMainStartReceiveData data = new proto.StoryMainStartReceiveData();
			proto.CommonReceiveData cmndata = new proto.CommonReceiveData();
			data.cost_initial = -1;
			data.seed = 0;
			cmndata.res_code = 0;

			this.onStoryMainStart(ref data, cmndata);	
		}
	}


	// プロトコル受信 MAIN ストーリー開始レシーブ
	public void onStoryMainStart(ref proto.StoryMainStartReceiveData data, proto.CommonReceiveData cmndata)
	{
		// ビジーフラグをクリア
		m_is_busy = false;

		// 失敗したか？
		if(cmndata.res_code < 0) {
			int res = cmndata.res_code;
			switch(res) {
				// Start failures leave the player in place: the card limit dialog, the item use
				// window, or an error dialog that only closes. Show and end failures instead send
				// the player to the title.
				case (int)SV_ERR.CARD_SIZE_OVER:
					// アイテム上限チェック
					TSingleton<DialogMgr>.getInstance.openCardLimitErrorDialog();
					break;

				case (int)SV_ERR.ITEM_NOTENOUGH:			// アイテムの数が足りない
					const string item_prefab = "Cmn_WindowItemUse";

					// アイテム不足
					UIMgr.create2DAsync(item_prefab,
					Global.ANCHOR.C, Global.LAYER.N, (obj) => {
						// The window is destroyed right away if it lacks its component, otherwise
						// when its close animation ends.
						if(obj == null) {
							return;
						}

						var item_use = obj.GetComponent<ui.cmn.CmnWindowItemUse>();
						if(item_use == null) {
							GameObject.Destroy(obj);
							return;
						}

						item_use.endedCloseAnimationFunc += () => {

							GameObject.Destroy(obj);
						};
					});
					break;

				default:
					// エラー発生！！
					TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(ref cmndata, DialogMgr.ERROR_DIALOG_CB.CLOSE);
					break;
			}
			
			return;
		}

		m_mainstart_data = data;

		// cpkの名前を作る
		SoundMgr sound_mgr = ServiceLocator<SoundMgr>.Instance;

		// Cleared first so a missing section leaves it empty and the fallback branch below runs.
		m_soundcpk_name = string.Empty;
		if(TSingleton<GameMgr>.getInstance.intro_mode == false)
		{
			int sec_id = this.getStorySectionIDFromStoryID(m_story_id);
			if(sec_id != -1)
			{
				m_soundcpk_name = string.Format(SoundMgr.STORY_VOICE_FILE_NAME_FORMAT, sec_id);
			}
		}
		else {
			// Intro mode uses the fixed chapter 0 id instead of searching m_main_storyinfo.
			m_soundcpk_name = string.Format(SoundMgr.STORY_VOICE_FILE_NAME_FORMAT, CHAPTER_0_STORY_ID);
		}

		if(string.IsNullOrEmpty(m_soundcpk_name) == false) {
			sound_mgr.bindCpkFile(m_soundcpk_name, onBindComplete);
		}
		else {
			// The story still starts without voice data: the completion handler is called directly
			// instead of waiting for a bind.
			Dbg.LogError("story_id " + m_story_id + " の情報が見つかりません");
			onBindComplete();
		}
	}

	private void onBindComplete()
	{
		// Runs only after the voice bind completes or is skipped. Main mode, the INIT state and
		// the talk data are set up before the story scene is queued.
		m_mode = StoryMgr.MODE.MAIN_STORY;
		m_deckdata_list.Clear();
		m_state = STATE.INIT;
		m_step = 0;

		this._loadMainStoryTalkData();

		TSingleton<scene.SimpleSceneMgr>.getInstance.setNextSceneID(
				(int)scene.SCENE_ID.SCENE_STORY,
				0, 0,
				scene.SimpleSceneMgr.RENDITION.ONEWAY
			);
	}

	// プロトコル送信 MAIN ストーリー終了(クリア)リクエスト
	public void StoryMainEndSend(bool is_clear)
	{
		GameMgr game_mgr = TSingleton<GameMgr>.getInstance;
		m_is_busy = true;
		if(game_mgr.intro_mode == false) {
			proto_cl.ProtoMgr mgr = proto_cl.ProtoMgr.Instance;

			proto.StoryMainEndSendData send_data = new proto.StoryMainEndSendData();
			send_data.is_clear = is_clear ? (sbyte)1 : (sbyte)0;

			mgr.StoryMainEndSend(send_data);
		}
		else {
			proto.StoryMainEndReceiveData data = new proto.StoryMainEndReceiveData();
			proto.CommonReceiveData cmndata = new proto.CommonReceiveData();

			cmndata.res_code = 0;

			this.onStoryMainEnd(ref data, cmndata);
		}
	}
	
	// プロトコル受信 MAIN ストーリー終了(クリア)レシーブ
	public void onStoryMainEnd(ref proto.StoryMainEndReceiveData data, proto.CommonReceiveData cmndata)
	{

		// ビジーフラグをクリア
		m_is_busy = false;

		// 失敗したか？
		if(cmndata.res_code < 0) {
			// エラー発生！！
			TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(ref cmndata, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
			return;
		}

		// Releases the voice cpk bound at start; m_soundcpk_name is not cleared here.
		if(!string.IsNullOrEmpty(m_soundcpk_name)) {
			ServiceLocator<SoundMgr>.Instance.unbindCpkFile(m_soundcpk_name);
		}

		GameMgr game_mgr = TSingleton<GameMgr>.getInstance;

		m_mainexit_data = data;
		// Dropping the scriptor reference means a second endStoryScript call returns early.
		m_scriptor = null;

		if(game_mgr.intro_mode == false) {
			// ストーリーが未クリアならリザルト直行。
			proto.StoryMainInfo info = m_main_storyinfo.sections[m_select_chapter_idx].stories[m_select_story_idx];
			// When the clear-flag test on the played story fails, the result scene is shown with
			// the end data, and ResultMgr is created first if absent; otherwise the player goes
			// straight back to selection.
			if( Global.bit_and(info.state_flag, 1) == false ) {
				if(TSingleton<ResultMgr>.getInstance == null) {
					TSingleton<ResultMgr>.Instance.initialize();
				}
				TSingleton<ResultMgr>.getInstance.setStoryEndData(ref data);

				TSingleton<scene.SimpleSceneMgr>.getInstance.setNextSceneID(
					(int)scene.SCENE_ID.SCENE_RESULT, 0, 0, scene.SimpleSceneMgr.RENDITION.DEFAULT
				);
			}
			else {
				this.backStoryScene();
			}
		}
		else {
			// 初出会いイントロ
			ServiceLocator<IntroMgr>.Instance.endStoryC0();
		}
	}


	// プロトコル送信 サブストーリー開始初期化(メイン)
	public void StorySubShowSend()
	{
		proto_cl.ProtoMgr mgr = proto_cl.ProtoMgr.Instance;

		proto.StorySubShowSendData send_data = new proto.StorySubShowSendData();
		m_is_busy = true;
		mgr.StorySubShowSend(send_data);

		return;
	}

	// プロトコル受信 サブストーリー開始初期化(メイン)
	public void onStorySubShow(ref proto.StorySubShowReceiveData data, proto.CommonReceiveData cmndata)
	{
		// ビジーフラグをクリア
		m_is_busy = false;

		// 失敗したか？
		if(cmndata.res_code < 0) {
			// エラー発生！！
			TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(ref cmndata, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
			return;
		}
		
		m_sub_storyinfo = data;
	
		// Only the top sub story index is reset on each show.
		m_substory_main_idx = 0;
		return;
	}

	// プロトコル送信 サブストーリー開始メイン
	public void StorySubStartSend()
	{
		// Unlike the main start, the sub start has no intro-mode branch and no voice binding; the
		// story scene is queued directly on success.
		m_part_id = 0;
		proto_cl.ProtoMgr mgr = proto_cl.ProtoMgr.Instance;
		
		proto.StorySubStartSendData send_data = new proto.StorySubStartSendData();
		send_data.story_subid = m_story_id;

		m_is_busy = true;
		mgr.StorySubStartSend(send_data);
	}


	// プロトコル受信 サブストーリー開始メイン
	public void onStorySubStart(ref proto.StorySubStartReceiveData data, proto.CommonReceiveData cmndata)
	{
		// ビジーフラグをクリア
		m_is_busy = false;

		// 失敗したか？
		if(cmndata.res_code < 0) {
			int res = cmndata.res_code;
			switch(res) {
				case (int)SV_ERR.CARD_SIZE_OVER:
					// アイテム上限チェック
					TSingleton<DialogMgr>.getInstance.openCardLimitErrorDialog();
					break;

				case (int)SV_ERR.ITEM_NOTENOUGH:			// アイテムの数が足りない
					const string item_prefab = "Cmn_WindowItemUse";

					// アイテム不足
					UIMgr.create2DAsync(item_prefab,
					Global.ANCHOR.C, Global.LAYER.N, (obj) => {
						if(obj == null) {
							return;
						}

						var item_use = obj.GetComponent<ui.cmn.CmnWindowItemUse>();
						if(item_use == null) {
							GameObject.Destroy(obj);
							return;
						}

						item_use.endedCloseAnimationFunc += () => {

							GameObject.Destroy(obj);
						};
					});
					break;

				default:
					// エラー発生！！
					TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(ref cmndata, DialogMgr.ERROR_DIALOG_CB.CLOSE);
					break;
			}
			
			return;
		}

		m_substart_data = data;
		// Set only after a successful response, so a failed start keeps the previous mode.
		m_mode = StoryMgr.MODE.SUB_STORY;
		m_deckdata_list.Clear();
		m_state = STATE.INIT;
		m_step = 0;

		this._loadSubStoryTalkData();

		// subs ストーリー開始
		TSingleton<scene.SimpleSceneMgr>.getInstance.setNextSceneID(
				(int)scene.SCENE_ID.SCENE_STORY,
				0, 0,
				scene.SimpleSceneMgr.RENDITION.ONEWAY
			);
	}

	// プロトコル送信 サブストーリー終了(クリア)リクエスト
	public void StorySubEndSend(bool is_clear)
	{
		proto_cl.ProtoMgr mgr = proto_cl.ProtoMgr.Instance;
		
		proto.StorySubEndSendData send_data = new proto.StorySubEndSendData();
		send_data.is_clear = is_clear ? (sbyte)1 : (sbyte)0;

		m_is_busy = true;
		mgr.StorySubEndSend(send_data);
	}
	
	// プロトコル受信 サブストーリー終了(クリア)レシーブ
	public void onStorySubEnd(ref proto.StorySubEndReceiveData data, proto.CommonReceiveData cmndata)
	{
		// ビジーフラグをクリア
		m_is_busy = false;

		// 失敗したか？
		if(cmndata.res_code < 0) {
			// エラー発生！！
			TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(ref cmndata, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
			return;
		}

		m_subexit_data = data;
		m_scriptor = null;

		// Uses the three sub story indices, so they must still point at the played story when the
		// end response arrives.
		proto.StorySubInfo info = m_sub_storyinfo.types[m_substory_main_idx].sections[m_substory_chr_idx].stories[m_substory_sub_idx];
		if( Global.bit_and(info.state_flag, 1) == false ) {
			if(TSingleton<ResultMgr>.getInstance == null) {
				TSingleton<ResultMgr>.Instance.initialize();
			}
			TSingleton<ResultMgr>.getInstance.setStoryEndData(ref data);

			TSingleton<scene.SimpleSceneMgr>.getInstance.setNextSceneID(
				(int)scene.SCENE_ID.SCENE_RESULT, 0, 0, scene.SimpleSceneMgr.RENDITION.DEFAULT
			);
		}
		else {
			this.backStoryScene();
		}
	}

	//-------
	private void _loadMainStoryTalkData()
	{
		// Cleared synchronously; rows appear only when the asynchronous file callback runs, and a
		// missing file leaves the list empty.
		m_talkdata_list.Clear();

		CSV csv = new CSV();
		string file_path = string.Format(MAINSTORY_TALK_CSV_FILE_PATH_FMT, this.story_id);
		ServiceLocator<Loader>.Instance.getFileAsync(AssetBundleDef.RESOURCE_TYPE.Other, file_path, file_path,
			(UnityEngine.Object obj, string path) => {
				TextAsset asset = (obj as TextAsset);
				if(asset == null) {
					Dbg.Log("not found! file_path=" + file_path);
					return;
				}

				csv.setData(asset.text, ',');
				// Rows whose first field is empty or starts with '#' are skipped. Fields are
				// popped in column order: id, name, message, voice id.
				while(csv.isLineEnd() == false)
				{
					// ID
					string num_str = csv.popString(string.Empty);
			
					// コメント扱い
					if(num_str.CompareTo(string.Empty) != 0 && num_str[0] != '#')
					{
						// A non-numeric id parses as 0, and a missing voice id defaults to 0.
						var talk_data = new TalkCsvData();
					
						// ID
						talk_data.id = Global.parseInt(num_str, 0);
						// 	チャラクター名
						talk_data.name = csv.popString(string.Empty);
						// 	テキスト
						talk_data.msg = StrTable.convTag(csv.popString(string.Empty));
						// ボイスID
						talk_data.voice_id = csv.popInt(0);

						m_talkdata_list.Add(talk_data);			
					}
			
					csv.nextLine();
				}
			},
			null,
			false);
	}

	//-------
	private void _loadSubStoryTalkData()
	{
		// Same format and rules as the main talk loader, but the file path uses the eight-digit
		// sub story id.
		m_talkdata_list.Clear();

		CSV csv = new CSV();
		string file_path = string.Format(SUBSTORY_TALK_CSV_FILE_PATH_FMT, this.story_id);
		ServiceLocator<Loader>.Instance.getFileAsync(AssetBundleDef.RESOURCE_TYPE.Other, file_path, file_path,
			(UnityEngine.Object obj, string path) => {
				TextAsset asset = (obj as TextAsset);
				if(asset == null) {
					Dbg.Log("not found! file_path=" + file_path);
					return;
				}

				csv.setData(asset.text, ',');
				while(csv.isLineEnd() == false)
				{
					// ID
					string num_str = csv.popString(string.Empty);
			
					// コメント扱い
					if(num_str.CompareTo(string.Empty) != 0 && num_str[0] != '#')
					{
						var talk_data = new TalkCsvData();
					
						// ID
						talk_data.id = Global.parseInt(num_str, 0);
						// 	チャラクター名
						talk_data.name = csv.popString(string.Empty);
						// 	テキスト
						talk_data.msg = StrTable.convTag(csv.popString(string.Empty));
						// ボイスID
						talk_data.voice_id = csv.popInt(0);

						m_talkdata_list.Add(talk_data);			
					}
			
					csv.nextLine();
				}
			},
			null,
			false);
	}

	private void _loadDeckCsvData(int btl_id)
	{
		// Cleared synchronously and filled when the file callback runs. Row order sets which
		// member type each deck belongs to.
		m_deckdata_list.Clear();

		CSV csv = new CSV();
		string file_path = string.Format(DECK_CSV_FILE_PATH_FMT, btl_id);
		ServiceLocator<Loader>.Instance.getFileAsync(AssetBundleDef.RESOURCE_TYPE.Other, file_path, file_path,
			(UnityEngine.Object obj, string path) => {
				TextAsset asset = (obj as TextAsset);
				if(asset == null) {
					Dbg.Log("not found! file_path=" + file_path);
					return;
				}

				csv.setData(asset.text, ',');
				while(csv.isLineEnd() == false)
				{
					// 名前
					string num_str = csv.popString(string.Empty);
			
					// コメント扱い
					if(num_str.CompareTo(string.Empty) != 0 && num_str[0] != '#')
					{
						// The first field is the deck name. Then come the leader type, job type
						// and the four stats, followed by pairs of card id and level.
						var deck_data = new DeckCsvData();

						// 名前
						deck_data.name = num_str;
						// アーサー
						deck_data.arthur_type = (ARTHUR_TYPE)Global.parseEnum(typeof(ARTHUR_TYPE), csv.popString(string.Empty), null);
						// 職種
						deck_data.job_type = (JOB_TYPE)Global.parseEnum(typeof(JOB_TYPE), csv.popString(string.Empty), null);
						// hp
						deck_data.hp = csv.popInt(0);
						// atkp
						deck_data.atkp = csv.popInt(0);
						// intp
						deck_data.intp = csv.popInt(0);
						// mndp
						deck_data.mndp = csv.popInt(0);

						// Always sized to the deck maximum. Missing trailing pairs read as card id
						// 0 and level 0.
						deck_data.card_infos = new proto.CardInfo[(int)Const.BATTLE5_CARD_DECK_MAX];
						for(int i = 0; i < Const.BATTLE5_CARD_DECK_MAX; i++) {
							// カードID
							int card_id = csv.popInt(0);
							// カードレベル
							int card_lv = csv.popInt(0);

							// A card id with no master data keeps only its id and level, and the
							// other stats keep the values CardInfo is created with.
							CardCsvData card_csvdata = TSingleton<CardDataContainer>.getInstance.getCardCsvData(card_id);

							var card_info = new proto.CardInfo();
							card_info.cardid = card_id;
							card_info.lv = card_lv;
							if(card_csvdata != null) {
								card_info.lv_max = card_csvdata.lv_max;
								card_info.love = card_csvdata.love_max;
								card_info.hp = card_csvdata.param_init.hp;
								card_info.atkp = card_csvdata.param_init.atkp;
								card_info.intp = card_csvdata.param_init.intp;
								card_info.mndp = card_csvdata.param_init.mndp;
						
								// Every card found in the master data gets exactly one skill
								// level, set to 1.
								card_info.skill_lv = new short[1];
								for(int skill_idx = 0; skill_idx < card_info.skill_lv.Length; skill_idx++)
								{
									card_info.skill_lv[skill_idx] = 1;
								}
							}

							deck_data.card_infos[i] = card_info;
						}

						m_deckdata_list.Add(deck_data);			
					}
			
					csv.nextLine();
				}

			},
			null,
			false);
	}

	private void _loadMainStoryScript()
	{
		// Stays false when no main story list has been received.
		bool is_clear = false;
		if(m_main_storyinfo != null)
		{
			proto.StoryMainInfo info = m_main_storyinfo.sections[m_select_chapter_idx].stories[m_select_story_idx];
			is_clear = Global.bit_and(info.state_flag, 1);
		}

		// スクリプト先頭から開始
		string file_path = string.Format(MAINSTORY_SCRIPT_FILE_PATH_FMT, story_id);
		// For example, story 123 at part 2 gives the path "script/story/main/00123/00123_02".
		string file_name = string.Format(MAINSTORY_SCRIPT_FILE_NAME_FMT, story_id, m_part_id);
		string full_path = file_path + file_name;

		m_scriptor = TSingleton<ScriptorMgr>.getInstance.createScriptor<StoryScriptor>("MainStoryScript:" + file_name);
		// The variables are set only when the CSV loads; on failure the scriptor is still kept and
		// later polled and started by update().
		if(m_scriptor.loadCSV(full_path) == true)
		{
			m_scriptor.setValue(BG_VALUE_NAME,
				new ScriptorVariableImage(TSceneBaseBehaviourSingleton<Story>.Instance.bg_img.gameObject, false)
			);

			m_scriptor.setValue(IS_CLEAR_VALUE_NAME,
				new ScriptorVariableInt(is_clear == true ? 1 : 0)
			);
		}
	}

	private void _loadSubStoryScript()
	{
		bool is_clear = false;
		if(m_sub_storyinfo != null)
		{
			proto.StorySubInfo info = m_sub_storyinfo.types[m_substory_main_idx].sections[m_substory_chr_idx].stories[m_substory_sub_idx];
			is_clear = Global.bit_and(info.state_flag, 1);
		}

		// スクリプト先頭から開始
		string file_path = string.Format(SUBSTORY_SCRIPT_FILE_PATH_FMT, story_id);
		// For example, sub story 123 at part 2 gives "script/story/sub/00000123/00000123_02".
		string file_name = string.Format(SUBSTORY_SCRIPT_FILE_NAME_FMT, story_id, m_part_id);
		string full_path = file_path + file_name;

		m_scriptor = TSingleton<ScriptorMgr>.getInstance.createScriptor<StoryScriptor>("SubStoryScript:" + file_name);
		if(m_scriptor.loadCSV(full_path) == true)
		{
			m_scriptor.setValue(BG_VALUE_NAME,
				new ScriptorVariableImage(TSceneBaseBehaviourSingleton<Story>.Instance.bg_img.gameObject, false)
			);

			m_scriptor.setValue(IS_CLEAR_VALUE_NAME,
				new ScriptorVariableInt(is_clear == true ? 1 : 0)
			);
		}
	}

	private void _loadStoryScript()
	{
		// The previous scriptor is released before a new one is created, so only one story
		// scriptor exists at a time.
		if(m_scriptor != null)
		{
			m_scriptor.release();
			m_scriptor = null;
		}

		if(ui.story.StorySkipBtn.Instance != null) {
			ui.story.StorySkipBtn.Instance.setSkip(false);
		}

		if(ui.story.StoryLog.Instance != null) {
			ui.story.StoryLog.Instance.close();
		}

		// The skip state, the open log window and the log entries are all reset, so the new script
		// starts fresh.
		m_log_list.Clear();

		// With mode NONE no loader runs and m_scriptor stays null.
		switch(m_mode)
		{
			case StoryMgr.MODE.MAIN_STORY:
				this._loadMainStoryScript();
				break;
			
			case StoryMgr.MODE.SUB_STORY:
				this._loadSubStoryScript();
				break;
		}
	}

	// ストーリーIDからセクションIDを取得
	private int getStorySectionIDFromStoryID(int story_id)
	{
		// Linear search over the received sections; returns the id of the first section containing
		// the story, or -1 when no section does.
		foreach(proto.StoryMainSectionInfo section_data in m_main_storyinfo.sections)
		{
			proto.StoryMainInfo info = section_data.stories.FirstOrDefault(
											(proto.StoryMainInfo info2) => { return info2.story_mainid == story_id; }
										);
			if(info != null)
			{
				return section_data.story_main_sectionid;
			}
		}

		return -1;
	}
}

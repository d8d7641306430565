/*
 * Runs the first-launch intro as a state machine that advances once per frame. The flow downloads
 * sound and the first patch, plays a prologue movie, runs a story chapter, plays an opening movie,
 * handles user creation and then switches to the title scene; a separate bridge path does one full
 * resource download. m_step packs the main step into bits 8–15 and the sub step into bits 0–7, and
 * m_res_step tracks download progress the same way. Update dispatches on the main step, while
 * callbacks from SoundMgr, DownloadMgr, the movie player and story code move the sub steps
 * forward. The main step is saved to PlayerPrefs so initialize can resume a run, and any download
 * or install error zeroes m_step, which halts the machine.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Update does nothing until initialize (or a caller setting main_step to BRIDGE_LOGIN and then
/// calling initialize) gives m_step a nonzero value.
/// </summary>
public class IntroMgr : INSMonoBehaviour {
	/// <summary>
	/// 期見慘
	/// </summary>
	/// <value>The main step.</value>
	public enum STEP {
		/// <summary>
		/// Steps 1 to 6 run in order and only 1 to 6 are restored from PlayerPrefs; INTRO_END has
		/// no Update case, so the machine idles there, and BRIDGE_LOGIN (7) is never restored.
		/// </summary>
		INTRO_DOWNLOAD_C0 = 1,
		INTRO_PROLOGUE,
		INTRO_C0,
		INTRO_OPENING,
		INTRO_USERCREATE,
		INTRO_END,
		
		BRIDGE_LOGIN = 7
		
	};

	/// <summary>
	/// Values overlap (C0_* and USERCREATE_* are both 0–2), so a sub step's meaning depends on the
	/// main step; stepDownloadC0 also uses a raw 4 after END.
	/// </summary>
	public enum SUB_STEP {
		C0_INIT = 0,
		C0_STORY = 1,
		C0_END = 2,

		USERCREATE_INIT = 0,
		USERCREATE_WAIT = 1,
		USERCREATE_DL_WAIT = 2,

		END = 3
	};

	public STEP	main_step {
		// Extracts bits 8–15, e.g. m_step 0x0302 reads as 3, INTRO_C0.
		get { return (STEP)((m_step & 0xff00) >> 8); }
		set {
			//  ベ音!!
			PlayerPrefs.SetInt("intro_main_step", (int)value);
			// Writing the main step always zeroes the sub step, so a caller needing a specific sub
			// step must set it afterwards, as endStoryC0 does.
			m_step = (int)value << 8;
		}
	}
	
	
	/// <summary>
	/// 慘慘
	/// </summary>
	/// <value>The sub step.</value>
	public int sub_step {
		get { return m_step & 0x00ff; }
		// Keeps the main-step bits; the value must stay within 0–255 or it spills into them, e.g.
		// main 3 with value 2 gives 0x0302.
		set { m_step = ((int)main_step << 8) + value; }
	}

	/// <summary>
	/// ダ氛圷慘
	/// </summary>
	/// <value>The main step.</value>
	private enum RES_STEP {
		/// <summary>
		/// Declared in download order so guards can compare with &lt; and &gt;=.
		/// </summary>
		SOUND = 1,		// 伏渣栽片芦 //
		ASSETS_C0,		// ォ晰ダ氛圷 //
		MOVIE_PROLOGUE,	// ダ氛圷催篆匂装 //
		MOVIE_OPENING,	// ダ氛圷篆匂装 //
		ASSETS,			// 鯣鶸ダ氛圷 //
		END
	};
	private RES_STEP	res_step {
		get { return (RES_STEP)((m_res_step & 0xff00) >> 8); }
		// Not persisted; any assignment clears res_sub_step, the flag downloadMovieCallback sets
		// to 1 once a movie is ready.
		set { m_res_step = (int)value << 8; }
	}
	/// <summary>
	/// ダ氛圷慘
	/// </summary>
	/// <value>The sub step.</value>
	private int res_sub_step {
		get { return m_res_step & 0x00ff; }
		set { m_res_step = ((int)res_step << 8) + value; }
	}
	
	/// <summary>
	/// Set once initialize has prepared a run; gates notifyUpdateDisplay and selects the re-entry
	/// branch of initialize.
	/// </summary>
	private bool m_initialized = false;
	private int m_step = 0;
	private int m_res_step = 0;

	//  ォ晰鯢張 //
	public class CapterScript {
		public int	script_id;	//  ォ晰畠催ID //
		public int	sound_id;	//  音催ID //

		public CapterScript(int script_id, int sound_id) {
			this.script_id = script_id;
			this.sound_id = sound_id;
		}
	};
	private CapterScript	m_capterscript;
	public CapterScript capter_script {
		get {
			return m_capterscript;
		}
	}
	

	/// <summary>
	/// Filled asynchronously by createDownloadBar, so it stays null until the load callback runs,
	/// and again after destroyProgressBar.
	/// </summary>
	private ui.cmn.CmnDownloadBar	m_download_bar = null;
	
	private enum MOVIE_ID {
		NONE = -1,
		PROLOGUE,
		OPENING
	};
	/// <summary>
	/// NONE makes downloadMovie and playMovie return early; otherwise its int value (0 or 1) is the
	/// id looked up in the movie CPK table.
	/// </summary>
	private MOVIE_ID m_movie_id = MOVIE_ID.NONE;

	//  C0ダ氛圷読器 //
	private bool	m_is_c0_verify 	= true;		// true:自土法埖 false:暦郡鯢燭盾激峺 //

	/// <summary>
	/// Prevents adding download_error_callback twice; cleared in Awake and in
	/// download_error_callback, so handlers are added again after an error.
	/// </summary>
	bool			m_is_entry_error_callback = false; // CPKダ氛圷 = true ソ爺ダ氛圷 //

	/// <summary>
	/// Set by download_error_callback; step methods read it to stop further downloads and asset
	/// initialization.
	/// </summary>
	bool			m_is_connect_error = false; //  モッネ奨窒徨中 //

	void Awake()
	{
		m_is_entry_error_callback = false;
	}

	void Update() {
		// Zero means not yet started, or halted by download_error_callback.
		if(m_step == 0) {
			return;
		}

		
		switch(main_step) {
		case STEP.INTRO_DOWNLOAD_C0:
			stepDownloadC0();
			break;
		case STEP.INTRO_PROLOGUE:
			stepPrologue();
			// The progress bar is only driven during steps 2 to 5, not during the first download
			// or the bridge path.
			downloadMgrProgress();
			break;
		case STEP.INTRO_C0:
			stepC0();
			downloadMgrProgress();
			break;
		case STEP.INTRO_OPENING:
			stepOpening();
			downloadMgrProgress();
			break;
		case STEP.INTRO_USERCREATE:
			stepUserCreate();
			downloadMgrProgress();
			break;
		case STEP.BRIDGE_LOGIN:
			stepFullResourceDownload();
			break;
		}
	}

	protected override void OnDestroy()
	{
		// The bar was marked DontDestroyOnLoad, so it must be destroyed explicitly; Save then
		// flushes the persisted step.
		destroyProgressBar();
		PlayerPrefs.Save();

		base.OnDestroy();
	}

	public void	destroyProgressBar()
	{
		if (m_download_bar != null) {
			Destroy(m_download_bar.gameObject);
			m_download_bar = null;
		}
	}

	public void initialize()
	{
		// <PATCH_FIX>ダウンロードマネージャーの初期化</PATCH_FIX>
		TSingleton<DownloadMgr>.delete();
		// Recreating DownloadMgr discards any request state from an earlier run before new
		// requests are queued.
		TSingleton<DownloadMgr>.Instance.initialize();

		m_is_c0_verify = true;
		m_is_connect_error = false;

		// The caller picks the bridge path by setting main_step before this call; res_step SOUND
		// keeps downloadAssets' guard open.
		if (main_step == STEP.BRIDGE_LOGIN) {
			sub_step = 0;
			res_step = RES_STEP.SOUND;
			m_initialized = true;

			//  retry event //
			if(!m_is_entry_error_callback) {
				TSingleton<DownloadMgr>.Instance.m_download_error_callback += download_error_callback;
				ServiceLocator<Loader>.getInstance.m_install_error_callback += download_error_callback;
				m_is_entry_error_callback = true;
			}
		}
		else if(!m_initialized) {
			//  ベ音をここで参恷する //
			int temp_step = PlayerPrefs.GetInt("intro_main_step", -1);

			// Resumes only for a saved step from 1 to 6; the -1 default or 7 falls through to a
			// fresh start.
			if (0 < temp_step && temp_step < (int)STEP.BRIDGE_LOGIN) {
				this.main_step = (STEP)temp_step;

				//  ォ晰鯢張 //
				m_capterscript = new CapterScript(10001, 100);

				TSingleton<GameMgr>.getInstance.intro_mode = true;
				createDownloadBar();
				m_initialized = true;

				stepPhase(main_step);

				// initializeAssets normally runs at the end of stepDownloadC0, so a run resumed
				// past that step must call it here.
				if(this.main_step > STEP.INTRO_DOWNLOAD_C0) {
					//  パラメータの初期化が必要 //
					TMonoBehaviourSingleton<App>.Instance.initializeAssets();
				}

				//  retry event //
				if(!m_is_entry_error_callback) {
					TSingleton<DownloadMgr>.Instance.m_download_error_callback += download_error_callback;
					ServiceLocator<Loader>.getInstance.m_install_error_callback += download_error_callback;
					m_is_entry_error_callback = true;
				}
			}
			else {
				// A fresh start clears the sound download mode, so isSelectDownloadSoundMode turns
				// true again and the player picks a mode anew.
				ServiceLocator<SoundMgr>.Instance.setDownloadMode(SoundMgr.DOWNLOAD_SOUND_MODE.NULL);
				this.main_step = STEP.INTRO_DOWNLOAD_C0;
				res_step = RES_STEP.SOUND;

				//  ォ晰鯢張 //
				m_capterscript = new CapterScript(10001, 100);

				TSingleton<GameMgr>.getInstance.intro_mode = true;
				createDownloadBar();
				m_initialized = true;
			}

		}
		else {
			// 叔薩の絡狛鹸歎を夸った像蛍だけ //
			if(PlayerPrefs.GetInt(AES2.EncryptRJ256("init_dl_complete"), 0) == 1) {
				//  ォ晰鯢張 //
				m_capterscript = new CapterScript(10001, 100);
				
				TSingleton<GameMgr>.getInstance.intro_mode = true;
				createDownloadBar();
				m_initialized = true;
			}

			//  ベ音ここで参恷する //
			int temp_step = PlayerPrefs.GetInt("intro_main_step", -1);

			if (0 < temp_step && temp_step < (int)STEP.BRIDGE_LOGIN) {
				main_step = (STEP)temp_step;
			} else {
				var tmp_main_step = STEP.INTRO_DOWNLOAD_C0;
				main_step = tmp_main_step;
				main_step = tmp_main_step;
			}

			// Reapplies the step, which also resets its sub step to 0.
			stepPhase(main_step);
		}
	}

	/// <summary>
	/// Sets res_step to what earlier steps already requested so their guards skip them; e.g.
	/// resuming at INTRO_C0 sets MOVIE_PROLOGUE, so downloadC0 returns at once because that is
	/// already &gt;= ASSETS_C0.
	/// </summary>
	private void stepPhase(STEP beging_step) {
		if(TSingleton<scene.SimpleSceneMgr>.Instance.now_scene_id != (int)scene.SCENE_ID.SCENE_INTRO) {
			TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange((int)scene.SCENE_ID.SCENE_INTRO);
		}

		switch(beging_step) {
		case STEP.INTRO_DOWNLOAD_C0:
			main_step = STEP.INTRO_DOWNLOAD_C0;
			res_step = RES_STEP.SOUND;
			break;

		case STEP.INTRO_PROLOGUE:
			main_step = STEP.INTRO_PROLOGUE;
			res_step = RES_STEP.ASSETS_C0;
			break;

		case STEP.INTRO_C0:
			main_step = STEP.INTRO_C0;
			res_step = RES_STEP.MOVIE_PROLOGUE;
			break;

		case STEP.INTRO_OPENING:
			main_step = STEP.INTRO_OPENING;
			res_step = RES_STEP.MOVIE_OPENING;
			break;

		case STEP.INTRO_USERCREATE:
			main_step = STEP.INTRO_USERCREATE;
			// User creation has no res_step mapping; it restarts the full patch download instead,
			// if the loader is idle.
			refreshPatchDL();
			break;
		}
	}

	/// <summary>
	/// True only while SoundMgr stands by with no mode chosen, i.e. the player still has to pick;
	/// the waiting steps hold while this is true.
	/// </summary>
	public bool isSelectDownloadSoundMode() {
		SoundMgr sound_mgr = ServiceLocator<SoundMgr>.Instance;

		if(sound_mgr.isStandBy()) {
			if(sound_mgr.download_mode == SoundMgr.DOWNLOAD_SOUND_MODE.NULL) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Ignored unless SoundMgr is standing by; the sound CPK download starts right after the mode
	/// is set.
	/// </summary>
	public void setDownloadSoundMode(SoundMgr.DOWNLOAD_SOUND_MODE mode) {
		SoundMgr sound_mgr = ServiceLocator<SoundMgr>.Instance;

		if(sound_mgr.isStandBy()) {
			ServiceLocator<SoundMgr>.Instance.setDownloadMode(mode);
			ServiceLocator<SoundMgr>.Instance.startSoundCpkDownload();
		}
	}

	private void stepDownloadC0()
	{
		SoundMgr sound_mgr = ServiceLocator<SoundMgr>.Instance;
		Loader loader = ServiceLocator<Loader>.getInstance;
		// After a connection error the END branch is taken instead of the stored sub step.
		int intro_sub_step = m_is_connect_error ? (int)SUB_STEP.END : sub_step;

		DownloadMgr	download_mgr = TSingleton<DownloadMgr>.getInstance;

		switch(intro_sub_step) {
		case (int)SUB_STEP.C0_INIT:
			sub_step = (int)SUB_STEP.C0_STORY;

			// 気瞳圻羨 //
			if(TSingleton<scene.SimpleSceneMgr>.Instance.now_scene_id != (int)scene.SCENE_ID.SCENE_INTRO) {
				TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange((int)scene.SCENE_ID.SCENE_INTRO);
			}
			break;

		case (int)SUB_STEP.C0_STORY:
			if(TSingleton<scene.SimpleSceneMgr>.Instance.now_scene_id == (int)scene.SCENE_ID.SCENE_INTRO) {
				if(isSelectDownloadSoundMode() == false) {
					// res_step goes back to SOUND so downloadC0's guard lets the patch ZERO
					// request through; SoundMgr's confirm callback then moves to C0_END.
					res_step = RES_STEP.SOUND;
					sound_mgr.m_confirm_download_cpk_num_callback += ()=> {
						sub_step = (int)SUB_STEP.C0_END;
					};

					// エラー設定！ //
					if(!m_is_entry_error_callback) {
						download_mgr.m_download_error_callback += download_error_callback;
						loader.m_install_error_callback += download_error_callback;
						m_is_entry_error_callback = true;
					}
				}
			}

			break;
		case (int)SUB_STEP.C0_END:
			// エラー設定！ //
			if(!m_is_entry_error_callback) {
				download_mgr.m_download_error_callback += download_error_callback;
				loader.m_install_error_callback += download_error_callback;
				m_is_entry_error_callback = true;
			}

			// ホーム画面ダウンロード! //
			downloadC0();

			// 咳謹節未 //
			sub_step = (int)SUB_STEP.END;
			break;

		case (int)SUB_STEP.END: // ダウンロード轟魂 //
			// Waits until DownloadMgr is idle, then advances only if no error has cleared
			// m_is_c0_verify.
			if(download_mgr.is_busy == false) {

				// KPI送信 (朕光可柔豚 3/2) 仟仔割塋庁 //
				if( TSingleton<KPIMgr>.getInstance != null ) {
					TSingleton<KPIMgr>.getInstance.TutorialProgressSend( TUTORIAL_PROGRESS.SOUND_END );
					TSingleton<KPIMgr>.getInstance.TutorialProgressSend( TUTORIAL_PROGRESS.DOWNLOAD1_END );
				}

				if(m_is_c0_verify == true) {
					sub_step = 4;
				}
			}
			break;

		case 4:
			//  WEB閉じる //
			if(TSingleton<WebMgr>.getInstance != null) {
				TSingleton<WebMgr>.getInstance.closeWeb();
			}

			//  パラメータの初期化が必要 //
			if(!m_is_connect_error) {
				// Assets are initialized before entering the prologue; both are skipped after a
				// connection error.
				TMonoBehaviourSingleton<App>.Instance.initializeAssets();
				main_step = STEP.INTRO_PROLOGUE;
			}
			break;
		}
	}

	private void stepPrologue() {
		MoviePlayer_forMana movie_player = TSingleton<MoviePlayer_forMana>.getInstance;
		int intro_sub_step = m_is_connect_error ? (int)SUB_STEP.END : sub_step;

		switch(intro_sub_step) {
		case 0:
			//  WEB閉じる //
			if(TSingleton<WebMgr>.getInstance != null) {
				TSingleton<WebMgr>.getInstance.closeWeb();
			}

			sub_step = 1;
			res_step = RES_STEP.MOVIE_PROLOGUE;
			m_movie_id = MOVIE_ID.PROLOGUE;
			// downloadMovie may run its callback at once when the file exists or the table has no
			// entry, so res_sub_step can already be 1 next frame.
			downloadMovie();
			break;

		case 1:
			// res_sub_step becomes 1 in downloadMovieCallback.
			if(res_sub_step > 0) {
				sub_step = 2;
				playMovie();
			}	
			break;

		case 2:
		{
			// The player object can appear after setPlayMovie; the button is added only once and
			// routes clicks to onClickMovie.
			if(movie_player.movie_player != null) {
				UIButtonMessage button_message = movie_player.movie_player.gameObject.GetComponent<UIButtonMessage>();
				if(button_message == null) {
					button_message = movie_player.movie_player.gameObject.AddComponent<UIButtonMessage>();

					button_message.target = gameObject;
					button_message.trigger = UIButtonMessage.Trigger.OnClick;
					button_message.functionName = "onClickMovie";
				}

				sub_step = 3;
			}
		}
			break;

		case 3:
			// Playback ending, naturally or through the dialog's stop action, moves on to the
			// story.
			if(movie_player.isPlaying() == false) {
				main_step = STEP.INTRO_C0;
			}
			break;
		}
	}
	
	private void stepC0() {
		// C0_STORY has no case: the machine waits here until endStoryC0 is called.
		switch((SUB_STEP)sub_step) {
		case SUB_STEP.C0_INIT:
			sub_step = (int)SUB_STEP.C0_STORY;
			playStoryC0();
			break;

		case SUB_STEP.C0_END:
			main_step = STEP.INTRO_OPENING;

			//  ォ晰畠は^永で使わないので讃きを冴す //
			SoundMgr sound_mgr = ServiceLocator<SoundMgr>.Instance;
			// Releases the story and its cue sheet before the opening movie starts.
			TSingleton<StoryMgr>.getInstance.release();
			sound_mgr.removeCueSheet(m_capterscript.sound_id);

			break;
		}
	}

	public void endStoryC0()
	{
		// Main step first, because its setter zeroes the sub step; the reverse order would lose
		// C0_END.
		main_step = STEP.INTRO_C0;
		sub_step = (int)SUB_STEP.C0_END;
	}

	private void stepOpening() {
		MoviePlayer_forMana movie_player = TSingleton<MoviePlayer_forMana>.getInstance;

		switch(sub_step) {
		case 0:
			sub_step = 1;
			// Only raises it: if notifyUpdateDisplay already moved to MOVIE_OPENING or assets
			// began, resetting would clear res_sub_step.
			if(res_step < RES_STEP.MOVIE_OPENING) {
				res_step = RES_STEP.MOVIE_OPENING;
			}
			
			m_movie_id = MOVIE_ID.OPENING;
			downloadMovie();
			break;

		case 1:
			// downloadMovieCallback sets res_sub_step to 1 and then downloadAssets sets res_step
			// to ASSETS, which zeroes res_sub_step again, so reaching ASSETS also counts as ready.
			if(res_sub_step > 0 || res_step >= RES_STEP.ASSETS) {
				sub_step = 2;
				playMovie();
			}
			break;

		case 2:
			if(movie_player.movie_player != null) {
				UIButtonMessage button_message = movie_player.movie_player.gameObject.GetComponent<UIButtonMessage>();
				if(button_message == null) {
					button_message = movie_player.movie_player.gameObject.AddComponent<UIButtonMessage>();
					
					button_message.target = gameObject;
					button_message.trigger = UIButtonMessage.Trigger.OnClick;
					button_message.functionName = "onClickMovie";
				}
				
				sub_step = 3;
			}
			break;

		case 3:
			if(movie_player.isPlaying() == false) {
				main_step = STEP.INTRO_USERCREATE;
			}
			break;
		}
	}

	/// <summary>
	/// Recreates a missing bar, and during INTRO_C0 starts the opening movie download early while
	/// the story runs.
	/// </summary>
	public void notifyUpdateDisplay()
	{
		if (m_initialized == false) {
			return;
		}

		createDownloadBar();
		switch(main_step) {
		case STEP.INTRO_PROLOGUE:
			break;
		case STEP.INTRO_C0:
			if(res_step < RES_STEP.MOVIE_OPENING) {
				res_step = RES_STEP.MOVIE_OPENING;
				m_movie_id = MOVIE_ID.OPENING;
				downloadMovie();
			}
			break;
		case STEP.INTRO_OPENING:
			break;
		case STEP.INTRO_USERCREATE:
			break;
		}
	}

	/// <summary>
	/// Pauses and opens a dialog; the stop action ends playback so the polling step advances, the
	/// other actions resume. Clicks while paused are ignored, so only one dialog opens.
	/// </summary>
	public void onClickMovie() {
		MoviePlayer_forMana movie_player = TSingleton<MoviePlayer_forMana>.getInstance;
		// 注墾枠を劣了しているときだけ牽察 //

		if(movie_player.isPlaying()) {
			//  叶尖が岷ってきたらスキップできないように //
			if(movie_player.isPause()) { // 尖峙 //
			}
			else { // 崔伏 //
				movie_player.pause(true);
				TSingleton<DialogMgr>.getInstance.openTwoBtnDialog(
					StrTable.getString(StrTable.MAIN_ID.INTRO, 10, 0),
					StrTable.format(StrTable.MAIN_ID.INTRO, 10, 1),
					StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0),
					StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10),
					(System.Action)(()=>{movie_player.stop();}),
					(System.Action)(()=>{movie_player.pause(false);}),
					null,
					(System.Action)(()=>{ movie_player.pause(false); }),
					true,
					Global.LAYER.N
				);
			}
		}
	}

	/// <summary>
	/// USERCREATE_DL_WAIT equals 2, so stepUserCreate handles it in its C0_END case; main step is
	/// set first because its setter zeroes the sub step.
	/// </summary>
	public void onDecideArthur()
	{
		main_step = STEP.INTRO_USERCREATE;
		sub_step = (int)SUB_STEP.USERCREATE_DL_WAIT;
	}

	public void DebugSkipScene()
	{
		TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID((int)scene.SCENE_ID.SCENE_INTRO_SLPL);
	}

	public void notifyDownloadC0(Loader loader)
	{
		if (null == loader) {
			//  ID僅忖撞 //
			Debug.LogError("is null loader!");
			return;
		}
	}

	private void createDownloadBar()
	{
		// The guard only sees a bar whose load callback has already run.
		if (null != m_download_bar) {
			return;
		}
		UIMgr.create2DAsync("Cmn_DownloadBar", Global.getAnchor(Global.ANCHOR.RT).transform, (GameObject obj)=>{
			if (null == obj) {
				return;
			}
			// The bar survives scene changes, is parented to the UI root and starts hidden until
			// downloadMgrProgress shows it.
			Component.DontDestroyOnLoad(obj);
			obj.transform.parent = Global.getUIRoot().transform;
			m_download_bar = obj.GetComponent<ui.cmn.CmnDownloadBar>();
			m_download_bar.initialize();
			m_download_bar.gameObject.SetActive(false);
		}, this);
	}

	private void downloadMgrProgress()
	{
		if (null != m_download_bar) {
			DownloadMgr dl_mgr = TSingleton<DownloadMgr>.Instance;
			if (dl_mgr.is_busy) {
				// DownloadMgr counts are preferred while it is busy; the bar hides once all
				// requests finish or when there is only one.
				if (dl_mgr.complete_request_count >= dl_mgr.total_request_count) {
					m_download_bar.gameObject.SetActive(false);
				} else if (1==dl_mgr.total_request_count) {
					m_download_bar.gameObject.SetActive(false);
				} else {
					m_download_bar.gameObject.SetActive(true);
					m_download_bar.setProgress(dl_mgr.complete_request_count, dl_mgr.total_request_count, dl_mgr.getProgress());
				}
			} else {
				//プロマネダウンロード中
				Loader	loader = ServiceLocator<Loader>.Instance;
				if (loader.isDownloading) {
					if(loader.m_total_count > 0) {
						if (1==loader.m_total_count) {
							m_download_bar.gameObject.SetActive(false);
						} else {
							m_download_bar.gameObject.SetActive(true);
							// The done count is m_total_count minus m_req_count, e.g. 5 and 2 show
							// 3 of 5.
							m_download_bar.setProgress(loader.m_total_count-loader.m_req_count, loader.m_total_count);
						}
					}
				} else {
					m_download_bar.gameObject.SetActive(false);
				}
			}
		}
	}

	public void download_error_callback(string err_msg) {
		Dbg.LogError(err_msg + ": intro_mgr_download_error_callback");
		m_is_connect_error = true;
		// Zeroing m_step stops Update from dispatching any step.
		m_step = 0; // 巷竃 //
		m_is_entry_error_callback = false;

		destroyProgressBar();
		
		//  WEB閉じる //
		if(TSingleton<WebMgr>.getInstance != null) {
			TSingleton<WebMgr>.getInstance.closeWeb();
		}

		switch(main_step) {
		case STEP.BRIDGE_LOGIN:
			main_step = STEP.INTRO_END;
			sub_step = 0;
			break;
		}


		//  亟嗤な庁鮫※ //
		if(m_is_c0_verify == false) {
			return;
		}
		m_is_c0_verify = false;

		StartCoroutine(dl_error_callback());
	}
	
	/// <summary>
	/// Polls once per frame until the loader stops loading, then resets its download state and
	/// finalizes it.
	/// </summary>
	System.Collections.IEnumerator dl_error_callback() {
		
		Loader loader = ServiceLocator<Loader>.getInstance;
		if( loader != null ) {
			//  loader痕距業だけ //
			while( true ) {
				if( loader.isLoading == false ) {
					break;
				}
				yield return null;
			}
		}

		Dbg.Log("Loader finalize start --- IntroMgr dl_drror !!");
		
		loader.refleshDwondloadState();
		loader.finalize();

		yield break;
	}

	/// <summary>
	/// Linear search returning the first entry with a matching id, or null when none matches.
	/// </summary>
	private CpkFileCsvData getCpkFileCsvData(CpkFileType file_type, int id)
	{
		List<CpkFileCsvData>	cpk_file_list = TSingleton<CpkFileDataContainer>.getInstance.getCpkFileList(file_type);

		foreach(CpkFileCsvData cpk_file_data in cpk_file_list)
		{
			if(cpk_file_data.id == id)
			{
				return cpk_file_data;
			}
		}
		return null;
	}

	private void downloadC0()
	{
		//  ダウンロード制御 //
		if(res_step >= RES_STEP.ASSETS_C0) {
			return;
		}
		Loader	loader = ServiceLocator<Loader>.Instance;
		loader.download_Patch(Loader.PATCH_NUMBER.ZERO, null, (r)=>{
			TSingleton<DownloadMgr>.Instance.startRequests(r);
		});

		// Set when the request is made, not on completion, so repeat calls do nothing; completion
		// is seen through DownloadMgr.is_busy.
		res_step = RES_STEP.ASSETS_C0;
	}

	private void downloadAssets()
	{
		//  ダウンロード制御 //
		if(res_step >= RES_STEP.ASSETS) {
			return;
		}
		Loader	loader = ServiceLocator<Loader>.Instance;
		// The patch result is handed to DownloadMgr.startRequests, the same as downloadC0 does.
		loader.download_Patch(Loader.PATCH_NUMBER.ALL, null, (r)=>{
			TSingleton<DownloadMgr>.Instance.startRequests(r);
		});

		res_step = RES_STEP.ASSETS;
	}

	private void downloadMovie()
	{
		//  ダウンロード制御 //
		if(m_movie_id == MOVIE_ID.NONE) {
			return;
		}

		DownloadMgr	dl_mgr = TSingleton<DownloadMgr>.Instance;

		CpkFileCsvData	cpk_file_data = getCpkFileCsvData(CpkFileType.MOVIE, (int)m_movie_id);
		if(cpk_file_data != null) {
			string read_path = Path.Combine(CPKAssetbundle.CPKAssetbundleConst.cpk_install_directory, cpk_file_data.cpk_name);

			// A missing installed file is queued from the download directory and started with the
			// callback; a present or unlisted file calls back at once.
			if(File.Exists(read_path) == false) {
				dl_mgr.addDownloadRequest(new DownloadMgr.DownloadRequest {
					request_path	= Path.Combine(CPKAssetbundle.CPKAssetbundleConst.cpk_download_directory, cpk_file_data.cpk_name),
					install_path	= Path.Combine("CPK", cpk_file_data.cpk_name)
				});
				dl_mgr.startRequests(downloadMovieCallback);
			}else{
				downloadMovieCallback(); // すでにDLしている //
			}
		}
		else {
			downloadMovieCallback(); // mediaPackageテーブルにデータがないなら飛ばす //
		}

	}

	private void downloadMovieCallback() {
		// Marks the movie ready; after the opening movie it chains the full asset download unless
		// an error occurred.
		res_sub_step = 1;

		if(res_step == RES_STEP.MOVIE_OPENING) {
			if(!m_is_connect_error) {
				downloadAssets();
			}
		}
	}

	private void playMovie() {
		if(m_movie_id == MOVIE_ID.NONE) {
			return;
		}

		// Passes the table entry as found, which may be null.
		TSingleton<MoviePlayer_forMana>.Instance.setPlayMovie(getCpkFileCsvData(CpkFileType.MOVIE, (int)m_movie_id));
	}

	//  ォ晰畠徭幹 //
	private void playStoryC0() {
		// When getInstance returns null, StoryMgr is created through Instance and initialized
		// before use.
		if(TSingleton<StoryMgr>.getInstance == null) {
			TSingleton<StoryMgr>.Instance.initialize();
		}
		
		StoryMgr	story_mgr = TSingleton<StoryMgr>.getInstance;
		
		story_mgr.story_id = m_capterscript.script_id;
		story_mgr.StoryMainStartSend();
	}

	/// <summary>
	/// ダウンロード制御
	/// </summary>
	private void stepUserCreate() {
		switch((SUB_STEP)sub_step) {
		case SUB_STEP.C0_INIT:
			sub_step = (int)SUB_STEP.C0_STORY;
			
			//  本来はパッチの御伏を圻羨させる //
			refreshPatchDL();
			
			// 気瞳圻羨 //
			if(TSingleton<scene.SimpleSceneMgr>.Instance.now_scene_id != (int)scene.SCENE_ID.SCENE_INTRO_SLPL) {
				TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID((int)scene.SCENE_ID.SCENE_INTRO_SLPL);
			}
			break;

		case SUB_STEP.C0_END:
			Loader loader = ServiceLocator<Loader>.getInstance;
			
			//  パッチダウンロードが轟魂していること //
			if(loader.isDownloading == false) {
				//  もしの」のために⑦がDLできたら //
				if(loader.isDLComplete || PlayerPrefs.GetInt(AES2.EncryptRJ256("init_dl_complete"), 0) == 1) {
					//  パッチチェック！終党は成尖フラグを しっつ步 //
					TSingleton<GameMgr>.getInstance.intro_mode = false;
					main_step = STEP.INTRO_END;
					res_step = RES_STEP.END;
					// Saved so later initialize calls take the re-entry path that recreates the
					// chapter data.
					PlayerPrefs.SetInt(AES2.EncryptRJ256("init_dl_complete"), 1);
					TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID((int)scene.SCENE_ID.SCENE_TITLE, 0, 1L);
				}
				else {
					loader.download_Patch(Loader.PATCH_NUMBER.ALL, null, (r)=>{
						TSingleton<DownloadMgr>.Instance.startRequests(r);
					});
				}
			}
			break;
		}
	}

	//  紙捲急廠卆掲し峭のダウンロード //
	private void stepFullResourceDownload() {
		Loader	loader = ServiceLocator<Loader>.getInstance;
		DownloadMgr	download_mgr = TSingleton<DownloadMgr>.getInstance;

		switch(sub_step) {
		case 0:
			sub_step = 1;

			// 気瞳圻羨 //
			if(TSingleton<scene.SimpleSceneMgr>.Instance.now_scene_id != (int)scene.SCENE_ID.SCENE_INTRO) {
				TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID((int)scene.SCENE_ID.SCENE_INTRO);
			}
			break;

		case 1:
			if(TSingleton<scene.SimpleSceneMgr>.Instance.now_scene_id == (int)scene.SCENE_ID.SCENE_INTRO) {
				// As in stepDownloadC0, waits for the sound mode and SoundMgr's confirm callback,
				// which moves to sub step 2.
				if(isSelectDownloadSoundMode() == false) {
					ServiceLocator<SoundMgr>.Instance.m_confirm_download_cpk_num_callback += ()=> {
						sub_step = 2;
					};
					
					// エラー設定！ //
					if(!m_is_entry_error_callback) {
						download_mgr.m_download_error_callback += download_error_callback;
						loader.m_install_error_callback += download_error_callback;
						m_is_entry_error_callback = true;
					}
				}
			}
			break;
		case 2:
			// IDは柴撞貧。貫欷⑫■別爺での紗垪ダウンロードのみや薦でDLしてもらう //
			m_movie_id = MOVIE_ID.OPENING;
			CpkFileCsvData	cpk_file_data = getCpkFileCsvData(CpkFileType.MOVIE, (int)m_movie_id);
			if(cpk_file_data != null) {
				string read_path = Path.Combine(CPKAssetbundle.CPKAssetbundleConst.cpk_install_directory, cpk_file_data.cpk_name);

				// The opening movie is queued only if not installed; no startRequests call is made
				// for it here, only in downloadAssets' callback.
				if(File.Exists(read_path) == false) {
					download_mgr.addDownloadRequest(new DownloadMgr.DownloadRequest {
						request_path	= Path.Combine(CPKAssetbundle.CPKAssetbundleConst.cpk_download_directory, cpk_file_data.cpk_name),
						install_path	= Path.Combine("CPK", cpk_file_data.cpk_name)
					});
				}
			}
			// downloadAssets' guard passes because initialize set res_step to SOUND for this path.
			downloadAssets(); // ダウンロード //

			sub_step = (int)SUB_STEP.END;
			break;

		case (int)SUB_STEP.END:
			//  パッチダウンロードが轟魂していること //
			if(loader.isDownloading == false && TSingleton<DownloadMgr>.Instance.is_busy == false) {
				//  WEB閉じる //
				if(TSingleton<WebMgr>.getInstance != null) {
					TSingleton<WebMgr>.getInstance.closeWeb();
				}

				//  パラメータの初期化が必要 //
				TMonoBehaviourSingleton<App>.Instance.initializeAssets();


				TSingleton<GameMgr>.getInstance.intro_mode = false;
				main_step = STEP.INTRO_END;
				res_step = RES_STEP.END;
				PlayerPrefs.DeleteKey("iniesta");
				PlayerPrefs.SetInt(AES2.EncryptRJ256("init_dl_complete"), 1);
				TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID((int)scene.SCENE_ID.SCENE_TITLE, 0, 2L);
			}
			break;
		}
	}

	//  セットアップの画面ダウンロードが悳のユ栖・ぷm栖・を圻羨 //
	private void refreshPatchDL() {
		Loader	loader = ServiceLocator<Loader>.getInstance;
		
		// Starts nothing while a download runs or after it has completed, so repeated calls don't
		// stack requests.
		if(loader.isDownloading == false && loader.isDLComplete == false) {
			loader.download_Patch(Loader.PATCH_NUMBER.ALL, null, (r)=>{
				TSingleton<DownloadMgr>.Instance.startRequests(r);
			});
		}
	}
}

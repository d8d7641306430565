/*
 * Plays and mixes game audio through CriAtom, and keeps the CPK archives that hold the audio
 * bound, installed and up to date. Archives go into a queue that Update drains one
 * CriFsBindRequest at a time, and each finished bind is recorded in m_bind_info_list. Playback
 * looks cue sheets up in the shared m_sound_binder and counts their uses in m_cuesheetinfo_list,
 * so releaseSound can drop a sheet when its last sound ends. LateUpdate advances every live sound,
 * the two BGM slots used for cross-fades, and the BGM master volume that jingles lower. initialize
 * creates the binder, so it must succeed before anything is bound or played; the download chain
 * ends by calling it again.
 */
using CPKAssetbundle;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class SoundMgr : INSMonoBehaviour
{
	public DOWNLOAD_SOUND_MODE download_mode
	{
		get
		{
			return m_download_mode;
		}
		set
		{
			m_download_mode = value;
		}
	}
	/// <summary>
	/// Only this class sets the status. It starts at FAILED, becomes BIND_CPK when binds are
	/// queued, and becomes FINISH when the queue drains, a download step fails or finalize runs.
	/// </summary>
	public LOAD_STATUS load_status
	{
		get
		{
			return m_load_status;
		}
		private set
		{
			m_load_status = value;
		}
	}
	/// <summary>
	/// Update does nothing unless this is true, so a status of FINISH or FAILED, the states
	/// isStandBy accepts, stops all bind processing.
	/// </summary>
	public bool is_busy
	{
		get
		{
			return m_load_status == LOAD_STATUS.DOWNLOAD || m_load_status == LOAD_STATUS.BIND_CPK;
		}
	}
	public int current_bgm_id
	{
		get
		{
			return m_bgm_id;
		}
	}
	/// <summary>
	/// Writable from outside but readable only here. startSoundCpkDownload checks it to decide
	/// whether to fetch the CPK CSV and then sets it back to true, so setting it to false skips the
	/// CSV for a single run.
	/// </summary>
	public bool is_update_patch_list
	{
		private get
		{
			return m_is_update_patch_list;
		}
		set
		{
			m_is_update_patch_list = value;
		}
	}

	/// <summary>
	/// Drives the bind queue. A finished request is either recorded or logged and dropped, and then
	/// the next queued path is started. When the queue is empty, all pending completion callbacks
	/// fire together and the status becomes FINISH.
	/// </summary>
	void Update()
	{
		if (is_busy == false)
		{
			return;
		}

		// No new request starts until the one in flight reports isDone, so binds never overlap.
		if (m_bind_request != null)
		{
			if (m_bind_request.isDone == false)
			{
				return;
			}

			// A failed bind gets no BindInfo entry, so a later call for the same file queues it
			// again. The status stays BIND_CPK and the queue resumes next frame.
			if (m_bind_request.error != null)
			{
				Dbg.LogError(m_bind_request.path + " request error : " + m_bind_request.error);
				m_bind_request.Dispose();
				m_bind_request = null;
				return;
			}
			else
			{
				// The request keeps only the path, so the bare file name is stored here. For
				// example, a path ending in CueSheet_First.cpk is recorded as
				// "CueSheet_First.cpk", and the bind and unbind methods match on that name.
				m_bind_info_list.Add(new BindInfo()
				{
					name = Path.GetFileName(m_bind_request.path),
					id = m_bind_request.bindId,
				});

				Dbg.Log("bind complete : " + m_bind_request.path);

				m_bind_request.Dispose();
				m_bind_request = null;
			}
		}

		// Each pass starts at most one request. The queue holds full paths, under the install
		// directory or StreamingAssets depending on which method queued them.
		if (m_bind_request_queue.Count > 0)
		{
			string bind_file_path = m_bind_request_queue.Dequeue();
			string bind_file_name = Path.GetFileName(bind_file_path);
			load_status = LOAD_STATUS.BIND_CPK;
			Dbg.Log("bind start : " + bind_file_name);
			m_bind_request = CriFsUtility.BindCpk(m_sound_binder, bind_file_path);
		}
		else
		{
			// This field may hold several callbacks combined with +=. They all run here at once,
			// and the field is cleared so none runs twice.
			if (m_bind_complete_callback != null)
			{
				m_bind_complete_callback();
				m_bind_complete_callback = null;
			}

			load_status = LOAD_STATUS.FINISH;
			Dbg.Log("all bind request end");
		}
	}

	/// <summary>
	/// Advances every active sound by the real time since the previous LateUpdate. Because
	/// realtimeSinceStartup ignores Time.timeScale, fades keep their length when the game is slowed
	/// or paused.
	/// </summary>
	void LateUpdate()
	{
		// 今回の更新にかかった時間を取得しておく.
		float last_time = Time.realtimeSinceStartup - m_last_time;

		// BGMマスター音量の更新.
		if (m_bgm_master_vol.isEnd() == false)
		{
			// While the master ramp runs, the stored user BGM level is reapplied each frame and
			// multiplied by the current master value. For example, a user level of 1.0 with the
			// ramp at 0.45 sends 0.45 to the BGM category.
			m_bgm_master_vol.update(last_time);
			setCategoryVolume(Sound.SOUND_CATEGORY.BGM, m_bgm_vol);
		}

		// BGM2Dの更新.
		for (int i = 0; i < (int)BGM_KIND.sizeof_BGM_KIND; i++)
		{
			// Slot CURRENT holds the playing track and slot LAST the one fading out after a
			// switch. Only LAST is released here, once its playback has ended or its fade has
			// finished.
			SoundData2D bgm_data = m_bgm_data[i];
			if (bgm_data != null)
			{
				// BGM切り替えの終了時のチェック.
				if (i == (int)BGM_KIND.LAST)
				{
					if (bgm_data.isEnd() || bgm_data.fade.isEnd())
					{
						releaseSound(bgm_data);
						m_bgm_data[i] = null;
						continue;
					}
				}

				bgm_data.update(last_time);
			}
		}

		// 未再生の2D3Dサウンドの更新.
		for (int i = 0; i < m_sound_data_list.Count;)
		{
			// The index advances only in the else branch, because RemoveAt shifts the next element
			// into slot i.
			var sound_data = m_sound_data_list[i];

			// 終了確認.
			if (sound_data.isEnd())
			{
				// 破棄して配列から削除.
				Sound.SOUND_CATEGORY category = sound_data.category;
				releaseSound(sound_data);
				m_sound_data_list.RemoveAt(i);

				// jingle音だったらマスターBGMのディレイに今の値をセットする
				if (category == Sound.SOUND_CATEGORY.JINGLE)
				{
					// The master volume is restored only when the jingle that just ended was the
					// last one, and only if the volume has settled below MASTER_BGM_VOL, as
					// playJingle leaves it. If another jingle is still listed, the BGM stays
					// lowered.
					if (m_bgm_master_vol.isEnd() == true && m_bgm_master_vol.getValue() < MASTER_BGM_VOL)
					{
						bool jingle_playing = false;

						for (int j = 0; j < m_sound_data_list.Count; j++)
						{
							if (m_sound_data_list[j].category == Sound.SOUND_CATEGORY.JINGLE)
							{
								jingle_playing = true;
								break;
							}
						}
						if (jingle_playing == false)
						{
							// Ramps from the lowered value back to MASTER_BGM_VOL with a 2.0
							// argument, for example from 0.1 to 0.8. The block at the top of the
							// next LateUpdate applies it to BGM.
							m_bgm_master_vol.init(m_bgm_master_vol.getValue(), MASTER_BGM_VOL, 2.0f, 0.0f, Lerp.MODE.ONCE);
						}
					}
				}
			}
			else
			{
				// 更新して要素を進める.
				sound_data.update(last_time);
				++i;
			}
		}

		// 今回の更新にかかった時間を覚えておく.
		m_last_time = Time.realtimeSinceStartup;
	}

	void OnDisable()
	{
		finalize();
	}

	/**
	 * 初期化.
	 *
	 * @retval   true 初期化した(変化あり).
	 * @retval   false 初期化しない(変化がない).
	 */
	public bool initialize()
	{
		// Returns false without touching any state while CriWare is not initialized, so the call
		// can be repeated later. On a manager that is already initialized, it first runs finalize,
		// which unbinds every archive and drops every playing sound.
		if (CriWareInitializer.IsInitialized() == false)
		{
			return false;
		}

		if (m_initialized == true)
		{
			finalize();
		}

		m_initialized = false;

		// Moves the scene's CriAtom object under this object, so the two are destroyed together.
		// The code expects such an object to exist.
		CriAtom cri_atom = (CriAtom)FindObjectOfType(typeof(CriAtom));
		cri_atom.gameObject.transform.parent = this.transform;
		// PlayerPrefs.GetInt returns 0 for a missing key, which is DOWNLOAD_SOUND_MODE.NULL. The
		// mode switches in this class send NULL to their default branch, which picks the EASY
		// files.
		m_download_mode = (DOWNLOAD_SOUND_MODE)PlayerPrefs.GetInt("DOWNLOAD_SOUND_MODE");


		// 音量設定.
		m_bgm_master_vol.init(MASTER_BGM_VOL, MASTER_BGM_VOL, 0.0f, 0.0f, Lerp.MODE.ONCE);
		// A nonzero "Volume" preference mutes all three categories. Otherwise the saved levels,
		// defaulting to 1.0, are applied against the master BGM value of 0.8 set just above.
		if (PlayerPrefs.GetInt("Volume") == 0)
		{
			setCategoryVolume(Sound.SOUND_CATEGORY.BGM, PlayerPrefs.GetFloat("BGMVolume", 1.0f));
			setCategoryVolume(Sound.SOUND_CATEGORY.SE, PlayerPrefs.GetFloat("SEVolume", 1.0f));
			setCategoryVolume(Sound.SOUND_CATEGORY.VOICE, PlayerPrefs.GetFloat("VoiceVolume", 1.0f));
		}
		else
		{
			setCategoryVolume(Sound.SOUND_CATEGORY.BGM, 0.0f);
			setCategoryVolume(Sound.SOUND_CATEGORY.SE, 0.0f);
			setCategoryVolume(Sound.SOUND_CATEGORY.VOICE, 0.0f);
		}

		m_last_time = Time.realtimeSinceStartup;
		// -1 means no BGM, the same value playBGM uses to stop. After this, no id is skipped as a
		// repeat.
		m_bgm_id = -1;

		// CPK格納フォルダ作る
		if (!Directory.Exists(CPKAssetbundleConst.cpk_install_directory))
		{
			Directory.CreateDirectory(CPKAssetbundleConst.cpk_install_directory);
		}

		if (m_sound_binder == null)
		{
			m_sound_binder = new CriFsBinder();
		}

		// The StreamingAssets archive is queued before any installed archive that initialCpkBind
		// adds, so Update binds it first.
		bindCpkFileFromStreamingAssets("CueSheet_First.cpk");
		TSingleton<CpkFileDataContainer>.Instance.initialize(null);

		// Without CSV data, no installed archive is bound, yet m_initialized still becomes true
		// and the method returns true.
		if (TSingleton<CpkFileDataContainer>.getInstance.initialized)
		{
			initialCpkBind();
		}
		m_initialized = true;
		return true;
	}

	/**
	 * 終了.
	 */
	public void finalize()
	{
		// Returns at once when not initialized, so repeated calls from OnDisable, preparateUpdate
		// or deleteAllCpkFile do nothing extra.
		if (m_initialized == false)
		{
			return;
		}

		// キューシート情報を全て破棄する.
		removeCueSheetAll();

		// Runs after removeCueSheetAll, so every cue sheet is gone before the archives it was
		// loaded from are unbound by their recorded ids.
		foreach (var info in m_bind_info_list)
		{
			CriFsBinder.Unbind(info.id);
		}

		m_bind_info_list.Clear();

		m_bgm_id = -1;

		// Only initialize recreates the binder, so playback and isPlayableSound need a new
		// initialize after this.
		m_sound_binder.Dispose();
		m_sound_binder = null;

		load_status = LOAD_STATUS.FINISH;

		m_initialized = false;
	}

	/**
	 * ダウンロードモード
	 */
	public void setDownloadMode(DOWNLOAD_SOUND_MODE mode)
	{
		// Saves the mode under the same key initialize reads, so it is kept across restarts.
		PlayerPrefs.SetInt("DOWNLOAD_SOUND_MODE", (int)mode);
		m_download_mode = mode;
	}
	/**
	 * cpkファイルをバインド.
	 */
	public bool bindCpkFile(string bind_file_name, Action on_bind_complete_callback = null)
	{
		// アーカイブ名取得
		string bind_file_path = Path.Combine(CPKAssetbundleConst.cpk_install_directory, bind_file_name);

		// ファイルが存在するか.
		if (File.Exists(bind_file_path) == false)
		{
			// Only the install directory is searched. A missing or already-bound file returns
			// false and runs the callback at once, because nothing is queued that it could wait
			// for.
			if (on_bind_complete_callback != null)
			{
				on_bind_complete_callback();
			}
			return false;
		}

		// 既に読み込んでいる音声なら弾く
		if (m_bind_info_list.Any(info => info.name == bind_file_name))
		{
			if (on_bind_complete_callback != null)
			{
				on_bind_complete_callback();
			}
			return false;
		}

		// バインド要求中なら弾く
		if (m_bind_request_queue.Any(request_path => request_path == bind_file_path))
		{
			// An already-queued path returns true, so bindCpkFiles treats the file as pending.
			return true;
		}

		// The queue stores full paths and BindInfo stores bare names, which is why the two checks
		// above compare different strings.
		m_bind_request_queue.Enqueue(bind_file_path);

		load_status = LOAD_STATUS.BIND_CPK;

		if (on_bind_complete_callback != null)
		{
			// The callback joins all other pending callbacks and runs only when the whole queue
			// has drained, not when this particular file is done.
			m_bind_complete_callback += on_bind_complete_callback;
		}

		return true;
	}

	/**
	 * cpkファイルをバインド.
	 */
	public void bindCpkFiles(List<string> bind_file_name_list, Action on_bind_complete_callback = null)
	{
		// added becomes true if at least one file was newly queued or already queued. For example,
		// one file missing from disk and one queued give false | true = true. No per-file
		// callbacks are passed, so only the shared callback below is registered.
		bool added = false;

		foreach (var bind_file_name in bind_file_name_list)
		{
			added |= bindCpkFile(bind_file_name);
		}

		if (added == false)
		{
			// Nothing is pending, so the callback runs now.
			if (on_bind_complete_callback != null)
			{
				on_bind_complete_callback();
			}
			return;
		}

		if (on_bind_complete_callback != null)
		{
			m_bind_complete_callback += on_bind_complete_callback;
		}
	}

	/**
	 * cpkファイルをバインド.
	 */
	public void bindCpkFileFromStreamingAssets(string bind_file_name, Action on_bind_complete_callback = null)
	{
		// 既に読み込んでいる音声なら弾く
		if (m_bind_info_list.Any(info => info.name == bind_file_name))
		{
			// Matches on the bare file name. An archive with this name that was bound from the
			// install directory therefore also counts as already loaded here.
			if (on_bind_complete_callback != null)
			{
				on_bind_complete_callback();
			}
			return;
		}

		// 読込用ファイルパスを作っておく.
		string bind_file_path = Path.Combine(CriWare.streamingAssetsPath, bind_file_name);

		// バインド要求中なら弾く
		if (m_bind_request_queue.Any(request_path => request_path == bind_file_path))
		{
			return;
		}

		m_bind_request_queue.Enqueue(bind_file_path);

		// BIND_CPK makes is_busy true, so Update starts processing the queue on its next frame.
		load_status = LOAD_STATUS.BIND_CPK;

		if (on_bind_complete_callback != null)
		{
			m_bind_complete_callback += on_bind_complete_callback;
		}
	}

	public void unbindCpkFile(string bind_file_name)
	{
		// Only the first entry with this name is unbound and removed from the list.
		BindInfo info = m_bind_info_list.FirstOrDefault(t => t.name == bind_file_name);
		if (info == null)
		{
			Dbg.Log("not bind cpk : " + bind_file_name);
			return;
		}
		CriFsBinder.Unbind(info.id);
		m_bind_info_list.Remove(info);
	}


	/// <summary>
	/// ダウンロードに必要なcpkファイルのファイルリストを渡す
	/// アプリバージョンで区分けしている為このメソッドから取得はしない
	/// </summary>
	/// <param name="download_mode"></param>
	/// <returns></returns>
	public List<string> getDownloadCandidateNameList(DOWNLOAD_SOUND_MODE download_mode)
	{
		// Returns null rather than an empty list when the CSV is not loaded, so a caller must
		// check before iterating.
		if (TSingleton<CpkFileDataContainer>.getInstance.initialized == false)
		{
			return null;
		}

		List<CpkFileType> select_cpk_type_list = new List<CpkFileType>();

		switch (download_mode)
		{
			// ALL selects six full-size file types. EASY, NULL and any other value select the five
			// EASY_ types.
			case DOWNLOAD_SOUND_MODE.ALL:
				select_cpk_type_list.Add(CpkFileType.BGM);
				select_cpk_type_list.Add(CpkFileType.SE);
				select_cpk_type_list.Add(CpkFileType.BATTLE_VOICE);
				select_cpk_type_list.Add(CpkFileType.TEAMBATTLE_VOICE);
				select_cpk_type_list.Add(CpkFileType.CARD_VOICE);
				select_cpk_type_list.Add(CpkFileType.NAVI_VOICE);
				break;
			case DOWNLOAD_SOUND_MODE.EASY:
			default:
				select_cpk_type_list.Add(CpkFileType.EASY_BGM);
				select_cpk_type_list.Add(CpkFileType.EASY_SE);
				select_cpk_type_list.Add(CpkFileType.EASY_BATTLE_VOICE);
				select_cpk_type_list.Add(CpkFileType.EASY_TEAMBATTLE_VOICE);
				// イージーモードでもスキル発動ナビはダウンロードする
				select_cpk_type_list.Add(CpkFileType.EASY_NAVI_VOICE);
				break;
		}

		CpkFileDataContainer container = TSingleton<CpkFileDataContainer>.getInstance;

		List<CpkFileCsvData> data_list = container.getCpkFileList(select_cpk_type_list);
		List<string> file_name_list = new List<string>();

		// These names are not filtered by what is already installed; only the story archive below
		// is.
		foreach (var file in data_list)
		{
			file_name_list.Add(file.cpk_name);
		}

		// 特別シーンからストーリー開始でのシーンインストール
		// 回収ダウンロード分の章コールデータが不明のためここでロード
		if (TSingleton<GameMgr>.getInstance.intro_mode == false)
		{
			return file_name_list;
		}

		if (download_mode != DOWNLOAD_SOUND_MODE.ALL)
		{
			return file_name_list;
		}

		// Only intro mode combined with ALL adds the chapter voice archive. For example, a
		// sound_id of 7 formats to "cv_ep0007.cpk", which is added only if the CSV knows it and it
		// is not yet installed.
		IntroMgr intro_mgr = ServiceLocator<IntroMgr>.Instance;
		var story_cpk_data = container.getCpkDataFromCpkName(String.Format(STORY_VOICE_FILE_NAME_FORMAT, intro_mgr.capter_script.sound_id));
		if (story_cpk_data != null
			&& isExistsCpkFile(story_cpk_data.cpk_name) == false)
		{
			file_name_list.Add(story_cpk_data.cpk_name);
		}

		return file_name_list;
	}

	/**
	 * Cpkバンドルのダウンロードを開始.
	 */
	public void startSoundCpkDownload()
	{
		// Starts a chain carried by DownloadMgr callbacks: optional CSV, then OnLoadCpkDataFile,
		// the patch list, OnLoadPatchInfoFile, the file downloads, OnDownloadEnd and finally
		// initialize. The error handler added below stays attached until OnDownloadEnd or
		// onDownloadErrorCallback removes it.
		if (is_update_patch_list)
		{
			DownloadMgr.LoadOnMemoryRequest load_request = new DownloadMgr.LoadOnMemoryRequest()
			{
				request_path = Path.Combine(CPKAssetbundleConst.cpk_download_directory, CPKVersionChecker.CPK_FILE_CSV_NAME),
				load_end_callback = OnLoadCpkDataFile,
			};
			TSingleton<DownloadMgr>.Instance.addLoadRequest(load_request);
		}

		TSingleton<DownloadMgr>.Instance.m_download_error_callback += onDownloadErrorCallback;

		// ストレジのチェクは外で行うのでここでは直接ダウンロード開始
		TSingleton<DownloadMgr>.Instance.startRequests(null);
		is_update_patch_list = true;
	}

	/// <summary>
	/// A null request or empty text ends the chain with FINISH. Otherwise the CSV replaces the
	/// container's data, and a copy is saved to the install directory before the patch list is
	/// requested.
	/// </summary>
	private void OnLoadCpkDataFile(DownloadMgr.LoadOnMemoryRequest request)
	{
		if (request == null)
		{
			Dbg.LogError("cpk_file.csv load error.");
			load_status = LOAD_STATUS.FINISH;
			return;
		}
		string file_data = request.GetStringData();
		if (string.IsNullOrEmpty(file_data))
		{
			Dbg.LogError("cpk_file.csv load error.");
			load_status = LOAD_STATUS.FINISH;
			return;
		}

		TSingleton<CpkFileDataContainer>.getInstance.loadCsvDataFromText(file_data);

		// CPK格納フォルダ作る
		if (!Directory.Exists(CPKAssetbundleConst.cpk_install_directory))
		{
			Directory.CreateDirectory(CPKAssetbundleConst.cpk_install_directory);
		}
		File.WriteAllText(Path.Combine(CPKAssetbundleConst.cpk_install_directory, CPKVersionChecker.CPK_FILE_CSV_NAME), file_data);

		// 次の処理はcpk_patch.txtの読み込み
		DownloadMgr.LoadOnMemoryRequest load_request = new DownloadMgr.LoadOnMemoryRequest()
		{
			request_path = Path.Combine(CPKAssetbundleConst.cpk_download_directory, CPKVersionChecker.CPK_PATCH_TEXT_NAME),
			load_end_callback = OnLoadPatchInfoFile,
		};
		// Runs inside a load callback, so startRequests is called again to process the request
		// just added.
		TSingleton<DownloadMgr>.Instance.addLoadRequest(load_request);
		TSingleton<DownloadMgr>.Instance.startRequests(null);
	}

	/// <summary>
	/// Null or empty patch text ends the chain with FINISH. Otherwise CPKVersionChecker decides
	/// which archives are needed, and only those are downloaded into the install folder.
	/// </summary>
	private void OnLoadPatchInfoFile(DownloadMgr.LoadOnMemoryRequest request)
	{
		if (request == null)
		{
			Dbg.LogError("cpk_patch.txt load error.");
			load_status = LOAD_STATUS.FINISH;
			return;
		}
		string file_data = request.GetStringData();
		if (string.IsNullOrEmpty(file_data))
		{
			Dbg.LogError("cpk_patch.txt load error.");
			load_status = LOAD_STATUS.FINISH;
			return;
		}

		// バージョンファイルからダウンロードしなければならないファイルがあるかを確認
		CPKVersionChecker checker = new CPKVersionChecker();
		checker.initialize();

		// cpkチェク用のテキストファイルをtmpに上書き、終了時リネームして終了
		File.WriteAllText(Path.Combine(CPKAssetbundleConst.cpk_install_directory, CPKVersionChecker.CPK_PATCH_TEXT_TEMP_NAME), file_data);

		// Until OnDownloadEnd copies the temp file over CPK_PATCH_TEXT_NAME, the installed patch
		// text keeps its previous content.
		List<string> need_download_cpk_file_list = checker.GetNeedUpdateFileList(file_data);

		List<DownloadMgr.DownloadRequest> download_list = new List<DownloadMgr.DownloadRequest>();
		foreach (var cpk_file_name in need_download_cpk_file_list)
		{
			download_list.Add(new DownloadMgr.DownloadRequest()
			{
				request_path = Path.Combine(CPKAssetbundleConst.cpk_download_directory, cpk_file_name),
				install_path = Path.Combine(CPK_INSTALL_DIRECTORY, cpk_file_name),
			});
		}

		// With an empty list, OnDownloadEnd runs synchronously here, so initialize has already run
		// before the confirm callback below.
		if (download_list.Count > 0)
		{
			TSingleton<DownloadMgr>.Instance.addDownloadRequests(download_list.ToArray());
			TSingleton<DownloadMgr>.Instance.startRequests(OnDownloadEnd);
		}
		else
		{
			OnDownloadEnd();
		}

		// Runs at most once per chain, after the number of needed files is known, and is then
		// cleared, so a caller must set it again for the next run.
		if (m_confirm_download_cpk_num_callback != null)
		{
			m_confirm_download_cpk_num_callback();
			m_confirm_download_cpk_num_callback = null;
		}
	}

	/// <summary>
	/// Makes the temp patch text the real one, detaches the error handler and calls initialize
	/// again, so newly installed archives are bound.
	/// </summary>
	private void OnDownloadEnd()
	{
		string cpk_temp = Path.Combine(CPKAssetbundleConst.cpk_install_directory, CPKVersionChecker.CPK_PATCH_TEXT_TEMP_NAME);
		string cpk_inst = Path.Combine(CPKAssetbundleConst.cpk_install_directory, CPKVersionChecker.CPK_PATCH_TEXT_NAME);
		if (File.Exists(cpk_temp))
		{
			try
			{
				File.Copy(cpk_temp, cpk_inst, true);
				File.Delete(cpk_temp);
			}
			catch (Exception ex)
			{
				Dbg.LogError(ex);
				// On a copy or delete failure the temp file is removed so it cannot be copied over
				// the real name later, and the exception propagates, which skips the re-initialize
				// below.
				if (File.Exists(cpk_temp))
				{
					File.Delete(cpk_temp);
				}

				throw ex;
			}

		}
		TSingleton<DownloadMgr>.Instance.m_download_error_callback -= onDownloadErrorCallback;
		initialize();
	}

	/// <summary>
	/// Closes the warning dialog (a coroutine the deck screen waits on). SoundMgr opens no warning
	/// dialog of its own, so there is nothing up to close and it ends at once.
	/// </summary>
	public System.Collections.IEnumerator clearDialogueWarningAsync()
	{
		yield break;
	}

	/// <summary>
	/// 音声ファイルをダウンロードしなければならないかのチェック
	/// プレイヤー未ログインなどがあるため簡易チェックなだけ！
	/// </summary>
	/// <returns></returns>
	public bool isUpdateSoundCpk()
	{
		// A quick estimate only. It returns true when the CSV is not loaded or the mode is
		// anything but ALL. In ALL mode it is true only if some candidate archive is missing from
		// the install directory.
		if (TSingleton<CpkFileDataContainer>.getInstance.initialized == false)
		{
			return true;
		}

		if (m_download_mode != DOWNLOAD_SOUND_MODE.ALL)
		{
			return true;
		}

		// プレイヤーデータ取得してないと本当は出来ない
		List<string> need_download_list = getDownloadCandidateNameList(DOWNLOAD_SOUND_MODE.ALL);

		foreach (var need_download in need_download_list)
		{
			if (isExistsCpkFile(need_download) == false)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 指定ファイルログレードに必要なファイルサイズをメガバイト単位で出す
	/// ローカルで読み込み可能なファイルは除く
	/// </summary>
	/// <param name="file_name_list"></param>
	/// <returns></returns>
	public float getDownloadSoundFileSize(List<string> file_name_list)
	{
		// Returns 0 when the CSV is not loaded. Installed files and names unknown to the CSV add
		// nothing. For example, missing files of 12.5 and 3.0 sum to 15.5.
		CpkFileDataContainer container = TSingleton<CpkFileDataContainer>.getInstance;
		if (!container.initialized)
		{
			return 0.0f;
		}
		float total_mb_size = 0.0f;
		List<CpkFileCsvData> container_list = container.datacontainer;
		foreach (var file_name in file_name_list)
		{
			if (isExistsCpkFile(file_name))
			{
				continue;
			}

			CpkFileCsvData cpk_file_data = container_list.FirstOrDefault(file_data => file_data.cpk_name == file_name);
			if (cpk_file_data == null)
			{
				continue;
			}
			total_mb_size += cpk_file_data.file_size;
		}

		return total_mb_size;
	}

	/// <summary>
	/// アプリバージョンアップ以前のインストール状態では
	/// 設定プレファレンスはDL設定スタンダードで通常の所持チェックは行わない
	/// よって、基本同梱のはずのsurvayParamも見れないため設定モードはオール(もとイージー)となってしまう
	/// 導入時にプレイヤーの状態を判断して配布用cpkにリリースよって無い差分があった場合
	/// そのcpkはダウンロードが必要として必要音声フォルダからの消去を行っていたが
	/// cpkの消去までやってしまうと通常の所持チェックまで消えてしまう
	/// この辺はプリサーべイを直接見る処理に変えていた時の問題
	/// せめて既に読んであるBGMSEのサウンドだけはアンバンドしないでおく
	/// </summary>
	public void preparateUpdate()
	{
		// Unbinds and deletes every installed archive whose name ends in _e.cpk, then finalizes
		// and saves ALL as the mode. It does not re-initialize, so nothing is bound again until
		// initialize runs.
		string[] cpk_files = Directory.GetFiles(CPKAssetbundleConst.cpk_install_directory, "*_e.cpk");
		foreach (string cpk in cpk_files)
		{
			unbindCpkFile(Path.GetFileName(cpk));
			File.Delete(cpk);
		}

		finalize();
		setDownloadMode(DOWNLOAD_SOUND_MODE.ALL);
	}

	/**
	 * キューシート情報を追加する.
	 *
	 * @param [in]  story_mainid 音を鳴らす人の物語時の固有ID、シーンのセットアップ時にsetApiResultによって割り振られたもの
	 * @note ストーリー内でボイス再生をする前に呼び出してボイスDataの読み込みを済ませておく必要がある
	 */
	public void addCueSheet(int story_mainid)
	{
		// For example, story id 12 gives "cv_ep0012.cpk" and then the cue sheet "cv_ep0012.acb".
		// The sheet is added, without an AWB, only if it is not tracked yet, so calling again does
		// not raise play_count. An id the CSV does not know does nothing.
		CpkFileCsvData file_data = TSingleton<CpkFileDataContainer>.getInstance.getCpkDataFromCpkName(String.Format(STORY_VOICE_FILE_NAME_FORMAT, story_mainid));
		if (file_data != null)
		{
			string acb_file_name = String.Format(ACB_NAME_FORMAT, Path.GetFileNameWithoutExtension(file_data.cpk_name));
			CueSheetInfo cuesheet_info = m_cuesheetinfo_list.FirstOrDefault(info => info.name == acb_file_name);
			if (cuesheet_info == null)
			{
				CriAtom.AddCueSheet(acb_file_name, acb_file_name, null, m_sound_binder);
				m_cuesheetinfo_list.Add(new CueSheetInfo() { name = acb_file_name, category = cnvCueSheetCategory(file_data.type) });
			}
		}
	}


	/**
	 * キューシートの情報を全て破棄する.
	 */
	public void removeCueSheetAll()
	{
		// Bgmの解放.
		for (int i = 0; i < (int)BGM_KIND.sizeof_BGM_KIND; i++)
		{
			// BGM slots go through releaseSound, so their cue sheet counts drop too.
			if (m_bgm_data[i] != null)
			{
				releaseSound(m_bgm_data[i]);
				m_bgm_data[i] = null;
			}
		}

		// 再生中の音の情報を解放.
		for (int i = m_sound_data_list.Count - 1; i >= 0; i--)
		{
			// Every live sound is released here; the lists are cleared right after in any case.
			SoundDataBase info = m_sound_data_list[i];
			if (info != null)
			{
				releaseSound(info);
			}
		}

		// 全て解放したのだから、クリアしてもリークする訳じゃない.
		m_cuesheetinfo_list.Clear();
		m_sound_data_list.Clear();
		// Resetting to -1 means a following playBGM of the previous id is not skipped as already
		// playing.
		m_bgm_id = -1;
	}

	/**
	 * キューシートの情報を破棄する.
	 *
	 * @param [in] name   キューシートの名前.
	 */
	public void removeCueSheet(string name)
	{
		// まず削除.
		CriAtom.RemoveCueSheet(name);

		// CriAtom removes the sheet even if it is untracked. Only the first tracked entry with
		// this name is dropped, regardless of its play_count.
		for (int i = 0; i < m_cuesheetinfo_list.Count; i++)
		{
			CueSheetInfo info = m_cuesheetinfo_list[i];
			if (info.name == name)
			{
				// 配列から抹消する.
				m_cuesheetinfo_list.RemoveAt(i);
				break;
			}
		}
	}

	/**
	 * キューシートの情報を破棄する.(IDから音声キューシートを破棄)
	 *
	 * @param [in] story_mainid   ストーリーの固有ID
	 */
	public void removeCueSheet(int story_mainid)
	{
		// Builds the same acb name as addCueSheet. An id the CSV does not know does nothing.
		CpkFileCsvData file_data = TSingleton<CpkFileDataContainer>.getInstance.getCpkDataFromCpkName(String.Format(STORY_VOICE_FILE_NAME_FORMAT, story_mainid));
		if (file_data != null)
		{
			removeCueSheet(String.Format(ACB_NAME_FORMAT, Path.GetFileNameWithoutExtension(file_data.cpk_name)));
		}
	}

	/// **********************************************
	/// 音量系を設定するメソッド.
	/// **********************************************

	/**
	 * カテゴリの音量を設定.
	 *
	 * @param [in] category
	 * @param [in] vol
	 */
	public void setCategoryVolume(Sound.SOUND_CATEGORY category, float vol)
	{
		// Stores the user level for the category and sends user level times master value, clamped
		// to 0..1. For example, BGM 1.0 × 0.8 = 0.8, SE 0.5 × 0.8 = 0.4, and voice 1.5 × 1.0 is
		// clamped to 1.0.
		switch (category)
		{
			case Sound.SOUND_CATEGORY.BGM:
				m_bgm_vol = vol;
				vol = m_bgm_vol * m_bgm_master_vol.getValue();
				CriAtom.SetCategoryVolume(CATEGORY_NAME[(int)CUESHEET_CATEGORY.BGM], Mathf.Clamp(vol, MIN_VOL, MAX_VOL));
				break;
			case Sound.SOUND_CATEGORY.SE:
			case Sound.SOUND_CATEGORY.SE3D:
			case Sound.SOUND_CATEGORY.JINGLE:
				m_se_vol = vol;
				vol = m_se_vol * MASTER_SE_VOL;
				CriAtom.SetCategoryVolume(CATEGORY_NAME[(int)CUESHEET_CATEGORY.SE], Mathf.Clamp(vol, MIN_VOL, MAX_VOL));
				// sizeof_CUESHEET_CATEGORY is 3, which indexes "JINGLE" in CATEGORY_NAME, so the
				// SE level also sets the jingle category.
				CriAtom.SetCategoryVolume(CATEGORY_NAME[(int)CUESHEET_CATEGORY.sizeof_CUESHEET_CATEGORY], Mathf.Clamp(vol, MIN_VOL, MAX_VOL));
				break;
			case Sound.SOUND_CATEGORY.VOICE:
			case Sound.SOUND_CATEGORY.VOICE3D:
				m_voice_vol = vol;
				vol = m_voice_vol * MASTER_VOICE_VOL;
				CriAtom.SetCategoryVolume(CATEGORY_NAME[(int)CUESHEET_CATEGORY.VOICE], Mathf.Clamp(vol, MIN_VOL, MAX_VOL));
				break;
		}
	}

	/// **********************************************
	/// サウンドを再生するメソッド.
	/// **********************************************

	/**
	 * BGMを再生.
	 *
	 * @param [in] id
	 * @param [in] fade_time フェード時間
	 */
	public bool playBGM(int id, float fade_time = 2.0f)
	{
		// -1 stops the BGM. The current track moves to LAST and fades to 0 over fade_time, an
		// older LAST is released at once, and LateUpdate frees the track when the fade ends.
		// Returns true even if nothing was playing.
		if (id == -1)
		{
			m_bgm_id = id;

			// BGMフェード.
			if (m_bgm_data[(int)BGM_KIND.LAST] != null)
			{
				m_bgm_data[(int)BGM_KIND.LAST].release();
				m_bgm_data[(int)BGM_KIND.LAST] = null;
			}
			m_bgm_data[(int)BGM_KIND.LAST] = m_bgm_data[(int)BGM_KIND.CURRENT];
			m_bgm_data[(int)BGM_KIND.CURRENT] = null;
			if (m_bgm_data[(int)BGM_KIND.LAST] != null)
			{
				m_bgm_data[(int)BGM_KIND.LAST].fade.init(m_bgm_data[(int)BGM_KIND.LAST].vol, 0.0f, fade_time, 0.0f, Lerp.MODE.ONCE);
			}
			return true;
		}

		// Requesting the current id does nothing, so the track is not restarted.
		if (id == m_bgm_id)
		{
			Dbg.LogWarning("playBGM : already play id=" + id);
			return true;
		}

		// BGM再生.
		// The fade-in below raises the volume from 0; with no fade it never runs, so the track starts at full volume.
		SoundData2D bgm_data = playSound2D(Sound.SOUND_CATEGORY.BGM, id, (fade_time > 0.0f) ? 0.0f : 1.0f, BGM_PRIORITY);
		if (bgm_data == null)
		{
			Dbg.LogWarning("playBGM : error! id=" + id);
			return false;
		}

		// Set only after playback has started, so a failed call leaves the previous track and id
		// in place.
		m_bgm_id = id;

		// BGM保持.
		if (m_bgm_data[(int)BGM_KIND.CURRENT] != null)
		{
			// Cross-fade: the outgoing track fades from its vol to 0 while the new one fades from
			// 0 to 1 over the same fade_time. A track still fading from an earlier switch is cut
			// off at once.
			if (m_bgm_data[(int)BGM_KIND.LAST] != null)
			{
				m_bgm_data[(int)BGM_KIND.LAST].release();
				m_bgm_data[(int)BGM_KIND.LAST] = null;
			}

			m_bgm_data[(int)BGM_KIND.LAST] = m_bgm_data[(int)BGM_KIND.CURRENT];
			m_bgm_data[(int)BGM_KIND.CURRENT] = null;

			// BGMフェード.（curr用意時にlastがnullだと、destory済みの番号でbgmフェードしてしまう問題を修正）
			if (m_bgm_data[(int)BGM_KIND.LAST] != null)
			{
				m_bgm_data[(int)BGM_KIND.LAST].fade.init(m_bgm_data[(int)BGM_KIND.LAST].vol, 0.0f, fade_time, 0.0f, Lerp.MODE.ONCE);
			}
		}
		m_bgm_data[(int)BGM_KIND.CURRENT] = bgm_data;
		m_bgm_data[(int)BGM_KIND.CURRENT].fade.init(0.0f, 1.0f, fade_time, 0.0f, Lerp.MODE.ONCE);

		return true;
	}

	/**
	 * SEを再生.
	 *
	 * @param [in] id
	 * @param [in] vol
	 */
	public SoundData2D playSE(int id, float vol = 1.0f)
	{
		// SE再生.
		SoundData2D se_data = playSound2D(Sound.SOUND_CATEGORY.SE, id, vol, (int)SE_PRIORITY);
		// SE and jingles use priority 0, voices 5 and BGM 10.
		if (se_data == null)
		{
			Dbg.LogWarning("playSE : error! id=" + id);
			return null;
		}

		return se_data;
	}

	/**
	 * Voiceを再生.
	 *
	 * @param [in] id
	 */
	public SoundData2D playVoice(int id, float vol = 1.0f)
	{
		// Voice再生.
		SoundData2D voice_data = playSound2D(Sound.SOUND_CATEGORY.VOICE, id, vol, (int)VOICE_PRIORITY);
		if (voice_data == null)
		{
			Dbg.LogWarning("playVoice : error! id=" + id);
			return null;
		}

		return voice_data;
	}

	/**
	 * Jingleを再生.
	 *
	 * @param [in] id
	 * @param [in] vol
	 */
	public SoundData2D playJingle(int id, float vol = 1.0f)
	{
		// jingle再生.
		SoundData2D jingle_data = playSound2D(Sound.SOUND_CATEGORY.JINGLE, id, vol, (int)SE_PRIORITY);
		// On success the BGM master value starts from its current level toward 0.1 with a 0.1
		// argument. LateUpdate applies it and brings it back to MASTER_BGM_VOL once no jingle is
		// left.
		if (jingle_data == null)
		{
			Dbg.LogWarning("playJingle : error! id=" + id);
			return null;
		}

		// bgmの音量落とす.
		m_bgm_master_vol.init(m_bgm_master_vol.getValue(), 0.1f, 0.1f, 0.0f, Lerp.MODE.ONCE);

		return jingle_data;
	}

	/**
	 * 再生可能なサウンドか
	 *
	 * @param [in] id ID
	 * @return 再生可能なサウンドか
	 */
	public bool isPlayableSound(int id)
	{
		// Only checks that "<id>.acb" is in a bound archive, for example 1001 gives "1001.acb". A
		// result of -1 from GetFileSize is treated as not found, as in playSound2D.
		string acb_file_name = String.Format(ACB_NAME_FORMAT, id.ToString());
		return !(m_sound_binder.GetFileSize(acb_file_name) == -1);
	}

	/// <summary>
	/// ロード被り防除
	/// </summary>
	/// <returns></returns>
	public bool isStandBy()
	{
		// FAILED also counts as ready, so callers are not blocked before the first initialize or
		// after a failed download step.
		if (load_status == LOAD_STATUS.FINISH
			|| load_status == LOAD_STATUS.FAILED)
		{
			return true;
		}

		return false;
	}
	/// <summary>
	/// サウンドファイル削除
	/// </summary>
	/// <param name="file_name"></param>
	public void deleteSoundCpkFile(string file_name)
	{
		// Deletes the file from the install directory only and does not unbind it, so its entry
		// stays in m_bind_info_list.
		if (isExistsCpkFile(file_name))
		{
			String path = Path.Combine(CPKAssetbundleConst.cpk_install_directory, file_name);
			File.Delete(path);
		}
	}

	/// <summary>
	/// サウンドファイルのチェク
	/// </summary>
	/// <param name="file_name"></param>
	/// <returns></returns>
	public bool isExistsCpkFile(string file_name)
	{
		string path = Path.Combine(CPKAssetbundleConst.cpk_install_directory, file_name);
		return File.Exists(path);
	}

	/**
	 * ボイスファイルのダウンロード状況を取得
	 *
	 * @param [in] file_name
	 * @return ダウンロード状況取得
	 */
	public DOWNLOAD_VOICE_STATUS getCpkFileStatus(string file_name)
	{
		// The CSV lookup comes first, so a file that exists on disk but is absent from the CSV is
		// reported as UNKNOWN_FILE.
		CpkFileCsvData data = TSingleton<CpkFileDataContainer>.getInstance.getCpkDataFromCpkName(file_name);
		if (data == null)
		{
			// not found等.
			return DOWNLOAD_VOICE_STATUS.UNKNOWN_FILE;
		}

		if (isExistsCpkFile(data.cpk_name) == false)
		{
			return DOWNLOAD_VOICE_STATUS.UN_DOWNLOAD;
		}

		return DOWNLOAD_VOICE_STATUS.DOWNLOADED;
	}

	/// <summary>
	/// テックエリアを開くと致命的に重くなる不具合？が頻発するようになったため
	/// 起動時にBGM、SEだけバインドをしておくように
	/// </summary>
	private void initialCpkBind()
	{
		// BIND_CPK is set before anything is queued, so isStandBy reports loading for the whole
		// step. Only archives already in the install directory are bound. FINISH comes from the
		// callback, or directly when none of the archives exist.
		load_status = LOAD_STATUS.BIND_CPK;
		List<string> effect_cpk_list = getInitialBindCpkList(download_mode);
		List<string> bind_cpk_list = new List<string>();
		foreach (var cpk_name in effect_cpk_list)
		{
			if (isExistsCpkFile(cpk_name))
			{
				bind_cpk_list.Add(cpk_name);
			}
		}

		if (bind_cpk_list.Count > 0)
		{
			bindCpkFiles(bind_cpk_list, () =>
				{
					load_status = LOAD_STATUS.FINISH;
				});
		}
		else
		{
			load_status = LOAD_STATUS.FINISH;
		}
	}

	/**
	 * 2D音声を再生する.
	 *
	 * @note   処理成功時、playerは一切リリースしなくて良い.
	 *
	 * @param [in]     category カテゴリ.
	 * @param [in]     id       音声のID.
	 */
	private SoundData2D playSound2D(Sound.SOUND_CATEGORY category, int id, float vol = 1.0f, int priority = 0)
	{
		// 未対応のカテゴリ.
		if (category != Sound.SOUND_CATEGORY.BGM
			&& category != Sound.SOUND_CATEGORY.SE
			&& category != Sound.SOUND_CATEGORY.VOICE
			&& category != Sound.SOUND_CATEGORY.JINGLE)
		{
			// SE3D and VOICE3D are rejected here; those categories are played through playSound3D.
			Dbg.LogWarning("playSound2D : error! unsupported category category=" + category);
			return null;
		}

		// CueSheetのファイル名を作る.
		string acb_file_name = String.Format(ACB_NAME_FORMAT, id.ToString());

		// Playerを生成する(絶対nullは返らない).
		SoundData2D new_sound_data = new SoundData2D();
		// The player is created before the cue sheet is checked, so every failure path below can
		// pass it to releaseSound.
		new_sound_data.id = id;
		new_sound_data.category = category;
		new_sound_data.player = new CriAtomExPlayer();
		new_sound_data.vol = vol;
		new_sound_data.play_acb_name = acb_file_name;

		// CueSheetの情報を作る.
		if (m_sound_binder.GetFileSize(acb_file_name) != -1)
		{
			// Entries are matched by both category and name, so the same acb used under two
			// categories gets two entries.
			CUESHEET_CATEGORY cuesheet_category = cnvCueSheetCategory(category);
			CueSheetInfo cuesheet_info = m_cuesheetinfo_list.Where<CueSheetInfo>(info => info.category == cuesheet_category).FirstOrDefault(info => info.name == acb_file_name);
			if (cuesheet_info == null)
			{
				string awb_file_name = String.Format(AWB_NAME_FORMAT, id.ToString());
				// An AWB with the same id is attached when the binder has one; otherwise the sheet
				// is loaded from the ACB alone.
				if (m_sound_binder.GetFileSize(awb_file_name) != -1)
				{
					CriAtom.AddCueSheet(acb_file_name, acb_file_name, awb_file_name, m_sound_binder);
				}
				else
				{
					CriAtom.AddCueSheet(acb_file_name, acb_file_name, null, m_sound_binder);
				}
				// A new entry starts at play_count 1, counting this play. For example, two
				// overlapping plays of id 200 leave "200.acb" at 2, and it is removed from CriAtom
				// only after both are released.
				m_cuesheetinfo_list.Add(new CueSheetInfo() { name = acb_file_name, category = cuesheet_category });
			}
			else
			{
				cuesheet_info.play_count++;
			}
		}
		else
		{
			releaseSound(new_sound_data);
			Dbg.LogWarning("playSound2D : error! not found cuesheet=" + acb_file_name);
			return null;
		}

		// ACBを取得.
		CriAtomExAcb acb = CriAtom.GetAcb(acb_file_name);
		// Releasing on this path also undoes the count added just above, which can remove the
		// sheet again.
		if (acb == null)
		{
			releaseSound(new_sound_data);
			Dbg.LogWarning("playSound2D : error! not found cuesheet=" + acb_file_name);
			return null;
		}

		// 再生.
		new_sound_data.player.SetCue(acb, id);
		new_sound_data.player.SetVoicePriority(priority);
		new_sound_data.playback = new_sound_data.player.Start();
		// The status is checked right after Start. On Error the player and the cue sheet count are
		// released, as on the paths above.
		if (new_sound_data.player.GetStatus() == CriAtomExPlayer.Status.Error)
		{
			releaseSound(new_sound_data);
			Dbg.LogWarning("playSound2D : error! play category=" + category + " id=" + id);
			return null;
		}

		// BGM以外は管理対象.
		if (category != Sound.SOUND_CATEGORY.BGM)
		{
			// BGM stays out of this list because m_bgm_data holds it. Every other sound is updated
			// and released by LateUpdate.
			m_sound_data_list.Add(new_sound_data);
		}

		return new_sound_data;
	}

	/**
	 * 3D音声を再生する.
	 *
	 * @note   処理成功時、playerは objを Destory()すれば破棄される.
	 *
	 * @param [in]     category カテゴリ.
	 * @param [in]     id       音声のID.
	 * @param [in]     obj      再生に使用するギミックオブジェクト.
	 */
	private SoundData3D playSound3D(Sound.SOUND_CATEGORY category, int id, GameObject obj, float vol = 1.0f)
	{
		if (obj == null)
		{
			Dbg.LogWarning("playSound3D : error! null obj");
			return null;
		}

		switch (category)
		{
			case Sound.SOUND_CATEGORY.SE3D:
			case Sound.SOUND_CATEGORY.VOICE3D:
				SoundData3D new_sound_data = new SoundData3D();
				new_sound_data.id = id;
				new_sound_data.category = category;
				// The source is added to obj and the data is tracked in m_sound_data_list, so
				// LateUpdate updates and releases it like a 2D sound.
				new_sound_data.source = obj.gameObject.AddComponent<CriAtomSource>();
				new_sound_data.source.volume = vol;
				new_sound_data.source.Play(id);
				if (new_sound_data.source.status == CriAtomSource.Status.Error)
				{
					releaseSound(new_sound_data);
					Dbg.LogWarning("playSound3D : error! play category=" + category + " id=" + id);
					return null;
				}

				// 管理対象.
				m_sound_data_list.Add(new_sound_data);

				return new_sound_data;
			default:
				Dbg.LogWarning("playSound3D : error! unsupported category category=" + category);
				return null;
		}
	}

	/**
	 * 3D音声を再生する.
	 *
	 * @note Obsolute : 一時的にそののヤクで座標を指定して音を鳴らすオブジェクトを生成した物であり、使用しないことを強く推奨する.
	 *
	 * @param [in]     category カテゴリ.
	 * @param [in]     id       音声のID.
	 * @param [in]     pos      再生座標.
	 */
	private SoundData3D playSound3D(Sound.SOUND_CATEGORY category, int id, Vector3 pos, float vol = 1.0f)
	{
		// The temporary object is destroyed only when playback fails; on success it stays in the
		// scene carrying the source.
		GameObject obj = new GameObject();
		obj.transform.localPosition = pos;
		SoundData3D sound_data = playSound3D(category, id, obj, vol);
		if (sound_data == null)
		{
			Destroy(obj);
			return null;
		}
		return sound_data;
	}

	/**
	 * サウンドデータを解放する.
	 *
	 * @param [in]     sound_data
	 */
	private void releaseSound(SoundDataBase sound_data)
	{
		// Finds the entry by category and play_acb_name and decrements its count. At 0 or below,
		// the sheet is removed from CriAtom and from the list. The sound itself is released in
		// every case.
		CUESHEET_CATEGORY cuesheet_category = cnvCueSheetCategory(sound_data.category);
		CueSheetInfo cue_sheet = m_cuesheetinfo_list.Where<CueSheetInfo>(info => info.category == cuesheet_category).FirstOrDefault(info => info.name == sound_data.play_acb_name);
		if (cue_sheet != null)
		{
			cue_sheet.play_count--;
			if (cue_sheet.play_count <= 0)
			{
				CriAtom.RemoveCueSheet(cue_sheet.name);
				m_cuesheetinfo_list.Remove(cue_sheet);
			}
		}
		sound_data.release();
	}

	private CUESHEET_CATEGORY cnvCueSheetCategory(Sound.SOUND_CATEGORY category)
	{
		// JINGLE and any category not listed fall to the BGM default, so jingle cue sheets are
		// counted under BGM.
		CUESHEET_CATEGORY cuesheet_category = CUESHEET_CATEGORY.BGM;
		switch (category)
		{
			case Sound.SOUND_CATEGORY.BGM: cuesheet_category = CUESHEET_CATEGORY.BGM; break;
			case Sound.SOUND_CATEGORY.SE:
			case Sound.SOUND_CATEGORY.SE3D: cuesheet_category = CUESHEET_CATEGORY.SE; break;
			case Sound.SOUND_CATEGORY.VOICE:
			case Sound.SOUND_CATEGORY.VOICE3D: cuesheet_category = CUESHEET_CATEGORY.VOICE; break;
		}
		return cuesheet_category;
	}

	private CUESHEET_CATEGORY cnvCueSheetCategory(CpkFileType category)
	{
		// Maps CSV file types to the three volume categories; any type not listed defaults to BGM.
		CUESHEET_CATEGORY cuesheet_category = CUESHEET_CATEGORY.BGM;

		switch (category)
		{
			case CpkFileType.BGM:
			case CpkFileType.EASY_BGM:
			case CpkFileType.STORY_BGM:
			case CpkFileType.EVENT_BGM:
				cuesheet_category = CUESHEET_CATEGORY.BGM;
				break;

			case CpkFileType.BUILT_IN_SE:
			case CpkFileType.SE:
			case CpkFileType.EASY_SE:
			case CpkFileType.STORY_SE:
			case CpkFileType.EVENT_SE:
				cuesheet_category = CUESHEET_CATEGORY.SE;
				break;

			case CpkFileType.EASY_BATTLE_VOICE:
			case CpkFileType.EASY_TEAMBATTLE_VOICE:
			case CpkFileType.EASY_NAVI_VOICE:
			case CpkFileType.BATTLE_VOICE:
			case CpkFileType.TEAMBATTLE_VOICE:
			case CpkFileType.CARD_VOICE:
			case CpkFileType.NAVI_VOICE:
			case CpkFileType.STORY_VOICE:
			case CpkFileType.EVENT_VOICE:
				cuesheet_category = CUESHEET_CATEGORY.VOICE;
				break;
		}

		return cuesheet_category;
	}

	private List<string> getInitialBindCpkList(DOWNLOAD_SOUND_MODE download_mode)
	{
		// Empty when the CSV is not loaded. Otherwise "CueSheet_First.cpk" plus the BGM and SE
		// archives of the mode, using the EASY types for EASY, NULL or any other value.
		List<string> file_name_list = new List<string>();
		CpkFileDataContainer container = TSingleton<CpkFileDataContainer>.getInstance;
		if (container.initialized == false)
		{
			return file_name_list;
		}

		file_name_list.Add("CueSheet_First.cpk");

		List<CpkFileCsvData> datalist = new List<CpkFileCsvData>();
		switch (download_mode)
		{
			case DOWNLOAD_SOUND_MODE.ALL:
				datalist.AddRange(container.getCpkFileList(CpkFileType.BGM));
				datalist.AddRange(container.getCpkFileList(CpkFileType.SE));
				break;
			case DOWNLOAD_SOUND_MODE.EASY:
			default:
				datalist.AddRange(container.getCpkFileList(CpkFileType.EASY_BGM));
				datalist.AddRange(container.getCpkFileList(CpkFileType.EASY_SE));
				break;
		}

		foreach (var data in datalist)
		{
			file_name_list.Add(data.cpk_name);
		}
		return file_name_list;
	}

	private void onDownloadErrorCallback(string error_txt)
	{
		// Any download error ends the chain: the handler detaches itself and initialize rebinds
		// whatever is already installed.
		TSingleton<DownloadMgr>.Instance.m_download_error_callback -= onDownloadErrorCallback;
		initialize();
	}

	public void deleteAllCpkFile()
	{
		// finalize runs first, so everything is unbound and the binder disposed before the files
		// are deleted. initialize then recreates the empty directory.
		finalize();
		if (System.IO.Directory.Exists(CPKAssetbundleConst.cpk_install_directory))
		{
			System.IO.Directory.Delete(CPKAssetbundleConst.cpk_install_directory, true);
		}
		initialize();
	}

	/**
	 * キューシートの情報.
	 */
	private class CueSheetInfo
	{
		public string name;
		public string stream_name;
		public CUESHEET_CATEGORY category;
		/// <summary>
		/// Starts at 1 so the play that created the entry is counted. playSound2D increments it and
		/// releaseSound decrements it.
		/// </summary>
		public int play_count = 1;
	}

	/**
	 * BGM情報.
	 */
	private enum BGM_KIND
	{
		/// <summary>
		/// Indexes m_bgm_data: CURRENT is the playing track and LAST the one fading out.
		/// sizeof_BGM_KIND gives the slot count, 2.
		/// </summary>
		CURRENT = 0,
		LAST,

		sizeof_BGM_KIND
	};

	/**
	 * キューシートのカテゴリ.
	 */
	private enum CUESHEET_CATEGORY
	{
		BGM = 0,
		SE,
		VOICE,

		/// <summary>
		/// Equals 3, which setCategoryVolume also uses as the CATEGORY_NAME index of "JINGLE".
		/// </summary>
		sizeof_CUESHEET_CATEGORY
	};

	// 音量系関係.
	const float MIN_VOL = 0.0f;
	/// <summary>
	/// Every category volume is clamped to MIN_VOL..MAX_VOL after the user level is multiplied by
	/// the matching MASTER_ value.
	/// </summary>
	const float MAX_VOL = 1.0f;
	const float MASTER_BGM_VOL = 0.8f;
	const float MASTER_SE_VOL = 0.8f;
	const float MASTER_VOICE_VOL = 1.0f;

	// 優先度.
	const int BGM_PRIORITY = 10;
	const int VOICE_PRIORITY = 5;
	const int SE_PRIORITY = 0;// 0がデフォルト

	private bool m_initialized = false;
	private DOWNLOAD_SOUND_MODE m_download_mode;
	/// <summary>
	/// Starts as FAILED, so isStandBy is true before the first initialize.
	/// </summary>
	private LOAD_STATUS m_load_status = LOAD_STATUS.FAILED;
	private float m_last_time = 0.0f;
	private int m_bgm_id = -1;
	/// <summary>
	/// Two slots, indexed by BGM_KIND.
	/// </summary>
	private SoundData2D[] m_bgm_data = new SoundData2D[(int)BGM_KIND.sizeof_BGM_KIND];
	private List<SoundDataBase> m_sound_data_list = new List<SoundDataBase>();
	/// <summary>
	/// The master BGM factor. playJingle lowers it, LateUpdate restores it, and setCategoryVolume
	/// multiplies it into the BGM volume.
	/// </summary>
	private Lerp m_bgm_master_vol;
	private float m_bgm_vol = 1.0f;
	private float m_se_vol = 1.0f;
	private float m_voice_vol = 1.0f;
	private List<CueSheetInfo> m_cuesheetinfo_list = new List<CueSheetInfo>();

	private CriFsBinder m_sound_binder;
	/// <summary>
	/// At most one bind is in flight; the field is null when idle.
	/// </summary>
	private CriFsBindRequest m_bind_request;
	/// <summary>
	/// Full paths waiting to be bound. Each is checked for duplicates before it is enqueued.
	/// </summary>
	private Queue<string> m_bind_request_queue = new Queue<string>();
	private List<BindInfo> m_bind_info_list = new List<BindInfo>();

	private bool m_is_update_patch_list = true;

	/// <summary>
	/// OnLoadPatchInfoFile clears this after calling it.
	/// </summary>
	public Action m_confirm_download_cpk_num_callback;

	/// <summary>
	/// Every caller whose bind was queued is added here, and all of them run once when the queue
	/// empties.
	/// </summary>
	private Action m_bind_complete_callback;

	private class BindInfo
	{
		public string name;//CriFsBindRequestにバインドしたファイル名が残らないので片側で覚えておきます
		public uint id;
	}

	/// <summary>
	/// Indexed by CUESHEET_CATEGORY. The fourth name is reached only through
	/// sizeof_CUESHEET_CATEGORY.
	/// </summary>
	private static readonly string[] CATEGORY_NAME = {
		"BGM",
		"SE",
		"VOICE",
		"JINGLE",
	};

	public static readonly string CPK_INSTALL_DIRECTORY = "CPK";
	/// <summary>
	/// Zero-padded to four digits, for example 12 gives "cv_ep0012.cpk".
	/// </summary>
	public static readonly string STORY_VOICE_FILE_NAME_FORMAT = "cv_ep{0:d4}.cpk";
	public static readonly string ARTHUR_VOICE_FILE_NAME_FORMAT = "cv_arthur_{0:d3}.cpk";
	/// <summary>
	/// An id of 1001 becomes "1001.acb" and, with the format below, "1001.awb".
	/// </summary>
	private static readonly string ACB_NAME_FORMAT = "{0}.acb";
	private static readonly string AWB_NAME_FORMAT = "{0}.awb";

	/// <summary>
	/// ダウンロードモード
	/// </summary>
	public enum DOWNLOAD_SOUND_MODE
	{
		/// <summary>
		/// NULL is 0, the value read when no mode was ever saved.
		/// </summary>
		NULL,
		EASY,
		ALL,
	}

	public enum LOAD_STATUS
	{
		/// <summary>
		/// FAILED is the initial value. DOWNLOAD and BIND_CPK make is_busy true.
		/// </summary>
		FAILED,
		DOWNLOAD,
		BIND_CPK,
		FINISH,
	}

	public enum DOWNLOAD_VOICE_STATUS
	{
		UN_DOWNLOAD,
		DOWNLOADED,
		UNKNOWN_FILE,
	}
}

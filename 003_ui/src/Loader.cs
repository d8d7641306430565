/*
 * Downloads patch bundles named in a remote patch list, installs them under the persistent patch
 * folder, and loads assets from in-memory caches, from those bundles, or from Resources.
 * download_Patch fetches the list text. setupPatchRequest compares each row's version with
 * m_versions and builds m_patch_req, and the per-file download callbacks install the data and
 * update m_versions, m_ab_encode, m_ab_pack and the two file/bundle tables, which writeTableText
 * saves with backups. getFile and getFileAsync convert the path, answer from m_cache or
 * m_remain_cache, or join a request already under way; otherwise they create a LoadRequest whose
 * post step fills the cache and runs every callback. Install failures set m_notify_install_error,
 * and Update handles it on a later frame by releasing downloads, showing an error dialog and
 * calling finalize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.IO;
using System.Text.RegularExpressions;
using chr;
using UnityEngine;

/// <summary>
/// Reached through the static getInstance, which keeps one shared instance in m_instance; the path
/// constants are static, while the tables, caches and download state belong to that instance.
/// </summary>
public class Loader : MonoBehaviour
{
	/// <summary>
	/// Receives the loaded object, or null when no cache, bundle or Resources entry gave one,
	/// together with the converted path that also serves as the cache key.
	/// </summary>
	public delegate void onComplete (UnityEngine.Object obj, string path);
	public delegate void onCompleteBundle (AssetBundle ab, string name);

	/// <summary>
	/// Receives every loaded object of a MultiLoader, keyed by the converted path of each file.
	/// </summary>
	public delegate void onCompleteAll (System.Collections.Generic.Dictionary<string, UnityEngine.Object> files);
	/// <summary>
	/// Receives the number of files queued for one patch number after the patch list has been
	/// compared with m_versions.
	/// </summary>
	public delegate void onRequestCount (int req_ct);
	/// <summary>
	/// Set when a download fails. Update consumes it on its next run and turns any Error state back
	/// to None, so isDLFailed stays true for at least that long.
	/// </summary>
	private bool m_loader_reset = false;

	// ログ
	private static bool m_log_on = false;
	private static bool m_log_warning_on = true;
	private static bool m_log_error_on = true;
	private bool m_is_getfile_log = false;

	#region // default member
	private bool m_initialized = false;
	private bool m_is_dl_allcomplete = false;
	/// <summary>
	/// Raised by any failed install or table write, including from coroutines and download
	/// callbacks. While it is set, writeTableText writes nothing and installPatch2 returns at once;
	/// Update clears it after showing the error.
	/// </summary>
	private bool m_notify_install_error = false;
	public bool m_is_install_error = false;
	/// <summary>
	/// Set only when an exception message contains DISK_FULL; Update uses it to choose between the
	/// no-space and the file-write error text.
	/// </summary>
	private bool m_is_disk_full = false;

	private const string DISK_FULL = "Disk full.";

	// テーブル
	private Dictionary<string, string> m_tbl_file2ab;				// ファイル名 -> AB名 変換テーブル
	private Dictionary<string, UnityEngine.Object> m_cache;			// ロードキャッシュ
	private Dictionary<string, UnityEngine.Object> m_remain_cache;	// ロードキャッシュ(シーン内常駐)

	private Dictionary<string, AssetBundle> m_ab_cache;					// AssetBundle キャッシュ
	private Dictionary<string, AssetBundle> m_ab_remain_cache;			// AssetBundle キャッシュ(シーン内常駐)

	/// <summary>
	/// Inverse of m_tbl_file2ab: bundle name to the file keys it holds. Install code drops a file's
	/// entry only when it still points at the bundle being replaced, so files that have moved to
	/// another bundle keep their mapping.
	/// </summary>
	private Dictionary<string, List<string>> m_tbl_ab2file;	// AB名 -> ファイル名一覧 変換テーブル
	private Dictionary<string, PatchInfo> m_patch_list;		// パッチリスト

	/// <summary>
	/// Keyed like m_versions, by the bundle's file name. _write_version_list indexes both this and
	/// m_ab_pack for every version key, so all three must gain and lose keys together.
	/// </summary>
	private Dictionary<string, bool> m_ab_encode;				// ABが暗号化されているか
	private Dictionary<string, bool> m_ab_pack;					// ABが連結化されているか

	// カウント
	public int m_req_count;					// ロードリクエスト数
	public int m_total_count;				// ロードリクエスト総数

	private bool m_is_detail_log = false;
	#endregion

	#region // local member
	/// <summary>
	/// Raw patch list text. It is kept after a successful list download, and since
	/// m_patch_list_state stays Done, the next download_Patch reuses it instead of fetching the
	/// list again.
	/// </summary>
	private string m_patch_text_container;
	/// <summary>
	/// For each patch number, download URL to the PatchInfo of every file whose listed version is
	/// newer than the installed one.
	/// </summary>
	private Dictionary<PATCH_NUMBER,Dictionary<string,PatchInfo>> m_patch_req;
	private List<CriFsRequest> m_request_list;
	private onRequestCount m_request_count_callback = null;
	/// <summary>
	/// When supplied, this receives the completion action and decides when to run it; otherwise
	/// _downloadPatchData starts DownloadMgr itself only when nothing was queued.
	/// </summary>
	private Action<Action> m_request_callback = null;
	public Action download_complete_cb = null;
	#endregion
	
	public event Action<string> m_install_error_callback;

	/// <summary>
	/// Installed version per bundle file name, read from and written to version.txt; a missing key
	/// makes the next patch list comparison queue that bundle again.
	/// </summary>
	private Dictionary<string, int> m_versions;

	/// <summary>
	/// PATCH_URL is built from the empty sub_domain, so after any assignment it is the relative
	/// "Android/AssetBundles/" and the assigned value plays no part.
	/// </summary>
	public string PatchURL {
		set {
			string sub_domain=string.Empty;
			PATCH_URL = Path.Combine(sub_domain, "Android/AssetBundles/");
		}
	}
	private static string PATCH_URL = string.Empty;
	private static string PATCH_DATA_DIR = "Master/data";
	private static string PATCH_LIST_PATH = "Master/tables/patch.txt";

	/// <summary>
	/// Ends with "/", so the table paths here and the install paths elsewhere are formed by plain
	/// concatenation.
	/// </summary>
	public static string PATCH_LOCATION = UnityEngine.Application.persistentDataPath + "/patch/";
	private static string LOCAL_VER_PATH = PATCH_LOCATION + "version.txt";
	private static string LOCAL_VER_BAK_PATH = PATCH_LOCATION + "version.bak";
	private static string AB_TABLE_PATH = PATCH_LOCATION + "ab_table.dat";
	private static string AB_TABLE_BAK_PATH = PATCH_LOCATION + "ab_table.bak";

	// フォルダの順番によってうまくパス取得できないので正規表現にしておく
	private static Regex REG_RESOURCE = new Regex(".*(resources\\/)([\\w\\s]+\\/)*([\\w\\s]+)(\\.[\\w\\d]+)?", RegexOptions.IgnoreCase);

	private static Loader m_instance = null;

	/// <summary>
	/// Create requests made from memory that stay listed when their LoadRequest was removed
	/// mid-load or the bundle came back null; a later async poststart for the same file path reuses
	/// the entry instead of reading the file again.
	/// </summary>
	private List<AssetBundleRunnningRequest> m_running_request = new List<AssetBundleRunnningRequest>();
	public class AssetBundleRunnningRequest
	{
		public string path;
		public AssetBundleCreateRequest running_req;
		public int wait_ct;
		
		public AssetBundleRunnningRequest(string set_path, AssetBundleCreateRequest set_running_req)
		{
			path = set_path;
			running_req = set_running_req;
			wait_ct = 0;
		}
	}

	// loader stateful status
	private bool m_is_done = true;

	private struct LoadRequestContainer
	{
		public LoadRequest m_request;
		public object m_object;

		public LoadRequestContainer(LoadRequest set_request, object set_obj)
		{
			m_request = set_request;
			m_object = set_obj;
		}
		public string path {
			get { return m_request.get_path; }
		}
	}
	private List<LoadRequest> m_loading = new List<LoadRequest>();
	private List<LoadRequest> m_load_request_list = new List<LoadRequest>();		// Loaderがファイル読み込みしているリクエスト一覧

	/// <summary>
	/// Extensions that stay part of a key. getFileName and omitExtention keep these and strip any
	/// other, so "a/b.json" stays as it is while "a/b.prefab" becomes "a/b".
	/// </summary>
	private string[] convertExtension = new string[] {
		".cfg",
		".exp",
		".json",
		".mtn",
		".moc",
		AssetBundleDef.CSVTABLE_EXTENSION,
	};

	/// <summary>
	/// Resolves the bundle that holds a file and drops its version so the next patch list
	/// comparison queues it again. A path missing from the table but containing the effect folder
	/// name maps to the shared effect bundle; tables are rewritten only when a version was actually
	/// removed.
	/// </summary>
	public void removeVersionInfo(string file_path)
	{
		string ab_name = file_path;
		string effect_name = "04_Effect_Assets";
		if (m_tbl_file2ab != null && m_tbl_file2ab.ContainsKey(file_path)) {
			ab_name = m_tbl_file2ab[file_path];
		} else if (ab_name.Contains(effect_name)) {
			ab_name = effect_name;
		}
		if (m_versions.ContainsKey(ab_name)) {
			m_versions.Remove(ab_name);
			writeTableText();
			UnityEngine.Debug.LogError("Remove Version: " + ab_name);
		}
	}

	public bool isBusy {
		get {
			bool rt = isDownloading || isLoading;

			return rt;
			
		}
	}

	/// <summary>
	/// m_is_done turns false as soon as the list download starts and true when the last queued file
	/// finishes or a failure resets it; download_Patch refuses new requests while this is true.
	/// </summary>
	public bool isDownloading {
		get {
			bool rt = (m_req_count > 0)
				|| !m_is_done
				;

			return rt;
		}
	}

	public bool isLoading {
		get {
			bool rt = m_load_request_list != null && m_load_request_list.Count > 0;
			return rt;
		}
	}

	public bool isDLComplete {
		get { return m_is_dl_allcomplete; }
	}

	/// <summary>
	/// True from the first failure until Update handles m_loader_reset, or until _error_rest or
	/// requestPatchList resets the overall state.
	/// </summary>
	public bool isDLFailed {
		get { return m_patch_overall_state == DownLoadState.Error; }
	}

	public bool is_install_error {
		get { return m_is_install_error; }
		set { m_is_install_error = value; }
	}

	public Dictionary<string, List<string>> tbl_ab2file {
		get { return m_tbl_ab2file; }
	}

	public Dictionary<string, string> tbl_file2ab {
		get { return m_tbl_file2ab; }
	}

	public Dictionary<string, bool> ab_encode {
		get { return m_ab_encode; }
	}

	public Dictionary<string, bool> ab_pack {
		get { return m_ab_pack; }
	}

	public bool is_initialized {
		get { return m_initialized; }
	}

	/// <summary>
	/// setupPatchRequest skips rows whose priority column exceeds this value: ZERO keeps rows of
	/// priority 0 or less, ALL keeps rows of priority 1 or less, and READY keeps only rows of
	/// priority -1 or less.
	/// </summary>
	public enum PATCH_NUMBER : int {
		READY = -1,
		ZERO = 0,
		ALL = 1,
	}
	/// <summary>
	/// One parsed row of the patch list; dl_priority stays 1 when the row has no priority column.
	/// </summary>
	public class PatchInfo {
		public int ver = 0;
		public bool keep = false;
		public bool encode = false;
		public bool pack = false;
		public bool header = false;
		public ulong crc = 0;
		public bool del = false;
		public int dl_priority = 1;		// default ALL download
	}

	private enum DownLoadState {
		Busy,
		Done,
		Stop,
		Wait,
		Error,
		None,
	}
	/// <summary>
	/// Done means the list text is held in m_patch_text_container and _downloadPatchList goes
	/// straight to requestPatch; Busy blocks a second list request; refleshDwondloadState and
	/// finalize set it back to None.
	/// </summary>
	private DownLoadState m_patch_list_state = DownLoadState.None;
	private DownLoadState m_patch_data_state = DownLoadState.None;

	private DownLoadState m_patch_overall_state = DownLoadState.None;

	/// <summary>
	/// Any path containing one of these substrings is loaded from Resources by poststart, skipping
	/// every bundle. Example: "03_UI_Assets/Font/Main" matches the Font entry.
	/// </summary>
	private string[] m_force_resources = new string[] {
		"03_UI_Assets/Dbg",
		"03_UI_Assets/Font",
		"03_UI_Assets/Cmn/Cmn_Belt",
		"03_UI_Assets/Cmn/Cmn_Connect",
		"03_UI_Assets/Cmn/Cmn_DownloadBar",
		"03_UI_Assets/Cmn/Cmn_Window01",
		"03_UI_Assets/Cmn/Cmn_Window02",
		"03_UI_Assets/Cmn/Cmn_WindowWebView",
		"03_UI_Assets/Loading/Loading_Load01",
	};
	/// <summary>
	/// Compared with the whole file name of an effect path, not as a substring, so "ef_Cmn_Tap"
	/// matches while "ef_Cmn_Tap2" does not.
	/// </summary>
	private string[] m_force_effect_resources = new string[] {
		"ef_Cmn_Button",
		"ef_Cmn_Slide",
		"ef_Cmn_Tap",
	};

#region // Object's Public Methods
	/// <summary>
	/// getInstance sets m_instance before it calls initialize, so the null check inside initialize
	/// does not call back into getInstance. After finalize clears m_instance, the next call builds
	/// and initializes again.
	/// </summary>
	public static Loader getInstance()
	{
	    if (m_instance == null) {
			m_instance = ServiceLocator<Loader>.Instance;
			m_instance.initialize();
		}
		return m_instance;
	}
	
	/// <summary>
	/// Install errors are raised from download callbacks and coroutines; handling them here keeps
	/// the teardown in a single place. Order: release DownloadMgr, notify listeners, reset download
	/// state, open the dialog, and in finally always finalize and clear the flags, even if an
	/// earlier step throws.
	/// </summary>
	public void Update()
	{
		if( m_notify_install_error ){
			try{
				UnityEngine.Debug.LogWarning("Install Failed --- Start");
				DownloadMgr dl_mgr = TSingleton<DownloadMgr>.getInstance;
				if(dl_mgr != null){
					UnityEngine.Debug.LogWarning("Install Failed --- DownloadMgr Release");
					dl_mgr.release();
				}

				if(m_install_error_callback != null){
					m_install_error_callback("patch_install_failed !!");
					// Cleared after firing, so each registered handler is notified at most once.
					m_install_error_callback = null;
				}
				refleshDwondloadState();

				string msg = m_is_disk_full
					?	StrTable.convTag(StrTable.getString(
								StrTable.MAIN_ID.PROTO_ERR, 0, (int)StrTable.PROTOERR_ID.NO_DATASIZE))
					:	StrTable.convTag(StrTable.getString(
								StrTable.MAIN_ID.PROTO_ERR, 0, (int)StrTable.PROTOERR_ID.FILE_WRITE));
				StartCoroutine(openErrorDialog(msg));

			}catch(Exception e){
				UnityEngine.Debug.LogError(e.Message + ": " + MethodBase.GetCurrentMethod().Name);
			}finally{
				finalize();
				m_notify_install_error = false;
				m_is_disk_full = false;
			}
		}

		// Runs after the error block in the same frame, so when refleshDwondloadState has just set
		// Error, that Error is cleared here right away.
		if( m_loader_reset ) {
			m_loader_reset = false;

			if(m_patch_overall_state == DownLoadState.Error) {
				m_patch_overall_state = DownLoadState.None;
			}

			if(m_patch_list_state == DownLoadState.Error) {
				m_patch_list_state = DownLoadState.None;
			}

			if(m_patch_data_state == DownLoadState.Error) {
				m_patch_data_state = DownLoadState.None;
			}
		}
	}
	/// <summary>
	/// Manual clear local cache
	/// </summary>
	public static void deleteLocalCache()
	{
		// DOWNLOAD CACHE
		if (System.IO.Directory.Exists(PATCH_LOCATION)) {
			System.IO.Directory.Delete(PATCH_LOCATION, true);
		}
	}

	/// <summary>
	/// Initialize loader state & local table read
	/// </summary>
	public bool initialize()
	{
		try{
			if( m_instance == null ){
				m_instance = getInstance();
			}
			if(m_initialized) {
				return true;
			}

			if(m_loading == null)
				m_loading = new List<LoadRequest>();

			// DOWNLOAD CACHE
			if (!System.IO.Directory.Exists(PATCH_LOCATION)) {
				System.IO.Directory.CreateDirectory(PATCH_LOCATION);
			}
			if (m_cache == null) {
				m_cache = new Dictionary<string, UnityEngine.Object>();
			}
			if (m_remain_cache == null) {
				m_remain_cache = new Dictionary<string, UnityEngine.Object>();
			}
			if (m_ab_cache == null) {
				m_ab_cache = new Dictionary<string, AssetBundle>();
			}
			if (m_ab_remain_cache == null) {
				m_ab_remain_cache = new Dictionary<string, AssetBundle>();
			}
			if (m_patch_req == null) {
				m_patch_req = new Dictionary<PATCH_NUMBER, Dictionary<string,PatchInfo>>();
			}
			if (m_patch_text_container == null) {
				m_patch_text_container = string.Empty;
			}
			if (m_request_list == null) {
				m_request_list = new List<CriFsRequest>();
			}
			m_is_dl_allcomplete = false;
			m_notify_install_error = false;
			m_is_disk_full = false;
			if(m_patch_list == null) {
				m_patch_list = new Dictionary<string, PatchInfo>();
			}

			readTableText();

			m_initialized = true;
		}catch(Exception e){
			UnityEngine.Debug.LogError("Loader Initialize Failed !!  " + e.Message);
			m_initialized = false;
			return false;
		}
		return true;
	}

	public void _error_rest()
	{
		m_patch_list_state = DownLoadState.None;
		m_patch_data_state = DownLoadState.None;
		m_patch_overall_state = DownLoadState.None;
	}

	/// <summary>
	/// Write ab_table & version list
	/// </summary>
	public bool writeTableText()
	{
		bool isSuccess = false;

		if(m_notify_install_error) {
			return false;
		}

		try {
			// DOWNLOAD CACHE
			if (!System.IO.Directory.Exists(PATCH_LOCATION)) {
				System.IO.Directory.CreateDirectory(PATCH_LOCATION);
			}
			if( _write_ab_table(AB_TABLE_PATH) && _write_version_list(LOCAL_VER_PATH) ){
				isSuccess = true;
			}
			if(isSuccess)
			{
				File.Copy( AB_TABLE_PATH, AB_TABLE_BAK_PATH, true);
				File.Copy( LOCAL_VER_PATH, LOCAL_VER_BAK_PATH, true);
			}
		}catch(Exception e) {

			UnityEngine.Debug.LogError("writeTableText Failed: " + e.Message);
			if(e.Message.Contains(DISK_FULL)) {
				m_is_disk_full = true;
			}
			m_notify_install_error = true;
			m_is_install_error = true;

			return false;
		}
		return isSuccess;
	}

	/// <summary>
	/// Read ab_table & version list
	/// </summary>
	public bool readTableText()
	{
		bool isSuccess = true;

		if(!_read_ab_table( AB_TABLE_PATH )) {
			isSuccess = false;
		}
		if(!_read_version_list( LOCAL_VER_PATH )) {
			isSuccess = false;
		}
		if(!isSuccess) {
			Dbg.LogWarning("Start Backup Table Read: ");
			// Short-circuit order: the version backup is read only after the table backup has been
			// read successfully.
			if(File.Exists(AB_TABLE_BAK_PATH) &&(_read_ab_table(AB_TABLE_BAK_PATH))
					&& File.Exists(LOCAL_VER_BAK_PATH) && (_read_version_list(LOCAL_VER_BAK_PATH))
			) {
				isSuccess = true;
			}
			if(isSuccess) { // remake from backup
				try{
					File.Copy( AB_TABLE_BAK_PATH, AB_TABLE_PATH, true );
					File.Copy( LOCAL_VER_BAK_PATH, LOCAL_VER_PATH, true );

				}catch(Exception e){
					Dbg.LogError("Failed Remake Tables from Backup : " + e.Message);
					eraseVersions();
					return false;
				}
			}else{	// if backup is illegal !!
					eraseVersions();
			}
		}

		return isSuccess;
	}
	/// <summary>
	/// Deletes the PlayerPrefs keys and both version files; ab_table.dat and its backup stay on
	/// disk, and the in-memory tables are left as they are.
	/// </summary>
	public void eraseVersions()
	{
		PlayerPrefs.DeleteKey( AES2.EncryptRJ256( "init_dl_complete" ));
		PlayerPrefs.DeleteKey( "intro_main_step" );
		if(m_versions != null) {
			m_versions.Clear();
		}
		if(File.Exists( LOCAL_VER_PATH )) {
			LogWarning("LOCAL_VER_PATH Delete --- ");
			File.Delete( LOCAL_VER_PATH );
		}
		if(File.Exists( LOCAL_VER_BAK_PATH )) {
			LogWarning("LOCAL_VER_BAK_PATH Delete --- ");
			File.Delete( LOCAL_VER_BAK_PATH );
		}
	}

	/// <summary>
	/// Loader system refresh
	/// warning:  !! Please do not release loader while in initialization !!
	/// </summary>
	public void refleshDwondloadState()
	{
		m_patch_overall_state = DownLoadState.Error;
		m_patch_list_state = DownLoadState.None;
		m_loader_reset = true;

		m_patch_text_container = string.Empty;
		m_req_count = 0;
		m_total_count = 0;
		m_is_done = true;
		clearFsRequestAll();
	}

	/// <summary>
	/// Saves the tables only on the home scene or before the initial download has been flagged
	/// complete in PlayerPrefs.
	/// </summary>
	public void quit_save_table()
	{
		var inst_ssm = TSingleton<scene.SimpleSceneMgr>.getInstance;
		if(TSingleton<scene.SimpleSceneMgr>.getInstance != null){
			if(inst_ssm.now_scene_id == (int)scene.SCENE_ID.SCENE_HOME 
				|| PlayerPrefs.GetInt(AES2.EncryptRJ256( "init_dl_complete" ), 0) != 1
			) {
				Dbg.Log("write_table from quit_save");
				writeTableText();
			}
		}
	}

	/// <summary>
	/// Loader finalize
	/// </summary>
	public void finalize()
	{
		if(!m_initialized) {
			Dbg.Log("Loader finalize already !!");
			return;
		}
		UnityEngine.Debug.Log("Loader finalize start !!");
		try{

			quit_save_table();

		}finally{
			if (m_tbl_file2ab != null) {
				m_tbl_file2ab.Clear();
				m_tbl_file2ab = null;
			}
			if (m_tbl_ab2file != null) {
				m_tbl_ab2file.Clear();
				m_tbl_ab2file = null;
			}
			if (m_patch_list != null) {
				m_patch_list.Clear();
				m_patch_list = null;
			}
			if (m_loading != null) {
				m_loading.Clear();
				m_loading = null;
			}
			if (m_patch_req != null) {
				foreach( Loader.PATCH_NUMBER pn in m_patch_req.Keys )
				{
					m_patch_req[pn].Clear();
				}
				m_patch_req.Clear();
			}
			m_patch_req = null;
			if (!string.IsNullOrEmpty(m_patch_text_container)) {
				m_patch_text_container = string.Empty;
			}
			clearRemainAsssetbundle();
			clearAllCache();
			clearFsRequestAll();

			m_initialized = false;
			m_instance = null;
			m_is_done = true;
			m_patch_list_state = DownLoadState.None;
		}
	}
 #endregion

#region // Local Public Methods
	public Dictionary<PATCH_NUMBER, Dictionary<string,PatchInfo>> Patch_Request {
		get { return m_patch_req; }
	}
	/// <summary>
	/// When the settings switch off patch download, only the completion flag is set. The callbacks
	/// are stored before the list request because setupPatchRequest and _downloadPatchData consume
	/// and clear them.
	/// </summary>
	public void download_Patch(PATCH_NUMBER pn=PATCH_NUMBER.ALL, onRequestCount rc=null, Action<Action>rb=null)
	{
		if(!TSingleton<SettingsMgr>.Instance.settings.download_patch) {
			m_is_dl_allcomplete = true;
			return;
		}

		if (isDownloading) {
			LogWarning(" illegal patch request: " + pn + "  req_ct: " + m_req_count + "  is_down: " + m_is_done);
			return;
		}

		m_request_count_callback = rc;
		m_request_callback = rb;
		requestPatchList(PATCH_URL + PATCH_LIST_PATH, pn);
	}

	/// <summary>
	/// Clears m_patch_list and this patch number's request map only; maps of other patch numbers
	/// stay for the duplicate check in setupPatchRequest.
	/// </summary>
	private void requestPatchList(string path, PATCH_NUMBER pn)
	{
		if (m_patch_list == null) {
			m_patch_list = new Dictionary<string, PatchInfo>();
		}
		m_patch_list.Clear();
		if(!m_patch_req.ContainsKey(pn)){
			m_patch_req[pn] = new Dictionary<string, PatchInfo>();
		}
		m_patch_req[pn].Clear();
		m_patch_overall_state = DownLoadState.None;

		_downloadPatchList(path, pn);
	}

	/// <summary>
	/// m_is_done turns false before the request, so isDownloading is already true while the list
	/// text is being fetched. Empty text counts as failure.
	/// </summary>
	private void _downloadPatchList(string path, PATCH_NUMBER pn)
	{
		// Don't download anything
		if(m_patch_list_state == DownLoadState.Busy || m_patch_overall_state == DownLoadState.Stop) {
			return;
		}
		m_is_done = false;

		if(m_patch_list_state != DownLoadState.Done) {
			m_patch_list_state = DownLoadState.Busy;

			DownloadMgr.LoadOnMemoryRequest request = new DownloadMgr.LoadOnMemoryRequest {
				request_path = path,
				load_end_callback = (req)=>{
					var read_data = req.GetStringData();
					if(!string.IsNullOrEmpty(read_data)) {
						Log("[patch_table_file] Download Success : " + path);
						m_patch_text_container = read_data;
						m_patch_list_state = DownLoadState.Done;
						requestPatch(pn);
					}else{
						UnityEngine.Debug.LogError("[patch_table_file] Download Failed.    (url=" + path + ")");
						m_patch_overall_state = DownLoadState.Error;
						// Returning to None rather than Done makes the next download_Patch fetch
						// the list again.
						m_patch_list_state = DownLoadState.None;		// Retry list DL
						m_loader_reset = true;
						m_is_done = true;
						m_patch_text_container = string.Empty;
						return;
					}
					return;
				},
			};
			TSingleton<DownloadMgr>.Instance.addLoadRequest(request);
			TSingleton<DownloadMgr>.Instance.startRequests(null);
		}else {
			requestPatch(pn);
		}
	}

	/// <summary>
	/// Columns: name, version, keep, crc, encode, pack, priority, header; rows with fewer than five
	/// are skipped, and a non-numeric column makes Parse throw out of this method. Example:
	/// "x/bundle01,3,0,12345,1,1,0,0" with ZERO gives version 3, encoded and packed, priority 0, no
	/// header, and is queued when m_versions lacks "bundle01" or holds less than 3.
	/// </summary>
	private void setupPatchRequest(PATCH_NUMBER pn)
	{
		PatchInfo pi = null;
		List<string> file_name_list = new List<string>();

		string[] table_txt = m_patch_text_container.Split(new char[]{'\n','\r'}, StringSplitOptions.RemoveEmptyEntries);
		foreach (string line in table_txt) {

			if (line.Length <= 0) continue;
		
			string[] eachline = line.Split( ',' );
			if(eachline.Length < 5) continue;

			pi = new PatchInfo();
			if(eachline.Length > 1){
				pi.ver = int.Parse( eachline[1] );
			}
			if(eachline.Length > 2) {
				pi.keep = int.Parse( eachline[2] ) > 0 ? true : false;
			}
			if(eachline.Length > 3) {
				pi.crc = ulong.Parse(eachline[3]);
			}
			if(eachline.Length > 4) {
				pi.encode = int.Parse( eachline[4] ) > 0 ? true : false;
			}
			if(eachline.Length > 5) {
				pi.pack = int.Parse( eachline[5] ) > 0 ? true : false;
			}
			if(eachline.Length > 6){
				pi.dl_priority = int.Parse( eachline[6] );
			}

			// Rows skipped here never reach file_name_list, so with ALL the pruning step below
			// also drops versions of bundles whose priority is above 1.
			if(pi.dl_priority > (int)pn){
				continue;
			}
			if(eachline.Length > 7) {
				pi.header = int.Parse(eachline[7]) > 0 ? true : false;
			}

			// Path.GetFileName drops any folder in the name column; every file is fetched from the
			// data directory under PATCH_URL.
			string path = PATCH_URL + Path.Combine(PATCH_DATA_DIR, Path.GetFileName(eachline[0]));

			m_patch_list[path] = pi;
			string fname = getFileName(path);
			file_name_list.Add( fname );

			if(!m_versions.ContainsKey(fname) 
				|| pi.ver > m_versions[fname]) 
			{
				// If the URL is already queued under another patch number and this request is not
				// ALL, that whole map is removed and the URL is queued here; under the same
				// number, or with ALL, it is skipped. Breaking right after Remove keeps the
				// foreach from going on over a changed dictionary.
				bool is_add = true;
				if (m_patch_req.Count > 0) {
					foreach (PATCH_NUMBER req_pn in m_patch_req.Keys) {
						if(m_patch_req[req_pn].ContainsKey(path)) {
							if(req_pn != pn && pn != PATCH_NUMBER.ALL) {
								m_patch_req.Remove(req_pn);
							}else {
								is_add = false;
							}
							break;
						}
					}
				}

				if(is_add) {
					m_patch_req[pn][path] = m_patch_list[path];
					m_req_count++;
					m_total_count++;
					Log( "Patch : 更新リストに追加されました - " + path, true );
				}
			}
		}

		// Only ALL sees the full list, so only then are bundles missing from it pruned: their
		// version, table entries and installed files inside the patch folder are removed. Keys are
		// copied first because m_versions changes inside the loop. An empty m_tbl_ab2file ends the
		// whole loop after removing the current version.
		if(m_versions.Count > 0 && pn == PATCH_NUMBER.ALL) {
			string[] list_keys = new string[m_versions.Count];
			m_versions.Keys.CopyTo(list_keys, 0);
			foreach(var key in list_keys) {
				if(!file_name_list.Contains(key)) {
					m_versions.Remove(key);
					UnityEngine.Debug.Log("Removed PackFileName: " + key);
					if(m_tbl_ab2file.Count <= 0) {
						break;
					}
					if(m_tbl_ab2file.ContainsKey(key)) {
						foreach(var file_name in m_tbl_ab2file[key]) {
							if(m_tbl_file2ab.Count <= 0) {
								break;
							}
							if(!m_tbl_file2ab.ContainsKey(file_name)) {
								continue;
							}
							if(m_tbl_file2ab[file_name] != key) {
								continue;
							}
							m_tbl_file2ab.Remove(file_name);
							if(isInsidePatchLocation(file_name) && File.Exists(PATCH_LOCATION + file_name)) {
								File.Delete(PATCH_LOCATION + file_name);
								UnityEngine.Debug.Log("del: " + PATCH_LOCATION + file_name);
							}
						}
						m_tbl_ab2file.Remove(key);
					}
				}
			}
		}

		// Called once with the count for this patch number only, then cleared so a later request
		// needs a new callback.
		if(m_request_count_callback != null) {
			m_request_count_callback(m_patch_req[pn].Count);
			m_request_count_callback = null;
		}
		Log("更新対象ファイル数: " + m_patch_req[pn].Count, true);

	}

	/// <summary>
	/// The end action saves the tables, resets the counters when nothing is left, and on any Error
	/// also sets m_loader_reset and marks the loader idle.
	/// </summary>
	private void requestPatch(PATCH_NUMBER pn)
	{
		setupPatchRequest(pn);

		_downloadPatchData(pn, ()=>{
			// AB table & version information serialized
			writeTableText();
			if (m_req_count == 0) {
				m_is_done = true;
				m_total_count = 0;
			}
			if(m_patch_data_state == DownLoadState.Error || m_patch_overall_state == DownLoadState.Error) {
				m_loader_reset = true;
				m_req_count = 0;
				m_total_count = 0;
				m_is_done = true;
			}
			_clearGC();
		});
	}

	/// <summary>
	/// Files with a header column are fetched into memory and installed by installPatch or
	/// installPatch2; the rest are written straight to disk by DownloadMgr. The error action is
	/// added to DownloadMgr's event on each call, and the completion action marks ALL as complete
	/// only when no error was recorded.
	/// </summary>
	private void _downloadPatchData( PATCH_NUMBER pn, Action dl_end_callback = null )
	{
		// Patch UpDate (Only Files)
		if (m_patch_req[pn].Count > 0) {
			foreach (string url in m_patch_req[pn].Keys) {
				if(m_patch_overall_state == DownLoadState.Stop) {
					break;
				}
				if(!m_patch_req[pn][url].header) {
					_download_patch_for_NonHeader( url, m_patch_req[pn][url].ver, m_patch_req[pn][url].encode, m_patch_req[pn][url].pack );
				}else {
					_download_patch_for_all( url, m_patch_req[pn][url].ver, m_patch_req[pn][url].encode, m_patch_req[pn][url].pack );
				}
			}
		}
		Action<string> error_callback = (error_path)=>{
			m_patch_overall_state = DownLoadState.Error;
			m_patch_data_state = DownLoadState.None;
			if(m_patch_req != null && m_patch_req.ContainsKey(pn)) {
				m_patch_req[pn].Clear();
				m_patch_req.Remove(pn);
			}

			if(dl_end_callback != null) {
				dl_end_callback();
			}
		};
		// Without DownloadMgr the error path runs at once, so the end action still saves tables
		// and resets the counters.
		if(TSingleton<DownloadMgr>.getInstance == null) {
			m_loader_reset = true;
			error_callback("download_mgr is null");
			return;
		}
		TSingleton<DownloadMgr>.Instance.m_download_error_callback += error_callback;
		download_complete_cb = ()=>{
			if (m_patch_overall_state != DownLoadState.Error && pn == PATCH_NUMBER.ALL) {
				m_is_dl_allcomplete = true;
			}
			if(m_patch_req.ContainsKey(pn)) {
				m_patch_req[pn].Clear();
				m_patch_req.Remove(pn);
			}
			if(dl_end_callback != null) {
				dl_end_callback();
			}else {
				writeTableText();
			}
		};
		// With queued files and no m_request_callback, the action stays in download_complete_cb
		// and nothing here starts the queue.
		if(m_request_callback != null) {
			m_request_callback(download_complete_cb);
			m_request_callback = null;
			download_complete_cb = null;
		}else if(m_patch_req[pn].Count == 0){
			TSingleton<DownloadMgr>.Instance.startRequests(download_complete_cb);
			download_complete_cb = null;
		}
	}

	/// <summary>
	/// The counter drops before the result is checked, so a failed file still counts toward
	/// completion. Data counts as good when it is non-empty or no error text is present; pack picks
	/// installPatch, otherwise installPatch2. A failure here sets the data state to Error but
	/// raises no install error.
	/// </summary>
	private void _download_patch_for_all(string url, int version, bool encode, bool pack, bool keep=false)
	{
		byte[] data = null;
		m_patch_data_state = DownLoadState.Busy;		// 多重ダウンロード防止のためにここでDL中にしておく

		DownloadMgr.LoadOnMemoryRequest request = new DownloadMgr.LoadOnMemoryRequest {
			request_path = url,
			load_end_callback = (req)=>{
				var read_data = req.GetByteData();
				--m_req_count;
				if(m_req_count == 0) {
					m_is_done = true;
				}
				if((read_data != null && read_data.Length != 0) || string.IsNullOrEmpty(req.error)){
					m_patch_data_state = DownLoadState.Done;		// ダウンロード完了
					Log("download_in_all_patch - " + url);
					data = read_data;
					if(pack) {
						getInstance().StartCoroutine(installPatch(data, url, version, encode, pack, keep));
					}else {
						getInstance().StartCoroutine(installPatch2(data, url, version, encode, pack, keep));
					}

				}else{
					m_patch_data_state = DownLoadState.Error;
					UnityEngine.Debug.LogError("Failed to load in all_patch_file.    (url=" + url + ")");
				}
				return;
			},
		};
		TSingleton<DownloadMgr>.Instance.addLoadRequest(request);
	}

	/// <summary>
	/// DownloadMgr writes the file to PATCH_LOCATION under getFileName of the URL. On success only
	/// the version and flags are recorded and the file tables stay unchanged; a failure raises the
	/// install error handled by Update.
	/// </summary>
	public void _download_patch_for_NonHeader(string url, int version, bool encode, bool pack, bool keep=false)
	{
		string fn = getFileName(url);
		Log("Download start from NonHeader : " + url);
		m_patch_data_state = DownLoadState.Busy;		// 多重ダウンロード防止のためにここでDL中にしておく
		var dl_mgr = TSingleton<DownloadMgr>.Instance;
		DownloadMgr.DownloadRequest request = new DownloadMgr.DownloadRequest {
			request_path = url,
			install_path = Path.Combine(PATCH_LOCATION, fn),
		};
		request.install_end_callback = (req)=>{
			--m_req_count;
			if(m_req_count == 0) {
				m_is_done = true;
			}

			if(string.IsNullOrEmpty(req.error)){
				m_patch_data_state = DownLoadState.Done;		// ダウンロード完了
				Log("Completed installation patch ---  " + url);
				m_versions[fn] = version;
				m_ab_encode[fn] = encode;
				m_ab_pack[fn] = pack;

			}else{
				m_patch_data_state = DownLoadState.Error;
				m_notify_install_error = true;
				LogError("error text : " + request.error);
				LogError("Failed installation.  (url=" + url + ")");
			}
			return;
		};
		TSingleton<DownloadMgr>.Instance.addDownloadRequest(request);
	}

	/// <summary>
	/// Layout: Int32 version (logged only), Int32 index size, UTF-8 index text, then the bundle
	/// bytes. Example: index size 40 in 1000 bytes gives index bytes 8 to 47 and 952 bundle bytes
	/// from offset 48, written to PATCH_LOCATION plus fn. BitConverter reads in the machine's byte
	/// order.
	/// </summary>
	private IEnumerator installPatch(byte[] data, string url, int version, bool encode, bool pack, bool keep=false)
	{
		List<byte> byteList = null;
		try {
			byteList = new List<byte>(data);

			int ver = BitConverter.ToInt32(byteList.GetRange(0, 4).ToArray(), 0);
			int idx_size = BitConverter.ToInt32(byteList.GetRange(4, 4).ToArray(), 0);

			//FileIndex
			string index = Encoding.UTF8.GetString(byteList.GetRange(8, idx_size).ToArray());

			string fn = getFileName(url);
			Log("fn : " + fn);
			Log("ver   : " + ver);
			Log("size  : " + idx_size);
			Log("index : " + index);

			//abtableの更新
			char[] rnArray = {'\n','\r'};
			string[] indexFiles = index.Split(rnArray, StringSplitOptions.RemoveEmptyEntries);

			if(indexFiles.Length <= 0) {		// ファイルが無い
				LogWarning("Loader : invalid format (a)");
				yield break;
			}
			else if(indexFiles[0] != "[fileindex]"){	// === ファイル != [fileindex] で始まる
				LogWarning("Loader : invalid format (b)");
				yield break;
			}

			// Version and flags are recorded before the file is written; a failed write removes
			// only the version, which is enough to queue the bundle again.
			m_versions[fn] = version;
			m_ab_encode[fn] = encode;
			m_ab_pack[fn] = pack;

			if(m_tbl_ab2file.ContainsKey(fn)) {
				foreach(var file_path in m_tbl_ab2file[fn]) {
					if(!m_tbl_file2ab.ContainsKey(file_path)) {
						continue;
					}
					if(m_tbl_file2ab[file_path] != fn) {
						continue;
					}
					m_tbl_file2ab.Remove(file_path);
				}
			}
			m_tbl_ab2file[fn] = new List<string>();

			Log( "[" + fn + "] ---- ---- ---- ---- ---- ---- ---- ----" );
			
			//[0]は[fileindex]だからスキップ
			int num = indexFiles.Length;
			for(int i=1; i < num;i++)
			{
				if(m_is_detail_log)
					Log( "split[" + i + "] " + indexFiles[i] );

				// A leading "/" is removed together with the extension. Example: "/ui/a.prefab"
				// becomes "ui/a" in both tables; an entry without the slash keeps its text and
				// each table strips the extension itself.
				string modName = Path.ChangeExtension(indexFiles[i],null);

				// 先頭の "/" を取り除く
				if(modName.IndexOf("/") == 0) {
					indexFiles[i] = modName.Remove(0,1);
				}

				m_tbl_file2ab[omitExtention(indexFiles[i])] = fn;

				//AB名→ファイル一覧
				m_tbl_ab2file[fn].Add( Path.ChangeExtension(indexFiles[i],null) );

			}
			index = null;
			indexFiles = null;

			//ファイルの書き出し
			int write_size = byteList.Count-(idx_size+8);
			byte[] file_data = byteList.GetRange(8+idx_size, write_size).ToArray();
			if(file_data != null) {
				try {
					System.IO.File.WriteAllBytes(PATCH_LOCATION + fn, file_data);
				}catch(Exception e) {
					UnityEngine.Debug.LogError("Error : " + e.Message);
					UnityEngine.Debug.LogError("Failed installation. --- " + fn);
					if (m_versions.ContainsKey(fn)) {
						m_versions.Remove(fn);
					}
					if(e.Message.Contains(DISK_FULL)) {
						m_is_disk_full = true;
					}
					m_notify_install_error = true;
				}finally{
					if(byteList != null){
						byteList.Clear();
						byteList = null;
					}
					file_data = null;
				}
			}

		}catch (Exception e) {
			UnityEngine.Debug.LogError("Exception url : " + url + " --- " + e.Message);
			UnityEngine.Debug.LogError("data len : " + data.Length);
			string fn = getFileName(url);

			if (m_versions.ContainsKey(fn)) {
				m_versions.Remove(fn);
			}
			if (m_ab_encode.ContainsKey(fn)) {
				m_ab_encode.Remove(fn);
			}
			if (m_ab_pack.ContainsKey(fn)) {
				m_ab_pack.Remove(fn);
			}
			if(e.Message.Contains(DISK_FULL)) {
				m_is_disk_full = true;
			}
			m_notify_install_error = true;
		}finally{
			if(byteList != null){
				byteList.Clear();
				byteList = null;
			}
		}
	}

	/// <summary>
	/// Layout: Int16 entry count, then per entry an Int16 path length, the UTF-8 path, an Int32
	/// data length and the data. Example: path "ui/a.png" with 100 data bytes moves idx from 2 to
	/// 4, 12, 16 and 116. Each file is written without its extension, so "ui/a.png" is stored as
	/// "ui/a".
	/// </summary>
	public IEnumerator installPatch2(byte[] data, string url, int version, bool encode, bool pack, bool keep=false)
	{
		if(m_notify_install_error) {
			yield break;
		}
		string fn = getFileName(url);
		m_versions[fn] = version;
		m_ab_encode[fn] = encode;
		m_ab_pack[fn] = pack;

		try {
			// Old files of this bundle are deleted only after the initial download has been
			// flagged complete; before that, only the bundle's file list is replaced below.
			if(PlayerPrefs.GetInt( AES2.EncryptRJ256( "init_dl_complete" ), 0 ) == 1 && m_tbl_ab2file.ContainsKey(fn)) {
				foreach(string file_path in m_tbl_ab2file[fn]) {
					if(!m_tbl_file2ab.ContainsKey(file_path)) {
						continue;
					}
					if(m_tbl_file2ab[file_path] != fn) {
						continue;
					}
					m_tbl_file2ab.Remove(file_path);
					if(isInsidePatchLocation(file_path) && File.Exists(PATCH_LOCATION + file_path)) {
						File.Delete(PATCH_LOCATION + file_path);
						UnityEngine.Debug.Log("del:: " + PATCH_LOCATION + file_path);
					}
				}
			}
			m_tbl_ab2file[fn] = new List<string>();
		}catch (Exception e) {
			UnityEngine.Debug.LogError(e.Message + ": Failed installation. : (" + fn + ")");
			if (m_versions.ContainsKey(fn)) {
				m_versions.Remove(fn);
			}
			if (m_ab_encode.ContainsKey(fn)) {
				m_ab_encode.Remove(fn);
			}
			if (m_ab_pack.ContainsKey(fn)) {
				m_ab_pack.Remove(fn);
			}
			m_notify_install_error = true;
			yield break;
		}

		// file head
		int idx = 0;
		short num = BitConverter.ToInt16(data, idx);
		idx += 2;

		int size = 0;
		byte[] temp = null;
		string path = string.Empty;

		for(int i=0; i<num; i++) {
			try{
				size = BitConverter.ToInt16(data, idx);
				idx += 2;
				temp = new byte[size];
				Array.Copy(data, idx, temp, 0, size);
				idx += size;

				path = System.Text.Encoding.UTF8.GetString(temp);
				size = BitConverter.ToInt32(data, idx);
				idx += 4;
				temp = new byte[size];
				Array.Copy(data, idx, temp, 0, size);
				idx += size;

				// Entries resolving outside the patch folder throw, which sends them to the catch
				// below like any other failed entry.
				if (!isInsidePatchLocation(path)) {
					throw new IOException("Invalid entry path: " + path);
				}

				string dir = PATCH_LOCATION + path;
				int seek = dir.LastIndexOf("/");
				if (seek > 0) {
					dir = dir.Substring(0, seek);
				}
				if (!Directory.Exists(dir)) {
					Directory.CreateDirectory(dir);
				}
				seek = path.LastIndexOf(".");
				if (seek > 0) {
					path = path.Substring(0, seek);
				}
				m_tbl_file2ab[path] = fn;

				//nullチェック
				if (!m_tbl_ab2file.ContainsKey(fn)) {
					m_tbl_ab2file[fn] = new List<string>();
				}

				//ファイル→チャンクマップを保存
				m_tbl_ab2file[fn].Add(path);

				//ファイルを指定パスに保存
				File.WriteAllBytes(PATCH_LOCATION + path, temp);
			}catch(Exception e) {
				UnityEngine.Debug.LogError(e.Message + ": Failed installation. path: " + path + "(" + fn + ")");
				if (m_versions.ContainsKey(fn)) {
					m_versions.Remove(fn);
				}
				if (m_ab_encode.ContainsKey(fn)) {
					m_ab_encode.Remove(fn);
				}
				if (m_ab_pack.ContainsKey(fn)) {
					m_ab_pack.Remove(fn);
				}
				if(e.Message.Contains(DISK_FULL)) {
					m_is_disk_full = true;
				}
				m_notify_install_error = true;
			}

		}	// end for
		yield break;
	}

	/// <summary>
	/// Strips everything up to and including "patch/", so "C:/x/patch/ui/a" becomes "ui/a". Cache
	/// entries that compare equal to null, as destroyed Unity objects do, are removed and the
	/// search goes on. Returns true when the callback has run or has joined a request already
	/// listed for the same path.
	/// </summary>
	private bool getCacheFile(string path, Loader.onComplete r, AssetBundleDef.RESOURCE_TYPE type = AssetBundleDef.RESOURCE_TYPE.Other, string tag = null, string name = null, object obj = null)
	{
		string file_path_head = "patch/";
		int head_idx = path.IndexOf(file_path_head);
		if(head_idx >= 0) {
			path = path.Substring(head_idx + file_path_head.Length);
		}
		if(m_cache.ContainsKey(path)) {
			Log("一次キャッシュ利用( total_count: " + m_cache.Count + ") --- " + path);
			if(m_cache[path] != null) {
				if(r != null) {
					r(m_cache[path], path);
					if(path.Contains("pl_slash_wind")) {
						UnityEngine.Debug.LogError("cache_path_0: " + path + " --- " + m_cache[path].name);
					}
				}
				return true;
			}
			m_cache.Remove(path);
			if(path.Contains("pl_slash_wind")) {
				UnityEngine.Debug.LogError("cache_path_1: " + path);
			}
		}else if(m_remain_cache.ContainsKey(path)) {
			Log("一次シーン内常駐キャッシュ利用( total_count: " + m_remain_cache.Count + ") --- " + path);
			if(m_remain_cache[path] != null) {
				if(r != null) {
					r(m_remain_cache[path], path);
				}
				return true;
			}
			m_remain_cache.Remove(path);
		}

		LoadRequest[] req_list = m_load_request_list.ToArray();
		for(int idx=0, max=req_list.Length; idx < max; ++idx) {
			if(req_list[idx].get_path.CompareTo(path) == 0) {
				Log("Loader : 既にリクエスト中なので…   " + path);
				if(obj != null) {
					// An owner already registered on that request gets the new callback chained
					// onto its existing one; any other caller gets a new target.
					LoadRequest.Target target;
					if(req_list[idx].Contain(obj, out target)) {
						target.m_callback += r;
					}else {
						req_list[idx].addCallback(new System.WeakReference(obj), r);
					}
				}else {
					req_list[idx].addCallback(new System.WeakReference(null), r);
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Runs poststart right away without joining m_load_request_list, so this request neither
	/// counts toward the three-at-a-time limit nor can be joined by later calls.
	/// </summary>
	public void getFile(string path, Loader.onComplete r, bool is_remain=false)
	{
		if(m_cache == null || m_remain_cache == null) {
			LogWarning("一次キャッシュ - 初期化されていません" + path);
			if(r != null) {
				r(null, path);
			}
			return;
		}
		path = convFilePath(path);
		if(getCacheFile(path, r, AssetBundleDef.RESOURCE_TYPE.Other, null, null, null)) {
			return;
		}
		LoadRequest load_request = new LoadRequest(path, r, null, AssetBundleDef.RESOURCE_TYPE.Other, is_remain);
		load_request.start();
	}

	/// <summary>
	/// Returns a weak reference to the new request so the caller can cancel it without keeping it
	/// alive; returns null when the callback has already run from cache or has joined another
	/// request.
	/// </summary>
	public System.WeakReference getFileAsync(string path, Loader.onComplete r, object obj = null, bool is_remain=false)
	{
		if(m_cache == null || m_remain_cache == null) {
			LogWarning("一次キャッシュ - 初期化されていません" + path);
			if(r != null) {
				r(null, path);
			}
			return null;
		}
		path = convFilePath(path);
		if(getCacheFile(path, r, AssetBundleDef.RESOURCE_TYPE.Other, null, null, obj)) {
			return null;
		}
		LoadRequest load_request = new LoadRequest(path, r, obj, AssetBundleDef.RESOURCE_TYPE.Other, is_remain);
		EntryLoadRequestList(load_request);
		return new System.WeakReference(load_request);
	}

	public void getFile(AssetBundleDef.RESOURCE_TYPE type, string set_name, string path, Loader.onComplete r, bool is_remain=false)
	{
		getFile(type, string.Empty, set_name, path, r, is_remain);
	}

	public void getFile(AssetBundleDef.RESOURCE_TYPE type, string tag, string set_name, string path, Loader.onComplete r, bool is_remain=false)
	{
		if(m_cache == null || m_remain_cache == null) {
			LogWarning("一次キャッシュ - 初期化されていません: " + path);
			if(r != null) {
				r(null, path);
			}
			return;
		}
		path = convFilePath(path);
		if(getCacheFile(path, r, type, tag, set_name, null)) {
			return;
		}
		LoadRequest load_request = new LoadRequest(path, r, null, type, is_remain);
		load_request.start();
	}

	/// <summary>
	/// Effects are never kept in the resident cache and go through ef_start, which looks only at
	/// the shared effect bundle.
	/// </summary>
	public void getFileEffect(AssetBundleDef.RESOURCE_TYPE type, string set_name, string path, Loader.onComplete r)
	{
		getFileEffect(type, string.Empty, set_name, path, r);
	}

	public void getFileEffect(AssetBundleDef.RESOURCE_TYPE type, string tag, string set_name, string path, Loader.onComplete r)
	{
		if(m_cache == null || m_remain_cache == null) {
			LogWarning("一次キャッシュ - 初期化されていません: " + path);
			if(r != null) {
				r(null, path);
			}
			return;
		}
		path = convFilePath(path);
		if(getCacheFile(path, r, type, tag, set_name, null)) {
			return;
		}
		LoadRequest load_request = new LoadRequest(path, r, null, type, false);
		load_request.ef_start();
	}

	public System.WeakReference getFileAsync(AssetBundleDef.RESOURCE_TYPE type, string set_name, string path, Loader.onComplete r, object obj = null, bool is_remain=false)
	{
		return getFileAsync(type, string.Empty, set_name, path, r, obj, is_remain);
	}

	public System.WeakReference getFileAsync(AssetBundleDef.RESOURCE_TYPE type, string tag, string set_name, string path, Loader.onComplete r, object obj, bool is_remain=false)
	{
		if(m_cache == null || m_remain_cache == null) {
			LogWarning("一次キャッシュ - 初期化されていません: " + path);
			if(r != null) {
				r(null, path);
			}
			return null;
		}
		path = convFilePath(path);
		if(getCacheFile(path, r, type, tag, set_name, obj)) {
			return null;
		}
		LoadRequest load_request = new LoadRequest(path, r, obj, type, is_remain);
		EntryLoadRequestList(load_request);
		return new System.WeakReference(load_request);
	}

	/// <summary>
	/// Extensions are stripped here and again by convFilePath inside getFile. An empty array
	/// creates no MultiLoader, so cb is never called.
	/// </summary>
	public void getFiles(string[] path, Loader.onCompleteAll cb)
	{
		List<string> path_list = new List<string>();
		foreach(string p in path) {
			path_list.Add(omitExtention(p));
		}
		MultiLoader multi_loader = null;
		if(path_list.Count > 0) {
			multi_loader = new MultiLoader(path_list.ToArray(), cb, null, false);
			multi_loader.load();
		}
	}

	public System.WeakReference getFilesAsync(string[] path, Loader.onCompleteAll cb = null, object obj = null, bool is_remain=false)
	{
		List<string> path_list = new List<string>();
		foreach(string p in path) {
			path_list.Add(omitExtention(p));
		}
		MultiLoader multi_loader = null;
		if(path_list.Count > 0) {
			multi_loader = new MultiLoader(path_list.ToArray(), cb, obj, is_remain);
			multi_loader.loadAsync();
		}
		return multi_loader != null ? new System.WeakReference(multi_loader) : null;
	}

	public System.WeakReference getFilesAsync(AssetBundleDef.RESOURCE_TYPE type, string[] names, string[] path, Loader.onCompleteAll cb, object obj, bool is_remain=false)
	{
		List<string> path_list = new List<string>();
		foreach(string p in path) {
			path_list.Add(omitExtention(p));
		}
		MultiLoader multi_loader = null;
		if(path_list.Count > 0) {
			multi_loader = new MultiLoader(path_list.ToArray(), cb, obj, is_remain);
			multi_loader.loadAsync(type, names);
		}
		return multi_loader != null ? new System.WeakReference(multi_loader) : null;
	}
#endregion
#region // Local Private Methods
	/// <summary>
	/// Write data to ab-table
	/// </summary>
	private bool _write_ab_table( string table_path )
	{
		if(m_tbl_ab2file == null) {
			return false;
		}
		try{
			if (m_tbl_ab2file.Count > 0) {
				List<string> table_text = new List<string>();

				foreach (string key in m_tbl_ab2file.Keys) {
					table_text.Add("$" + key);
					foreach (string value in m_tbl_ab2file[key]) {
						table_text.Add(value);
					}
				}
				table_text.Add("###");
				File.WriteAllLines(table_path, table_text.ToArray());
			}
		}catch(Exception e) {

			UnityEngine.Debug.LogError("AB_Table Write Failed: " + e.Message);
			if(e.Message.Contains(DISK_FULL)) {
				m_is_disk_full = true;
			}
			m_notify_install_error = true;
			m_is_install_error = true;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Both tables are cleared first, so a failed read leaves them empty or partial. A file line
	/// before any "$" line has no list under the empty name, so its KeyNotFoundException makes the
	/// read return false. The last non-empty line must be "###".
	/// </summary>
	private bool _read_ab_table( string table_path )
	{

		// read ab_table.dat list file
		if (m_tbl_file2ab == null) {
			m_tbl_file2ab = new Dictionary<string, string>();
		}
		m_tbl_file2ab.Clear();
		if (m_tbl_ab2file == null) {
			m_tbl_ab2file = new Dictionary<string, List<string>>();
		}
		m_tbl_ab2file.Clear();
		if (!System.IO.File.Exists(table_path)) {
			LogWarning( "Not found AB_TABLE_PATH: " + table_path );
			return false;
		}
		bool flag = true;
		string text = null;
		string ab_name = "";
		string end_mark = null;
		try{
			using (StreamReader sr = File.OpenText(table_path)) {
				while ((text = sr.ReadLine()) != null) {
					if (text.Length <= 0)	continue;

					switch( text[0] ) {
					case '$':	// これが出てきたらAB名変更
						ab_name = text.Remove(0,1);
						m_tbl_ab2file[ab_name] = new List<string>();
						break;
					case '#':
						break;
					default:		// AB名下のファイル名
						m_tbl_ab2file[ab_name].Add( text );
						m_tbl_file2ab[text] = ab_name;
						if(m_is_detail_log)
							Log(text + " : " + ab_name);
						break;
					}
					end_mark = text;
				}
				if(string.IsNullOrEmpty( end_mark )) {	// 空の場合は読込み自体がイレギュラー
					flag = false;
				}else if(end_mark.CompareTo("###") != 0) {	// ###で終わっていなければ破損している
					flag = false;
				}
				sr.Close();
			}
		}catch(Exception e) {
			UnityEngine.Debug.LogError("Loader cloud not read AB_TABLE_PATH: " + e.Message);
			return false;
		}
		return flag;

	}
	// m_versions プロパティgetter
	public Dictionary<string, int> Versions {
		get { return m_versions; }
	}

	/// <summary>
	/// Read version list
	/// </summary>
	private bool _read_version_list( string version_path )
	{
		if (m_versions == null) {
			m_versions = new Dictionary<string, int>();
		}
		m_versions.Clear();
		if (m_ab_encode == null) {
			m_ab_encode = new Dictionary<string, bool>();
		}
		m_ab_encode.Clear();
		if (m_ab_pack == null) {
			m_ab_pack = new Dictionary<string, bool>();
		}
		m_ab_pack.Clear();
		if (!File.Exists(version_path)) {
			LogWarning( "Not Found Version table :" + version_path );
			return false;
		}
		bool flag = true;
		string text = null;
		string[] eachline = null;

		try{
			using (StreamReader sr = File.OpenText( version_path )) {
				while ((text = sr.ReadLine()) != null) {
					if (text.Length <= 0)	continue;

					eachline = text.Split(',');
					if(eachline.Length < 2)	continue;
					m_versions[eachline[0]] = int.Parse( eachline[1] );
					if(eachline.Length > 2) {
						m_ab_encode[eachline[0]] = int.Parse(eachline[2])==1;
					}
					if(eachline.Length > 3) {
						m_ab_pack[eachline[0]]	 = int.Parse(eachline[3])==1;
					}
				}
				if(eachline == null) {	// 空の場合は読込み自体がイレギュラー
					flag = false;
				}else if(eachline[0].CompareTo("###") != 0) {	// ###で終わっていなければ破損している
					flag = false;
				}
				sr.Close();
			}
		}catch(Exception e) {
			LogError("read_version_list failed: " + e.Message);
			return false;
		}
		return flag;
	}
	/// <summary>
	/// Write Version List
	/// </summary>
	private bool _write_version_list(string version_path)
	{
		if(m_versions == null || m_versions.Count == 0) {
			LogWarning("m_versions is NULL");
			return false;
		}
		try {
			List<string> lines = new List<string>();

			foreach (string key in m_versions.Keys) {
				int ver = m_versions[key];
				int encode = m_ab_encode[key] ? 1 : 0;
				int pack = m_ab_pack[key] ? 1 : 0;
				lines.Add( key + "," + ver + "," + encode + "," + pack);
			}
			lines.Add("###");
			File.WriteAllLines(version_path, lines.ToArray());
			lines = null;
		}catch(Exception e) {
			LogError("Version Write Failed: " + e.Message);
			if(e.Message.Contains(DISK_FULL)) {
				m_is_disk_full = true;
			}
			m_notify_install_error = true;
			m_is_install_error = true;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Whether a relative path resolves inside PATCH_LOCATION
	/// </summary>
	private static bool isInsidePatchLocation(string relative_path)
	{
		if (string.IsNullOrEmpty(relative_path)) {
			return false;
		}
		string base_full = Path.GetFullPath(PATCH_LOCATION);
		if (!base_full.EndsWith(Path.DirectorySeparatorChar.ToString())
			&& !base_full.EndsWith(Path.AltDirectorySeparatorChar.ToString())) {
			base_full += Path.DirectorySeparatorChar;
		}
		string full = Path.GetFullPath(PATCH_LOCATION + relative_path);
		return full.StartsWith(base_full, StringComparison.Ordinal) && full.Length > base_full.Length;
	}

	/// <summary>
	/// Get File Name from Download URL
	/// </summary>
	private string getFileName( string path )
	{
		string extention = Path.GetExtension(path);
		if (string.IsNullOrEmpty(extention)) {
			return Path.GetFileName(path) ;	// force return
		}
		return (Array.IndexOf(convertExtension, extention) < 0) 
			? Path.GetFileNameWithoutExtension(path)
			: Path.GetFileName(path);
	}


	/// <summary>
	/// Force Collect GC
	/// </summary>
	public void _clearGC()
	{
		// Garbage Collector
		GC.Collect();
		GC.Collect();
		GC.Collect();
		GC.Collect();
		GC.Collect();
		GC.Collect();
		GC.WaitForPendingFinalizers();
	}

	public AsyncOperation clearMemory()
	{
		_clearGC();

		return Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Bundles are unloaded first so that the assets they held can be freed by the
	/// UnloadUnusedAssets started in clearMemory.
	/// </summary>
	public AsyncOperation clearAsssetbundle()
	{
		_clearAsssetbundle();
		return clearMemory();
	}

	/// <summary>
	/// Unload(false) frees the bundle data while assets already loaded from it stay in use. Keys
	/// are copied because entries are removed inside the loop.
	/// </summary>
	public void _clearAsssetbundle()
	{
		if (m_ab_cache != null && m_ab_cache.Count > 0) {
			string[] keys = new string[m_ab_cache.Count];
			m_ab_cache.Keys.CopyTo(keys, 0);
			foreach (string key in keys) {
				m_ab_cache[key].Unload(false);
				m_ab_cache[key] = null;
				m_ab_cache.Remove(key);
			}
			m_ab_cache.Clear();
		}
	}
	public AsyncOperation clearRemainAsssetbundle()
	{
		_clearRemainAsssetbundle();
		return clearMemory();
	}

	// AssetBundle 常駐キャッシュ 解放
	public void _clearRemainAsssetbundle()
	{
		if (m_ab_remain_cache != null) {
			if (m_ab_remain_cache.Count > 0) {
				string[] keys = new string[m_ab_remain_cache.Count];
				m_ab_remain_cache.Keys.CopyTo(keys, 0);
				foreach (string key in keys) {
					if(m_ab_remain_cache[key] != null) {
						m_ab_remain_cache[key].Unload(false);
						m_ab_remain_cache[key] = null;
						m_ab_remain_cache.Remove(key);
					}
				}
			}
			m_ab_remain_cache.Clear();
		}
	}

	/// <summary>
	/// Clear cache 
	/// </summary>
	public AsyncOperation clearCache()
	{
		if(TSingleton<chr.ChrLoader>.getInstance != null) {
			TSingleton<chr.ChrLoader>.getInstance.ReleaseAnimClips();
		}
		if (m_cache != null) {
			m_cache.Clear();
		}
		if (m_tex_cache != null) {
			m_tex_cache.Clear();
		}
		return clearAsssetbundle();
	}
	
	/// <summary>
	/// Clears all cache.
	/// </summary>
	public AsyncOperation clearAllCache()
	{
		if (m_remain_cache != null) {
			if(TSingleton<chr.ChrLoader>.getInstance != null) {
				TSingleton<chr.ChrLoader>.getInstance.ReleaseAnimClips();
			}
			m_remain_cache.Clear();
		}

		_clearRemainAsssetbundle();
		return clearCache();
	}

	/// <summary>
	/// Follows file path to bundle name to encode flag; any missing lookup returns false, so the
	/// file is treated as unencrypted.
	/// </summary>
	public bool CheckAssetBundleEncode( string path )
	{
		return m_ab_encode != null && tbl_file2ab.ContainsKey( path ) && CheckAssetBundleEncode_fromBundle( tbl_file2ab[path] );
	}

	public bool CheckAssetBundleEncode_fromBundle( string ab_name )
	{
		return ((m_ab_encode != null) && m_ab_encode.ContainsKey(ab_name) && m_ab_encode[ab_name]);
	}

	// ファイル名から拡張子を除いたパスを返します
	public string omitExtention(string path)
	{
		string extention = Path.GetExtension(path);
		if (!string.IsNullOrEmpty(extention) && Array.IndexOf(convertExtension, extention) < 0) {
			string name = Path.ChangeExtension(path, null);
			if (!string.IsNullOrEmpty(name)) {
				return name;
			}
		}
		return path;
	}

	/// <summary>
	/// Example: "/Resources/UI//icon.png" becomes "/Resources/UI//icon", then "/Resources/UI/icon",
	/// then "Resources/UI/icon", and finally "UI/icon". A "//" at index 0 is not replaced.
	/// </summary>
	private string convFilePath(string path)
	{
		path = omitExtention(path);
		if (path.IndexOf("//") > 0) {
			path = path.Replace("//", "/");
		}
		if (path.IndexOf("/") == 0) {
			path = path.Remove(0, 1);
		}
		if (path.IndexOf("Resources/")>=0) {
			path = path.Replace("Resources/", string.Empty);
		}
		return path;
	}

	/// <summary>
	/// Load resource from assetBundle
	/// </summary>
	private UnityEngine.Object LoadAsset(AssetBundle ab, AssetBundleDef.RESOURCE_TYPE res_type, string fname)
	{
		UnityEngine.Object data = null;

		switch (res_type) {
		case AssetBundleDef.RESOURCE_TYPE.Font:
		case AssetBundleDef.RESOURCE_TYPE.ResidentModel:
		case AssetBundleDef.RESOURCE_TYPE.Model:
		case AssetBundleDef.RESOURCE_TYPE.GameObject:
			data = ab.Load(fname, typeof(UnityEngine.GameObject));
			break;
		case AssetBundleDef.RESOURCE_TYPE.Texture:
			data = ab.Load(fname, typeof(UnityEngine.Texture));
			break;
		case AssetBundleDef.RESOURCE_TYPE.Script:
		case AssetBundleDef.RESOURCE_TYPE.TextAsset:
			data = ab.Load(fname, typeof(UnityEngine.TextAsset));
			break;
		case AssetBundleDef.RESOURCE_TYPE.Material:
			data = ab.Load(fname, typeof(UnityEngine.Material));
			break;
		default:
			data = ab.Load(fname);
			break;
		}
		return data;
	}

	public UnityEngine.Object loadResource(string path)
	{
		UnityEngine.Object data = null;

		string format = string.Empty;
		Match mc = REG_RESOURCE.Match(path);
		if (mc.Success) {
			foreach(Capture cap in mc.Groups[2].Captures)
			{
				format += cap;
			}
			format += Path.GetFileName(path);
		} else {
			format = path;
		}
		data = Resources.Load(omitExtention(format));

		return data;
	}

	// 渡したパスがリストに含まれていたらリクエストのインデックスを返す
	private int getContainsRequestPathIndex(string search_path)
	{
		if (m_load_request_list.Count == 0) {
			return -1;
		}
		for(int idx=0, max=m_load_request_list.Count; idx < max; ++idx) {
			if (m_load_request_list[idx].get_path.CompareTo(search_path) == 0 && m_load_request_list[idx].is_running) {
				return idx;
			}
		}
		return -1;
	}

	// 渡したパスがリストに含まれているか
	private bool ContainsRequestPath(string search_path)
	{
		if (m_load_request_list.Count == 0) {
			return false;
		}
		foreach (LoadRequest req in m_load_request_list) {
			if (req.get_path.CompareTo(search_path) == 0) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// The request is added before LoadComplete is attached so that LoadComplete can find and
	/// remove it. Only the first three entries start at once; the rest stay in Stop. Status is set
	/// to Loading before poststart because poststart can call post synchronously, and LoadComplete
	/// matches only running requests.
	/// </summary>
	private void EntryLoadRequestList(LoadRequest load_request)
	{
		m_load_request_list.Add(load_request);
		load_request.addCallback(new System.WeakReference(null), new Loader.onComplete(LoadComplete));
		load_request.prestart();
		if(m_load_request_list.Count <= 3) {
			Log("LoadRequest_Begin: " + load_request.get_path);
			load_request.status = LoadRequest.Status.Loading;
			load_request.poststart(true);
		}
	}

	// ロード処理の完了
	/// <summary>
	/// Request to end handler
	/// </summary>
	public void LoadComplete(UnityEngine.Object obj, string path)
	{
		int container_idx = getContainsRequestPathIndex(path);
		if (container_idx >= 0) {
			bool is_running = m_load_request_list[container_idx].is_running;
			m_load_request_list.RemoveAt(container_idx);
			
			if (m_load_request_list.Count > 0) {
				if (is_running) {
					Log("LoadRequest_Begin_fromComplete: " + path);
					LoadRequest[] req_list = m_load_request_list.ToArray();
					foreach(LoadRequest req in req_list) {
						if (req.status == LoadRequest.Status.Stop) {
							req.status = LoadRequest.Status.Loading;
							req.poststart(true);
						}
					}
				}
			}
		} else {
			LogError(MethodBase.GetCurrentMethod().Name + ": Not Fount Request Path !!");
		}
	}

	/// <summary>
	/// Works on a copy because disableTarget can remove entries from m_load_request_list through
	/// LoadComplete.
	/// </summary>
	public void removeRequest(object obj)
	{
		if(m_load_request_list == null) {
			return;
		}

		var req_list_1 = m_load_request_list.ToArray();
		for(int i=0; i<req_list_1.Length; ++i)
		{
			LoadRequest.Target set_target_dummy;
			if(req_list_1[i].Contain(obj, out set_target_dummy)) {
				LogWarning(MethodBase.GetCurrentMethod().Name + " --- " + m_load_request_list[i].get_path + " --- " + m_load_request_list[i].status + "--- req_ct: " + req_list_1.Length, true);
				set_target_dummy.m_callback = null;
				req_list_1[i].disableTarget(obj);
			}
		}// for
	}

	private void clearFsRequest(CriFsRequest req)
	{
		req.Dispose();
		m_request_list.Remove(req);
	}
	private void clearFsRequestAll()
	{
		if (m_request_list == null) return;
		if (m_request_list.Count <= 0) return;

		foreach (CriFsRequest req in m_request_list) {
			req.Dispose();
		}
		if (m_request_list != null) {
			m_request_list.Clear();
		}
	}

	public IEnumerator openErrorDialog(string fmt)
	{
		TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(fmt, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
		yield break;
	}

	private void OnDisable()
	{
		clearFsRequestAll();
		clearRemainAsssetbundle();
	}

	private void OnApplicationQuit()
	{
		Dbg.Log("Loader finalize start --- Loader App Quit !!");
		finalize();
	}

	private bool isForceResources(string path)
	{
		foreach(string force_path in m_force_resources) {
			if(path.Contains(force_path)) {
				return true;
			}
		}
		return false;
	}

	private bool isFroceEffectResources(string path)
	{
		string fname = Path.GetFileName(path);
		if(!string.IsNullOrEmpty(fname) && Array.IndexOf(m_force_effect_resources, fname) >= 0) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// VIEW TEXTURE CACHE
	/// </summary>
	public class TextureCache
	{
		public class CacheInfo {
			public string name;
			public int size;
			public CacheInfo(string set_name, int set_size){
				name = set_name;
				size = set_size;
			}
		}
		private int m_size;
		private List<CacheInfo> m_tex_info = new List<CacheInfo>();

		public int cache_size {
			get { return m_size; }
		}
		public CacheInfo getCacheInfo(int idx)
		{
			if(m_tex_info == null) {
				return null;
			}
			if(idx < 0 || m_tex_info.Count <= idx) {
				return null;
			}
			return m_tex_info[idx];
		}
		public CacheInfo getCacheInfo(string cache_name)
		{
			CacheInfo info = null;
			foreach(var info_key in m_tex_info)
			{
				if(info_key.name.CompareTo(cache_name) == 0){
					info = info_key;
					break;
				}
			}
			return info;
		}
		public int getCacheSize()
		{
			int sum = 0;
			foreach(var info in m_tex_info) {
				sum += info.size;
			}
			m_size = sum;
			return m_size;
		}
		public void Add(string set_name, int set_size)
		{
			m_tex_info.Add(new CacheInfo(set_name, set_size));
			m_size += set_size;
		}
		/// <summary>
		/// Drops the oldest entry and subtracts its size.
		/// </summary>
		public void Remove()
		{
			m_size -= m_tex_info[0].size;
			m_tex_info.RemoveAt(0);
		}
		public void Clear()
		{
			m_tex_info.Clear();
			m_size = 0;
		}
		public int Count()
		{
			if(m_tex_info == null) {
				return 0;
			}
			return m_tex_info.Count;
		}
	}
	private TextureCache m_tex_cache = new TextureCache();

	/// <summary>
	/// CLASS Load Request
	/// </summary>
	public class LoadRequest
	{
		public Loader m_parent;

		private string m_path;
		private UnityEngine.Object m_data;
		private AssetBundleDef.RESOURCE_TYPE m_res_type;
		private List<Target> m_target = new List<Target>();
		private bool m_remove_request;
		private Status m_status;
		private bool m_is_remain;

		public enum Status : int
		{
			Stop,
			Loading,
			Complete,
			Wait,
			Error,
		}

		public class Target
		{
			public System.WeakReference m_weak_ref;
			public Loader.onComplete m_callback;

			public Target(System.WeakReference set_ref, Loader.onComplete set_callback)
			{
				m_weak_ref = set_ref;
				m_callback = set_callback;
			}
		}

		/// <summary>
		/// A target is always added, even for a null owner or callback, so the first caller's
		/// callback is kept.
		/// </summary>
		public LoadRequest(string path = null, Loader.onComplete target = null, object set_obj=null, AssetBundleDef.RESOURCE_TYPE res_type = AssetBundleDef.RESOURCE_TYPE.Other, bool set_is_remain=false)
		{
			m_parent = Loader.getInstance();
			m_path = path;
			m_data = null;
			m_target.Add(new Target(new System.WeakReference(set_obj), target));
			m_res_type = res_type;
			m_status = Status.Stop;
			m_is_remain = set_is_remain;
		}

		public string get_path {
			get { return m_path; }
		}

		public List<Target> target {
			get { return m_target; }
		}
		public Loader parent {
			get { return Loader.getInstance(); }
		}

		public bool remove_request {
			get { return m_remove_request; }
			set { m_remove_request = value; }
		}

		public bool is_running {
			get { return m_status == Status.Loading; }
		}

		public Status status {
			get { return m_status; }
			set { m_status = value; }
		}

		public void addCallback(System.WeakReference wref, Loader.onComplete callback)
		{
			if (m_target == null) {
				m_target = new List<Target>();
			}
			m_target.Add(new Target(wref, callback));
		}

		/// <summary>
		/// Exists target
		/// </summary>
		public bool Contain(object obj, out Target set_target)
		{
			if(m_target != null && m_target.Count > 0) {
				foreach(LoadRequest.Target target in m_target) {
					if(target.m_weak_ref == null || target.m_weak_ref.Target == null) {
						continue;
					}
					try{
						if(target.m_weak_ref.Target.Equals(obj)) {
							set_target = target;
							return true;
						}
					}catch(Exception e){
						LogError(e.Message);
						
					}
				}
			}
			set_target = null;
			return false;
		}

		public void start()
		{
			prestart();
			poststart(false);
		}
		public void ef_start()
		{
			prestart();
			ef_poststart();
		}

		public void prestart()
		{
		}

		/// <summary>
		/// Lookup order: resident cache, normal cache, forced Resources paths, resident bundle,
		/// cached bundle by bundle name, cached bundle by file path, then a file on disk. A file
		/// missing from the table gives an empty bundle name, fails the flag lookup and falls back
		/// to Resources through post.
		/// </summary>
		public void poststart(bool is_async)
		{
			if(m_parent.m_remain_cache.ContainsKey(m_path)) {
				Log("LoadRequest : 一次シーン内常駐キャッシュ利用( total_count: " + m_parent.m_remain_cache.Count + ") --- " + m_path);
				m_data = m_parent.m_remain_cache[m_path];
				post();
				return;
			}else if(m_parent.m_cache.ContainsKey(m_path)) {
				Log("LoadRequest : 一次キャッシュ利用( total_count: " + m_parent.m_cache.Count + ") --- " + m_path);

				m_data = m_parent.m_cache[m_path];
				post();
				return;
			}else if(m_parent.isForceResources(m_path)) {
				Log("LoadRequest : from Resouces --- " + m_path);
				post();
				return;
			}

			AssetBundle ab = null;
			//キャッシュ探し
			string target_bundle_name = string.Empty;
			if(m_parent.m_tbl_file2ab.ContainsKey(m_path)) {
				target_bundle_name = m_parent.m_tbl_file2ab[m_path];
			}

			if(m_parent.m_ab_remain_cache.ContainsKey(target_bundle_name)) {
				Log("LoadRequest : Normal 二次キャッシュ利用 - " + m_path);
				ab = m_parent.m_ab_remain_cache[target_bundle_name];
			} else if(m_parent.m_ab_cache.ContainsKey(target_bundle_name)) {
				Log("LoadRequest : Normal 二次キャッシュ利用 - " + m_path);
				ab = m_parent.m_ab_cache[target_bundle_name];

			} else if(m_parent.m_ab_cache.ContainsKey( m_path )) {
				Log("LoadRequest : Binary Pack 二次キャッシュ利用 - " + m_path);
				ab = m_parent.m_ab_cache[m_path];
			}
			if(ab != null) {
				if(is_async) {
					Loader.getInstance().StartCoroutine(loadAsyncAssetbundle(ab));
				} else {
					m_data = ab.Load(m_parent.getFileName(m_path));
					post();
				}

				return;
			}

			if(m_parent.ab_encode == null || m_parent.ab_pack == null
				|| !m_parent.ab_encode.ContainsKey(target_bundle_name)
				|| !m_parent.ab_pack.ContainsKey(target_bundle_name)
			) {
				post();
				return;
			}

			bool is_pack = false;
			if (m_parent.ab_pack != null && m_parent.ab_pack.ContainsKey(target_bundle_name)) {
				is_pack = m_parent.ab_pack[target_bundle_name];
			}

			if(is_async) {	// Async Load
				Log("AsyncLoadStart : " + m_path);
				// Packed bundles are stored under the bundle name, unpacked ones under the file
				// path.
				string al_path = is_pack ? Loader.PATCH_LOCATION + target_bundle_name : Loader.PATCH_LOCATION + m_path;
				int run_idx = -1;
				for(int idx=0; idx<m_parent.m_running_request.Count; ++idx) {
					var run_req = m_parent.m_running_request[idx];
					if(run_req.path.CompareTo(al_path) == 0) {
						run_idx = idx;
						break;
					}
				}
				if(run_idx >= 0) {
					m_parent.StartCoroutine(createAndAbstractAssetBundle(m_parent.m_running_request[run_idx].running_req));
					m_parent.m_running_request.RemoveAt(run_idx);
				} else if(System.IO.File.Exists(al_path)) {
					AsyncLoader al = new AsyncLoader(al_path, alComplete);
					al.val = this;
					al.start();
				} else {
					// A file listed in the tables but missing on disk loses its version, so the
					// next patch downloads it again.
					post();
					if (m_parent.m_tbl_file2ab.ContainsKey(m_path)) {
						m_parent.removeVersionInfo(m_path);
					}
				}
			}
			else if(!m_parent.CheckAssetBundleEncode(m_path)) {
			// if exists -> fast load  else <- load from Resources
				string path = PATCH_LOCATION + (is_pack ? target_bundle_name : m_path);
				if (System.IO.File.Exists(path)) {
					Log("非圧縮なので完了復帰(CreateFromFile)します。 : " + path) ;
					createAndAbstractAssetBundleComplete(path);
				} else {
					Log("AssetBundleが見つからないのでResources内から読み込む : " + path);
					post();
					if (m_parent.m_tbl_file2ab.ContainsKey(m_path)) {
						m_parent.removeVersionInfo(m_path);
					}
				}

			} else {
				LogWarning("圧縮されているので完了(CreateFromFile)呼び出しはできない ---> Resources内から読み込む : " + target_bundle_name + " --- File Load from Resources --- " + m_path);
				post();
			}
		}	// bundle search

		/// <summary>
		/// Every effect lives in the single "04_Effect_Assets" bundle, which stays resident once
		/// opened. Names on the forced list skip it and go to Resources through post.
		/// </summary>
		public void ef_poststart()
		{
			if(m_parent.m_cache.ContainsKey(m_path)) {
				Log("Effect LoadRequest : 一次キャッシュ利用( total_count: " + m_parent.m_cache.Count + ") --- " + m_path);
				m_data = m_parent.m_cache[m_path];
				post();
				return;
			} else {
				AssetBundle ab = null;
				string key_name = "04_Effect_Assets";
				if(m_parent.m_ab_remain_cache.ContainsKey(key_name)) {
					Log("LoadRequest : Normal 二次キャッシュ利用 - " + m_path);
					ab = m_parent.m_ab_remain_cache[key_name];
				}
				if(ab != null) {
					m_data = m_parent.LoadAsset(ab, m_res_type, m_parent.getFileName(m_path));
					post();
					return;
				} else {
					if(m_parent.isFroceEffectResources(m_path)) {
						Log("LoadRequest Effect: from Resouces --- " + m_path);
					} else {
						string path = Loader.PATCH_LOCATION + key_name;
						if(System.IO.File.Exists(path)) {
							createAndEfAssetBundleComplete(path);
							return;
						}
					}

				}
			}
			post();
		}

		/// <summary>
		/// Falls back to mainAsset when no asset has the file name, and unloads the bundle
		/// afterwards unless a cache holds it.
		/// </summary>
		private IEnumerator loadAsyncAssetbundle(AssetBundle ab, string file_name=null)
		{
			if(string.IsNullOrEmpty(file_name)) {
      			file_name = m_parent.getFileName(m_path);
			}
			
			m_data = ab.Load(file_name);
			if(m_data == null) {
				m_data = ab.mainAsset;
			}
			if(!m_parent.m_ab_cache.ContainsValue(ab) && !m_parent.m_ab_remain_cache.ContainsValue(ab)) {
				ab.Unload(false);
			}
			post();
			yield break;
		}

		/// <summary>
		/// Does nothing after the request was removed. When the bundle is encoded, buffer_dec is
		/// the same array after it has been passed to AES.Decode.
		/// </summary>
		private void alComplete(string path, AsyncLoader al)
		{
			if(m_remove_request) {
				return;
			}
			byte[] buffer = al.getBuffer();
			if(buffer == null) {
				LogWarning("LoadRequest : Asyncloader Not Found path --- " + path);
				post();
				return;
			}
			byte[] buffer_dec = null;
			if(m_parent.CheckAssetBundleEncode(m_path)) {
				AES.Decode(buffer, 0, 0);
				buffer_dec = buffer;
			} else {
				buffer_dec = buffer;
			}

			Loader.getInstance().StartCoroutine(createAndAbstractAssetBundle(buffer_dec, path));
		}

		/// <summary>
		/// Removing PATCH_LOCATION from the path gives the relative name removeVersionInfo expects.
		/// A request removed during creation leaves its entry in m_running_request for a later
		/// poststart to reuse.
		/// </summary>
		private IEnumerator createAndAbstractAssetBundle(byte[] ba, string path)
		{
			AssetBundleCreateRequest ab_req = AssetBundle.CreateFromMemory(ba);
			if (!ab_req.isDone) {
				yield return ab_req;
			}
	
			AssetBundleRunnningRequest running_req = new AssetBundleRunnningRequest(path, ab_req);
			m_parent.m_running_request.Add(running_req);

			if(m_remove_request) {
				yield break;
			}

			AssetBundle ab = ab_req.assetBundle;
			if(ab == null) {
				Debug.LogError("LoadRequest : CreateFromMemory failure. --- " + path);
				m_parent.removeVersionInfo(path.Replace(Loader.PATCH_LOCATION, string.Empty));
				post();
				yield break;
			}else {
				m_parent.m_running_request.Remove(running_req);
			}

			string file_name = m_parent.getFileName(m_path);
			yield return Loader.getInstance().StartCoroutine(loadAsyncAssetbundle(ab, file_name));
			
			yield break;
		}
		/// <summary>
		/// Polls progress each frame, takes mainAsset, and unloads the bundle at once because it is
		/// never cached here.
		/// </summary>
		private IEnumerator createAndAbstractAssetBundle(AssetBundleCreateRequest ab_req)
		{
			while (ab_req.progress < 1.0f) {
				yield return null;
			}
			AssetBundle ab = ab_req.assetBundle;
			if(ab == null) {
				Debug.LogError("Track LoadRequest : CreateFromMemory failure. --- " + m_path);
				post();
				yield break;
			}

			m_data = ab.mainAsset;
			ab.Unload(false);

			post();
		}

		/// <summary>
		/// Packed bundles are cached under their bundle name, others under the path after the last
		/// "patch/". Example: ".../patch/ui/a" is cached as "ui/a"; an index of 0 caches nothing
		/// and the bundle is unloaded.
		/// </summary>
		private bool createAndAbstractAssetBundleComplete(string path)
		{

			AssetBundle ab = createCompleteBunle(path);
			if (ab == null) {
				return false;
			}
			bool is_pack = false;
			string ab_name = m_parent.m_tbl_file2ab.ContainsKey(m_path)
				? m_parent.m_tbl_file2ab[m_path]
				: string.Empty;
			if (m_parent.ab_pack.ContainsKey(ab_name)) {
				is_pack = m_parent.ab_pack[ab_name];
			}
			if(is_pack) {
				m_parent.m_ab_remain_cache[ab_name] = ab;
			}else {
				string file_path_head = "patch/";
				int idx = path.LastIndexOf(file_path_head);
				int len = file_path_head.Length;
				if(idx > 0) {
					string save_path = path.Substring(idx+len);
					m_parent.m_ab_remain_cache[save_path] = ab;
				}
			}
			m_data = ab.mainAsset;
			if(!m_parent.m_ab_remain_cache.ContainsValue(ab)) {
				ab.Unload(false);
			}
			post();
			return true;
		}
		/// <summary>
		/// Cached under the file name, which for this path is "04_Effect_Assets", the key
		/// ef_poststart looks up.
		/// </summary>
		private bool createAndEfAssetBundleComplete(string path)
		{

			AssetBundle ab = createCompleteBunle(path);
			if(ab == null) {
				return false;
			}
			string fname = System.IO.Path.GetFileName( path );

			m_parent.m_ab_remain_cache[fname] = ab;
			m_data = m_parent.LoadAsset(ab, m_res_type, m_parent.getFileName(m_path));
			post();

			return true;
		}
		/// <summary>
		/// When the bundle comes back null, post runs here already, so callers only return false.
		/// </summary>
		private AssetBundle createCompleteBunle(string path)
		{
			AssetBundle ab = null;
			
			try {
				ab = AssetBundle.CreateFromFile(path);
				if (ab == null) {
					LogError("LoadRequest : CreateFromFile " + path + " --- failure.");
					m_parent.removeVersionInfo(path.Replace(Loader.PATCH_LOCATION, string.Empty));
					post();
					return null;
				}
			} catch(Exception e) {
				Debug.LogError(MethodBase.GetCurrentMethod().Name + " --- " + e.Message);
				m_parent.removeVersionInfo(path.Replace(Loader.PATCH_LOCATION, string.Empty));

			}

			return ab;
		}

		// 取得した値の終了後処理を行います
		public void post()
		{
			if(m_data == null) {
				m_data = m_parent.loadResource(m_path);
			} 
			if (m_data != null) {
				if (m_is_remain) {
					m_parent.m_remain_cache[m_path] = m_data;
				}else {
					m_parent.m_cache[m_path] = m_data;
				}
				if(m_res_type == AssetBundleDef.RESOURCE_TYPE.Texture) {
					m_parent.m_tex_cache.Add(m_path, UnityEngine.Profiler.GetRuntimeMemorySize(m_data));
					if(m_parent.m_tex_cache.cache_size >= 15728640/*15MiB*/) {
						LogWarning(string.Format("RESOURCE_TYPE.Texture_cache_size: {0:n1}MB", (m_parent.m_tex_cache.cache_size/1048576f)));
						LogWarning("RESOURCE_TYPE.Texture_clear_cache!!");

						for(int idx=0, max=m_parent.m_tex_cache.Count(); idx<max; ++idx) {
							string cache_name = m_parent.m_tex_cache.getCacheInfo(idx).name;
							if(m_parent.m_cache.ContainsKey(cache_name)) {
								m_parent.m_cache.Remove(cache_name);
							}
						}
						m_parent.m_tex_cache.Clear();
						Resources.UnloadUnusedAssets();
					}
				}
				Log("### LoadRequest Callback　:  complete --- totale_alloc: " + (UnityEngine.Profiler.GetTotalAllocatedMemory()/1048576) + " MB --- " + m_path + " --- " + m_data);
			}

			// Targets are copied first so callbacks that touch this request cannot change the
			// loop. A target whose weak reference holds nothing still gets the callback.
			// Afterwards m_target is null, so a second post runs no callbacks.
			if(m_target != null && m_target.Count > 0) {
				Target[] targets = new Target[m_target.Count];
				m_target.CopyTo(targets);
				for(int i=0; i<targets.Length;++i)
				{
					try{
						Target target = targets[i];
						if(target != null){
							if(target.m_weak_ref.Target != null) {
								if(target.m_weak_ref.IsAlive) {
									if(target.m_callback != null) {
										target.m_callback(m_data, m_path);
									}
								}else {
									target.m_callback = null;
								}
							}else{
								if(target.m_callback != null) {
									target.m_callback(m_data, m_path);
								}
							}
						}
					}catch(Exception e){
						Dbg.LogError("Loaer post exception path: " + m_path + " --- " + e);
					}
				}
				m_target.Clear();
				m_target = null;
				targets = null;
			}
		}

		/// <summary>
		/// With no owner, every callback is cleared and LoadComplete runs at once so waiting
		/// requests can start. With an owner, only its callback is cleared and m_remove_request
		/// returns to false so others still get the result; if the owner is not a target,
		/// m_remove_request stays true and the async steps stop early.
		/// </summary>
		public void disableTarget(object obj=null)
		{
			m_remove_request = true;
			if(obj == null){
				foreach(var target_key in m_target)
				{
					target_key.m_callback = null;
				}
				LogWarning(MethodBase.GetCurrentMethod().Name + " --- immediate_remove", true);
				m_parent.LoadComplete(null, m_path);
			}else{
				LoadRequest.Target set_target;
				if(Contain(obj, out set_target)) {
					set_target.m_callback = null;
					m_remove_request = false;
				}
			}
		}
	}
	/// <summary>
	/// CLASS MULTI LOADER
	/// </summary>
	private  class MultiLoader
	{
		private Loader m_parent;
		private Loader.onCompleteAll m_target;
		private string[] m_path;
		private int m_count;
		private bool m_is_remain = false;

		private Dictionary<string, UnityEngine.Object> m_data;
		private System.WeakReference m_weak_ref;

		public MultiLoader(string[] path, Loader.onCompleteAll target, object set_obj, bool set_is_remain=false)
		{
			m_parent = Loader.getInstance();
			m_path = path;
			m_target = target;
			m_data = new Dictionary<string, UnityEngine.Object>();
			m_count = path.Length;
			m_weak_ref = set_obj == null ? null : new System.WeakReference(set_obj);
			m_is_remain = set_is_remain;
		}

		public void load()
		{
			if(m_path == null) {
				return;
			}
			if(m_path.Length == 0) {
				return;
			}
			foreach(string path in m_path)
			{
				m_parent.getFile(path, new Loader.onComplete(this.one), false);
			}
		}

		public void loadAsync()
		{
			if(m_path == null) {
				return;
			}
			if(m_path.Length == 0) {
				return;
			}
			foreach(string path in m_path)
			{
				object obj = (m_weak_ref == null) ? null : m_weak_ref.Target;
				m_parent.getFileAsync(
					path, 
					new Loader.onComplete(this.one),
					obj,
					m_is_remain
				);
			}
		}
		/// <summary>
		/// Names are used in order. With fewer names than paths the loop stops early, so the count
		/// never reaches zero and the target is never called.
		/// </summary>
		public void loadAsync(AssetBundleDef.RESOURCE_TYPE type, string[] names=null)
		{
			if(m_path == null) {
				return;
			}
			if(m_path.Length == 0) {
				return;
			}
			int find_idx = 0;
			foreach(string path in m_path)
			{
				object obj = (m_weak_ref == null) ? null : m_weak_ref.Target;
				if(names == null) {
					m_parent.getFileAsync(
						type,
						path,
						path,
						new Loader.onComplete(this.one) ,
						obj,
						m_is_remain
					);
				}else{
					if(names.Length <= find_idx)
					{
						Loader.LogError("Names Length Exception!!", false);
						break;
					}
					m_parent.getFileAsync(
						type,
						names[find_idx++],
						path,
						new Loader.onComplete(this.one),
						obj,
						m_is_remain
					);
				}
			}
		}

		/// <summary>
		/// Results are keyed by path, so two equal paths fill one key yet still count down twice.
		/// </summary>
		private void one(UnityEngine.Object obj, string path)
		{
			m_data[path] = obj;
			m_count--;
			if(m_count == 0 && m_target != null) {
				m_target(m_data);
			}
		}

		public void disableTarget()
		{
			m_target = null;
		}
	}

	/// <summary>
	/// The three log helpers have empty bodies, so their calls print nothing; only direct
	/// UnityEngine.Debug and Dbg calls reach the log.
	/// </summary>
	private static void Log(string msg, bool force=false)
	{
	}
	private static void LogWarning(string msg, bool force = false)
	{
	}
	private static void LogError(string msg, bool force = false)
	{
	}
#endregion

}

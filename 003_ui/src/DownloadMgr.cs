/*
 * Queues CPK installs and in-memory WWW loads, then runs them one at a time from update(), which
 * must be called every frame. Add methods put requests in a pool, and startRequests moves them to
 * the active list and sets is_busy. update starts the head request with onRequestDone attached and
 * times out a request whose progress stalls. onRequestDone finishes and pops that request. When
 * the list empties, counters reset and the end callback runs. Any failure goes through onError,
 * which reports the path, releases all requests and shows an error dialog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// ダウンロードを管理するクラス
/// </summary>
public class DownloadMgr : TSingleton<DownloadMgr>
{
	/// <summary>
	/// Base request: subclasses override Start, Update, GetProgress and RequestDoneProcess, and the
	/// manager drives them through these members only.
	/// </summary>
	public class IRequest : IDisposable
	{
		public string request_path;	// リクエストパス（1deviceCPKServerの下のパス）
		/// <summary>
		/// The manager adds onRequestDone here when the request starts, and duplicate requests
		/// append their own handlers.
		/// </summary>
		public CriFsRequest.DoneDelegate request_done_callback;
		protected CriFsRequest request_impl;

		/// <summary>
		/// エラーが起こったかどうか判定
		/// </summary>
		/// <value>The error.</value>
		public virtual string error
		{
			get
			{
				// An empty string means no error, matching the IsNullOrEmpty checks in
				// onRequestDone.
				if( request_impl != null )
				{
					return request_impl.error;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// 進捗取得
		/// </summary>
		/// <returns>The progress.</returns>
		public virtual float GetProgress()
		{
			return 0.0f;
		}

		/// <summary>
		/// リクエストの実装をもらう
		/// </summary>
		/// <returns>The request impl.</returns>
		public T GetRequestImpl<T>() where T : class
		{
			// Returns null when the implementation is absent or not of type T.
			return request_impl as T;
		}

		/// <summary>
		/// リクエスト開始
		/// </summary>
		public virtual void Start()
		{
		}

		/// <summary>
		/// リクエストのアップデート
		/// </summary>
		public virtual void Update()
		{
		}

		/// <summary>
		/// リクエストの強制終了
		/// </summary>
		public virtual void Stop()
		{
			if( request_impl != null )
			{
				request_impl.Stop();
			}
		}

		/// <summary>
		/// リクエストが正常に終了した時の処理
		/// </summary>
		public virtual void RequestDoneProcess()
		{
		}

		/// <summary>
		/// スコープを抜けたときに中身を空にする
		/// </summary>
		public virtual void Dispose()
		{
			// Fields are nulled so a second Dispose skips the implementation.
			if( request_impl != null )
			{
				request_impl.Dispose();
				request_impl = null;
			}

			request_path = null;
			request_done_callback = null;
		}
	}

	/// <summary>
	/// ダウンロード用リクエスト
	/// </summary>
	public class DownloadRequest : IRequest
	{
		public string install_path; // インストール先パス
		public Action<DownloadRequest> install_end_callback;

		/// <summary>
		/// DL開始
		/// </summary>
		public override void Start()
		{
			// Source is resource_url combined with request_path, and the target is under
			// CriWare.installTargetPath. The lambda reads request_done_callback when the install
			// finishes, so handlers added after Start are still called.
			request_impl = CriFsUtility.Install(
								null,
								Path.Combine( TSingleton<SettingsMgr>.Instance.settings.resource_url, request_path ),
								Path.Combine( CriWare.installTargetPath, install_path ),
								r => { if( request_done_callback != null ) request_done_callback( r ); } );
		}

		/// <summary>
		/// 進捗取得
		/// </summary>
		/// <returns>The progress.</returns>
		public override float GetProgress()
		{
			// Progress stays 0 until Start has created the install request.
			CriFsInstallRequest request = request_impl as CriFsInstallRequest;
			if( request == null )
			{
				return 0.0f;
			}

			return request.progress;
		}

		/// <summary>
		/// リクエストの実装をもらう
		/// </summary>
		/// <returns>The request impl.</returns>
		public CriFsInstallRequest GetRequestImpl()
		{
			return request_impl as CriFsInstallRequest;
		}

		/// <summary>
		/// 正常に終了した時の処理
		/// </summary>
		public override void RequestDoneProcess()
		{
			// 終了コールバックが来ていれば呼ぶ
			if( install_end_callback != null )
			{
				// This runs inside onRequestDone's try block, so an IOException thrown here is
				// reported as DiskFull.
				install_end_callback( this );
			}
		}

		/// <summary>
		/// スコープを抜ける時に中身を空にする
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			install_path = null;
		}
	}

	/// <summary>
	/// メモリ上に読み込む処理
	/// </summary>
	public class LoadOnMemoryRequest : IRequest
	{
		/// <summary>
		/// Uses WWW, not request_impl, for the transfer, so error, progress and data all come from
		/// www_instance.
		/// </summary>
		public Action<LoadOnMemoryRequest> load_end_callback;
		private WWW www_instance;

		/// <summary>
		/// ロードの実装だから
		/// </summary>
		/// <value>The error.</value>
		public override string error
		{
			get
			{
				if( www_instance != null )
				{
					return www_instance.error;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// 読み込み開始
		/// </summary>
		public override void Start()
		{
			// パス訂正
			www_instance = new WWW( Path.Combine( TSingleton<SettingsMgr>.Instance.settings.resource_url, request_path).Replace("\\", "/") );
		}

		/// <summary>
		/// アップデートだから
		/// </summary>
		public override void Update()
		{
			if( www_instance == null )
			{
				return;
			}

			// No CriFsRequest exists here, so the done callback gets null; onRequestDone ignores
			// its argument and uses m_current_request.
			if( www_instance.isDone )
			{
				request_done_callback(null);
			}
		}
	
		/// <summary>
		/// 進捗取得
		/// </summary>
		/// <returns>The progress.</returns>
		public override float GetProgress()
		{
			if( www_instance == null )
			{
				return 0.0f;
			}

			return www_instance.progress;
		}

		/// <summary>
		/// リクエストの実装をもらう
		/// </summary>
		/// <returns>The request impl.</returns>
		public CriFsLoadFileRequest GetRequestImpl()
		{
			return request_impl as CriFsLoadFileRequest;
		}

		/// <summary>
		/// 正常に終了した時の処理
		/// </summary>
		public override void RequestDoneProcess()
		{
			if( www_instance == null )
			{
				return;
			}

			if( load_end_callback != null )
			{
				load_end_callback( this );
			}
		}

		/// <summary>
		/// バイナリデータを取得
		/// </summary>
		/// <returns>The byte data.</returns>
		public byte[] GetByteData()
		{
			// Gives null when the load failed or never started.
			if( !string.IsNullOrEmpty(error) )
			{
				return null;
			}

			if( www_instance != null )
			{
				return www_instance.bytes;
			}

			return null;
		}

		/// <summary>
		/// テキストデータをもらう
		/// </summary>
		/// <returns>The byte data.</returns>
		public string GetStringData()
		{
			// Gives an empty string when the load failed or never started.
			if( !string.IsNullOrEmpty(error) )
			{
				return string.Empty;
			}

			if( www_instance != null )
			{
				return www_instance.text;
			}

			return string.Empty;
		}

		/// <summary>
		/// スコープを抜ける時に中身を空にする
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();

			load_end_callback = null;
			if( www_instance != null )
			{
				www_instance.Dispose();
				www_instance = null;
			}
		}
	}

	/// <summary>
	/// Active queue: its head is the running request and stays in the list until onRequestDone
	/// removes it. m_request_pool holds requests until startRequests.
	/// </summary>
	private List<IRequest>	m_request_list = new List<IRequest>();
	private List<IRequest>	m_request_pool = new List<IRequest>();
	private IRequest		m_current_request;

	private Action 	m_download_end_callback;
	/// <summary>
	/// Gets the failing request's path, or null when none was running; it is cleared after firing
	/// and after a full successful run.
	/// </summary>
	public  event Action<string>	m_download_error_callback;

	/// <summary>
	/// The total grows with each startRequests call while busy, and both counts reset when the list
	/// empties.
	/// </summary>
	private int		m_complete_request_count;
	private int		m_total_request_count;
	public	int		complete_request_count	{ get { return m_complete_request_count; } }
	public	int		total_request_count		{ get { return m_total_request_count; } }

	private bool m_is_busy;
	public	bool	is_busy		{ get { return m_is_busy; } }

	private bool m_is_error;
	public	bool	is_error	{ get { return m_is_error; } }

	// 進捗を扱うために変数作っておく
	private float	m_prev_progress;
	/// <summary>
	/// A value of 0 means stall timing is not running.
	/// </summary>
	private float	m_stopped_began_time;
	/// <summary>
	/// Seconds of real time without any progress change before a request fails.
	/// </summary>
	static private readonly float	TIMEOUT_TIME		= 180;	// タイムアウト時間（進捗ストップで図る）
	/// <summary>
	/// Transfer rates in MB per second, used only by the reference time estimates.
	/// </summary>
	static private readonly float	REFERENCE_3G_MBPS	= 0.128f;	// 3Gは128kb/s（システム設計書：表5-2－1）
	static private readonly float	REFERENCE_WIFI_MBPS	= 0.544f;	// Wifiは0.544MB/s（システム設計書：図5-1－1）

	/// <summary>
	/// Selects which PROTO_ERR string onError shows.
	/// </summary>
	private enum ErrorType
	{
		TimeOut, 	// タイムアウト
		DiskFull, 	// 容量不足
		Other,		// その他
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <returns><c>true</c>, if initialize was successed, <c>false</c> otherwise.</returns>
	public bool initialize()
	{
		return true;
	}

	/// <summary>
	/// ダウンロードリクエストを追加
	/// </summary>
	public void addDownloadRequest( DownloadRequest add_request )
	{
		// プールに入っているかどうか確認
		var same_request_in_requests_pool = m_request_pool.FirstOrDefault(req => {return req.request_path == add_request.request_path;});
		// Duplicates are found by request_path. Only the new request's done callback is moved to
		// the existing one; the new object is not queued, so its own end callback never runs.
		if( same_request_in_requests_pool != null )
		{
			Dbg.LogWarning("既にリクエストプールに追加済み");
			same_request_in_requests_pool.request_done_callback += add_request.request_done_callback;
			return;
		}

		// リクエスト済みかどうか確認（リクエスト済みならもうなにもしない）
		var same_request_in_progress = m_request_list.FirstOrDefault(req => {return req.request_path == add_request.request_path;});
		if( same_request_in_progress != null )
		{
			Dbg.LogWarning("既にリクエスト済み");
			same_request_in_progress.request_done_callback += add_request.request_done_callback;
			return;
		}

		m_request_pool.Add(add_request);
	}

	/// <summary>
	/// ダウンロードリクエストを複数登録（ダウンロード漏れがあった場合はここからリトライができる）
	/// </summary>
	/// <param name="requests">Requests.</param>
	public void addDownloadRequests( DownloadRequest[] requests )
	{
		foreach( var req in requests )
		{
			addDownloadRequest(req);
		}
	}

	/// <summary>
	/// 読み込みリクエストを追加
	/// </summary>
	/// <param name="add_request">Add request.</param>
	public void addLoadRequest( LoadOnMemoryRequest add_request )
	{
		// プールに入っているかどうか確認
		var same_request_in_requests_pool = m_request_pool.FirstOrDefault(req => {return req.request_path == add_request.request_path;});
		if( same_request_in_requests_pool != null )
		{
			Dbg.LogWarning("既にリクエストプールに追加済み");
			same_request_in_requests_pool.request_done_callback += add_request.request_done_callback;
			return;
		}

		// リクエスト済みかどうか確認（リクエスト済みならもうなにもしない）
		var same_request_in_progress = m_request_list.FirstOrDefault(req => {return req.request_path == add_request.request_path;});
		if( same_request_in_progress != null )
		{
			Dbg.LogWarning("既にリクエスト済み");
			same_request_in_progress.request_done_callback += add_request.request_done_callback;
			return;
		}

		m_request_pool.Add(add_request);
	}

	/// <summary>
	/// 読み込みリクエストを複数追加
	/// </summary>
	/// <param name="add_request">Add request.</param>
	public void addLoadRequests( LoadOnMemoryRequest[] requests )
	{
		foreach( var req in requests )
		{
			addLoadRequest( req );
		}
	}

	/// <summary>
	/// ダウンロード開始
	/// </summary>
	public void startRequests( Action request_end_callback = null )
	{
		// Example: starting 2 requests, then 3 more before the first batch ends, gives a total of
		// 5.
		m_total_request_count = m_total_request_count + m_request_pool.Count;

		m_request_list.AddRange(m_request_pool);
		m_request_pool.Clear();

		m_download_end_callback += request_end_callback;

		// is_busy is set even with an empty pool, so the next update runs the end callback
		// straight away.
		m_is_busy = true;
	}

	/// <summary>
	/// 終了コールバックの追加
	/// </summary>
	/// <param name="request_end_callback">Request end callback.</param>
	public void addDownloadEndCallback( Action request_end_callback )
	{
		m_download_end_callback += request_end_callback;
	}

	/// <summary>
	/// ダウンロードのアップデート
	/// </summary>
	public void update()
	{
		if( !m_is_busy )
		{
			return;
		}

		if( m_request_list.Count == 0 )
		{
			// 初期化
			m_stopped_began_time = 0.0f;
			m_prev_progress = 0.0f;

			m_complete_request_count = 0;
			m_total_request_count = 0;

			m_is_busy = false;

			// DLが全部終わった時に呼ばれる
			if( m_download_end_callback != null )
			{
				// If the callback throws, onError's release clears it, along with the error
				// callback.
				try
				{
					m_download_end_callback();
				}
				catch( IOException ex )
				{
					Dbg.LogError( ex );
					onError( ErrorType.DiskFull );
					return;
				}
				catch( Exception ex )
				{
					Dbg.LogError( ex );
					onError( ErrorType.Other );
					return;
				}

				m_download_end_callback = null;
			}

			m_download_error_callback = null;

			Dbg.Log("all request end.");
			return;
		}

		// 一つのリクエストの始め
		if( m_current_request == null )
		{
			// The head request starts here, and onRequestDone is attached before Start so no
			// completion is missed.
			m_stopped_began_time = 0.0f;
			m_prev_progress = 0.0f;
			m_current_request = m_request_list[0];
			m_current_request.request_done_callback += onRequestDone;
			Dbg.Log("request start : " + Path.Combine(TSingleton<SettingsMgr>.Instance.settings.resource_url, m_current_request.request_path) );
			m_current_request.Start();
		}
		else
		{
			// 通信中
			m_current_request.Update();

			// アップデート中に終了した時
			if( m_current_request == null || m_current_request.GetProgress() >= 1.0f )
			{
				// The request may have completed and cleared itself during Update, or finished
				// transferring, so stall timing stops instead of counting the wait for its
				// callback.
				Dbg.Log("タイムアウト計測停止1");
				m_stopped_began_time = 0.0f;
				m_prev_progress = 0.0f;
				return;
			}

			// 止まっている時間を調査
			if( m_stopped_began_time == 0.0f && m_current_request.GetProgress() == m_prev_progress )
			{
				Dbg.Log("タイムアウト計測開始 : " + UnityEngine.Time.realtimeSinceStartup);
				// Timing starts on the first frame with unchanged progress.
				m_stopped_began_time = UnityEngine.Time.realtimeSinceStartup;
			}
			else if( m_current_request.GetProgress() != m_prev_progress )
			{
				Dbg.Log("change progress : " + m_current_request.GetProgress());
				Dbg.Log("タイムアウト計測停止2");
				// Any change in progress stops the timer, so only an unbroken stall can reach the
				// timeout.
				m_stopped_began_time = 0.0f;
			}

			// 次のフレームに備え
			m_prev_progress = m_current_request.GetProgress();

			// タイムアウト
			if( m_stopped_began_time > 0.0f && UnityEngine.Time.realtimeSinceStartup - m_stopped_began_time >= TIMEOUT_TIME )
			{
				// Example: progress stuck at 0.4 from 100 s gives a timeout at 280 s, because 280
				// - 100 = 180.
				Dbg.LogError( m_current_request.request_path + " timeout" );
				Dbg.LogError("タイムアウト計測開始時間(" + m_stopped_began_time + " s) : タイムアウト時間(" + UnityEngine.Time.realtimeSinceStartup + " s) : 差分(" + (UnityEngine.Time.realtimeSinceStartup - m_stopped_began_time) + " s)");
				onError( ErrorType.TimeOut );
			}
		}
	}

	/// <summary>
	/// 進捗を取得
	/// </summary>
	public float getProgress()
	{
		// A total of 0, as after a reset, yields 0 instead of dividing by zero.
		if( m_total_request_count == 0 )
		{
			return 0.0f;
		}

		float current_request_progress = ( m_current_request == null ) ? 0.0f : m_current_request.GetProgress();

		// Example: 2 of 4 done and the current one at 0.5 gives (2 + 0.5) / 4 = 0.625.
		return ( m_complete_request_count + current_request_progress ) / m_total_request_count;
	}

	/// <summary>
	/// 解放処理
	/// </summary>
	public void release()
	{
		// リクエスト系を解放
		if( m_current_request != null )
		{
			// The current request is also the list's head, so the loop disposes it again; that
			// second Dispose finds its fields already null.
			m_current_request.Dispose();
			m_current_request = null;
		}

		foreach( var request in m_request_list )
		{
			request.Dispose();
		}
		m_request_list.Clear();

		foreach( var request in m_request_pool )
		{
			request.Dispose();
		}
		m_request_pool.Clear();

		// フラグ系を解除
		m_complete_request_count = 0;
		m_total_request_count = 0;

		// 変数系を解除
		m_prev_progress = 0.0f;
		m_stopped_began_time = 0.0f;

		// コールバック系を解除
		m_download_end_callback = null;
		m_download_error_callback = null;

		m_is_busy = false;
	}

	/// <summary>
	/// デストラクタ的な
	/// </summary>
	~DownloadMgr()
	{
		// Runs release when the garbage collector finalizes the manager.
		release();
	}

	/// <summary>
	/// 3Gでダウンロードした時に計算上どれだけ時間がかかるか調査
	/// </summary>
	/// <param name="file_size_mb">File size.</param>
	static public double Reference3GTime( float file_size_mb )
	{
		// Estimated seconds, rounded up: 1 MB / 0.128 = 7.8125, giving 8.
		return Math.Ceiling( file_size_mb / REFERENCE_3G_MBPS );
	}

	/// <summary>
	/// Wifiでダウンロードした時に計算上どれだけ時間がかかるか調査
	/// </summary>
	/// <param name="file_size_mb">File size.</param>
	static public double ReferenceWifiTime( float file_size_mb )
	{
		// Example: 1 MB / 0.544 ≈ 1.84, giving 2.
		return Math.Ceiling( file_size_mb / REFERENCE_WIFI_MBPS );
	}

	/// <summary>
	/// リクエストが正常終了した時のコールバック
	/// </summary>
	/// <param name="request">Request.</param>
	private void onRequestDone( CriFsRequest request )
	{
		if( m_current_request == null )
		{
			Dbg.LogError( "current request is null." );
			onError( ErrorType.Other );
			return;
		}

		Dbg.Log( "request done : " + m_current_request.request_path );

		// Any failure is reported as the Other error type; the request stays queued until
		// onError's release removes it.
		if( !string.IsNullOrEmpty( m_current_request.error ) )
		{
			Dbg.LogError( m_current_request.request_path + " request error : " + m_current_request.error );
			onError( ErrorType.Other );
			return;
		}

		try
		{
			m_current_request.RequestDoneProcess();
		}
		catch( IOException ex )
		{
			Dbg.LogError( ex );
			onError( ErrorType.DiskFull );
			return;
		}

		// Success: count the request, dispose it and pop the head, so the next update starts the
		// following one.
		m_complete_request_count++;
		m_current_request.Dispose();
		m_current_request = null;
		m_request_list.RemoveAt(0);

		m_stopped_began_time = 0.0f;
		m_prev_progress = 0.0f;
	}

	/// <summary>
	/// エラー時の挙動
	/// （ここまで進捗の処理書いてたけど、onErrorで初期化してて意味ないかもしれないな……一応、念のため）
	/// </summary>
	private void onError( ErrorType error_type )
	{
		if( m_current_request != null )
		{
			m_current_request.Stop();
		}

		// エラー時のコールバック呼ぶ
		if( m_download_error_callback != null )
		{
			// The path is read before release, which nulls both m_current_request and the
			// callback.
			m_download_error_callback( ( m_current_request != null ) ? m_current_request.request_path : null );
			m_download_error_callback = null;
		}

		// エラー時にCRIの機能を停止しておく
		release();

		string error_str = string.Empty;
		switch( error_type )
		{
			// タイムアウトの場合
			case ErrorType.TimeOut:
				error_str = StrTable.convTag( StrTable.getString(StrTable.MAIN_ID.PROTO_ERR,0,1) );
				break;
				
			// 容量不足の場合
			case ErrorType.DiskFull:
				error_str = StrTable.convTag( StrTable.getString(StrTable.MAIN_ID.PROTO_ERR,0,3) );
				break;
			
			// その他はその他
			default:
				error_str = StrTable.convTag( StrTable.getString(StrTable.MAIN_ID.PROTO_ERR,0,2) );
				break;
		}

		// Uses the Loader's coroutine dialog when a Loader is registered; otherwise the DialogMgr
		// dialog returns the player to the title.
		if( null != ServiceLocator<Loader>.Instance )
		{
			Loader loader = ServiceLocator<Loader>.getInstance;
			loader.StartCoroutine( loader.openErrorDialog( error_str ) );
		}
		else
		{
			TSingleton<DialogMgr>.getInstance.openErrorDialogDefault( error_str, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE );
		}
	}
}

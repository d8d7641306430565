/*
 * Caches banner textures by URL and runs downloads one at a time. A URL missing from the cache
 * joins a FIFO queue, and only its head is sent through HttpMgr. Recv stores a successful result,
 * runs every callback waiting on that URL, pops the head and sends the next one. m_load marks a
 * request in flight: a Release or Clear made during it is recorded in a flag and finished in Recv.
 * The class also owns the Banner lists per KIND, rebuilt by SetBannerData. Initialize must run
 * first, because it creates those lists and hooks scene changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/*
 * HomeバナーのTexture2Dをキャッシュする.
 * ゲーム内の同じタイミングで同時にネット通信は行うと頻繁にエラーが発生するため
 * キャッシュに無い場合のネット通信要求は予約キューに入れて順番に実行.
 */
public class BannerCache : TSingleton<BannerCache>
{
	/*
	 * キャッシュするTexture2D情報.
	 */
	public class Data
	{
		public string url;		// サーバーに渡されたURL.
		public Texture2D tex;	// キャッシュしている実データ.
	}

	/*
	 * ネット要求するURLのキュー.
	 */
	public class LoadData
	{
		public string url;						// サーバーに渡されたURL.
		public List<BannerCallback> callback = new List<BannerCallback>();	// 実データ受け取りコールバック.
	}

	public delegate void BannerCallback(Texture2D tex);

	/*
	 * バナーの種類.
	 */
	public enum KIND
	{
		HOME = 0,		// ホーム・クエスト.
		EXPLORE,		// 探索スポットバナー.
		TEAM_BATTLE,	// チーム戦.
		GACHA,			// ガチャ.
		sizeof_KIND,
	}

	private bool	m_load;				// ネット通信中.
	private bool	m_del_request;		// 削除を予約.
	private bool	m_clear_request;	// クリアを予約.
	private List<Data>	m_data_list = new List<Data>();		// キャッシュしているデータのリスト.
	private List<LoadData>	m_load_list = new List<LoadData>();		// ロード予定のデータのリスト.
	/// <summary>
	/// One list per KIND, indexed by its int value; entries stay null until Initialize fills them.
	/// </summary>
	private List<Banner>[]	m_banner_list = new List<Banner>[(int)KIND.sizeof_KIND];		// バナーのリスト.

	/*
	 * コンストラクタ.
	 */
	public BannerCache()
	{
	}

	/*
	 * 初期化.
	 */
	public void Initialize()
	{
		scene.SimpleSceneMgr mgr = TSingleton<scene.SimpleSceneMgr>.Instance;
		mgr.rendition_end_callback += OnChangeScene;
		// バナーリストの生成.
		for(int i = 0, max = m_banner_list.Length; i < max; i++)
		{
			m_banner_list[i] = new List<Banner>();
		}
	}

	/*
	 * 解放.
	 */
	public void Release(bool forcing = false)
	{
		// Recv reads m_load_list[0] when the response lands, so tearing down mid-request is put
		// off until Recv.
		if(m_load && !forcing)
		{
			// 次の隙間に削除する.
			m_del_request = true;
			return;
		}
		scene.SimpleSceneMgr mgr = TSingleton<scene.SimpleSceneMgr>.Instance;
		mgr.rendition_end_callback -= OnChangeScene;
		Clear( true );
		TSingleton<BannerCache>.delete();
	}

	/*
	 * キャッシュの削除.
	 */
	public void Clear(bool forcing = false)
	{
		// Cached textures go at once even when the queue must wait; only the queue is kept for the
		// in-flight Recv.
		m_data_list.Clear();
		if(m_load && !forcing)
		{
			// 次の隙間に削除する.
			m_clear_request = true;
			return;
		}
		m_load_list.Clear();
	}

	/*
	 * バナー情報を設定する.
	 */
	public void SetBannerData(proto.HomeShowReceiveData home_data)
	{
		Dbg.Log ("BannerCache.SetBannerData: バナー情報設定");

		// Notification.
		proto.HomeNotificationInfo notification_info = TSingleton<GameMgr>.getInstance.notification_info;
		// Each flag is a single bit of unlock_feature_flag; add_home_banner gates only server
		// HOME/QUEST banners, not the quest banner built below.
		bool add_home_banner = (notification_info.unlock_feature_flag & 16L) != 0;	// ホームバナー解放済み.
		bool add_team_battle_banner = (notification_info.unlock_feature_flag & 16384L) != 0;	// チーム戦解放済み.

		// コールバックを空にする.
		ClearCallback();
		// 既存のバナー情報を削除.
		foreach(List<Banner> banner_list in m_banner_list)
		{
			foreach(Banner banner in banner_list)
			{
				// Cancels each old banner's bundled loads; ClearCallback above already detached
				// queued downloads, which still finish and fill the cache.
				banner.Release();
			}
			banner_list.Clear();
		}
		// クエスト情報からHOMEバナー情報を追加.
		if(home_data.quests != null && 0 < home_data.quests.Length)
		{
			// 一番新しいクエストから再生するため配列の後ろが最新のクエストとなる.
			int last_quest = home_data.quests.Length;
				proto.QuestReceiveInfo quest_info = null;
				// Only the last quest entry is used, and its first new_quest item wins over the
				// first now_quest item.
				proto.QuestInfo last_quest_info = home_data.quests[last_quest-1];
				if( last_quest_info.new_quest != null )
				{
					quest_info = last_quest_info.new_quest[0];
				}
				else
				if( last_quest_info.now_quest != null )
				{
					quest_info = last_quest_info.now_quest[0];
				}

				if( quest_info != null )
				{
					Dbg.Log ("BannerCache.SetBannerData: ホームクエストバナー情報登録");
					m_banner_list[(int)KIND.HOME].Add(new Banner(quest_info));
				}
		}
		// バナー情報の登録.
		if(home_data.banners != null) {
			foreach(proto.HomeBannerInfo banner_info in home_data.banners) {
				// Types not listed here are ignored; EXPLORE and GACHA are added without any
				// unlock check.
				switch((HOME_BANNER_TYPE)banner_info.home_banner_type) {
					case HOME_BANNER_TYPE.HOME:
					case HOME_BANNER_TYPE.QUEST:
						// ホームバナー.
						Dbg.Log ("BannerCache.SetBannerData: ホームバナー情報登録");
						if(add_home_banner){
							m_banner_list[(int)KIND.HOME].Add(new Banner(banner_info));
						}
						break;
					case HOME_BANNER_TYPE.EXPLORE:
						// 探索スポットバナー.
						Dbg.Log ("BannerCache.SetBannerData: 探索バナー情報登録");
						m_banner_list[(int)KIND.EXPLORE].Add(new Banner(banner_info));
						break;
					case HOME_BANNER_TYPE.TEAMBATTLE:
						// チーム戦.
						Dbg.Log ("BannerCache.SetBannerData: チームバトルバナー情報登録");
						if( add_team_battle_banner ) {
							m_banner_list[(int)KIND.TEAM_BATTLE].Add(new Banner(banner_info));
						}
						break;
					case HOME_BANNER_TYPE.GACHA:
						// ガチャバナー.
						Dbg.Log ("BannerCache.SetBannerData: ガチャバナー情報登録");
						m_banner_list[(int)KIND.GACHA].Add(new Banner(banner_info));
						break;
				}
			}
		}
	}

	/*
	 * バナーのリストを取得する.
	 */
	public List<Banner> GetBannerList(KIND kind)
	{
		// Negative values and sizeof_KIND or above give null, so GetBannerNum reports 0 for them.
		if(kind < 0 || KIND.sizeof_KIND <= kind)
		{
			return null;
		}
		return m_banner_list[(int)kind];
	}

	/*
	 * バナー枚数を取得する.
	 */
	public int GetBannerNum(KIND kind)
	{
		List<Banner> banner_list = GetBannerList( kind );
		return (banner_list == null)? 0 : banner_list.Count;
	}

	/*
	 * Textureの読み込み要求.
	 */
	public void LoadBannerTex(string url, BannerCallback callback)
	{
		// urlチェック.
		if(url == null) {
			// Null and empty urls answer null synchronously without queueing.
			Dbg.LogWarning("BannerCache.LoadBannerTex: urlがnull");
			if(callback != null) { callback(null);}
			return;
		}
		if(url.Length <= 0) {
			Dbg.Log ("BannerCache.LoadBannerTex: urlのサイズがない");
			if(callback != null) { callback(null);}
			return;
		}
		// 過去に読み込んだか.
		foreach(Data data in m_data_list) {
			// Only successful downloads are ever stored, so a failed url is requested again next
			// time.
			if(data.tex != null && String.Compare(data.url, url) == 0) {
				// 既存.
				Dbg.Log ("BannerCache.LoadBannerTex: キャッシュから取得");
				if(callback != null) { callback( data.tex );}
				return;
			}
		}
		// 読み込みリストの重複チェック.
		foreach(LoadData load in m_load_list) {
			// A url already queued gains another callback instead of a second download. Example: A
			// sent, B queued, A asked again gives [A(cb1,cb3), B(cb2)]; one Recv for A runs cb1
			// and cb3.
			if(String.Compare(load.url, url) == 0) {
				// 読み込み中.
				Dbg.Log ("BannerCache.LoadBannerTex: 予約リスト多重登録");
				if(callback != null) {  load.callback.Add( callback );}
				return;
			}
		}
		// ネット読み込みリストに追加.
		LoadData load_data = new LoadData();
		load_data.url = url;
		if(callback != null) { 
			load_data.callback.Add( callback );
		}
		m_load_list.Add( load_data );

		// 送信.
		if(!m_load && 0 < m_load_list.Count) {
			Send();
		}
	}

	/*
	 * コールバックを空にする.
	 */
	private void ClearCallback()
	{
		foreach(LoadData load_data in m_load_list)
		{
			load_data.callback.Clear();
		}
	}
	
	/*
	 * ネット要求を送る.
	 */
	void Send()
	{
		Dbg.Log(string.Format("BannerCache.Send: {0}\n残り[{1}]", m_load_list[0].url, m_load_list.Count));
		m_load = true;
		// The head stays in the list until Recv removes it, which is how Recv knows which url
		// answered.
		TSingleton<HttpMgr>.Instance.send(m_load_list[0].url, Recv);
	}

	/*
	 * ネット要求から帰ってきた.
	 */
	void Recv(Texture2D tex)
	{
		Dbg.Log ("BannerCache.Recv: " + m_load_list [0].url + " >>> " + ((tex == null) ? "失敗" : "成功"));
        // Cleared first so that Release or Clear calls made from the callbacks below act at once
        // instead of being deferred.
        m_load = false;
        if( m_del_request) {
			// 削除要求があったので通信が終わったら削除.
			Dbg.Log ("BannerCache.Recv: 削除リクエストにより終了");
			m_del_request = false;
			// On a pending release or clear, the waiting callbacks are never run.
			Release( true );
			return;
		} else
		if( m_clear_request ) {
			// クリア要求があったのでクリアして終了.
			Dbg.Log ("BannerCache.Recv: クリアリクエストにより終了");
			m_clear_request = false;
			Clear( true );
			return;
		}
		// 取得したデータをキャッシュに保存.
		if(tex != null) {
			Data data = new Data();
			data.url = m_load_list[0].url;
			data.tex = tex;
			m_data_list.Add( data );
		}
		// コールバック.
		if(0 < m_load_list[0].callback.Count)
		{
			foreach(BannerCallback callback in m_load_list[0].callback)
			{
				// Failures reach callbacks as null; Banner then loads its blank image.
				callback(tex);
			}
		}
		// 次へ.
		m_load_list.RemoveAt(0);
		if(0 < m_load_list.Count) {
			Dbg.Log(string.Format("BannerCache.Recv: 次へ 残り[{0}]", m_load_list.Count));
			Send();
		}
	}

	/*
	 * シーンが切り替わる前.
	 */
	private void OnChangeScene()
	{
		// ネット要求を送る状態に戻す.
		m_load = false;

		// Returning to Home fails every waiting callback with null; Title and Battle drop the
		// cache. In all scenes, the queue is emptied below, and any response still arriving for it
		// is not expected.
		switch((scene.SCENE_ID)TSingleton<scene.SimpleSceneMgr>.Instance.now_scene_id)
		{
			case scene.SCENE_ID.SCENE_HOME:
			{
				// 残りのロードリクエストは失敗で返す.
				Dbg.LogWarning("BannerCache.OnChangeScene: 残りのロードリクエストを失敗で返す");
				foreach(LoadData load_data in m_load_list)
				{
					if(0 < load_data.callback.Count)
					{
						foreach(BannerCallback callback in load_data.callback)
						{
							callback(null);
						}
					}
				}
			}
			break;
			case scene.SCENE_ID.SCENE_TITLE:
			case scene.SCENE_ID.SCENE_BATTLE:
			{
				// キャッシュをクリアする.
				Dbg.Log("BannerCache.OnChangeScene: キャッシュクリア");
				// m_load is already false, so this clears the cache and the queue at once.
				Clear();
			}
			break;
		}
		// 残りのロードリクエストはクリアする.
		m_load_list.Clear();
	}
}

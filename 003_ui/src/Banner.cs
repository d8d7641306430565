/*
 * Represents one home-screen banner and its texture, built either from quest info or from server
 * banner info. The quest form always shows one bundled image, and a click starts that quest
 * through the Home scene's quest executor. The server form takes its command type from open_url
 * and fetches image_url through BannerCache; if that yields null, it falls back to a bundled blank
 * image. Textures arrive asynchronously: tex stays null until a load finishes, then notifyLoadTex
 * fires with the same texture. Release cancels loads still pending in Loader for this banner.
 */
using System;
using UnityEngine;

//--------------------------------------------------------------------------------
//	@brief	バナークラス.
//--------------------------------------------------------------------------------
public class Banner
{
	//----------------------------------------------------------------------
	//!	@brief	タイプ.
	//----------------------------------------------------------------------
	public enum DISP
	{
		Tex,		//!<	テクスチャ表示.
		QuestBanner,//!<	クエスト誘導バナー.
	}

	private CommandExecutor.TYPE m_type;		//!<	実行コマンド.
	private DISP m_disp;						//!<	表示コマンド
	private string m_run_string;				//!<	実行する文字列.
	private proto.HomeBannerInfo m_banner_info;	//!<	バナー情報.
	private Texture2D m_tex;					//!<	読み込んだテクスチャ.
	private proto.QuestReceiveInfo m_quest_info;	//!<	クエスト情報.
	/// <summary>
	/// Fired once per finished load. BannerCache can answer inside the constructor (cache hit or
	/// empty url), before anyone has subscribed, so callers should also read tex.
	/// </summary>
	public event System.Action<Texture2D> notifyLoadTex;

	// プロパティ
	public CommandExecutor.TYPE type{ get { return m_type; } }
	public DISP disp{ get {return m_disp;} }
	public Texture2D tex { get { return m_tex; } }
	public proto.HomeBannerInfo banner_info{ get { return m_banner_info; } }
	public proto.QuestReceiveInfo quest_info { get { return m_quest_info; } }



	//----------------------------------------------------------------------
	//!	@brief	コンストラクタ.
	//!	@param	quest_info	クエスト情報.
	//----------------------------------------------------------------------
	public Banner( proto.QuestReceiveInfo quest_info )
	{
		// QUEST makes OnClick take the quest branch; m_run_string stays null for this form.
		m_type = CommandExecutor.TYPE.QUEST;
		m_disp = DISP.QuestBanner;
		m_quest_info = quest_info;

		// 取りあえずQuest_01を固定で見せる.
		TextureMgr.loadAsync("05_Image_Assets/banner/Quest_01",
			(Texture2D texture) =>
			{
				m_tex = texture;
				if( notifyLoadTex != null )
				{
					notifyLoadTex(texture);
				}
			},
			this);
	}

	//----------------------------------------------------------------------
	//!	@brief	コンストラクタ.
	//!	@param	banner_info	バナー情報.
	//----------------------------------------------------------------------
	public Banner( proto.HomeBannerInfo banner_info )
	{
		m_disp = DISP.Tex;		// テクスチャで表示.
		m_run_string = banner_info.open_url;
		m_banner_info = banner_info;
		//	実行文字列.

		// コマンドタイプ.
		m_type = CommandExecutor.GetCommandType(m_run_string);
		// When this test fails, no texture is requested, tex stays null and notifyLoadTex never
		// fires.
		if(m_type != CommandExecutor.TYPE.NONE && m_banner_info.home_banner_type != 2)
		{
			LoadTex();
		}
	}

	//----------------------------------------------------------------------
	//!	@brief	バナーを破棄する処理.
	//----------------------------------------------------------------------
	public void Release()
	{
		Loader loader = ServiceLocator<Loader>.getInstance;
		if (loader != null)
		{
			// Matches the owner argument this banner passes to TextureMgr.loadAsync, so only this
			// banner's pending bundled loads are dropped; a download queued in BannerCache is not
			// touched here.
			loader.removeRequest(this);

		}
	}

	//----------------------------------------------------------------------
	//!	@brief	テクスチャ読み込み
	//----------------------------------------------------------------------
	public void LoadTex()
	{
		Dbg.LogWarning("Banner.LoadTex: ");
		// The callback may run synchronously (cached url, null or empty url) or later, after the
		// queued download or a scene change answers with null.
		TSingleton<BannerCache>.getInstance.LoadBannerTex(m_banner_info.image_url, (tex) => {
			if(tex != null) {
				Dbg.LogWarning(string.Format("Banner.LoadTex: 成功\n{0}", m_banner_info.image_url));
				m_tex = tex;
				if (notifyLoadTex != null) {
					notifyLoadTex(tex);
				}
			}
			else {
				// A null texture covers empty urls, failed downloads and requests cancelled on
				// scene change; each of these ends with the blank image.
				Dbg.LogWarning(string.Format("Banner.LoadTex: 失敗による仮テクスチャ読み込み開始\n{0}", m_banner_info.image_url));
				TextureMgr.loadAsync("05_Image_Assets/banner/Blank",
					(Texture2D texture) =>
					{
						Dbg.LogWarning(string.Format("Banner.LoadTex: 失敗による仮テクスチャ読み込み終了\n{0}", m_banner_info.image_url));
						m_tex = texture;
						if( notifyLoadTex != null )
						{
							notifyLoadTex(texture);
						}
					},
					this);
			}
		} );
	}

	//----------------------------------------------------------------------
	//!	@brief	クリック時の処理.
	//----------------------------------------------------------------------
	public void OnClick()
	{
		Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1f);

		switch(m_type)
		{
			case CommandExecutor.TYPE.QUEST:
			{
				// Without quest info or a live Home scene, a click only plays the sound.
				if(m_quest_info == null) { return;}
				if (!TSceneBaseBehaviourSingleton<Home>.Instance) { return; }

				// 終了通知delegate登録.
				TSceneBaseBehaviourSingleton<Home>.Instance.quest_executor.OnEndedQuestProcessFunc += OnCompleteQuestProcess;

				// クエスト開始.
				TSceneBaseBehaviourSingleton<Home>.Instance.quest_executor.ExecQuest( m_quest_info );

				// メニュー関連非表示.
				if (TSceneBaseBehaviourSingleton<menu.Menu>.Instance != null)
				{
					TSceneBaseBehaviourSingleton<menu.Menu>.Instance.CloseMenuItems();
				}
				// クエストチェック開始.
				TSceneBaseBehaviourSingleton<Home>.Instance.QuestCheckStart();
			}
			break;

			default:
			{
				// コマンド実行.
				CommandExecutor.ExecCommand(m_run_string);
			}
			break;
		}
	}

	//----------------------------------------------------------------------
	//!	@brief	クエストチェック完了通知.
	//----------------------------------------------------------------------
	void OnCompleteQuestProcess()
	{
		if (TSceneBaseBehaviourSingleton<menu.Menu>.Instance != null)
		{
			TSceneBaseBehaviourSingleton<menu.Menu>.Instance.OpenMenuItems(menu.ITEM.Home);
		}
		// クエストチェック完了.
		if (TSceneBaseBehaviourSingleton<Home>.Instance != null)
		{
			TSceneBaseBehaviourSingleton<Home>.Instance.QuestCheckEnd();
			// Unsubscribing here stops later quest endings from reopening the menu through this
			// banner; it is skipped if the Home scene is gone.
			TSceneBaseBehaviourSingleton<Home>.Instance.quest_executor.OnEndedQuestProcessFunc -= OnCompleteQuestProcess;
		}
	}
}

/*
 * Drives application startup and the per-frame loop for the game's manager singletons. initialize
 * brings up the loader and a fixed chain of managers, stopping at the first failure;
 * lateinitialize adds the sound manager and succeeds only after initialize has. Update,
 * FixedUpdate and LateUpdate forward to update, fixupdate and lateupdate, which do nothing until
 * both steps have succeeded. LateUpdate records the real time that getRealElapsedTime measures
 * from. Pause, resume and destroy save data, open or close the native plugin's session when
 * GlobalData permits it, notify HttpMgr and release the managers.
 */
using UnityEngine;

//////////////////////////////////////////////////////////////////////
// アプリケーション某。起動とか、各システムの起動タイミングとか管理する人
public class App : TMonoBehaviourSingleton< App >
{
	/// <summary>
	/// Bit values OR-ed into m_device_init_flags by _initializeDevice; ALPHA_FILL (0x1) makes
	/// device setup call ScreenEffectMgr.alphaFill.
	/// </summary>
	public enum DEVICE_INIT_FLAG_BITS : int
	{
		ALPHA_FILL = 0x1,
	}

	/// <summary>
	/// Set only when initialize reaches the end of its chain; until then update and fixupdate
	/// return at once and lateinitialize returns false.
	/// </summary>
	private bool m_initialized;
	private bool m_late_initialized;
	/// <summary>
	/// Real time of the last LateUpdate (or of Start), the base that getRealElapsedTime subtracts
	/// from.
	/// </summary>
	private float m_last_time;
	/// <summary>
	/// Scales only getRealElapsedTime; getElapsedTime ignores it.
	/// </summary>
	private float m_timescale_game = 1.0f;
	/// <summary>
	/// Passed to the loader for both of its name arguments in initializeDevice.
	/// </summary>
	private static readonly string DEVICE_INIT_TEXT_NAME = "settings/android_device_init";
	/// <summary>
	/// Rebuilt from zero on each device file load and exposed read-only through device_init_flags.
	/// </summary>
	private int m_device_init_flags = 0;

	//------------------------------------------------------------
	// データ
	//------------------------------------------------------------
	//-- アクセサ --
	 public float timescale_game { get { return m_timescale_game; } set { m_timescale_game = value; } }
	 public int device_init_flags { get { return m_device_init_flags; } }

	void initAdbrix()
	{
		// Runs the plugin's init and start calls only when GlobalData.isPermission is set, a value
		// NativeUtility reads from the native side; called at the end of a successful initialize.
		if( GlobalData.Instance.isPermission )
		{
			Dbg.Log("==================== init Adbrix ===================");

			IgaworksUnityPluginAOS.InitPlugin();

			IgaworksUnityPluginAOS.Common.startApplication();
			IgaworksUnityPluginAOS.Common.setClientRewardEventListener();
		}
	}

	//------------------------------------------------------------
	// インスタンス制御
	//------------------------------------------------------------
	protected override void Awake()
	{
		base.Awake();
	}

	// Use this for initialization
	void Start()
	{
		m_last_time = Time.realtimeSinceStartup;

		// vSyncCount must be 0, otherwise Unity ignores targetFrameRate.
		QualitySettings.vSyncCount = 0; 
		Application.targetFrameRate = Global.FRAME_RATE;

		if( GlobalData.Instance.isPermission )
		{
			// Opens the session that the endSession calls in OnApplicationPause and OnDestroy
			// close.
			IgaworksUnityPluginAOS.Common.startSession();
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		update();
	}
	void FixedUpdate()
	{
		fixupdate();
	}
	void LateUpdate()
	{
		lateupdate();

		// Taken after lateupdate, so the next frame's getRealElapsedTime covers the span from this
		// point.
		m_last_time = Time.realtimeSinceStartup;
	}

	protected override void OnDestroy()
	{
		//ゲーム終了をシステムに送る　マシンには送らない
		if( GlobalData.Instance.isPermission )
		{
			IgaworksUnityPluginAOS.Common.endSession();
		}

		// release runs after the session check because its last step deletes GlobalData, which
		// that check reads.
		release();
		base.OnDestroy();
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// On pause the code saves, then ends the session; on resume it starts the session again. A
		// set isExitPopup suppresses both calls and is cleared on the next resume, so it covers
		// one pause/resume pair.
		if( pauseStatus )
		{
			// セーブ
			Loader loader = ServiceLocator<Loader>.Instance;
			// Null-checked because release deletes the loader.
			if( loader != null )
			{
				loader.quit_save_table();
			}

			if( !GlobalData.Instance.isExitPopup )
			{
				//ゲーム終了をシステムに送る　マシンには送らない
				if( GlobalData.Instance.isPermission )
				{
					IgaworksUnityPluginAOS.Common.endSession();
				}
			}
		}
		else
		{
			if( !GlobalData.Instance.isExitPopup )
			{
				if( GlobalData.Instance.isPermission )
				{
					IgaworksUnityPluginAOS.Common.startSession();
				}
			}
			else
			{
				GlobalData.Instance.isExitPopup = false;
			}
		}

		// HttpMgr hears both pause and resume, whatever the permission and popup flags say.
		if( TSingleton<HttpMgr>.getInstance != null )
		{
			TSingleton<HttpMgr>.getInstance.OnApplicationPause(pauseStatus);
		}
	}

	//------------------------------------------------------------
	// メソッド
	//------------------------------------------------------------
	public bool initialize()
	{
		// Returns at once after a success; after a failure the flag stays false, so a retry calls
		// every initialize again from the loader onward.
		if( m_initialized ){ return true; }

		// The else-if chain stops at the first manager that returns false, logs it and falls
		// through to return false; managers after it are not initialized.
		if( !ServiceLocator<Loader>.Instance.initialize() )
		{
			Dbg.LogError("failed! Loader::initialize");
		}
		else if( !TSingleton<GameMgr>.Instance.initialize() )
		{
			Dbg.LogError("failed! GameMgr::initialize");
		}
		else
		{
			// テキスト用データ初期化（言語を変更する時に使うかも...）
			Global.LANGUAGE lang = Global.LANGUAGE.JP;
			// The language is fixed to JP; the callback's result only reaches the log and never
			// changes what initialize returns.
			StrTable.initialize(lang, (bool res) =>
			{
				if (!res)
				{
					Dbg.LogError("failed! StrTable::initialize");
				}
			});
			
			if (!TSingleton<PreloadAssetsMgr>.Instance.initialize())
			{
				Dbg.LogError("failed! PreloadAssetsMgr::initialize");
			}
			else if( !TSingleton<ScreenEffectMgr>.Instance.initialize() )
			{
				Dbg.LogError("failed! ScreenEffectMgr::initialize");
			}
			else if( !TSingleton<PopupUIMgr>.Instance.initialize() )
			{
				Dbg.LogError("failed! PopupUIMgr::initialize");
			}
			else if( !TSingleton<DialogMgr>.Instance.initialize() )
			{
				Dbg.LogError("failed! DialogMgr::initialize");
			}
			else if( !TSingleton<InputMgr>.Instance.initialize() )
			{
				Dbg.LogError("failed! InputMgr::initialize");
			}
			else if( !TSingleton<scene.SimpleSceneMgr>.Instance.initialize() )
			{
				Dbg.LogError("failed! SimpleSceneMgr::initialize");
			}
			else
			{
				//////////////////////////////////
				// 遅めに初期化するマネージャーたち
				//////////////////////////////////
				// 初期化後エフェクトをロード
				TSingleton<EffectMgr>.Instance.initialize((bool res) =>
				{
					if( !res )
					{
						Dbg.LogError("failed! EffectMgr::initialize");
					}
				});
				
				// 初期化後具現化周りの設定をロード
				TSingleton<SettingsMgr>.Instance.initialize((bool res) =>
				{
					if (!res)
					{
						Dbg.LogError("failed! SettingsMgr::initialize");
					}
                    else
                    {
                        Application.LoadLevelAdditive("CriWare"); // 超仮
                    }
				});

				/////////////////////////////////

				if (!TSingleton<ScriptorMgr>.Instance.initialize())
				{
					Dbg.LogError("failed! ScriptorMgr::initialize");
				}
				else if (!TSingleton<NPCEventMgr>.Instance.initialize())
				{
					Dbg.LogError("failed! NPCEventMgr::initialize");
				}
				else if (!TSingleton<WebMgr>.Instance.initialize())
				{
					Dbg.LogError("failed! WebMgr::initialize");
				}
				else if( !TSingleton<SaveDataMgr>.Instance.initialize() )
				{
					Dbg.LogError("failed! SaveDataMgr::initialize");
				}
				else if( !TSingleton<DownloadMgr>.Instance.initialize() )
				{
					Dbg.LogError("failed! DownloadMgr::initialize");
				}
				else if( !TSingleton<KPIMgr>.Instance.initialize() )
				{
					Dbg.LogError("failed! KPIMgr::initialize");
				}
				else
				{
					//-- プラットフォーム専用クラスだったら初期化. --
					if( !ServiceLocator<NativeUtility>.Instance.initialize() )
					{
						Dbg.LogError("failed! NativeUtility::initialize");
					}
					//-- デバイス判定 --
					initializeDevice();					
					initAdbrix();
					
					m_initialized = true;
					return true;
				}
			}
		}
		return false;
	}

	public bool lateinitialize()
	{
		// Needs a completed initialize: returns false before it, and true at once after an earlier
		// success. A SoundMgr failure leaves the flag unset, so a later call tries again.
		if( !m_initialized ){ return false; }
		if( m_late_initialized ){ return true; }

		if( !ServiceLocator<SoundMgr>.Instance.initialize() )
		{
			Dbg.LogError("failed! SoundMgr::initialize");
			return false;
		}

		m_late_initialized = true;
		return true;
	}

	//プリロードアセット初期化
	public bool initializeAssets()
	{
		// テキスト用データ初期化（言語を変更する時に使うかも...）
		Global.LANGUAGE lang = Global.LANGUAGE.JP;
		// A shorter setup than initialize: text table, device file, preload assets and data
		// requests. It sets neither init flag, so update stays idle, and it returns true whatever
		// the managers report.
		StrTable.initialize(lang, (bool res) =>
		{
			if (!res)
			{
				Dbg.LogError("failed! StrTable::initialize");
			}
		});
		initializeDevice();

		TSingleton<PreloadAssetsMgr>.getInstance.initialize();

		//exel 초기화
		DataContainer.InitializeRequest();

		return true;
	}

	//くらす廃棄し
	public void release()
	{
		// Each manager is null-checked, so release also works after an initialize that stopped
		// part way. Loader, WebMgr, KPIMgr, MoviePlayer_forMana and GlobalData are deleted as
		// well; the others are only released.
		if( ServiceLocator<Loader>.getInstance != null )
		{
			ServiceLocator<Loader>.getInstance.finalize();
			ServiceLocator<Loader>.delete();
		}

		if( TSingleton<GameMgr>.getInstance != null )
		{
			TSingleton<GameMgr>.getInstance.release();
		}
		if( TSingleton<PreloadAssetsMgr>.getInstance != null )
		{
			TSingleton<PreloadAssetsMgr>.getInstance.release();
		}
		if( TSingleton<ScreenEffectMgr>.getInstance != null )
		{
			TSingleton<ScreenEffectMgr>.getInstance.release();
		}
		if( TSingleton<ScriptorMgr>.getInstance != null )
		{
			TSingleton<ScriptorMgr>.getInstance.release();
		}
		if( TSingleton<NPCEventMgr>.getInstance != null )
		{
			TSingleton<NPCEventMgr>.getInstance.release();
		}
		if( TSingleton<DialogMgr>.getInstance != null )
		{
			TSingleton<DialogMgr>.getInstance.release();
		}
		if( TSingleton<WebMgr>.getInstance != null )
		{
			TSingleton<WebMgr>.getInstance.release();
			TSingleton<WebMgr>.delete();
		}
		if( TSingleton<KPIMgr>.getInstance != null )
		{
			TSingleton<KPIMgr>.getInstance.release();
			TSingleton<KPIMgr>.delete();
		}
		if (TSingleton<MoviePlayer_forMana>.getInstance != null)
		{
			TSingleton<MoviePlayer_forMana>.getInstance.release();
			TSingleton<MoviePlayer_forMana>.delete();
		}
		// GlobalData goes last; nothing after it in release reads it.
		if (TSingleton<GlobalData>.getInstance != null)
        {
            TSingleton<GlobalData>.delete();
        }
	}

	// ゲームでElapsedTimeを使ったらここのメソッドを叩く
	public float getElapsedTime()
	{
		// Unity's deltaTime, scaled by Time.timeScale and not by timescale_game.
		return Time.deltaTime;
	}

	public float getRealElapsedTime()
	{
		// Measured from the previous LateUpdate, not the previous Update. Example: last LateUpdate
		// at 10.00 s, now 10.05 s, timescale_game 0.5 gives 0.05 × 0.5 = 0.025.
		return (Time.realtimeSinceStartup - m_last_time) * timescale_game;
	}

	void _initializeDevice(TextAsset textAssets)
	{
		// Cleared first, so a reload reflects only the current file; if setData fails the flags
		// stay 0 and no fill happens.
		m_device_init_flags = 0;

		CSV csv = new CSV();
		if( !csv.setData(textAssets) ){ return; }
		while( !csv.isLineEnd() )
		{
			// The first column is a device model prefix; an empty name or one starting with '#'
			// skips the line.
			string name = csv.popString(string.Empty);
			// とりあえず何もない
			if( name.CompareTo(string.Empty) == 0 || name[0] == '#' ){ csv.nextLine(); continue; }
			
			// 画面（引数は見てない、強制的に真っ黒にする）
			if( string.Compare(SystemInfo.deviceModel, 0, name, 0, name.Length) == 0 && csv.popBool(false))
			{
				// Compare checks at most name.Length characters, so an entry matches when it is a
				// prefix of the device model: "AB1" matches "AB1X" but not "AB". The second column
				// is read only on a match, defaults to false and must be true to set the bit.
				m_device_init_flags |= (int)DEVICE_INIT_FLAG_BITS.ALPHA_FILL;
			}

			// 次の行
			csv.nextLine();
		}

		// フィル
		if( (m_device_init_flags & (int)DEVICE_INIT_FLAG_BITS.ALPHA_FILL) != 0 )
		{
			// Applied after the whole file is read, so several matching lines still cause a single
			// fill.
			TSingleton<ScreenEffectMgr>.getInstance.alphaFill();
		}
	}
	// デバイス判定ファイルを受け取って初期化する
	void initializeDevice()
	{
		if( string.IsNullOrEmpty(DEVICE_INIT_TEXT_NAME) ){ return; }

		// Loads asynchronously: the flags and fill are set only when the callback runs, and a null
		// asset leaves the previous flags unchanged.
		ServiceLocator<Loader>.Instance.getFileAsync(
			AssetBundleDef.RESOURCE_TYPE.TextAsset,
			DEVICE_INIT_TEXT_NAME,
			DEVICE_INIT_TEXT_NAME,
			(Object obj, string path) =>
			{
				if( obj == null ){ return; }
				_initializeDevice(obj as TextAsset);

			},
			null, false);
	}

	void update()
	{
		// No manager updates until both initialize and lateinitialize have succeeded.
		if( !m_initialized ){ return; }
		if( !m_late_initialized ){ return; }

		// Each getInstance result is null-checked below, so a manager that is null this frame is
		// skipped.
		HttpMgr        ins1 = TSingleton<HttpMgr>.getInstance;
		EffectMgr      ins2 = TSingleton<EffectMgr>.getInstance;
		ScreenEffectMgr ins3 = TSingleton<ScreenEffectMgr>.getInstance;
		scene.SimpleSceneMgr ins4 = TSingleton<scene.SimpleSceneMgr>.getInstance;
		InputMgr			   ins5 = TSingleton<InputMgr>.getInstance;
		ScriptorMgr			   ins6 = TSingleton<ScriptorMgr>.getInstance;
		NPCEventMgr			   ins7 = TSingleton<NPCEventMgr>.getInstance;
		PopupUIMgr			   ins8 = TSingleton<PopupUIMgr>.getInstance;
		DialogMgr              ins9 = TSingleton<DialogMgr>.getInstance;
		MoviePlayer_forMana    ins10 = TSingleton<MoviePlayer_forMana>.getInstance;
		DownloadMgr            ins11 = TSingleton<DownloadMgr>.getInstance;
		battle.BattleMgr        ins12 = TSingleton<battle.BattleMgr>.getInstance;
		TeamBtMgr				  ins13 = TSingleton<TeamBtMgr>.getInstance;
		BattlesvMgr				ins14 = TSingleton<BattlesvMgr>.getInstance;
		CameraMgr     ins15 = TSingleton<CameraMgr>.getInstance;

		// Both times are read once per frame and shared by every manager that takes them.
		float elapsedtime = getElapsedTime();
		float elapsedtime_sub = getRealElapsedTime();
		// One try covers every call in order, so an exception in one manager skips the ones after
		// it for this frame. Recovery forces HttpMgr to release, clears screen effects and opens
		// an error dialog with a BATTLE string from StrTable.
		try
		{
			if (ins1 != null) { ins1.update(); }
			if (ins14 != null) { ins14.Update(); }
			if( ins2 != null ) { ins2.update(elapsedtime, elapsedtime_sub); }
			if( ins3 != null ) { ins3.update(elapsedtime, elapsedtime_sub); }
			if (ins4 != null) { ins4.update(); }
			if (ins5 != null) { ins5.update(); }
			if (ins6 != null) { ins6.update(elapsedtime, elapsedtime_sub); }
			if (ins7 != null) { ins7.update(); }
			if( ins8 != null ) { ins8.update(); }
			if( ins9 != null ) { ins9.update(); }
			if( ins10 != null ) { ins10.updata(); }
			if( ins11 != null ) { ins11.update(); }
			if( ins12 != null ) { ins12.update(elapsedtime, elapsedtime_sub); }
			if( ins13 != null ) { ins13.Update(); }
			if( ins15 != null ) { ins15.update(elapsedtime, elapsedtime_sub); }
		}
		catch( System.Exception e )
		{
			Debug.LogError("Catched Exception in app_update: " + e);

			if( ins1 != null )
			{
				ins1.forced_release();
			}

			if (ins3 != null)
			{
				ins3.clear();
			}

			if( ins4 != null )
			{
				ins4.openErrorDialog(StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.BATTLE, 1, 4)));			
			}
		}
	}

	void fixupdate()
	{
		if (!m_initialized) { return; }
		if (!m_late_initialized) { return; }
		try
		{
			// Only InputMgr has a fixed-step update. Recovery matches update, but the log keeps
			// only the exception message.
			InputMgr ins5 = TSingleton<InputMgr>.getInstance;

			if (ins5 != null) { ins5.fixupdate(); }

		}
		catch (System.Exception e)
		{
			Debug.LogError("Catched Exception in app_fixed_update: " + e.Message);

			HttpMgr ins1 = TSingleton<HttpMgr>.getInstance;

			scene.SimpleSceneMgr ins4 = TSingleton<scene.SimpleSceneMgr>.getInstance;

			ScreenEffectMgr ins3 = TSingleton<ScreenEffectMgr>.getInstance;

			if (ins1 != null)
			{
				ins1.forced_release();
			}

			if (ins3 != null)
			{
				ins3.clear();
			}
			if (ins4 != null)
			{
				ins4.openErrorDialog(StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.BATTLE, 1, 4)));
			}
		}
	}

	void lateupdate()
	{
		// Only the guards remain; LateUpdate still refreshes m_last_time afterward.
		if( !m_initialized ){ return; }
		if( !m_late_initialized ){ return; }

	}


}

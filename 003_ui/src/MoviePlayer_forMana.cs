/*
 * Plays a movie from a CPK archive through CRI Mana in an NGUI texture, driven by a step machine
 * that the owner advances by calling updata every frame. setPlayMovie releases any current movie,
 * looks for the archive in the install directory and then in streaming assets, and starts an
 * asynchronous bind. checkBindComplete turns the finished bind into SETUP. The screen then fades
 * to black, play builds the movie and black background widgets, and the movie fades in when ready.
 * On stop or error the screen fades out again before release clears everything and fades back in.
 */
using UnityEngine;
using System;

/// <summary>
/// ムービープレイヤー(mana使用).
/// </summary>
public class MoviePlayer_forMana : TSingleton<MoviePlayer_forMana>
{
	/// <summary>
	/// The movie inside the archive shares its base name, so an archive named intro.cpk resolves to
	/// intro.usm.
	/// </summary>
	private static readonly string			USM_FILE_FORMAT								= "{0}.usm";								//USM

	//メンバー変数.
	private STEP							m_step										= STEP.NONE;								//ステータス.
	private GameObject						m_movie_obj									= null;										//使用中のプレイヤー実体.
	private GameObject						m_bg_obj									= null;										//BG.
	private CriManaPlayer					m_movie_player								= null;										//使用中のプレイヤー.
	private UITexture						m_movie_img									= null;										//ムービー表示クラス.
	private UITexture						m_bg_img									= null;										//BG
	private CpkFileCsvData					m_cpk_csvdata								= null;										//データ.
	/// <summary>
	/// One binder is reused for every movie; release unbinds by id rather than discarding the
	/// binder.
	/// </summary>
	private CriFsBinder						m_movie_binder								= new CriFsBinder();						//バインド用.
	private CriFsBindRequest				m_bind_request								= null;										//バインドリクエスト.
	/// <summary>
	/// 0 means nothing is bound; set from a finished bind request.
	/// </summary>
	private uint							m_bind_id									= 0;										//バインドID.

	/// <summary>
	/// movie_player プロパティ.
	/// </summary>
	public CriManaPlayer movie_player {
		get{ return this.m_movie_player; }
	}

	/// <summary>
	/// 解放.
	/// </summary>
	public void release()
	{
		//解放.
		UnityEngine.Object.Destroy( this.m_movie_obj );
		// Destroying the movie object also removes its CriManaPlayer and collider, since both are
		// components on it.
		this.m_movie_obj = null;
		this.m_movie_img = null;
		this.m_movie_player = null;
		this.m_bg_img = null;
		UnityEngine.Object.Destroy( this.m_bg_obj );
		this.m_bg_obj = null;

		this.m_bg_img = null;
		// Resetting to NONE makes isEnd true; setPlayMovie calls release first, so starting a new
		// movie abandons any movie in progress.
		this.m_step = STEP.NONE;

		//バインドされているなら.
		if ( this.m_bind_id != 0 )
		{
			CriFsBinder.Unbind( this.m_bind_id );
			this.m_bind_id = 0;
			this.m_cpk_csvdata = null;
		}
		
		//発行されているなら.
		if ( this.m_bind_request != null )
		{
			this.m_bind_request.Dispose();
			this.m_bind_request = null;
		}

		return;
	}
	
	/// <summary>
	/// 更新.
	/// </summary>
	public void updata()
	{
		// Polled first, so a finished bind moves to SETUP and starts the fade within the same
		// call.
		this.checkBindComplete();
		ScreenEffectMgr		screen_effect_mgr	= TSingleton<ScreenEffectMgr>.getInstance;

		switch( this.m_step )
		{
			case STEP.SETUP :
				// The step changes before the fade starts, so the next updata waits in SETUP_WAIT.
				this.m_step = STEP.SETUP_WAIT;
				this.fadeBlackOut();
				break;
			case STEP.SETUP_WAIT :
				//フェード終了時
				if ( screen_effect_mgr.isFade( Global.LAYER.FADE ) == false )
				{
					// If play fails because no data is set, the step jumps to END and the usual
					// fade-out and release still run.
					this.m_step = this.play() ? STEP.PLAY : STEP.END;
				}
				break;
			case STEP.PLAY :
				if ( this.m_movie_player == null )
				{
					return ;
				}

				switch ( this.m_movie_player.status )
				{
					//ビデオ再生準備完了時
					case CriManaPlayer.Status.Ready :
						// This branch runs on each updata while the player stays Ready: the
						// texture takes the player's material but stays hidden until the Playing
						// status makes it visible.
						this.m_movie_img.material = this.m_movie_player.movieMaterial;
						this.m_movie_img.shader = this.m_movie_player.movieMaterial.shader;
						this.m_movie_img.alpha = 0.0f;
						this.fadeBlackIn();
						break;
					//ビデオ再生中
					case CriManaPlayer.Status.Playing :
						this.m_movie_img.alpha = 1.0f;
						this.m_bg_img.alpha = 1.0f;
						break;
					//ビデオ再生終了時
					case CriManaPlayer.Status.PlayEnd :
						// Stops the player once playback has ended; only the Stop or Error status
						// moves the step to END.
						this.m_movie_player.Stop();
						break;
					//ビデオ停止時
					case CriManaPlayer.Status.Stop :
					//エラー時
					case CriManaPlayer.Status.Error :
						this.m_step = STEP.END;
						break;
				}
				break;
			case STEP.END :
				this.m_step = STEP.END_WAIT;
				this.fadeBlackOut();
				break;
			case STEP.END_WAIT :
				//フェード終了時
				if ( screen_effect_mgr.isFade( Global.LAYER.FADE ) == false )
				{
					// The fade back in starts only after all movie objects have been released.
					this.m_step = STEP.NONE;
					this.release();
					fadeBlackIn();
				}
				break;
		}
	}

	/// <summary>
	/// ムービー再生登録.
	/// </summary>
	/// <param name="cpk_name">ファイル名.</param>
	public void			setPlayMovie		( string cpk_name )
	{
		//シーンが進行中の場合は、格納してある値から捕捉する.
		if ( TSingleton<CpkFileDataContainer>.getInstance == null )
		{
			return ;
		}
		// Returns silently when the data container does not exist.
		setPlayMovie( TSingleton<CpkFileDataContainer>.getInstance.getCpkDataFromCpkName( cpk_name ) );
	}

	/// <summary>
	/// ムービー再生登録.
	/// </summary>
	/// <param name="cpk_csvdata">ファイル情報.</param>
	public void			setPlayMovie		( CpkFileCsvData cpk_csvdata )
	{
		if ( cpk_csvdata == null )
		{
			Debug.LogError( "movie play error! null cpk_csvdata" );
			return ;
		}
		
		this.release();

		//準備.
		this.m_step = STEP.BIND;

		//データ格納.
		this.m_cpk_csvdata = cpk_csvdata;

		//インストールされているかどうか.
		string		install_cpk_path	= System.IO.Path.Combine( CPKAssetbundle.CPKAssetbundleConst.cpk_install_directory, this.m_cpk_csvdata.cpk_name );
		string		assets_cpk_path		= System.IO.Path.Combine( CriWare.streamingAssetsPath, this.m_cpk_csvdata.cpk_name );
		string		cpk_path			= null;
		// An installed copy takes precedence over one bundled in streaming assets.
		if ( System.IO.File.Exists( install_cpk_path )==true )
		{
			cpk_path		= install_cpk_path;
		}
		else
		if ( System.IO.File.Exists( assets_cpk_path )==true )
		{
			cpk_path		= assets_cpk_path;
		}

		if ( string.IsNullOrEmpty( cpk_path )==true )
		{
			Dbg.LogError( "not installed cpk file : " + m_cpk_csvdata.cpk_name );
			// The step returns to NONE with no request, so isEnd reports true and isPlaying false.
			this.m_step = STEP.NONE;
			return ;
		}

		// The bind runs asynchronously; the step stays BIND until checkBindComplete sees the
		// request finish.
		this.m_bind_request		= CriFsUtility.BindCpk( this.m_movie_binder, cpk_path );
	}
	
	/// <summary>
	/// ムービー再生中止.
	/// </summary>
	public void					stop	()
	{
		if ( this.m_movie_player == null ) return ;
		CriManaPlayer.Status	status	= this.m_movie_player.status;

		//ビデオ再生中
		if ( status == CriManaPlayer.Status.Playing ) 
		{
			// Only a playing movie is stopped; the step machine reacts once the player's status
			// changes.
			this.m_movie_player.Stop();
		}
	}
	
	/// <summary>
	/// ムービーポーズ.
	/// </summary>
	public void			pause	( bool b )
	{
		if ( this.m_movie_player == null ) return ;
		CriManaPlayer.Status	status	= this.m_movie_player.status;
		
		//ビデオ再生中
		if ( status == CriManaPlayer.Status.Playing ) 
		{
			// Pause and unpause are passed on only while the status reads Playing.
			this.m_movie_player.Pause( b );
		}
	}
	
	/// <summary>
	/// ポーズ中かどうか判定.
	/// </summary>
	/// <returns>ポーズ中かどうか</returns>
	public bool			isPause	()
	{
		if ( this.m_movie_player == null ) return false;
		return this.m_movie_player.IsPaused();
	}
	
	/// <summary>
	/// ムービー再生中かの判定.
	/// </summary>
	public bool			isPlaying	()
	{
		// Covers BIND, SETUP, SETUP_WAIT and PLAY; during END and END_WAIT both isPlaying and
		// isEnd are false.
		return this.m_step >= STEP.BIND && this.m_step <= STEP.PLAY ? true : false;
	}
	
	/// <summary>
	/// ムービー再生が終了したかどうか.
	/// </summary>
	public bool			isEnd	()
	{
		return this.m_step == STEP.NONE ? true : false;
	}

	/// <summary>
	/// ムービー再生.
	/// </summary>
	private bool	play()
	{
		if ( this.m_cpk_csvdata == null ) return false;

		//アンカー.
		GameObject	anchor	= Global.getAnchor( Global.ANCHOR.C );

		//ムービー表示.
		this.m_movie_img			= NGUITools.AddWidget<UITexture>( anchor );
		this.m_movie_img.name		= "MovieLayer";
		// Height follows a 16:9 ratio of the UI width; a width of 1280 gives 720.
		this.m_movie_img.transform.localScale	= new Vector3( Global.UISCREEN_W, Global.UISCREEN_W / 16f * 9f, 0.0f );
		this.m_movie_img.transform.localPosition= new Vector3( 0.0f, 0.0f, Global.getLayerZ( Global.LAYER.MOVIE ) );
		//サイズが変更された時に逆さまになるため、再度逆さまにする
		this.m_movie_img.transform.eulerAngles	= new Vector3(0.0f, 0.0f, 180.0f);
		this.m_movie_img.pivot		= UIWidget.Pivot.Center;
		this.m_movie_obj			= this.m_movie_img.gameObject;

		//パニックになるので、デフォルトのコライダーの当たり判定では無効にする
		BoxCollider		collider	= this.m_movie_obj.AddComponent<BoxCollider>();
		// The collider matches the widget's scaled size, covering the movie area.
		collider.size				= this.m_movie_obj.transform.localScale;

		//プレイヤー.
		this.m_movie_player			= this.m_movie_obj.AddComponent<CriManaPlayer>();
		this.m_movie_player.SetFile	( this.m_movie_binder, string.Format( USM_FILE_FORMAT, System.IO.Path.GetFileNameWithoutExtension( this.m_cpk_csvdata.cpk_name ) ) );
		// playOnStart makes the player start by itself; updata only watches its status.
		this.m_movie_player.playOnStart	= true;
		this.m_movie_player.loop		= false;

		//背景.
		this.m_bg_img				= NGUITools.AddWidget<UITexture>( anchor );
		this.m_bg_img.name			= "MovieBG";
		this.m_bg_img.transform.localScale	= new Vector3( Global.UISCREEN_W, Global.UISCREEN_H, 0.0f );
		// Sits 5 units further along z than the movie layer and spans the full UI size, with a
		// black unlit material.
		this.m_bg_img.transform.localPosition= new Vector3( 0.0f, 0.0f, Global.getLayerZ( Global.LAYER.MOVIE ) + 5 );
		this.m_bg_img.pivot			= UIWidget.Pivot.Center;
		this.m_bg_img.material		= new Material( Shader.Find( "Unlit/Transparent Colored" ) );
		this.m_bg_img.color			= Color.black;
		this.m_bg_img.alpha			= 1.0f;
		this.m_bg_obj				= this.m_bg_img.gameObject;

		return true;
	}

	//シーンが動いてない場合はフェードはかけない.
	private void			fadeBlackOut()
	{
		if ( TSingleton<scene.SimpleSceneMgr>.getInstance != null )
		{
			if ( TSingleton<scene.SimpleSceneMgr>.getInstance.step_none == false )
			{
				return ;
			}
		}
		// A half-second fade from clear to black on the fade layer; SETUP_WAIT and END_WAIT wait
		// for it through isFade.
		TSingleton<ScreenEffectMgr>.getInstance.fade( Color.clear, Color.black, 0.5f, Global.LAYER.FADE, false );
	}

	//シーンが動いてない場合はフェードはかけない.
	private void			fadeBlackIn()
	{
		if ( TSingleton<scene.SimpleSceneMgr>.getInstance != null )
		{
			if ( TSingleton<scene.SimpleSceneMgr>.getInstance.step_none == false )
			{
				return ;
			}
		}
		TSingleton<ScreenEffectMgr>.getInstance.fade( Color.black, Color.clear, 0.5f, Global.LAYER.FADE, false );
	}

	//バインド完了チェック.
	private			void			checkBindComplete		()
	{
		if ( this.m_bind_request != null )
		{
			if ( this.m_bind_request.isDone == false )
			{
				return ;
			}

			// On a bind error the step still moves to SETUP with no bind id, so the fade and play
			// attempt still happen.
			if ( this.m_bind_request.error != null )
			{
				Dbg.LogError( this.m_bind_request.error );
				this.m_step = STEP.SETUP;		//ムービーなくていいや!
				this.m_bind_request.Dispose();
				this.m_bind_request = null;
				return ;
			}

			//バインドIDを取得.
			this.m_bind_id = this.m_bind_request.bindId;
			this.m_step = STEP.SETUP;
			this.m_bind_request.Dispose();
			this.m_bind_request = null;
		}

		return ;
	}

	//ステップ.
	private enum STEP
	{
		/// <summary>
		/// Order matters: isPlaying compares steps by range, so any step inserted between BIND and
		/// PLAY counts as playing.
		/// </summary>
		NONE = 0,		//何もしてない.
		BIND,			//ムービーファイルのバインド開始.
		SETUP,			//準備開始.
		SETUP_WAIT,		//準備中.
		PLAY,			//再生中.
		END,			//終了.
		END_WAIT,		//終了待ち.
	};
}

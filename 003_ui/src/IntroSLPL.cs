/*
 * Runs the first-login screen where the player picks one of four arthur types, enters a name and
 * sends a user-create request. Start loads the background, binds the battle voice CPK files and
 * loads the four player models asynchronously. OnLoadModel counts the finished loads and opens the
 * title and character buttons once all four have reported. The flow then goes OnSelect, then
 * OnDecision, then the name window, then OnNameInput. OnUserCreate checks the result code. m_step
 * records the current stage, and each transition puts up a screen wall until the back button's
 * animation callback clears it.
 */
using UnityEngine;
using System.Collections.Generic;
using ui.cmn;
using chr;
using battle;
using proto;
using proto_cl;

/// <summary>
/// 成り上がり, select arthur
/// </summary>
public class IntroSlPl : TSceneBaseBehaviourSingleton<IntroSlPl>
{
    /// <summary>
    /// Sizes m_chr, m_arthur_model and the Start loop. The types loaded are consecutive, starting
    /// at ARTHUR_TYPE.MERCENARY.
    /// </summary>
    private static int SELECT_ARTHUR_NUM = 4;
    
    private enum STEP
    {
        TOP,
        SELECT,
        NAME,
        END,
    }

	[SerializeField] private IntroSlPlInfoChr m_select_chr;
	[SerializeField] private IntroSlPlInfo m_select_info;
	[SerializeField] private IntroSlPlSideBtn m_side_btn;
	[SerializeField] private IntroSlPlBackBtn m_back_btn;
	/// <summary>
	/// One button per selectable type; all are opened together when the last model load reports.
	/// </summary>
	[SerializeField] private IntroSlPlChr[] m_chr = new IntroSlPlChr[SELECT_ARTHUR_NUM];
	[SerializeField] private UI_InOutObject m_title;
	[SerializeField] private CmnInputWindow m_input_name_window;
	/// <summary>
	/// Kept so OnDestroy unbinds exactly the names Start bound.
	/// </summary>
	private List<string> m_bind_cpk_list;
	
	/// <summary>
	/// Indexed by type minus MERCENARY; a slot stays null when that model failed to load.
	/// </summary>
	private CharaModel[] m_arthur_model = new CharaModel[SELECT_ARTHUR_NUM];
	/// <summary>
	/// Counts failed loads as well as successful ones, so a null model cannot stop the screen from
	/// opening.
	/// </summary>
	private int m_arthur_model_load_count;
	
    /// <summary>
    /// Collects arthur_type in OnSelect and name in OnNameInput before it is sent. An arthur_type
    /// of 0 is treated as no selection yet.
    /// </summary>
    private proto.UserCreateSendData m_send_data = new proto.UserCreateSendData();

    private STEP m_step;
	#region Mono.Behaviour
	
	protected override void Awake()
	{
		base.Awake();

        this.m_input_name_window.SetBodyText(StrTable.getString(102, 0, 1));
        this.m_input_name_window.SetCenterButtonText(StrTable.getString(102, 0, 2));
        this.m_input_name_window.OnCenterButtonFunc += new System.Action<string>(this.OnNameInput);

        //	戻るボタンを押した時に色々考慮
        this.m_input_name_window.notifyBackFunc += delegate()
        {
            // Back from the name window reopens the title and re-selects the stored type,
            // returning to the SELECT step.
            this.m_title.Open(null);
            this.OnSelect((ARTHUR_TYPE)this.m_send_data.arthur_type);
            return;
        };

        //	非表示！
		this.m_input_name_window.gameObject.SetActive(false);
	}

	protected override void Start()
	{
		base.Start();
		
		TextureMgr.loadAsyncSceneBg( "05_Image_Assets/bg/Bg_Intro00", "Bg_IntroSlPl00/Bg_IntroSlPl00", this );
		
		// ALL binds the full battle voice list; EASY and any other mode bind the easy list.
		switch( ServiceLocator<SoundMgr>.Instance.download_mode )
		{
		case SoundMgr.DOWNLOAD_SOUND_MODE.ALL:
			m_bind_cpk_list = TSingleton<CpkFileDataContainer>.getInstance.getCpkFileNameList( CpkFileType.BATTLE_VOICE );
			break;
		case SoundMgr.DOWNLOAD_SOUND_MODE.EASY:
		default:
			m_bind_cpk_list = TSingleton<CpkFileDataContainer>.getInstance.getCpkFileNameList( CpkFileType.EASY_BATTLE_VOICE );
			break;
		}
		ServiceLocator<SoundMgr>.getInstance.bindCpkFiles( m_bind_cpk_list );
		
		//	アーサーモデルDL
		for( ARTHUR_TYPE type = ARTHUR_TYPE.MERCENARY; type < ARTHUR_TYPE.MERCENARY + SELECT_ARTHUR_NUM; ++type )
		{
			// Copied because a for-loop variable is shared across iterations. Without the copy,
			// every callback could see the final type.
			ARTHUR_TYPE load_type = type;
			TSingleton<ChrLoader>.Instance.LoadPlayerModelAsync( load_type, 0, delegate(CharaModel chara_model)
			                                                    {
				// Still reported so the load count reaches SELECT_ARTHUR_NUM.
				if( chara_model == null )
				{
					this.OnLoadModel( null, load_type );
					return;
				}
				
				// Attached items are loaded before the model is counted as ready.
				chara_model.LoadAttachItem( CharaModel.SettingType.Battle, delegate()
				                           {
					this.OnLoadModel( chara_model, load_type );
				});
			});
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		if( TSingleton<ChrLoader>.getInstance != null ) TSingleton<ChrLoader>.getInstance.Release();
		if( TSingleton<MapLoader>.getInstance	!= null )	TSingleton<MapLoader>.getInstance.Release()			;
		
		//	CPKをクリーン
		foreach( string cpk_name in m_bind_cpk_list )
		{
			ServiceLocator<SoundMgr>.Instance.unbindCpkFile( cpk_name );
		}
	}

    /// <summary>
    /// 前のページに戻る。
    /// 基本的に、そのシーンのルートに戻る。
    /// </summary>
    public override void notifyBack()
    {
        //	登録ページなら
        if (this.m_step == STEP.SELECT)
        {
            // Only the SELECT step reacts to back here; the name window handles its own back
            // through notifyBackFunc.
            Sound.onShotSE(Sound.SE_ID.BUTTON_CANCEL00, 1.0f);

            this.OnBack();
        }
    }
	#endregion // Mono.Behaviour

	private void OnLoadModel( CharaModel char_model, ARTHUR_TYPE type )
	{
		// Example: MERCENARY+2 fills slot 2. The model stays hidden until OnSelect shows it.
		m_arthur_model[type - ARTHUR_TYPE.MERCENARY] = char_model;
		if( char_model != null )
		{
			char_model.model.SetActive( false );
		}
		
		++m_arthur_model_load_count;
		// The callbacks may finish in any order; only the last one opens the UI.
		if( m_arthur_model_load_count == SELECT_ARTHUR_NUM )
		{
			m_title.Open();
			
			foreach( var chr in m_chr )
			{
				chr.Open();
			}
		}
	}

	public void OnSelect( ARTHUR_TYPE select_arthur )
	{
		m_step = STEP.SELECT;
		
		TSingleton<ScreenEffectMgr>.getInstance.createWall();
		
		// Hides the model of the previous choice before the new one is shown. Example: arthur_type
		// MERCENARY+1 hides slot 1.
		if( m_send_data.arthur_type != 0 )
		{
			var char_model = m_arthur_model[m_send_data.arthur_type - (int)ARTHUR_TYPE.MERCENARY];
			if( char_model != null )
			{
				char_model.model.SetActive( false );
			}
		}

		foreach( var chr in m_chr )
		{
			chr.Close();
		}
		
		m_select_chr.Open();
		m_select_chr.SetArthur( select_arthur );
		
		m_select_info.Open();
		m_select_info.SetArthur( select_arthur );
		
		m_side_btn.Open();
		m_side_btn.SetArthur( select_arthur );

		// The wall created above is cleared when the back button's open callback runs.
		m_back_btn.Open( () => { TSingleton<ScreenEffectMgr>.getInstance.clearCreateWall(); } );
		
		// Stored as sbyte to match the send data field; the index arithmetic below reads it back
		// from there.
		m_send_data.arthur_type = (sbyte)select_arthur;
		
		if( m_send_data.arthur_type != 0 )
		{
			var char_model = m_arthur_model[m_send_data.arthur_type - (int)ARTHUR_TYPE.MERCENARY];
			if( char_model != null )
			{
				char_model.model.SetActive( true );
				
				// Plays the wait animation on the newly shown model.
				char_model.control.playWaitAnimation( true );
			}
		}
	}
	
	public void OnBack()
	{
		m_step = STEP.TOP;
		
		TSingleton<ScreenEffectMgr>.getInstance.createWall();
		
		m_select_chr.Close();
		m_select_info.Close();
		m_side_btn.Close();
		// Clears the wall once the back button has finished closing.
		m_back_btn.Close( () => { TSingleton<ScreenEffectMgr>.getInstance.clearCreateWall(); } );
		
		foreach( var chr in m_chr )
		{
			chr.Open();
		}
	}

	public void OnDecision()
	{
		m_step = STEP.NAME;
		
		TSingleton<ScreenEffectMgr>.getInstance.createWall();
		
		m_title.Close();
		
		m_select_chr.Close();
		m_select_info.Close();
		m_side_btn.Close();
		// The name window is activated and opened only after the back button finishes closing,
		// together with clearing the wall.
		m_back_btn.Close( () =>
		{
			TSingleton<ScreenEffectMgr>.getInstance.clearCreateWall();
			this.m_input_name_window.gameObject.SetActive(true);
			this.m_input_name_window.Open();
        } );
	}
    private void OnNameInput(string str)
    {
        this.m_input_name_window.Close();
        // Completes the send data; arthur_type was already set by OnSelect.
        this.m_send_data.name = str;
        proto_cl.ProtoMgr.Instance.UserCreateSend(this.m_send_data);
    }

    public void OnUserCreate(proto.UserCreateReceiveData receive_data, proto.CommonReceiveData cmndata)
    {
        //	成功
        if (cmndata.res_code == (int)SV_ERR.NONE)
        {
            // On success the step becomes END and IntroMgr is told the arthur type is decided.
            this.m_step = STEP.END;
            ServiceLocator<IntroMgr>.Instance.onDecideArthur();

            return;
        }

        //	エラーの種類を格納
        bool goto_title;
        // Name errors (NG word, too long, too short) let the player retry in the name window.
        // Every other code sends the player to the title.
        switch ((SV_ERR)cmndata.res_code)
        {
            case SV_ERR.USER_NAME_NGWORD:
            case SV_ERR.USER_NAME_TOOLONG:
            case SV_ERR.USER_NAME_TOOSHORT:
                goto_title = false;
                break;

            default:
                goto_title = true;
                break;
        }
        // When the error dialog closes, either the title transition or reopening the name window
        // runs, depending on goto_title.
        TSingleton<DialogMgr>.getInstance.openErrorDialog( ref cmndata, delegate(GameObject obj)
            {
                TSingleton<DialogMgr>.getInstance.onErrorDialogClose(obj);
                if (goto_title == true)
                {
                    TSingleton<DialogMgr>.getInstance.onErrorDialogGotoTitle(null);
                }
                else
                {
                    this.m_input_name_window.Open();
                }
            }
        );
    }
}

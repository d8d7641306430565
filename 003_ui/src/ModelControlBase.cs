/**
 *	@brief ModelBase
 */
using UnityEngine;
using System;
using battle;

/// <summary>
/// Drives one battle or explore model's animations through a small state machine. m_status decides
/// which requests playAnimation accepts. The play* methods set the status and chain each one-shot
/// animation to a loop through the private End2* callbacks, which hand the caller's stored callback
/// back once. Awake finds or adds the animation and attach components, so initialize has to run
/// after Awake.
/// </summary>
public class ModelControlBase : MonoBehaviour
{
	// タイプ.
	public enum TYPE
	{
		/// <summary>
		/// initialize resets the type to NONE. Only ENEMY makes playVoice pick a voice; PLAYER and
		/// NONE play nothing.
		/// </summary>
		NONE = 0,

		PLAYER,										// 味方プレイヤー.
		ENEMY,										// 敵キャラ.
	}

	// ステータス.
	public enum STATUS
	{
		/// <summary>
		/// clearStatus returns the model to NONE, which is the idle state. ChangeStepBack and
		/// ChangeStepIn run only from NONE, and every value above NONE limits which animations
		/// playAnimation accepts without is_force.
		/// </summary>
		STEP_BACK = 0,								// バトル準備.
		DAMAGE,										// ダメージ中.
		CANCEL,										// アクションキャンセル中.
		DOWN,										// ダウン.
		REVIVE,										// 蘇生中.
		GAMEOVER,									// ゲームオーバー.
		FREE,										// フリー.
		WIN,										// 勝利.

		NONE,										// なし.
	}

	// 演出再生の情報を記録.
	public class DirectionData
	{
		public BATTLE5_MEMBER_TYPE		member_type;						// メンバータイプ.
		public ResultCmd				res_cmd_parent;						// 親の戦闘結果コマンド.
		public ResultCmd				res_cmd;							// 戦闘結果コマンド.
		/// <summary>
		/// A negative role_id turns the hit effect off in isPlayHitFx. It also makes playDirection
		/// treat the playback as a continuation, so an enemy's voice comes from slot 4.
		/// </summary>
		public int						role_id		= -1;					// 演出役割ID.
		/// <summary>
		/// playDirection passes this on as the damage motion index, the voice slot, and the parity
		/// that picks damage1 or damage2 for debuffs.
		/// </summary>
		public int						motion_no	= -1;					// モーションNo.
		public bool						is_play_hit_fx	= true;				// ヒットエフェクト演出を再生するか.

		// コンストラクタ.
		public DirectionData() {}
		
		/**
		 *	@brief ヒットエフェクトを再生するか.
		 *	@return bool true = 再生する, false = しない.
		 */
		public bool isPlayHitFx()
		{
			// Both checks must pass: a role_id of -1 gives false even when is_play_hit_fx is true.
			if( role_id < 0 )													{ return false; }			// 役割IDが無効.
			if( is_play_hit_fx == false )										{ return false; }			// 再生しない.
			return true;
		}
	}
	
	// 現在のステータス.
	protected STATUS					m_status					= STATUS.NONE;			// ステータス.
	
	// タイプ.
	protected TYPE						m_type						= TYPE.NONE;			// タイプ.

	// 敵キャラCSVデータ.
	protected EnemyCsvData				m_enemy_csvdata				= null;					// CSVデータ.

	// 共通アニメーションデータ.
	protected ModelCmnAnimData			m_cmn_anim_data				= null;					// 共通アニメーションデータ.

	// イベントアニメーションデータ
	protected ModelEvAnimData			m_ev_anim_data				= null;					// イベントアニメーションデータ.

	// モデルアニメーション.
	protected ModelAnimation			m_modelAnimation			= null;					// モデルアニメーション.
	public ModelAnimation modelAnimation
	{
		get { return m_modelAnimation; }
	}
	
	// 現在のアニメーション種別.
	protected ModelCmnAnimData.ANIMATION_TYPE	m_now_anim_type		= ModelCmnAnimData.ANIMATION_TYPE.none;	// 現在のアニメーション種別.
	public ModelCmnAnimData.ANIMATION_TYPE now_anim
	{
		get { return m_now_anim_type; }
	}
	
	// ウエィトアニメーションデータ.
	public class WaitAnimData
	{
		/// <summary>
		/// If this is null or empty, playAnimation rejects the request and reports false to its
		/// start callback. event_anim_name is only started after the main animation has started.
		/// </summary>
		public string				anim_name				= null;
		public string				event_anim_name			= null;
		public float				fade_time				= 0.0f;
	}
	/// <summary>
	/// While this is null, playWaitAnimation falls back to the common wait motion.
	/// </summary>
	protected	WaitAnimData		m_wait_anim_data		= null;					// ウエィトアニメーションデータ.
	// 差分適用ウエィトアニメーションを設定
	public void ChangeWaitAnimation( WaitAnimData data )
	{
		// The data takes effect on the next playWaitAnimation. Passing null restores the standard
		// wait.
		m_wait_anim_data = data;
	}
	
	// アタッチコントロール.
	protected AttachControl				m_attach_control			= null;					// アタッチコントロール.
	public AttachControl attach_control
	{
		get { return m_attach_control; }
	}
	
	// 探索のイベント呼び出し.
	protected AnimationExploreEventCall	m_explore_event_call		= null;					// 探索のイベント呼び出し.
	public AnimationExploreEventCall explore_event_call
	{
		get { return m_explore_event_call; }
	}
	
	// バトルのイベント呼び出し.
	protected AnimationBattleEventCall	m_battle_event_call			= null;					// バトルのイベント呼び出し.
	public AnimationBattleEventCall battle_event_call
	{
		get { return m_battle_event_call; }
	}
	
	// ランダム終了モーションキャンセルするかのフラグ.
	protected bool 						m_omit_random_end			= false;				// はしょる場合はtrue.
	
	// アニメーションコールバック.
	protected System.Action				m_end2wait_callback 		= null;					// ウエィト中への変化終了コールバック.
	public System.Action set_end2wait_callback
	{
		set { m_end2wait_callback = value; }
	}
	/// <summary>
	/// End2WinWaitCallback runs this once after the win motion ends and then clears it.
	/// </summary>
	protected System.Action				m_win_end_callback			= null;					// 勝利終了コールバック.
	/// <summary>
	/// End2DownLoopCallback runs this once when the down motion ends, before the loop or the death
	/// motion starts.
	/// </summary>
	protected System.Action				m_down_end_callback			= null;					// ダウン終了コールバック.
	public System.Action set_down_end_callback
	{
		set { m_down_end_callback = value; }
	}
	/// <summary>
	/// RevivalEndCallback runs this once before it clears the status and returns to wait.
	/// </summary>
	protected System.Action				m_revival_end_callback		= null;					// 蘇生終了コールバック.
	
	/**
	 *	@brief コンポーネント取得.
	 */
	protected void Awake()
	{
		// モデルアニメーションコンポーネントを追加.
		m_modelAnimation = gameObject.GetComponent<ModelAnimation>();
		// The component is reused if it is already attached and added otherwise, so initialize can
		// rely on it.
		if( m_modelAnimation == null )
		{
			m_modelAnimation = gameObject.AddComponent<ModelAnimation>();
		}
		// アタッチコントロールコンポーネントを追加.
		m_attach_control = gameObject.GetComponent<AttachControl>();
		if( m_attach_control == null )
		{
			m_attach_control = gameObject.AddComponent<AttachControl>();
		}
		// Common and event animation data are only looked up here, never added. The GameObject
		// must already carry ModelCmnAnimData for the methods that read m_cmn_anim_data.
		m_cmn_anim_data = gameObject.GetComponent<ModelCmnAnimData>();
		// イベントアニメーションデータ.
		m_ev_anim_data = gameObject.GetComponent<ModelEvAnimData>();
		
	}

	/**
	 *	@brief 更新.
	 */
	protected void Update()
	{
		// ランダム終了モーションキャンセルする.
		if( m_omit_random_end == true )
		{
			// The roll repeats every frame until one succeeds and clears the flag.
			EventAnimationSkipRandomEnd();
		}
	}
	
	/**
	 *	@brief モデル初期化.
	 *	@param model_name	モデルファイル名.
	 *	@return bool true = 成功, false = 失敗.
	 */
	public bool initialize(string model_name)
	{
		// コンポーネントがなければ失敗.
		if( m_modelAnimation == null ) 	{ return false; }
		// Both fields are filled in Awake. Calling initialize before Awake, or after a failed
		// lookup, returns false.
		if( m_attach_control == null ) 	{ return false; }

		// モデルアニメーションの初期化.
		if( m_modelAnimation.Initialize(model_name) == false )
		{
			// Nothing else is set up when the model fails to load, so the type and enemy data keep
			// their old values.
			return false;
		}
		
		// 輪郭線描画用のコンポーネントを追加.
		if( m_modelAnimation.model.GetComponent<ToonOutlineControl>() == null )
		{
			// The outline component goes on the loaded model object, not on this one, and is added
			// only once.
			m_modelAnimation.model.AddComponent<ToonOutlineControl>();
		}
		
		// Type and enemy data are reset here, so setType and setEnemyCsvData have to be called
		// after initialize.
		m_type = TYPE.NONE;
		m_enemy_csvdata = null;
		
		return true;
	}
	
	/**
	 *	@brief タイプ設定.
	 *	@param type	タイプ.
	 */
	public void setType( TYPE type )
	{
		m_type = type;
	}
	
	/**
	 *	@brief 敵キャラCSVデータ設定.
	 *	@param enemy_csvdata	敵キャラCSVデータ.
	 */
	public void setEnemyCsvData( EnemyCsvData enemy_csvdata )
	{
		m_enemy_csvdata = enemy_csvdata;
	}
	
	/**
	 *	@brief 探索のイベント呼び出し設定.
	 */
	public void SetExploreEvent()
	{
		// The component is found or added on the first call only. Later calls reuse the cached
		// reference.
		if( m_explore_event_call == null )
		{
			// コンポーネントの追加.
			m_explore_event_call = gameObject.GetComponent<AnimationExploreEventCall>();
			if( m_explore_event_call == null )
			{
				m_explore_event_call = gameObject.AddComponent<AnimationExploreEventCall>();
			}
		}
	}
	
	/**
	 *	@brief バトルのイベント呼び出し設定.
	 *	@param action_tag	アクションA～C.
	 *	@return 無し.
	 */
	public void SetBattleEvent( BATTLE5_MEMBER_TYPE type, string action_tag )
	{
		// The property reads the same field, so the component is created only on the first call.
		if( battle_event_call == null )
		{
			// コンポーネントの追加.
			m_battle_event_call = gameObject.GetComponent<AnimationBattleEventCall>();
			if( m_battle_event_call == null )
			{
				m_battle_event_call = gameObject.AddComponent<AnimationBattleEventCall>();
			}
		}
		if( m_battle_event_call != null )
		{
			m_battle_event_call.member_type  = type;
			m_battle_event_call.action_tag   = action_tag;
			// The event component gets the member, the tag and a back reference to this control,
			// so it can act on this model.
			m_battle_event_call.model_control = this;
		}
		
		if( TSingleton<BattleActionMgr>.getInstance != null )
		{
			// The tag is also registered with the action manager when one exists. Without one,
			// only the component is updated.
			TSingleton<BattleActionMgr>.getInstance.SetActionTag( type, action_tag );
		}
	}
	
	//--------------------------------------------------------
	// アクティブ.
	//--------------------------------------------------------
	/**
	 *	@brief アクティブ設定.
	 *	@param is_active	true = アクティブ状態にする, false = アクティブ状態を解除する.
	 */
	public void SetActive( bool is_active )
	{
		// 変わらない場合は無視.
		if( this.gameObject.activeSelf == is_active ) 	{ return; }
		
		// アクティブにする場合は再生も復活.
		if( is_active == true )
		{
			// The loop is chosen from the current status: down_loop for DOWN or REVIVE, death_loop
			// for GAMEOVER, win_loop for WIN, and wait otherwise. The call is not forced, so
			// playAnimation's status checks still decide whether it plays.
			switch( m_status )
			{
			// ダウン.
			case STATUS.DOWN:
			case STATUS.REVIVE:
				playBaseAnimation( ModelCmnAnimData.ANIMATION_TYPE.down_loop, null, null, 0.0f, false );
				break;
			// ゲームオーバー.
			case STATUS.GAMEOVER:
				playBaseAnimation( ModelCmnAnimData.ANIMATION_TYPE.death_loop, null, null, 0.0f, false );
				break;
			// 勝利.
			case STATUS.WIN:
				playBaseAnimation( ModelCmnAnimData.ANIMATION_TYPE.win_loop, null, null, 0.0f, false );
				break;
			default:
				playBaseAnimation( ModelCmnAnimData.ANIMATION_TYPE.wait, null, null, 0.0f, false );
				break;
			}
		}
		else
		{
			// The animation is stopped before the object is deactivated.
			StopAnimation();
		}
		
		// アクティブ状態設定.
		this.gameObject.SetActive( is_active );
	}
	
	//--------------------------------------------------------
	// 演出.
	//--------------------------------------------------------
	/**
	 *	@brief エフェクトを生成して演出する.
	 *	@param fx_name		エフェクト名.
	 *	@param member_type	演出する対象のメンバータイプ.
	 *	@param eff_pos		生成位置.
	 *	@return bool true = 生成した, false = 失敗.
	 */
	public bool playFx( string fx_name, BATTLE5_MEMBER_TYPE member_type, BUFF_EFFECT_POS eff_pos )
	{
		// Both rejects return false without creating anything.
		if( string.IsNullOrEmpty( fx_name ) == true )	{ return false; }
		if( member_type == BATTLE5_MEMBER_TYPE.NONE )	{ return false; }
		
		// エフェクト生成座標と生成角度を自分に設定.
		Vector3		create_pos = this.transform.position;
		// By default the effect takes this model's position and rotation.
		Quaternion	create_rot = this.transform.rotation;
		
		// エフェクト生成位置を補正.
		switch( eff_pos )
		{
		// 対象に合わせる.
		case BUFF_EFFECT_POS.TARGET:
			// For TARGET only the position moves to the member's target transform; the rotation
			// stays this model's. If the manager, the member data or the transform is missing, the
			// model's own position is kept.
			if( TSingleton<BattleParamMgr>.getInstance != null )
			{
				// 対象モデルを取得.
				MemberData	member_data = TSingleton<BattleParamMgr>.getInstance.getMemberData( member_type );
				Transform	target      = ( member_data == null ) ?	null : member_data.target_transfrom;
				if( target != null )	{ create_pos = target.position; }
			}
			break;
		}
		
		// 倍率取得.
		float	scale = 1.0f;
		// The scale stays 1 unless both managers exist and the member has data.
		if( TSingleton<BattleMgr>.getInstance != null && TSingleton<BattleParamMgr>.getInstance != null )
		{
			MemberData		member_data = TSingleton<BattleParamMgr>.getInstance.getMemberData( member_type );
			if( member_data != null )	{ scale = member_data.effect_scale; }
		}
		
		// エフェクト生成.
		TSingleton<EffectMgr>.Instance.create3DAsync( fx_name, create_pos, create_rot, null,  0.0f, 
			(GameObject effect) => 
			{
				// The scale is applied in the async callback after creation and multiplies the
				// prefab's own scale. For example, effect_scale 1.5 turns a local scale of 2 into
				// 3.
				if( effect != null ) {	effect.transform.localScale = effect.transform.localScale * scale; }
			}
		);
		
		// true means the creation was requested, not that the effect has loaded.
		return true;
	}
	
	/**
	 *	@brief ボイスを再生する.
	 *	@param motion_no	モーション番号.
	 *	@param continuation	連続モーションを再生した場合はtrue, false = そうでない場合.
	 */
	public void playVoice( int motion_no, bool continuation )
	{
		// Without a sound manager, no voice plays.
		SoundMgr	sound = ServiceLocator<SoundMgr>.getInstance;
		if( sound == null )			{ return; }
		
		int		voice_id	= -1;
		// Only ENEMY resolves an id. For any other type voice_id stays -1 and the method returns
		// below.
		switch( m_type )
		{
		// 敵.
		case TYPE.ENEMY:
			{
				if( m_enemy_csvdata == null )				{ return; }
				int		set_motion_no;
				// Continuations always use slot 4, whatever motion_no is.
				if( continuation == true )		{ set_motion_no = 4; }
				else							{ set_motion_no = motion_no; }
				// モーション指定が正しくない場合は補正.
				if( continuation == false )
				{
					if( set_motion_no < 0 )		{ set_motion_no = 0; }
					// Single motions are clamped to 0..4. For example, 7 becomes 4 and -2 becomes
					// 0. The table therefore needs at least 5 entries.
					if( set_motion_no > 4 )		{ set_motion_no = 4; }
				}
				
				voice_id = m_enemy_csvdata.voice_ids[ set_motion_no ];
			}
			break;
		}
		
		// A negative id, whether left over or read from the table, means no voice.
		if( voice_id < 0 ) { return; }
		
		sound.playVoice( voice_id, 1.0f );
	}

	/**
	 *	@brief ステータスを取得.
	 */
	public bool isDownState()
	{
		switch( m_status )
		{
		// GAMEOVER counts as down too, but REVIVE does not. notifyRevive and notifyGameOver depend
		// on that split.
		case ModelControlBase.STATUS.DOWN:
		case ModelControlBase.STATUS.GAMEOVER:
			return true;
		}
		return false;
	}

	/**
	 *	@brief 蘇生ステータスを取得.
	 */
	public bool isReviveState()
	{
		switch( m_status )
		{
		case ModelControlBase.STATUS.REVIVE:
			return true;
		}
		return false;
	}
	
	/**
	 *	@brief モーションアニメーションクリップを全消去.
	 */
	public void ClearAnimeClip()
	{
		m_modelAnimation.ClearAnimeClip();
	}
	
	/**
	 *	@brief モーションアニメーションを設定.
	 *	@param name モーション名.
	 *	@param clip モーションデータ.
	 *	@return bool true = 成功, false = 失敗.
	 */
	public bool SetAnimation( string name, AnimationClip clip )
	{
		// A null clip is rejected before ModelAnimation sees it.
		if( clip == null )				{ return false; }
		if( m_modelAnimation.SetAnimation( name, clip ) == false )
		{
			return false;
		}
		return true;
	}
    
	/**
	 *	@brief アニメーション再生.
	 *	@param name 名前.
	 *	@param start_callback 再生開始に成功したかのコールバック.
	 *	@param end_callback 再生終了コールバック.
	 *	@param fade_time フェード時間.
	 *	@param is_force trueだと現在アニメに関わらず再生.
	 *	@param anim_type アニメーションタイプ
	 */
	public void playAnimation( string name,  Action<bool> start_callback = null, Action end_callback = null, float fade_time = 0, bool is_force = false,
		ModelCmnAnimData.ANIMATION_TYPE anim_type = ModelCmnAnimData.ANIMATION_TYPE.none )
	{
		// An empty name only reports failure; the status stays as it is.
		if( string.IsNullOrEmpty( name ) == true )
		{
			if( start_callback != null )
			{
				start_callback( false );
			}
			return;
		}
		
		// This is worked out before the type is resolved from the name. Only callers that pass a
		// common type, such as playBaseAnimation, get the matching event motion.
		bool	is_cmn_evmot_play = (anim_type < ModelCmnAnimData.ANIMATION_TYPE.sizeof_ANIMATION_TYPE);
		
		// アニメーション種別無しの場合はアニメーションパスから探索.
		if( anim_type >= ModelCmnAnimData.ANIMATION_TYPE.sizeof_ANIMATION_TYPE )
		{
			// アニメーションパスからモーション番号を取得.
			int		motion_no = m_cmn_anim_data.GetMotionNum( name );
			
			// アニメーション種別に直す.
			for( int i = 0; i < ((int)ModelCmnAnimData.ANIMATION_TYPE.sizeof_ANIMATION_TYPE); i++ )
			{
				// The type is found by the motion number behind the name, and the first type with
				// the same number wins. With no match, anim_type keeps its incoming value and is
				// treated as untyped below.
				ModelCmnAnimData.ANIMATION_TYPE		check_type = (ModelCmnAnimData.ANIMATION_TYPE)i;
				if( motion_no == m_cmn_anim_data.GetMotionNum( check_type ) )
				{
					anim_type = check_type;
					break;
				}
			}
		}
		
		// 現在のアニメと同じアニメの場合は再生しない(ループ時のみ).
		if( is_force == false )
		{
			// Forced requests skip every status check and the same-animation check.
			switch( m_status )
			{
			case STATUS.CANCEL:		// キャンセル中.
			case STATUS.DOWN:		// ダウン.
			case STATUS.REVIVE:		// 蘇生中.
			// In these four statuses every unforced request is refused. Their own animations are
			// therefore always played with is_force set to true.
			case STATUS.GAMEOVER:	// ゲームオーバー.
				{
					if( start_callback != null )
					{
						start_callback( false );
					}
					return;
				}
			// During battle preparation, unforced wait and damage1-4 requests are refused; other
			// types go through.
			case STATUS.STEP_BACK:	// バトル準備.
				{
					switch( anim_type )
					{
					case ModelCmnAnimData.ANIMATION_TYPE.wait:
					case ModelCmnAnimData.ANIMATION_TYPE.damage1:
					case ModelCmnAnimData.ANIMATION_TYPE.damage2:
					case ModelCmnAnimData.ANIMATION_TYPE.damage3:
					case ModelCmnAnimData.ANIMATION_TYPE.damage4:
						// キャンセル.
						if( start_callback != null )
						{
							start_callback( false );
						}
						return;
					}
				}
				break;
			// ダメージ.
			case STATUS.DAMAGE:		// ダメージ中.
				{
					// ダメージ中は待機を再生しない.
					switch( anim_type )
					{
					// During damage only wait is refused, so another damage or an action can still
					// interrupt.
					case ModelCmnAnimData.ANIMATION_TYPE.wait:
						// キャンセル.
						if( start_callback != null )
						{
							start_callback( false );
						}
						return;
					}
				}
				break;
			// フリー.
			case ModelControlBase.STATUS.FREE:
				{
					// 待機以外は再生した場合はフリー待機をキャンセルして再生.
					switch( anim_type )
					{
					// In FREE a wait request is refused. Anything else first cancels the free
					// sequence, which clears the status to NONE and drops its callbacks, and then
					// plays.
					case ModelCmnAnimData.ANIMATION_TYPE.wait:
						// キャンセル.
						if( start_callback != null )
						{
							start_callback( false );
						}
						return;
					}
					// ウエイトフリー.
					CancelWaitFree();
				}
				break;
			// After a win, only win_loop is accepted without force.
			case STATUS.WIN:		// 勝利.
				{
					// 勝利モーション以外再生しない.
					if( anim_type != ModelCmnAnimData.ANIMATION_TYPE.win_loop )
					{
						// キャンセル.
						if( start_callback != null )
						{
							start_callback( false );
						}
						return;
					}
				}
				break;
			}

			// 同じアニメの場合は既定の再生時間で終了して再生。
			if( m_modelAnimation.animation_loop == true &&
				m_modelAnimation.animation_end == false )
			{
				// AnimationStateの名前は取れないのでアニメ種別で比較.
				var is_skip = false;
				// Typed requests are compared by the stored type; untyped ones by the name of the
				// running state.
				if( anim_type < ModelCmnAnimData.ANIMATION_TYPE.sizeof_ANIMATION_TYPE )
				{
					if( anim_type == now_anim ) { is_skip = true; }
				}
				else
				{
					if( m_modelAnimation.now_state != null && m_modelAnimation.now_state.name.CompareTo( name ) == 0 )
					{
						is_skip = true;
					}
				}
				
				// The running loop is not restarted. The new end callback replaces the old one,
				// and start is still reported as a success.
				if( is_skip == true )
				{
					// 終了コールバックを用意.
					m_modelAnimation.CalcEndCallback( false );
					m_modelAnimation.set_end_callback = end_callback;
					
					if( start_callback != null )
					{
						start_callback( true );
					}
					return;
				}
			}
		}
		
		// A clip that is not registered yet is loaded first. In that case playback and
		// start_callback happen later, when the loader answers.
		if( m_modelAnimation.IsAnimation( name ) == false )
		{
			// アニメーションの読み込み.
			string		path = m_cmn_anim_data.GetMotionPath( name );
			// The motion path from the common data is used as both the asset name and the path.
			ServiceLocator<Loader>.getInstance.getFile( AssetBundleDef.RESOURCE_TYPE.Model, path, path,
				(UnityEngine.Object anim_obj, string anim_obj_path) =>
				{
					// A failed load reports false; the status and the current type stay as they
					// are.
					if( anim_obj == null )
					{
						if( start_callback != null )
						{
							start_callback( false );
						}
						return;
					}
					
					// The clip is registered under the requested name so that the IsAnimation
					// check above finds it next time.
					SetAnimation( name, anim_obj as AnimationClip );
					
					// 取得成功(アニメーション再生).
					onPlayAnimation( name, start_callback, end_callback, fade_time, anim_type, is_cmn_evmot_play );
				}
			,false );
		}
		else
		{
			// アニメーション再生.
			onPlayAnimation( name, start_callback, end_callback, fade_time, anim_type, is_cmn_evmot_play );
		}
	}
	/**
	 *	@brief 再生処理.
	 *	@param name イベント名.
	 *	@param start_callback 再生開始に成功したかのコールバック.
	 *	@param end_callback 再生終了コールバック.
	 *	@param fade_time フェード時間.
	 *	@param anim_type アニメーションタイプ.
	 *	@param is_cmn_evmot_play モーションに合わせてイベントモーションを再生するか.
	 */
	protected void  onPlayAnimation( string name,  Action<bool> start_callback, Action end_callback, float fade_time, 
										ModelCmnAnimData.ANIMATION_TYPE anim_type ,  bool is_cmn_evmot_play )
	{
		// If the switch fails, false is reported and the status and m_now_anim_type stay
		// unchanged.
		if( m_modelAnimation.ChangeAnimation( name, end_callback, fade_time ) == false )
		{
			if( start_callback != null )
			{
				start_callback( false );
			}
			return;
		}
		
		// In DAMAGE, any non-damage animation clears the status to NONE; a follow-up damage hit
		// keeps it. This check runs before start_callback, so the DAMAGE set in
		// playDamageAnimation's start callback is not cleared by its own call.
		if( m_status == STATUS.DAMAGE )
		{
			switch( anim_type )
			{
			case ModelCmnAnimData.ANIMATION_TYPE.damage1:
			case ModelCmnAnimData.ANIMATION_TYPE.damage2:
			case ModelCmnAnimData.ANIMATION_TYPE.damage3:
			case ModelCmnAnimData.ANIMATION_TYPE.damage4:
				break;
			default:
				clearStatus();
				break;
			}
		}
		
		// ゲームオーバーループを再生した場合.
		if(	name.Contains( ModelCmnAnimData.ANIMATION_TYPE.death_loop.ToString() ) == true )
		{
			// 最後まで再生させる.
			var state = m_modelAnimation.now_state;
			// Any name containing "death_loop" jumps to 0.1 s before the end. With a length of 2.0
			// the time becomes 1.9, so the model shows its final pose almost at once.
			state.time = state.length - 0.1f;
		}
		
		// モーションに合わせてイベントモーションを再生する場合.
		if( is_cmn_evmot_play == true )
		{
			// 対応しているアニメならイベントモーション再生.
			if( anim_type < ModelCmnAnimData.ANIMATION_TYPE.sizeof_ANIMATION_TYPE )
			{
				// An empty event motion name stops any running event motion instead of leaving an
				// old one playing.
				var event_motion_name = m_cmn_anim_data.GetEventMotionName( anim_type );
				if( 0 < event_motion_name.Length )
				{
					ChangeEventAnimation( event_motion_name, false );
				}
				else
				{
					StopEventAnimation();
				}
			}
			// イベントなしの場合は停止.
			else
			{
				// Untyped plays stop event motions only when the flag is set. With the flag false
				// they leave event motions alone.
				StopEventAnimation();
			}
		}
		
		// The type is recorded only after a successful switch. Untyped plays store their
		// unresolved value, which SettingWait2Free and notifyGameOver read.
		m_now_anim_type = anim_type;
		if( start_callback != null )
		{
			start_callback( true );
		}
	}
	
	/**
	 *	@brief ベースアニメーション再生.
	 *	@param anim_type アニメーションタイプ.
	 *	@param start_callback 再生開始に成功したかのコールバック.
	 *	@param end_callback 再生終了コールバック.
	 *	@param fade_time フェード時間.
	 *	@param is_force trueだと現在アニメに関わらず再生.
	 */
	public void playBaseAnimation( ModelCmnAnimData.ANIMATION_TYPE anim_type, Action<bool> start_callback = null, Action end_callback = null, float fade_time = 0, bool is_force = false )
	{
		// 指定アニメを再生.
		playAnimation( m_cmn_anim_data.GetMotionName( anim_type ), start_callback, end_callback, fade_time, is_force, anim_type );
	}
	
	/**
	 *	@brief 待機アニメーションを再生する.
	 *	@param is_force trueだと現在アニメに関わらず再生.
	 */
	public void playWaitAnimation( bool is_force = false )
	{
		// 待機情報が無い場合は標準を再生.
		if( m_wait_anim_data == null )
		{
			// The standard wait goes through the common data, so it also restarts the wait event
			// motion.
			playBaseAnimation( ModelCmnAnimData.ANIMATION_TYPE.wait, null, null, 0.0f, is_force );
		}
		// 待機情報があるならば設定して再生.
		else
		{
			// The custom wait is played untyped. Its event motion starts in the start callback,
			// which reads m_wait_anim_data when it runs; after an async load that can be later.
			playAnimation( m_wait_anim_data.anim_name,
			(bool ret) =>
			{
				// イベントモーションも再生.
				if( ret == true && m_wait_anim_data.event_anim_name != null && 0 < m_wait_anim_data.event_anim_name.Length )
				{
					ChangeEventAnimation( m_wait_anim_data.event_anim_name, false );
				}
			}
			, null, m_wait_anim_data.fade_time, is_force );
		}
	}
	
	/**
	 *	@brief ダメージアニメーションを再生する.
	 *	@param motion_no	ダメージモーション番号.
	 *	@param continuation		連続モーションを再生した場合はtrue, false = そうでない場合.
	 *	@param start_callback	開始時コールバック.
	 *	@param end_callback		終了時コールバック.
	 *	@return bool true = 再生した, false = しなかった.
	 */
	public bool playDamageAnimation( int motion_no, bool continuation, System.Action<bool> start_callback, System.Action end_callback )
	{
		// ダメージ.
		ModelCmnAnimData.ANIMATION_TYPE	anim_type = ModelCmnAnimData.ANIMATION_TYPE.damage1;
		// Motion numbers below damage_anim_num offset from damage1, so 2 gives damage3. Larger
		// numbers fall back to damage1.
		if( motion_no < m_cmn_anim_data.damage_anim_num )
		{
			anim_type = (ModelCmnAnimData.ANIMATION_TYPE)( ((int)ModelCmnAnimData.ANIMATION_TYPE.damage1) + motion_no );
		}
		
		// 終了時はステータスをクリアして待機に戻る.
		set_end2wait_callback = end_callback;

		// The play is forced. End2WaitCallback runs the caller's end_callback once and then
		// returns to wait.
		this.playBaseAnimation( 
			anim_type,
			(bool res) =>
			{ 
				// DAMAGE and the voice are set only when the start succeeded. This runs after
				// onPlayAnimation's status check.
				if( res == true )
				{
					// ステータス設定.
					setStatus( ModelControlBase.STATUS.DAMAGE );
					
					// ボイス再生.
					this.playVoice( motion_no, continuation );
				}
				
				if( start_callback != null )
				{
					start_callback( res );
				}
			}
			, End2WaitCallback, 0.0f, true );
		
		// This returns true even if the start fails. The real result goes only to start_callback.
		return true;
	}
	
	/**
	 *	@brief バフアニメーションを再生する.
	 *	@param buff_kind	バフ種別.
	 *	@param motion_no	モーション番号.
	 *	@param continuation	連続モーションを再生した場合はtrue, false = そうでない場合.
	 *	@param start_callback	開始時コールバック.
	 *	@param end_callback		終了時コールバック.
	 *	@return bool true = 再生した, false = しなかった.
	 */
	public bool playBuffAnimation( BATTLE_BUFF_KIND buff_kind, int motion_no, bool continuation, System.Action<bool> start_callback, System.Action end_callback )
	{
		ModelCmnAnimData.ANIMATION_TYPE	anim_type;
		switch( buff_kind )
		{
		// デバフ.
		case BATTLE_BUFF_KIND.DEBUFF:
			// An odd motion_no gives damage2 and an even one gives damage1. For example, 3 gives
			// damage2, and -1 gives damage2 as well, because -1 % 2 is -1 in C#.
			anim_type	= (ModelCmnAnimData.ANIMATION_TYPE)( ( motion_no % 2 != 0 ) ?
				ModelCmnAnimData.ANIMATION_TYPE.damage2 :
				ModelCmnAnimData.ANIMATION_TYPE.damage1 );
			
			// 終了時はステータスをクリアして待機に戻る.
			set_end2wait_callback = end_callback;
			
			this.playBaseAnimation( 
				anim_type,
				(bool res) =>
				{
					if( res == true )
					{
						// ステータス設定.
						setStatus( ModelControlBase.STATUS.DAMAGE );
						
						// ボイス再生.
						this.playVoice( motion_no, continuation );
					}
					
					if( start_callback != null )
					{
						start_callback( res );
					}
				}, End2WaitCallback, 0.0f, true );
			
			return true;
		}
		// Other kinds play nothing and return false, so playDirection calls the caller's callbacks
		// directly.
		return false;
	}
	
	/**
	 *	@brief 戦闘不能アニメーションを再生する.
	 *	@param start_callback	開始時コールバック.
	 *	@param end_callback		終了時コールバック.
	 *	@return bool true = 再生した, false = しなかった.
	 */
	public bool playDownAnimation( System.Action<bool> start_callback = null, System.Action end_callback = null )
	{
		// ステータス設定.
		setStatus( ModelControlBase.STATUS.DOWN );
		
		// 終了時は戦闘不能に向かうように.
		m_down_end_callback = end_callback;
		
		// The status is set before the forced play. If the animation fails, the model stays in
		// DOWN anyway. When the motion ends, End2DownLoopCallback moves on to the loop or to
		// death.
		playBaseAnimation( ModelCmnAnimData.ANIMATION_TYPE.down,
			start_callback, End2DownLoopCallback, 0.0f, true );
		
		return true;
	}
	
	/**
	 *	@brief ゲームオーバーアニメーションを再生する.
	 *	@param start_callback	開始時コールバック.
	 *	@return bool true = 再生した, false = しなかった.
	 */
	public bool playDeathAnimation( System.Action<bool> start_callback = null )
	{
		// ステータス設定.
		setStatus( ModelControlBase.STATUS.GAMEOVER );
		
		// The end goes to End2DeathLoopCallback, which loops death_loop. That call also jumps to
		// near the end in onPlayAnimation.
		playBaseAnimation( ModelCmnAnimData.ANIMATION_TYPE.death,
			start_callback, End2DeathLoopCallback, 0.0f, true );
		
		return true;
	}
	
	/**
	 *	@brief 蘇生アニメーションを再生する.
	 *	@param start_callback	開始時コールバック.
	 *	@param end_callback		終了時コールバック.
	 *	@return bool true = 再生した, false = しなかった.
	 */
	public bool playRevivalAnimation( System.Action<bool> start_callback = null, System.Action end_callback = null )
	{
		// ステータス設定.
		setStatus( ModelControlBase.STATUS.REVIVE );
		
		// 終了時にステータスをクリア.
		m_revival_end_callback = end_callback;
		
		// RevivalEndCallback clears REVIVE and returns to wait.
		playBaseAnimation( ModelCmnAnimData.ANIMATION_TYPE.revival,
			start_callback, RevivalEndCallback, 0.0f, true );
		
		return true;
	}

	/**
	 *	@brief 勝利ポーズアニメーションを再生する.
	 *	@param start_callback	開始時コールバック.
	 *	@return bool true = 再生した, false = しなかった.
	 */
	public bool playWinAnimation( System.Action callback, System.Action<bool> start_callback )
	{
		// ステータス設定.
		setStatus( ModelControlBase.STATUS.WIN );
		
		// This is consumed once when the win motion ends, after which win_loop repeats.
		m_win_end_callback = callback;
		
		// Forced, because WIN would otherwise refuse anything but win_loop.
		playBaseAnimation( ModelCmnAnimData.ANIMATION_TYPE.win,
			(bool res)=>
			{
				if( start_callback != null )
				{
					start_callback( res );
				}
			}
			, End2WinWaitCallback, 0.0f, true );
		
		return true;
	}

	//--------------------------------------------------------
	// アニメーション制御
	//--------------------------------------------------------
	/**
	 *	@brief イベントアニメーションを設定する.
	 *	@return bool 常にtrue.
	 */
	public bool SetEventAnimation( string name, AnimationClip clip )
	{
		// The arguments are ignored and nothing is registered.
		return true;
	}
	
	/**
	 *	@brief イベントアニメーションを再生する.
	 *	@param name イベント名.
	 *	@param skip true = スキップフレームから開始.
	 *	@return bool true = 成功, false = 失敗.
	 */
	public bool ChangeEventAnimation( string name, bool skip )
	{
		// false here leaves any running event motion untouched.
		if( m_ev_anim_data == null )	{ return false; }
				
		// データ取得.
		ModelEvAnimData.EvAnimInfo	info = m_ev_anim_data.GetInfo( name );
		// An unknown name fails the same way.
		if( info == null )				{ return false; }
		
		// アニメーションの切替.
		if( m_modelAnimation.ChangeEventAnimation( info.name ) == false )
		{
			// If the switch fails, the event motion is stopped, so no stale event motion keeps
			// playing.
			m_modelAnimation.StopEventAnimation();
			return false;
		}
		
		// スキップする場合はスキップフレームのところから開始.
		if( skip == true )
		{
			if( m_modelAnimation.event_anim_state != null )
			{
				// The same skip_start_frame value is written as the time of both the event state
				// and the main state, so the two stay in step.
				m_modelAnimation.event_anim_state.time 	= info.skip_start_frame;
			}
			if( m_modelAnimation.now_state != null )
			{
				m_modelAnimation.now_state.time 		= info.skip_start_frame;
			}
		}
		// はしょる場合は終了.
		if( m_omit_random_end == true )
		{
			// A pending random end finishes at once instead of waiting for Update.
			OnEventAnimationSkipEnd();
		}
		return true;
	}
	
	/// <summary>
	/// Each call has a 30% chance to end the event motion. Update calls it every frame while the
	/// flag is set, so the chance that it is still running after 10 frames is 0.7^10, about 2.8%.
	/// </summary>
	private void EventAnimationSkipRandomEnd()
	{
		// ランダム(30%)でランダム演出を終了させる.
		float rand = UnityEngine.Random.Range( 0.0f, 1.0f );
		if( rand < 0.3f )
		{
			OnEventAnimationSkipEnd();
		}
	}
	
	public void OnEventAnimationSkipRandomEnd()
	{
		// The flag makes Update keep rolling after this first immediate roll.
		m_omit_random_end = true;
		
		EventAnimationSkipRandomEnd();
	}
	
	/// <summary>
	/// The flag is cleared first. StopEventAnimation calls back into this method while the flag is
	/// true, so clearing it stops that loop.
	/// </summary>
	public void OnEventAnimationSkipEnd()
	{
		m_omit_random_end = false;
		
		// There is no null check here, so a BattleActionMgr instance must exist whenever a skip
		// end runs.
		TSingleton<BattleActionMgr>.getInstance.SkipAction();
		
		StopEventAnimation();
		m_modelAnimation.CalcEndCallback( true );
	}
	
	/**
	 *	@brief アニメーション再生中かを判定.
	 *	@return bool true = 再生中, false = 停止中.
	 */
	public bool IsPlayAnimation()
	{
		// A model with no Animation component counts as stopped.
		if( modelAnimation.animation == null )	{ return false; }
		
		return modelAnimation.animation.isPlaying;
	}
	
	/**
	 *	@brief アニメーションの再生開始をランダムにする.
	 */
	public void SetCurrentTimeRandom()
	{
		modelAnimation.SetCurrentTimeRandom();
	}
	
	/**
	 *	@brief モーションアニメーションを停止.
	 */
	public void StopAnimation()
	{
		m_modelAnimation.StopAnimation();
	}
	
	/**
	 *	@brief イベントモーションアニメーションを停止.
	 */
	public void StopEventAnimation()
	{
		m_modelAnimation.StopEventAnimation();
		
		// Stopping while a random end is pending finishes the skip immediately.
		if( m_omit_random_end == true )
		{
			OnEventAnimationSkipEnd();
		}
	}
	
	//--------------------------------------------------------
	// ステータス
	//--------------------------------------------------------
	/**
	 *	@brief モデルユニットのステータスを設定する.
	 */
	public void clearStatus()
	{
		setStatus( ModelControlBase.STATUS.NONE );
	}
	public void setStatus( ModelControlBase.STATUS status )
	{	
		// Any value is accepted without a transition check. Callers such as notifyGameOver rely on
		// that to overwrite DOWN.
		m_status = status;
	}
	
	//--------------------------------------------------------
	// 設定
	//--------------------------------------------------------
	// アクションキャンセル中フラグ設定
	public void CancelAction( bool cancel )
	{
		// Down, revive, game-over and win statuses ignore cancel requests in both directions.
		switch( m_status )
		{
		// ダウン時.
		case ModelControlBase.STATUS.DOWN:
		case ModelControlBase.STATUS.REVIVE:
		case ModelControlBase.STATUS.GAMEOVER:
		// 勝利時.
		case ModelControlBase.STATUS.WIN:
			return;
		}
		
		// キャンセル.
		if( cancel == true )
		{
			setStatus( ModelControlBase.STATUS.CANCEL );
		}
		// 解除.
		else if( m_status == STATUS.CANCEL )
		{
			// Release clears only CANCEL, so cancel(false) does not wipe DAMAGE, FREE or
			// STEP_BACK.
			clearStatus();
		}
	}
	
	/**
	 *	@brief 戦闘結果から演出する.
	 *	@param direction_data	演出再生の情報.
	 *	@param start_callback	開始時コールバック.
	 *	@param end_callback		終了時コールバック.
	 */
	public void playDirection
	( 
		ModelControlBase.DirectionData	direction_data, 
		System.Action<bool>	start_callback = null,
		System.Action end_callback = null
	)
	{
		bool	is_play = false;											// 演出を再生したか.
		// For example, role_id -1 gives true, so an enemy's voice uses slot 4, and the hit effect
		// is skipped because isPlayHitFx is false.
		bool	continuation = ( direction_data.role_id < 0 ) ? true : false;	// 連続で全体の演出も再生する場合.
		
		// とりあえずヒットエフェクトは実行.
		if( direction_data.isPlayHitFx() == true )
		{
			// The hit effect needs role data; without the container or the data it is skipped.
			SkillRoleCsvData	role_data = ( TSingleton<SkillDataContainer>.getInstance == null ) ? null : TSingleton<SkillDataContainer>.getInstance.getSkillRoleCsvData( direction_data.role_id );
			if( role_data != null )
			{
				// 指定モデルもしくは自分にエフェクト生成演出.
				BATTLE5_MEMBER_TYPE	member_type = BATTLE5_MEMBER_TYPE.NONE;
				// With no args the member stays NONE, and playFx rejects it.
				if( direction_data.res_cmd.args.Length > 0 )
				{
					member_type = (BATTLE5_MEMBER_TYPE)direction_data.res_cmd.args[ 0 ];
				}
				this.playFx( role_data.direct.effect_fx_name, member_type, role_data.direct.effect_fx_pos );
			}
		}
		
		// Each branch reads positional args from the result command. DMG reads index 5, so it
		// needs at least 6 args.
		switch( direction_data.res_cmd.cmd )
		{
		// ダメージ.
		case BATTLE5_RESULT_CMD.DMG:
			{
				// In DMG, args[0] is the effect target and args[2], [3] and [5] pick the damage
				// effect and the down check.
				BATTLE5_MEMBER_TYPE	target   = (BATTLE5_MEMBER_TYPE)direction_data.res_cmd.args[ 0 ];
				int					set_hp   = direction_data.res_cmd.args[ 2 ];
				int					set_hp_m = direction_data.res_cmd.args[ 3 ];
				int					hit_id   = direction_data.res_cmd.args[ 5 ];
				
				// ダメージエフェクト.
				DamageFxCsvData		fx_data = ( TSingleton<BattleFxDataContainer>.getInstance == null )	? null : TSingleton<BattleFxDataContainer>.getInstance.getDamageFxCsvData( set_hp, hit_id );

				MemberData			member = ( TSingleton<BattleParamMgr>.getInstance == null ) ? null : TSingleton<BattleParamMgr>.getInstance.getMemberData( direction_data.member_type );
				
				// ダウンをしていなければ再生.
				if( this.isDownState() == false && set_hp < 0 )
				{
					// ダウンするか.
					if( member != null && member.arthur != null && set_hp_m <= 0 )
					{
						// The model goes down only when set_hp_m is zero or less and the member
						// data has a non-null arthur; otherwise the damage motion plays.
						is_play = playDownAnimation( start_callback, end_callback );
					}
					
					// アニメーションを再生しなかった場合.
					if( is_play == false )
					{
						// ダメージアニメーション再生.
						is_play = this.playDamageAnimation( direction_data.motion_no, continuation, start_callback, end_callback );
					}
					
				}
				
				// The effect is spawned at the target even when the model is already down.
				if( fx_data != null )
				{
					// エフェクト生成.
					playFx( fx_data.fx_name, target, fx_data.effect_pos );
				}
			}
			break;
		// 回復.
		case BATTLE5_RESULT_CMD.HEAL:
			{
				// HEAL only spawns an effect, so is_play stays false and the callbacks run below.
				BATTLE5_MEMBER_TYPE	target = (BATTLE5_MEMBER_TYPE)direction_data.res_cmd.args[ 0 ];
				int					set_hp = direction_data.res_cmd.args[ 2 ];
				int					set_hp_m = direction_data.res_cmd.args[ 3 ];
				
				// 回復エフェクト.
				HealFxCsvData		fx_data = ( TSingleton<BattleFxDataContainer>.getInstance == null )	? null : TSingleton<BattleFxDataContainer>.getInstance.getHealFxCsvData( set_hp );
				
				MemberData			member = ( TSingleton<BattleParamMgr>.getInstance == null ) ? null : TSingleton<BattleParamMgr>.getInstance.getMemberData( direction_data.member_type );
				
				if( fx_data != null )
				{
					// エフェクト生成.
					playFx( fx_data.fx_name, target, fx_data.effect_pos );
				}
			}
			break;
		// バフ.
		case BATTLE5_RESULT_CMD.BUFF:
			{
				// The buff type is read from args[2] and its kind from args[3]. Only DEBUFF makes
				// playBuffAnimation play a motion.
				BATTLE5_MEMBER_TYPE	target    = (BATTLE5_MEMBER_TYPE)direction_data.res_cmd.args[ 0 ];
				BATTLE_BUFF			buff_type = (BATTLE_BUFF)direction_data.res_cmd.args[ 2 ];
				BATTLE_BUFF_KIND	buff_kind = (BATTLE_BUFF_KIND)direction_data.res_cmd.args[ 3 ];

				BuffFxCsvData		fx_data = ( TSingleton<BattleFxDataContainer>.getInstance == null ) ? null : TSingleton<BattleFxDataContainer>.getInstance.getBuffFxCsvData( buff_type, -1, -1 );
				
				// ダウンをしていなければ再生.
				if( this.isDownState() == false )
				{
					// 演出アニメーション再生.
					is_play = this.playBuffAnimation( buff_kind, direction_data.motion_no, continuation, start_callback, end_callback );
				}
				
				if( fx_data != null )
				{
					// エフェクト生成.
					playFx( fx_data.fx_name, target, fx_data.effect_pos );
				}
			}
			break;
		// デバフ解除.
		case BATTLE5_RESULT_CMD.BUFF_RELEASE:
			{
				BATTLE5_MEMBER_TYPE	target  = (BATTLE5_MEMBER_TYPE)direction_data.res_cmd.args[ 0 ];
				int					pow     = direction_data.res_cmd.args[ 2 ];
				int					turn    = direction_data.res_cmd.args[ 3 ];
				// A pow of 0 maps to BUFF, which plays no motion; any other pow maps to DEBUFF,
				// which plays damage1 or damage2.
				BATTLE_BUFF_KIND	buff_kind = ( pow == 0 ) ? BATTLE_BUFF_KIND.BUFF : BATTLE_BUFF_KIND.DEBUFF;

				// 解除エフェクト.
				BuffReleaseFxCsvData	fx_data = ( TSingleton<BattleFxDataContainer>.getInstance == null ) ? null : TSingleton<BattleFxDataContainer>.getInstance.getBuffReleaseFxCsvData( pow, turn );
				
				// ダウンをしていなければ再生.
				if( this.isDownState() == false )
				{
					// 演出アニメーション再生.
					is_play = this.playBuffAnimation( buff_kind, direction_data.motion_no, continuation, start_callback, end_callback );
				}
				
				if( fx_data != null )
				{
					// エフェクト生成.
					playFx( fx_data.fx_name, target, fx_data.effect_pos );
				}
			}
			break;
		// 復活スキル.
		case BATTLE5_RESULT_CMD.SKILL_REVIVE:
			{
				// A revive skill only spawns the heal effect for set_hp; the model's status
				// changes through notifyRevive.
				BATTLE5_MEMBER_TYPE	target	= (BATTLE5_MEMBER_TYPE)direction_data.res_cmd.args[ 0 ];
				int					set_hp	= direction_data.res_cmd.args[ 2 ];
				
				// 回復エフェクト.
				HealFxCsvData		fx_data = ( TSingleton<BattleFxDataContainer>.getInstance == null )	? null : TSingleton<BattleFxDataContainer>.getInstance.getHealFxCsvData( set_hp );
				
				if( fx_data != null )
				{
					// エフェクト生成.
					playFx( fx_data.fx_name, target, fx_data.effect_pos );
				}
			}
			break;
		// バフ効果発動.
		case BATTLE5_RESULT_CMD.BUFF_EFFECT:
			{
				BATTLE5_MEMBER_TYPE	target    = (BATTLE5_MEMBER_TYPE)direction_data.res_cmd.args[ 0 ];
				BATTLE_BUFF			buff_type = (BATTLE_BUFF)direction_data.res_cmd.args[ 2 ];
				
				// バフ効果エフェクト.
				BuffEffectFxCsvData	fx_data = ( TSingleton<BattleFxDataContainer>.getInstance == null ) ? null : TSingleton<BattleFxDataContainer>.getInstance.getBuffEffectFxCsvData( buff_type, -1, -1 );
				
				if( fx_data != null )
				{
					// エフェクト生成.
					playFx( fx_data.fx_name, target, fx_data.effect_pos );
				}
			}
			break;
		// バフ効果回数.
		case BATTLE5_RESULT_CMD.BUFF_EFFECT_COUNT:
			{
				BATTLE5_MEMBER_TYPE	target    = (BATTLE5_MEMBER_TYPE)direction_data.res_cmd.args[ 0 ];
				// Unlike the other buff commands, this one reads the buff type from args[1].
				BATTLE_BUFF			buff_type = (BATTLE_BUFF)direction_data.res_cmd.args[ 1 ];
				int					count     = direction_data.res_cmd.args[ 2 ];
				int					parent_hp = -1;
				
				// 攻撃バリアの場合は親のダメージ結果を参照.
				if( buff_type == BATTLE_BUFF.ATTACK_BARRIER )
				{
					// parent_hp is filled only for an attack barrier with a DMG parent. Otherwise
					// -1 goes to the lookup.
					if( direction_data.res_cmd_parent != null && direction_data.res_cmd_parent.cmd == BATTLE5_RESULT_CMD.DMG )
					{
						parent_hp = direction_data.res_cmd_parent.args[ 2 ];
					}
				}
				
				BuffEffectCountFxCsvData	fx_data = ( TSingleton<BattleFxDataContainer>.getInstance == null ) ? null : TSingleton<BattleFxDataContainer>.getInstance.getBuffEffectCountFxCsvData( buff_type, count, parent_hp );
				
				if( fx_data != null )
				{
					// エフェクト生成.
					playFx( fx_data.fx_name, target, fx_data.effect_pos );
				}
			}
			break;
		// 敵がブレイク.
		case BATTLE5_RESULT_CMD.ENEMY_BREAK:
			{
				// ダウンをしていなければ再生.
				if( this.isDownState() == false )
				{
					// ダウンするか.
					is_play = playDownAnimation( start_callback, end_callback );
				}
			}
			break;
		}
		
		// アニメーションを再生しなかった場合はコールバック直接実行.
		if( is_play == false )
		{
			// When nothing was played, start reports true and end runs at once, so the caller's
			// sequence continues without waiting.
			if( start_callback != null ) 	{ start_callback( true ); }
			if( end_callback != null )		{ end_callback(); }
		}
	}

	/**
	 *	@brief 戦闘待機中の設定( 戦闘準備→待機→フリー ).
	 *	@param callback	演出終了時コールバック.
	 *	@return bool true =	成功, false = 失敗.
	 */
	public bool SettingWait2Free( System.Action callback )
	{
		// 戦闘に合わせた待機でなければ意味なし.
		if( m_now_anim_type != ModelCmnAnimData.ANIMATION_TYPE.wait )	{ return false; }
		
		// Needs the Animation component, because the wait state is read straight from it below.
		if( m_modelAnimation.model_animation == null ) 	{ return false; }

		// 待機アニメ.
		var anim_name = m_cmn_anim_data.GetMotionName( ModelCmnAnimData.ANIMATION_TYPE.wait );
		if( string.IsNullOrEmpty( anim_name ) == true )	{ return false; }

    	// アニメーション情報.
    	AnimationState	anim_state	= m_modelAnimation.model_animation[ anim_name ];
		
		// 現在時間が後半なら変わらない.
		float	anim_time = anim_state.time;
		// The time is folded into one cycle. For example, with length 2 and time 5.3 this gives
		// 1.3.
		while( anim_time > anim_state.length )
		{
			anim_time -= anim_state.length;
		}
		// Past the halfway point the call gives up. With length 2, 1.3 > 1.0 returns false, while
		// 0.8 continues.
		if( anim_time > anim_state.length*0.5f )								{ return false; }

		// アニメループを1回にして終了.
		anim_state.wrapMode = WrapMode.Once;
		
		// The wait is restarted with wrapMode Once and ChangeWaitFree as its end callback. The
		// saved time is then restored, so the current cycle finishes and the free motion follows.
		if( m_modelAnimation.ChangeAnimation( anim_name, ChangeWaitFree, 0.0f ) == true )
		{
			// FREE and the callback are set only when the switch succeeds. The method still
			// returns true after changing the wrap mode either way.
			setStatus( ModelControlBase.STATUS.FREE );
			
			// 戻る前コールバック.
			m_end2wait_callback = callback;
			
			// 現在時間を継続させる.
			anim_state.time = anim_time;
		}
		
		return true;
	}
	// ウエィトをフリーに変化.
	public void ChangeWaitFree()
	{
		// Runs as the end callback of the one-shot wait that SettingWait2Free set up.
		var anim_name = m_cmn_anim_data.GetMotionName( ModelCmnAnimData.ANIMATION_TYPE.wait );
		if( string.IsNullOrEmpty( anim_name ) == true )	{ return; }
		
		// アニメループを元に戻す.
		m_modelAnimation.model_animation[ anim_name ].wrapMode = WrapMode.Loop;
		
			
		// The wait loop is restored first. The free motion is then played forced, and its end goes
		// to End2WaitCallback, which runs the stored callback and clears FREE. If the start fails,
		// the forced wait plays instead.
		playBaseAnimation( ModelCmnAnimData.ANIMATION_TYPE.free,
			(bool res) =>
			{
				// 再生失敗時は待機状態のままに.
				if( res == false ) { playWaitAnimation( true ); }
			}
			, End2WaitCallback, 0.0f, true );
	}
	
	/**
	 *	@brief 戦闘待機フリー中をキャンセルして待機に戻る.
	 */
	public void CancelWaitFree()
	{
		// Only FREE is cancelled; other statuses are left alone.
		if( m_status != STATUS.FREE )	{ return; }
		
		var anim_name = m_cmn_anim_data.GetMotionName( ModelCmnAnimData.ANIMATION_TYPE.wait );
		if( string.IsNullOrEmpty( anim_name ) == true )	{ return; }
		
		// アニメループを元に戻す.
		m_modelAnimation.model_animation[ anim_name ].wrapMode = WrapMode.Loop;
		
		// コールバックを無効化.
		m_modelAnimation.set_end_callback	= null;
		// The stored callback is dropped without being called. Clearing the model end callback
		// also keeps ChangeWaitFree from firing when the one-shot wait ends.
		m_end2wait_callback					= null;
		
		// 既定のアニメまで待たずに戻る.
		clearStatus();
	}
	
	/**
	 *	@brief 戦闘態勢変化( 待機→戦闘準備【小ループ】→戦闘→待機 ).
	 *	@param res_callback	演出終了時コールバック.
	 */
	public void ChangeStepBack( System.Action<bool> res_callback )
	{
		// Only an idle model steps back; any other status reports false without playing.
		if( m_status == STATUS.NONE )
		{
			playBaseAnimation( ModelCmnAnimData.ANIMATION_TYPE.step_back,
				(bool res) =>
				{
					// STEP_BACK is set whether or not the start succeeded. The end goes to
					// End2StepBackWaitCallback.
					setStatus( ModelControlBase.STATUS.STEP_BACK );
					if( res_callback != null )
					{
						res_callback( res );
					}
				}
				, End2StepBackWaitCallback, 0.0f, false );
		}
		else
		{
			if( res_callback != null )
			{
				res_callback( false );
			}
		}
	}
	/**
	 *	@brief 戦闘態勢変化( 待機→戦闘→待機 ).
	 *	@param res_callback	演出終了時コールバック.
	 */
	public void ChangeStepIn( System.Action<bool> res_callback )
	{
		// Same gate as ChangeStepBack, but no status is set, and the end returns to wait through
		// End2WaitCallback.
		if( m_status == STATUS.NONE )
		{
			playBaseAnimation( ModelCmnAnimData.ANIMATION_TYPE.step_in,
				(bool res) =>
				{
					if( res_callback != null )
					{
						res_callback( res );
					}
				}
				, End2WaitCallback, 0.0f, false );
		}
		else
		{
			if( res_callback != null )
			{
				res_callback( false );
			}
		}
	}

	/**
	 *	@brief 座標を反映させる.
	 *	@param member_type メンバータイプ.
	 */
	public void ReflectPlacement( BATTLE5_MEMBER_TYPE member_type )
	{
		// Without the placement manager the position stays unchanged.
		var placement_manage = BattleManageBase<BattlePlacementManage>.instance;
		if( placement_manage == null ) return;
		var position = this.transform.position;
		switch( member_type )
		{
		case BATTLE5_MEMBER_TYPE.USER1:
		case BATTLE5_MEMBER_TYPE.USER2:
		case BATTLE5_MEMBER_TYPE.USER3:
		case BATTLE5_MEMBER_TYPE.USER4:
			position = placement_manage.GetPlayerPosition( member_type );
			break;
		// Only ENEMY1 takes the enemy position. Any other member type keeps its current position.
		case BATTLE5_MEMBER_TYPE.ENEMY1:
			position = placement_manage.GetEnemyPosition();
			break;
		}
		transform.position = position;
	}

	//--------------------------------------------------------
	// コールバック
	//--------------------------------------------------------
	
	/**
	 *	@brief アニメーション終了(次のアニメーションがないので安全の為にノーマルの待機アニメーション再生)
	 */
	private void End2WaitCallback()
	{
		// 戻る前コールバック.
		if( m_end2wait_callback != null )
		{
			// The callback is copied and cleared before it is called, so it can store a new
			// callback without that one being wiped.
			System.Action callback = m_end2wait_callback;
			
			// 無効化.
			set_end2wait_callback	= null;
			
			callback();
		}
		
		switch( m_status )
		{
		// Only these transient statuses are cleared. CANCEL and the down, revive, game-over and
		// win statuses survive, and the forced wait below plays in any case.
		case ModelControlBase.STATUS.DAMAGE:			// ダメージ
		case ModelControlBase.STATUS.STEP_BACK:			// 待機近く
		case ModelControlBase.STATUS.FREE:				// フリー
			clearStatus();
			break;
		}
		
		// 待機に戻る.
		playWaitAnimation( true );
	}
	
	/**
	 *	@brief ダウン中コールバック
	 */
	private void End2DownLoopCallback()
	{
		if( m_down_end_callback != null )
		{
			// The caller's callback runs once, before the next motion, and can change the status
			// that the switch below reads.
			System.Action callback = m_down_end_callback;
			
			// 1回呼ぶだけで良いので無効化.
			set_down_end_callback = null;
			
			callback();
		}
		
		switch( m_status )
		{
		// A game over that arrived during the down motion, set by notifyGameOver, goes on to the
		// death motion.
		case ModelControlBase.STATUS.GAMEOVER:			// ゲームオーバー
			// ゲームオーバー再生モードへ.
			playDeathAnimation();
			break;
		default:
			// ダウンループ.
			playBaseAnimation( ModelCmnAnimData.ANIMATION_TYPE.down_loop, null, null, 0.0f, true );
			break;
		}
	}
	
	/**
	 *	@brief ゲームオーバー中コールバック
	 */
	private void End2DeathLoopCallback()
	{
		// ゲームオーバーループ.
		playBaseAnimation( ModelCmnAnimData.ANIMATION_TYPE.death_loop, null, null, 0.0f, true );
	}
	
	/**
	 *	@brief 戦闘準備アニメ変化終了
	 */
	private void End2StepBackWaitCallback()
	{
		// 通常の待機アニメを再生.
		playWaitAnimation( true );
		
		// モデルが存在する場合はオフセットを適用して戻す.
		Transform		model_parent = m_modelAnimation.model_root;
		// The shift applies only when the status is NONE by the time the step back ends, meaning
		// STEP_BACK was cleared earlier, and the model root exists.
		switch( m_status )
		{
		case STATUS.NONE:					// 戦闘.
			if( model_parent != null )
			{
				// The model moves 3 units along its own back direction. With no rotation that is
				// (0, 0, -3).
				this.transform.position += ( this.transform.rotation * Vector3.back * 3.0f );
			}
			break;
		}
	}
	
	/**
	 *	@brief 勝利アニメーション発動終了
	 */
	private void End2WinWaitCallback()
	{
		// 戻る前コールバック.
		if( m_win_end_callback != null )
		{
			// This runs only once; later win_loop endings do not call it again.
			System.Action callback = m_win_end_callback;
			
			// 1回だけなので破棄.
			m_win_end_callback	= null;
			
			callback();
		}
		
		// ポーズを繰り返す.
		playBaseAnimation( ModelCmnAnimData.ANIMATION_TYPE.win_loop, null, null, 0.0f, true );
	}
	
	/**
	 *	@brief 蘇生アニメーション終了.
	 */
	private void RevivalEndCallback()
	{
		if( m_revival_end_callback != null )
		{
			System.Action callback = m_revival_end_callback;
			
			// 1回だけなので破棄.
			m_revival_end_callback	= null;
			
			callback();
		}

		// ステータスが変わったので待機に戻す.
		clearStatus();
		// REVIVE is cleared, and the wait is forced so that no other status check blocks it.
		playWaitAnimation( true );
	}
	
	// 復活通知.
	public void notifyRevive()
	{
		// A revive that is already playing is not restarted.
		var is_revive_state = isReviveState();
		if( is_revive_state )
		{
			return;
		}
		var is_down_state = isDownState();
		// A model in DOWN or GAMEOVER plays the revival motion. Any other status, such as DAMAGE,
		// is cleared and the model returns straight to wait.
		if( is_down_state )
		{
			playRevivalAnimation();
		}
		else
		{
			clearStatus();
			playWaitAnimation( true );
		}
	}
	
	// ゲームオーバー通知.
	public void notifyGameOver()
	{
		// A model already in DOWN or GAMEOVER is set to GAMEOVER directly.
		var is_down_state = isDownState();
		if( is_down_state )
		{
			setStatus( STATUS.GAMEOVER );
			// If the down loop is running, death plays now. If the down motion is still playing,
			// End2DownLoopCallback sees GAMEOVER and plays death when it ends.
			switch( m_now_anim_type )
			{
			case ModelCmnAnimData.ANIMATION_TYPE.down_loop:
				playDeathAnimation();
				break;
			}
		}
		else
		{
			// GAMEOVER is set in the start callback whatever the result, so the end of the down
			// motion leads to death through End2DownLoopCallback.
			playDownAnimation( (bool res) =>
			{
				setStatus( STATUS.GAMEOVER );
			});
		}
	}
}

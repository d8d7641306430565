/*
 * Tracks up to two touches each frame, turning Unity touch data into per-finger slots in NGUI
 * screen space, and answers press, release, move, flick, drag, pinch and shake queries from that
 * state. Nearly every public query first calls update, which runs at most once per frame thanks to
 * a frame stamp, so callers can query in any order. update maps each touch to a slot by finger id
 * and spawns tap and slide effects. releaseInputInfo then frees slots whose finger ended or
 * vanished and records the push and no-input times. backUpdate, run once per frame from update,
 * routes the Escape key to the web view, popup callbacks, menu or current scene.
 */
using UnityEngine;
using proto;
using System;
using menu;
using scene;

//==================================================
/// <summary>入力マネージャー</summary>
//==================================================
public sealed class InputMgr : TSingleton<InputMgr>
{
	//==================================================
	/// <summary>コールバックデリゲート.</summary>
	//==================================================
	public delegate bool				BackCallback		();

	//==================================================
	/// <summary>入力情報</summary>
	//==================================================
	private class InputInfo
	{

		/// <summary>
		/// One slot per tracked finger; a finger_id of -1 marks a free slot, while last_finger_id
		/// keeps the id of the finger that last used it so its final values stay readable after
		/// release.
		/// </summary>
		public int					finger_id			= -1;	///< 指ＩＤ
		public int					last_finger_id		= -1;	///< 最後の指ＩＤ
		/// <summary>
		/// is_update is cleared at the start of each update and set again when the finger appears
		/// in that frame's touches; releaseInputInfo frees slots left false.
		/// </summary>
		public bool					is_update			= false;///< 更新フラグ
		public bool					is_end				= false;///< 入力終了フラグ
		/// <summary>
		/// org_pos is the raw Unity screen position; pos is the same point converted to NGUI screen
		/// coordinates.
		/// </summary>
		public Vector3				org_pos				= Vector3.zero;		///< オリジナル座標
		public Vector3				pos					= Vector3.zero;		///< 座標
		public Vector3				last_pos			= Vector3.zero;		///< 最後の座標
		/// <summary>
		/// move is pos minus last_pos for this frame, forced to zero on the Began frame so a new
		/// touch never reports a jump from the previous finger's position.
		/// </summary>
		public Vector3				move				= Vector3.zero;		///< 移動座標
		public Vector3				press_pos			= Vector3.zero;		///< 押した座標
		public GameObject			slide_fx			= null;	///< スライドエフェクト
		/// <summary>
		/// is_slide_fx is set as soon as a slide effect is requested, before the asynchronous load
		/// finishes, so only one request is made per touch.
		/// </summary>
		public bool					is_slide_fx			= false;///< スライドエフェクト生成フラグ
		
		//==================================================
		/// <summary>初期化.</summary>
		//==================================================
		public				void				init					()
		{
			finger_id			= -1;		//初期化
			last_finger_id		= -1;
			is_update			= false;
			is_end				= false;
			pos					= Vector3.zero;
			last_pos			= Vector3.zero;
			move				= Vector3.zero;
			press_pos			= Vector3.zero;
			UnityEngine.Object.Destroy(slide_fx);
			slide_fx			= null;
			is_slide_fx			= false;
		}
	}

	/// <summary>
	/// Matches the length of m_inputinfos; index-based getters return zero at or above it, and
	/// isPinch needs this many touches.
	/// </summary>
	private const int					ENABLE_TOUCH_COUNT		= 2;		///< タッチの最大数
	/// <summary>
	/// Compared against the squared move length, so the last recorded move must be at least 20
	/// units (20 squared is 400) to count as a flick.
	/// </summary>
	private const float					FLICK_DISTANCE			= 400.0f;	///< フリック認識距離
	/// <summary>
	/// Seconds a press must last before isDlag reports true.
	/// </summary>
	private const float					DLAG_TIME				= 0.3f;		///< ドラッグ認識時間.
	/// <summary>
	/// Also compared against a squared length: a touch stays in the click area while within 10
	/// units of its press position.
	/// </summary>
	private const float					CLICK_RECT				= 100.0f;	///< クリッグ認識範囲
	private const float					NOTINPUT_TIME_MAX		= 1000f * 10.0f;///< ノー入力タイム最大
	private const float					ACCELEROMETER_UPDATE_INTERVAL	= 1.0f / 60.0f;
	private const float					LOWPASS_KERNEL_WIDTHINSECONDS	= 1.0f;
	/// <summary>
	/// Works out to 1/60, so each call of the filter moves the filtered acceleration one sixtieth
	/// of the way toward the new sample.
	/// </summary>
	private const float					LOWPASS_FILTER_FACTOR			= ACCELEROMETER_UPDATE_INTERVAL / LOWPASS_KERNEL_WIDTHINSECONDS;
	/// <summary>
	/// isShake fires when the current acceleration differs from the filtered value by a squared
	/// length of 4, that is a distance of 2.
	/// </summary>
	private const float					SHAKE_INTENSITY					= 4.0f;
	
	private static readonly string		TAP_FX_NAME			= "ef_Cmn_Tap";
	private static readonly string		SLIDE_FX_NAME		= "ef_Cmn_Slide";

	/// <summary>
	/// Frame number of the last full update; a second call in the same frame returns early.
	/// </summary>
	private int							m_update_stamp		= -1;							///< あぷでちゅたいむすたんぷ
	/// <summary>
	/// Kept apart from m_update_stamp because backUpdate must run once per frame even when update
	/// bails out before setting that stamp.
	/// </summary>
	private int							m_back_stamp		= -1;							///< 戻る処理のフレーム
	private float						m_update_time		= 0.0f;							///< 更新時間
	/// <summary>
	/// Time the first finger went down since all fingers were lifted; 0 while nothing is pressed.
	/// </summary>
	private float						m_push_time			= 0.0f;							///< プッシュ時間
	/// <summary>
	/// Time all fingers were last lifted; 0 until the first release and again from the next first
	/// press, so a nonzero value means no input.
	/// </summary>
	private float						m_notinput_time		= 0.0f;							///< ノー入力時間
	/// <summary>
	/// Raw Input.touchCount, which can exceed the two slots.
	/// </summary>
	private int							m_touch_count		= 0;							///< タッチ数
	private InputInfo[]					m_inputinfos		= new InputInfo[2];				///< 入力情報
	private DeviceOrientation 			m_deviceOrientation	= DeviceOrientation.Unknown;	///< デバイス方向
	private Vector3 					m_acceleration		= Vector3.zero;					///< 加速度
	private Vector3						m_lowpass_value		= Vector3.zero;					///< ローパス値

	/// <summary>
	/// Every subscriber is invoked on each back press, even after one has returned true.
	/// </summary>
	public event BackCallback			m_notify_popup_back;

	//==================================================
	/// <summary>初期化.</summary>
	//==================================================
	public		bool					initialize					()
	{
		// Resets timing and state, then replaces both slots with fresh objects; this must run
		// before update, which reads the slots.
		m_update_stamp		= -1;		
		m_update_time		= 0.0f;
		m_push_time			= 0.0f;
		m_notinput_time		= 0.0f;
		m_touch_count		= 0;
		for ( int i = 0; i < m_inputinfos.Length; i++ )
		{
			m_inputinfos[i]		= new InputInfo();
			m_inputinfos[i].init();
		}
		m_deviceOrientation	= DeviceOrientation.Unknown;
		m_acceleration		= Vector3.zero;
		m_lowpass_value		= Vector3.zero;

		// NGUI multi-touch starts disabled; this manager still tracks two touches itself.
		setEnableMultiTouch	( false );
		return true;
	}

	//==================================================
	/// <summary>更新.</summary>
	//==================================================
	public		void					update						()
	{
		// Because every getter calls update, this stamp check makes repeated queries within one
		// frame cheap and consistent.
		if ( m_update_stamp == Time.frameCount )
			return;

		if ( m_back_stamp != Time.frameCount )
		{
			m_back_stamp	= Time.frameCount;
			backUpdate();
		}

		// Without the web manager no touch state is refreshed; the update stamp stays unset so a
		// later call this frame retries, while backUpdate is held to once per frame by its own
		// stamp.
		if ( TSingleton<WebMgr>.getInstance == null )
			return;

		m_update_stamp		= Time.frameCount;
		m_update_time		= Time.realtimeSinceStartup;

		m_deviceOrientation	= Input.deviceOrientation;
		m_acceleration		= Input.acceleration;

		// Clearing every flag first lets releaseInputInfo spot slots whose finger vanished without
		// an Ended phase.
		for ( int i = 0; i < m_inputinfos.Length; i++ )
			m_inputinfos[i].is_update = false;

		m_touch_count		= Input.touchCount;
		for ( int i = 0; i < m_touch_count; i++ )
		{
			Touch	 touch		= Input.GetTouch( i );
			// Finds this finger's slot or claims a free one; with both slots taken, extra touches
			// are skipped.
			InputInfo	inputinfo	= createInputInfo( touch.fingerId );
			if ( inputinfo == null )
				continue;
			
			inputinfo.is_update	= true;
			inputinfo.org_pos	= touch.position;
			inputinfo.pos		= Global.convPosUnityScreenToNGUIScreen(inputinfo.org_pos);
			inputinfo.move		= inputinfo.pos - inputinfo.last_pos;
			
			switch ( touch.phase )
			{
			// An ended touch is only marked here; the slot is freed in releaseInputInfo, and
			// last_pos and the slide effect are left as they were.
			case TouchPhase.Ended:
				inputinfo.is_end	= true;
				continue;
			case TouchPhase.Began:
				inputinfo.move		= Vector3.zero;
				inputinfo.press_pos	= inputinfo.pos;

				// Push time is taken only for the first finger, so a second finger keeps the
				// original time; for example, first finger at 3.0 s and second at 3.4 s leaves
				// m_push_time at 3.0.
				if ( m_push_time == 0.0f )
				{
					m_push_time		= m_update_time;
					m_notinput_time	= 0.0f;
				}

				//KPI Web画面オープン時は演出しない
				if ( !TSingleton<WebMgr>.getInstance.is_open )
				{
					// The callback reads inputinfo.pos when the effect finishes loading, so the
					// tap effect lands where the finger is at that moment, not necessarily where
					// it began.
					TSingleton<EffectMgr>.Instance.create2DAsync( TAP_FX_NAME, Global.ANCHOR.LT, Global.LAYER.TOP, 0.0f, 
						(GameObject TAP_FX) => {
							if (TAP_FX == null)
							{
								return;
							}
							TAP_FX.transform.localPosition	= inputinfo.pos;
							TSingleton<EffectMgr>.Instance.registProxyUpdate(TAP_FX);
						}
					);
				}
				break;
			}
			
			//KPI Web画面オープン時は演出しない
			if ( !TSingleton<WebMgr>.getInstance.is_open )
			{
				// A slide effect is requested only once the finger has moved; Began frames have
				// zero move, so a still tap never gets one.
				if ( inputinfo.slide_fx == null && inputinfo.is_slide_fx == false && inputinfo.move != Vector3.zero )
				{
					inputinfo.is_slide_fx	= true;
					TSingleton<EffectMgr>.Instance.create2DAsync( SLIDE_FX_NAME, Global.ANCHOR.LT, Global.LAYER.TOP, 0.0f, 
						(GameObject SLIDE_FX) => {
							if (SLIDE_FX == null)
							{
								return ;
							}
							if ( inputinfo != null )
							{
								//スライドフラグがfalseの場合は破棄
								if ( inputinfo.is_slide_fx == false )
								{
									// destroySlideFx clears is_slide_fx on release, which is how a
									// late-loading effect learns its touch is gone; enabling its
									// auto-destroy component disposes it instead of attaching it.
									AutoDestroyInspector	ad	= SLIDE_FX.GetComponent<AutoDestroyInspector>();
									ad.enabled					= true;
									SLIDE_FX					= null;
								}
								else
								{
									inputinfo.slide_fx			= SLIDE_FX;
									TSingleton<EffectMgr>.Instance.registProxyUpdate(inputinfo.slide_fx);
									inputinfo.slide_fx.transform.localPosition	= inputinfo.pos;
								}
							}
						}
					);

				}
				// Keeps an already loaded slide effect under the finger every frame.
				if ( inputinfo.slide_fx != null )
					inputinfo.slide_fx.transform.localPosition	= inputinfo.pos;
			}
			
			// Stored last so next frame's move is measured from here; Ended touches skip this
			// through continue.
			inputinfo.last_pos	= inputinfo.pos;
		}

		// Must run after the touch loop, since it relies on the is_update and is_end flags just
		// set.
		releaseInputInfo();
	}

	//==================================================
	/// <summary>固定更新.</summary>
	//==================================================
	public		void					fixupdate					()
	{
		// Each call moves the filtered value a fixed fraction toward the sample, so smoothing
		// speed depends on how often the caller invokes this.
		lowPassFilterAccelerometer( Input.acceleration );
	}

	//==================================================
	/// <summary>マルチタッチ切り替え.</summary>
	/// <param name="enable">有効になるか？</param>
	//==================================================
	public		void					setEnableMultiTouch			( bool enable )
	{
		UICamera.allowMultiTouch = enable;
	}

	//==================================================
	/// <summary>オリジナル座標の取得.</summary>
	/// <param name="index">配列に対する指定子.</param>
	//==================================================
	public		Vector3					getOrgPos					( int index = 0 )
	{
		if ( index >= ENABLE_TOUCH_COUNT )
			return Vector3.zero;

		update();
		InputInfo	inputinfo	= m_inputinfos[index];
		// Only a slot that has never held a finger returns zero; after release, last_finger_id
		// keeps the old values readable.
		if ( inputinfo.finger_id == -1 && inputinfo.last_finger_id == -1 )
			return Vector3.zero;
		return inputinfo.org_pos;
	}

	//==================================================
	/// <summary>オリジナル座標の取得(指ＩＤ指定).</summary>
	/// <param name="finger_id">指ＩＤ</param>
	/// <param name="include_last">最後のデータも含めて取得するか.</param>
	//==================================================
	public		Vector3					getOrgPosForFingerID		( int finger_id, bool include_last = true )
	{
		update();
		// include_last defaults to true here, so a lifted finger's id still finds the slot that
		// last held it.
		InputInfo	inputinfo	= getInputInfo( finger_id, include_last );
		if ( inputinfo == null )
			return Vector3.zero;
		return inputinfo.org_pos;
	}

	//==================================================
	/// <summary>座標の取得.</summary>
	/// <param name="index">配列に対する指定子.</param>
	//==================================================
	public		Vector3					getPos						( int index = 0 )
	{
		if ( index >= ENABLE_TOUCH_COUNT )
			return Vector3.zero;
		
		update();
		InputInfo	inputinfo	= m_inputinfos[index];
		if ( inputinfo.finger_id == -1 && inputinfo.last_finger_id == -1 )
			return Vector3.zero;
		return inputinfo.pos;
	}

	//==================================================
	/// <summary>前回の座標の取得.</summary>
	/// <param name="index">配列に対する指定子.</param>
	//==================================================
	public		Vector3					getLastPos					( int index = 0 )
	{
		if ( index >= ENABLE_TOUCH_COUNT )
			return Vector3.zero;
		
		update();
		InputInfo	inputinfo	= m_inputinfos[index];
		if ( inputinfo.finger_id == -1 && inputinfo.last_finger_id == -1 )
			return Vector3.zero;
		// After update, last_pos equals pos for a moving touch, except on an Ended frame, where it
		// keeps the previous frame's position.
		return inputinfo.last_pos;
	}

	//==================================================
	/// <summary>動いた座標の取得.</summary>
	/// <param name="index">配列に対する指定子.</param>
	//==================================================
	public		Vector3					getMove							( int index = 0 )
	{
		if ( index >= ENABLE_TOUCH_COUNT )
			return Vector3.zero;

		update();
		InputInfo	inputinfo	= m_inputinfos[index];
		if ( inputinfo.finger_id == -1 && inputinfo.last_finger_id == -1 )
			return Vector3.zero;
		return inputinfo.move;
	}

	//==================================================
	/// <summary>押した座標の取得.</summary>
	/// <param name="index">配列に対する指定子.</param>
	//==================================================
	public		Vector3					getPressPos					( int index = 0 )
	{
		if ( index >= ENABLE_TOUCH_COUNT )
			return Vector3.zero;

		update();
		InputInfo	inputinfo	= m_inputinfos[index];
		if ( inputinfo.finger_id == -1 && inputinfo.last_finger_id == -1 )
			return Vector3.zero;
		return inputinfo.press_pos;
	}

	//==================================================
	/// <summary>プッシュ時間の取得.</summary>
	//==================================================
	public		float					getPressTime				()
	{
		update();
		// Seconds since the first finger went down; pushed at 3.0 s and now 3.5 s gives 0.5, and 0
		// while nothing is pressed.
		return ( isPress() ? m_update_time - m_push_time : 0.0f );
	}
	
	//==================================================
	/// <summary>ノー入力の経過時間の取得.</summary>
	//==================================================
	public		float					getNotInputTime				()
	{
		update();
		// Seconds since all fingers were lifted; 0 before the first release and while a touch is
		// held.
		return ( isNotInput() ? m_update_time - m_notinput_time : 0.0f );
	}

	//==================================================
	/// <summary>デバイスの向きを取得.</summary>
	//==================================================
	public		DeviceOrientation		getDeviceOrientation		()
	{
		update();
		return m_deviceOrientation;
	}

	//==================================================
	/// <summary>加速度を取得.</summary>
	//==================================================
	public		Vector3					getAcceleration				()
	{
		update();
		return m_acceleration;
	}

	//==================================================
	/// <summary>ピンチの開いた長さを取得.</summary>
	//==================================================
	public		float					getPinchPressDistance		()
	{
		update();
		if ( isPinch() == false )
			return -1.0f;
		// Uses the press positions of the two slots, so the value stays fixed for the whole pinch.
		return ( getPressPos(1) - getPressPos(0) ).magnitude;
	}
	
	//==================================================
	/// <summary>ピンチ中の長さを取得.</summary>
	//==================================================
	public		float					getPinchDistance		()
	{
		update();
		if ( isPinch() == false )
			return -1.0f;
		// Uses last_pos, which update has just set to each moving finger's current position.
		return ( getLastPos(1) - getLastPos(0) ).magnitude;
	}

	//==================================================
	/// <summary>ピンチの開始と現在の長さの差を取得.</summary>
	//==================================================
	public		float					getPinchDiffDistance		()
	{
		update();
		if ( isPinch() == false )
			return 0.0f;
		// Positive when the fingers have spread since pressing, negative when they have closed.
		return getPinchDistance() - getPinchPressDistance();
	}
	
	//==================================================
	/// <summary>ピンチの開始と現在の長さの比率を取得.</summary>
	//==================================================
	public		float					getPinchPerDistance		()
	{
		update();
		if ( isPinch() == false )
			return 1.0f;
		// Ratio of current to starting span; pressed 200 apart and now 300 apart gives 1.5, and 1
		// when not pinching.
		return getPinchDistance() / getPinchPressDistance();
	}

	//==================================================
	/// <summary>動いているか 判定.</summary>
	/// <param name="index">配列に対する指定子.</param>
	//==================================================
	public		bool					isMove						( int index )
	{
		update();
		return getMove( index ).Equals( Vector3.zero ) ? false : true;
	}

	//==================================================
	/// <summary>離されたか判定.</summary>
	//==================================================
	public		bool					isRelease					()
	{
		update();
		// True only in the frame releaseInputInfo saw the last finger lift, the only frame in
		// which m_notinput_time equals the update time.
		return ( m_notinput_time == m_update_time ? true : false );
	}

	//==================================================
	/// <summary>入力がないか判定.</summary>
	//==================================================
	public		bool					isNotInput					()
	{
		update();
		return ( m_notinput_time == 0.0f ? false : true );
	}

	//==================================================
	/// <summary>押されたか判定.</summary>
	//==================================================
	public		bool					isPush						()
	{
		update();
		// True only in the frame of the first finger's press, when m_push_time was just set to the
		// update time.
		return ( m_push_time != m_update_time ? false : true );
	}

	//==================================================
	/// <summary>押されているか判定.</summary>
	//==================================================
	public		bool					isPress						()
	{
		update();
		return ( m_push_time == 0.0f ? false : true );
	}

	//==================================================
	/// <summary>タップされたか判定.</summary>
	//==================================================
	public		bool					isClick						()
	{
		// Reads NGUI's click flag directly and does not refresh this manager's state.
		return UICamera.isClick ? true : false;
	}
	
	//==================================================
	/// <summary>ドラッグされたか判定.</summary>
	//==================================================
	public		bool					isDlag						()
	{
		update();
		// True once the first press has lasted DLAG_TIME (0.3 s); movement is not considered.
		return ( getPressTime() >= DLAG_TIME ? true : false );
	}
	
	//==================================================
	/// <summary>フリックされたか判定.</summary>
	//==================================================
	public		bool					isFlick						( int index = 0 )
	{
		update();
		// Combines the release frame with the slot's last recorded move, which on an Ended frame
		// is that frame's final step.
		return ( isRelease() && getMove(index).sqrMagnitude >= FLICK_DISTANCE ? true : false );
	}
	
	//==================================================
	/// <summary>開始した位置かどうか判定.</summary>
	//==================================================
	public		bool					isInClickRect						( int index = 0 )
	{
		update();
		// Also true for a slot that never held a finger, since both positions are then zero.
		return ( ( getLastPos( index ) - getPressPos(index) ).sqrMagnitude <= CLICK_RECT ? true : false );
	}
	
	//==================================================
	/// <summary>デバイスが振られたか判定.</summary>
	//==================================================
	public		bool					isShake				()
	{
		// Uses the live acceleration rather than the per-frame copy, compared with the filtered
		// value.
		return ( ( Input.acceleration - m_lowpass_value ).sqrMagnitude >= SHAKE_INTENSITY ? true : false );
	}
	
	//==================================================
	/// <summary>ピンチ状態かどうか.</summary>
	//==================================================
	public		bool					isPinch						()
	{
		update();
		// Counts raw touches, so touches beyond the two tracked slots still count.
		return m_touch_count >= ENABLE_TOUCH_COUNT ? true : false;
	}
	

	//==================================================
	private		InputInfo				createInputInfo			( int finger_id )
	{
		// Reuses the slot already holding this finger, otherwise claims the first free slot by
		// writing the id; null when both slots are busy.
		InputInfo	inputinfo		= getInputInfo( finger_id );
		if ( inputinfo == null )
		{
			for ( int i = 0; i < m_inputinfos.Length; i++ )
			{
				InputInfo	inputinfo_t	= m_inputinfos[i];
				if ( inputinfo_t.finger_id == -1 )
				{
					inputinfo		= inputinfo_t;
					inputinfo.finger_id	= finger_id;
					break;
				}
			}
		}
		return inputinfo;
	}

	/// <summary>
	/// Searches current owners first, then previous owners only when include_last is set, so a live
	/// match always wins over a stale one.
	/// </summary>
	private		InputInfo				getInputInfo			( int finger_id, bool include_last = false )
	{
		for ( int i = 0; i < m_inputinfos.Length; i++ )
		{
			InputInfo	inputinfo_t	= m_inputinfos[i];
			if ( inputinfo_t.finger_id == finger_id )
				return inputinfo_t;
		}

		if ( include_last == true )
		{
			for ( int i = 0; i < m_inputinfos.Length; i++ )
			{
				InputInfo	inputinfo_t	= m_inputinfos[i];
				if ( inputinfo_t.last_finger_id == finger_id )
					return inputinfo_t;
			}
		}

		return null;
	}

	private		void					releaseInputInfo		()
	{
		int		release_num		= 0;
		int		act_num			= 0;
		
		for ( int i = 0; i < m_inputinfos.Length; i++ )
		{
			InputInfo	inputinfo	= m_inputinfos[i];
			if ( inputinfo.finger_id == -1 )
				continue;
			
			// A slot is freed when its touch ended or was absent this frame; last_finger_id keeps
			// the id for later lookups.
			if ( inputinfo.is_end == true || inputinfo.is_update == false )
			{
				inputinfo.last_finger_id	= inputinfo.finger_id;
				inputinfo.finger_id			= -1;
				inputinfo.is_update			= false;
				inputinfo.is_end			= false;
				destroySlideFx( ref inputinfo );
				release_num++;
			}
			else
			{
				act_num++;
			}
		}
		
		// The press ends only when something was freed and nothing stays active: with two fingers
		// down and one lifted, act_num is 1 and the times stay; when the second lifts, the press
		// ends.
		if ( release_num > 0 && act_num <= 0 )
		{
			//入力が全部離されたタイミングで入力された時間を保持しておく
			m_push_time		= 0.0f;
			m_notinput_time	= m_update_time;
		}

	}

	//==================================================
	//スライドFXを破棄.
	private		void					destroySlideFx			( ref InputInfo inputinfo )
	{
		// Clearing is_slide_fx first also tells a still-loading slide effect to dispose itself
		// when it arrives.
		inputinfo.is_slide_fx	= false;
		if ( inputinfo.slide_fx == null )
			return ;
		
		AutoDestroyInspector	ad	= inputinfo.slide_fx.GetComponent<AutoDestroyInspector>();
		// The effect is not destroyed here; enabling its auto-destroy component lets it remove
		// itself.
		ad.enabled				= true;
		inputinfo.slide_fx		= null;
	}

	//==================================================
	//ローパスフィルター.
	private		void					lowPassFilterAccelerometer( Vector3 sample_value )
	{
		// For example, a filtered value of 0 and a sample of 1 give about 0.0167 after one call.
		m_lowpass_value = Vector3.Lerp( m_lowpass_value, sample_value, LOWPASS_FILTER_FACTOR );
	}

	//==================================================
	//戻るボタンの処理管理.
	private		void					backUpdate			()
	{
		// While HTTP, shop server or loader work is in progress, back handling is skipped, so a
		// key release in that frame is dropped, not queued.
		if ( TSingleton<HttpMgr>.Instance.isBusy() == true )
			return;

		//進行状態で切り替え.
		ShopMgr		shopmgr		= ServiceLocator<ShopMgr>.getInstance;
		if ( shopmgr != null && shopmgr.is_gamesv_busy == true )
			return;

		Loader		loader		= ServiceLocator<Loader>.getInstance;
		if ( loader != null && loader.isBusy == true )
			return;

		// Unity reports the Android back button as Escape; GetKeyUp is true only in the frame of
		// release.
		if ( Input.GetKeyUp( KeyCode.Escape ) == true )
		{
			//KPI Web画面オープン時はWebのコールバックへ通知
			if ( TSingleton<WebMgr>.getInstance != null && TSingleton<WebMgr>.getInstance.is_open == true )
			{
				TSingleton<WebMgr>.getInstance.notifyBack();
				return;
			}

			//コールバックがあるか?
			if ( m_notify_popup_back != null )
			{
				int					is_use_callback	= 0;
				
				//コールバック呼び出し分ループ
				foreach ( BackCallback back_callback in m_notify_popup_back.GetInvocationList() )
				{
					// Every handler runs even after one returns true, so all registered popups see
					// the press.
					if ( back_callback() == true )
						is_use_callback++;
				}
				
				//使われていたらここで終わる
				if ( 0 < is_use_callback )
					return;
			}
			
			//メニュー表示中?
			if ( TSceneBaseBehaviourSingleton<Menu>.Instance != null &&
				TSceneBaseBehaviourSingleton<Menu>.Instance.is_open == true )
			{
				// Reached only when no popup consumed the key; otherwise the current scene gets
				// the back press, but only when the scene manager reports step_none.
				TSceneBaseBehaviourSingleton<Menu>.Instance.SwitchMenu();
			}
			else if ( TSingleton<SimpleSceneMgr>.Instance.step_none )
			{
				TSingleton<SimpleSceneMgr>.Instance.now_scene.notifyBack();
			}
		}
	}
}

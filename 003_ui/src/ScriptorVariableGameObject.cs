/*
 * Wraps a Unity GameObject as a script variable, so that scripts can read its transform, run named
 * commands (assign, load, find, activate, attach, rotate, clip playback) and use it in boolean
 * expressions. Position, rotation and scale are held in three vector variables that can animate.
 * Each update first pulls in outside changes to the transform while a vector is idle, then
 * advances the animations and writes the results back. The m_last_* fields remember what was last
 * synced, so outside edits can be told apart from script edits. Asynchronous loads raise a wait
 * counter that their callbacks lower, and two subclasses add model rate control and battle-model
 * playback tracked by a flag.
 */
using UnityEngine;
using battle;

//--------------------------------------------------------------------------------
//	Scriptor変数GameObject
//--------------------------------------------------------------------------------
public class ScriptorVariableGameObject : ScriptorVariableBase
{
	/// <summary>
	/// The independence flag is set only after setGameObject, so the release inside setGameObject
	/// never destroys the object passed in. A true flag makes this variable own that object, so a
	/// later release destroys it.
	/// </summary>
	public ScriptorVariableGameObject(GameObject val=null, bool independence=false)
	{
		setGameObject( val );
		m_independence = independence;
	}

	/// <summary>
	/// Cancels pending loader requests, destroys the object only when this variable owns it, then
	/// drops the reference. The transform vectors keep their last values.
	/// </summary>
	public override void release()
	{
		removeLoadRequest();

		if( m_independence ){
			Object.Destroy( m_val );
			m_independence = false;
		}
		m_val = null;
	}

	public void removeLoadRequest()
	{
		// If no Loader is registered, only the wait counter is reset.
		Loader loader = ServiceLocator<Loader>.getInstance;
		if( loader != null ){
			loader.removeRequest( this );
		}
		// Zeroing the counter makes isWaitAsync report nothing pending, even if earlier callbacks
		// never arrive.
		m_wait_async_count = 0;
	}

	public override bool isValid()
	{
		// Uses UnityEngine.Object equality, so a destroyed object also counts as invalid.
		return ( m_val != null ) ? true : false;
	}
	
	public override void update(float time)
	{
		// Every step below reads m_val.transform, so an invalid object skips the whole update.
		if( !isValid() ) return;

		//Scriptorの外部でアニメ、アタッチ等されている場合に検出
		if( !m_pos.isAnim() && m_pos.getVector()==m_last_pos && m_pos.getVector()!=m_val.transform.localPosition) {
			// A difference only counts as an outside change when the vector is idle and still
			// equals what was last synced. Adopting it keeps the write-back below from undoing
			// that change. Example: the script wrote (0,0,0) and another component moved the
			// object to (5,0,0); m_pos still equals m_last_pos, so m_pos becomes (5,0,0).
			m_pos.setVector( m_val.transform.localPosition );
			m_last_pos = m_pos.getVector();
		}
		if( !m_rot.isAnim() && m_rot.getVector()==m_last_rot ){
			// Same rule for rotation, compared as Euler angles.
			if( m_rot.getVector()!=m_val.transform.localRotation.eulerAngles ) {
				m_rot.setVector( m_val.transform.localRotation.eulerAngles );
				m_last_rot = m_rot.getVector();
			}
		}
		if( !m_scale.isAnim() && m_scale.getVector()==m_last_scale && m_scale.getVector()!=m_val.transform.localScale) {
			m_scale.setVector( m_val.transform.localScale );
			m_last_scale = m_scale.getVector();
		}
		
		// Animating vectors skip the sync above and advance by the elapsed time; update(0)
		// elsewhere applies the current values without advancing them.
		if( m_pos.isAnim() ) {
			m_pos.update(time);
		}
		if( m_rot.isAnim() ){
			m_rot.update(time);
		}
		if( m_scale.isAnim() ) {
			m_scale.update(time);
		}
		
		// Values are written back only when they differ, and each write is recorded as the new
		// last value for the next frame's outside-change check.
		if( m_pos.getVector()!=m_val.transform.localPosition ) {
			m_val.transform.localPosition = m_pos.getVector();
			m_last_pos = m_pos.getVector();
		}
		if( m_rot.getVector()!=m_val.transform.localEulerAngles ){
			m_val.transform.localEulerAngles = m_rot.getVector();
			m_last_rot = m_rot.getVector();
		}
		if( m_scale.getVector()!=m_val.transform.localScale ) {
			m_val.transform.localScale = m_scale.getVector();
			m_last_scale = m_scale.getVector();
		}
	}
	
	public override ScriptorVariableBase.TYPE getType()
	{
		return TYPE.GAMEOBJECT;
	}
	
	public override bool getBool()
	{
		return isValid();
	}

	public override string getString()
	{
		// An invalid object reads as the literal "NullGameObject" instead of a name.
		return isValid() ? m_val.name : "NullGameObject";
	}
	
	public GameObject getGameObject()
	{
		return m_val;
	}
	
	/// <summary>
	/// A different object triggers release first, which destroys the previous object only if it was
	/// owned. Passing the same object skips release and re-reads its local transform into the
	/// vectors and last values; attach and Detach use this to resync after reparenting. With no
	/// valid object, all three vectors become zero, including scale.
	/// </summary>
	public virtual void setGameObject(GameObject val)
	{
		if( m_val!=val ) {
			release();
		}
		m_val = val;
		
		if( !isValid() ){
			m_pos.setVector( Vector3.zero );
			m_last_pos = m_pos.getVector();
		
			m_rot.setVector( Vector3.zero );
			m_last_rot = m_rot.getVector();
			
			m_scale.setVector( Vector3.zero );
			m_last_scale = m_scale.getVector();
		} else {
			m_pos.setVector( m_val.transform.localPosition );
			m_last_pos = m_pos.getVector();
		
			m_rot.setVector( m_val.transform.localRotation.eulerAngles );
			m_last_rot = m_rot.getVector();
			
			m_scale.setVector( m_val.transform.localScale );
			m_last_scale = m_scale.getVector();
		}
	}

	/// <summary>
	/// pos, rot and scale return the live vector variables, so script changes to them reach the
	/// transform on the next update. wpos and wrot are new snapshots of world values and are never
	/// written back. active is 1 or 0. Each known name gives null while the object is invalid, and
	/// any other name goes to the base class.
	/// </summary>
	public override ScriptorVariableBase getValue(string name)
	{
		if( name.CompareTo("pos")==0 ){
			return isValid() ? (ScriptorVariableBase)m_pos : null;
		} else if( name.CompareTo("wpos")==0 ){
			return isValid() ? new ScriptorVariableVector3( m_val.transform.position ) : null;
		} else if( name.CompareTo("rot")==0 ){
			return isValid() ? (ScriptorVariableBase)m_rot : null;
		} else if( name.CompareTo("wrot")==0 ){
			return isValid() ? new ScriptorVariableVector3( m_val.transform.rotation.eulerAngles ) : null;
		} else if( name.CompareTo("scale")==0 ){
			return isValid() ? (ScriptorVariableBase)m_scale : null;
		} else if( name.CompareTo("active")==0 ){
			return isValid() ? new ScriptorVariableInt( m_val.activeSelf ? 1 : 0 ) : null;
		}

		return base.getValue( name );
	}

	public override bool execCommand(
		ScriptorBase scriptor,
		string cmd
	)
	{
		// Returns false when the object is invalid or a required argument is missing. Unrecognised
		// commands fall through to the base class.
		if( cmd.CompareTo("=")==0 ) {
			// 代入
			GameObject val;
			// Assignment needs exactly one GameObject variable; any further parameter makes it
			// fail.
			if( !calcValue( out val, scriptor ) ){
				return false;
			}
			setGameObject( val );
			return true;
		} else if(cmd.CompareTo("Load" ) == 0 ) {
			// パスから読み込み.
			ScriptorVariableString name_path=scriptor.popScriptValue<ScriptorVariableString>();
			if( name_path == null )return false;

			// The wait counter is raised inside create2DObject and lowered by onCreateObject
			// before the null check, so a failed load still ends the wait. setGameObject releases
			// the previous object first, then the flag marks the loaded object as owned.
			create2DObject(
				name_path.getString(),
				(obj)=>{
					onCreateObject();
					if( obj == null ) return;
					setGameObject( obj );
					m_independence = true;
				}
			);
			return true;
		} else if(cmd.CompareTo("Find" ) == 0 ) {
			// 名前から検索
			ScriptorVariableBase _val = scriptor.popScriptValue();
			if( _val != null)
			{
				if( _val.getType() == ScriptorVariableBase.TYPE.STRING )
				{
					// @ GameObject = ??.Find("hoge");
					ScriptorVariableString _val_str = _val as ScriptorVariableString;
					// Searches the scene by name. A failed search still returns true and leaves
					// the variable invalid.
					GameObject obj = GameObject.Find(_val_str.getString() );
					setGameObject( obj );
					return true;
				}
				else 
				{
					// @ GameObject = ??.Find(fuga, "hoge");
					ScriptorVariableGameObject _val_gameobject = _val as ScriptorVariableGameObject;
					// Two-argument form: the first argument is a GameObject variable and the
					// second a child path searched under it. Any other first-argument type makes
					// the cast null, so the command returns false.
					ScriptorVariableString name = scriptor.popScriptValue<ScriptorVariableString>();  
					if( (_val_gameobject!=null) && (_val_gameobject.getGameObject() != null) && (name!=null) ) 
					{
						Transform trs =  _val_gameobject.getGameObject().transform.Find(name.getString());
						setGameObject( trs != null ? trs.gameObject : null );
						return true;
					}
				}
			}
			return false;
		}
		else if( cmd.CompareTo("Active")==0) {
			// アクティブ化
			if( !isValid() )return false;
			ScriptorVariableNumber val=scriptor.popScriptValue<ScriptorVariableNumber>();
			if( val == null )return false;
			// The number's truth value chooses active or inactive.
			m_val.SetActive( val.getBool() );
			return true;
		} else if( cmd.CompareTo("Destroy")==0) {
			// 破棄
			Object.Destroy( m_val );
			m_val = null;
			return true;
		}
		else if( cmd.CompareTo("Attach_UIRoot")==0) {
			// UIRootにアタッチ
			if( !isValid() ) return false;

			// Both flags are optional and are popped in order: offset defaults to false, scale
			// defaults to true.
			ScriptorVariableNumber is_offset_script=scriptor.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableNumber is_scale_script=scriptor.popScriptValue<ScriptorVariableNumber>();
		
			Transform parent = Global.getUIRoot().transform;
			bool is_offset = ( is_offset_script!=null && is_offset_script.getBool() );
			bool is_scale = ( is_scale_script==null || is_scale_script.getBool() );
		
			return attach( parent, is_offset, is_scale );
		}
		else if( cmd.CompareTo("Attach_Anchor")==0) {
			// アンカーにアタッチ
			if( !isValid() ) return false;
			
			ScriptorVariableString anchor_name=scriptor.popScriptValue<ScriptorVariableString>();
			if( anchor_name == null )return false;
			
			ScriptorVariableNumber is_offset_script=scriptor.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableNumber is_scale_script=scriptor.popScriptValue<ScriptorVariableNumber>();
			
			// The anchor name is parsed into Global.ANCHOR, with "C" as the fallback.
			Global.ANCHOR anchor = (Global.ANCHOR)Global.parseEnum( typeof(Global.ANCHOR), anchor_name==null ? "C" : anchor_name.getString(), "C" );

			Transform parent = Global.getAnchor( anchor ).transform;
			bool is_offset = ( is_offset_script!=null && is_offset_script.getBool() );
			bool is_scale = ( is_scale_script==null || is_scale_script.getBool() );

			return attach( parent, is_offset, is_scale );
		} else if( cmd.CompareTo("Attach")==0) {
			// 指定変数にアタッチ
			if( !isValid() ) return false;
			ScriptorVariableBase parent_val=scriptor.popScriptValue();
			if( parent_val == null )return false;

			// The parent can come from a GameObject variable or from a scene object name. Any
			// other type leaves parent null, so attach returns false after both flags have been
			// popped.
			Transform parent = null;
			if( parent_val is ScriptorVariableGameObject ){
				GameObject val = ((ScriptorVariableGameObject)parent_val).getGameObject();
				parent = val==null ? null : val.transform;
			} else if( parent_val.getType()==ScriptorVariableBase.TYPE.STRING ){
				GameObject val = GameObject.Find( parent_val.getString() );
				parent = val==null ? null : val.transform;
			}
			
			ScriptorVariableNumber is_offset_script=scriptor.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableNumber is_scale_script=scriptor.popScriptValue<ScriptorVariableNumber>();
			
			bool is_offset = ( is_offset_script!=null && is_offset_script.getBool() );
			bool is_scale = ( is_scale_script==null || is_scale_script.getBool() );

			return attach( parent, is_offset, is_scale );
		} else if( cmd.CompareTo("Detach")==0) {
			// アタッチ解除
			if( !isValid() ) return false;
			// Flushing first puts pending vector values on the transform before unparenting.
			// setGameObject then re-reads the local values, which are now relative to the scene
			// root.
			update(0.0f);	// 最終計算
			m_val.transform.parent = null;
			setGameObject( getGameObject() );
			return true;
		}
		else if( cmd.CompareTo("RotToWorldPos")==0) {
			// ワールド座標指定で回転
			if( !isValid() ) return false;
			ScriptorVariableVector3 target=scriptor.popScriptValue<ScriptorVariableVector3>();
			ScriptorVariableNumber time=scriptor.popScriptValue<ScriptorVariableNumber>();
			if( target == null )return false;
			
			update(0.0f);	// 最終計算
			// The direction runs from the object's world position to the target. Its Euler angles
			// become the rotation target, tweened once over the given seconds (0 when missing).
			// The second update(0) applies the start of the tween without advancing time.
			Quaternion rot = Quaternion.LookRotation( target.getVector() - m_val.transform.position );
			float _time = time==null ? 0.0f : time.getFloat();
			m_rot.to( rot.eulerAngles, _time, Lerp.MODE.ONCE );
			update(0.0f);	// アニメを進めない更新
			return true;
		}
		else if( cmd.CompareTo("RotToPos")==0) {
			// ローカル座標指定で回転
			if( !isValid() ) return false;
			ScriptorVariableVector3 target=scriptor.popScriptValue<ScriptorVariableVector3>();
			ScriptorVariableNumber time=scriptor.popScriptValue<ScriptorVariableNumber>();
			if( target == null )return false;
			
			update(0.0f);	// 最終計算
			// Same as RotToWorldPos, but measured from the local position, so the target is in
			// parent space.
			Quaternion rot = Quaternion.LookRotation( target.getVector() - m_val.transform.localPosition );
			float _time = time==null ? 0.0f : time.getFloat();
			m_rot.to( rot.eulerAngles, _time, Lerp.MODE.ONCE );
			update(0.0f);	// アニメを進めない更新
			return true;
		}
		else if( cmd.CompareTo("PlayAnim")==0) {
			// アニメーション再生
			if( !isValid() ) return false;
			
			// Needs an active object. The Animation component is looked up on the object first,
			// then in its children.
			if (!m_val.activeSelf) return false;
			
			Animation anim = null;
			
			anim = m_val.GetComponent<Animation>();
			if (anim == null)
			{
				anim = m_val.GetComponentInChildren<Animation>();
				if (anim == null) 
					return false;
			}
						
			ScriptorVariableString val=scriptor.popScriptValue<ScriptorVariableString>();
			if( val == null )return false;
			
			// All clips are stopped before the named clip plays. The command fails if Play cannot
			// start that clip.
			anim.Stop();
			
			// clip name
			if( !anim.Play( val.getString() ) ) {
				return false;
			}
			return true;
		}
		else if( cmd.CompareTo("StopAnim")==0) {
			// アニメーション停止
			if( !isValid() ) return false;
			
			if (!m_val.activeSelf) return false;
			
			Animation anim = null;
			anim = m_val.GetComponent<Animation>();
			if (anim == null) { 
				anim = m_val.GetComponentInChildren<Animation>();
				if (anim == null) 
					return false;
			}
			
			anim.Stop();
			return true;
		}
		else if( cmd.CompareTo("SetCurrentTimeAnim")==0) {
			// 再生中の時間設定
			if( !isValid() ) return false;
			if (!m_val.activeSelf) return false;
			
			Animation anim = null;
			anim = m_val.GetComponent<Animation>();
			if (anim == null) { 
				anim = m_val.GetComponentInChildren<Animation>();
				if (anim == null) 
					return false;
			}
			
			if (!anim.isPlaying) 
				return false;
			
			ScriptorVariableNumber val=scriptor.popScriptValue<ScriptorVariableNumber>();
			if (val == null)
				return false;
			
			// Only the first playing state with a positive length is changed, and the time wraps
			// into [0, length). Example: length 2 and value 5 give 5, then 3, then 1, so time 1.
			// Returns true even when no state matched.
			foreach(AnimationState animst in anim)
			{
				if (anim.IsPlaying(animst.name) == false)
					continue;
				
				if (animst.length <= 0.0f)
					continue;
				
				animst.time = val.getFloat();
				while (animst.time >= animst.length)
					animst.time -= animst.length;
				break;
			}
			return true;
		}
			
		return base.execCommand( scriptor, cmd );
	}
	public override bool isAnim()
	{
		// True while the object is valid and at least one of the three vectors is animating.
		return ( isValid() && ( m_pos.isAnim() || m_rot.isAnim() || m_scale.isAnim() ) ) ? true : false;
	}
	public override bool isWait()
	{
		return ( isValid() && ( m_pos.isWait() || m_rot.isWait() || m_scale.isWait() ) ) ? true : false;
	}
	public override bool isWaitAsync()
	{
		// Counts requests started through the create and load helpers that have not reached their
		// callbacks yet.
		return ( m_wait_async_count > 0 ) ? true : false;
	}
	
	/// <summary>
	/// Reads an operator token, then one operand. With a GameObject operand, == and != compare
	/// object references, and &amp;&amp; and || use validity. Any other operand supports only
	/// &amp;&amp; and ||, so == on it yields 0. Returns null when the operator or operand is
	/// missing. Example: a valid object &amp;&amp; an operand whose getBool is false gives 0.
	/// </summary>
	public override ScriptorVariableBase calcBool(
		out bool o,
		ScriptorBase scriptor
	)
	{
		o=false;
		ScriptorVariableBase.OPERATOR op;
		if( !getBoolOperator(out op,scriptor) ){
			return null;
		}
		
		ScriptorVariableBase val = scriptor.popScriptValue();
		if( val==null ){
			return null;
		}

		if( val.getType()==ScriptorVariableBase.TYPE.GAMEOBJECT ){
			switch( op ){
			case OPERATOR.EQUAL:
				o = (getGameObject()==((ScriptorVariableGameObject)val).getGameObject()) ? true : false;
				break;
			case OPERATOR.NOT_EQUAL:
				o = (getGameObject()!=((ScriptorVariableGameObject)val).getGameObject()) ? true : false;
				break;
			case OPERATOR.LOGIC_AND:
				o = (getBool() && val.getBool()) ? true : false;
				break;
			case OPERATOR.LOGIC_OR:
				o = (getBool() || val.getBool()) ? true : false;
				break;
			}
		} else {
			switch( op ){
			case OPERATOR.LOGIC_AND:
				o = (getBool() && val.getBool()) ? true : false;
				break;
			case OPERATOR.LOGIC_OR:
				o = (getBool() || val.getBool()) ? true : false;
				break;
			}
		}
		
		return new ScriptorVariableInt( o ? 1 : 0 );
	}

	protected ScriptorVariableBase.OPERATOR getOperator( string p )
	{
		return ScriptorVariableBase.OPERATOR.UNKNOWN;
	}

	protected bool getBoolOperator(
		out ScriptorVariableBase.OPERATOR o,
		ScriptorBase scriptor
	)
	{
		o = OPERATOR.UNKNOWN;
		// The operator is a raw script token. An empty or unknown token makes the caller give up.
		string param = scriptor.script.popString( string.Empty );
		switch( param ){
		case "==": o = OPERATOR.EQUAL; break;
		case "!=": o = OPERATOR.NOT_EQUAL; break;
		case "&&": o = OPERATOR.LOGIC_AND; break;
		case "||": o = OPERATOR.LOGIC_OR; break;
		default: return false;
		}
		return true;
	}

	protected bool getParam(
		out GameObject o,
		ScriptorBase scriptor
	)
	{
		o = null;
		// Fails only when the next value is not a GameObject variable; a wrapped null object still
		// succeeds with o = null.
		ScriptorVariableGameObject obj = scriptor.popScriptValue<ScriptorVariableGameObject>();
		if( obj == null )return false;
		
		o = obj.getGameObject();
		return true;
	}
	protected bool calcValue(
		out GameObject o,
		ScriptorBase scriptor
	)
	{
		o = null;
		if( !getParam(out o, scriptor) ){
			return false;
		}
		if( !scriptor.script.isParamEnd() )return false;
		
		return true;
	}

	/// <summary>
	/// A null parent fails with no changes. update(0) flushes pending values before
	/// GameObjectMgr.setTransform reparents m_val, which is passed by reference.
	/// </summary>
	protected bool attach( Transform parent, bool is_offset, bool is_scale )
	{
		if( parent == null ) return false;

		update(0.0f);	// 最終計算
		GameObjectMgr.setTransform( ref m_val, parent, is_offset, is_scale );
		// Re-reading after the move makes the vectors and last values match the new parent space.
		setGameObject( getGameObject() );	// アタッチ解除時のためm_last系更新
		
		return true;
	}

	public void addWaitAsync()
	{
		m_wait_async_count++;
	}
	/// <summary>
	/// The counter is clamped so surplus callbacks never push it below zero.
	/// </summary>
	public void subWaitAsync()
	{
		m_wait_async_count--;
		if( m_wait_async_count < 0 ){
			m_wait_async_count = 0;
		}
	}
	
	protected virtual void create2DObject(
		string asset_name,
		Transform parent,
		System.Action<GameObject> on_create_func
	)
	{
		// Each create and load helper raises the counter before its request. The matching
		// onCreateObject, onLoadTex or onCreateFX must be called from the callback to lower it
		// again.
		addWaitAsync();
		UIMgr.create2DAsync(
			asset_name,
			parent,
			on_create_func,
			this
		);
	}
	
	protected virtual void create2DObject(
		string asset_path,
		System.Action<GameObject> on_create_func,
		AssetBundleDef.RESOURCE_TYPE type=AssetBundleDef.RESOURCE_TYPE.GameObject
	)
	{
		// The path is passed as both the asset name and the asset path, with no parent.
		addWaitAsync();
		GameObjectMgr.create2DAsync(
			asset_path,
			asset_path,
			null,
			on_create_func,
			this,
			type
		);
	}

	protected virtual void create2DObject(
		string asset_name,
		string asset_path,
		System.Action<GameObject> on_create_func,
		AssetBundleDef.RESOURCE_TYPE type=AssetBundleDef.RESOURCE_TYPE.GameObject
	)
	{
		addWaitAsync();
		GameObjectMgr.create2DAsync(
			asset_name,
			asset_path,
			null,
			on_create_func,
			this,
			type
		);
	}

	protected virtual void onCreateObject()
	{
		subWaitAsync();
	}

	protected virtual void loadTex(
		string name,
		System.Action<Texture2D> on_load_func
	)
	{
		// Callers must call onLoadTex in on_load_func, or isWaitAsync stays true.
		addWaitAsync();
		TextureMgr.loadAsync(
			name,
			on_load_func,
			this
		);
	}
	
	protected virtual void loadTexCardIcon(
		int id,
		int size,
		bool is_max,
		System.Action<Texture2D> on_load_func
	)
	{
		addWaitAsync();
		TextureMgr.loadCardIconAsync(
			id,
			size,
			is_max,
			on_load_func,
			this
		);
	}

	protected virtual void loadTexCardIcon(
		proto.CardInfo card_info,
		int size,
		System.Action<Texture2D> on_load_func
	)
	{
		addWaitAsync();
		TextureMgr.loadCardIconAsync(
			card_info,
			size,
			on_load_func,
			this
		);
	}
	protected virtual void onLoadTex()
	{
		subWaitAsync();
	}
	
	protected virtual void create3DFX(
		string asset_name,
		Transform parent,
		float time,
		System.Action<GameObject> on_create_func
	)
	{
		// Effect requests take no owner argument. Their callbacks should call onCreateFX to end
		// the wait.
		addWaitAsync();
		EffectMgr.Instance.create3DAsync(
			asset_name,
			parent,
			time,
			on_create_func
		);
	}
	
	protected virtual void create2DFX(
		string asset_name,
		Transform parent,
		float time,
		System.Action<GameObject> on_create_func
	)
	{
		addWaitAsync();
		EffectMgr.Instance.create2DAsync(
			asset_name,
			parent,
			time,
			on_create_func
		);
	}
	
	protected virtual void create2DFX(
		string asset_name,
		Global.ANCHOR anchor,
		Global.LAYER layer,
		float time,
		System.Action<GameObject> on_create_func
	)
	{
		addWaitAsync();
		EffectMgr.Instance.create2DAsync(
			asset_name,
			anchor,
			layer,
			time,
			on_create_func
		);
	}

	protected virtual void onCreateFX()
	{
		subWaitAsync();
	}

	/// <summary>
	/// The wrapped object. It may be null or destroyed, which isValid treats the same way.
	/// </summary>
	protected GameObject				m_val=null;
	/// <summary>
	/// The three vectors are shared with scripts through getValue and are the source of every
	/// transform write in update.
	/// </summary>
	protected ScriptorVariableVector3	m_pos=new ScriptorVariableVector3();
	protected ScriptorVariableVector3	m_rot=new ScriptorVariableVector3();
	protected ScriptorVariableVector3	m_scale=new ScriptorVariableVector3();
	/// <summary>
	/// True when this variable owns m_val and must destroy it on release. Set by the constructor
	/// and by Load.
	/// </summary>
	protected bool m_independence = false;
	/// <summary>
	/// The values last synced between each vector and the transform. A vector that equals its last
	/// value is treated as unchanged by the script.
	/// </summary>
	protected Vector3 m_last_pos = Vector3.zero;
	protected Vector3 m_last_rot = Vector3.zero;
	protected Vector3 m_last_scale = Vector3.zero;

	/// <summary>
	/// The number of outstanding asynchronous requests. Never negative.
	/// </summary>
	protected int m_wait_async_count = 0;
	
}

//--------------------------------------------------------------------------------
//	Scriptor変数Model
//--------------------------------------------------------------------------------
public class ScriptorVariableModel : ScriptorVariableGameObject
{
	/// <summary>
	/// The base is built with null, and the object is set afterwards, so the constructor path
	/// matches the base class: release never destroys the passed object, and the flag marks
	/// ownership afterwards.
	/// </summary>
	public ScriptorVariableModel(GameObject val=null, bool independence=false) :  base(null,false)
	{
		setGameObject( val );
		m_independence = independence;
	}

	public override ScriptorVariableBase.TYPE getType()
	{
		return TYPE.MODEL;
	}

	public override void setGameObject(GameObject val )
	{
		base.setGameObject(val);
		
		if( !isValid() ) return;

		// The rate controller is looked up again whenever a valid object is set.
		m_animationratectrl = m_val.GetComponent<AnimationRateControl>();
	}
	public override bool execCommand(ScriptorBase scriptor,	string cmd )
	{
		if( cmd.CompareTo("SetAnimRate")==0) {
			if( !isValid() ) return false;
			
			if( m_animationratectrl == null ) return false;
			
			// Both rates are optional and default to 0; they are passed to ChangeRate with a null
			// third argument.
			ScriptorVariableNumber rate_valonly_script=scriptor.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableNumber rate_all_script=scriptor.popScriptValue<ScriptorVariableNumber>();
			
			float rate_valonly = (rate_valonly_script == null) ? 0f : rate_valonly_script.getFloat();
			float rate_all = (rate_all_script == null) ? 0f : rate_all_script.getFloat();
			
			m_animationratectrl.ChangeRate(rate_valonly, rate_all, null);
			
			return true;
		}			
		return base.execCommand(scriptor, cmd);
	}

	protected AnimationRateControl m_animationratectrl;
}

//--------------------------------------------------------------------------------
//	Scriptor変数BattleModel
//--------------------------------------------------------------------------------
public class ScriptorVariableBattleModel : ScriptorVariableModel
{
	/// <summary>
	/// Starts with no playback in progress, so isWait depends only on the base vectors.
	/// </summary>
	public ScriptorVariableBattleModel(GameObject val=null, bool independence=false) :  base(null,false)
	{
		setGameObject( val );
		m_independence = independence;
		m_is_play = false;
	}

	public override ScriptorVariableBase.TYPE getType()
	{
		// Reports the same type as ScriptorVariableModel, so type checks treat both alike.
		return TYPE.MODEL;
	}

	public override void setGameObject(GameObject val )
	{
		base.setGameObject(val);
		
		if( !isValid() ) return;

		// The ModelControlBase is cached for the playback commands, which fail while it is null.
		m_mdlctrl = m_val.GetComponent<ModelControlBase>();
	}
	
	public override bool execCommand(ScriptorBase scriptor,	string cmd )
	{
		if( cmd.CompareTo("PlayAnimCast")==0) {
			// アニメーション再生
			if( !isValid() || m_mdlctrl == null ) return false;
			
			// Three optional numbers: the command, the member type and the rate, each defaulting
			// to 0. The command picks a fixed pair of motion and event clips, and unknown values
			// use the attack pair.
			ScriptorVariableNumber cmd_script=scriptor.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableNumber mem_script=scriptor.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableNumber rate_script=scriptor.popScriptValue<ScriptorVariableNumber>();
			
			int anim_cmd = (cmd_script == null) ? 0 : cmd_script.getInt();
			BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)((mem_script == null) ? 0 : mem_script.getInt());
			float rate = (rate_script == null) ? 0f : rate_script.getFloat();
			
			string anim_name = "";
			string ev_animation_name = "";
			switch( anim_cmd ){
			case (int)ScriptMgr.BATTLE_ANIM_CMD.ATTACK:
			case (int)ScriptMgr.BATTLE_ANIM_CMD.WEAPON:
				anim_name = "mot_1000_pvp_Attack00";
				ev_animation_name = "event_1000_pvp_Attack00";
			break;
			case (int)ScriptMgr.BATTLE_ANIM_CMD.BUFF:
				anim_name = "mot_1000_pvp_buff00";
				ev_animation_name = "event_1000_pvp_buff00";
			break;
			case (int)ScriptMgr.BATTLE_ANIM_CMD.TRANS:
				anim_name = "mot_1000_pvp_Ready00";
				ev_animation_name = "event_1000_pvp_Ready00";
				break;
			default:
				anim_name = "mot_1000_pvp_Attack00";
				ev_animation_name = "event_1000_pvp_Attack00";
			break;
			}

			// 召喚モンスターかどうか確認
			if (TSingleton<battle.BattleMgr>.getInstance != null && TSingleton<battle.BattleMgr>.getInstance.battle_mode == BATTLE5_MODE.PVP && BattleDefs.isEnemyMember(member_type)) 
			{
				// In PVP, an enemy member whose active card count is zero or less has its waiting
				// animation cleared before it plays.
				ui.battle.EnemyArthur enemy = (ui.battle.EnemyArthur)TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.getEnemyForMemberType(member_type);
				if ( enemy != null && enemy.getActiveCardNum() <= 0) {
					// 召喚モンスターは場に出てくるまでは待機させない
					m_mdlctrl.ChangeWaitAnimation(null);
				}
			}
			// The flag is raised before playback so isWait holds at once. The start callback sets
			// it to the retry result, and the end callback restores the waiting animation and
			// clears it.
			m_is_play = true;
			m_mdlctrl.playAnimation(anim_name, 
				(retry) => {
					if (retry) {
						// On retry, the event animation is switched to the chosen event clip
						// before the start callback runs.
						m_mdlctrl.ChangeEventAnimation(ev_animation_name, false);
					}
					cbStartAnimation(retry);
				}
				, () => {
				m_mdlctrl.playWaitAnimation(true);
				cbEndAnimation();
			}, rate, true, ModelCmnAnimData.ANIMATION_TYPE.none);
			return true;

		}
		else if( cmd.CompareTo("PlayAnimDirection")==0) {
			// アニメーション再生
			if( !isValid() || m_mdlctrl == null ) return false;
			
			// The member type and the result command are required. Role id defaults to -1, motion
			// number to 0, hit effects to on, and the parent result command to null.
			ScriptorVariableNumber cur_mem_script=scriptor.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableResultCmd res_cmd_script=scriptor.popScriptValue<ScriptorVariableResultCmd>();
			if( cur_mem_script == null || res_cmd_script == null ) return false;
			
			ModelControlBase.DirectionData data = new ModelControlBase.DirectionData();
			
			ScriptorVariableNumber role_id_script=scriptor.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableNumber motion_no_script=scriptor.popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableNumber is_play_hit_fx_script=scriptor.popScriptValue<ScriptorVariableNumber>();
			
			ScriptorVariableResultCmd parent_res_cmd_script=scriptor.popScriptValue<ScriptorVariableResultCmd>();			
			
			m_is_play = true;
			data.member_type = (BATTLE5_MEMBER_TYPE)cur_mem_script.getInt();
			data.res_cmd_parent = parent_res_cmd_script == null ? null : parent_res_cmd_script.getResultCmd();
			data.res_cmd = res_cmd_script.getResultCmd();
			data.role_id = role_id_script == null ? -1 : role_id_script.getInt();
			data.motion_no = motion_no_script == null ? 0 : motion_no_script.getInt();
			data.is_play_hit_fx = is_play_hit_fx_script == null || is_play_hit_fx_script.getBool();
			m_mdlctrl.playDirection(data, cbStartAnimation, cbEndAnimation);
			return true;
		}
		else if( cmd.CompareTo("PlayAnimWait")==0) {
			// 待機アニメ再生
			if( !isValid() || m_mdlctrl == null ) return false;
			// Plays the waiting animation and clears the flag, so isWait stops holding for model
			// playback.
			m_is_play = false;
			m_mdlctrl.playWaitAnimation(true);
			return true;
		}
		else if( cmd.CompareTo("SetAnimWait")==0) {
			// 待機アニメ設定
			if( !isValid() || m_mdlctrl == null ) return false;
			ScriptorVariableString name_script=scriptor.popScriptValue<ScriptorVariableString>();
			ScriptorVariableString evname_script=scriptor.popScriptValue<ScriptorVariableString>();
			ScriptorVariableNumber time_script=scriptor.popScriptValue<ScriptorVariableNumber>();
			
			ModelControlBase.WaitAnimData data = null;
			
			// Without a name, null is passed, which clears the waiting animation setting.
			if( name_script != null ) {
				data = new ModelControlBase.WaitAnimData();
				data.anim_name = name_script.getString();
				data.event_anim_name = evname_script == null ? string.Empty : evname_script.getString();
				data.fade_time = time_script==null ? 0f : time_script.getFloat();
			}
			m_mdlctrl.ChangeWaitAnimation(data);
			return true;
		}

		return base.execCommand(scriptor, cmd);
	}

	/// <summary>
	/// Holds while a channel is waiting in the base or model playback is in progress.
	/// </summary>
	public override bool isWait()
	{
		return ( isValid() && ( base.isWait() || m_is_play ) ) ? true : false;
	}
	
	/// <summary>
	/// Used as playDirection's start callback and by PlayAnimCast. A false result clears the flag
	/// and ends the wait.
	/// </summary>
	private void cbStartAnimation( bool res ) {
		m_is_play = res;
	}
	private void cbEndAnimation() {
		m_is_play = false;
	}

	protected ModelControlBase m_mdlctrl;
	/// <summary>
	/// Read by isWait, set by the play commands and cleared by the end callbacks or PlayAnimWait.
	/// </summary>
	protected bool m_is_play;
}

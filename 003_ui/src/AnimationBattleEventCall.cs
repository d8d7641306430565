/*
 * Turns animation events on a battle model into battle actions. Damage, heal, buff and release
 * calls are forwarded to the BattleDamageMgr singleton. Effects are spawned at target nodes or at
 * their screen positions, the battle camera is switched or shaken, attached props are shown or
 * hidden, and the model is turned toward its target. Targets come from BattleDamageMgr through
 * getTargetTop and getTargetList, so the damage manager's target state must be set before these
 * events fire. Helper components are looked up lazily and cached. The bool handlers return false
 * and stop when a needed manager, component or argument is missing.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using battle;

/// <summary>
/// バトル用アニメーションイベントコール
/// </summary>
public class AnimationBattleEventCall : MonoBehaviour {

	protected ModelRotateControl m_rotate_control;

	/// <summary>
	/// Gets the ModelRotateControl on this object on first use, adding one if none exists, and
	/// caches it for RotateTarget and RotateFront.
	/// </summary>
	protected ModelRotateControl rotate_control {
		get {
			if( m_rotate_control == null ) {
				m_rotate_control = gameObject.GetComponent<ModelRotateControl>();
				if( m_rotate_control == null ) {
					m_rotate_control=gameObject.AddComponent<ModelRotateControl>();
				}
			}
			return m_rotate_control;
		}
	}

	private GameObject myGameObject { get { return gameObject; } }

	/// <summary>
	/// Assigned from outside; SetPlacementPosition and the omit-end handlers skip their work while
	/// it is null.
	/// </summary>
	public ModelControlBase model_control { get; set; }

	/// <summary>
	/// 攻撃モーション終了通知
	/// </summary>
	private Func<bool> m_attack_next = null;

	private AttachControl m_attach_control;
	/// <summary>
	/// Cached lookup of AttachControl; unlike rotate_control it never adds the component, so it
	/// stays null on objects without one and the attach handlers then do nothing.
	/// </summary>
	protected AttachControl attach_control {
		get {
			if( m_attach_control == null ) {
				m_attach_control = gameObject.GetComponent<AttachControl>();
			}
			return m_attach_control;
		}
	}

	/// <summary>
	/// カメラシェイク
	/// </summary>
	private CameraShake m_camera_shake = null;
	/// <summary>
	/// Searches the whole scene for a CameraShake on first use and caches it; while none is found,
	/// the search repeats on every access.
	/// </summary>
	protected CameraShake camera_shake {
		get {
			if( m_camera_shake == null ){
				m_camera_shake = FindObjectOfType( typeof( CameraShake ) ) as CameraShake;
			}
			return m_camera_shake;
		}
	}

	/// <summary>
	/// Write-only; the value is read by SetPlacementPosition when placement is applied.
	/// </summary>
	public BATTLE5_MEMBER_TYPE member_type {
		set { m_member_type = value; }
	}

	private BATTLE5_MEMBER_TYPE m_member_type;


	/// <summary>
	/// アクションタグ
	/// </summary>
	public string m_action_tag;
	/// <summary>
	/// Write-only setter for m_action_tag, which ChangeAnimationCamera prepends with an underscore
	/// to the animation names it builds.
	/// </summary>
	public string action_tag {
		set { m_action_tag = value; }
	}

	public void ShowAttach(string attach_string) {
		Dbg.LogBattle( "AnimationBattleEventCall::ShowAttach: " + attach_string );

		// Reading attach_control here fills m_attach_control, which the following lines use
		// directly, so this check must come before them.
		if( attach_control != null ) {
			string node = StaticFunctionAnimationEvent.getNodeName( attach_string );
			string file = null;
			// Without a node part, the file part names the node and no animation file is passed;
			// otherwise the file part is the animation given to ChangeAnimation.
			if( string.IsNullOrEmpty( node ) ) {
				node = StaticFunctionAnimationEvent.getFileName( attach_string );
			}else {
				file = StaticFunctionAnimationEvent.getFileName( attach_string );
			}

			// The animation is changed only when ChangeActive reports success, while the node list
			// refresh below runs either way.
			if( m_attach_control.ChangeActive( node, true ) )
			{
				m_attach_control.ChangeAnimation( node, file );
			}
			StaticFunctionAnimationEvent.UpdateNodeList( gameObject );
		}
	}

	public void HideAttach(string attach_string) {
		Dbg.LogBattle( "AnimationBattleEventCall::HideAttach: " + attach_string );

		// Uses the same node rule as ShowAttach but only deactivates; no animation change or node
		// list update.
		if( attach_control != null ) {
			string node = StaticFunctionAnimationEvent.getNodeName( attach_string );
			if( string.IsNullOrEmpty( node ) ) {
				node = StaticFunctionAnimationEvent.getFileName( attach_string );
			}
			m_attach_control.ChangeActive( node, false );
		}
	}

	/// <summary>
	/// This handler and the ones below convert the string to a DAMAGE_TYPE first, then forward it
	/// to the BattleDamageMgr singleton, doing nothing more when no manager exists. Damage, Heal
	/// and Buff map to the call of the same name, Debuff also calls Buff, and Erase and Dispel both
	/// call BuffRelease.
	/// </summary>
	public void DammyAttack( string param ) {
		Dbg.LogBattle( "AnimationBattleEventCall::DammyAttack: " + param );
		DAMAGE_TYPE type = BattleDamageMgr.cnvDamageType( param );
		if( TSingleton<battle.BattleDamageMgr>.getInstance != null ) {
			TSingleton<battle.BattleDamageMgr>.getInstance.DummyAttack( type );
		}
	}

	public void Damage(string param) {
		Dbg.LogBattle( "AnimationBattleEventCall::Damage: " + param );
		DAMAGE_TYPE type = BattleDamageMgr.cnvDamageType( param );
		if( TSingleton<battle.BattleDamageMgr>.getInstance != null ) {
			TSingleton<battle.BattleDamageMgr>.getInstance.Damage( type );
		}
	}

	public void Heal(string param) {
		Dbg.LogBattle( "AnimationBattleEventCall::Heal: " + param );
		DAMAGE_TYPE type = BattleDamageMgr.cnvDamageType( param );
		if( TSingleton<battle.BattleDamageMgr>.getInstance != null ) {
			TSingleton<battle.BattleDamageMgr>.getInstance.Heal( type );
		}
	}

	public void Buff(string param) {
		Dbg.LogBattle( "AnimationBattleEventCall::Buff: " + param );
		DAMAGE_TYPE type = BattleDamageMgr.cnvDamageType( param );
		if( TSingleton<battle.BattleDamageMgr>.getInstance != null ) {
			TSingleton<battle.BattleDamageMgr>.getInstance.Buff( type );
		}
	}

	public void Debuff(string param) {
		Dbg.LogBattle( "AnimationBattleEventCall::Debuff: " + param );
		DAMAGE_TYPE type = BattleDamageMgr.cnvDamageType( param );
		if( TSingleton<battle.BattleDamageMgr>.getInstance != null ) {
			TSingleton<battle.BattleDamageMgr>.getInstance.Buff( type );
		}
	}

	public void Erase(string param) {
		Dbg.LogBattle( "AnimationBattleEventCall::Erase: " + param );
		DAMAGE_TYPE type = BattleDamageMgr.cnvDamageType( param );
		if( TSingleton<battle.BattleDamageMgr>.getInstance != null ) {
			TSingleton<battle.BattleDamageMgr>.getInstance.BuffRelease( type );
		}
	}

	public void Dispel(string param) {
		Dbg.LogBattle( "AnimationBattleEventCall::Dispel: " + param );
		DAMAGE_TYPE type = BattleDamageMgr.cnvDamageType( param );
		if( TSingleton<battle.BattleDamageMgr>.getInstance != null ) {
			TSingleton<battle.BattleDamageMgr>.getInstance.BuffRelease( type );
		}
	}

	/// <summary>
	/// Moves the models in the current target list back through BattleModelManage; returns false
	/// only when that manager is absent.
	/// </summary>
	public bool ChangePlayerStepBack() {
		Dbg.LogBattle( "AnimationBattleEventCall::ChangePlayerStepBack" );

		// モデル管理がなかった
		if( BattleModelManage.instance == null ) {
			return false;
		}

		// 対象モデルを下げる。
		BattleModelManage.instance.ChangePlayerStepBack( getTargetList() );

		return true;
	}

	/// <summary>
	/// Takes no target list, so BattleModelManage decides which models step back in.
	/// </summary>
	public bool ChangePlayerStepIn() {
		Dbg.LogBattle( "AnimationBattleEventCall::ChangePlayerStepIn" );

		// モデル管理がなかった
		if( BattleModelManage.instance == null ) {
			return false;
		}

		// 対象モデルを戻す。
		BattleModelManage.instance.ChangePlayerStepIn();

		return true;
	}

	/// <summary>
	/// Applies placement for the value set through member_type; with no model_control, nothing
	/// happens and false is returned.
	/// </summary>
	public bool SetPlacementPosition() {
		Dbg.LogBattle( "AnimationBattleEventCall::SetPlacementPosition" );

		if( model_control == null ) {
			return false;
		}

		// 配置情報を反映
		model_control.ReflectPlacement( m_member_type );

		return true;
	}

	/// <summary>
	/// Stores the callback that ChangeNextAttack runs; a later call replaces it, and passing null
	/// disables it.
	/// </summary>
	public void SetAttackNext( Func<bool> next_function ) {
		Dbg.LogBattle( "AnimationBattleEventCall::SetAttackNext" );

		m_attack_next = next_function;
	}

	/// <summary>
	/// Runs the stored callback on every call without clearing it and returns its result; returns
	/// false when none is stored.
	/// </summary>
	public bool ChangeNextAttack() {
		Dbg.LogBattle( "AnimationBattleEventCall::ChangeNextAttack" );

		if( m_attack_next == null ) {
			return false;
		}

		return m_attack_next();
	}


	public bool ChangeCamera(string camera_string) {
		Dbg.LogBattle( "AnimationBattleEventCall::ChangeCamera: " + camera_string );

		if( BattleCameraManage.instance == null ) {
			return false;
		}

		// ファイル名分解
		float time = 0f;
		// Two forms: without a node part, the last path segment is the camera type name and
		// move_time stays 0. With one, the node part is the type name and the last segment is
		// parsed with the invariant culture as move_time, so "1.5" gives 1.5 whatever the device
		// locale.
		string name = StaticFunctionAnimationEvent.getNodeName( camera_string );
		if( string.IsNullOrEmpty( name ) ) {
			name = Path.GetFileName( camera_string );
			if( string.IsNullOrEmpty( name ) ) {
				return false;
			}
		} else {
			string file = Path.GetFileName( camera_string );
			if( !string.IsNullOrEmpty( file ) ) {
				// float.Parse throws on non-numeric text.
				time = float.Parse( file, System.Globalization.CultureInfo.InvariantCulture );
			}
		}

		// カメラの種類
		BattleCameraManage.CAMERA_TYPE type = BattleCameraManage.ConvertString2CameraType( name );
		// Animation cameras are switched by ChangeAnimationCamera, which fills the anim fields
		// that this method leaves unset.
		if( type == BattleCameraManage.CAMERA_TYPE.Animation ) {
			// アニメーションタイプはダメです!
			return false;
		}

		// カメラ切り替え
		BattleCameraManage.CameraInfo info = new BattleCameraManage.CameraInfo();
		info.type = type;
		info.move_time = time;

		return BattleCameraManage.instance.ChangeCamera( info, null );
	}

	/// <summary>
	/// Spawns one 3D effect per current target at the transform of the node named in effect_string,
	/// using the file part as the effect name.
	/// </summary>
	public bool CreateTargetEffect(string effect_string) {
		Dbg.LogBattle( "AnimationBattleEventCall::CreateTargetEffect: " + effect_string );

		if( string.IsNullOrEmpty( effect_string ) ) {
			return false;
		}
		if( BattleModelManage.instance == null ) {
			return false;
		}
		if( BattleCameraManage.instance == null ) {
			return false;
		}

		string file = StaticFunctionAnimationEvent.getFileName( effect_string );
		if( string.IsNullOrEmpty( file ) ) {
			return false;
		}
		string name = StaticFunctionAnimationEvent.getNodeName( effect_string );
		List<BATTLE5_MEMBER_TYPE> list = getTargetList();
		// With no targets the loop is skipped and true is returned. If a target has no model info,
		// the method returns false at once, but effects already started for earlier targets
		// remain.
		foreach( BATTLE5_MEMBER_TYPE type in list ) {
			BattleModelManage.ModelInfo info = BattleModelManage.instance.GetModelInfo( type );
			if( info == null ) {
				return false;
			}
			Transform trans = info.GetNodeTransform( name );
			TSingleton<EffectMgr>.Instance.create3DAsync( file, trans.position, trans.rotation, null, 0f, null );
		}

		return true;
	}

	/// <summary>
	/// Spawns a single 2D effect over the top target only. That target's world position from
	/// BattleParamMgr member data is converted to NGUI screen space with the battle camera, and the
	/// effect is placed there at the left-top anchor.
	/// </summary>
	public bool CreateTargetEffect2D(string effect_string) {
		Dbg.LogBattle( "AnimationBattleEventCall::CreateTargetEffect2D: " + effect_string );

		if( string.IsNullOrEmpty( effect_string ) ) {
			return false;
		}
		if( BattleModelManage.instance == null ) {
			return false;
		}
		if( BattleCameraManage.instance == null ) {
			return false;
		}

		string file = StaticFunctionAnimationEvent.getFileName( effect_string );
		if( string.IsNullOrEmpty( file ) ) {
			return false;
		}

		BATTLE5_MEMBER_TYPE top_type = getTargetTop();
		if( top_type == BATTLE5_MEMBER_TYPE.NONE ) {
			return false;
		}

		// A missing BattleParamMgr, member data or target transform each ends in false with no
		// effect created.
		Transform trans = null;
		if( TSingleton<BattleParamMgr>.getInstance != null ) {
			MemberData data = TSingleton<BattleParamMgr>.getInstance.getMemberData( top_type );
			trans = ( data == null ) ? null : data.target_transfrom;
		}
		if( trans == null ) {
			return false;
		}

		Vector3 pos = Global.convPos3DToNGUIScreen( BattleCameraManage.instance.getCameraScript, trans.position );
		
		TSingleton<EffectMgr>.Instance.create2DAsync( file, pos, Quaternion.identity, Global.ANCHOR.LT, Global.LAYER.N, 0f, null );

		return true;
	}

	/// <summary>
	/// Spawns one 2D effect per DMG result group at the screen position of the member it hits, with
	/// the file name adjusted for each group's attribute.
	/// </summary>
	public bool CreateDamageEffect2D( string effect_string ) {
		Dbg.LogBattle( "AnimationBattleEventCall::CreateDamageEffect2D: " + effect_string );

		if( string.IsNullOrEmpty( effect_string ) ) {
			return false;
		}
		if( BattleModelManage.instance == null ) {
			return false;
		}
		if( BattleCameraManage.instance == null ) {
			return false;
		}

		string file = StaticFunctionAnimationEvent.getFileName( effect_string );
		if( string.IsNullOrEmpty( file ) ) {
			return false;
		}

		List<ResultCmdGroup> list = TSingleton<BattleDamageMgr>.getInstance.getResultCmdGroupList( BATTLE5_RESULT_CMD.DMG );
		for( int i = 0; i < list.Count; ++i ) {
			ResultCmdGroup cmd_group = list[i];
			// In each group's front command, args[0] is read as the member type and args[5] as the
			// attribute.
			BATTLE5_MEMBER_TYPE member_type = ( BATTLE5_MEMBER_TYPE )cmd_group.front.args[ 0 ];
			ATTR attr = ( ATTR )cmd_group.front.args[ 5 ];

			Transform trans = null;
			// file_work restarts from the unconverted name on every pass, so one group's attribute
			// conversion does not carry into the next.
			string file_work = file;
			if( TSingleton<BattleParamMgr>.getInstance != null ) {
				MemberData data = TSingleton<BattleParamMgr>.getInstance.getMemberData( member_type );
				trans = ( data == null ) ? null : data.target_transfrom;
			}
			// A member without a target transform ends the whole method with false; later groups
			// get no effect, while effects already requested stay.
			if( trans == null ) {
				return false;
			}

			Vector3 pos = Global.convPos3DToNGUIScreen( BattleCameraManage.instance.getCameraScript, trans.position );
			file_work = StaticFunctionAnimationEvent.cnvFileName( file_work, attr );

			Dbg.LogBattle( "AnimationBattleEventCall::CreateDamageEffect2D: " + i + " " + file_work );
			TSingleton<EffectMgr>.Instance.create2DAsync( file_work, pos, Quaternion.identity, Global.ANCHOR.LT, Global.LAYER.N, 0f, null );
		}

		return true;
	}

	/// <summary>
	/// Expects "power/time": the last path segment is the duration and the directory part is the
	/// strength, so "0.5/2" passes power 0.5 and time 2 to ChangeShake. Both parts are parsed with
	/// the invariant culture, and either one being empty returns false.
	/// </summary>
	public bool CameraShake( string shake_string ) {
		Dbg.LogBattle( "AnimationBattleEventCall::CameraShake: " + shake_string );

		if( string.IsNullOrEmpty( shake_string ) ) {
			return false;
		}
		if( camera_shake == null ) {
			return false;
		}
		string time = Path.GetFileName( shake_string );
		string shake_power = Path.GetDirectoryName( shake_string );
		if( string.IsNullOrEmpty( time ) || string.IsNullOrEmpty( shake_power ) ) {
			return false;
		}
		camera_shake.ChangeShake( float.Parse( shake_power, System.Globalization.CultureInfo.InvariantCulture ), float.Parse( time, System.Globalization.CultureInfo.InvariantCulture ) );

		return true;
	}

	/// <summary>
	/// Reads "event/anim/parent": for "ev/atk/root" the parent is "root", anim is "atk" and event
	/// anim is "ev". A non-empty m_action_tag such as "T" turns these into "T_atk" and "T_ev". An
	/// empty event part stays empty and unprefixed, and a missing anim part returns false.
	/// </summary>
	public bool ChangeAnimationCamera(string camera_string) {
		Dbg.LogBattle( "AnimationBattleEventCall::ChangeAnimationCamera: " + camera_string );

		if( string.IsNullOrEmpty( camera_string ) ) {
			return false;
		}
		if( BattleCameraManage.instance == null ) {
			return false;
		}

		string name = Path.GetFileName( camera_string );
		string anim = Path.GetDirectoryName( camera_string );
		string anim_name = Path.GetFileName( anim );
		if( string.IsNullOrEmpty( anim_name ) ) {
			return false;
		}
		string anim_event_name = Path.GetDirectoryName( anim );

		if( !string.IsNullOrEmpty( m_action_tag ) ) {
			anim_name = m_action_tag + "_" + anim_name;
			if( !string.IsNullOrEmpty( anim_event_name ) ) {
				anim_event_name = m_action_tag + "_" + anim_event_name;
			}
		}

		BattleCameraManage.CameraInfo info = new BattleCameraManage.CameraInfo();
		info.type = BattleCameraManage.CAMERA_TYPE.Animation;
		info.parent = BattleCameraManage.ConvertString2CameraParent( name );
		info.anim = anim_name;
		info.event_anim = anim_event_name;
		// The switch happens in this callback once ReadyChangeCamera is done, so returning true
		// only means preparation was requested; info is captured by the lambda.
		BattleCameraManage.instance.ReadyChangeCamera( info, () => {
			BattleCameraManage.instance.ChangeCamera( info, null );
		});

		return true;
	}

	/// <summary>
	/// Turns this model to face the top target over rotate_sec, on the horizontal plane only.
	/// </summary>
	public bool RotateTarget( float rotate_sec ) {
		Dbg.LogBattle( "AnimationBattleEventCall::RotateTarget: " + rotate_sec );

		if( rotate_control == null ) {
			return false;
		}

		BATTLE5_MEMBER_TYPE target_type = getTargetTop();
		if( target_type == BATTLE5_MEMBER_TYPE.NONE ) {
			return false;
		}
		BattleModelManage.ModelInfo info = BattleModelManage.instance.GetModelInfo( target_type );
		if( info == null ) {
			return false;
		}

		// Height is dropped so the model only yaws. For example, self at (0,0,0) and target at
		// (3,5,4) give (3,0,4), length 5, normalized to (0.6,0,0.8). A target straight above or
		// below gives length 0 and returns false, since LookRotation would have no direction.
		Vector3 vec = info.GetPosition() - gameObject.transform.position;
		vec.y = 0f;
		if( vec.magnitude <= 0f ) {
			return false;
		}
		vec.Normalize();

		rotate_control.ChangeRotate( Quaternion.LookRotation( vec ), rotate_sec );

		return true;
	}

	public bool RotateFront( float rotate_sec ) {
		Dbg.LogBattle( "AnimationBattleEventCall::RotateFront: " + rotate_sec );
		if( rotate_control == null ) {
			return false;
		}

		rotate_control.ChangeRotateFront( rotate_sec );
		return true;
	}


	///--- エフェクト群のロード完了までにスキップした or 連続再生してスキップした
	/// アニメーションを終わらせるためのイベント
	private void OmitStart() {
	}

	/// <summary>
	/// Acts only while BattleActionMgr reports omit play and its continuous play index is still
	/// below the play count. This one triggers the random skip end on the model, and OmitEndE below
	/// triggers the plain skip end. Being private does not stop Unity animation events from calling
	/// these by name.
	/// </summary>
	private void OmitEndS() {
		if( TSingleton<BattleActionMgr>.getInstance.mp_omit_play && TSingleton<BattleActionMgr>.getInstance.mp_continuous_play_idx < TSingleton<BattleActionMgr>.getInstance.mp_continuous_play_num )
		{
			if( model_control != null ) {
				model_control.OnEventAnimationSkipRandomEnd();
			}
		}
	}

	private void OmitEndE() {
		if( TSingleton<BattleActionMgr>.getInstance.mp_omit_play && TSingleton<BattleActionMgr>.getInstance.mp_continuous_play_idx < TSingleton<BattleActionMgr>.getInstance.mp_continuous_play_num )
		{
			if( model_control != null ) {
				model_control.OnEventAnimationSkipEnd();
			}
		}
	}


	///------------------------------------------
	// ターゲット取得
	//------------------------------------------
	private BATTLE5_MEMBER_TYPE getTargetTop() {
		// Falls back to NONE when no BattleDamageMgr exists, which callers treat as having no
		// target.
		if( TSingleton<BattleDamageMgr>.getInstance != null ) {
			return TSingleton<BattleDamageMgr>.getInstance.getTargetTop();
		}
		return BATTLE5_MEMBER_TYPE.NONE;
	}

	/// <summary>
	/// Returns a new empty list when no BattleDamageMgr exists, so loops over targets run zero
	/// times.
	/// </summary>
	private List<BATTLE5_MEMBER_TYPE> getTargetList() {
		if( TSingleton<BattleDamageMgr>.getInstance != null ) {
			return TSingleton<BattleDamageMgr>.getInstance.getTargetList();
		}
		return new List<BATTLE5_MEMBER_TYPE>();
	}
}

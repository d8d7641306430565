/*
 * Drives the battle's main camera. Setting finds the object tagged MainCamera, gives it an
 * Animation component and reparents it under a new "Camera Root" object, which carries a second
 * Animation for event clips and an event-call component. Camera behaviour is handed to
 * BattleCameraBase objects stored in an array indexed by CAMERA_MODE. ChangeCamera picks the mode
 * from a CameraInfo, and Update runs that mode's Exec each frame. Clips are loaded asynchronously
 * by name through the Loader service, registered under their full name, and then played by that
 * name. One pending end callback fires when the camera animation stops, is stopped, or is
 * cross-faded away.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;
using System.Runtime.InteropServices;

namespace battle
{
	public class BattleCameraManage : BattleManageBase<BattleCameraManage>
	{
		/// <summary>
		/// Normal and Animation index m_cameraList. None is both the array length and the "no mode
		/// active" value, which GetCameraBase treats as out of range.
		/// </summary>
		public enum CAMERA_MODE
		{
			Normal,
			Animation,

			None
		}

		public enum CAMERA_TYPE
		{
			All,
			Target,
			Select,
			Back,
			Room,
			Matching,
			Player,
			Animation
		}

		/// <summary>
		/// Describes one requested camera change. anim and event_anim are clip names in the form
		/// parsed by _ReadyModelAnimClip.
		/// </summary>
		public class CameraInfo
		{
			public CAMERA_TYPE type;
			public string anim;
			public string event_anim;
			public float move_time;
			public CAMERA_PARENT parent;

			public CameraInfo()
			{
				this.type = CAMERA_TYPE.All;
				this.anim = string.Empty;
				this.event_anim = string.Empty;
				this.move_time = 0.1f;
				this.parent = CAMERA_PARENT.Root;
			}

			public CameraInfo( CameraInfo info )
			{
				this.type = info.type;
				this.anim = info.anim;
				this.event_anim = info.event_anim;
				this.move_time = info.move_time;
				this.parent = info.parent;
			}

			/// <summary>
			/// Resets to a Target camera with no clips and zero move time.
			/// </summary>
			public void Settings2D()
			{
				this.type = CAMERA_TYPE.Target;
				this.anim = string.Empty;
				this.event_anim = string.Empty;
				this.move_time = 0f;
				this.parent = CAMERA_PARENT.Root;
			}
		}

		/// <summary>
		/// Set by ChangeMode to the type of the last CameraInfo applied, even when the mode itself
		/// does not change.
		/// </summary>
		public CAMERA_TYPE cameraType;

		private CAMERA_MODE cameraMode;
		private BattleCameraBase[] m_cameraList;

		public BattleCameraManage() : base()
		{
		}

		/// <summary>
		/// Creates the array lazily, with length None. AddCameraMode goes through this getter, but
		/// GetCameraBase reads the field directly, so lookups made before any mode is added return
		/// null.
		/// </summary>
		private BattleCameraBase[] cameraList
		{
			get
			{
				if ( m_cameraList == null )
				{
					m_cameraList = new BattleCameraBase[(int)CAMERA_MODE.None];

					for ( int i = 0; i < (int)CAMERA_MODE.None; ++i )
					{
						m_cameraList[i] = null;
					}
				}

				return m_cameraList;
			}
		}

		/// <summary>
		/// Name of the last clip started by ChangeAnimation. Its presence decides between CrossFade
		/// and Play.
		/// </summary>
		private string now_anim;

		private System.Action end_callback;

		public System.Action set_end_callback
		{
			set { this.end_callback = value; }
		}

		private UnityEngine.GameObject m_cameraObject;
		private UnityEngine.Animation m_cameraAnimation;

		private UnityEngine.GameObject m_cameraRoot;
		private UnityEngine.Animation m_eventAnimation;
		private AnimationBattleEventCall m_battleEventCall;

		public UnityEngine.GameObject getCameraObject
		{
			get { return m_cameraObject; }
		}
		/// <summary>
		/// Forwarded to the event-call component on the camera root. Ignored until SettingCamera
		/// has created it.
		/// </summary>
		public string setActionTag
		{
			set
			{
				if( m_battleEventCall != null )
				{
					m_battleEventCall.action_tag = value;
				}
			}
		}

		private UnityEngine.Camera m_cameraScript;
		
		public UnityEngine.Camera getCameraScript
		{
			get
			{
				if ( m_cameraScript == null &&
				     getCameraObject != null )
				{
					m_cameraScript = m_cameraObject.GetComponent <UnityEngine.Camera>();
				}

				return m_cameraScript;
			}
		}

		private CameraFOVConvertAspect m_fovConvertAspect;

		/// <summary>
		/// Adds CameraFOVConvertAspect when the camera object lacks it, so field_of_view normally
		/// goes through that component.
		/// </summary>
		public CameraFOVConvertAspect getFOVConvertAspect
		{
			get
			{
				if ( m_fovConvertAspect == null &&
				     getCameraObject != null )
				{
					m_fovConvertAspect = m_cameraObject.GetComponent <CameraFOVConvertAspect>();
					if( m_fovConvertAspect == null )
					{
						m_fovConvertAspect = m_cameraObject.AddComponent <CameraFOVConvertAspect>();
					}
				}

				return m_fovConvertAspect;
			}
		}

		/// <summary>
		/// Returns 0 and ignores writes while there is no camera object.
		/// </summary>
		public float field_of_view
		{
			get {
				if (getFOVConvertAspect != null) {
					return m_fovConvertAspect.field_of_view;
				} else if( getCameraScript != null ) {
					return m_cameraScript.fieldOfView;
				} else {
					return 0.0f;
				}
			}
			set {
				if (getFOVConvertAspect != null) {
					m_fovConvertAspect.SetFieldOfView(value);
				} else if( getCameraScript != null ) {
					m_cameraScript.fieldOfView = value;
				}
			}
		}

		public float near_clip
		{
			get {
				if( getCameraScript != null ) {
					return m_cameraScript.nearClipPlane;
				} else {
					return 0.0f;
				}
			}
			set {
				if( getCameraScript != null ) {
					m_cameraScript.nearClipPlane = value;
				}
			}
		}

		/// <summary>
		/// Casts each index to CAMERA_PARENT, so it assumes the values run 0..n-1. An unknown
		/// string falls back to Root, and a null command throws.
		/// </summary>
		static public CAMERA_PARENT ConvertString2CameraParent(string command)
		{
			for( int i = 0; i < Enum.GetNames( typeof(CAMERA_PARENT) ).Length; ++i )
			{
				CAMERA_PARENT cp = (CAMERA_PARENT)i;

				if( command.CompareTo( cp.ToString() ) == 0 )
				{
					return cp;
				}
			}

			return CAMERA_PARENT.Root;
		}

		/// <summary>
		/// Loops only over All..Player (0–6). For example "Room" returns Room, while any unmatched
		/// string, including "Animation", returns Animation.
		/// </summary>
		static public CAMERA_TYPE ConvertString2CameraType(string command)
		{
			for( int i = 0; i < (int)CAMERA_TYPE.Animation; ++i )
			{
				CAMERA_TYPE cp = (CAMERA_TYPE)i;

				if( command.CompareTo( cp.ToString() ) == 0 )
				{
					return cp;
				}
			}

			return CAMERA_TYPE.Animation;
		}


		/// <summary>
		/// Returns false when no MainCamera-tagged object with a Camera exists.
		/// </summary>
		public bool Setting()
		{
			if( !SettingCamera() ) return false;

			return true;
		}

        /// <summary>
        /// Must run before ChangeCamera has any effect. Without it GetCameraBase returns null and
        /// ChangeMode only records the mode and type.
        /// </summary>
        public void SettingCameraMode()
		{
			AddCameraMode( CAMERA_MODE.Normal,			new BattleCameraNormal() );
			AddCameraMode( CAMERA_MODE.Animation,		new BattleCameraAnimation() );
		}

		/// <summary>
		/// SettingCamera fills this with the camera's original parent and world pose before it
		/// reparents the camera.
		/// </summary>
		private struct BackupCameraInfo
		{
			public Transform parent;
			public Vector3 position;
			public Quaternion rotation;
		}

		private BackupCameraInfo backupCameraInfo;
		/// <summary>
		/// Loads the camera clip first and the event clip inside its callback. The caller's
		/// callback therefore runs once, after both attempts, whether or not either clip was found.
		/// </summary>
		public void ReadyChangeCamera( CameraInfo info, System.Action callback )
		{
			_ReadyModelAnimClip( info.anim, false, () =>
			{
				this._ReadyModelAnimClip( info.event_anim, true, callback );
			} );
		}
		
		/// <summary>
		/// Example: "pc001_a_win_loop" gives model_name "pc001_a", anim_name "win_loop" and the
		/// path "01_Character_Assets/player/pc001_a/camera/win_loop". A name with fewer than three
		/// parts, including an empty one, calls back at once. Names starting with 'e' use the first
		/// 7 characters of model_name as the folder, so model_name must be at least that long.
		/// </summary>
		protected void _ReadyModelAnimClip( string clip_name, bool Is_Event, System.Action callback )
		{
			string[] split = clip_name.Split('_');
			if( split.Length < 3 ) { callback(); return; }
			
			string model_name = split[0]+"_"+split[1];
			string anim_name = string.Empty;
			for( int i = 2; i < split.Length; ++i )
			{
				if( i != 2 ) anim_name += "_";
				
				anim_name += split[i];
			}
			
			string full_path = "01_Character_Assets/";
			if( clip_name[0] == 'e' )
			{
				full_path += "enemy/";
				
				for( int i = 0; i < 7; ++i )
				{
					full_path += model_name[i];
				}
			}
			else
			{
				full_path += "player/"+model_name;
			}
			
			if( Is_Event )
			{
				full_path += "/camera_event/";
			}
			else
			{
				full_path += "/camera/";
			}
			
			full_path += anim_name;

			// The clip is registered under the full clip_name, not anim_name. The callback runs
			// even when the loaded object is not an AnimationClip.
			ServiceLocator<Loader>
				.getInstance
				.getFile
				(AssetBundleDef.RESOURCE_TYPE.Model,
					model_name, 
					anim_name,
			         full_path,
			         delegate( UnityEngine.Object obj, string list_path )
			{
				UnityEngine.AnimationClip clip = obj as UnityEngine.AnimationClip;
				
				if( clip != null )
				{
					if( Is_Event )
					{
						this.SetEventAnimation( clip_name, clip );
					}
					else
					{
						this.SetAnimation( clip_name, clip );
					}
				}
				
				callback();
			}, false );
		}

        /// <summary>
        /// Returns true only when the Animation mode was chosen. Every other type goes to Normal
        /// mode.
        /// </summary>
        public bool ChangeCamera(CameraInfo info, System.Action callback = null)
		{
			switch( info.type )
			{
			case CAMERA_TYPE.Animation:
				ChangeMode( CAMERA_MODE.Animation, info, callback );
				return true;
			}

			ChangeMode( CAMERA_MODE.Normal, info, callback );
			return false;
		}

		/// <summary>
		/// True when no mode is active or the active mode has no registered camera.
		/// </summary>
		public bool IsDone()
		{
			var base_camera = GetCameraBase( cameraMode );

			return ( base_camera == null ||
					 base_camera.IsDone() );
		}


		/// <summary>
		/// Keeps any clip already registered under the same name and still returns true. Needs
		/// SettingCamera to have run.
		/// </summary>
		public bool SetAnimation( string name, AnimationClip clip )
		{
			if( clip == null ) return false;
			if( m_cameraAnimation == null ) return false;
			if( string.IsNullOrEmpty( name ) ) return false;
			
			if( m_cameraAnimation.GetClip( name ) == null )
			{
				m_cameraAnimation.AddClip( clip, name );
			}

			return true;
		}

		public bool ChangeAnimation( string anim_name )
		{
			return ChangeAnimation( anim_name, null );
		}

		/// <summary>
		/// When now_anim's clip is registered, the pending end callback fires first and the new
		/// clip cross-fades in. Otherwise it plays directly, and if that fails it returns false,
		/// leaving now_anim and the old callback untouched. The new callback is stored only after
		/// the old one has fired.
		/// </summary>
		public bool ChangeAnimation( string anim_name, System.Action callback )
		{
			if( m_cameraAnimation == null ) return false;
			if( string.IsNullOrEmpty( anim_name ) ) return false;

			var clip = m_cameraAnimation.GetClip( now_anim );
			if( clip != null )
			{
				CalcEndCallback();

				m_cameraAnimation.CrossFade( anim_name );
			}
			else if( !m_cameraAnimation.Play( anim_name ) )
			{
				return false;
			}

			end_callback = callback;
			now_anim = anim_name;

			return true;
		}

		public bool IsPlayAnimation()
		{
			return( m_cameraAnimation != null &&
					m_cameraAnimation.isPlaying );
		}


		public bool SetEventAnimation( string name, AnimationClip clip )
		{
			if( clip == null ) return false;
			if( m_eventAnimation == null ) return false;
			if( string.IsNullOrEmpty( name ) ) return false;
			
			if( m_eventAnimation.GetClip( name ) == null )
			{
				m_eventAnimation.AddClip( clip, name );
			}
			
			return true;
		}

		/// <summary>
		/// Stop then Play restarts the clip even if it is already playing. Play's result is
		/// ignored, so this returns true even for a missing clip.
		/// </summary>
		public bool ChangeEventAnimation( string name )
        {
            if (m_eventAnimation == null) return false;
			if( string.IsNullOrEmpty( name ) ) return false;

			m_eventAnimation.Stop();
			m_eventAnimation.Play( name );
			
			return true;
		}


		/// <summary>
		/// Fires the pending end callback only when a camera Animation exists.
		/// </summary>
		public void StopAnimation()
		{
			if( m_eventAnimation != null )
			{
				m_eventAnimation.Stop();
			}

			if( m_cameraAnimation != null )
			{
				m_cameraAnimation.Stop();

				CalcEndCallback();
			}
		}

		/// <summary>
		/// Drops the pending callback without invoking it.
		/// </summary>
		public void CancelEndCallback()
		{
			end_callback = null;
		}


		#region

		/// <summary>
		/// Root means this manager, Enemy means the ENEMY1 model, and Player means the member
		/// BattleActionMgr reports as acting. If the target is unavailable it returns false and
		/// keeps the current parent. The local pose is reset only when the parent actually changes.
		/// </summary>
		public bool ChangeCameraParent( CAMERA_PARENT type )
		{
			if( m_cameraRoot == null ) return false;
			
			Transform parent = null;

			switch( type )
			{
			case CAMERA_PARENT.Root:
				parent = this.transform;
				break;
			case CAMERA_PARENT.Enemy:
				if( BattleModelManage.instance != null )
				{
					var	info = BattleModelManage.instance.GetModelInfo( BATTLE5_MEMBER_TYPE.ENEMY1 );
					if( info != null )
					{
						parent = info.transform;
					}
				}
				break;
			case CAMERA_PARENT.Player:
				if( BattleModelManage.instance != null &&
					TSingleton<BattleActionMgr>.getInstance.mp_action_member_type != BATTLE5_MEMBER_TYPE.NONE )
				{
					var	info = BattleModelManage.instance.GetModelInfo(
						TSingleton<BattleActionMgr>.getInstance.mp_action_member_type
					);
					
					if( info != null )
					{
						parent = info.transform;
					}
				}
				break;
			}
			
			if( parent == null ) return false;

			if( m_cameraRoot.transform.parent != parent )
			{
				m_cameraRoot.transform.parent = parent;
				m_cameraRoot.transform.localPosition = Vector3.zero;
				m_cameraRoot.transform.localRotation = Quaternion.identity;
			}

			return true;
		}
		
		/// <summary>
		/// The pose is backed up before reparenting, so the original values are kept. Afterwards
		/// the camera sits at the root's origin and the root sits at this manager's origin. Each
		/// call adds another Animation component and another root.
		/// </summary>
		private bool SettingCamera()
		{
			var go = GameObject.FindGameObjectWithTag( "MainCamera" );
			if( go == null ) return false;

			var camera = go.GetComponent<Camera>();
			if( camera == null ) return false;

			m_cameraObject = camera.gameObject;
			m_cameraAnimation = m_cameraObject.AddComponent<UnityEngine.Animation>();

			backupCameraInfo.parent = m_cameraObject.transform.parent;
			backupCameraInfo.position = m_cameraObject.transform.position;
			backupCameraInfo.rotation = m_cameraObject.transform.rotation;

			m_cameraRoot = new GameObject();
			m_cameraRoot.name = "Camera Root";

			m_eventAnimation = m_cameraRoot.AddComponent<UnityEngine.Animation>();
			m_battleEventCall = m_cameraRoot.AddComponent<AnimationBattleEventCall>();

			m_cameraRoot.transform.parent = this.transform;
			m_cameraRoot.transform.localPosition = Vector3.zero;
			m_cameraRoot.transform.localRotation = Quaternion.identity;
			m_cameraRoot.transform.localScale = Vector3.one;

			m_cameraObject.transform.parent = m_cameraRoot.transform;
			m_cameraObject.transform.localPosition = Vector3.zero;
			m_cameraObject.transform.localRotation = Quaternion.identity;

			return true;
		}
		
		/// <summary>
		/// Exits the active mode without restoring it, then drops the references. The GameObjects
		/// themselves are not destroyed.
		/// </summary>
		private void DisableCameraSetting()
		{
			var base_camera = GetCameraBase( cameraMode );
			if( base_camera != null )
			{
				base_camera.Exit(false);
			}

			m_cameraList = null;
			m_cameraObject = null;
			m_cameraAnimation = null;
			m_eventAnimation = null;
			m_cameraRoot = null;
		}

		/// <summary>
		/// A later registration for the same mode replaces the earlier one.
		/// </summary>
		private bool AddCameraMode( CAMERA_MODE mode, BattleCameraBase camera_base )
		{
			if( mode >= CAMERA_MODE.None )		return false;
			if( camera_base == null )			return false;

			if(		cameraList != null &&
			   		mode < CAMERA_MODE.None )
			{
				m_cameraList[(int)mode] = camera_base;
			}

			return true;
		}

		/// <summary>
		/// Runs a full Exit/Init when the mode changes, and also while in Animation mode, so
		/// Animation→Animation calls Exit(true) then Init again. Normal→Normal only swaps the info
		/// and callback, with no Init.
		/// </summary>
		private void ChangeMode( CAMERA_MODE mode, CameraInfo info, System.Action callback )
		{
			BattleCameraBase	base_camera = null;

			if( cameraMode == CAMERA_MODE.Animation ||
				cameraMode != mode )
			{
				base_camera = GetCameraBase( cameraMode );
				if( base_camera != null )
				{
					base_camera.Exit( cameraMode == mode );
				}

				cameraMode = mode;
				cameraType = info.type;
				
				base_camera = GetCameraBase( cameraMode );
				if( base_camera != null )
				{
					base_camera.SetCameraInfo( info );
					base_camera.SetEndCallback( callback );
					base_camera.Init();
				}
			}
			else
			{
				base_camera = GetCameraBase( cameraMode );
				if( base_camera != null )
				{
					base_camera.SetCameraInfo( info );
					base_camera.SetEndCallback( callback );
				}

				cameraType = info.type;
			}
		}
		
		private UnityEngine.AnimationClip GetNowClip()
		{
			if( m_cameraAnimation == null ) return null;
			if( string.IsNullOrEmpty( now_anim ) ) return null;

			return m_cameraAnimation.GetClip( now_anim );
		}
		
		/// <summary>
		/// Clears the field before invoking, so a callback that sets a new end callback keeps it.
		/// </summary>
		private void CalcEndCallback()
		{
			if( end_callback != null )
			{
				var callback = end_callback;
				end_callback = null;

				callback();
			}
		}

		private BattleCameraBase GetCameraBase( CAMERA_MODE mode )
		{
			if( m_cameraList != null &&
				mode < CAMERA_MODE.None )
			{
				return m_cameraList[(int)mode];
			}

			return null;
		}


		#endregion

		
		#region

		/// <summary>
		/// With the mode at None, Update does nothing until ChangeCamera runs.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			m_cameraList = null;

			cameraMode = CAMERA_MODE.None;
			m_battleEventCall = null;
		}


		/// <summary>
		/// isPlaying is false whenever nothing is playing, so a callback set without starting a
		/// clip fires on the next frame.
		/// </summary>
		private void Update()
		{
			var base_camera = GetCameraBase( cameraMode );
			if( base_camera != null )
			{
				base_camera.Exec();
			}

			if( end_callback != null &&
				m_cameraAnimation != null &&
				!m_cameraAnimation.isPlaying )
			{
				CalcEndCallback();
			}
		}
		
		protected override void OnDestroy()
		{
			base.OnDestroy();

			DisableCameraSetting();
		}


		#endregion
	}
}

/*
 * Drives a frame-based visual effect as a Unity component. On Start it initializes from binary or
 * script data through virtual hooks. It then either passes a ResourceLoadWork to a manager
 * delegate and waits for ResourceLoadComplete, or initializes its plugs at once. Each LateUpdate
 * it holds its position, rotation or scale against the parent according to the extend flags. It
 * then turns elapsed time into frames, advances, clamps or wraps the current frame, and updates
 * the plugs once per chosen camera. Static delegates on zenderiaFXManager can veto destruction,
 * observe init and destroy, and supply resources.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using UnityEngine;

namespace weltador {
    /// <summary>
    /// All fields share storage, so writing one and reading another reinterprets the same bits; b0
    /// to b3 address the four bytes individually, in the platform's byte order.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct zenderiaBitKeep {
        [FieldOffset(0)] public short s;
        [FieldOffset(0)] public ushort us;
        [FieldOffset(0)] public int i;
        [FieldOffset(0)] public uint ui;
        [FieldOffset(0)] public float f;
        [FieldOffset(0)] public byte b0;
        [FieldOffset(1)] public byte b1;
        [FieldOffset(2)] public byte b2;
        [FieldOffset(3)] public byte b3;
        public static zenderiaBitKeep instance;
    }
    public abstract class zenderiaFX : MonoBehaviour {
        public Transform _transform { get; private set; }

        /// <summary>
        /// Handed to ResourceLoadDelegate; textures is sized to GetTextureNames when there are
        /// names and stays null otherwise, and fx is cleared on completion or destroy so a loader
        /// still holding the work sees null.
        /// </summary>
        public class ResourceLoadWork {
            public zenderiaFX fx;
            public Texture[] textures;
            public object user_data;
        }
        public ResourceLoadWork GetResourceLoadWork() {
            return m_res_load_work;
        }
        /// <summary>
        /// True from the moment InitFx hands work to the loader until ResourceLoadComplete or
        /// destroy; LateUpdate does nothing in that span.
        /// </summary>
        public bool IsLoading() {
            return m_res_load_work != null;
        }
        /// <summary>
        /// The loader calls this when finished; plug initialization was deferred to here, and
        /// calling it again afterwards does nothing.
        /// </summary>
        public void ResourceLoadComplete() {
            if( m_res_load_work != null ) {
                InitPlugs();
                m_res_load_work.fx = null;
                m_res_load_work = null;
            }
        }

        #region Name
        /// <summary>
        /// Object, shader and texture names are parallel arrays indexed alike; SetResName depends
        /// on that pairing.
        /// </summary>
        public virtual string[] GetObjectNames() { return null; }
        public virtual string[] GetShaderNames() { return null; }
        public virtual string[] GetTextureNames() { return null; }
        public virtual zenderiaFXSoundInfo[] GetSoundInfos() { return null; }
        public virtual uint GetStamp() { return 0; }
        public virtual string GetName() { return ""; }
        #endregion
        #region General
        /// <summary>
        /// Any nonzero value makes elapsed frames zero, but plugs are still updated each frame.
        /// </summary>
        public int StopFlags = 0;
        public int InvisibleFlags;
        public bool IsEnd() { return m_play_end; }
        public float GetEndFrame() { return m_end_frame; }
        public float GetCurFrame() { return m_cur_frame; }
        public bool IsLoop() { return m_loop; }
        public float GetLoopTopFrame() { return m_loop_top_frame; }
        public float GetLoopLastFrame() { return m_loop_last_frame; }
        public bool IsCull() { return m_cull; }
        public zenderiaXorShift GetRand() { return m_rand; }
        /// <summary>
        /// Counts down by delta time scaled by both play rates, before the conversion to frames;
        /// while nonzero, UpdateFx returns before touching the frame or the plugs.
        /// </summary>
        public float Wait = 0;
        public bool AutoDelete = false;
        /// <summary>
        /// Lets a looping effect run on to its end frame instead of wrapping.
        /// </summary>
        public bool LoopEnd = false;
        public float ViewShift = 0;
        public bool UseRealTime = false;
        #endregion
        #region extend info
        public Camera[] Cameras = null;
        /// <summary>
        /// Read as pairs of object name then replacement name; a trailing odd entry is ignored.
        /// </summary>
        public string[] ReplaceShaderNames = null;
        public string[] ReplaceTextureNames = null;
        /// <summary>
        /// Consumed by the next UpdateFx, which re-inits plugs and restarts from frame zero.
        /// </summary>
        public bool Reset = false;
        public string BinaryName;
        public TextAsset BinaryData = null;
        /// <summary>
        /// Both are recomputed for each camera in UpdatePlugs.
        /// </summary>
        [HideInInspector] public Vector3 add_view_shift;
        [HideInInspector] public Vector3 draw_view_shift;
        #endregion
        #region Util
        public zenderiaFXPlug[] GetPlugs() { return m_plugs; }
        public void DestroyImmediate() { DestroyImmediate(gameObject); }
        /// <summary>
        /// QueryDestroyFxDelegate can veto by returning false, in which case the object survives.
        /// </summary>
        public void Destroy() {
            if( zenderiaFXManager.QueryDestroyFxDelegate != null ) {
                if( !zenderiaFXManager.QueryDestroyFxDelegate( this ) ) return;
            }
            DestroyImmediate();
        }
        /// <summary>
        /// Keeps the effect in at most one list at a time; OnDestroy removes it again.
        /// </summary>
        public void AddList( List<zenderiaFX> list ) {
            RemoveList();
            m_fx_list = list;
            if( list != null ) list.Add( this );
        }
        public void RemoveList() {
            if( m_fx_list != null ) {
                m_fx_list.Remove( this );
                m_fx_list = null;
            }
        }
        /// <summary>
        /// The default of -1 means no override, so the value set through m_render_queue is used.
        /// </summary>
        public int GetRenderQueue() {
            if( ChangeRenderQueue > -1 ) return ChangeRenderQueue;
            return m_render_queue;
        }
        /// <summary>
        /// Captures the reference pose LateUpdate restores. With m_extend_pos the position is
        /// stored as a world offset from the parent, so a parent is required then.
        /// </summary>
        public void UpdateExtendInfo() {
            if( m_extend_pos ) m_init_pos = ( _transform.position - transform.parent.transform.position );
            else m_init_pos = _transform.position;
            if( !m_extend_rot ) m_init_rot = _transform.rotation;
            else m_init_rot = Quaternion.identity;
            m_init_scale = _transform.localScale;
            m_update_extend_info = false;
        }
        public void SetShaderName( string object_name, string new_shader_name ) {
            SetResName( GetObjectNames(), GetShaderNames(), object_name, new_shader_name );
        }
        public void SetTextureName( string object_name, string new_texture_name ) {
            SetResName( GetObjectNames(), GetTextureNames(), object_name, new_texture_name );
        }
        #endregion
        #region Static
        public static CallbackFunction OnDrawGizmosDelegate;
        public static CallbackFunction OnEnableDelegate;
        public static CallbackFunction OnDisableDelegate;
        public static CallbackFunction OnEditorUpdateDelegate;

        public static bool IsInitForCollectInformation { get; private set; }
        /// <summary>
        /// Runs InitFx with the static flag set, so the init hooks skip their work and no sin/cos
        /// setup, logging, resource load or plug init happens; BinaryName and BinaryData are
        /// restored because InitFx may overwrite them.
        /// </summary>
        public void InitForCollectInformation() {
            IsInitForCollectInformation = true;
            var tmp_bin_name = BinaryName;
            var tmp_bin_data = BinaryData;
            InitFx();
            BinaryName = tmp_bin_name;
            BinaryData = tmp_bin_data;
            IsInitForCollectInformation = false;
        }
        #endregion
        #region OVERRIDE
        protected zenderiaFX() { }
        /// <summary>
        /// Every entry whose object name matches gets the new name, so res_names must be at least
        /// as long as object_names.
        /// </summary>
        private void SetResName( string[] object_names, string[] res_names, string object_name, string new_res_name ) {
            if( object_names == null ) return;
            if( res_names == null ) return;
            for( int i = 0, ie = object_names.Length; i < ie; ++i ) {
                if( object_names[i].Equals( object_name ) ) res_names[i] = new_res_name;
            }
        }
        /// <summary>
        /// Used with m_plug_end_wait to hold the end of playback while any plug is still active.
        /// </summary>
        private bool IsActive() {
            if( m_plugs != null ) {
                for( int i = 0, ie = m_plugs.Length; i < ie; ++i ) {
                    if( m_plugs[i].IsActive() ) return true;
                }
            }
            return false;
        }
        private void InitPlugs() {
            if( m_plugs != null ) for( int i = 0, ie = m_plugs.Length; i < ie; ++i ) m_plugs[i].Init( this, null, _transform );
        }
        /// <summary>
        /// m_cull is reset on each call, so after several cameras it reflects only the last one.
        /// Plugs are updated whether culled or not and can read IsCull.
        /// </summary>
        protected void UpdatePlugs( Camera camera, float elapsed_frame ) {
            if( m_plugs != null ) {
                var pos = _transform.position;
                m_cull = false;
                if( CameraCulling ) {
                    Vector3 c;
                    // A nonzero m_cull_pos is an offset rotated with the effect. The bounding
                    // sphere counts as culled once it lies wholly outside one plane, e.g. radius 2
                    // and signed distance -3.
                    if( m_cull_pos.x != 0 || m_cull_pos.y != 0 || m_cull_pos.z != 0 ) c = _transform.rotation * m_cull_pos + pos;
                    else c = pos;
                    var planes = GeometryUtility.CalculateFrustumPlanes( camera );
                    for( int i = 0; i < 6; ++i ) {
                        if( planes[i].GetDistanceToPoint( c ) < -m_cull_radius ) {
                            m_cull = true;
                            break;
                        }
                    }
                }
                Vector3 dir;
                // In perspective the view direction differs per object, so it runs from the camera
                // to the effect; orthographic views share the camera's forward.
                if( !camera.isOrthoGraphic ) {
                    dir = pos - camera.transform.position;
                    dir.Normalize();
                } else {
                    dir = camera.transform.forward;
                }
                if( ViewShift != 0 ) draw_view_shift = dir * ViewShift;
                else draw_view_shift = Vector3.zero;
                // dir points away from the camera, so the default negative DrawPrioViewShift
                // nudges drawing slightly toward it.
                if( DrawPrioViewShift != 0 ) add_view_shift = dir * DrawPrioViewShift;
                else add_view_shift = Vector3.zero;

                // Camera info is set only for the duration of the plug loop and cleared after it.
                zenderiaFXObject.SetCamInfo( camera );
                for( int i = 0, ie = m_plugs.Length; i < ie; ++i ) m_plugs[i].Update( camera, elapsed_frame );
                zenderiaFXObject.SetCamInfo( null );
            }
        }
        protected void ReplaceResNames() {
            if( ReplaceShaderNames != null ) {
                // Subtraction binds tighter than &, so Length is masked to an even count: a length
                // of 5 gives 4, processing pairs (0,1) and (2,3).
                for( uint i = 0, ie = (uint)( ReplaceShaderNames.Length & uint.MaxValue - 1 ); i < ie; i += 2 ) {
                    SetShaderName( ReplaceShaderNames[i], ReplaceShaderNames[i + 1] );
                }
            }
            if( ReplaceTextureNames != null ) {
                for( uint i = 0, ie = (uint)( ReplaceTextureNames.Length & uint.MaxValue - 1 ); i < ie; i += 2 ) {
                    SetTextureName( ReplaceTextureNames[i], ReplaceTextureNames[i + 1] );
                }
            }
        }
        /// <summary>
        /// With m_check_binary, binary init is tried once and script is the fallback, recorded in
        /// m_script. The check flag is then cleared, so later calls take the chosen path directly.
        /// With no binary given, a name is derived from GetName.
        /// </summary>
        private void InitFx() {
            if( !IsInitForCollectInformation ) zenderiaSinCos.Init();
            if( m_check_binary ) {
                if( BinaryData == null && string.IsNullOrEmpty( BinaryName ) ) BinaryName = "eelBinary/bin_" + GetName();

                if( InitBinary() ) {
                    if( Debug.isDebugBuild && !IsInitForCollectInformation ) zenderiaFXManager.Log( "zenderiaFX:CheckedStamp:Run:Binary:" + ToString() + ":" + BinaryName );
                    m_script = false;
                } else {
                    // Binary references are cleared so script mode keeps no stale name or asset.
                    BinaryName = "";
                    BinaryData = null;
                    m_script = true;
                    InitScript();
                    if( Debug.isDebugBuild && !IsInitForCollectInformation ) zenderiaFXManager.Log( "zenderiaFX:CheckedStamp:Run:Script:" + ToString() );
                }
                m_check_binary = false;
            } else if( !m_script ) {
                if( BinaryData == null && string.IsNullOrEmpty( BinaryName ) ) BinaryName = "eelBinary/bin_" + GetName();

                if( InitBinary() ) {
                    if( Debug.isDebugBuild && !IsInitForCollectInformation ) zenderiaFXManager.Log( "zenderiaFX:Run:Binary:" + ToString() + ":" + BinaryName );
                } else if( Debug.isDebugBuild && !IsInitForCollectInformation ) zenderiaFXManager.Log( "zenderiaFX:Run:Binary:" + ToString() + ":" + BinaryName + ":Error" );
            } else {
                InitScript();
                if( Debug.isDebugBuild && !IsInitForCollectInformation ) zenderiaFXManager.Log( "zenderiaFX:Run:Script:" + ToString() );
            }
            if( IsInitForCollectInformation ) return;

            // With a loader present, plug init waits for ResourceLoadComplete; otherwise it
            // happens immediately.
            if( zenderiaFXManager.ResourceLoadDelegate != null ) {
                m_res_load_work = new ResourceLoadWork();
                m_res_load_work.fx = this;
                if( GetTextureNames() != null && GetTextureNames().Length > 0 ) {
                    m_res_load_work.textures = new Texture[GetTextureNames().Length];
                }
                zenderiaFXManager.ResourceLoadDelegate( m_res_load_work );
            } else {
                InitPlugs();
            }
        }
        /// <summary>
        /// The base version always succeeds; an override returning false is what triggers the
        /// script fallback. The delegate's bool tells binary (true) from script (false).
        /// </summary>
        protected virtual bool InitBinary() {
            if( IsInitForCollectInformation ) return true;

            ReplaceResNames();
            if( zenderiaFXManager.InitFxDelegate != null ) zenderiaFXManager.InitFxDelegate( this, true );
            return true;
        }
        protected virtual void InitScript() {
            if( IsInitForCollectInformation ) return;

            ReplaceResNames();
            if( zenderiaFXManager.InitFxDelegate != null ) zenderiaFXManager.InitFxDelegate( this, false );
        }
        /// <summary>
        /// The FxNum increment is paired with the decrement in OnDestroy. With all three extend
        /// flags set no reference pose is needed. Without a parent, capture is deferred to
        /// LateUpdate while m_update_extend_info stays true.
        /// </summary>
        void Start() {
            _transform = transform;
            zenderiaFXManager.FxNum++;
            InitFx();

            if( m_extend_pos && m_extend_rot && m_extend_scale ) m_update_extend_info = false;
            else if( _transform.parent != null ) { UpdateExtendInfo(); }
        }
        void OnDestroy() {
            if( zenderiaFXManager.DestroyFxDelegate != null ) zenderiaFXManager.DestroyFxDelegate( this );
            if( m_res_load_work != null ) {
                m_res_load_work.fx = null;
                m_res_load_work = null;
            }
            if( m_plugs != null ) for( int i = 0, ie = m_plugs.Length; i < ie; ++i ) m_plugs[i].OnDestroy();
            RemoveList();
            zenderiaFXManager.FxNum--;
        }
        void LateUpdate() {
            // Skips everything while loading, including the real-time sample.
            if( m_res_load_work != null ) return;
            if( m_update_extend_info && _transform.parent != null ) { UpdateExtendInfo(); }
            if( !m_update_extend_info ) {
                // A non-extended position is held at the captured world position; rotation is held
                // too only if it is also non-extended.
                if( !m_extend_pos ) {
                    var cur_pos = _transform.position;
                    if( !cur_pos.Equals( m_init_pos ) ) _transform.position = m_init_pos;
                    if( !m_extend_rot ) {
                        var cur_rot = _transform.rotation;
                        if( !cur_rot.Equals( m_init_rot ) ) _transform.rotation = m_init_rot;
                    }
                } else if( !m_extend_rot ) {
                    var cur_rot = _transform.rotation;
                    if( !cur_rot.Equals( m_init_rot ) ) {
                        _transform.rotation = m_init_rot;
                        if( !m_extend_scale ) {
                            _transform.position = _transform.parent.transform.position + m_init_pos;
                        } else {
                            var parent_scale = _transform.parent.transform.lossyScale;
                            _transform.position = _transform.parent.transform.position + new Vector3( m_init_pos.x * parent_scale.x, m_init_pos.y * parent_scale.y, m_init_pos.z * parent_scale.z );
                        }
                    }
                }

                // Cancels inherited scale by dividing the captured scale by the parent's
                // lossyScale, e.g. 1 / 2 = 0.5 local; a zero parent component uses 1.
                if( !m_extend_scale ) {
                    var parent = _transform.parent.transform;
                    var parent_scale = parent.lossyScale;
                    if( parent_scale.x != 1 || parent_scale.y != 1 || parent_scale.z != 1 ) {
                        parent_scale.x = parent_scale.x != 0 ? m_init_scale.x / parent_scale.x : 1;
                        parent_scale.y = parent_scale.y != 0 ? m_init_scale.y / parent_scale.y : 1;
                        parent_scale.z = parent_scale.z != 0 ? m_init_scale.z / parent_scale.z : 1;
                        _transform.localScale = parent_scale;
                        // With position and rotation both extended, the offset is rotated by the
                        // parent so the effect follows it.
                        if( m_extend_pos && m_extend_rot ) {
                            _transform.position = ( parent.rotation ) * m_init_pos + parent.position;
                        }
                    } else if( !_transform.localScale.Equals( m_init_scale ) ) _transform.localScale = m_init_scale;
                }
            }

            float delta_time = 0;

            if( !UseRealTime ) {
                delta_time = Time.deltaTime;
            } else {
                float time = Time.realtimeSinceStartup;
                // A stored time of 0 marks the first sample, giving a zero delta and no update
                // that frame.
                if( m_real_time == 0 ) {
                    m_real_time = time;
                    delta_time = 0;
                } else {
                    delta_time = time - m_real_time;
                }
                m_real_time = time;
            }

            // A zero delta, as when the game clock is paused, skips the whole update.
            if( delta_time > 0 ) UpdateFx( delta_time, null );
        }

        /// <summary>
        /// Also callable directly: only_camera restricts drawing to one camera, and force_loop
        /// wraps even a non-looping effect.
        /// </summary>
        public void UpdateFx( float delta_time, Camera only_camera, bool force_loop = false ) {
            // Without plugs, the children are deleted and the effect is initialized again.
            if( m_plugs == null ) {
                zenderiaUtil.DeleteChildren( gameObject );
                InitFx();
            }
            if( Reset ) {
                Reset = false;
                LoopEnd = false;
                m_play_end = false;
                InitPlugs();
                m_cur_frame = 0;
            }
            float elapsed_frame;
            // Seconds become frames: delta 0.02 with both rates 1 gives 0.02 * 60 = 1.2 frames.
            if( StopFlags == 0 && zenderiaFXManager.MasterStopFlags == 0 ) {
                elapsed_frame = delta_time * PlayRate * zenderiaFXManager.MasterPlayRate;
                if( Wait != 0 ) {
                    Wait -= elapsed_frame;
                    // The update in which Wait reaches zero still returns, so frames start
                    // advancing on the next call.
                    if( Wait <= 0 ) Wait = 0;
                    return;
                }
                elapsed_frame *= 60f;
            } else elapsed_frame = 0;

            m_cur_frame += elapsed_frame;
            // A non-looping effect clamps at the end frame. The end is reported once no plug is
            // active, or at once without m_plug_end_wait; AutoDelete then returns before updating
            // plugs.
            if( !force_loop && ( !m_loop || LoopEnd ) ) {
                if( m_cur_frame >= m_end_frame ) {
                    m_cur_frame = m_end_frame;
                    if( !m_plug_end_wait || !IsActive() ) {
                        m_play_end = true;
                        if( AutoDelete ) { Destroy(); return; }
                    }
                }
            } else if( m_cur_frame > m_loop_last_frame ) {
                // Wraps into range and then maps into the loop section. With last 100, top 20 and
                // current 130: 130 - 100 = 30, then 30 - 0 * 80 = 30, then 30 + 20 = 50. OnLooped
                // fires once even if several cycles passed.
                m_cur_frame -= m_loop_last_frame * (int)( m_cur_frame / m_loop_last_frame );
                if( m_loop_top_frame > 0 ) {
                    var wave = m_loop_last_frame - m_loop_top_frame;
                    if( wave > 0 ) m_cur_frame -= wave * (int)( m_cur_frame / wave );
                    else m_cur_frame = 0;
                    m_cur_frame += m_loop_top_frame;
                }
                if( m_plugs != null ) for( int i = 0, ie = m_plugs.Length; i < ie; ++i ) m_plugs[i].OnLooped();
            }

            // Camera choice in order: only_camera, Cameras, MasterCameras, then TargetCamera or
            // Camera.main. The last is overridden by a camera on the effect or its nearest
            // ancestor.
            if( only_camera != null ) UpdatePlugs( only_camera, elapsed_frame );
            else if( Cameras == null || Cameras.Length == 0 ) {
                if( zenderiaFXManager.MasterCameras == null || zenderiaFXManager.MasterCameras.Length == 0 ) {
                    var cam = zenderiaFXManager.TargetCamera;
                    if( cam == null ) cam = Camera.main;
                    for( var p = _transform; p != null; p = p.parent ) {
                        if( p.camera != null ) { cam = p.camera; break; }
                    }
                    if( cam != null ) UpdatePlugs( cam, elapsed_frame );
                } else foreach( var cam in zenderiaFXManager.MasterCameras ) {
                        // Only the first camera receives the elapsed frames; later ones get zero,
                        // so time advances once per update.
                        if( cam != null ) { UpdatePlugs( cam, elapsed_frame ); elapsed_frame = 0; }
                    }
            } else foreach( var cam in Cameras ) {
                    if( cam != null ) { UpdatePlugs( cam, elapsed_frame ); elapsed_frame = 0; }
                }
        }

        /// <summary>
        /// Editor and enable hooks are forwarded to the optional static delegates.
        /// </summary>
        void OnDrawGizmos() { if( OnDrawGizmosDelegate != null ) OnDrawGizmosDelegate( this ); }
        void OnEnable() { if( OnEnableDelegate != null ) OnEnableDelegate( this ); }
        void OnDisable() { if( OnDisableDelegate != null ) OnDisableDelegate( this ); }
        public void OnEditorUpdate() { if( OnEditorUpdateDelegate != null ) OnEditorUpdateDelegate( this ); }
        #endregion OVERRIDE
        #region protected
        public delegate void CallbackFunction( zenderiaFX fx );
        /// <summary>
        /// Multiplies delta time together with MasterPlayRate before the conversion to frames.
        /// </summary>
        public float PlayRate = 1;
        public Color BaseColor = new Color( 1, 1, 1, 1 );
        public bool CameraCulling = true;
        public float DrawPrioViewShift = -0.0001f;
        public int ChangeRenderQueue = -1;
        protected zenderiaXorShift m_rand = new zenderiaXorShift();
        protected int m_render_queue = -1;
        /// <summary>
        /// Stays true until the reference pose has been captured.
        /// </summary>
        protected bool m_update_extend_info = true;
        /// <summary>
        /// True means the component follows the parent; false means LateUpdate pins it to the
        /// captured value.
        /// </summary>
        protected bool m_extend_pos = true;
        protected bool m_extend_rot = true;
        protected bool m_extend_scale = true;
        protected bool m_check_binary;
        protected bool m_script;
        /// <summary>
        /// Frame counts advance at 60 per second of scaled time.
        /// </summary>
        protected float m_end_frame;
        protected float m_cur_frame;
        protected float m_loop_top_frame;
        protected float m_loop_last_frame;
        protected bool m_loop;
        protected bool m_plug_end_wait;
        protected bool m_play_end;
        protected Vector3 m_cull_pos;
        protected float m_cull_radius;
        protected bool m_cull;
        protected zenderiaFXPlug[] m_plugs;
        protected List<zenderiaFX> m_fx_list;
        protected Vector3 m_init_pos;
        protected Quaternion m_init_rot;
        protected Vector3 m_init_scale;
        /// <summary>
        /// Zero marks that no real-time sample has been taken yet.
        /// </summary>
        private float m_real_time;
        private ResourceLoadWork m_res_load_work;
        #endregion
    }
}

/*
 * Static hub that holds the global effect settings, the list of live effects, the shared material
 * cache and hook delegates for loading resources. Each Get method first asks its delegate and
 * takes any non-null result; otherwise it falls back to Resources.Load or Shader.Find and logs a
 * miss. GetMaterial adds a cache keyed by shader, texture and queue, with reference counts kept by
 * zenderiaFXMaterialCache. Logging runs only in debug builds while EnableLog is true.
 */
using UnityEngine;
using System.Collections.Generic;

namespace weltador
{
public class zenderiaFXManager
{
    static public float MasterPlayRate = 1.0f;
    static public int MasterStopFlags = 0;
    static public int MasterInvisibleFlags = 0;
    static public Camera[] MasterCameras = null;
    static public Color MasterColor = new Color(1.0f,1.0f,1.0f,1.0f);
    static public Bounds MeshBounds = new Bounds(Vector3.zero,new Vector3(10.0f, 10.0f, 10.0f));
    static public Camera TargetCamera = null;
    static public List<zenderiaFX> FxList = new List<zenderiaFX>();
    static public int FxNum = 0;
    static public int FxID = 0;
    static public zenderiaFXMaterialCache MaterialCache = new zenderiaFXMaterialCache();
    static public bool EnableMaterialCache = true; // マテリアルキャッシュを使うか
    static public bool EnableCheckTimestamp = true; // データファイルのタイムスタンプをチェックするか
    static public bool EnableLog = true;
    /// <summary>
    /// Shared builder for cache keys; GetMaterial resets its length on each call instead of
    /// allocating a new one.
    /// </summary>
    static System.Text.StringBuilder ms_sb = new System.Text.StringBuilder(128);

    //------
    // プラットフォーム依存の関数・リソースのロードなど
    //

    static public void Log(string str) {
        if (EnableLog && Debug.isDebugBuild){
        	Debug.Log(str);
        }
    }

    static public void LogError(string str) {
        if (EnableLog && Debug.isDebugBuild){
	        Debug.LogError(str);
        }
    }

    //------
    static public void DeleteAll()
    {
        DeleteAll(null);
    }

    static public void DeleteAll( List<zenderiaFX> fx_list )
    {
        if (fx_list == null) {
            fx_list = FxList;
        }
        if (fx_list != null) {
            // The loop removes nothing itself; it ends only as each DestroyImmediate call takes
            // its effect out of fx_list, always taking index 0.
            while(fx_list.Count > 0) {
                fx_list[0].DestroyImmediate();
            }
        }
    }

    //------
    static public void Clear()
    {
        // Cache entries are dropped without destroying their materials; a later Release of such a
        // material finds no entry and destroys it at once.
        if (MaterialCache != null) {
            MaterialCache.Clear();
        }
        DeleteAll();
    }

    //------
    static public InitFxFunc		InitFxDelegate		= null;
    static public DestroyFxFunc		DestroyFxDelegate	= null;
    static public QueryDestroyFxFunc	QueryDestroyFxDelegate	= null;

    static public GetBinaryDataFunc	GetBinaryDataDelegate	= null;
    static public GetShaderFunc		GetShaderDelegate	= null;
    static public GetTextureFunc	GetTextureDelegate	= null;
    static public GetMaterialFunc	GetMaterialDelegate	= null;
    static public GetAudioClipFunc	GetAudioClipDelegate	= null;
    static public SoundFunc			PlaySoundDelegate	= null;
    static public SoundFunc			InitSoundDelegate	= null;
    static public ResourceLoadFunc	ResourceLoadDelegate	= null;

    //--------
    static public     TextAsset GetBinaryData(string name)
    {
        TextAsset bin = null;
        // A null from the delegate falls through to Resources.Load, so the hook can serve some
        // names and leave the rest.
        if(GetBinaryDataDelegate!=null){
            bin = GetBinaryDataDelegate(name);
            if(bin!=null) return bin;
        }
        bin = Resources.Load(name,typeof(TextAsset)) as TextAsset;
        return bin;
    }

    static public Shader GetShader(string name)
    {
        Shader shader = null;
        if(GetShaderDelegate!=null){
            shader = GetShaderDelegate(name);
            if(shader!=null) return shader;
        }
        shader = Shader.Find(name);
        if(null == shader){
            zenderiaFXManager.LogError("Error:Shader.Find(\""+name+"\")");
        }
        return shader;
    }

    //--------
    static public Texture GetTexture(string name)
    {
        // A null or empty name returns null before the delegate or Resources.Load is tried, and
        // nothing is logged.
        if(null == name || name.Length==0) return null;

        Texture texture = null;
        if(GetTextureDelegate!=null){
            texture = GetTextureDelegate(name);
            if(texture!=null) return texture;
        }
        texture = Resources.Load(name,typeof(Texture)) as Texture;
        if(null == texture){
            zenderiaFXManager.LogError("Error:Resources.Load(\""+name+"\", typeof(Texture))");
        }
        return texture;
    }

    //--------
    static public Material GetMaterial(string shader_name,string texture_name,Texture texture,int redner_queue)
    {
        Material mtl = null;
        // A material from the delegate bypasses the cache, so it is neither stored nor counted.
        if(GetMaterialDelegate!=null){
            mtl = GetMaterialDelegate(shader_name,texture_name,redner_queue);
            if(mtl!=null) return mtl;
        }

        string cache_name;
        if(EnableMaterialCache && MaterialCache!=null){
            ms_sb.Length = 0;
            // The key joins shader, texture name and queue, for example "Sh:Tex:3000", plus the
            // texture's instance id when one is passed in, so equal settings share one material.
            ms_sb.AppendFormat("{0}:{1}:{2}", shader_name, texture_name, redner_queue);
            if(texture!=null){
                ms_sb.AppendFormat(":{0}", texture.GetInstanceID());
            }
            cache_name = ms_sb.ToString();
            // A hit raises the entry's reference count through add_ref; an entry holding a null
            // material falls through and is refilled by Add below, which keeps the raised count.
            if (MaterialCache.TryGetValue(ref cache_name, out mtl, true) && null != mtl) {
                return mtl;
            }
        } else {
            // With the cache off the key is unused and the new material is not tracked.
            cache_name = "";
        }

        mtl = new Material(GetShader(shader_name));
        // A passed texture wins over texture_name; the name is loaded only when texture is null.
        if(texture==null){
            mtl.mainTexture = GetTexture(texture_name);
        }else{
            mtl.mainTexture = texture;
        }
        // A queue of -1 or below keeps the shader's own render queue.
        if(redner_queue>-1){
            mtl.renderQueue = redner_queue;
        }

        // A new entry starts with a reference count of 1, matched by one Release call.
        if(EnableMaterialCache && MaterialCache!=null){
            MaterialCache.Add(ref cache_name,mtl);
        }

        return mtl;
    }

    //--------
    static public AudioClip GetAudioClip(string clip_name)
    {
        AudioClip clip = null;
        if(GetAudioClipDelegate!=null){
            clip = GetAudioClipDelegate(clip_name);
            if(clip!=null) return clip;
        }
        clip = Resources.Load(clip_name,typeof(AudioClip)) as AudioClip;
        if(null == clip){
            zenderiaFXManager.LogError("Error:Resources.Load(\""+clip_name+"\", typeof(AudioClip))");
        }
        return clip;
    }

    //------
    public delegate void InitFxFunc(zenderiaFX fx,bool binary);
    public delegate void DestroyFxFunc(zenderiaFX fx);
    public delegate bool QueryDestroyFxFunc(zenderiaFX fx);
    public delegate TextAsset GetBinaryDataFunc(string binary_name);
    public delegate Shader GetShaderFunc(string shader_name);
    public delegate Texture GetTextureFunc(string texture_name);
    public delegate Material GetMaterialFunc(string shader_name, string texture_name, int redner_queue);
    public delegate AudioClip GetAudioClipFunc(string clip_name);
    public delegate void SoundFunc(zenderiaFX fx, zenderiaFXSoundInfo info);
    public delegate void ResourceLoadFunc(zenderiaFX.ResourceLoadWork work);
}

} // namespace

/*
 * Receives animation events for a character model and turns each event string or number into an
 * effect. It can spawn 3D or 2D effects at named nodes, attach follow effects that it tracks by
 * file name, switch face UVs, run screen fades, play sounds and voices, and change the map color.
 * StaticFunctionAnimationEvent helpers split each effect string into a file name and a node or
 * anchor. Setting arthur_type fills the voice table that PlayArthurVoice reads, and member_type
 * and costume_id feed that same voice call. Follow effects stay in a dictionary until they are
 * replaced, deleted or this component is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class AnimationEventCall : INSMonoBehaviour
{
	/// <summary>
	/// Optional link used by CreateFollowEffectAutoDel and StopLoopAnimation, each of which skips
	/// its call when this is null.
	/// </summary>
	public ModelAnimation model_animation;
	
	private BATTLE5_MEMBER_TYPE m_member_type;
	/// <summary>
	/// Write-only; read only by PlayArthurVoice, and only for ids found in member_check_list.
	/// </summary>
	public BATTLE5_MEMBER_TYPE member_type
	{
		set{ m_member_type = value; }
	}	
	
	private ARTHUR_TYPE m_arthur_type;
	public ARTHUR_TYPE arthur_type
	{
		// The table is filled only on a change from NULL to non-NULL, so switching between two
		// non-NULL types keeps the existing entries and never adds the same keys twice. Setting
		// NULL clears the voice table. The comparison reads m_arthur_type before the final
		// assignment overwrites it.
		set
		{
			if(value == ARTHUR_TYPE.NULL)
			{
				arthur_voice_list.Clear();
			}
			else
			{
				if(m_arthur_type == ARTHUR_TYPE.NULL)
				{
					arthur_voice_list.Add(20010, "NORMAL_ATTACK");
					arthur_voice_list.Add(20020, "SKILL_ATTACK");
					arthur_voice_list.Add(20030, "SKILL_BUFF");
					arthur_voice_list.Add(20040, "SKILL_DEBUFF");
					arthur_voice_list.Add(20050, "SKILL_SP_FIRE");
					arthur_voice_list.Add(20060, "SKILL_SP_ICE");
					arthur_voice_list.Add(20070, "SKILL_SP_WIND");
					arthur_voice_list.Add(20080, "SKILL_SP_LIGHT");
					arthur_voice_list.Add(20090, "SKILL_SP_WIND");
					arthur_voice_list.Add(20100, "SKILL_SP_RECOVERY");
					arthur_voice_list.Add(20110, "SKILL_SP_BUFF");
					arthur_voice_list.Add(20120, "SKILL_SP_DEBUFF");
					arthur_voice_list.Add(20130, "DAMAGE1");
					arthur_voice_list.Add(20140, "DAMAGE2");
					arthur_voice_list.Add(20150, "WIN");
					arthur_voice_list.Add(20160, "LOSE");
					
					arthur_voice_list.Add(30010, "Explore_Start");
					arthur_voice_list.Add(30020, "Explore_Clear");
					arthur_voice_list.Add(30030, "Explore_Dash_01");
					arthur_voice_list.Add(30040, "Explore_Dash_02");
					arthur_voice_list.Add(30050, "Explore_Dash_03");
					arthur_voice_list.Add(30060, "Explore_Dash_04");

					// Ids in this list play only when the member type is also a player member.
					member_check_list.Add(20150);
				}
			}
			
			m_arthur_type = value;
		}
	}
	
	private int m_costume_id;
	public int costume_id
	{
		set{ m_costume_id = value; }
	}

	private ChangeFaceUV m_change_face_uv;
	public ChangeFaceUV change_face_uv
	{
		// Looks on this object and its children first, and adds a new ChangeFaceUV to this object
		// if none is found, so every later read returns the cached component.
		get
		{
			if (m_change_face_uv == null) {
				m_change_face_uv = gameObject.GetComponentInChildren<ChangeFaceUV> ();
				if (m_change_face_uv == null) {
					m_change_face_uv = gameObject.AddComponent<ChangeFaceUV> ();
				}
			}
			return m_change_face_uv;
		}
	}
	
	private MapRGBControl m_map_rgb_control;
	public MapRGBControl map_rgb_control
	{
		get
		{
			// Searches the whole scene and caches the result; when none exists, the search repeats
			// on every read and returns null.
			if (m_map_rgb_control == null) {
				m_map_rgb_control = FindObjectOfType(typeof(MapRGBControl)) as MapRGBControl;
			}
			return m_map_rgb_control;
		}
	}
	
	private MotionBlurControl m_blur_control;
	public MotionBlurControl blur_control
	{
		get{
			if(m_blur_control == null)
			{
				m_blur_control = FindObjectOfType(typeof(MotionBlurControl)) as MotionBlurControl;
			}
			return m_blur_control; 
		}
	}

	protected override void OnDestroy()
	{
		// Destroys every follow effect still registered, since they hang under this model's nodes
		// and are tracked only here.
		foreach (var obj in followEffectList.Values) {
			if (obj != null) {
				UnityEngine.Object.Destroy (obj);
			}
		}
		followEffectList.Clear ();
		base.OnDestroy();
	}
	
	/// <summary>
	/// Follow effects keyed by effect file name, so there is at most one registered instance per
	/// name.
	/// </summary>
	private Dictionary<string, GameObject> followEffectList = new Dictionary<string, GameObject>();

	/// <summary>
	/// Maps voice id to voice key; filled by the arthur_type setter.
	/// </summary>
	private Dictionary<int, string> arthur_voice_list = new Dictionary<int, string>();
	private List<int> member_check_list = new List<int>();
	
	/// <summary>
	/// Each Create method returns false for empty input or when no file name parses, and true as
	/// soon as the async request is issued, before the effect exists. This one spawns at the node's
	/// current pose without parenting, so the effect stays where it appeared.
	/// </summary>
	public bool CreateEffect(string effect_string)
	{
		if (String.IsNullOrEmpty(effect_string) == true)
		{
			return false;
		}
		
		string effect_name = StaticFunctionAnimationEvent.getFileName(effect_string);
		if (effect_name == null)
		{
			return false;
		}

		string node_name = StaticFunctionAnimationEvent.getNodeName(effect_string);
		Transform node_trans = StaticFunctionAnimationEvent.GetNodeTransform(gameObject, node_name);
		EffectMgr.Instance.create3DAsync(effect_name, node_trans.position, node_trans.rotation, null);
		return true;
	}

	public bool CreateEffect2D(string effect_string)
	{
		if (String.IsNullOrEmpty(effect_string) == true)
		{
			return false;
		}
		
		string effect_name = StaticFunctionAnimationEvent.getFileName(effect_string);
		if (effect_name == null)
		{
			return false;
		}

		// The anchor is parsed from the same string, and the effect goes on the N_BG layer.
		Global.ANCHOR anchor = StaticFunctionAnimationEvent.GlobalAnchorType (effect_string);
		EffectMgr.Instance.create2DAsync (effect_name, anchor, Global.LAYER.N_BG);

		return true;
	}

	public bool CreateNodeEffect(string effect_string)
	{
		if (String.IsNullOrEmpty(effect_string) == true)
		{
			return false;
		}
		
		string effect_name = StaticFunctionAnimationEvent.getFileName(effect_string);
		if (effect_name == null)
		{
			return false;
		}

		string node_name = StaticFunctionAnimationEvent.getNodeName(effect_string);
		Transform node_trans = StaticFunctionAnimationEvent.GetNodeTransform(gameObject, node_name);
		
		// The pose is set again in the callback because the node may have moved while the asset
		// loaded; parenting makes the effect follow the node from then on. A null result is
		// ignored.
		EffectMgr.Instance.create3DAsync(effect_name, node_trans.position, node_trans.rotation,null,0.0f,delegate(UnityEngine.GameObject effect){
			if(null == effect) return;
			effect.transform.position = node_trans.position;
			effect.transform.rotation = node_trans.rotation;
			effect.transform.parent = node_trans;
		});

		return true;
	}

	
	public bool CreateFollowEffectAutoDel(string effect_string)
	{
		if (CreateFollowEffect (effect_string)) {
			// The name recomputed here matches the key CreateFollowEffect registers, so
			// model_animation can refer to the effect by that name.
			string effect_name = StaticFunctionAnimationEvent.getFileName(effect_string);

			if (model_animation != null) {
				model_animation.AddFollowEffectAutoDel (effect_name);
			}
			return true;
		}
		return false;
	}
	
	public bool CreateFollowEffect(string effect_string)
	{
		if (String.IsNullOrEmpty(effect_string) == true)
		{
			return false;
		}
		
		string effect_name = StaticFunctionAnimationEvent.getFileName(effect_string);
		if (effect_name == null)
		{
			return false;
		}

		string node_name = StaticFunctionAnimationEvent.getNodeName(effect_string);
		Transform node_trans = StaticFunctionAnimationEvent.GetNodeTransform(gameObject, node_name);
		
		// Registration happens inside the load callback, so a DeleteFollowEffect issued before
		// loading completes finds no entry for the name.
		EffectMgr.Instance.create3DAsync(effect_name, node_trans.position, node_trans.rotation,null,0.0f,delegate(UnityEngine.GameObject effect){
			if(null == effect) return;
			effect.transform.position = node_trans.position;
			effect.transform.rotation = node_trans.rotation;
			effect.transform.parent = node_trans;
	
		//残っていたら消す
		if (followEffectList.ContainsKey (effect_name)) {
			GameObject obj = followEffectList [effect_name];
			if (obj != null) {
				UnityEngine.Object.Destroy (obj);		
			}
			followEffectList.Remove (effect_name);
		}

		//登録
		followEffectList.Add(effect_name, effect);
		});	

		return true;
	}
	
	/// <summary>
	/// Destroys and unregisters the follow effect whose file name matches; unknown names do
	/// nothing.
	/// </summary>
	public void DeleteFollowEffect(string effect_string)
	{
		if (String.IsNullOrEmpty(effect_string) == true)
		{
			return;
		}
		
		string effect_name = StaticFunctionAnimationEvent.getFileName(effect_string);
		if (effect_name == null)
		{
			return;
		}

		
		if (followEffectList.ContainsKey (effect_name)) {
			GameObject obj = followEffectList [effect_name];
			if (obj != null) {
				UnityEngine.Object.Destroy (obj);		
			}
			followEffectList.Remove (effect_name);
		}
	}
	
	/// <summary>
	/// Returns false only when no ChangeFaceUV can be found or added; otherwise returns the result
	/// of ChangeUV(no).
	/// </summary>
	public bool ChangeFace(int no)
	{
		if (change_face_uv == null) {
			return false;
		}
		return m_change_face_uv.ChangeUV (no);
	}

	/// <summary>
	/// Out variants go from transparent to opaque in the given color, In variants the reverse; sec
	/// is passed through as the fade duration on the FADE layer.
	/// </summary>
	public void WhiteOut(float sec)
	{
		_fade(new Color(1.0f, 1.0f, 1.0f, 0.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), sec);
	}
	public void WhiteIn(float sec)
	{
		_fade(new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 0.0f), sec);
	}
	public void BlackOut(float sec)
	{
		_fade (new Color(0.0f, 0.0f, 0.0f, 0.0f), new Color(0.0f, 0.0f, 0.0f, 1.0f), sec);
	}
	public void BlackIn(float sec)
	{
		_fade (new Color(0.0f, 0.0f, 0.0f, 1.0f), new Color(0.0f, 0.0f, 0.0f, 0.0f), sec);
	}
	
	public bool PlaySE(int id)
	{
		// True only when the sound manager exists and playSE returns a non-null handle.
		if(null == ServiceLocator<SoundMgr>.getInstance)
		{
			return false;
		}
		return (null != ServiceLocator<SoundMgr>.getInstance.playSE(id))?true:false;
	}
	public bool PlayVoice(int id)
	{
		if(null == ServiceLocator<SoundMgr>.getInstance)
		{
			return false;
		}
		return (null != ServiceLocator<SoundMgr>.getInstance.playVoice(id))?true:false;
	}
	/// <summary>
	/// Checks run in order: a sound manager present, an arthur type set, the id in the voice table,
	/// and for ids in member_check_list (20150 here) a player member type. The id is then mapped to
	/// its voice key and played with the current type and costume.
	/// </summary>
	public bool PlayArthurVoice(int id)
	{
		if(null == ServiceLocator<SoundMgr>.getInstance)
		{
			return false;
		}

		//ルーナはボイス出さない
		if(m_arthur_type == ARTHUR_TYPE.NULL)
		{
			return false;
		}

		//対象外のボイスは再生しない
		if(false == arthur_voice_list.ContainsKey(id))
		{
			return false;
		}

		//踊り子のメンバー会話の再生の場合はそのメンバーが選択されているか確認する
		if (member_check_list.Contains (id)) {
			if (false == battle.BattleDefs.isPlayerMemberType (m_member_type)) {
				return false;
			}
		}

		return (null != Sound.onShotArthurVoice(arthur_voice_list[id], m_arthur_type, m_costume_id))?true:false;
	}

	public bool StopLoopAnimation()
	{
		if(null == model_animation)
		{
			return false;
		}
		// Passes true to CalcEndCallback; the method returns false only when model_animation is
		// missing.
		model_animation.CalcEndCallback(true);
		return true;
	}

	public bool StartBlur(string blur_string)
	{
		return false;
	}

	public bool EndBlur(float sec)
	{
		return false;
	}
	
	public bool ChangeMapRGB(string change_string)
	{
		if(null == map_rgb_control)
		{
			return false;
		}
		// The string is peeled from the end: Path.GetFileName gives the rate, then getFileName of
		// each successive getNodeName remainder gives alpha, blue and green, and the last
		// remainder is red. Each channel is divided by 255, so 255 becomes 1, and goes through
		// Global.parseFloat with 0.0f as its second argument. The rate uses float.Parse with the
		// invariant culture, which throws on unreadable text.
		string rate_string = Path.GetFileName(change_string);
		string other_string = StaticFunctionAnimationEvent.getNodeName(change_string);
		string a_string = StaticFunctionAnimationEvent.getFileName(other_string);
		string other_string2 = StaticFunctionAnimationEvent.getNodeName(other_string);
		string b_string = StaticFunctionAnimationEvent.getFileName(other_string2);
		string other_string3 = StaticFunctionAnimationEvent.getNodeName(other_string2);
		string g_string = StaticFunctionAnimationEvent.getFileName(other_string3);
		string other_string4 = StaticFunctionAnimationEvent.getNodeName(other_string3);

		Color color = new Color(Global.parseFloat(other_string4, 0.0f), Global.parseFloat(g_string, 0.0f), Global.parseFloat(b_string, 0.0f), Global.parseFloat(a_string, 0.0f)) / 255f;
		float rate = float.Parse (rate_string, System.Globalization.CultureInfo.InvariantCulture);
		m_map_rgb_control.ChangeColor (color, rate);
		return true;
	}
	
	private void _fade(Color s_color, Color e_color, float time)
	{
		// Does nothing when there is no ScreenEffectMgr instance.
		if (ScreenEffectMgr.getInstance == null)
		{
			return;
		}
		ScreenEffectMgr.getInstance.fade (s_color, e_color, time, Global.LAYER.FADE);
	}
}

/*
 * Shows four battle stats (HP, ATK, INT, MND), each kept as a base value and a battle value. Each
 * label shows the battle value. While the panel is active, each stat object plays an up, down or
 * normal clip depending on the sign of battle minus base. Either setter redraws all four stats.
 * show plays the panel's in or out clip.
 */
using UnityEngine;

namespace ui.battle
{
	public class ParamPanel : INSMonoBehaviour
	{
		/// <summary>
		/// base_p is the reference value and battle_p the current value; their difference picks the
		/// stat clip.
		/// </summary>
		public struct PARAM{
			public int base_p;
			public int battle_p;
		};

		[SerializeField]
		GameObject	m_hp_obj;
		[SerializeField]
		UILabel		m_hp_lbl;
		[SerializeField]
		GameObject	m_atk_obj;
		[SerializeField]
		UILabel		m_atk_lbl;
		[SerializeField]
		GameObject	m_int_obj;
		[SerializeField]
		UILabel		m_int_lbl;
		[SerializeField]
		GameObject	m_mnd_obj;
		[SerializeField]
		UILabel		m_mnd_lbl;

		bool		m_is_show;
		PARAM		m_hp_param;
		PARAM		m_atk_param;
		PARAM		m_int_param;
		PARAM		m_mnd_param;

		//アクセサ
		public PARAM hp_param{ get{ return m_hp_param;} }
		public PARAM atk_param{ get{ return m_atk_param;} }
		public PARAM int_param{ get{ return m_int_param;} }
		public PARAM mnd_param{ get{ return m_mnd_param;} }

		static readonly string IN_ANIM_NAME = "Party_ParamPanel_In_00";
		static readonly string OUT_ANIM_NAME = "Party_ParamPanel_Out_00";
		static readonly string PARAM_NORMAL_ANIM_NAME = "Party_Param_Normal_00";
		static readonly string PARAM_UP_ANIM_NAME = "Party_Param_Up_00";
		static readonly string PARAM_DOWN_ANIM_NAME = "Party_Param_Dw_00";
		public bool initialize( int base_hp, int base_atk, int base_int, int base_mnd )
		{
			clear();
			
			m_is_show = false;
			
			// setBaseParam first compares against battle values of zero left by clear. Setting
			// battle equal to base then leaves a difference of zero, so while active every stat
			// ends on the normal clip.
			setBaseParam( base_hp, base_atk, base_int, base_mnd );
			//BATTLE用は
			setBattleParam( base_hp, base_atk, base_int, base_mnd );

			return true;
		}

		public void clear()
		{
			m_hp_param.base_p = 0;
			m_hp_param.battle_p = 0;
			// Labels reset to "0" and all stat clips are stopped.
			m_hp_lbl.text = "0";
			m_hp_obj.animation.Stop();
			
			m_atk_param.base_p = 0;
			m_atk_param.battle_p = 0;
			m_atk_lbl.text = "0";
			m_atk_obj.animation.Stop();
			
			m_int_param.base_p = 0;
			m_int_param.battle_p = 0;
			m_int_lbl.text = "0";
			m_int_obj.animation.Stop();
			
			m_mnd_param.base_p = 0;
			m_mnd_param.battle_p = 0;
			m_mnd_lbl.text = "0";
			m_mnd_obj.animation.Stop();
		}
		
		public void setBaseParam( int base_hp, int base_atk, int base_int, int base_mnd )
		{
			m_hp_param.base_p = base_hp;
			m_atk_param.base_p = base_atk;
			m_int_param.base_p = base_int;
			m_mnd_param.base_p = base_mnd;
			
			_setParam( ref m_hp_obj, ref m_hp_lbl, m_hp_param.base_p, m_hp_param.battle_p );
			_setParam( ref m_atk_obj, ref m_atk_lbl, m_atk_param.base_p, m_atk_param.battle_p );
			_setParam( ref m_int_obj, ref m_int_lbl, m_int_param.base_p, m_int_param.battle_p );
			_setParam( ref m_mnd_obj, ref m_mnd_lbl, m_mnd_param.base_p, m_mnd_param.battle_p );
		}
		
		public void setBattleParam( int battle_hp, int battle_atk, int battle_int, int battle_mnd )
		{
			m_hp_param.battle_p = battle_hp;
			m_atk_param.battle_p = battle_atk;
			m_int_param.battle_p = battle_int;
			m_mnd_param.battle_p = battle_mnd;

			_setParam( ref m_hp_obj, ref m_hp_lbl, m_hp_param.base_p, m_hp_param.battle_p );
			_setParam( ref m_atk_obj, ref m_atk_lbl, m_atk_param.base_p, m_atk_param.battle_p );
			_setParam( ref m_int_obj, ref m_int_lbl, m_int_param.base_p, m_int_param.battle_p );
			_setParam( ref m_mnd_obj, ref m_mnd_lbl, m_mnd_param.base_p, m_mnd_param.battle_p );
		}

		
		public void show( bool is_show ){
			if( is_show == m_is_show ){
				return;
			}
			// The object is activated even when hiding so the out clip can play; show never
			// deactivates it.
			gameObject.SetActive( true );
			m_is_show = is_show;

			if( is_show ){
				// Skips restarting the clip if it is already playing.
				if( !animation.IsPlaying( IN_ANIM_NAME ) ){
					animation.Play( IN_ANIM_NAME );
				}
			}
			else{
				if( !animation.IsPlaying( OUT_ANIM_NAME ) ){
					animation.Play( OUT_ANIM_NAME );
				}
			}
		}

		public void setPosition( Transform parent, Vector3 offset )
		{
			// Resetting to zero before adding the offset means the final local position equals the
			// offset within the new parent.
			transform.parent = parent;
			transform.localPosition = Vector3.zero;

			Vector3 pos = transform.localPosition;
			pos += offset;
			transform.localPosition = pos;
		}

		private void _setParam( ref GameObject param_obj, ref UILabel param_lbl, int base_p, int battle_p )
		{
			// Example: base 50 and battle 65 give 15, which plays the up clip; battle 40 gives
			// -10, which plays the down clip.
			int param = battle_p - base_p;
			param_lbl.text = battle_p.ToString();

			// The label is updated even while inactive; only the clips are skipped.
			if( gameObject.activeSelf == false ){
				return;
			}

			if( param > 0 ){
				// The clip is restarted only when a different one is playing, so repeated calls
				// with the same sign leave it running.
				if( !param_obj.animation.IsPlaying( PARAM_UP_ANIM_NAME ) ){
					param_obj.animation.Stop();
					param_obj.animation.Play( PARAM_UP_ANIM_NAME );
				}
			}
			else if( param < 0 ){
				if( !param_obj.animation.IsPlaying( PARAM_DOWN_ANIM_NAME ) ){
					param_obj.animation.Stop();
					param_obj.animation.Play( PARAM_DOWN_ANIM_NAME );
				}
			}
			else{
				if( !param_obj.animation.IsPlaying( PARAM_NORMAL_ANIM_NAME ) ){
					param_obj.animation.Stop();
					param_obj.animation.Play( PARAM_NORMAL_ANIM_NAME );
				}
			}
		}
	}
}

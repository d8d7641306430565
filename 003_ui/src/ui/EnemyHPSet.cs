/*
 * Drives an enemy HP gauge in which maximum HP is split across several stacked bars. initialize
 * records the bar count, sets the bar range to the HP of one bar, and draws the current HP. Damage
 * does not redraw at once: it starts a 0.8-second interpolation that Update feeds into the bar
 * each frame. Heals and direct HP sets redraw immediately. The gauge also carries element, job and
 * condition icons, whose sprite names end in a two-digit number.
 */
using UnityEngine;

namespace ui
{
	namespace battle
	{
		// HPゲージセット
		public class EnemyHPSet : INSMonoBehaviour
		{
			/// <summary>
			/// Duration in seconds of the damage animation set up in setDamage.
			/// </summary>
			private const float HPBAR_ANIM_TIME = 0.8f;

			// コンポーネント参照
			[SerializeField] private ui.common.BarBase m_bar;
			[SerializeField] private UISprite m_bar_img;
			[SerializeField] private UISprite m_dmybar_img;
			[SerializeField] private ui.common.NumberTipSpriteLong m_bar_num;
			[SerializeField] private UISprite m_attr_icon;
			[SerializeField] private UISprite m_attr_cover;
			[SerializeField] private UISprite m_job_icon;
			[SerializeField] private ui.common.CondIcon m_cond_icon;

			private int m_hp;
			private int m_mhp;
			/// <summary>
			/// Number of stacked bars that maximum HP is divided into.
			/// </summary>
			private int m_bar_mcnt;
			/// <summary>
			/// Bar sprite name without its two-digit suffix, so a suffix can be appended for each
			/// bar layer.
			/// </summary>
			private string m_bar_img_name = string.Empty;
			private Vector3 m_dmybar_scale = Vector3.zero;
			private Lerp m_hpbar_anim;

			public int hp
			{
				get { return m_hp; }
			}
			private void Update()
			{
				// Runs only while a damage animation is active, redrawing the bar from the
				// interpolated HP.
				if( m_hpbar_anim.isEnd() == false )
				{
					m_hpbar_anim.update( Time.deltaTime );

					// バー更新
					_updateHpBar( (int)m_hpbar_anim.getValue() );
				}
			}
			// 初期化
			public bool initialize( int hp, int mhp, int bar_mcnt )
			{
				m_bar_mcnt = bar_mcnt;

				m_bar.initialize();

				if( m_bar_num != null )
				{
					m_bar_num.Setup();
				}

				// The last two characters of the sprite name are dropped, keeping the prefix for
				// later numbering.
				m_bar_img_name = ( m_bar_img != null ) ? m_bar_img.spriteName.Substring( 0, m_bar_img.spriteName.Length - 2 ) : string.Empty;
				m_dmybar_scale = ( m_dmybar_img != null ) ? m_dmybar_img.transform.localScale : Vector3.zero;

				setHP( hp, mhp );
				setAttrHide( false );

				return true;
			}
			// 残りHPセット
			public void setHP( int hp )
			{
				if( hp == m_hp ) return;

				_setHP( hp );

				// バー更新
				_updateHpBar( m_hp );
			}
			// 残りHP上限セット
			public void setMHP( int mhp )
			{
				if( mhp == m_mhp ) return;

				m_mhp = mhp;
				if( m_mhp <= 0 ) m_mhp = 0;

				// Each bar covers m_mhp / m_bar_mcnt in integer division. For example, 3000 over 3
				// bars gives a range of 0 to 1000.
				m_bar.setRange( 0f, m_mhp / m_bar_mcnt );

				setHP( m_hp );
			}
			// 残りHPと上限をセット
			public void setHP( int hp, int mhp )
			{
				setMHP( mhp );
				setHP( hp );
			}
			// ダメージ
			public void setDamage( int num, int hp )
			{
				// If an animation is still running, the new one starts from the value currently
				// displayed, so consecutive hits continue without a jump.
				float cur = m_hp;
				if( m_hpbar_anim.isEnd() == false )
				{
					cur = m_hpbar_anim.getValue();
				}

				_setHP( hp );

				// _setHP has already reset the old animation, so this starts a single pass from
				// cur to the new HP.
				m_hpbar_anim.init( cur, m_hp, HPBAR_ANIM_TIME, 0f, Lerp.MODE.ONCE );
			}
			// 回復
			public void setHeal( int num, int hp )
			{
				setHP( hp );
			}
			// 属性セット
			public void setAttr( ATTR attr )
			{
				// The last two characters of the current sprite name are replaced with the element
				// as two digits; for example, element 3 gives suffix 03.
				m_attr_icon.spriteName = string.Format( "{0}{1:d2}", m_attr_icon.spriteName.Substring( 0, m_attr_icon.spriteName.Length - 2 ), (int)attr );
			}
			// 属性非表示
			public void setAttrHide( bool b )
			{
				if( m_attr_cover == null ) return;
				m_attr_cover.enabled = b;
			}
			// 職業セット
			public void setJob( JOB_TYPE type )
			{
				if( m_job_icon == null ) return;
				m_job_icon.spriteName = string.Format( "{0}{1:d2}", m_job_icon.spriteName.Substring( 0, m_job_icon.spriteName.Length - 2 ), (int)type );
			}
			// バフセット
			public void setBuff( System.Collections.Generic.List<uint> cond_list )
			{
				if( m_cond_icon == null ) return;
				m_cond_icon.setCond( cond_list );
			}
			// パッシブスキルバフセット
			public void setPassiveBuff( System.Collections.Generic.List<uint> cond_list )
			{
				if( m_cond_icon == null ) return;
				m_cond_icon.setCond( cond_list );
			}

			// 残りHP更新
			private void _setHP( int hp )
			{
				m_hp = hp;
				// HP is clamped at 0, and any running animation is reset.
				if( m_hp < 0 ) m_hp = 0;

				m_hpbar_anim.reset();

				if( m_cond_icon != null )
				{
					m_cond_icon.enable( hp );
				}
			}
			// 残りHPバー更新
			private void _updateHpBar( int hp )
			{
				if( m_bar.initialized == false ) return;

				int max = (int)m_bar.max;

				if( max <= 0 ) return;

				// cnt is the number of full bars beyond the visible one, and rem is the fill of
				// that visible bar. For example, with max 1000 and hp 2500, cnt is 2 and rem is
				// 500.
				int cnt = hp / max;
				int rem = hp % max;
				// An exact multiple is shown as a full bar rather than an empty one. For example,
				// hp 2000 becomes cnt 1 and rem 1000. At hp 0, cnt stays 0.
				if( rem == 0 && cnt > 0 )
				{
					cnt--;
					rem = max;
				}

				if( m_bar_num != null )
				{
					m_bar_num.updateNumber( cnt );
				}
				if( m_bar_img != null )
				{
					// The visible bar uses suffix cnt+1, so with cnt 2 it takes sprite 03.
					m_bar_img.spriteName = string.Format( "{0}{1:d2}", m_bar_img_name, cnt + 1 );
				}
				if( m_dmybar_img != null )
				{
					// When bars remain below, the background bar shows the next lower colour
					// (suffix cnt) at its stored scale. On the last bar it is hidden by zeroing
					// its scale.
					if( cnt > 0 )
					{
						m_dmybar_img.spriteName = string.Format( "{0}{1:d2}", m_bar_img_name, cnt );
						m_dmybar_img.transform.localScale = m_dmybar_scale;
					}
					else
					{
						m_dmybar_img.transform.localScale = Vector3.zero;
					}
				}
				m_bar.setValue( rem );
			}
		}
	}
}

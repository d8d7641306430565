/*
 * Turns a sprite into a value bar by cropping its UV rectangle to match the scale that BarBase
 * applies. Initialization adds a UVAnimator whose single animation holds the sprite's full
 * rectangle. Each calcBar runs BarBase's resize and then sets both From and To of that animation
 * to the cropped rectangle.
 */
using UnityEngine;

namespace ui.common
{
	/// <summary>
	/// SpriteでHPバーとかEXPバーつくるよ
	/// </summary>
	public class SpriteBar : BarBase
	{
		/// <summary>
		/// 派生先の初期化
		/// </summary>
		/// <returns>The initialize.</returns>
		protected override bool _initialize ()
		{
			var sprite = this.GetComponent<UISprite>();
			if(sprite == null)
				return false;

			// UVアニメ準備
			m_sprite_outer = sprite.GetAtlasSprite().outer;
			m_uv_animator = gameObject.AddComponent<UVAnimator>();
			m_uv_animator.anims = new UVAnimator.Anim[1];
			m_uv_animator.anims[0] = new UVAnimator.Anim();
			m_uv_animator.initialize();
			
			// 固定で元のサイズにしておく
			m_uv_animator.anims[0].From = m_sprite_outer;
			m_uv_animator.anims[0].To	= m_sprite_outer;
			m_uv_animator.anims[0].Tween.tween_time = 0.1f;
			m_uv_animator.anims[0].Tween.current_time = 0.0f;
			m_uv_animator.anims[0].Tween.play_mode = TweenBase.PLAY_MODE.PLAY_ONCE;
			
			// The animator must exist before this call: BarBase's initialization calls setLength,
			// which runs calcBar, and calcBar returns early when there is no animator.
			if(!base._initialize())
				return false;

			return true;
		}
		
		/// <summary>
		/// バーを計算
		/// </summary>
		protected override void calcBar ()
		{
			// UVアニメ
			if (m_uv_animator == null)
				return;
			if (m_uv_animator.anims.Length <= 0)
				return;
			if (m_uv_animator.anims[0] == null)
				return;

			// 長さ計算
			base.calcBar();
			// At zero fill the UV rectangle keeps its previous value; the zero scale alone hides
			// the bar.
			if (per <= 0.0f)
				return;

			// UVずらし
			var rect = m_sprite_outer;
			if (isDirH())
			{
				rect.width *= per;
			}
			if (isDirRH())
			{
				rect.width *= per;
				// Reverse directions crop from the near end. For example, with width 100 and per
				// 0.25 the rectangle becomes width 25 with x moved by 75.
				rect.x += m_sprite_outer.width - rect.width;
			}
			if (isDirV())
			{
				rect.height *= per;
			}
			if (isDirRV())
			{
				rect.height *= per;
				rect.y += m_sprite_outer.height - rect.height;
			}

			// UVアニメセット
			m_uv_animator.anims[0].From = rect;
			m_uv_animator.anims[0].To	= rect;
		}

		// UVアニメ
		protected UVAnimator	m_uv_animator;

		// スプライト本来のUV範囲
		protected Rect m_sprite_outer;
	}
}

/*
 * Chains two menu panels. Move stores the panel to open next and starts this panel's in/out
 * animation with EndCallback. When the animation is no longer playing, EndCallback slides the
 * stored panel's Menu_InOut in and clears it.
 */
using UnityEngine;

namespace menu {
	public class Menu_InOut : UI_InOut {

		protected GameObject	m_open_object;

		//------------------------------------------------------------------------------ ▼
		#region パブリックメソッド

		/**
		 * In/Out移動
		 */
		public virtual bool Move( ANIMATION anim, GameObject next_open_menu ) {

			m_open_object = next_open_menu;
			return( ChangeInOut( anim, EndCallback ) );
		}
		#endregion
		//------------------------------------------------------------------------------ ▲

		//------------------------------------------------------------------------------ ▼
		#region イベント

		/**
		 * アニメーション終了後に呼ばれる関数
		 */
		protected void EndCallback() {

			// メニューの開くのをセットする
			if( m_open_object != null ) {

				// アニメーションの再生が終了してしまっていた可能性があるので念の為2回目の終了判定
				if( animation == null || !animation.isPlaying ) {

					Menu_InOut mio = m_open_object.GetComponent< Menu_InOut >();
					if( mio != null ) {
						mio.ChangeInOut( ANIMATION.In );
					}

					// Cleared only after the handoff; if the animation is still playing, the
					// stored panel is kept.
					m_open_object = null;
				}
			}
		}
		#endregion
		//------------------------------------------------------------------------------ ▲
	}
}

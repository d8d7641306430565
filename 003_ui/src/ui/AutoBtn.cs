/*
 * Toggles battle auto mode: each click flips is_auto, whose setter resets the button sprite, then
 * tells HandSet and ArthurPanelSet, which read the new value back.
 */
using UnityEngine;

using battle;

namespace ui {
namespace battle {
	public class AutoBtn : TMonoBehaviourSingleton<AutoBtn> {
		private static readonly string	IN_ANIM_NAME			= "Battle_AutoBtn_In_00";
		private static readonly string	OUT_ANIM_NAME			= "Battle_AutoBtn_Out_00";

		[SerializeField]
		private	UISprite				m_img;

		private	bool					m_is_auto;
		public bool						is_auto { get { return m_is_auto; } set { m_is_auto = value;  update(); } }

		//------------------------------------------------------------
		public void	inout(bool b) {
			if(b) {
				if(animation.IsPlaying(IN_ANIM_NAME) == false) {
					animation.Stop();
					animation.Play(IN_ANIM_NAME);
				}
			} else {
				if(animation.IsPlaying(OUT_ANIM_NAME) == false) {
					animation.Stop();
					animation.Play(OUT_ANIM_NAME);
				}
			}
		}

		//------------------------------------------------------------
		public void	onClick() {
			is_auto					= !is_auto;
			TMonoBehaviourSingleton<HandSet>.Instance.notifySelectAuto();
			TMonoBehaviourSingleton<ArthurPanelSet>.Instance.notifySelectAuto();
		}

		//------------------------------------------------------------
		private void	update() {
			// Replaces the sprite name's last two characters with a two-digit flag, so a name
			// ending 00 becomes one ending 01 when auto is on.
			m_img.spriteName		= string.Format("{0}{1:d2}", m_img.spriteName.Substring(0, m_img.spriteName.Length-2), (is_auto)? 1:0);
		}
	}
}
}

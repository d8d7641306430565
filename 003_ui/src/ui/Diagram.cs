/*
 * Plays the diagram's in or out animation; a call is ignored while the requested animation is
 * already playing, so repeats never restart it.
 */
using UnityEngine;

using battle;

namespace ui {
namespace battle {
	//============================================================
	public class Diagram : TMonoBehaviourSingleton<Diagram> {
		private static readonly string	IN_ANIM_NAME			= "Cmn_Std_In02_00";
		private static readonly string	OUT_ANIM_NAME			= "Cmn_Std_Out02_00";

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
	}
}
}

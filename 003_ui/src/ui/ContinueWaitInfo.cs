/*
 * Info belt for the continue wait: initialize hides it and fills its label from the string table,
 * and inout plays the in or out animation.
 */
using UnityEngine;

using battle;

namespace ui {
namespace battle {
	public class ContinueWaitInfo : INSMonoBehaviour {
		private static readonly string		IN_ANIM_NAME			= "TeamRm_InfoBelt_In_00";
		private static readonly string		OUT_ANIM_NAME			= "TeamRm_InfoBelt_Out_00";

		[SerializeField]
		private UILabel						m_info_lbl;

		private bool						m_is_in				= false;

		//----------------------------------------------------------------
		public bool	initialize() {
			m_is_in					= false;

			gameObject.SetActive(false);
			m_info_lbl.text			= StrTable.format( StrTable.MAIN_ID.BATTLE, 10, 100);
			return true;
		}
	
		//----------------------------------------------------------------
		public void		inout(bool is_in) {
			// Repeated calls with the current state are ignored; the object is activated first
			// because an inactive object cannot play animations.
			if( is_in == m_is_in )
				return;
			m_is_in					= is_in;

			gameObject.SetActive(true);
			if(m_is_in)
			{
				animation.Stop();
				animation.Play(IN_ANIM_NAME);
			}
			else
			{
				animation.Stop();
				animation.Play(OUT_ANIM_NAME);
			}
		}
	}
}
}

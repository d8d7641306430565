/*
 * Window that uses common fade-in and fade-out clips for opening and closing.
 */
using UnityEngine;

namespace ui.battle
{
	public class InfoBelt : ui.cmn.CmnWindow01 
	{
		public override string InAnimationName()
		{
			return "Cmn_Fade_In_00";
		}

		public override string OutAnimationName()
		{
			return "Cmn_Fade_Out_00";
		}
	}
}

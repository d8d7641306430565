/*
 * Adds card-info helpers to CtrlClip: one recalculates the length and refreshes scrolling, and the
 * other resets the target and scroll position to zero.
 */
using UnityEngine;

namespace ui.common
{
    public class CardInfo_CtrlClip : CtrlClip
	{
	    public CardInfo_CtrlClip() {}

	    public void reCalc()
	    {
			calcLength();
			updateScroll();
		}

		public void resetPosition()
		{
	        setTarget(Vector3.zero, true);
	        setScrollPos(Vector3.zero);
		    updateScroll();
		}
	}
}

/*
 * A size-20 card image that only runs the base initialization on Awake.
 */
namespace ui.common
{
    using UnityEngine;

    public class CardIcon20_01 : CardImage
	{
		private void Awake()
		{
			base.initialize(20, false);
		}
	}
}

/*
 * Deck card list that marks itself pressed and notifies every item on press. On a release that
 * follows a press, a flick adds a decaying scroll distance to the scroll target before items are
 * told of the release.
 */
using UnityEngine;

namespace ui.common
{
    public class DeckList : CardClCardList
    {
        public override void onPress()
        {
            m_is_press = true;

            for (int i = 0; i < m_items.Length; ++i)
            {
                m_items[i].notifyPress(true);
            }
        }

        public override void onRelease()
        {
            // A release without a prior press is ignored, so items never get an unmatched release.
            if (!m_is_press)
                return;

            m_is_press = false;

            if (TSingleton<InputMgr>.Instance.isFlick(0))
            {
                var d = TSingleton<InputMgr>.Instance.getMove(0);
                Vector3 t = Vector3.zero;
                // Adds the flick move, then scales it by DECAY_SCALE and adds it again, until its
                // squared length is at most 1. That last small step is still added before the loop
                // stops.
                while (d != Vector3.zero)
                {
                    t += d;
                    if (d.sqrMagnitude > 1f)
                        d *= DECAY_SCALE;
                    else
                        d = Vector3.zero;
                }
                setTarget(getScrollPos() + t, true);
            }

            for (int i = 0; i < m_items.Length; ++i)
            {
                m_items[i].notifyRelease(true);
            }
        }
    }
}

/*
 * Sets the single label of the locked new-story panel to the given text.
 */
using UnityEngine;

namespace ui.story
{
    public class StMainSl_NewLock : TMonoBehaviourSingleton<StMainSl_NewLock>
    {
        [SerializeField] UILabel m_lvnum_lbl = null;

        public void unlockText(string text) {
            m_lvnum_lbl.text = text;
        }
    }
}

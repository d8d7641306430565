/*
 * Toggle states: selected, unselected or disabled; widget states: enabled or disabled.
 */
using UnityEngine;

namespace ui.common
{
    public enum ToggleState
    {
        Selected,
        Unselected,
        Disable
    }

    public enum WidgetState
    {
        Enabled,
        Disabled
    }
}

/*
 * Navi comment window with the home window animations that raises OnCloseWindowDelegate after the
 * base close finishes; the event starts with an empty handler, so raising it needs no null check.
 */
using ui.common;
using UnityEngine;

namespace ui.home {
    public class NaviCommentWindow : MessageWindowBase {
        public event System.Action OnCloseWindowDelegate = () => { };

        protected override string getOpenAnimName() {
            return "Home_Window_In_00";
        }

        protected override string getCloseAnimName() {
            return "Home_Window_Out_00";
        }

        protected override void _close_fin() {
            base._close_fin();
            OnCloseWindowDelegate();
        }
    }
}

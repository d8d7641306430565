/*
 * Base for login bonus windows. Subclasses set isLoadedIcon and call FireLoadedIconEvent once
 * their icons load; isInitializedWindow is true only when both base initialization and icon
 * loading are done.
 */
using UnityEngine;
using ui.cmn;

namespace ui.home {
    public class LoginBonusWindowBase : CmnWindowBase {

        /// <summary>
        /// Starts with an empty handler, so firing the event with no subscribers does not throw.
        /// </summary>
        public event System.Action OnLoadedIconCallback = () => { };
        protected bool isLoadedIcon = false;
        public bool isInitializedWindow {
            get {
                return this.isInitialized && isLoadedIcon;
            }
        }

        public virtual void SetLoginBonusInfo(proto.LoginBonusAccumulateInfo info) { }

        protected void FireLoadedIconEvent() {
            OnLoadedIconCallback();
        }
    }
}

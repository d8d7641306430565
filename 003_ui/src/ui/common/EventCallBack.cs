/*
 * Calls one registered callback with this GameObject. It fires when NGUI's UIButtonMessage invokes
 * onEventCallBack, or, in touchscreen mode, on every frame InputMgr reports a push. setCallback
 * replaces any earlier callback.
 */
using UnityEngine;

namespace ui.common
{
    public class EventCallBack : INSMonoBehaviour
    {
        public delegate void callback(GameObject obj);

        private callback m_cb;
        private bool m_is_touchscreen;

        /// <summary>
        /// Without a callback nothing fires, so touchscreen mode alone does nothing.
        /// </summary>
        private void Update()
        {
            if (!this.isValid())
            {
                return;
            }
            if (!this.m_is_touchscreen || !TSingleton<InputMgr>.Instance.isPush())
            {
                return;
            }
            this.m_cb(base.gameObject);
            return;
        }

        public bool isValid()
        {
            return (this.m_cb != null);
        }

        public void onEventCallBack()
        {
            if (this.isValid())
            {
                this.m_cb(base.gameObject);
            }
            return;
        }

        public void setCallback(callback cb)
        {
            this.m_cb = cb;
            return;
        }

        public void setTouchScreen(bool b)
        {
            this.m_is_touchscreen = b;
            return;
        }

        public void setUIButtonMessage(UIButtonMessage.Trigger trigger)
        {
            UIButtonMessage msg;
            msg = base.gameObject.AddComponent<UIButtonMessage>();
            msg.target = base.gameObject;
            msg.trigger = trigger;
            // UIButtonMessage calls the method by this name on the target, so the string must
            // match onEventCallBack exactly.
            msg.functionName = "onEventCallBack";
        }
    }
}

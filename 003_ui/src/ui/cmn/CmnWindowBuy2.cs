/*
 * Shows a title, a body text and an info text with a single centre button, and turns button
 * presses into the onCenterButtonFunc and onCloseButtonFunc events. DoInitialize points the centre
 * button's UIButtonMessage at this object's OnCenterButton and caches the button's label, so
 * SetCenterButtonText works only after initialization. The device back button raises the close
 * event, and the base class then closes the window because auto-close is left on.
 */
using UnityEngine;
 
using proto;

namespace ui.cmn
{
    /// <summary>
    /// 共通ウィンドウ2.
    /// </summary>
    public class CmnWindowBuy2 : CmnWindowBase
    {
        //----------------------------------------------------------------------------
        /*
         *	イベント.
         */
        //----------------------------------------------------------------------------

        public event System.Action onCenterButtonFunc;          // 中央ボタン.
        public event System.Action onCloseButtonFunc;           // 閉じるボタン.

        //----------------------------------------------------------------------------
        /*
         *	メンバ変数.
         */
        //----------------------------------------------------------------------------
        [SerializeField] private GameObject centerButton;

        [SerializeField] private UILabel titleText;             /**< タイトルテキスト. */

        [SerializeField] private UILabel bodyText;              /**< ボディテキスト. */

        [SerializeField] private UILabel infoText;              /**< 情報テキスト. */

        /// <summary>
        /// Found during DoInitialize among the centre button's children; SetCenterButtonText
        /// depends on it.
        /// </summary>
        private UILabel centerButtonText;                       /**< 中央ボタンテキスト. */

        //----------------------------------------------------------------------------
        /*
         *	関数.
         */
        //----------------------------------------------------------------------------

        // 初期化.
        protected override bool DoInitialize()
        {
            var centerButtonMessage = centerButton.GetComponent<UIButtonMessage>();
            // UIButtonMessage looks up the method by its name string, so renaming OnCenterButton
            // without updating this string stops the event from firing.
            centerButtonMessage.target = gameObject;
            centerButtonMessage.functionName = "OnCenterButton";

            centerButtonText = centerButton.GetComponentInChildren<UILabel>();

            return true;
        }

        // タイトルテキスト設定.
        public void SetTitleText(string text)
        {
            titleText.text = text;
        }

        // ボディテキスト設定.
        public void SetBodyText(string text)
        {
            bodyText.text = text;
        }

        // 情報テキスト設定.
        public void SetInfoText(string text, Color col)
        {
            infoText.text = text;
            infoText.color = col;
        }

        // 中央ボタンテキスト設定.
        public void SetCenterButtonText(string text)
        {
            centerButtonText.text = text;
        }

        // 中央ボタンが押されたらメッセージ送信される場所.
        void OnCenterButton(GameObject button)
        {
            // With no subscriber, the press does nothing.
            if (onCenterButtonFunc != null)
            {
                onCenterButtonFunc();
            }
        }

        // 閉じるボタンが押されたらメッセージ送信される場所.
        void OnCloseButton(GameObject button)
        {
            if (onCloseButtonFunc != null)
            {
                onCloseButtonFunc();
            }
        }

        // 戻るボタン.
        protected override void DoNotifyBack()
        {
            // Passes null as the button because no button was pressed; afterwards the base
            // NotifyBack closes the window.
            OnCloseButton(null);
        }
    }
}

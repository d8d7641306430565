/*
 * Dialog variants built on CmnWindowBase. CmnWindow01 shows one message. CmnWindow02 has left and
 * right buttons that can close the window after their handler runs. CmnWindow03 and CmnWindow04
 * wire two or three buttons to handlers in DoInitialize and find the button labels among the
 * buttons' children. CmnWindow06 has one center button whose sprite and label outline colour can
 * be switched, and it routes back to that button. Body and message texts pass through
 * StrTable.convTag, while titles and button labels are set as given.
 */
using UnityEngine;

namespace ui.cmn
{
	//!< CmnWindow1.
	public class CmnWindow01 : CmnWindowBase
	{
		#region プライベート変数.
		[SerializeField]
		protected UILabel m_msg_lbl		= null;		//!< メッセージラベル.
		#endregion

	#region Function.
		//! メッセージの設定.
		public void setMsg(string msg)
		{
			m_msg_lbl.text = StrTable.convTag(msg);
		}
		#endregion
	}
	
	//!< CmnWindow2.
	public class CmnWindow02 : CmnWindowBase
	{
		[SerializeField] private UILabel m_titleText		= null;
		[SerializeField] private UILabel m_bodyText			= null;
		[SerializeField] private UILabel m_leftButtonText	= null;
		[SerializeField] private UILabel m_rightButtonText	= null;

		#region デリゲート変数.
		public event System.Action onLeftButtonFunc;
		public event System.Action onRightButtonFunc;
		#endregion

		/// <summary>
		/// When true, each button closes the window after its handler; the default false leaves
		/// closing to the handlers.
		/// </summary>
		private bool			m_is_autoclose		= false;

		public void SetTitleText( string text) { m_titleText.text = text; }//スラッシュコマンド不要
		public void SetBodyText( string text ) { m_bodyText.text = StrTable.convTag(text); }
		public void SetLeftButtonText( string text ) { m_leftButtonText.text = text; }
		public void SetRightButtonText( string text ) { m_rightButtonText.text = text; }

		public void SetAutoClose(bool b) { m_is_autoclose = b; }

		// それぞれのボタン.
		private void OnLeftButton(UnityEngine.GameObject button)
		{
			// The handler runs before the automatic close, so it sees the window still open.
			if (onLeftButtonFunc != null) {
				onLeftButtonFunc();
			}
			if (m_is_autoclose) {
				Close();
			}
		}
		private void OnRightButton(UnityEngine.GameObject button)
		{
			if (onRightButtonFunc != null) {
				onRightButtonFunc();
			}
			if (m_is_autoclose) {
				Close();
			}
		}
	}

	//前バージョンのやつ.
	public class CmnWindow03 : CmnWindowBase
	{
		#region デリゲート変数.
		public event System.Action onLeftButtonFunc;
		public event System.Action onRightButtonFunc;
		#endregion

		[SerializeField]
		private UnityEngine.GameObject	leftButton;
		[SerializeField]
		private UnityEngine.GameObject	rightButton;
		[SerializeField]
		private UILabel					titleText;
		[SerializeField]
		private UILabel					bodyText;
		private UILabel					leftButtonText;
		private UILabel					rightButtonText;

		//! 初期化関数.
		protected override bool DoInitialize()
		{
			// Each button's UIButtonMessage is pointed at this object and a method name, so NGUI
			// reaches the private OnLeftButton and OnRightButton below by name; renaming those
			// methods disconnects the buttons.
			UIButtonMessage btnMsg = leftButton.GetComponent<UIButtonMessage>();
			btnMsg.target = base.gameObject;
			btnMsg.functionName = "OnLeftButton";
			btnMsg = rightButton.GetComponent<UIButtonMessage>();
			btnMsg.target = base.gameObject;
			btnMsg.functionName = "OnRightButton";
			
			// The button label references are found only here, so SetLeftButtonText and
			// SetRightButtonText need DoInitialize to have run first.
			leftButtonText = leftButton.GetComponentInChildren<UILabel>();
			rightButtonText = rightButton.GetComponentInChildren<UILabel>();

			return true;
		}

		public void SetTitleText(string text) { titleText.text = text; }
		public void SetBodyText(string text) { bodyText.text = StrTable.convTag(text); }
		public void SetLeftButtonText(string text) { leftButtonText.text = text; }
		public void SetRightButtonText(string text) { rightButtonText.text = text; }

		// それぞれのボタン.
		private void OnLeftButton(UnityEngine.GameObject button)
		{
			// Neither button handler closes the window; closing is left to the subscriber.
			if (onLeftButtonFunc != null) {
				onLeftButtonFunc();
			}
		}
		private void OnRightButton(UnityEngine.GameObject button)
		{
			if (onRightButtonFunc != null) {
				onRightButtonFunc();
			}
		}
	}

	//!< CmnWindow4.
	public class CmnWindow04 : CmnWindowBase
	{
		#region デリゲート変数.
		public event System.Action onLeftButtonFunc;
		public event System.Action onCenterButtonFunc;
		public event System.Action onRightButtonFunc;
		#endregion
		
		[SerializeField] private UnityEngine.GameObject	leftButton;
		[SerializeField] private UnityEngine.GameObject	centerButton;
		[SerializeField] private UnityEngine.GameObject	rightButton;
		[SerializeField] private UILabel				titleText;
		[SerializeField] private UILabel				bodyText;
						 private UILabel				leftButtonText;
						 private UILabel				centerButtonText;
						 private UILabel				rightButtonText;
		
		// 初期化関数.
		protected override bool DoInitialize()
		{
			// Same wiring as CmnWindow03, with a third center button mapped to OnCenterButton.
			UIButtonMessage btnMsg = leftButton.GetComponent<UIButtonMessage>();
			btnMsg.target = base.gameObject;
			btnMsg.functionName = "OnLeftButton";
			btnMsg = centerButton.GetComponent<UIButtonMessage>();
			btnMsg.target = base.gameObject;
			btnMsg.functionName = "OnCenterButton";
			btnMsg = rightButton.GetComponent<UIButtonMessage>();
			btnMsg.target = base.gameObject;
			btnMsg.functionName = "OnRightButton";
			
			// Each label is the first UILabel on the button or its children, and the
			// Set...ButtonText methods need these lookups done first.
			leftButtonText = leftButton.GetComponentInChildren<UILabel>();
			centerButtonText = centerButton.GetComponentInChildren<UILabel>();
			rightButtonText = rightButton.GetComponentInChildren<UILabel>();
			
			return true;
		}
		
		public void SetTitleText(string text) { titleText.text = text; }
		public void SetBodyText(string text) { bodyText.text = StrTable.convTag(text); }
		public void SetLeftButtonText(string text) { leftButtonText.text = text; }
		public void SetCenterButtonText(string text) { centerButtonText.text = text; }
		public void SetRightButtonText(string text) { rightButtonText.text = text; }
		
		// それぞれのボタン.
		private void OnLeftButton(UnityEngine.GameObject button)
		{
			if (onLeftButtonFunc != null) {
				onLeftButtonFunc();
			}
		}
		private void OnCenterButton(UnityEngine.GameObject button)
		{
			if (onCenterButtonFunc != null) {
				onCenterButtonFunc();
			}
		}
		private void OnRightButton(UnityEngine.GameObject button)
		{
			if (onRightButtonFunc != null) {
				onRightButtonFunc();
			}
		}
	}

	//左右ボタン消して、ボタンの色が選べるバージョンです.
	public class CmnWindow06 : CmnWindowBase
	{
		#region Enum.
		/// <summary>
		/// Chooses the sprite and outline-colour pair applied in SetCenterButtonSprite.
		/// </summary>
		public enum BtnSprite
		{
			Rad   = 0,
			Blue    = 1,
		}
		#endregion

		#region デリゲート変数.
		public event System.Action onCenterButtonFunc;
		#endregion

		[SerializeField] private UnityEngine.GameObject	centerButton;
		[SerializeField] private UILabel				titleText;
		[SerializeField] private UILabel				bodyText;
		private UILabel									centerButtonText;
		private UISprite								centerButtonSprite;

		// 初期化関数.
		protected override bool DoInitialize()
		{
			UIButtonMessage btnMsg = centerButton.GetComponent<UIButtonMessage>();
			btnMsg.target = base.gameObject;
			btnMsg.functionName = "OnCenterButton";
			centerButtonText = centerButton.GetComponentInChildren<UILabel>();
			// Both the label and the sprite are looked up only here, so SetCenterButtonText and
			// SetCenterButtonSprite need DoInitialize first.
			centerButtonSprite = centerButton.GetComponentInChildren<UISprite>();
			return true;
		}
		
		public void SetTitleText(string text) { titleText.text = text; }
		public void SetBodyText(string text) { bodyText.text = StrTable.convTag(text); }
		public void SetCenterButtonText(string text) { centerButtonText.text = text; }
		public void SetCenterButtonSprite(BtnSprite color)
		{
			// スプライトの選択.
			switch (color) {
			// Each choice pairs a sprite name with an outline colour given as 0-255 channel values
			// divided by 255; a value outside the enum changes nothing.
			case BtnSprite.Rad:
				centerButtonSprite.spriteName = "Cmn_Btn21_00";
				centerButtonText.effectColor = new UnityEngine.Color(123f/255, 31f/255, 13f/255);
				break;
			case BtnSprite.Blue:
				centerButtonSprite.spriteName = "Cmn_Btn22_00";
				centerButtonText.effectColor = new UnityEngine.Color(21f/255, 58f/255, 99f/255);
				break;
			}
		}

		// それぞれのボタン.
		private void OnCenterButton(UnityEngine.GameObject button)
		{
			if (onCenterButtonFunc != null) {
				onCenterButtonFunc();
			}
		}

		//! 戻るボタン通知.
		override protected void DoNotifyBack()
		{
			// Back acts like a press of the center button and fires its handler; nothing here
			// closes the window.
			OnCenterButton(null);
		}
	}
}

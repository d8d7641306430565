/*
 * A text input window with title, body and one center button. Each frame it shows the placeholder
 * label only while the input is empty. DoInitialize fills the input with defaultInputText, so that
 * text must be set before initialization. It selects the input once the open animation ends and
 * leaves the window inactive. The center button reports the current text without closing; the
 * close button closes.
 */
using UnityEngine;
using System;

namespace ui {
	namespace cmn {
		public class CmnInputWindow : CmnWindowBase { 
			[SerializeField] private UIInput input;
			[SerializeField] private UILabel titleLabel;
			[SerializeField] private UILabel bodyLabel;
			[SerializeField] private UILabel defaultLabel;
			[SerializeField] private UILabel centerButtonLabel;

			protected string m_def_input_text = string.Empty;

			public event Action<string> OnCenterButtonFunc;

			public string defaultInputText
			{
				get { return m_def_input_text;}
				set { m_def_input_text = value;}
			}

			protected void Update() {
				if(input != null && input.label != null && defaultLabel != null) {
					// An empty input shows the placeholder; any text shows the input's own label.
					bool exists_input_text = 0 < input.text.Length;
					defaultLabel.gameObject.SetActive(!exists_input_text);
					input.label.gameObject.SetActive(exists_input_text);
				}
			}

			#region mono
			protected override bool DoInitialize() {
				if (this.defaultInputText != null && this.input != null)
				{
					this.input.text = this.defaultInputText;

					// The input is selected only after the open animation has finished.
					this.endedOpenAnimationFunc += () =>{
						this.input.selected = true;
					};
				}

				//ウィンドウOFF
				this.gameObject.SetActive(false);

				return true; 
			}

			public void SetTitleText(string text) {
				this.titleLabel.text = text;
			}

			public void SetBodyText(string text) {
				this.bodyLabel.text = text;
			}

			public void SetCenterButtonText(string text) {
				this.centerButtonLabel.text = text;
			}

			/// <summary>
			/// 入力出来る文字数最大値の変更
			/// </summary>
			/// <param name="max_chars">Max chars.</param>
			public void SetMaxInputChars(int max_chars)
			{
				if (input != null) {
					// Does nothing when no input is linked.
					input.maxChars = max_chars;
				}
			}
			#endregion // mono

			#region event funcion
			void OnCenterButton(GameObject button) {
				if (OnCenterButtonFunc != null) {
					// Reports an empty string if no input is linked.
					OnCenterButtonFunc(input != null ? input.text : string.Empty);
				}
			}

			void OnCloseButton(GameObject button) {
				Close();
			}
			#endregion // event funcion
			#region onEvent function
			private void onSubmitNameInput(string str) {
				NativeUtility.DisableNavUI();
			}
			#endregion // onEvent function
		} // CmnInputWindow
	} // namespace cmn
} // namespace ui

/*
 * Download progress bar with a text label; initialize must run before setProgress.
 */
using UnityEngine;

namespace ui {
	namespace cmn {
		/// <summary>
		/// ダウンロードの進捗バー
		/// </summary>
		public class CmnDownloadBar : INSMonoBehaviour {
			[SerializeField] private ui.common.BarBase m_bar;
			[SerializeField] private UILabel m_lbl;
			
			private static readonly string PROGRESS_TEXT_FMT = "{0:d}/{1:d}  {2:d}%";
			
			/// <summary>
			/// 初期化
			/// </summary>
			public bool initialize() {
				this.m_bar.initialize();
				// The bar works in percent, 0 to 100.
				this.m_bar.setRange(0f, 100f);
				this.m_bar.setValue(0f);
				return true;
			}
			
			/// <summary>
			/// 進捗設定
			/// </summary>
			public void setProgress(int now, int end, float progress) {
				float percent = progress * 100f;
				// Only the label truncates the percent. For 3 of 7, progress is about 0.4286, so
				// the label reads "3/7  42%" while the bar gets 42.86.
				this.m_lbl.text = string.Format(PROGRESS_TEXT_FMT, now, end, (int)(percent));
				this.m_bar.setValue(percent);
			}
			
			/// <summary>進捗設定</summary>
			public void setProgress(int now, int end) {
				// An end of zero or less counts as complete (1, that is 100%) and avoids dividing
				// by zero.
				this.setProgress(
					now,
					end,
					end <= 0 ?
						1f :
						(float)now / (float)end
				);
			}
		}
	}
}

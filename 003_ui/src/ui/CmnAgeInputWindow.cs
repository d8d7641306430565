/*
 * Lets the user pick a birth year and month and reports them as integers through OnRegisterFunc,
 * or reports a cancel through OnCancelFunc. DoInitialize starts loading a shared text picker
 * window in the background. It then builds the year texts from 1915 up to the current server year
 * and the month texts "01" to "12", and fills the labels. OnEditYear and OnEditMonth open that
 * picker on one list and record which field is being edited, so that OnPickerDecisionButton knows
 * which label and index to update. The register button parses the two label texts back into
 * numbers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace ui {
	namespace cmn {
		public class CmnAgeInputWindow : CmnWindowBase { 
			[SerializeField]
			private UILabel titleText;
			[SerializeField]
			private UILabel[] bodyTexts;
			[SerializeField]
			private UILabel yearLabel;
			[SerializeField]
			private UILabel monthLabel;
			[SerializeField]
			private UILabel explainLabel;

			/// <summary>
			/// Loaded in the background by DoInitialize and stays null if that load fails; it is
			/// shared by both the year and the month edit.
			/// </summary>
			CmnTextPickerWindow selectPickerWindow = null;
			string[] yearSelectPickerTexts;
			string[] monthSelectPickerTexts;

			/// <summary>
			/// Start at 0 and are kept between picker openings, so the picker reopens on the last
			/// chosen row.
			/// </summary>
			int lastYearSelectedIndex;
			int lastMonthSelectedIndex;

			/// <summary>
			/// Set by OnEditYear or OnEditMonth before the picker opens, and read when the picker
			/// reports a choice.
			/// </summary>
			EditType nowEditType;
			enum EditType {
				Year,
				Month,
			}

			public event Action<int, int> OnRegisterFunc;//(year, month)
			public event Action OnCancelFunc;
			readonly int oldestYear = 1915;
			readonly int firstSelectYear = 1915;
			protected override bool DoInitialize() {
				// InitWait is paired with InitWaitEnd on both paths of the picker load callback,
				// so initialization waits for that load to finish.
				this.InitWait();

				//ピッカー読み込み
				UIMgr.create2DAsync("Cmn_WindowPicker", Global.ANCHOR.C, Global.LAYER.N_TOP, delegate(GameObject obj) {
					if(obj == null) {
						this.InitWaitEnd();
						return;
					}

					this.selectPickerWindow = obj.GetComponent<CmnTextPickerWindow>();
					if(this.selectPickerWindow != null) {
						this.selectPickerWindow.Initialize();
						this.selectPickerWindow.OnDecisionButtonFunc += this.OnPickerDecisionButton;
					}

					// The picker stays hidden until OpenWithTextsAndIndex is called on it.
					obj.SetActive(false);

					this.InitWaitEnd();
					return;
				}, this);

				//年選択
				List<string> yearList = new List<string>();
				DateTime now = TSingleton<SVTime>.getInstance.GetNow();
				for(int i=oldestYear;i<=now.Year;i++) {
					yearList.Add(i.ToString());
				}
				this.yearSelectPickerTexts = yearList.ToArray();

				// Because the list starts at oldestYear, which equals firstSelectYear, the match
				// is at index 0. FindIndex returns -1 only if the current year is before 1915, and
				// then the index keeps its default of 0.
				int firstIndex = Array.FindIndex(this.yearSelectPickerTexts, delegate(string year_str)
				{
					return (int.Parse(year_str) == firstSelectYear);
				});
				if(firstIndex != -1) { lastYearSelectedIndex = firstIndex; }


				//月選択
				List<string> monthList = new List<string>();
				for(int i=1;i<=12;i++) {
					// d2 pads to two digits, so 3 becomes "03".
					monthList.Add(string.Format("{0:d2}", i));
				}
				this.monthSelectPickerTexts = monthList.ToArray();


				//テキスト
				titleText.text = StrTable.getString(StrTable.MAIN_ID.SHOP, 300, 0);
				for(int i=0; i<bodyTexts.Length; i++) {
					bodyTexts[i].text = StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.SHOP, 300, i+1));
				}

				string explain = StrTable.getString(StrTable.MAIN_ID.SHOP, 600, 0);
				explain = string.Format(explain, "5,000円", "30,000円");
				explainLabel.text = StrTable.convTag(explain);

				//テキスト初期化
				yearLabel.text = this.yearSelectPickerTexts[lastYearSelectedIndex];
				monthLabel.text = this.monthSelectPickerTexts[lastMonthSelectedIndex];

				return true;
			}

			protected override void DoDestroy() {
				if(this.selectPickerWindow != null) {
					UnityEngine.Object.Destroy(this.selectPickerWindow.gameObject);
					this.selectPickerWindow = null;
				}
			}


			void OnEditYear() {
				this.nowEditType = EditType.Year;
				this.selectPickerWindow.OpenWithTextsAndIndex(this.yearSelectPickerTexts, lastYearSelectedIndex);
			}
			void OnEditMonth() {
				this.nowEditType = EditType.Month;
				this.selectPickerWindow.OpenWithTextsAndIndex(this.monthSelectPickerTexts, lastMonthSelectedIndex);
			}

			void OnPickerDecisionButton(int selected_index) {
				switch(this.nowEditType) {
				case EditType.Year:
					this.yearLabel.text = this.yearSelectPickerTexts[selected_index];
					lastYearSelectedIndex = selected_index;
					break;
				case EditType.Month:
					// Parsing and reformatting gives back the same text, so "07" stays "07".
					this.monthLabel.text = string.Format("{0:d2}", int.Parse(this.monthSelectPickerTexts[selected_index]));
					lastMonthSelectedIndex = selected_index;
					break;
				}
			}

			/// --------------------------------------------------------
			/// ButtonCallBack
			/// --------------------------------------------------------

			void OnRegisterButton(GameObject button) {
				// The window closes before the callback runs. The labels only ever hold texts from
				// the picker arrays, so int.Parse gets digits.
				this.Close();
				if(OnRegisterFunc != null) { OnRegisterFunc(int.Parse(yearLabel.text), int.Parse(monthLabel.text)); }
			}

			void OnCancelButton(GameObject button) {
				this.Close();
				if(OnCancelFunc != null) { OnCancelFunc(); }
			}

			/// <summary>
			/// The back action takes the same path as the cancel button.
			/// </summary>
			protected override void DoNotifyBack() {
				OnCancelButton(null);
			}

		} // CmnAgeInputWindow
	} // namespace cmn
} // namespace ui

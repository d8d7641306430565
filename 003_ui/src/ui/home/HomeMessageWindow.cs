/*
 * Home message window that uses the home in and out window animations; its onClick override is
 * empty, so clicks do nothing.
 */
using ui.common;

namespace ui.home {
    public class HomeMessageWindow : MessageWindowBase {
        protected override string getOpenAnimName() {
            return "Home_Window_In_00";
        }

        protected override string getCloseAnimName() {
            return "Home_Window_Out_00";
        }

        public override void onClick() {
			// 入力を無効にする
        }
    }
}

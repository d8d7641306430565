/*
 * Message window with no animations of its own; callers finish opening and closing by calling
 * openEnded and closeEnded.
 */
using ui.common;

public class HomePopupMessageWindow : MessageWindowBase {
    public void openEnded() {
        _open_fin();
    }

    public void closeEnded() {
        _close_fin();
    }

    //アニメーションを実装しないようにする
    protected override void openAnimation() {
    }

    protected override void closeAnimation() {
    }


}

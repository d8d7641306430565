/*
 * Base for popup windows that open and close with an animation. Awake hooks the device back button
 * and the scene-change callback, then runs Initialize, which calls the overridable DoInitialize
 * once. Open and Close flip isOpen, call the DoOpen and DoClose hooks, and swap between the open
 * and close animation coroutines; the close coroutine deactivates the object when it finishes.
 * While a subclass holds InitWait, Open and Close only adjust open_request_count, and the
 * InitWaitEnd that ends the wait replays a pending Open. Destroying the object unhooks the
 * callbacks, runs DoDestroy and raises destroyFunc.
 */
using UnityEngine;
using System.Collections;

namespace ui.cmn
{
public class CmnWindowBase : INSMonoBehaviour
{
	//----------------------------------------------------------------------------
	/*
	 *	イベント.
	 */
	//----------------------------------------------------------------------------
	public event System.Action endedOpenAnimationFunc;            /**< 開くアニメーションが終了した時に呼ばれるイベント */
	public event System.Action endedCloseAnimationFunc;           /**< 閉じるアニメーションが終了した時に呼ばれるイベント */
	public event System.Action notifyBackFunc;                    /**< デバイスの戻るボタンが押された時に呼ばれるイベント */

    public event System.Action destroyFunc;                       /**< 消える時に呼ばれるイベント */

	//----------------------------------------------------------------------------
	/*
	 *	パブリック変数.
	 */
	//----------------------------------------------------------------------------

	//! ウィンドウが開かれているか */
	public bool isOpen
    {
        // Only Initialize, Open and Close set this, and Close clears it before the close animation
        // plays, so it does not tell whether the window is still visible.
        get; private set;
    }

    /// <summary>
    /// メインウィンドウが開かれるときのアニメーション名を取得する.
    /// 再生されない場合はアニメーション名にnullを返します.
    /// </summary>
    /// <returns>アニメーション名.</returns>
	virtual public string InAnimationName()
	{
		// Subclasses override these; a null or empty name skips Play, and the coroutine then only
		// waits for any animation already playing.
		return "Cmn_Pop_In_00";
	}

    /// <summary>
    /// メインウィンドウが閉じられるときのアニメーション名を取得する.
    /// 再生されない場合はアニメーション名にnullを返します.
    /// </summary>
    /// <returns>アニメーション名.</returns>
	virtual public string OutAnimationName()
	{
		return "Cmn_Pop_Out_00";
	}

    public bool isInitWait
    {
        // Positive while some InitWait call has no matching InitWaitEnd.
        get { return (init_wait_count > 0); }
    }

	//----------------------------------------------------------------------------
	/*
	 *	メンバ変数.
	 */
	//----------------------------------------------------------------------------
	protected bool isInitialized = false;					/**< 初期化されたかどうか. */
	protected int init_wait_count = 0;						/**< 初期化待ちカウント */
	/// <summary>
	/// Only whether this is positive matters, because InitWaitEnd opens once and then resets it to
	/// zero.
	/// </summary>
	protected int open_request_count = 0;					/**< オープンリクエストされた数(WaitEnd時に加算)*/
	protected bool isBackButtonAutoClose = true;			/**< 戻るボタンをトリガーにしたRootWindowのCloseを自動的に呼び出すか */

	//----------------------------------------------------------------------------
	/*
	 *	関数.
	 */
	//----------------------------------------------------------------------------
    // 始動.
    virtual protected void Awake()
    {
        // Every instance subscribes, and the matching removals in OnDestroy keep the singletons
        // from holding delegates to a destroyed window.
        TSingleton<InputMgr>.Instance.m_notify_popup_back += this.NotifyBack;
        TSingleton<scene.SimpleSceneMgr>.Instance.rendition_start_callback += this.OnSceneChange;

        // Initialize is also public, so it can be called before Awake; isInitialized turns later
        // calls into no-ops.
        Initialize();
    }

    // 終了時.
    protected override void OnDestroy()
    {
        TSingleton<InputMgr>.Instance.m_notify_popup_back -= this.NotifyBack;
        TSingleton<scene.SimpleSceneMgr>.Instance.rendition_start_callback -= this.OnSceneChange;

        // DoDestroy runs before destroyFunc, so subclass cleanup is finished by the time listeners
        // are told.
        DoDestroy();

		if( destroyFunc != null ) {
            destroyFunc();
		}

        base.OnDestroy();
	}

	// ウィンドウを初期化します
	public bool Initialize()
	{
		// After a successful DoInitialize, calls return true at once; if it returned false,
		// isInitialized stays false and the next call tries again.
		if(isInitialized) return true;

		isOpen = false;
		
		if(!DoInitialize()) return false;

		isInitialized = true;

		return true;
	}

	// 初期化が完了するまで待つフラグを立てます
	protected void InitWait()
	{
		// Waits nest: each call needs one matching InitWaitEnd.
		init_wait_count++;
	}

	// 初期化が完了したのでフラグを戻します
	protected void InitWaitEnd()
	{
        --init_wait_count;

		// Only the call that brings the count to zero or below replays a held Open. For example,
		// InitWait twice, Open, then InitWaitEnd twice opens on the second end; if a Close
		// cancelled the Open, the request count is zero and nothing opens.
		if( init_wait_count <= 0 &&
            0<open_request_count ) {
			open_request_count = 0;
			Open();
        }
	}

	// 初期化の中身
	virtual protected bool DoInitialize()
	{
		return true;
	}

	// 破棄します
	virtual protected void DoDestroy()
	{
	}

	// ウィンドウを開きます
	public void Open()
	{
		// Calling Open on a window that is already open does nothing, so DoOpen and the open
		// animation run once per opening.
		if(isOpen) return;

        if (isInitWait) {
			// The window stays inactive until InitWaitEnd replays this request.
			open_request_count++;
            return;
        }
		
		isOpen = true;

		// The object is activated before DoOpen and StartCoroutine, because coroutines cannot
		// start on an inactive GameObject.
		gameObject.SetActive(true);

		DoOpen();

		// Stopping the close coroutine keeps it from deactivating a window that was reopened
		// partway through closing.
		StopCoroutine("PlayCloseAnimation");
		StartCoroutine("PlayOpenAnimation");
	}

	// ウィンドウを閉じます
	public void Close()
	{
		// A Close made during an init wait gets past this check although isOpen is still false,
		// so it takes back an Open held in open_request_count.
		if(!isOpen && open_request_count <= 0) return;

        if (isInitWait) {
			open_request_count--;
            return;
        }

		isOpen = false;

		DoClose();

		// Stopping the open coroutine means endedOpenAnimationFunc is not raised for a window that
		// is already closing.
		StopCoroutine("PlayOpenAnimation");
		StartCoroutine("PlayCloseAnimation");
	}

	// ウィンドウを開いている最中に呼ばれます
	virtual protected void DoOpen()
	{
	}
	
	// ウィンドウを閉じている最中に呼ばれます
	virtual protected void DoClose()
	{
	}

	// ウィンドウを開くアニメーションを再生します
	IEnumerator PlayOpenAnimation()
	{
		string open_anim_name = InAnimationName();
        if (!string.IsNullOrEmpty(open_anim_name)) {
		    gameObject.animation.Play(open_anim_name);
        }

		// Waits, one frame per check, for every animation on the object to end, not only the one
		// started here.
		while(gameObject.animation.isPlaying)
		{
			yield return 0;
		}

		if( endedOpenAnimationFunc != null ) {
			endedOpenAnimationFunc();
		}
	}

	// ウィンドウを閉じるアニメーションを再生します
	IEnumerator PlayCloseAnimation()
	{
		string outAnimName = OutAnimationName();
		if (!string.IsNullOrEmpty(outAnimName)) {
		    gameObject.animation.Play(outAnimName);
		}

		while(gameObject.animation.isPlaying)
		{
			yield return 0;
		}

		// Runs only after the animation ends; a reopen that stops this coroutine first leaves the
		// object active.
		gameObject.SetActive(false);

		if( endedCloseAnimationFunc != null ) {
			endedCloseAnimationFunc();
		}
	}

	// 戻るボタンを押した時に呼ばれます。Closeを呼ばず処理した場合、falseを戻して下さい。
	virtual protected bool NotifyBack()
	{
		// A closed window ignores the press and returns false.
		if(!isOpen) return false;
		
		DoNotifyBack();

		if( notifyBackFunc != null ) {
			notifyBackFunc();
		}

		// Subclasses that clear isBackButtonAutoClose keep the window open and must close it
		// themselves.
		if( isBackButtonAutoClose ) {
			Close();
		}

		return true;
	}

	virtual protected void DoNotifyBack()
	{
	}

	// シーン切り替え時に破棄します
	protected void OnSceneChange()
	{
		// Destroying the GameObject also runs OnDestroy, which removes both subscriptions.
		Destroy(this.gameObject);
	}
}
}

/*
 * Shows the login-bonus windows from a HomeShow reply one after another, in the fixed order
 * beginner, daily, total, then each event entry, and finally raises the end event. A stage whose
 * array is null is skipped without opening a window. Each window's close-animation handler
 * destroys that window and opens the next stage, so the chain advances only through these
 * handlers. homeShowData keeps the reply for those later steps, bonusWindow holds the current
 * window, and currentAccumulateIndex picks the event entry being shown.
 */
using UnityEngine;
using proto;
using ui.home;

/// <summary>
/// ログインボーナスを実行するためのクラス.
/// </summary>
class LoginBonusExecutor
{
    #region フィールド

    /// <summary>
    /// サーバから受け取ったHomeShow時のデータ.
    /// </summary>
    private HomeShowReceiveData homeShowData;

    /// <summary>
    /// 現在開いているログインボーナスWindow.
    /// </summary>
    private GameObject bonusWindow;

    /// <summary>
    /// 何番目のアキュムレートボーナス(7日/15日/35日)か.
    /// </summary>
    private int currentAccumulateIndex;

    #endregion


    #region イベントハンドラ

    /// <summary>
    /// Each handler field starts as an empty lambda, so it can be invoked without a null check even
    /// when nothing has subscribed.
    /// </summary>
    private System.Action onStartBeginnerLoginBonus = () => { };
    public event System.Action OnStartBeginnerLoginBonus
    {
        add { this.onStartBeginnerLoginBonus += value; }
        remove { this.onStartBeginnerLoginBonus -= value; }
    }

    private System.Action onStartDailyLoginBonus = () => { };
    public event System.Action OnStartDailyLoginBonus
    {
        add { this.onStartDailyLoginBonus += value; }
        remove { this.onStartDailyLoginBonus -= value; }
    }

    private System.Action onStartTotalLoginBonus = () => { };
    public event System.Action OnStartTotalLoginBonus
    {
        add { this.onStartTotalLoginBonus += value; }
        remove { this.onStartTotalLoginBonus -= value; }
    }

    private System.Action onEndedLoginBonusProcessFunc = () => { };
    public event System.Action OnEndedLoginBonusProcessFunc
    {
        add { this.onEndedLoginBonusProcessFunc += value; }
        remove { this.onEndedLoginBonusProcessFunc -= value; }
    }

    #endregion

    public void ExecLoginBonus(HomeShowReceiveData home_data)
    {
        // The reply is stored first because the close handlers read it later, after this call has
        // returned.
        homeShowData = home_data;

        OpenBeginnerBonus(home_data);
    }

    private void OpenBeginnerBonus(HomeShowReceiveData home_data)
    {
        // A null array skips the stage and its start event, moving straight to the daily stage.
        if (home_data.login_bonus_beginner == null)
        {
            OpenDailyBonus(home_data);
            return;
        }

        this.onStartBeginnerLoginBonus();

        UIMgr.create2DAsync("Home_FtLoginWindow", Global.ANCHOR.C, Global.LAYER.N, OnCreateBeginnerLoginBonusWindow);
    }

    private void OnCreateBeginnerLoginBonusWindow(GameObject obj)
    {
        bonusWindow = obj;

        BeginnerLoginBonusWindow window_script = bonusWindow.GetComponent<BeginnerLoginBonusWindow>();

        // An initialized window opens at once. Otherwise it is hidden and opens with its data only
        // after its icons finish loading. The close handler is attached in both cases.
        if (window_script.isInitializedWindow)
        {
            window_script.endedCloseAnimationFunc += OnBeginnerBonusClose;

            window_script.Open();

            window_script.SetLoginBonusInfo(homeShowData.login_bonus_beginner[0]);
        }
        else
        {
            window_script.OnLoadedIconCallback += () =>
            {
                window_script.Open();

                window_script.SetLoginBonusInfo(homeShowData.login_bonus_beginner[0]);
            };

            bonusWindow.SetActive(false);

            window_script.endedCloseAnimationFunc += OnBeginnerBonusClose;
        }
    }

    private void OnBeginnerBonusClose()
    {
        // Destroying the window before opening the next keeps only one bonus window alive;
        // bonusWindow is reassigned when the next window is created.
        Object.Destroy(bonusWindow);

        OpenDailyBonus(homeShowData);
    }

    private void OpenDailyBonus(HomeShowReceiveData home_data)
    {
        if (home_data.login_bonus_daily == null)
        {
            OpenTotalBonus(home_data);
            return;
        }

        this.onStartDailyLoginBonus();

        UIMgr.create2DAsync("Home_SeLoginWindow", Global.ANCHOR.C, Global.LAYER.N, OnCreateDailyBonusWindow);
    }

    private void OnCreateDailyBonusWindow(GameObject obj)
    {
        bonusWindow = obj;

        LoginBonusWindow window_script = bonusWindow.GetComponent<LoginBonusWindow>();
        if (window_script.isInitializedWindow)
        {
            window_script.endedCloseAnimationFunc += OnDailyBonusClose;

            window_script.Open();

             window_script.SetLoginBonusInfo(homeShowData.login_bonus_daily[0]);
        }
        else
        {
            window_script.OnLoadedIconCallback += () =>
            {
                window_script.Open();

                window_script.SetLoginBonusInfo(homeShowData.login_bonus_daily[0]);
            };

            bonusWindow.SetActive(false);

            window_script.endedCloseAnimationFunc += OnDailyBonusClose;
        }
    }

    private void OnDailyBonusClose()
    {
        Object.Destroy(bonusWindow);

        OpenTotalBonus(homeShowData);
    }

    private void OpenTotalBonus(HomeShowReceiveData home_data)
    {
        if (home_data.login_bonus_total == null)
        {
            OpenEventBonus(home_data);
            return;
        }

        this.onStartTotalLoginBonus();

        // The total bonus reuses the daily stage's prefab and LoginBonusWindow component.
        UIMgr.create2DAsync("Home_SeLoginWindow", Global.ANCHOR.C, Global.LAYER.N, OnCreateTotalLoginBonusWindow);
    }

    private void OnCreateTotalLoginBonusWindow(GameObject obj)
    {
        bonusWindow = obj;

        LoginBonusWindow window_script = bonusWindow.GetComponent<LoginBonusWindow>();
		
		// Unlike the other stages, this one sets the data before Open and deactivates the window
		// first.
		if (window_script.isInitializedWindow)
		{
			window_script.SetLoginBonusInfo(homeShowData.login_bonus_total[0]);

			bonusWindow.SetActive(false);

			window_script.endedCloseAnimationFunc += OnTotalBonusClose;
			
			window_script.Open();
		}
		else
		{
			window_script.OnLoadedIconCallback += () => 
			{		
				window_script.SetLoginBonusInfo(homeShowData.login_bonus_total[0]);
				window_script.Open();
			};

			bonusWindow.SetActive(false);

			window_script.endedCloseAnimationFunc += OnTotalBonusClose;
		}	
    }

    private void OnTotalBonusClose()
    {
        Object.Destroy(bonusWindow);

        OpenEventBonus(homeShowData);
    }

    private void OpenEventBonus(HomeShowReceiveData home_data)
    {
        // The event stage raises no start event of its own.
        if (home_data.login_bonus_event == null)
        {
            FinishLoginBonusProcess();
            return;
        }

        // The prefab must match the component chosen in OnCreateEventLoginBonusWindow: an entry
        // with view_reward uses the beginner-style window.
        string window_name = (home_data.login_bonus_event[currentAccumulateIndex].view_reward != null) ?
            "Home_FtLoginWindow" : "Home_SeLoginWindow";
        UIMgr.create2DAsync(window_name, Global.ANCHOR.C, Global.LAYER.N, OnCreateEventLoginBonusWindow);
    }

    private void OnCreateEventLoginBonusWindow(GameObject obj)
    {
        Dbg.Log("OnCreateEventLoginBonusWindow : " + obj.name);
        bonusWindow = obj;

        LoginBonusAccumulateInfo current_bonus_info = homeShowData.login_bonus_event[currentAccumulateIndex];

        LoginBonusWindowBase window_script = null;
        if (current_bonus_info.view_reward == null)
            window_script = bonusWindow.GetComponent<LoginBonusWindow>();
        else
            window_script = bonusWindow.GetComponent<BeginnerLoginBonusWindow>();

        if (window_script.isInitializedWindow)
        {
            window_script.endedCloseAnimationFunc += OnEventBonusClose;

            window_script.Open();

            window_script.SetLoginBonusInfo(current_bonus_info);
        }
        else
        {
            window_script.OnLoadedIconCallback += () =>
            {
                window_script.Open();

                window_script.SetLoginBonusInfo(current_bonus_info);
            };

            window_script.gameObject.SetActive(false);

            window_script.endedCloseAnimationFunc += OnEventBonusClose;
        }
    }

    private void OnEventBonusClose()
    {
        // Moves to the next event entry. With two entries, the first close reaches index 1 and
        // opens it, and the second reaches 2 and finishes, leaving the last window for
        // FinishLoginBonusProcess to destroy.
        currentAccumulateIndex++;
        if (currentAccumulateIndex >= homeShowData.login_bonus_event.Length)
        {
            FinishLoginBonusProcess();
            return;
        }

        Object.Destroy(bonusWindow);

        OpenEventBonus(homeShowData);
    }

    private void FinishLoginBonusProcess()
    {
        // Subscribers are notified before the last window is destroyed.
        this.onEndedLoginBonusProcessFunc();

        Object.Destroy(bonusWindow);
    }
}

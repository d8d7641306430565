/*
 * Runs a gacha play from the player's request through a confirmation window, the server call and
 * the shortage dialogs. Initialize loads three windows asynchronously and hooks the
 * crystal-shortage executor; ExecGacha checks the card limit, then picks the Arthur or normal
 * confirmation window and wires its buttons to OnExecGacha and OnCloseConfirmWindow. OnExecGacha
 * checks the play again, sends friend-point and crystal shortages to their own windows, sets the
 * single or multi play type on GachaMgr and sends the request. OnGachaPlay applies the response to
 * user, card and item state before raising onGachaReceiveFunc. openWindow holds whichever
 * confirmation window was opened last, and later callbacks close that one; Release destroys the
 * windows.
 */
using System;
using System.Collections.Generic;
using System.Text;
using proto;
using ui.cmn;
using ui.gacha;

public class GachaExecutor {
    /// <summary>
    /// GachaResult turns on the confirmation window's filter through SetActiveFilter in
    /// OpenGachaConfirmWindow; Normal leaves it off.
    /// </summary>
    public enum ExecutionType {
        Normal = 0,
        GachaResult,
    }
    /// <summary>
    /// Set by OpenGachaConfirmWindow to either the Arthur or the normal window, so OnExecGacha,
    /// OnCloseConfirmWindow and OnGachaPlay close whichever one the player is using.
    /// </summary>
    IGachaCheckWindow openWindow;
    GachaCheckWindow normalConfirmWindow;
    ArthurGachaCheckWindow arthurGachaConfirmWindow;
    CmnWindow02 shortageCrystalErrorWindow;

    /// <summary>
    /// Private backing delegates for the public events below; each is raised only after a null
    /// check, so having no subscribers is allowed.
    /// </summary>
    Action mOnCancelGachaFunc;
    Action<GachaPlayReceiveData> mOnGachaReceiveFunc;
    Action mOnCancelBuyCrystalFunc;
    Action mOnBuyCrystalFunc;
    Action mOnFailureExecGachaFunc;

    public event Action onCancelGachaFunc {
        add {
            mOnCancelGachaFunc += value;
        }
        remove {
            mOnCancelGachaFunc -= value;
        }
    }

    public event Action<GachaPlayReceiveData> onGachaReceiveFunc {
        add {
            mOnGachaReceiveFunc += value;
        }
        remove {
            mOnGachaReceiveFunc -= value;
        }
    }

    public event Action onCancelBuyCrystalFunc {
        add {
            mOnCancelBuyCrystalFunc += value;
        }
        remove {
            mOnCancelBuyCrystalFunc -= value;
        }
    }

    public event Action onBuyCrystalFunc {
        add {
            mOnBuyCrystalFunc += value;
        }
        remove {
            mOnBuyCrystalFunc -= value;
        }
    }

    public event Action onFailureExecGachaFunc {
        add {
            mOnFailureExecGachaFunc += value;
        }
        remove {
            mOnFailureExecGachaFunc -= value;
        }
    }

    public bool Initialize()
    {
        if (normalConfirmWindow != null) {
            UnityEngine.Object.Destroy(normalConfirmWindow.gameObject);
            normalConfirmWindow = null;
        }

        // The load is asynchronous, so the field stays null until this callback runs, and a null
        // object leaves it unset; each window is hidden right after loading until Open is called.
        UIMgr.create2DAsync("Gacha_WindowCheck", Global.ANCHOR.C, Global.LAYER.N, delegate(UnityEngine.GameObject obj)
        {
            if (obj == null) {
                return;
            }
            normalConfirmWindow = obj.GetComponent<GachaCheckWindow>();
            obj.SetActive(false);
        }, null);

        UIMgr.create2DAsync("Gacha_WindowCheck2", Global.ANCHOR.C, Global.LAYER.N, delegate(UnityEngine.GameObject obj)
        {
            if (obj == null) {
                return;
            }
            arthurGachaConfirmWindow = obj.GetComponent<ArthurGachaCheckWindow>();
            obj.SetActive(false);
        }, null);

        UIMgr.create2DAsync("Cmn_Window02", Global.ANCHOR.C, Global.LAYER.N, delegate(UnityEngine.GameObject obj)
        {
            if (obj == null) {
                return;
            }
            shortageCrystalErrorWindow = obj.GetComponent<CmnWindow02>();
            obj.SetActive(false);
        }, null);

        // クリスタル不足時の処理を初期化
        TSingleton<ShortageCrystalExecutor>.Instance.Initialize();
        // Forwards the shortage executor's buy and cancel outcomes to this class's own
        // onBuyCrystalFunc and onCancelBuyCrystalFunc subscribers.
        TSingleton<ShortageCrystalExecutor>.Instance.onCancelBuyCrystalFunc += OnCancelBuyCrystal;
        TSingleton<ShortageCrystalExecutor>.Instance.onBuyCrystalFunc += OnBuyCrystal;

        return true;
    }

    public void Release()
    {
        if (normalConfirmWindow != null) {
            UnityEngine.Object.Destroy(normalConfirmWindow.gameObject);
            normalConfirmWindow = null;
        }
        if (arthurGachaConfirmWindow != null) {
            UnityEngine.Object.Destroy(arthurGachaConfirmWindow.gameObject);
            arthurGachaConfirmWindow = null;
        }
        if (shortageCrystalErrorWindow != null) {
            UnityEngine.Object.Destroy(shortageCrystalErrorWindow.gameObject);
            shortageCrystalErrorWindow = null;
        }
    }

    /// <summary>
    /// Returns false when the group has no entries, when the card limit is hit, or when the window
    /// cannot be opened; true means the confirmation window opened, not that a play was sent.
    /// </summary>
    public bool ExecGacha(GachaSelector selector, int group_id, ExecutionType exec_type = ExecutionType.Normal)
    {
        List<GachaInfo> item_list = selector.FindGachaInfoFromGroupID(group_id);
        if ((item_list == null) || (item_list.Count == 0)) {
            return false;
        }

        // Only the group's first entry is checked before opening; the entry the player picks is
        // checked again in OnExecGacha.
        GachaChecker.ErrorType error_type = GachaChecker.IsGachaPlayPossible(item_list[0], TSingleton<GameMgr>.getInstance.user_info);
        if (IsPreError(error_type, item_list[0])) {
            return false;
        }
        if (!OpenGachaConfirmWindow(selector, group_id, exec_type)) {
            return false;
        }
        return true;
    }

    bool OpenGachaConfirmWindow(GachaSelector selector, int group_id, ExecutionType exec_type)
    {
        List<GachaInfo> item_list = selector.FindGachaInfoFromGroupID(group_id);
        if ((item_list == null) || (item_list.Count == 0)) {
            return false;
        }
        // Arthur groups use their own window type; both windows are used through
        // IGachaCheckWindow.
        if (selector.IsArthurGachaGroup(group_id)) {
            openWindow = arthurGachaConfirmWindow;
        } else {
            openWindow = normalConfirmWindow;
        }
        // Clearing events before adding handlers keeps OnExecGacha and OnCloseConfirmWindow from
        // being subscribed twice when the same window is reused.
        openWindow.ClearEvents();
        openWindow.SetGachaInfos(item_list);
        openWindow.OnExecGachaFunc += OnExecGacha;
        openWindow.OnCloseButtonFunc += OnCloseConfirmWindow;
        openWindow.SetActiveFilter(exec_type == ExecutionType.GachaResult);
        openWindow.Open();
        return true;
    }

    /// <summary>
    /// Builds the confirmation text: the buy message, then, unless is_daily_first is true, a price
    /// line and a holdings line from the GACHA string table; with is_daily_first true only the buy
    /// message is returned.
    /// </summary>
    public static string CreateConfirmBodyText(GachaInfo gacha_info, UserInfo user_info, bool is_daily_first)
    {
        StringBuilder body = new StringBuilder();
        body.AppendLine(gacha_info.buymsg);
        if (!is_daily_first) {
            // The pay type's numeric value minus 2 picks the string group, so each pay type has
            // its own price and holdings wording.
            int sub_id = (int)gacha_info.pay_type - 2;
            int possession_num = GachaCalculator.GetPossessionNumFromPayType(
                    gacha_info.pay_type,
                    gacha_info.pay_typeid,
                    user_info,
                    ServiceLocator<ItemCache>.Instance);
            // Step number for step-up pricing: with play_count 5 and play_count_priority_price 3,
            // step_count is 2 and the third wording shows step 3 (step_count + 1).
            int step_count = gacha_info.play_count - gacha_info.play_count_priority_price;
            if (gacha_info.pay_type == PAY_TYPE.ITEM) {
                ItemCsvData item_csv = TSingleton<ItemDataContainer>.getInstance.getItemCsvData(gacha_info.pay_typeid);
                // Price wording: string 0 when the price is not step-up, 10 when step_count is 0,
                // otherwise 11 with the step number; item payments also pass the item's name.
                if (gacha_info.is_stepup_price == 0) {
                    body.AppendLine(StrTable.format(StrTable.MAIN_ID.GACHA, sub_id, 0, new object[] { item_csv.name, gacha_info.price }));
                } else if (step_count == 0) {
                    body.AppendLine(StrTable.format(StrTable.MAIN_ID.GACHA, sub_id, 10, new object[] { item_csv.name, gacha_info.price }));
                } else {
                    body.AppendLine(StrTable.format(StrTable.MAIN_ID.GACHA, sub_id, 11, new object[] { step_count + 1, item_csv.name, gacha_info.price }));
                }
                // String 1 shows how much of the pay currency the player holds, as computed from
                // the pay type above.
                body.AppendLine(StrTable.format(StrTable.MAIN_ID.GACHA, sub_id, 1, new object[] { item_csv.name, possession_num }));
            } else {
                if (gacha_info.is_stepup_price == 0) {
                    body.AppendLine(StrTable.format(StrTable.MAIN_ID.GACHA, sub_id, 0, new object[] { gacha_info.price }));
                } else if (step_count == 0) {
                    body.AppendLine(StrTable.format(StrTable.MAIN_ID.GACHA, sub_id, 10, new object[] { gacha_info.price }));
                } else {
                    body.AppendLine(StrTable.format(StrTable.MAIN_ID.GACHA, sub_id, 11, new object[] { step_count + 1, gacha_info.price }));
                }
                body.AppendLine(StrTable.format(StrTable.MAIN_ID.GACHA, sub_id, 1, new object[] { possession_num }));
            }
        }
        return body.ToString();
    }

    void OnExecGacha(GachaInfo gacha_info)
    {
        // Checked again here because IsPreError only acts on CardLimit; friend-point and crystal
        // shortages are handled only at this point, after closing the confirmation window.
        GachaChecker.ErrorType error_type = GachaChecker.IsGachaPlayPossible(gacha_info, TSingleton<GameMgr>.getInstance.user_info);
        if (error_type != GachaChecker.ErrorType.None) {
            openWindow.Close();
            IsPostError(error_type, gacha_info);
            return;
        }

        int possession_num = GachaCalculator.GetPossessionNumFromPayType(
                gacha_info.pay_type,
                gacha_info.pay_typeid,
                TSingleton<GameMgr>.getInstance.user_info,
                ServiceLocator<ItemCache>.Instance);
        int execution_num = GachaCalculator.PossibleExecutionNum(gacha_info, possession_num);

        GachaMgr gacha_mgr = ServiceLocator<GachaMgr>.Instance;
        // A multi-card gacha is always Multi; a one-card gacha is Single only when the possible
        // execution count is exactly 1, so card_num 1 with execution_num 3 is Multi.
        if (gacha_info.card_num != 1) {
            gacha_mgr.gachaPlayType = GachaPlayType.Multi;
        } else {
            if (execution_num == 1) {
                gacha_mgr.gachaPlayType = GachaPlayType.Single;
            } else {
                gacha_mgr.gachaPlayType = GachaPlayType.Multi;
            }
        }

        SendGachaPlayData(gacha_info);
    }

    void OnCloseConfirmWindow()
    {
        // The cast makes the comparison use Unity's null check, which also treats a destroyed
        // window as null.
        if ((UnityEngine.Object)openWindow != null) {
            openWindow.Close();
        }
        if (mOnCancelGachaFunc != null) {
            mOnCancelGachaFunc();
        }
    }

    /// <summary>
    /// The right button of the crystal shortage window counts as cancelling the gacha.
    /// </summary>
    void OnCloseShortageCrystalErrorWindow()
    {
        shortageCrystalErrorWindow.Close();
        if (mOnCancelGachaFunc != null) {
            mOnCancelGachaFunc();
        }
    }

    void SendGachaPlayData(proto.GachaInfo gacha_info)
    {
        GachaPlaySendData send_data = new GachaPlaySendData();
        send_data.gachaid = gacha_info.gachaid;
        send_data.pay_type = gacha_info.pay_type;

        GachaMgr gacha_mgr = ServiceLocator<GachaMgr>.Instance;
        gacha_mgr.lastPlayGachaInfo = gacha_info;
        // GachaMgr clears its play handlers after each response, so this subscription lasts for
        // one request and is added again on every send.
        gacha_mgr.onGachaPlayFunc += OnGachaPlay;
        gacha_mgr.GachaPlaySend(send_data, (GACHA_TYPE)gacha_info.gacha_type);
    }

    void OnGachaPlay(GachaPlayReceiveData receive_data, CommonReceiveData receive_cmndata)
    {
        // The window is closed before the result is checked, so it closes on both failure and
        // success.
        openWindow.Close();

        // A nonzero result code shows an error dialog that leads home, and nothing from the
        // response is applied.
        if (receive_cmndata.res_code != 0) {
            TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(ref receive_cmndata, DialogMgr.ERROR_DIALOG_CB.GOTO_HOME);
            return;
        }

        GameMgr game_mgr = TSingleton<GameMgr>.getInstance;
        // User info, cards, stacked cards, item counts and direct gifts are updated before
        // subscribers receive the result.
        game_mgr.setUserInfo(ref receive_data.user);

        CardMgr card_mgr = ServiceLocator<CardMgr>.Instance;
        card_mgr.addCardInfo(receive_data.cards);
        card_mgr.addCardStackInfo(receive_data.stack_cards);

        ItemCache item_cache = ServiceLocator<ItemCache>.Instance;
        item_cache.UpdateItemCacheInfo(receive_data.item);
        item_cache.AddItemCache(receive_data.gift_direct);

        if (mOnGachaReceiveFunc != null) {
            mOnGachaReceiveFunc(receive_data);
        }
    }

    bool IsPreError(GachaChecker.ErrorType error_type, GachaInfo gacha_info)
    {
        // Only CardLimit stops the flow before the confirmation window opens; every other result
        // is left for OnExecGacha.
        if (error_type != GachaChecker.ErrorType.CardLimit) {
            // エラーではない
        } else {
            // カード所持数上限エラー
            TSingleton<DialogMgr>.getInstance.openCardLimitErrorDialog();
            return true;
        }
        return false;
    }

    bool IsPostError(GachaChecker.ErrorType error_type, GachaInfo gacha_info)
    {
        // Returns true whenever an error window or log was produced; any type not listed here,
        // including CardLimit, logs and returns true.
        switch (error_type) {
            case GachaChecker.ErrorType.None:           // エラーではない
                return false;
            case GachaChecker.ErrorType.FriendPoint:    // 絆ポイント不足エラー
                OpenShortageFriendPointWindow(gacha_info);
                return true;
            case GachaChecker.ErrorType.Crystal:        // クリスタル不足エラー
                OpenShortageCrystalWindow(gacha_info);
                return true;
        }
        Dbg.LogError("不明なエラー");
        return true;
    }

    void OpenShortageFriendPointWindow(GachaInfo gacha_info)
    {
        UserInfo user_info = TSingleton<GameMgr>.getInstance.user_info;

        // Reuses the normal confirmation window as a notice with a single close button; clearing
        // its events first removes the exec handler from an earlier opening.
        normalConfirmWindow.ClearEvents();
        normalConfirmWindow.SetTitleText(gacha_info.gacha_name);
        normalConfirmWindow.SetBodyText(StrTable.convTag(CreateConfirmBodyText(gacha_info, user_info, false)));
        normalConfirmWindow.SetRemainingNumText(StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.GACHA, 23, 0, new object[0])));
        normalConfirmWindow.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12, new object[0]));
        normalConfirmWindow.SetButtonType(GachaCheckWindow.ButtonType.CloseButton);
        normalConfirmWindow.OnCloseButtonFunc += OnCloseConfirmWindow;
        normalConfirmWindow.Open();
    }

    void OpenShortageCrystalWindow(GachaInfo gacha_info)
    {
        shortageCrystalErrorWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 14, new object[0]));
        shortageCrystalErrorWindow.SetBodyText(StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.GACHA, 21, 0, new object[0])));
        shortageCrystalErrorWindow.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0, new object[0]));
        shortageCrystalErrorWindow.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10, new object[0]));
        // Removing before adding keeps exactly one subscription, however many times this window is
        // opened.
        shortageCrystalErrorWindow.onLeftButtonFunc -= onLeftBtnFunc;
        shortageCrystalErrorWindow.onLeftButtonFunc += onLeftBtnFunc;
        shortageCrystalErrorWindow.onRightButtonFunc -= OnCloseShortageCrystalErrorWindow;
        shortageCrystalErrorWindow.onRightButtonFunc += OnCloseShortageCrystalErrorWindow;
        shortageCrystalErrorWindow.Open();
    }

    void onLeftBtnFunc()
    {
        ShortageCrystalExecutor exec = TSingleton<ShortageCrystalExecutor>.Instance;
        // Starts the crystal purchase flow, whose buy or cancel outcome comes back through
        // OnBuyCrystal or OnCancelBuyCrystal.
        exec.ExecShortageProcess();
        shortageCrystalErrorWindow.Close();
    }

    void OnCancelBuyCrystal()
    {
        if (mOnCancelBuyCrystalFunc != null) {
            mOnCancelBuyCrystalFunc();
        }
    }

    void OnBuyCrystal()
    {
        if (mOnBuyCrystalFunc != null) {
            mOnBuyCrystalFunc();
        }
    }
}

/*
 * Shows the player's friend points, total crystals and held count of item 2000 in three labels,
 * refreshing them whenever GameMgr reports new user or coin info. OnAddCrystal starts the crystal
 * purchase flow and tracks whether it is open, unless SetOpenableWindowFlag has turned that off.
 * OnDestroy removes the GameMgr subscriptions.
 */
using proto;
using UnityEngine;
using ui.cmn;

public class GachaMoneyDispUpdater : INSMonoBehaviour
{
    [SerializeField]
    GameObject chargesPointObject;
    [SerializeField]
    GameObject bondsPointObject;
    [SerializeField]
    UILabel crystalNumLabel;
    [SerializeField]
    UILabel bondsNumLabel;
    [SerializeField]
    UILabel ticketNumLabel;

    const int TicketItemID = 2000;
    bool isOpenWindow = false;
    /// <summary>
    /// When false, OnAddCrystal does nothing; set through SetOpenableWindowFlag.
    /// </summary>
    bool isOpenableWindow = true;

    void Awake()
    {
        GameMgr.getInstance.onUserInfoReceiveCallback += OnUpdateUserInfo;
        GameMgr.getInstance.onUserInfoCoinReceiveCallback += OnUpdateUserInfo;
    }

    void Start()
    {
        ShortageCrystalExecutor.Instance.Initialize();
    }

    public void UpdateDisp()
    {
        UserInfo user_info = GameMgr.getInstance.user_info;
        if (user_info == null) {
            return;
        }
        UpdateMoneyDisplay(user_info);
    }

    public void SetOpenableWindowFlag(bool is_openable)
    {
        this.isOpenableWindow = is_openable;
    }

    public bool IsOpenWindow()
    {
        return this.isOpenWindow;
    }

    void OnUpdateUserInfo(UserInfo user_info)
    {
        UpdateMoneyDisplay(user_info);
    }

    void UpdateMoneyDisplay(UserInfo user_info)
    {
        this.bondsNumLabel.text = user_info.fp.ToString();
        // Crystals shown are paid plus free: coin 100 and coin_free 30 display "130".
        this.crystalNumLabel.text = (user_info.coin + user_info.coin_free).ToString();
        this.ticketNumLabel.text = ServiceLocator<ItemCache>.Instance.GetHaveItemNumFromID(TicketItemID).ToString();
    }

    void OnAddCrystal(GameObject button)
    {
        if (!this.isOpenableWindow) {
            return;
        }
        // Both outcomes go to the same handler, which removes both subscriptions and clears
        // isOpenWindow, so each purchase flow leaves no handler behind.
        ShortageCrystalExecutor.Instance.onBuyCrystalFunc += OnCancelBuyCrystal;
        ShortageCrystalExecutor.Instance.onCancelBuyCrystalFunc += OnCancelBuyCrystal;
        ShortageCrystalExecutor.Instance.ExecShortageProcess();
        this.isOpenWindow = true;
    }

    void OnCancelBuyCrystal()
    {
        ShortageCrystalExecutor.Instance.onBuyCrystalFunc -= OnCancelBuyCrystal;
        ShortageCrystalExecutor.Instance.onCancelBuyCrystalFunc -= OnCancelBuyCrystal;
        this.isOpenWindow = false;
    }

    protected override void OnDestroy()
    {
        // GameMgr is checked for null before unsubscribing.
        if (TSingleton<GameMgr>.getInstance != null) {
            TSingleton<GameMgr>.getInstance.onUserInfoReceiveCallback -= OnUpdateUserInfo;
            TSingleton<GameMgr>.getInstance.onUserInfoCoinReceiveCallback -= OnUpdateUserInfo;
        }
        base.OnDestroy();
    }
}

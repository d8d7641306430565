/*
 * Runs the item shop scene. Awake links the side and home buttons to this scene, shows the current
 * crystal count and empties the item list. Start loads the background, subscribes to ShopMgr's
 * list event and GameMgr's user info events, sets the header and asks ShopMgr to set up the shop.
 * The panels open only when onShopList fires, with the list sized to ShopMgr's item count.
 * OnDestroy removes the subscriptions; back or the home button pushes the current scene, changes
 * to home and closes the panels. m_open makes repeated Open or Close calls do nothing.
 */
using UnityEngine;

using proto;
using scene;
using menu;
using ui.cmn;

public class Shop : SceneBaseBehaviour
{

    #region フィールド

    [SerializeField]
    private ShopItem m_item_list;

    [SerializeField]
    private ShopSideBtn m_side_btn;

    [SerializeField]
    private ShopHomeBtn m_home_btn;

    [SerializeField]
    private ShopInfo02 m_info02;

    //! オープン .
    private bool m_open = false;

    #endregion

    #region 公開メソッド

	/// <summary>
	/// 起動 .
	/// </summary>
	protected override void Awake()
    {
        base.Awake();

        // 初期化 .
        initialize();
    }
	
	//------------------.
	// 始め .
	protected override void Start()
	{
		base.Start();
		
		// UI画像 .
        TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Cmn00", "Bg_Shop00/Bg_Shop00", this);
		
		//
		ShopMgr mgr = ServiceLocator<ShopMgr>.Instance;
		mgr.shop_list_callback += onShopList;
		GameMgr game_mgr = TSingleton<GameMgr>.getInstance;
		game_mgr.onUserInfoReceiveCallback		+= onUserInfoCoinReceiveCallback;
		// Both user info events update the crystal display through the same handler.
		game_mgr.onUserInfoCoinReceiveCallback	+= onUserInfoCoinReceiveCallback;
		Setup();
	}
	
	//--------------------------.
	// 破棄 .
	protected override void OnDestroy()
	{
		ShopMgr mgr = ServiceLocator<ShopMgr>.getInstance;
		// The managers may already be gone during teardown, so each is null-checked before
		// unsubscribing.
		if(mgr != null) mgr.shop_list_callback -= onShopList;
		GameMgr game_mgr = TSingleton<GameMgr>.getInstance;
		if(game_mgr != null)
		{
			game_mgr.onUserInfoReceiveCallback	-= onUserInfoCoinReceiveCallback;
			game_mgr.onUserInfoCoinReceiveCallback-= onUserInfoCoinReceiveCallback;
		}
		//
		base.OnDestroy();
	}

	/// <summary>
	/// シーン通知
	/// </summary>
	public override void notifyBack()
    {
		ReturnHome();
    }
#endregion

#region 非公開メソッド

	/// <summary>
	/// オープン
	/// </summary>
	private void Open()
    {
        // 既にオープン済み
        if (m_open)
        {
            return;
        }

        m_open = true;

		m_info02.Open(null);
		m_side_btn.Open(null);
		m_home_btn.Open(null);
        
		//
		m_item_list.Open(null);
    }

	/// <summary>
	/// クローズ
	/// </summary>
	private void Close()
    {
        // 既にクローズ済み
        if (!m_open)
        {
            return;
        }

        m_open = false;

		m_info02.Close(null);
		m_side_btn.Close(null);
		m_home_btn.Close(null);
		//
		m_item_list.Close(null);
    }

	/// <summary>
	/// 初期化
	/// </summary>
	private void initialize()
    {
        m_side_btn.instance = this;
        m_home_btn.instance = this;

        // 珠の表示更新
		onUserInfoCoinReceiveCallback(TSingleton<GameMgr>.getInstance.user_info);
		
		// 一旦空に .
		m_item_list.list.setItemCount(0);
    }

	/// <summary>
	/// セットアップ
	/// </summary>
	private void Setup()
	{
        // ヘッダー作成
        TSceneBaseBehaviourSingleton<Menu>.Instance.title.SetTitle(menu.Title.Shop_Item, true);

        // ショップリストを初期化する
		ServiceLocator<ShopMgr>.Instance.InitializeShop();
    }

#endregion

#region 非公開メソッド-イベント

	//----------------------------.
	// 珠のコールバック .
	private void onUserInfoCoinReceiveCallback(UserInfo info)
	{
		if (info != null)
		{
			// Paid and free coins are shown as one total: 100 paid plus 20 free displays 120.
			m_info02.SetCrystalNum(info.coin + info.coin_free);
		}
	}
	
	//---------------------------.
	// ショップ通知 .
	private void onShopList()
	{
		// リスト設定 .
		int num = ServiceLocator<ShopMgr>.Instance.item_shop_data_list.Count;
		// リストを空にした後で設定 .
		m_item_list.list.setItemCount(0);
		m_item_list.list.setItemCount(num);
		
		// The panels open on the first list arrival; later arrivals only resize the list, since
		// m_open is already true.
		Open();

		Dbg.Log(string.Format("onShopList: item_list[{0:D}]", num));
    }
	
	//---------------------------.
	// 購入するを押した .
	public void PurchaseCrystal()
	{
		// 購入フロー処理を発動させる
        TSingleton<ShortageCrystalExecutor>.Instance.ExecShortageProcess();
    }

	//---------------------------.
	// 戻るを押した .
	public void ReturnHome()
    {
        // ホームへ戻る
        TSingleton<SimpleSceneMgr>.Instance.pushNowAndChange(
			(int)(SCENE_ID.SCENE_HOME), 0, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT);
		
		// The panels are closed after the scene change has been requested.
		Close();
    }

#endregion
}

/*
 * Runs the gacha scene. Awake requests the gacha list and item data, and PretreatScene waits for
 * both before filling the lineup list, showing the first banner and playing the in animations.
 * Tapping a lineup entry hands its group to GachaExecutor. An accepted play hides the contents,
 * and the executor's reply callback rebuilds the selector and changes scene. Every cancel or
 * failure callback restores the screen through OnCancelGacha. Menu callbacks set here move the
 * money display, and static lineup-item events are added in PretreatScene and removed in
 * OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using proto;
using scene;
using menu;
using ui.gacha;
using ui.common;

//----------------------------------------------------------------------------
/*!
	@brief ガチャシーン。
*/
//----------------------------------------------------------------------------
public class Gacha : SceneBaseBehaviour
{
	/// <summary>
	/// Largest count shown on the bonds icon; higher counts are displayed as this value.
	/// </summary>
	public const int BondsGachaExecutionMax = 99;

	//#################################################################################
	//#################################################################################
	// Property
	//#################################################################################
	//#################################################################################

	[SerializeField] private Animation bannerAnimation  = null;
	[SerializeField] private Animation gachaInfoLabelAnimation = null;
	[SerializeField] private Animation lineupAnimation  = null;
	[SerializeField] private Animation homeBackAnimation  = null;
	[SerializeField] private Animation moneyAnimation  = null;
	[SerializeField] private DynamicList lineupList     = null;
	[SerializeField] private GachaMoneyDispUpdater moneyUpdater = null;
	[SerializeField] private GameObject bondsPlayPossibleIconObject = null;
	[SerializeField] private UILabel bondsPlayPossibleNumLabel = null;
	[SerializeField] private UITexture gachaBannerTexture = null;
	[SerializeField] private UILabel gachaInfoLabel = null;

	//--------------------------------------------------
	//! @brief メインメニュー
	//--------------------------------------------------
	private menu.Menu                                       mainMenu = null;
	//--------------------------------------------------
	//! @brief ガチャ用ルーチン
	//--------------------------------------------------
	private GachaSelector                                   gachaSelector = new GachaSelector();
	/// <summary>
	/// PretreatScene initializes it, and OnDestroy releases it and drops the reference.
	/// </summary>
	private GachaExecutor                                   gachaExecutor = new GachaExecutor();
	// ガチャ情報取得完了フラグ
	private bool                                            isReceiveItemInfos = false;
	/// <summary>
	/// Keeps the downloaded banner so it can be destroyed when replaced or when the scene ends.
	/// </summary>
	private Texture2D                                       bannerTexture = null;



	//#################################################################################
	//#################################################################################
	// Public Function
	//#################################################################################
	//#################################################################################
	protected override void Awake()
	{
		base.Awake();
		
		// Both requests start here so their replies can arrive while Start and the background load
		// run.
		ServiceLocator<GachaMgr>.Instance.GachaShowSend();
		// Sets the flag that PretreatScene polls; any item reply counts.
		ServiceLocator<ItemCache>.Instance.OnGetItemFunc += (proto.ItemShowReceiveData receive_data) => {
			isReceiveItemInfos = true;
		};
		ServiceLocator<ItemCache>.Instance.GetItemDataSend();
	}

	//!---------------------------------------------
	protected override void Start ()
	{
	    base.Start ();
		
		TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Intro00", "Bg_Gacha00/Bg_Gacha00", this);

		// Started by name, so this string must match the coroutine's method name.
		StartCoroutine("PretreatScene");
	}
	private IEnumerator PretreatScene()
	{
		// Waits frame by frame until GachaMgr is no longer busy and the item data has arrived.
		while (ServiceLocator<GachaMgr>.Instance.is_busy) {
			yield return null;
		}
		while (!isReceiveItemInfos) {
			yield return null;
		}

		mainMenu = TSceneBaseBehaviourSingleton<menu.Menu>.Instance;
		// While the main menu is open the money display slides out, and it slides back in when the
		// menu closes.
		mainMenu.menu_open_callback = () => {
			moneyAnimation.Play("Cmn_Std_Out03_00");
		};
		mainMenu.menu_close_callback = () => {
			moneyAnimation.Play("Cmn_Std_In03_00");
		};
		
		gachaSelector.Initialize(ServiceLocator<GachaMgr>.Instance.gachashow.gacha_list);
		gachaExecutor.Initialize();
		
		// After a play, the menu callbacks are dropped and the selector is rebuilt from the
		// reply's gacha list before the scene changes.
		gachaExecutor.onGachaReceiveFunc += (proto.GachaPlayReceiveData receive_data) => {
			mainMenu.menu_open_callback = null;
			mainMenu.menu_close_callback = null;

			gachaSelector.Initialize(receive_data.gacha_list);
			TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange(19, 0, 0, 0, scene.SimpleSceneMgr.RENDITION.DEFAULT);
		};
		// Cancel, crystal purchase, cancelled purchase and failed execution all return the screen
		// to its selectable state the same way.
		gachaExecutor.onCancelGachaFunc        += OnCancelGacha;
		gachaExecutor.onBuyCrystalFunc         += OnCancelGacha;
		gachaExecutor.onCancelBuyCrystalFunc   += OnCancelGacha;
		gachaExecutor.onFailureExecGachaFunc   += OnCancelGacha;

		SetBondsGachaExecutionNum(TSingleton<GameMgr>.getInstance.notification_info.friend_gacha_num);

		// These events are static, so OnDestroy must remove both handlers.
		GachaLineupListItem.OnGetGachaGroupFunc      += gachaSelector.GetGachaGroup;
		GachaLineupListItem.OnClickGachaLineupItemFunc  += SelectGachaGroup;

		// One list item per gacha group.
		lineupList.setItemCount(gachaSelector.GetGachaGroupNum());
		moneyUpdater.UpdateDisp();
		
		var banners = ServiceLocator<GachaMgr>.Instance.gachashow.banners;
		
		// Only the first banner is used. Its first information line fills the label, which stays
		// empty when the banner has none.
		if (banners != null && banners.Length > 0) {
			gachaInfoLabel.text = (banners[0].infomation.Length > 0) ? banners[0].infomation[0] : string.Empty;
			TSingleton<HttpMgr>.Instance.send(banners[0].image_url, OnLoadBannerTexture);
		}
		else {
			Dbg.LogError("BannerInfo is null");
			gachaInfoLabel.text = string.Empty;
		}

		PlayOpenAnimation();
	}
	private void OnLoadBannerTexture(Texture2D banner_texture)
	{
		// The previous texture is destroyed first, so only the current banner texture stays alive.
		if (bannerTexture != null) {
			GameObject.Destroy(bannerTexture);
			bannerTexture = null;
		}
		bannerTexture = banner_texture;

		gachaBannerTexture.mainTexture = banner_texture;
	}
	
	public void PlayOpenAnimation()
	{
		PlayOpenContentsAnimation();
		moneyAnimation.Play("Cmn_Std_In03_00");
	}
	public void PlayCloseAnimation()
	{
		PlayCloseContentsAnimation();
		moneyAnimation.Play("Cmn_Std_Out03_00");
	}

	public void PlayOpenContentsAnimation()
	{
		bannerAnimation.Play("Cmn_Std_In01_00");
		gachaInfoLabelAnimation.Play("Cmn_Std_In01_00");
		lineupAnimation.Play("Cmn_Std_In02_00");
		homeBackAnimation.Play("Cmn_Std_In02_00");
	}
	public void PlayCloseContentsAnimation()
	{
		bannerAnimation.Play("Cmn_Std_Out01_00");
		gachaInfoLabelAnimation.Play("Cmn_Std_Out01_00");
		lineupAnimation.Play("Cmn_Std_Out02_00");
		homeBackAnimation.Play("Cmn_Std_Out02_00");
	}

	public void SetBondsGachaExecutionNum(int exec_num)
	{
		// Zero hides the icon. Any other value shows it with the count capped at 99, so 150
		// displays as 99.
		if (exec_num == 0) {
			bondsPlayPossibleIconObject.SetActive(false);
		}
		else {
			bondsPlayPossibleIconObject.SetActive(true);

			if (exec_num > Gacha.BondsGachaExecutionMax) {
				exec_num = Gacha.BondsGachaExecutionMax;
			}
			bondsPlayPossibleNumLabel.text = exec_num.ToString();
		}
	}

	//--------------------------------------------------
	/*!
	ガチャラインナップリストボタン
	*/ 
	private void SelectGachaGroup(int index)
	{
		// Taps are ignored while the money updater's window is open.
		if (moneyUpdater.IsOpenWindow()) {
			return;
		}

		var gacha_info_list = gachaSelector.GetGachaGroup(index);
		// The group is executed through its first entry's groupid.
		var result = gachaExecutor.ExecGacha(gachaSelector, gacha_info_list[0].groupid, GachaExecutor.ExecutionType.Normal);

		// On acceptance the contents animate out, the menu button closes and the money window
		// stays locked until OnCancelGacha re-enables it.
		if (result) {
			PlayCloseContentsAnimation();
			mainMenu.CloseMenuBtn();
			
			moneyUpdater.SetOpenableWindowFlag(false);


            Debug.Log("CANDY :: ADBRIX :: 유저가 뽑기 메뉴를 클릭 완료 시 -> " + (GACHA_TYPE)gacha_info_list[0].gacha_type + ", " + gacha_info_list[0].card_num);

            // Analytics retention events are sent only when GlobalData.isPermission is set.
            // Premium plays send separate events for 1 and 11 cards, and other card counts send
            // nothing.
            switch ((GACHA_TYPE)gacha_info_list[0].gacha_type)
            {
                // 부스터팩
                case GACHA_TYPE.PREMIUM:
                    if (gacha_info_list[0].card_num == 1 && TSingleton<GlobalData>.Instance.isPermission)
                        IgaworksUnityPluginAOS.Adbrix.retention("booster_1");

                    if (gacha_info_list[0].card_num == 11 && TSingleton<GlobalData>.Instance.isPermission)
                        IgaworksUnityPluginAOS.Adbrix.retention("booster_11");
                    break;
                // 절친팩
                case GACHA_TYPE.FRIEND:
                    if (TSingleton<GlobalData>.Instance.isPermission)
                        IgaworksUnityPluginAOS.Adbrix.retention("relationship");
                    break;
                // 이벤트
                case GACHA_TYPE.EVENT:
                    if (TSingleton<GlobalData>.Instance.isPermission)
                        IgaworksUnityPluginAOS.Adbrix.retention("event");
                    break;
            }
		}
		else {
			moneyUpdater.SetOpenableWindowFlag(true);
		}
	}
	//! ガチャルーチンのキャンセル
	private void OnCancelGacha()
	{
		// Undoes what an accepted SelectGachaGroup did: contents back in, menu button open, money
		// window allowed again.
		PlayOpenContentsAnimation();
		mainMenu.OpenMenuBtn();
		moneyUpdater.SetOpenableWindowFlag(true);
	}
	
	//--------------------------------------------------
	/*!
	ガチャ：バナークリック
	*/ 
	private void OnClickBanner()
	{
		HomeBannerInfo[] bannerInfo = ServiceLocator<GachaMgr>.Instance.gachashow.banners;
		
		// Does nothing without banner data; otherwise opens the first banner's open_url.
		if ((bannerInfo == null) || (0 >= bannerInfo.Length)) {
			return;
		}
		
		TSingleton<WebMgr>.getInstance.openWeb(bannerInfo[0].open_url, true);
	}

	
	private void OnBackHomeButton(GameObject button)
	{
		// Menu callbacks are cleared before leaving so they stop driving this scene's money
		// animation.
		mainMenu.menu_open_callback  = null;
		mainMenu.menu_close_callback = null;
		PlayCloseAnimation();
		TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID(1, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT);
	}

	//--------------------------------------------------
	//! @brief SimpleSceneMgr からの通知要求 
	public override void notifyBack()
	{
		OnBackHomeButton(null);
	}
	
	protected override void OnDestroy()
	{
		GachaLineupListItem.OnGetGachaGroupFunc     -= gachaSelector.GetGachaGroup;
		GachaLineupListItem.OnClickGachaLineupItemFunc -= SelectGachaGroup;

		if (bannerTexture != null) {
			GameObject.Destroy(bannerTexture);
			bannerTexture = null;
		}
		gachaExecutor.Release();
		gachaExecutor = null;
		
		// GachaMgr is kept when the next scene is 19, the scene a completed play changes to, and
		// deleted otherwise.
		if (TSingleton<scene.SimpleSceneMgr>.Instance.next_scene_id != 19) {
			ServiceLocator<GachaMgr>.delete();
		}
		base.OnDestroy();
	}

	//----------------------------------------------------------------------------
	/*!
		@brief 規約をブラウザで開く
	*/
	//----------------------------------------------------------------------------
	private void OnRegulationButton(GameObject button)            
	{
		// Opens the terms page using an address taken from the string table.
		TSingleton<WebMgr>.getInstance.openWebInfoChild(StrTable.getString(StrTable.MAIN_ID.WEB, 10, 11));
	}
}

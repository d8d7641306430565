/*
 * Singleton that runs the crystal-purchase flow through three windows loaded asynchronously: a
 * crystal list (Cmn_WindowBuy01), a confirmation (Cmn_WindowBuyChk01) and a detail view
 * (Cmn_WindowBuy03). Each Open method opens its window or, if it has not loaded yet, sets a flag
 * that the load callback uses to open it once. ExecShortageProcess initializes on demand and sends
 * a product request to StoreMgr. The list's buy button either finishes at once in Device mode or
 * defers the confirmation until the list's close animation ends. Confirm and cancel raise
 * onBuyCrystalFunc and onCancelBuyCrystalFunc, and a scene change calls Release.
 */
using System;
using UnityEngine;

namespace ui.cmn
{
    // システムの拡張：クリスタル
    public class ShortageCrystalExecutor : TSingleton<ShortageCrystalExecutor>
    {
        /// <summary>
        /// num adds paid and free units, and bonusTimeNum also adds the bonus; e.g. 100, 10 and 5
        /// give num 110 and bonusTimeNum 115.
        /// </summary>
        public class CrystalInfo
        {
            public string name;
            public string formattedPrice;
            public int productNum;
            public int freeProductNum;
            public int freeBonusProductNum;
            public int price;
			public int pictid;

            public int num
            {
                get { return productNum + freeProductNum; }
            }

            public int bonusTimeNum
            {
                get { return productNum + freeProductNum + freeBonusProductNum; }
            }
        }

        public event Action onCancelBuyCrystalFunc;
		public event Action onBuyCrystalFunc;

        bool init;

        CmnBuyCrystalWindow buyCrystalWindow;
        /// <summary>
        /// Set when an open is requested before the window has loaded; the load callback clears it
        /// and opens the window.
        /// </summary>
        bool buyCrystalWindowOpen;

        CmnBuyCrystalConfirmWindow buyCrystalConfirmWindow;
        bool buyCrystalConfirmWindowOpen;

        CmnCrystalDetailWindow crystalDetailWindow;
        bool crystalDetailWindowOpen;

        /// <summary>
        /// Set by the list's buy button outside Device mode and run when the list's close animation
        /// ends; cancel clears it so closing does not open the confirmation.
        /// </summary>
        System.Action openConfirmWindowFunc;

        public bool Initialize()
        {
            if (init) return true;

            SetupBuyCrystalWindow();
            SetupBuyCrystalConfirmWindow();
            SetupCrystalDetailWindow();

            scene.SimpleSceneMgr simple_scene_mgr = TSingleton<scene.SimpleSceneMgr>.Instance;
            simple_scene_mgr.rendition_start_callback += OnChangeScene;

            init = true;

            return true;
        }

        public void Release()
        {
            if (buyCrystalWindow != null)
            {
                GameObject.Destroy(buyCrystalWindow.gameObject);
                buyCrystalWindow = null;
            }

            if (buyCrystalConfirmWindow != null)
            {
                GameObject.Destroy(buyCrystalConfirmWindow.gameObject);
                buyCrystalConfirmWindow = null;
            }

            if (init)
            {
                scene.SimpleSceneMgr simple_scene_mgr = TSingleton<scene.SimpleSceneMgr>.Instance;
                simple_scene_mgr.rendition_start_callback -= OnChangeScene;
            }

            // Clearing both events drops every external subscriber, so listeners must resubscribe
            // after a new instance is created.
            onCancelBuyCrystalFunc = null;
            onBuyCrystalFunc = null;

            init = false;

            TSingleton<ShortageCrystalExecutor>.delete();
        }

        void OnChangeScene()
        {
            Release();
        }

        void SetupBuyCrystalWindow()
        {
            UIMgr.create2DAsync(
				"Cmn_WindowBuy01", Global.ANCHOR.C, Global.LAYER.N,
                delegate(GameObject window)
	  			{
                    // On a failed load the open flag stays set and no window is stored, so later
                    // Open calls keep only setting the flag.
                    if (window == null)
                    {
                        return;
                    }

                    buyCrystalWindow = window.GetComponent<CmnBuyCrystalWindow>();
                    if (buyCrystalWindow != null)
                    {
                        buyCrystalWindow.Initialize();
                        buyCrystalWindow.onBuyButtonFunc += OnBuyCrystalButton;
                        buyCrystalWindow.onCancelButtonFunc += OnCancelBuyCrystalWindow;
                        buyCrystalWindow.endedCloseAnimationFunc += OnCloseBuyCrystalWindow;
                    }

                    // Deactivated before the pending open, so Open starts from a hidden window.
                    window.SetActive(false);

                    if (buyCrystalWindowOpen == true)
                    {
                        buyCrystalWindowOpen = false;
                        buyCrystalWindow.Open();
                    }
                }
           , this);
        }

        public void OpenBuyCrystalWindow()
        {
            if (buyCrystalWindow == null)
            {
                buyCrystalWindowOpen = true;
                return;
            }

            buyCrystalWindow.Open();
        }

        void SetupCrystalDetailWindow()
        {
            UIMgr.create2DAsync(
				"Cmn_WindowBuy03", Global.ANCHOR.C, Global.LAYER.N,
                delegate(GameObject window)
                {
                    if (window == null)
                    {
                        return;
                    }

                    crystalDetailWindow = window.GetComponent<CmnCrystalDetailWindow>();
                    if (crystalDetailWindow != null)
                    {
                        crystalDetailWindow.Initialize();
                    }

                    window.SetActive(false);

                    if (crystalDetailWindowOpen == true)
                    {
                        crystalDetailWindowOpen = false;
                        crystalDetailWindow.Open();
                    }
                }
           , this);
        }

        public void OpenCrystalDetailWindow()
        {
            if (crystalDetailWindow == null)
            {
                crystalDetailWindowOpen = true;
                return;
            }

            crystalDetailWindow.Open();
        }

        void SetupBuyCrystalConfirmWindow()
        {
            UIMgr.create2DAsync(
				"Cmn_WindowBuyChk01", Global.ANCHOR.C, Global.LAYER.N,
                delegate(GameObject window)
                {
                    if (window == null)
                    {
                        return;
                    }

                    buyCrystalConfirmWindow = window.GetComponent<CmnBuyCrystalConfirmWindow>();
                    if (buyCrystalConfirmWindow != null)
                    {
                        buyCrystalConfirmWindow.Initialize();
                        buyCrystalConfirmWindow.onBuyButtonFunc += OnBuyButtonConfirmWindow;
                        buyCrystalConfirmWindow.onCancelButtonFunc += OnCloseButtonConfirmWindow;
                    }

                    window.SetActive(false);

                    if (buyCrystalConfirmWindowOpen == true)
                    {
                        buyCrystalConfirmWindowOpen = false;
                        buyCrystalConfirmWindow.Open();
                    }
                }
           , this);
        }

        void OpenBuyCrystalConfirmWindow()
        {
            if (buyCrystalConfirmWindow == null)
            {
                buyCrystalConfirmWindowOpen = true;
                return;
            }

            buyCrystalConfirmWindow.Open();
        }

        public void ExecShortageProcess()
        {
            if (!init)
            {
                Initialize();
            }

            StoreMgr mgr = ServiceLocator<StoreMgr>.Instance;
            // When ProductSend returns false the list opens at once; otherwise OnProcuctSend opens
            // it when the request calls back.
            bool res = mgr.ProductSend(OnProcuctSend);
            if (res == false)
            {
                OpenBuyCrystalWindow();
            }

            Debug.Log("CANDY :: ADBRIX :: 유저가 결제-크리스탈구입 메뉴를 클릭 완료 시");
            // The retention event is sent only when GlobalData reports permission.
            if (GlobalData.Instance.isPermission)
            {
                IgaworksUnityPluginAOS.Adbrix.retention("pay_crystal");
            }
        }

        void OnProcuctSend()
        {
            OpenBuyCrystalWindow();
        }

        void OnCompleteAge()
        {
            OpenBuyCrystalWindow();
        }

        void OnBuyCrystalButton()
        {
            // Device mode skips the confirmation and goes straight to OnBuyCrystal; other modes
            // queue OpenConfirmWindow for when the list has closed.
            if (buyCrystalWindow.mode == CmnBuyCrystalWindow.Mode.Device)
            {
                OnBuyCrystal();
            }
            else
            {
                openConfirmWindowFunc = OpenConfirmWindow;
            }

            // Closing in both branches leads to endedCloseAnimationFunc, which runs
            // OnCloseBuyCrystalWindow and any queued confirmation.
            buyCrystalWindow.Close();
        }

        void OnCancelBuyCrystalWindow()
        {
            openConfirmWindowFunc = null;

            buyCrystalWindow.Close();

            if (onCancelBuyCrystalFunc != null)
            {
                onCancelBuyCrystalFunc();
            }
        }

        void OnCloseBuyCrystalWindow()
        {
            if (openConfirmWindowFunc != null)
            {
                openConfirmWindowFunc();
            }
        }

        void OpenConfirmWindow()
        {
            // The selection is copied before opening so the confirmation shows the item chosen in
            // the list.
            buyCrystalConfirmWindow.crystalInfo = buyCrystalWindow.selectedCrystalInfo;

            OpenBuyCrystalConfirmWindow();
        }

        void OnBuyButtonConfirmWindow()
        {
            // Editor mode only logs a warning and then follows the same purchase path.
            if (buyCrystalWindow.mode == CmnBuyCrystalWindow.Mode.Editor)
            {
                Dbg.LogWarning("Test Buy Crystal");
            }

            OnBuyCrystal();
        }

        void OnCloseButtonConfirmWindow()
        {
            buyCrystalConfirmWindow.Close();

            if (onCancelBuyCrystalFunc != null)
            {
                onCancelBuyCrystalFunc();
            }

            // Cancelling the confirmation reopens the list so the user can choose again.
            buyCrystalWindow.Open();
        }

        void OnBuyCrystal()
        {
            // The confirmation closes before listeners run, so a handler that opens other UI does
            // not find it still showing.
            buyCrystalConfirmWindow.Close();

            if (onBuyCrystalFunc != null)
            {
                onBuyCrystalFunc();
            }
        }
    }
}

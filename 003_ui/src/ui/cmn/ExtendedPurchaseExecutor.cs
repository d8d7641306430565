/*
 * Singleton that shows a coin purchase dialog for raising the card or friend capacity. Initialize
 * requests the Cmn_WindowBuy02 window asynchronously and hooks the scene-change callback, so
 * Release destroys the window and deletes the singleton. If Open runs before the window has
 * loaded, the request is recorded and replayed by OnCreateWindow. Otherwise Open checks the
 * extension limit, fills the text from the string table, and records in m_coin whether coins are
 * short. The center button then routes to ShortageCrystalExecutor or sends a coin-use request, and
 * closes the window either way.
 */
using UnityEngine;

namespace ui.cmn
{
    // システムの拡張：上限拡張の購入
    public class ExtendedPurchaseExecutor : TSingleton<ExtendedPurchaseExecutor>
    {
        public enum Extension
        {
            None,
            Card,   // カード所持上限
            Friend, // 友達上限
        }

        private bool m_init = false;

        /// <summary>
        /// True when the user's coins are below the cost of the chosen extension; decides which
        /// branch OnRun takes.
        /// </summary>
        private bool m_coin;

		// ウインドウ
		private CmnWindowBuy2 m_buy_window = null;

        /// <summary>
        /// Holds both a request waiting for the window to load and the extension currently shown.
        /// </summary>
        private Extension m_extension;

		public ExtendedPurchaseExecutor()
		{
		}

		// 初期化
		public bool Initialize()
		{
           if (m_init)
            {
                return true;
            }
            
            UIMgr.create2DAsync(
				"Cmn_WindowBuy02",
				Global.ANCHOR.C, Global.LAYER.N,
				OnCreateWindow,
				this
			);
			
			scene.SimpleSceneMgr simple_scene_mgr = TSingleton<scene.SimpleSceneMgr>.Instance;
			simple_scene_mgr.rendition_start_callback += OnChangeScene;
			
			// Set right after the load request, not when the window arrives, so an Open before
			// then takes the deferred branch.
			m_init = true;
			return true;
		}

        private void OnCreateWindow(GameObject obj)
        {
            if (obj == null)
            {
                Dbg.Log(System.Reflection.MethodBase.GetCurrentMethod().Name + ": [Cmn_WindowBuy02] 読み込み失敗");
                return;
            }

            m_buy_window = obj.GetComponent<CmnWindowBuy2>();
            if (m_buy_window == null)
            {
                Dbg.Log(System.Reflection.MethodBase.GetCurrentMethod().Name + ": [Cmn_WindowBuy02] GetComponent<CmnWindowBuy2>失敗");
                return;
            }

            m_buy_window.onCenterButtonFunc += OnRun;
            m_buy_window.onCloseButtonFunc += OnClose;
            // The window starts hidden after its buttons are wired; a pending request is shown
            // below.
            m_buy_window.gameObject.SetActive(false);

            // m_extension defaults to None, so a request is replayed only if Open ran before the
            // window loaded.
            if (m_extension != Extension.None)
            {
                Open(m_extension);
            }
        }

		// 解放
		public void Release()
		{	
			if (m_buy_window != null)
			{
				GameObject.Destroy(m_buy_window.gameObject);

				m_buy_window = null;
			}
			
			// m_init guards the unsubscribe, so a singleton that was never initialized does not
			// touch the scene manager.
			if (m_init)
			{
				scene.SimpleSceneMgr simple_scene_mgr = TSingleton<scene.SimpleSceneMgr>.Instance;
				simple_scene_mgr.rendition_start_callback -= OnChangeScene;
			}	
			
			TSingleton<ExtendedPurchaseExecutor>.delete();
		}

		// シーン切り替え
		private void OnChangeScene()
		{
			Release();
		}

        public bool Open(Extension e)
        {
            // Initialize returns true on every path shown, so this call only triggers lazy
            // initialization.
            if (!m_init && !Initialize())
            {
                return false;
            }

            // Returns true without showing anything; OnCreateWindow reopens with this extension
            // once the window exists.
            if (m_buy_window == null)
            {
                m_extension = e;
                return true;
            }

            if (m_buy_window.isOpen)
            {
                return false;
            }

            if (e == Extension.None)
            {
                return false;
            }

            proto.UserInfo userInfo = GameMgr.getInstance.user_info;
            int coin = GameMgr.getInstance.coin;
            {
                bool isOpen = true;
                switch (e)
                {
                    // Opens only while the used extensions are below the limit; e.g.
                    // card_max_extend 3 with card_extend_limit 3 gives false and the error dialog.
                    case Extension.Card:    isOpen = userInfo.card_max_extend   < userInfo.card_extend_limit;   break;
                    case Extension.Friend:  isOpen = userInfo.friend_max_extend < userInfo.friend_extend_limit; break;
                }

                if (!isOpen)
                {
                    string text = StrTable.getString(StrTable.MAIN_ID.SHOP, 400, 0);
                    DialogMgr.getInstance.openErrorDialogDefault(text, DialogMgr.ERROR_DIALOG_CB.CLOSE);
                    return false;
                }
            }

            string title      = string.Empty;
            string limit_num  = string.Empty;
            string extend_num = string.Empty;
            switch (e)
            {
                case Extension.Card:
                    title      = StrTable.getString(StrTable.MAIN_ID.SHOP, 60, 0);
                    limit_num  = string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 60, 1), Const.COIN_USE_CARD_MAX_EXTEND_COIN_NUM, Const.COIN_USE_CARD_MAX_EXTEND_NUM);
                    // Shows the current maximum and the maximum after one step; e.g. card_max 100
                    // with a step of N shows 100 and 100+N.
                    extend_num = string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 60, 2), userInfo.card_max, userInfo.card_max + Const.COIN_USE_CARD_MAX_EXTEND_NUM);
                    break;

                case Extension.Friend:
                    title      = StrTable.getString(StrTable.MAIN_ID.SHOP, 61, 0);
                    limit_num  = string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 61, 1), Const.COIN_USE_FRIEND_MAX_EXTEND_COIN_NUM, Const.COIN_USE_FRIEND_MAX_EXTEND_NUM);
                    extend_num = string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 61, 2), userInfo.friend_max, userInfo.friend_max + Const.COIN_USE_FRIEND_MAX_EXTEND_NUM);
                    break;
            }

            m_buy_window.SetTitleText (title);
            string res_str = string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 62, 0), limit_num, extend_num);
            m_buy_window.SetBodyText  (StrTable.convTag(res_str));
            
            string info_str   = string.Empty;
            string center_str = string.Empty;
            switch (e)
            {
                // E.g. 5 coins against a cost of 10 sets m_coin, switching the info text to red
                // and the button to the shortage action.
                case Extension.Card:    m_coin = coin < Const.COIN_USE_CARD_MAX_EXTEND_COIN_NUM;    break;
                case Extension.Friend:  m_coin = coin < Const.COIN_USE_FRIEND_MAX_EXTEND_COIN_NUM;  break;
            }

            Color color = Color.white;
            if (m_coin)
            {
                info_str   = StrTable.getString(StrTable.MAIN_ID.SHOP, 62, 3);
                center_str = StrTable.getString(StrTable.MAIN_ID.SHOP, 62, 4);
                color = new Color(0.84705883f, 0.14117648f, 0.14117648f, 1f);
            }
            else
            {
                info_str   = string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 62, 1), coin);
                center_str = StrTable.getString(StrTable.MAIN_ID.SHOP, 62, 2);
                color = Color.white;
            }

            m_buy_window.SetInfoText       (info_str, color);
            m_buy_window.SetCenterButtonText(center_str);
            
            // Recorded only after all text is set, so OnRun acts on the extension that is shown.
            m_extension = e;
            m_buy_window.Open();

            return true;
        }

        private void OnRun()
        {
            if (m_coin)
            {
                TSingleton<ShortageCrystalExecutor>.Instance.ExecShortageProcess();
            }
            else
            {
                // The sizeof value is used as a "no type" marker, so a request is sent only when
                // the extension maps to a coin-use type.
                COIN_USE_TYPE type = COIN_USE_TYPE.sizeof_COIN_USE_TYPE;
                switch (m_extension)
                {
                    case Extension.Card:    type = COIN_USE_TYPE.CARD_MAX_EXTEND;   break;
                    case Extension.Friend:  type = COIN_USE_TYPE.FRIEND_MAX_EXTEND; break;
                }
                if (type != COIN_USE_TYPE.sizeof_COIN_USE_TYPE)
                {
                    CoinCache.Instance.CoinUseSend(type);
                }
            }
            // The dialog closes after either branch, including the handoff to the crystal flow.
            m_buy_window.Close();
        }

        private void OnClose()
        {
            m_buy_window.Close();
        }
    }
}

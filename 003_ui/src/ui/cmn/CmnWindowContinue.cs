/*
 * Continue prompt for solo and team battle. DoInitialize registers the window as the static
 * Instance and hides it. Each Open refreshes the coin total, subscribes to user-info updates, and
 * fills the labels from the battle's continue mode and from whether the player is dead. Yes
 * resumes the battle through BattleDirectionMgr, or, in solo mode with no coins, hands over to the
 * crystal purchase flow, which reopens the window afterwards. No, the back button and the
 * team-mode timer cancel the continue; when the player is dead, No first asks for confirmation in
 * a separate dialog.
 */
using UnityEngine;

using battle;
using proto;
using ui.common;
using scene;
using ui.battle;

namespace ui.cmn
{
	/// <summary>
	/// 共通ウィンドウ・コンティニュー.
	/// </summary>
	public class CmnWindowContinue : CmnWindowDropBase
	{
		//----------------------------------------------------------------------------
		/*
		 * パブリック定義.
		 */
		//----------------------------------------------------------------------------
		public enum MODE
		{
			SOLOBATTLE,
			TEAMBATTLE,
		}

		/// <summary>
		/// Number of seconds the team-mode countdown starts from.
		/// </summary>
		private const float TIME_CONTINUE = 10.0f;
		private static readonly string TIMER_IN_ANIM_NAME = "Cmn_Std_In02_00";
		private static readonly string TIMER_OUT_ANIM_NAME = "Cmn_Std_Out02_00";

		//----------------------------------------------------------------------------
		/*
		 * パブリック変数.
		 */
		//----------------------------------------------------------------------------
		protected static CmnWindowContinue m_instance;
        /// <summary>
        /// Set in DoInitialize and cleared in DoDestroy, so it is null before any instance
        /// initializes and after it is destroyed; a second instance would replace it.
        /// </summary>
        public static CmnWindowContinue Instance { get{return m_instance;} }

		//----------------------------------------------------------------------------
		/*
		 * メンバ変数.
		 */
		//----------------------------------------------------------------------------
		[SerializeField] protected UILabel m_title_lbl;
        [SerializeField] protected UILabel m_text_lbl;

        [SerializeField] protected GameObject m_set01_obj;
        [SerializeField] protected UILabel m_set01_text_lbl;

        [SerializeField] protected GameObject m_set02_obj;
        [SerializeField] protected UILabel m_set02_info_lbl;
        [SerializeField] protected UILabel m_set02_crystalnum_lbl;

		[SerializeField] protected ui.common.CardImage m_chr_img;
		[SerializeField] protected UILabel m_comment_lbl;

		[SerializeField] protected UISprite m_yes_btn_img;

        protected MODE m_mode = MODE.SOLOBATTLE;
        /// <summary>
        /// Paid plus free coins, refreshed on every Open and by the user-info callbacks while the
        /// window is open.
        /// </summary>
        protected int m_coin_num = 0;

        protected Timer m_timer;
        /// <summary>
        /// Remembers whether the timer was last shown, so timerInOut plays an animation only when
        /// the state changes.
        /// </summary>
        protected bool m_timer_is_in;

        protected ContinueWaitInfo m_wait_info;
		/// <summary>
		/// DoOpen overwrites this from the player's member data each time the window opens.
		/// </summary>
		protected bool m_is_die_self = true;

        //----------------------------------------------------------------------------
        /*
         * 関数.
         */
        //----------------------------------------------------------------------------

        //! モード設定
        public void setMode( MODE mode )
        {
            m_mode = mode;
        }

        //! Timer設定
        public void setTimer()
        {
            // Clearing these first means solo mode, and the default case, end with no timer, so
            // timerInOut does nothing.
            m_timer = null;
            m_timer_is_in = false;

            switch(m_mode) {
            default:
            case MODE.SOLOBATTLE:
                break;

            case MODE.TEAMBATTLE:{
                GameObject timer_obj = GameObject.Find("Cmn_Time");
                m_timer = timer_obj.GetComponent<TimeCounter>();
                if( m_timer != null) {
                    // Created paused; DoOpen starts it through timerInOut, and when it runs out
                    // notifyTimerEndFunc cancels the continue.
                    m_timer.initialize(TIME_CONTINUE, 0.0f, true);
                    m_timer.setNotifyEndFunc( notifyTimerEndFunc );
                    m_timer.setRun( false );
                }
                break;}
            }
        }

        //! Timer表示設定
        public void timerInOut(bool is_in)
        {
            if( m_timer == null ) { return; }

            // A call with the state it already has is ignored, so the animation is not restarted.
            if( is_in == m_timer_is_in ) { return; }
            m_timer_is_in = is_in;
            
            if( m_timer_is_in ) {
                m_timer.setRun( true );
                m_timer.animation.Stop();
                m_timer.animation.Play( TIMER_IN_ANIM_NAME );
            }
            else {
                m_timer.setRun( false );
                m_timer.animation.Stop();
                m_timer.animation.Play( TIMER_OUT_ANIM_NAME );
            }
        }

        //! 待ち情報表示設定
        public void waitinfoInOut(bool is_in)
        {
            if( m_wait_info == null ) { return; }

            m_wait_info.inout( is_in );
        }

        //! ユーザー情報を読み込んだ時のコールバック.
        private void cbUpdateCoinNum( proto.UserInfo user_info )
        {
            // For example, 3 paid and 2 free coins give 5; the COIN branch of onYesClick only
            // checks whether this is zero.
            m_coin_num = user_info.coin + user_info.coin_free;
        }

        //! ユーザー情報のコールバック設定.
        private void addUserInfoCB()
        {
            GameMgr mgr = TSingleton<GameMgr>.getInstance;
            // Both events feed the same handler. DoOpen adds them on every Open and DoClose
            // removes them on every Close, so they do not stack up.
            mgr.onUserInfoCoinReceiveCallback += cbUpdateCoinNum;
            mgr.onUserInfoReceiveCallback += cbUpdateCoinNum;
        }

        //! ユーザー情報のコールバック除去.
        private void subUserInfoCB()
        {
            GameMgr mgr = TSingleton<GameMgr>.getInstance;
            mgr.onUserInfoCoinReceiveCallback -= cbUpdateCoinNum;
            mgr.onUserInfoReceiveCallback -= cbUpdateCoinNum;
        }

        //! 左中ボタンを押した場合のコールバック
        public void onLeftButtonFunc()
        {
            // Wired to the confirmation dialog's left button: it gives up the continue, and team
            // mode shows the wait info first.
            switch(m_mode) {
            default:
            case MODE.SOLOBATTLE:
                break;

            case MODE.TEAMBATTLE:{
                waitinfoInOut( true );
                break;}
            }

            BattleDirectionMgr direction_mgr = TSingleton<BattleDirectionMgr>.getInstance;
            direction_mgr.onCancelContinue();
        }

        //! 右中ボタンを押した場合のコールバック
        public void onRightButtonFunc()
        {
            // The dialog's right button and its back button both reopen this prompt, so the player
            // can choose again.
            Open();
        }

        //! Timerの終了が通知された.
        public void notifyTimerEndFunc( Timer timer )
        {
            // Runs in both modes: the window closes, the normal popup stack is cleared and the
            // continue is cancelled.
            Close();

            // Popupスタックを初期化.
            TSingleton<PopupUIMgr>.Instance.clear(PopupUIMgr.KIND.NORMAL);

            switch(m_mode) {
            default:
            case MODE.SOLOBATTLE:
                break;

            case MODE.TEAMBATTLE:{
                waitinfoInOut( true );
                break;}
            }

            BattleDirectionMgr direction_mgr = TSingleton<BattleDirectionMgr>.getInstance;
            direction_mgr.onCancelContinue();
        }

        //! Yes
        public void onYesClick()
        {
            global::battle.BattleMgr bat_mgr = TSingleton<global::battle.BattleMgr>.getInstance;
            switch (m_mode) {
            case MODE.SOLOBATTLE:
            case MODE.TEAMBATTLE:
                // Continue modes not listed here do nothing, and the window stays open.
                switch (bat_mgr.continue_mode) {
                case global::battle.CONTINUE_MODE.FREE:
                case global::battle.CONTINUE_MODE.PREMIUM:{
                        // The callbacks are removed before Close; the second removal in DoClose
                        // does nothing, because removing a handler that is not subscribed has no
                        // effect.
                        subUserInfoCB();
                        Close();
                        BattleDirectionMgr direction_mgr = TSingleton<BattleDirectionMgr>.getInstance;
                        direction_mgr.onExecContinue();
                        break;
                    }

                case global::battle.CONTINUE_MODE.COIN:
                    // Only a total of exactly zero is refused here.
                    if (m_coin_num != 0)
                    {
                        subUserInfoCB();
                        Close();
                        BattleDirectionMgr direction_mgr = TSingleton<BattleDirectionMgr>.getInstance;
                        direction_mgr.onExecContinue();
                    }
                    else
                    {
                        // With no coins, solo mode closes and moves to the purchase flow, while
                        // team mode keeps the window open and shows an error dialog.
                        if (m_mode != MODE.TEAMBATTLE)
                        {
                            subUserInfoCB();
                            Close();
                            openBuyWindow();
                        }
                        else {
                            TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(
                                StrTable.format(StrTable.MAIN_ID.BATTLE, 10, 200),
                                DialogMgr.ERROR_DIALOG_CB.CLOSE
                            );
                        }
                    }
                    break;
                }
                break;
            }
        }

        //! No
        public void onNoClick()
        {
            Close();

			// 自身が倒れている場合はContinue選択ダイアログを出して自分本人に選択させる.
			if(m_is_die_self) {
				UIMgr.create2DAsync(
					"Cmn_Window02",
					Global.getAnchor(Global.ANCHOR.C).transform,
					(checkui_obj) =>{
						if (checkui_obj == null)
						{
							return;
						}
						CmnWindow02 checkui = checkui_obj.GetComponent<CmnWindow02>();
						if(checkui != null) {
							checkui_obj.SetActive(false);

							checkui.SetAutoClose(true);

							checkui.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0));
							checkui.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10));

							checkui.onLeftButtonFunc += onLeftButtonFunc;
							checkui.onRightButtonFunc += onRightButtonFunc;
							// The back button on the dialog acts like its right button and returns
							// to this prompt.
							checkui.notifyBackFunc += onRightButtonFunc;

							// The dialog destroys its own object once its close animation ends.
							checkui.endedCloseAnimationFunc += ()=>{
								Object.Destroy( checkui_obj );
							};

							switch(m_mode) {
							case MODE.SOLOBATTLE:
								checkui.SetTitleText( StrTable.format( StrTable.MAIN_ID.BATTLE, 10, 50 ) );
								checkui.SetBodyText( StrTable.format( StrTable.MAIN_ID.BATTLE, 10, 52 ) );
								break;

							case MODE.TEAMBATTLE:
								checkui.SetTitleText( StrTable.format( StrTable.MAIN_ID.BATTLE, 10, 51 ) );
								checkui.SetBodyText( StrTable.format( StrTable.MAIN_ID.BATTLE, 10, 53 ) );
								break;
							}

							TSingleton<PopupUIMgr>.Instance.add( checkui_obj, PopupUIMgr.KIND.NORMAL, true );
						}
						else {
							// If the loaded object has no CmnWindow02, the continue is cancelled
							// straight away, as it would be without a confirmation.
							Object.Destroy( checkui_obj );

							BattleDirectionMgr direction_mgr = TSingleton<BattleDirectionMgr>.getInstance;
							direction_mgr.onCancelContinue();
						}
					},
					this
				);
			}
			else {
				// When the player is alive, No cancels without asking; team mode shows the wait
				// info first.
				switch(m_mode) {
				default:
				case MODE.SOLOBATTLE:
					break;
					
				case MODE.TEAMBATTLE:{
					waitinfoInOut( true );
					break;}
				}

            	BattleDirectionMgr direction_mgr = TSingleton<BattleDirectionMgr>.getInstance;
				direction_mgr.onCancelContinue();
			}
        }

        //----------------------------------------------------------------------------
        /*
         * メソッド.
         */
        //----------------------------------------------------------------------------
        //! 初期化
        protected override bool DoInitialize()
        {
            m_instance = this;
            // Initialize runs from Awake, so the window hides itself as soon as it starts; Open
            // activates it again.
            gameObject.SetActive(false);

            // Found once, during initialization; if none exists, waitinfoInOut does nothing for
            // the life of this window.
            m_wait_info = FindObjectOfType<ContinueWaitInfo>();
            if( m_wait_info != null ) {
                m_wait_info.initialize();
            }

            return true;
        }

        //! Object破棄時の処理.
        protected override void DoDestroy()
        {
            m_instance = null;
        }

		//! UI表示時
		protected override void DoOpen()
		{
			GameMgr game_mgr = TSingleton<GameMgr>.getInstance;
			// The current totals are read first, because the callbacks only fire on later updates.
			cbUpdateCoinNum( game_mgr.user_info );
			addUserInfoCB();

			// 自分が倒れているか確認.
			global::battle.MemberData member_data = TSingleton<global::battle.BattleParamMgr>.getInstance.getPlayerMemberData();
			// This one flag sets the title, the body text, the coin info label, and whether No
			// asks for confirmation.
			m_is_die_self = member_data.isDead();

			// タイトル.
			m_title_lbl.text = StrTable.format( StrTable.MAIN_ID.BATTLE, 10, (m_is_die_self)? 0 : 1);
			switch(m_mode) {
			default:
			case MODE.SOLOBATTLE:
                // Both modes use the same text indices.
                m_text_lbl.text = StrTable.format(StrTable.MAIN_ID.BATTLE, 10, ((m_is_die_self)? 12 : 13));
				break;

			case MODE.TEAMBATTLE:
                m_text_lbl.text = StrTable.format(StrTable.MAIN_ID.BATTLE, 10, ((m_is_die_self)? 12 : 13));
				break;
			}

            // モードにより表示切り替え.
            global::battle.BattleMgr bat_mgr = TSingleton<global::battle.BattleMgr>.getInstance;
            switch (bat_mgr.continue_mode) {
            case global::battle.CONTINUE_MODE.FREE:{
                    // FREE and PREMIUM both show the first set, filled with the unlimited-continue
                    // level or the remaining free count; COIN shows the second set with the coin
                    // total.
                    int free_num = TSingleton<TeamBtMgr>.getInstance.mp_unlimited_free_continue_lv;
                    m_set01_obj.SetActive(true);
                    m_set02_obj.SetActive(false);
                    m_set01_text_lbl.text = StrTable.format(StrTable.MAIN_ID.BATTLE, 10, 20, free_num);
                    break;}

            case global::battle.CONTINUE_MODE.PREMIUM:{
                    int free_num = TSingleton<TeamBtMgr>.getInstance.mp_free_continue_remain;
                    m_set01_obj.SetActive(true);
                    m_set02_obj.SetActive(false);
                    m_set01_text_lbl.text = StrTable.format(StrTable.MAIN_ID.BATTLE, 10, 21, free_num);
                    break;}

            case global::battle.CONTINUE_MODE.COIN:
                m_set01_obj.SetActive(false);
                m_set02_obj.SetActive(true);
                if (m_is_die_self)
                {
                    m_set02_info_lbl.text = StrTable.format(StrTable.MAIN_ID.BATTLE, 10, 30);
                }
                else
                {
                    m_set02_info_lbl.text = StrTable.format(StrTable.MAIN_ID.BATTLE, 10, 31);
                }
                m_set02_crystalnum_lbl.text = m_coin_num.ToString();

                switch(m_mode) {
                case MODE.SOLOBATTLE:
                    setEnableYesButton(true);
                    break;

                case MODE.TEAMBATTLE:
                    // In team mode Yes looks disabled below one coin. Solo mode keeps it enabled,
                    // so a tap with zero coins can lead to the purchase flow.
                    setEnableYesButton(m_coin_num >= 1);
                    break;
                }
                break;
            }

            // リーダーキャラ設定.
            CardMgr card_mgr = ServiceLocator<CardMgr>.Instance;
            DeckInfo deck = card_mgr.select_deck;
            // The leader is found by its uniq id through the deck's leader index; when no card
            // info is found, the image and comment keep whatever they showed before.
            CardInfo leader_card_info = card_mgr.GetCardInfoFromUniqID(deck.card_uniqid[(int)deck.leader_card_idx]);

            if( leader_card_info != null ) {
                CardDataContainer csv_data = TSingleton<CardDataContainer>.getInstance;
                CardCsvData card_csv = csv_data.getCardCsvData(leader_card_info.cardid);

                m_chr_img.initialize(60, false);
                m_chr_img.setDataFromCardInfo(leader_card_info);
                m_comment_lbl.text = card_csv.GetComment(CardCsvData.COMMENT_TYPE.CONTINUE);
            }

            // 所持アイテム数設定.
            updateItemList();

            switch( m_mode ) {
            case MODE.TEAMBATTLE:{
                if( m_timer != null ) {
                    // Starts the countdown in team mode only; m_timer is null unless setTimer ran
                    // before this Open in team mode.
                    timerInOut( true );
                }
                break;}
            }
        }

        //! UI非表示時
        protected override void DoClose()
        {
            // Every Close removes the user-info callbacks, pairing with addUserInfoCB in DoOpen.
            subUserInfoCB();
        }

        //! 戻るボタンを押した時に呼ばれます.
        protected override void DoNotifyBack()
        {
            // Back acts as No. The base NotifyBack then calls Close again, which returns at once
            // because isOpen is already false.
            onNoClick();
        }

        //! YesButtonを有効/無効にする.
        protected void setEnableYesButton( bool b )
        {
            // Replaces the last two characters of the sprite name with 00 when enabled or 02 when
            // disabled; for example, a name ending in 02 becomes one ending in 00. The name must
            // have at least two characters.
            m_yes_btn_img.spriteName = string.Format( "{0}{1:d2}", m_yes_btn_img.spriteName.Substring( 0, m_yes_btn_img.spriteName.Length-2 ), (b)? 0 : 2 );
        }

        //! クリスタル購入処理を開始する
        protected void openBuyWindow()
        {
            var exec = TSingleton<ShortageCrystalExecutor>.Instance;
            // Buying crystals or cancelling the purchase both reopen this prompt, and DoOpen then
            // refreshes the coin total.
            exec.onCancelBuyCrystalFunc += () =>
            {
                Open();
            };

            exec.onBuyCrystalFunc += () =>
            {
                Open();
            };
            exec.ExecShortageProcess();
        }
	}

}

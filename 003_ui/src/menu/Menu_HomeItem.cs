/*
 * Drives the home entry of the main menu. It turns the server's unlock bits and news counts into
 * three overlay sets (lock markers, new markers and count badges), and the private enums give the
 * slot index in each set. Every sub-button handler reads its lock slot to choose between an error
 * dialog with the lock sound and a scene change with the decide sound. m_page decides whether
 * opening and closing animate sub-menu 1 (top page, which also starts the banner timer) or
 * sub-menu 2 (story page); sub-menu 0 is shared by both pages. Update keeps the present button's
 * animation in step with the present badge count every frame.
 */
using UnityEngine;

// item : Home
namespace menu {
	public class Menu_HomeItem : Menu_Item {

		/// <summary>
		/// Page set through SetPage. In OpenMenu and CloseMenu, TOP acts on m_sub_menu[1] and STORY
		/// acts on m_sub_menu[2].
		/// </summary>
		private enum PAGE {
			TOP,
			STORY,
		}

		/// <summary>
		/// Slot indices into m_pop_batch. The PRESENT count also decides in Update whether the
		/// present animation plays.
		/// </summary>
		private enum BATCH {
			PRESENT,
			MISSION,
		}
		/// <summary>
		/// Slot indices into m_pop_lock. A shown slot means that entry is locked, and each click
		/// handler tests its own slot with IsShowSub.
		/// </summary>
		private enum LOCK {
			STORY,
			QUEST,
			MAIN_STORY,
			SUB_STORY,
			CARD_CL,
			PRESENT,
			ARENA,
			MISSION,
		};
		/// <summary>
		/// Slot indices into m_pop_new. STORY marks the story button when either main or sub story
		/// has news.
		/// </summary>
		private enum NEW {
			MAIN_STORY,
			SUB_STORY,
			CARD_CL,
			STORY,
			MISSION,
		};

		[SerializeField] private Menu_Pop	m_pop_new;
		[SerializeField] private Menu_Pop	m_pop_batch;
		[SerializeField] private Menu_Pop	m_pop_lock;
		[SerializeField] private UI_Animation m_present_anim;
		[SerializeField] private ui.common.BannerList	m_banner_list;
		[SerializeField] private UIButton              home_btn03;
		[SerializeField] private UIButton              home_btn04;
		/// <summary>
		/// Hidden in Awake unless GlobalData.Utype is 4. onClickGoogle plays its in and out
		/// animations.
		/// </summary>
		[SerializeField] private UIButton              home_btn_google;
        /// <summary>
        /// Flipped by each onClickGoogle call; true means the in animation was the last one played
        /// on home_btn_google.
        /// </summary>
        private bool                                   is_show_google = false;
        /// <summary>
        /// Created on first use by onClickOption and reused after that. OnDestroy destroys its
        /// GameObject together with this item.
        /// </summary>
        private OptionWindow optionWindow;

        override protected void OnDestroy()
        {
            // The option window's object is destroyed and the reference cleared before base
            // teardown runs, so the window goes away with this item.
            if (optionWindow != null)
            {
                UnityEngine.Object.Destroy(optionWindow.gameObject);
                optionWindow = null;
            }
            base.OnDestroy();
        }
        //------------------------------------------------------------------------------ ▼
        #region INIT

        /**
         * 初期化
         */
		protected void Awake() {
			// The banner kind is set to HOME before any SetBanner call fills the list.
			m_banner_list.banner_kind = BannerCache.KIND.HOME;
			// 잠금/배지 비활성
			m_pop_new.gameObject.SetActive( false );
			// All three overlay sets start inactive; SetNotification later shows or hides
			// individual slots.
			m_pop_batch.gameObject.SetActive( false );
			m_pop_lock.gameObject.SetActive( false );

            // The Google button is kept only when Utype equals 4; onClickAchieve and
            // onClickLeaderBoard repeat the same check.
            if (TSingleton<GlobalData>.Instance.Utype != 4)
            {
                home_btn_google.gameObject.SetActive(false);
            }
		}
		#endregion
		//------------------------------------------------------------------------------ ▲

		//------------------------------------------------------------------------------ ▼
		#region Update

		/**
		 * 업데이트 함수
		 */
		protected void Update() {
			// 선물함에 데이터가 있으면 깜박이기 설정
			if( 0 < m_pop_batch.GetBatchNum( (int)BATCH.PRESENT ) ) {
				// The animation is started only when it is not already playing, so running this
				// every frame does not restart it.
				if( !m_present_anim.IsPlaying() ) {
					m_present_anim.PlayAnimation( null, -1 );
				}
			}
			else {
				// Once the present count falls to zero, the animation is stopped, again only if it
				// is running.
				if( m_present_anim.IsPlaying() ) {
					m_present_anim.StopAnimation( true );
				}
			}
		}
		#endregion
		//------------------------------------------------------------------------------ ▲

		//------------------------------------------------------------------------------ ▼
		#region 배지/잠금 설정

		/**
		 * 뱃지/잠금
		 */
        public override void SetNotification(proto.HomeNotificationInfo info)
        {
			// 기능개방
			bool is_story_lock			= ( info.unlock_feature_flag & ( (long)proto.unlockFeatureFlag.STORY ) ) != 0;
			// Each unlock bool tests one bit of unlock_feature_flag. For example, a value with
			// only the MISSION bit set makes is_mission true and every other unlock false.
			bool is_story_sub_lock		= ( info.unlock_feature_flag & ( (long)proto.unlockFeatureFlag.SUBCAMPAIGN ) ) != 0;
			bool is_main_story			= ( info.unlock_feature_flag & ( (long)proto.unlockFeatureFlag.MAINQUEST ) ) != 0;
			bool is_sub_story			= ( info.unlock_feature_flag & ( (long)proto.unlockFeatureFlag.SUBQUEST ) ) != 0;
			bool is_card_cl				= ( info.unlock_feature_flag & ( (long)proto.unlockFeatureFlag.CARD_CL ) ) != 0;
			bool is_present				= ( info.unlock_feature_flag & ( (long)proto.unlockFeatureFlag.PRESENT ) ) != 0;
			bool is_pvp					= ( info.unlock_feature_flag & ( (long)proto.unlockFeatureFlag.PVP ) ) != 0;
			bool is_mission				= ( info.unlock_feature_flag & ( (long)proto.unlockFeatureFlag.MISSION ) ) != 0;
			// ニュース
			bool is_story_main			= ( info.is_story_main != 0 );
			// The news values, like is_story_main above, count as true when they are nonzero.
			bool is_story_sub			= ( info.is_story_sub != 0 );
			bool is_mission_new			= ( info.mission_new_receive != 0 );

			// 通常バトル(クエストの子メニュー)が開放されていれば
			if( is_main_story || is_sub_story || is_card_cl ) {
				// The story entry unlocks when any of main story, sub story or card battle is
				// unlocked. For example, with only CARD_CL set, LOCK.STORY is hidden while
				// LOCK.MAIN_STORY and LOCK.SUB_STORY stay shown further down.
				m_pop_lock.Hide( (int)LOCK.STORY );

				// メインストーリー/サブストーリー/
				if( is_story_main || is_story_sub ) {
					// The story button gets a new marker when either main or sub story has news.
					m_pop_new.Show( (int)NEW.STORY, 0 );
				}
			}
			else {
				m_pop_lock.Show( (int)LOCK.STORY, 0 );
				m_pop_new.Hide( (int)NEW.STORY );
			}

			// 選択受け取りできるか
			if( is_present ) {
				m_pop_lock.Hide( (int)LOCK.PRESENT );
				// The badge shows present_num. The animation is also started or stopped here, so
				// it matches at once without waiting for the next Update.
				m_pop_batch.Show( (int)BATCH.PRESENT,info.present_num );
				if( 0 < info.present_num ) {
					m_present_anim.PlayAnimation( null, -1 );
				}
				else {
					m_present_anim.StopAnimation( true );
				}
			}
			else {
				m_pop_lock.Show( (int)LOCK.PRESENT, 0 );
				m_pop_batch.Hide( (int)BATCH.PRESENT );
			}

			// ミッションが開放されているか
			if( is_mission ) {
				m_pop_lock.Hide( (int)LOCK.MISSION );
				// The mission badge shows mission_clear_receive. The new marker appears only when
				// mission_new_receive is nonzero.
				m_pop_batch.Show( (int)BATCH.MISSION, info.mission_clear_receive );
				if( is_mission_new ) {
					m_pop_new.Show( (int)NEW.MISSION, 0 );
				}
			}
			else {
				// A locked mission entry shows its lock and hides both its badge and its new
				// marker.
				m_pop_lock.Show( (int)LOCK.MISSION, 0 );
				m_pop_batch.Hide( (int)BATCH.MISSION );
				m_pop_new.Hide( (int)NEW.MISSION );
			}

			// メインクエスト
			if( is_story_lock || is_story_sub_lock ) {
				// The quest entry unlocks when either the STORY or the SUBCAMPAIGN bit is set,
				// separately from the story entry above.
				m_pop_lock.Hide( (int)LOCK.QUEST );
			} else {
				m_pop_lock.Show( (int)LOCK.QUEST, 0 );
			}

			// メインストーリー
			if( is_main_story ) {
				// When main story is unlocked, its lock is hidden and its new marker follows
				// is_story_main. When it is locked, its new marker is hidden.
				m_pop_lock.Hide( (int)LOCK.MAIN_STORY );

				// メインストーリー未読
				if( is_story_main ) {
					m_pop_new.Show( (int)NEW.MAIN_STORY, 0 );
				}
				else {
					m_pop_new.Hide( (int)NEW.MAIN_STORY );
				}
			}
			else {
				m_pop_lock.Show( (int)LOCK.MAIN_STORY, 0 );
				m_pop_new.Hide( (int)NEW.MAIN_STORY );
			}

			// サブストーリー
			if( is_sub_story ) {
				// Same pattern as main story, driven by the SUBQUEST bit and is_story_sub.
				m_pop_lock.Hide( (int)LOCK.SUB_STORY );

				// サブストーリー未読
				if( is_story_sub ) {
					m_pop_new.Show( (int)NEW.SUB_STORY, 0 );
				}
				else {
					m_pop_new.Hide( (int)NEW.SUB_STORY );
				}
			}
			else {
				m_pop_lock.Show( (int)LOCK.SUB_STORY, 0 );
				m_pop_new.Hide( (int)NEW.SUB_STORY );
			}

			// ブレイブバトル解禁
			if( is_card_cl ) {
				// Card battle and arena only toggle lock markers; they have no badge or new slot.
				m_pop_lock.Hide( (int)LOCK.CARD_CL );
			}
			else {
				m_pop_lock.Show( (int)LOCK.CARD_CL, 0 );
			}

			// アリーナ解禁
			if( is_pvp ) {
				m_pop_lock.Hide( (int)LOCK.ARENA );
			}
			else {
				m_pop_lock.Show( (int)LOCK.ARENA, 0 );
			}

            // 全て表示していない
            m_pop_batch.HideMain();
            // With m_pop_batch above, the main-button markers of all three overlay sets are hidden
            // after every sub slot has been set.
            m_pop_lock.HideMain();
            m_pop_new.HideMain();
        }

        /**
         * clear
         */
        public override void HideNotification()
        {
			// Clears every slot of all three overlay sets in one step, where SetNotification sets
			// slots one by one.
			m_pop_new.AllHide();
			m_pop_batch.AllHide();
			m_pop_lock.AllHide();
        }
		#endregion
		//------------------------------------------------------------------------------ ▲

		//------------------------------------------------------------------------------ ▼
		#region Banner

		/**
		 * home用バナーセット
		 */
        public override void SetBanner()
        {
			// Banners are filled only while the current scene is home; in any other scene the list
			// is set to a count of 0.
			if(TSingleton<scene.SimpleSceneMgr>.getInstance.now_scene_id == (int)scene.SCENE_ID.SCENE_HOME) {
				m_banner_list.SetItemCount();
			}
			else {
				m_banner_list.setItemCount(0);
			}
		}
		#endregion
		//------------------------------------------------------------------------------ ▲

		//------------------------------------------------------------------------------ ▼
		#region ページ管理

		/**
	  	 * page設定
	  	 */
		private PAGE	m_page;

		public override void SetPage( int page ) {
			// The raw int is cast directly. Callers should pass 0 for TOP or 1 for STORY, because
			// for other values OpenMenu and CloseMenu act on neither page.
			m_page = (PAGE)page;
		}

        //------------------------------------------------------------------------------ ▼
        protected override void SelectItem(bool sel, Menu_Item next) {
            // m_sub_menu needs at least three entries: 0 is shared, 1 is the top page and 2 is the
            // story page.
            SetMainMenuTex(sel);

            if(!sel) {
                // When the selection moves to another item, the shared sub-menu 0 slides out and
                // is deactivated. When next is this item, sub-menu 0 stays active.
                if(next != this) {
					m_sub_menu[ 0 ].ChangeInOut( UI_InOut.ANIMATION.Out );
					m_sub_menu[ 0 ].gameObject.SetActive( false );
                }
				// Both page sub-menus are deactivated on any deselect, whichever page was showing.
				m_sub_menu[ 1 ].gameObject.SetActive( false );
				m_sub_menu[ 2 ].gameObject.SetActive( false );
            }
            else {
                // Open calls the OpenMenu override below, then sets m_open.
                Open();
            }
        }
		#endregion
		//------------------------------------------------------------------------------ ▲

		//------------------------------------------------------------------------------ ▼
		#region 開閉

		/**
		 * open
		 */
        protected override void OpenMenu() {
           // Sub-menu 0 is animated in only when it is not already in, so switching pages through
           // OpenMenu does not replay its animation.
           if(m_sub_menu[ 0 ].mp_animation_stat != UI_InOut.ANIMATION.In) {
               m_sub_menu[ 0 ].ChangeInOut( UI_InOut.ANIMATION.In );
           }
            switch(m_page) {
            case PAGE.TOP:
				m_sub_menu[ 1 ].ChangeInOut( UI_InOut.ANIMATION.In );
				m_banner_list.SetTimer();
                break;

            case PAGE.STORY:
				m_sub_menu[ 2 ].ChangeInOut( UI_InOut.ANIMATION.In );
				break;
            }
        }

		/**
		 * close
		 */
		protected override void CloseMenu() {
			// Sub-menu 0 is null-checked before its state is read, and it slides out only when it
			// is currently in.
			if( m_sub_menu[ 0 ] != null && m_sub_menu[ 0 ].mp_animation_stat == UI_InOut.ANIMATION.In ) {
				m_sub_menu[ 0 ].ChangeInOut( UI_InOut.ANIMATION.Out );
			}
			switch( m_page ) {
			case PAGE.TOP:
				m_sub_menu[ 1 ].ChangeInOut( UI_InOut.ANIMATION.Out );
				break;

			case PAGE.STORY:
				m_sub_menu[ 2 ].ChangeInOut( UI_InOut.ANIMATION.Out );
				break;
			}
		}
		#endregion
		//------------------------------------------------------------------------------ ▲

		//------------------------------------------------------------------------------ ▼
		#region 入力受付

		/**
         * main button clicked
         */
		override protected void onClickMain() {
			// From any other scene, the click returns to home through pushNowAndChange, marks the
			// main button selected and plays the decide sound. On the home scene it falls back to
			// the base selection through the manager.
			if(TSingleton<scene.SimpleSceneMgr>.Instance.now_scene_id != (int)scene.SCENE_ID.SCENE_HOME) {
				TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange( (int)scene.SCENE_ID.SCENE_HOME );
				SetMainMenuTex(true);
				onClickPlaySE();
			}
			else {
				base.onClickMain();
			}
		}
        /**
        * お知らせボタンクリック時
        */
        private void onClickNotice()
        {
           TSingleton<WebMgr>.getInstance.openWebInfo(false, false);
        }

		/**
		* 設定画面を開く
		*/
		private void onClickOption() {
			// The window is created asynchronously on first use, and optionWindow stays null until
			// the callback runs.
			if (optionWindow == null)
			{
				UIMgr.create2DAsync("Option_Window", Global.ANCHOR.C, Global.LAYER.N,
					(GameObject win) =>
				{
					// If creation fails, optionWindow stays null, so the next click tries again.
					if (win == null)
					{
						return;
					}
					// 一旦非アクティブ化
					optionWindow = win.GetComponent<OptionWindow>();
					// The new object is deactivated right after its component is stored and before
					// Open is called on it.
					win.SetActive(false);

					if (optionWindow != null)
					{
						optionWindow.Open();
					}
					return;
				}, this);
			}
			else
			{
				// Later clicks reuse the stored window and only call Open.
				optionWindow.Open();
			}
		}

        /**
        * GooglePlayGames - 実績を表示
        */
        private void onClickAchieve()
        {
            // Does nothing unless Utype is 4. Otherwise it authenticates the local user on every
            // click and shows the achievements UI only on success; failure is ignored.
            if (TSingleton<GlobalData>.Instance.Utype != 4) return;
            UnityEngine.Social.localUser.Authenticate((bool success) =>
            {
                // handle success or failure
                if (success)
                {
                    UnityEngine.Social.ShowAchievementsUI();
                }
            });
        }

        /**
        * GooglePlayGames - リーダーボードを表示
        */
        private void onClickLeaderBoard(){
           if (TSingleton<GlobalData>.Instance.Utype != 4) return;
            // Same authentication flow. On success, Social.Active is cast to PlayGamesPlatform to
            // show the leaderboard UI.
            UnityEngine.Social.localUser.Authenticate ((bool success) => {
                // handle success or failure
                if (success)
                {
                    ((GooglePlayGames.PlayGamesPlatform)UnityEngine.Social.Active).ShowLeaderboardUI("LEADERBOARD_ID_PLACEHOLDER");
                }
            });
        }
        
        private void onClickGoogle() {
            // Each click flips the flag and plays the matching in or out animation, so two clicks
            // bring the button back to its starting state.
            is_show_google = !is_show_google;
            if (is_show_google) {
				home_btn_google.animation.Play("Menu_Btn_In_00");
            } else {
				home_btn_google.animation.Play("Menu_Btn_Out_00");
            }
        }

		/**
		 * ストーリーメニュー
		 */
		private void onClickStory() {
            // The lock slot is the only gate. While LOCK.STORY is shown, menu string 10 appears in
            // an error dialog and the lock sound plays.
            if ( m_pop_lock.IsShowSub( (int)LOCK.STORY)) {
				string MSG_ERROR = StrTable.getString(StrTable.MAIN_ID.MENU, 10);
				TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(MSG_ERROR, DialogMgr.ERROR_DIALOG_CB.CLOSE);
				onClickPlayLockSE();
			}
			else {

				// Switches pages inside this item: the top sub-menu is deactivated, m_page becomes
				// STORY, and OpenMenu is called directly, so m_open is left as it was.
				m_sub_menu[ 1 ].gameObject.SetActive( false);

					m_page = PAGE.STORY;
					OpenMenu();
					onClickPlaySE();
			}
		}

		/**
		 * ミッションメニュー
		 */
		private void onClickMission() {
			// Uses menu string 12 for the error, as onClickArena does; the other locked handlers
			// here use string 10.
			if( m_pop_lock.IsShowSub( (int)LOCK.MISSION ) ) {
				string MSG_ERROR = StrTable.getString(StrTable.MAIN_ID.MENU, 12);
				TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(MSG_ERROR, DialogMgr.ERROR_DIALOG_CB.CLOSE);
				onClickPlayLockSE();
			}
			else {
				TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange( (int)scene.SCENE_ID.SCENE_MISSION );
				onClickPlaySE();
			}
		}
		/**
		 * プレゼント一覧画面
		 */
		private void onClickPresent() {
			if ( m_pop_lock.IsShowSub( (int)LOCK.PRESENT ) ) {
					string MSG_ERROR = StrTable.getString(StrTable.MAIN_ID.MENU, 10);
				TSingleton<DialogMgr>.getInstance.openErrorDialogDefault( MSG_ERROR, DialogMgr.ERROR_DIALOG_CB.CLOSE );
				onClickPlayLockSE();
			} else {
				TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange( (int)scene.SCENE_ID.SCENE_PRESENT );
				onClickPlaySE();
			}
		}
        #region menu->クエスト
        /**
         * クエストメニュー
         */
        private void onClickQuest() {
			if ( m_pop_lock.IsShowSub( (int)LOCK.QUEST ) ) {
				string MSG_ERROR = StrTable.getString(StrTable.MAIN_ID.MENU, 10);
				TSingleton<DialogMgr>.getInstance.openErrorDialogDefault( MSG_ERROR, DialogMgr.ERROR_DIALOG_CB.CLOSE );
				onClickPlayLockSE();
			} else {
				// 該当メニューに直に行く
				m_mgr.SelectItem(ITEM.Battle, 1);
				onClickPlaySE();
			}
        }
        #endregion
        #region menu->アリーナ
        /**
         * アリーナメニュー
         */
        private void onClickArena(){
             if ( m_pop_lock.IsShowSub( (int)LOCK.ARENA) ) {
                string MSG_ERROR = StrTable.getString(StrTable.MAIN_ID.MENU, 12);
                TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(MSG_ERROR, DialogMgr.ERROR_DIALOG_CB.CLOSE);
                onClickPlayLockSE();
            }
            else {
                TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange((int)scene.SCENE_ID.SCENE_PVP_START_NPC);
                onClickPlaySE();
            }
        }
        #endregion

        #region メインクエスト
        /**
         * メインクエストメニュー
         */
        private void onClickMainStory(){
			if ( m_pop_lock.IsShowSub( (int)LOCK.MAIN_STORY ) ) {
				string MSG_ERROR = StrTable.getString(StrTable.MAIN_ID.MENU, 10);
                TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(MSG_ERROR, DialogMgr.ERROR_DIALOG_CB.CLOSE);
                onClickPlayLockSE();
            }
            else {
                // Main story passes an extra argument of 0 to the scene change; the sub story
                // handler does not.
                TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange((int)scene.SCENE_ID.SCENE_STORY_SELECT, 0);
                onClickPlaySE();
            }
        }
        #endregion
        #region サブクエスト
        /**
         * サブストーリーメニュー
         */
        private void onClickSubStory() {
			if( m_pop_lock.IsShowSub( (int)LOCK.SUB_STORY ) ) {
					 string MSG_ERROR = StrTable.getString(StrTable.MAIN_ID.MENU, 10);
				TSingleton<DialogMgr>.getInstance.openErrorDialogDefault( MSG_ERROR, DialogMgr.ERROR_DIALOG_CB.CLOSE );
				onClickPlayLockSE();
			} else {
				TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange( (int)scene.SCENE_ID.SCENE_SUBSTORY_SELECT );
				onClickPlaySE();
			}
        }
        #endregion
        #region ブレイブバトル
        private void onClickCardCl() {
            if ( m_pop_lock.IsShowSub( (int)LOCK.CARD_CL ) ) {
                string MSG_ERROR = StrTable.getString(StrTable.MAIN_ID.MENU, 10);
                TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(MSG_ERROR, DialogMgr.ERROR_DIALOG_CB.CLOSE);
                onClickPlayLockSE();
            }
            else {
				// The card collection scene is entered only when CardCollectionShowSend returns
				// true, but the decide sound plays either way.
				if (ServiceLocator<CardClMgr>.Instance.CardCollectionShowSend())
				{
					TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange((int)scene.SCENE_ID.SCENE_CARDCL);
				}
                onClickPlaySE();
            }
		}
		#endregion
		#endregion
		//------------------------------------------------------------------------------ ▲
	}
}

/*
 * Drives the battle entry of the menu. SetNotification turns the server's unlock flags into lock
 * and new badges, and each click handler reads those badges back to choose between an error dialog
 * with the lock sound and opening a page or scene. The entry shows one of three page panels beside
 * a banner list. OpenMenu picks the panel for m_page, keeps it in m_open_menu so SelectItem and
 * CloseMenu can hide or slide it out, and writes the page to GameMgr so FirstStart restores it.
 * Quest, solo, online and room handlers also require free card space via IsCardSizeCheck.
 */
using UnityEngine;

namespace menu
{
	public class Menu_BattleItem : Menu_Item
	{
		// Ref
		[SerializeField]
		private Menu_Pop		m_pop_new;
		[SerializeField]
		private Menu_Pop		m_pop_emergency;
		[SerializeField]
		private Menu_Pop		m_pop_lock;

		[SerializeField]
		private ui.common.BannerList m_banner_list;

		// Self
		protected UI_InOut			m_open_menu = null;

		public enum PAGE
		{
			TOP,
			QUEST_TOP,
			QUEST_MULTI,
		}
		/// <summary>
		/// Current page, set from GameMgr in FirstStart, by SetPage from a cast int, or by
		/// OpenSubMenu; an int outside 0..2 matches no case in OpenMenu, so no panel opens.
		/// </summary>
		protected PAGE				m_page		= PAGE.TOP;

		/// <summary>
		/// Indices into the inherited m_sub_menu array. Slot 0 is the banner, so each PAGE value
		/// maps to the slot one higher; for example PAGE.QUEST_TOP (1) uses slot 2.
		/// </summary>
		enum SUB_MENU
		{
			BANNER = 0,
			TOP = 1,
			QUEST_TOP,
			QUEST_MULTI,
		}

		enum NEW
		{
			QUEST = 0,
			QUEST_SOLO,
			QUEST_ONLINE,
		}

		/// <summary>
		/// Slot indices for m_pop_lock; unlike NEW it has an ARENA slot.
		/// </summary>
		enum LOCK
		{
			QUEST = 0,
			QUEST_SOLO,
			QUEST_ONLINE,
			ARENA,
		}

		protected	void	Awake()
		{
			// The banner list is given the team battle kind once, in Awake.
			m_banner_list.banner_kind	= BannerCache.KIND.TEAM_BATTLE;
		}

		// ------------------------------------------------
		// GameObject's
		// ------------------------------------------------
		public override void	FirstStart()
		{
			// Restores the page last left open, which OpenMenu stores back on every open.
			m_page = GameMgr.getInstance.last_sel_item.battle_page;
		}

		public override void	SetNotification(proto.HomeNotificationInfo info)
		{
			// [최초의 여행] false면 버튼을 연출상 비활성화처리 해야하는 기능제한
			bool is_quest_lock = ((info.unlock_feature_flag & (long)proto.unlockFeatureFlag.STORY) == 0);
			// [솔로의 여행] false면 버튼을 연출상 비활성화처리 해야하는 기능제한
			bool is_solo_lock = ((info.unlock_feature_flag & 4096) == 0);
			// [여럿의 여행][협력의 탑] false면 버튼을 연출상 비활성화처리 해야하는 기능제한
			bool is_online_lock = ((info.unlock_feature_flag & 8192) == 0);

			// 솔로의 여행과 여럿의 여행이 모두 구현되어 있지 않으면
			bool is_unlock_online_multi = (is_solo_lock && is_online_lock);

			// Both new flags come from info.is_boss, so the quest, solo and online new badges
			// switch together whenever their entries are unlocked.
			bool is_new_solo_quest = (info.is_boss == 0) ? false : true;
			bool is_new_online_quest = (info.is_boss == 0) ? false : true;
			bool is_new_quest = (is_new_solo_quest || is_new_online_quest) ? true : false;

			// The ARENA lock badge follows the STORY bit held in is_quest_lock.
			if(is_quest_lock)	m_pop_lock.Show((int)LOCK.ARENA,		0);
			else				m_pop_lock.Hide((int)LOCK.ARENA);

			// The quest entry is locked only when both the solo and online bits are clear; a flag
			// with 4096 set and 8192 clear leaves quest and solo open and locks only online. Each
			// new badge is updated only in the unlocked branch, so it keeps its last state while
			// locked.
			if(is_unlock_online_multi)	m_pop_lock.Show((int)LOCK.QUEST,	0);
			else {
				m_pop_lock.Hide((int)LOCK.QUEST);

				if(is_new_quest)	m_pop_new.Show((int)NEW.QUEST,	0);
				else				m_pop_new.Hide((int)NEW.QUEST);
			}

			// 솔로 -----------------------------------------
			if(is_solo_lock)	m_pop_lock.Show((int)LOCK.QUEST_SOLO,		0);
			else {
				m_pop_lock.Hide((int)LOCK.QUEST_SOLO);

				if(is_new_solo_quest)	m_pop_new.Show((int)NEW.QUEST_SOLO,	0);
				else					m_pop_new.Hide((int)NEW.QUEST_SOLO);
			}

			// 여럿 -----------------------------------------
			if(is_online_lock) 	m_pop_lock.Show((int)LOCK.QUEST_ONLINE, 0);
			else {
				m_pop_lock.Hide((int)LOCK.QUEST_ONLINE);

				if(is_new_online_quest)	m_pop_new.Show((int)NEW.QUEST_ONLINE, 0);
				else					m_pop_new.Hide((int)NEW.QUEST_ONLINE);
			}
		}

		public		override	void	HideNotification()
		{
			m_pop_new.AllHide();
			m_pop_emergency.AllHide();
			m_pop_lock.AllHide();
		}

		public override void SetBanner()
		{
			m_banner_list.SetItemCount();
		}

		public override void SetPage(int page)
		{
			m_page = (PAGE)page;
		}

		protected		override	void	SelectItem(bool sel, Menu_Item next)
		{
			// Swaps the main-menu texture, then opens on select. On deselect any open page panel
			// is deactivated, while the banner animates out and deactivates only when focus moves
			// to a different item.
			SetMainMenuTex(sel);
			if(sel) Open();
			else
			{
				if(next != this)
				{
					m_sub_menu[(int)SUB_MENU.BANNER].ChangeInOut(UI_InOut.ANIMATION.Out, null);
					m_sub_menu[(int)SUB_MENU.BANNER].gameObject.SetActive(false);
				}

				if(m_open_menu != null)
				{
					m_open_menu.gameObject.SetActive(false);
				}
			}
		}

		protected		override	void	OpenMenu()
		{
			// カレント識別用
			if(m_sub_menu[(int)SUB_MENU.BANNER].mp_animation_stat != UI_InOut.ANIMATION.None)
			{
				// The banner is asked to slide in only while its mp_animation_stat is not None;
				// CloseMenu slides it out only when the state is None.
				m_sub_menu[(int)SUB_MENU.BANNER].ChangeInOut(UI_InOut.ANIMATION.In, null);
			}

			m_open_menu = null;
			// Cleared first so an unmatched page leaves nothing to slide in or hide later.
			switch(m_page)
			{
				case PAGE.TOP:				m_open_menu = m_sub_menu[(int)SUB_MENU.TOP];				break;
				case PAGE.QUEST_TOP:		m_open_menu = m_sub_menu[(int)SUB_MENU.QUEST_TOP];			break;
				case PAGE.QUEST_MULTI:		m_open_menu = m_sub_menu[(int)SUB_MENU.QUEST_MULTI];		break;
			}

			if(m_open_menu != null)
			{
				m_open_menu.ChangeInOut(UI_InOut.ANIMATION.In, null);
			}

			// The banner timer is started only on the top page.
			if (m_page == PAGE.TOP)
				m_banner_list.SetTimer();


			// Storing here means every page change through OpenSubMenu carries over to the next
			// FirstStart.
			GameMgr.getInstance.last_sel_item.battle_page = m_page;
		}
		
		protected		override	void	CloseMenu()
		{
			if(m_sub_menu[(int)SUB_MENU.BANNER]	!= null) {
				if(m_sub_menu[(int)SUB_MENU.BANNER].mp_animation_stat == UI_InOut.ANIMATION.None) {
					m_sub_menu[(int)SUB_MENU.BANNER].ChangeInOut(UI_InOut.ANIMATION.Out, null);
				}
			}

			if(m_open_menu != null) {
				if(m_open_menu.mp_animation_stat == UI_InOut.ANIMATION.None) {
					m_open_menu.ChangeInOut(UI_InOut.ANIMATION.Out, null);
				}
			}
		}

		protected		bool			IsCardSizeCheck()
		{
			proto.UserInfo ui = GameMgr.getInstance.user_info;
			// Blocks once the card count reaches the cap: card_num 100 with card_max 100 opens the
			// card limit dialog and returns false.
			if( ui.card_max <= ui.card_num ) {
				TSingleton<DialogMgr>.getInstance.openCardLimitErrorDialog();
				return false;
			}			
			return true;
		}

		protected		void			OpenSubMenu(PAGE page)
		{
			// The previous panel is deactivated without animation before OpenMenu slides in the
			// new one and stores the page.
			if (m_open_menu != null)
				m_open_menu.gameObject.SetActive(false);
			m_page = page;
			OpenMenu();
		}

		// ------------------------------------------------
		// Button Call-back's
		// ------------------------------------------------
		protected		override	void	onClickMain() {
			// A main lock badge means the whole entry is locked; string 11 of the MENU table is
			// shown and the base handler is skipped.
			if(m_pop_lock.IsShowMain()) {
				string		text = StrTable.getString(StrTable.MAIN_ID.MENU, 11, 0);
				DialogMgr	d_mgr= TSingleton<DialogMgr>.getInstance;
				d_mgr.openErrorDialogDefault(text, DialogMgr.ERROR_DIALOG_CB.CLOSE);

				onClickPlayLockSE();
				return;
			}
			base.onClickMain();
		}

		// Cmn
		// Sub_Quest
		private			void	onClickQuest()
		{
			if(m_pop_lock.IsShowSub((int)LOCK.QUEST)) {
				string		text = StrTable.getString(StrTable.MAIN_ID.MENU, 10, 0);
				DialogMgr	d_mgr= TSingleton<DialogMgr>.getInstance;
				d_mgr.openErrorDialogDefault(text, DialogMgr.ERROR_DIALOG_CB.CLOSE);

				onClickPlayLockSE();
			}
			else 
			{
				// With cards full, the dialog from IsCardSizeCheck shows instead of the page, but
				// the normal click sound still plays.
				if (IsCardSizeCheck())
				{
					OpenSubMenu(PAGE.QUEST_TOP);
				}
				onClickPlaySE();
			}
		}

		private			void	onClickArena()
		{
			if(m_pop_lock.IsShowSub((int)LOCK.ARENA)) {
				string		text = StrTable.getString(StrTable.MAIN_ID.MENU, 12, 0);
				DialogMgr	d_mgr= TSingleton<DialogMgr>.getInstance;
				d_mgr.openErrorDialogDefault(text, DialogMgr.ERROR_DIALOG_CB.CLOSE);

				onClickPlayLockSE();
			}
			else {
				// The arena checks no card space and changes scene directly through
				// pushNowAndChange.
				TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange((int)scene.SCENE_ID.SCENE_PVP_START_NPC, 0);
				onClickPlaySE();
			}
		}

		// Sub_Quest
		private			void	onClickOne()
		{
			if (m_pop_lock.IsShowSub((int)LOCK.QUEST_SOLO)) {
				string		text = StrTable.getString(StrTable.MAIN_ID.MENU, 10, 0);
				DialogMgr	d_mgr= TSingleton<DialogMgr>.getInstance;
				d_mgr.openErrorDialogDefault(text, DialogMgr.ERROR_DIALOG_CB.CLOSE);

				onClickPlayLockSE();
			}
			else {
				if (IsCardSizeCheck()) {
					TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange((int)scene.SCENE_ID.SCENE_TEAM_START_ONE, 0);

		            //==================================
		            //ADBRIX :: 유저가 배틀-솔로 메뉴를 클릭 완료 시
		            Debug.Log("MINT :: ADBRIX :: 유저가 배틀-솔로 메뉴를 클릭 완료 시");
		            // The retention event is sent only when GlobalData.isPermission is set; the
		            // log line is written either way.
		            if ( TSingleton<GlobalData>.Instance.isPermission )
		            	IgaworksUnityPluginAOS.Adbrix.retention("battle_solo");
		            //==================================
		            
				}
				onClickPlaySE();
			}
		}

		private			void	onClickEveryone()
		{
			if(m_pop_lock.IsShowSub((int)LOCK.QUEST_ONLINE)) {
				string		text = StrTable.getString(StrTable.MAIN_ID.MENU, 10, 0);
				DialogMgr	d_mgr= TSingleton<DialogMgr>.getInstance;
				d_mgr.openErrorDialogDefault(text, DialogMgr.ERROR_DIALOG_CB.CLOSE);

				onClickPlayLockSE();
			}
			else {
				if (IsCardSizeCheck())
				{
					OpenSubMenu(PAGE.QUEST_MULTI);
				}
				onClickPlaySE();
			}
		}

		// Sub_Quest_Online
		private			void	onClickRoomMake()
		{
			// Room handlers check no lock badge, only card space.
			if (IsCardSizeCheck())
			{
				TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange((int)scene.SCENE_ID.SCENE_TEAM_START_MAKE, 0);
			}
			onClickPlaySE();
		}

		private			void	onClickRoomSearch()
		{
			if (IsCardSizeCheck())
			{
				TSingleton<scene.SimpleSceneMgr>.Instance.pushNowAndChange((int)scene.SCENE_ID.SCENE_TEAM_START_SEARCH, 0);
			}
			onClickPlaySE();
		}
	}
}

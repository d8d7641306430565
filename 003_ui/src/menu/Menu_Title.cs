/*
 * Controls the title bar: an image and a label chosen by a Title value, plus in and out animation
 * through UI_InOut. SetTitle loads the texture asynchronously by title number and the label from
 * the string table. It also remembers the previous title and open state, so SetPrevTitle can
 * restore them. A title change that comes with closing is deferred: SetTitle with open false
 * stores the next title and substitutes onClose as the animation callback, which applies it after
 * the Out animation and then runs the caller's callback. SetupScene maps scene ids to a title and
 * whether to open the bar.
 */
using UnityEngine;
using ui.common;

namespace menu {
	/// <summary>
	///  タイトル管理
	/// </summary>
	public class Menu_Title
		: INSMonoBehaviour {

		/// <summary>
		/// 管理UnityObj
		/// </summary>
		[SerializeField]
		protected UI_InOut m_inout;
		[SerializeField]
		protected UITexture m_texture;
		[SerializeField]
		protected UILabel m_label;

		protected Title	m_title;
		protected Title m_prev_title;
		protected Title m_next_title;
		protected bool m_open;
		protected bool m_prev_open;
		/// <summary>
		/// This flag marks a pending title swap, and m_closed_cb holds the caller's callback to run
		/// once the swap is done.
		/// </summary>
		protected bool m_closed_title;
		protected System.Action m_closed_cb;

		//--------------------------------------
		//プロパティ

		/// <summary>
		/// 現在のタイトル取得
		/// </summary>
		public Title now_title {
			get { return m_title; }
			private set { m_title = value; }
		}
		/// <summary>
		/// 表示フラグ取得
		/// </summary>
		public bool is_open {
			get { return m_open; }
		}
		/// <summary>
		/// 直前の表示フラグ取得
		/// </summary>
		public bool is_prev_open {
			get { return m_prev_open; }
		}

		//--------------------------------------
		//関数

		/// <summary>
		/// 表示
		/// </summary>
		public void Open(System.Action callback) {
			m_inout.ChangeInOut( UI_InOut.ANIMATION.In, callback );
			m_open = true;
		}
		public void Open() {
			Open(null);
		}
		public void Close(System.Action callback) {
			if (m_closed_title) {
				m_closed_cb = callback;
				// The caller's callback is kept and onClose runs in its place, so the title
				// changes only after the Out animation finishes.
				callback = onClose;
			}
			m_inout.ChangeInOut( UI_InOut.ANIMATION.Out, callback );
			m_open = false;
		}
		public void Close() {
			Close(null);
		}
		protected void onClose() {
			SetTitle( m_next_title );
			// The pending state is cleared so later Close calls pass their callback straight
			// through.
			m_next_title	= Title.None;
            m_closed_title  = false;
			if (m_closed_cb != null) {
				m_closed_cb();
				m_closed_cb = null;
			}
		}

		/// <summary>
		/// シーンと連動
		/// </summary>
		public void SetupScene(scene.SCENE_ID scene_id) {
			Title title = Title.None;
			bool open = false;
			switch (scene_id) {
			case scene.SCENE_ID.SCENE_HOME:
				//ホーム
				title = Title.Home;
				open = false;
				break;
			case scene.SCENE_ID.SCENE_STORY_SELECT:
				//メインストーリー選択
				title = Title.MainStory;
				open = false;
				break;
            case scene.SCENE_ID.SCENE_SUBSTORY_SELECT:
				//サブストーリー選択
				title = Title.SubStory;
				open = true;
				break;
			case scene.SCENE_ID.SCENE_MENU:
				//メニュー
				title = Title.Menu;
				open = false;
				break;
			case scene.SCENE_ID.SCENE_SHOP:
				//ショップ
				title = Title.Shop_Item;
				open = false;
				break;
			case scene.SCENE_ID.SCENE_PRESENT:
				//プレゼント
				title = Title.PresentBox;
				open = false;
				break;
			case scene.SCENE_ID.SCENE_CARDEXPFUSION:
				//カード強化
                title = Title.CardExpfusion;
                open = true;
                break;
			case scene.SCENE_ID.SCENE_CARDEVOFUSION:
				//カード進化
                title = Title.CardEvofusion;
                open = true;
                break;
			case scene.SCENE_ID.SCENE_FRIEND:
				//フレンド
				title = Title.Friend_List;
				open = false;
				break;
			case scene.SCENE_ID.SCENE_CARDCL:
				//カード図鑑
				title = Title.CardCL;
				open = true;
				break;
			case scene.SCENE_ID.SCENE_ITEMINVENTORY:
				//アイテム所持一覧
				title = Title.ItemInventory;
				open = false;
				break;
			case scene.SCENE_ID.SCENE_PROFILE:
				//Profile
				title = Title.Profile;
				open = true;
				break;
			case scene.SCENE_ID.SCENE_PROFILE_BG:
				//Profile BG
				title = Title.Profile;
				open = true;
				break;
			case scene.SCENE_ID.SCENE_MISSION:
				//ミッション
				title = Title.Mission;
				open = true;
				break;
			case scene.SCENE_ID.SCENE_DECK:
				//デッキ
				if (UnityEngine.Object.FindObjectOfType<Deck>().isOpenInventory) {
					open = false;
					Close();
				}else {
					title = Title.Deck;
					open = true;
				}
				break;
			case scene.SCENE_ID.SCENE_RESULT:
				//リザルト
				return;
			case scene.SCENE_ID.SCENE_TEAM_START_ONE:
			case scene.SCENE_ID.SCENE_TEAM_START_MAKE:
			case scene.SCENE_ID.SCENE_TEAM_START_SEARCH:
				return;
			case scene.SCENE_ID.SCENE_CARDSELL:
				//カード売却
                return;
			}
			SetTitle(title);
            if (open) Open();
		}

		/// <summary>
		/// タイトル設定
		/// </summary>
		/// <param name="title">Title.</param>
		public void SetTitle(Title title) {
			// Setting the same title again does nothing, so repeated calls do not overwrite the
			// previous title; for example, Home followed by Home keeps the earlier previous title.
			if (title != m_title) {
				SetTitleTexture( title );
				SetMessage( title );
				m_prev_title = m_title;
				// The open state at the moment of change is kept and exposed as is_prev_open.
				m_prev_open = m_open;
				m_title = title;
			}
		}
		public void SetTitle(Title title, bool open, System.Action callback) {
			if (open) {
				SetTitle( title );
				Open( callback );
			}else {
				m_next_title = title;
                m_closed_title = true;
				Close( callback );
			}
		}
		public void SetTitle(Title title, bool open) {
			SetTitle( title, open, null );
		}

		/// <summary>
		/// 直前のタイトルに戻す
		/// </summary>
		public void SetPrevTitle() {
			// The previous title becomes the current one and the current one becomes previous, so
			// calling this twice in a row switches back and forth between two titles.
			SetTitle( m_prev_title );
		}
		public void SetPrevTitle(bool open, System.Action callback) {
			SetTitle( m_prev_title, open, callback );
		}
		public void SetPrevTitle(bool open) {
			SetPrevTitle(open, null);
		}

		public void ClosePrevTitle() {
			// Restoring the previous title waits for the Out animation to finish.
			Close(onClosePrevTitle);
		}

		protected void onClosePrevTitle() {
			SetPrevTitle();
		}

		//----------------------------------------------
		//暗黙関数
		
		/// <summary>
		/// 画像を更新
		/// </summary>
		private void SetTitleTexture(Title title) {
			// The path uses the title number as three digits; for example, 12 gives title_012.
			string path = string.Format( "05_Image_Assets/title/title_{0:D3}", (int)title );
			TextureMgr.loadAsync(path, (texture)=> {
				// If loading fails, the previous texture stays, while the label has already
				// changed.
				if (texture == null) {
					return;
				}
				m_texture.mainTexture = texture;
			}, this);
		}

		/// <summary>
		/// ラベルを更新
		/// </summary>
		private void SetMessage(Title title) {
			// The label comes from the MENU group's sub-table 0, indexed by the title number.
			m_label.text = StrTable.getString(StrTable.MAIN_ID.MENU, 0, (int)title);
		}

	}

}

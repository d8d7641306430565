/*
 * Shows notification icons on a menu button and its sub buttons, with one icon type per component
 * taken from the last two characters of the main link's name; for example, a name ending in "01"
 * gives Batch. Icons are prefabs that UIMgr loads asynchronously under the link transforms: the
 * main icon is created in Awake and each sub icon on its first Show. Until the main icon exists,
 * Show only records the requested visibility and count, and the main icon's creation callback
 * replays them. The main icon follows the sub icons: for Batch it shows their summed count, and
 * for Lock it appears, with the main button greyed, only when every sub item is locked.
 */
using UnityEngine;
using System;

namespace menu
{
	public class Menu_Pop
		: INSMonoBehaviour
	{
		/// <summary>
		/// ポップアップアイコン種類
		/// </summary>
		public enum TYPE {
			None = 0,		//通知なし
			Batch,			//バッチ
			New,			//NEW
			Emergency,		//緊急
			Sale,			//発売
			Lock,			//ロック状態
			Bonus,			//ボーナス中
			sizeof_TYPE,
		}

		[SerializeField]
		private GameObject m_main_link;
		[SerializeField]
		private GameObject[] m_sub_link;

		/// <summary>
		/// m_type stays None when there is no main link or its suffix is outside 1 to
		/// sizeof_TYPE-1; every public Show and Hide then returns immediately.
		/// </summary>
		private TYPE m_type;

		private GameObject m_main_icon;

		private GameObject[] m_sub_icon;
		/// <summary>
		/// This array runs parallel to m_sub_link, with one flag per sub icon; while the main icon
		/// is still loading, the flag only marks a pending request.
		/// </summary>
		private bool[] m_sub_icon_visible;
		private int[] m_sub_icon_batch;
		/// <summary>
		/// This counts only sub icons that are actually active, so it stays 0 while requests are
		/// only recorded.
		/// </summary>
		private int m_sub_show_count;

		private UIButton m_main_btn;
		private UIButton[] m_sub_btn;
		private Color m_default_color;
		private Color m_disabled_color;

		//------------------------------------------
		public TYPE type {
			get { return m_type; }
		}
		public int SubItemNum {
			get { return m_sub_link == null ? 0 : m_sub_link.Length; }
		}

		//------------------------------------------

		protected override void OnDestroy() {
			if( m_main_icon != null ) {
				GameObject.Destroy( m_main_icon );
				m_main_icon = null;
			}
			if (m_sub_icon != null) {
				for (int i = 0, n = m_sub_icon.Length; i < n; ++i) {
					if (m_sub_icon[i] != null) {
						GameObject.Destroy(m_sub_icon[i]);
						m_sub_icon[i] = null;
					}
				}
			}

			base.OnDestroy();
		}
		
		// Use this for initialization
		protected void Awake () {
			if (m_main_link == null) {
				return;
			}
			string name = m_main_link.name;
			// The link name must end in two digits; their integer value selects the TYPE.
			string name_ex = name.Substring (name.Length - 2);
			TYPE type = (TYPE)int.Parse (name_ex);
			// Zero (None) or an out-of-range value leaves m_type at None and skips all setup.
			if (0 < (int)type && (int)type < (int)TYPE.sizeof_TYPE) {
				m_type = type;
				m_main_btn = m_main_link.transform.parent.GetComponent<UIButton> ();
				if (m_main_btn != null) {
					m_default_color  = m_main_btn.defaultColor;
					m_disabled_color = m_main_btn.disabledColor;
				}

				if (m_sub_link != null) {
					int n = m_sub_link.Length;
					m_sub_icon = new GameObject[n];
					m_sub_icon_visible = new bool[n];
					m_sub_icon_batch = new int[n];
					m_sub_btn = new UIButton[n];
					for (int i = 0; i < n; ++i) {
						m_sub_icon[i] = null;
						m_sub_icon_visible[i] = false;
						m_sub_icon_batch[i] = 0;
						// Each sub link's parent is expected to carry the UIButton whose colours
						// the Lock type toggles.
						m_sub_btn[i] = m_sub_link[i].transform.parent.GetComponent<UIButton>();
					}
				}
				CreateMainPopIcon();
			}
		}

		public int GetBatchNum() {
			if (m_type == TYPE.None) {
				return 0;
			}

			if (m_sub_icon_batch == null) {
				return 0;
			}
			int ret = 0;
			// This sums the counts of all sub icons, and hidden ones hold 0. For example, counts
			// 3, 0 and 2 give 5.
			foreach (int num in m_sub_icon_batch) {
				ret += num;
			}
			return ret;
		}

		public int GetBatchNum(int sub_idx) {
			if (m_type == TYPE.None) {
				return 0;
			}

			if (m_sub_icon_batch == null) {
				return 0;
			}
			if (m_sub_icon_batch.Length <= sub_idx) {
				return 0;
			}
			return m_sub_icon_batch[sub_idx];
		}

		private void SetBatchNum(GameObject icon, int num) {
			if (icon == null) {
				return;
			}
			if (m_type != TYPE.Batch) {
				return;
			}
			// Only Batch icons get their Label_Num text set; other types show no number.
			Transform child = icon.gameObject.transform.FindChild("Label_Num");
			UILabel numLabel = (child == null) ? null : child.GetComponent<UILabel>();
			if( numLabel != null ) {
				numLabel.text = num.ToString();
			}
		}

		/// <summary>
		/// メインかサブのどちから一つでも表示しているか
		/// </summary>
		public bool IsShow() {
			bool main = IsShowMain ();
			bool sub = IsShowSub ();
			return main || sub;
		}

		/// <summary>
		/// メインの表示チェック
		/// </summary>
		public bool IsShowMain() {
			bool icon = (m_main_icon != null && m_main_icon.activeSelf);
			return icon;
		}
		/// <summary>
		/// サブの表示チェック
		/// </summary>
		public bool IsShowSub() {
			return (0 < m_sub_show_count);
		}
		/// <summary>
		/// サブ指定の表示チェック
		/// </summary>
		public bool IsShowSub(int sub_idx) {
			return (m_sub_link != null && 0 <= sub_idx && sub_idx < m_sub_link.Length &&
			        m_sub_link[sub_idx] != null && m_sub_icon_visible[sub_idx]);
		}
		public bool IsSubLink(int sub_idx) {
			return (m_sub_link != null && 0 <= sub_idx && sub_idx < m_sub_link.Length && m_sub_link[sub_idx] != null);
		}

		/// <summary>
		/// 指定のアイコンを表示
		/// sub_idx:0以上　サブインデックス
		/// sub_idx:     -1　メインアイコン
		/// batch_num バッチ表示時の表示数
		/// </summary>
		public void Show(int sub_idx, int batch_num) {
			if (m_type == TYPE.None) {
				return;
			}

			// While the main icon is not yet created, only the request is stored;
			// CreateMainPopIcon's callback clears the flag and calls Show again with the stored
			// count.
			if (m_main_icon == null) {
				//まだ生成されてない
				if (IsSubLink (sub_idx)) {
					m_sub_icon_visible[sub_idx] = true;
					m_sub_icon_batch[sub_idx] = batch_num;
				}
				return;
			}

			if (IsSubLink (sub_idx)) {
				// The sub icon loads asynchronously, and its callback stores it hidden and calls
				// Show again, which then takes the activation branch. If another load has already
				// filled the slot, the extra object is destroyed.
				if (m_sub_icon[sub_idx] == null) {
					//指定が新規の場合
					CreatePopIcon( m_sub_link[sub_idx], (obj)=>{
						if (m_sub_icon[sub_idx] != null) {
							GameObject.Destroy(obj);
							Show (sub_idx, batch_num);
							return;
						}
						m_sub_icon[sub_idx] = obj;
						m_sub_icon_visible[sub_idx] = false;
						Show (sub_idx, batch_num);
					});
					return;
				}else if (m_sub_icon_visible[sub_idx] == false) {
					bool active = true;
					if (m_type == TYPE.Batch) {
						// A Batch icon with a count of 0 stays inactive and is not counted as
						// shown.
						active = (0 < batch_num);
					}
					m_sub_icon[sub_idx].gameObject.SetActive(active);
					if (active) {
						m_sub_icon_visible[sub_idx] = true;
						m_sub_show_count++;
						m_sub_icon_batch[sub_idx] = batch_num;
						SetBatchNum (m_sub_icon[sub_idx], batch_num);
						if (m_type == TYPE.Lock) {
							SetSubBtnDisabledColor(true, sub_idx );
						}
					}
				}else if (m_type == TYPE.Batch) {
					// An already visible Batch icon updates its number, or hides when the count
					// drops to 0.
					if (0 < batch_num) {
						m_sub_icon_batch[sub_idx] = batch_num;
						SetBatchNum (m_sub_icon[sub_idx], batch_num);
					}else {
						Hide( sub_idx );
					}
				}
			}

			// The main icon is activated for every type, and the Batch and Lock rules below may
			// turn it off again.
			if( m_main_icon != null ) {
				m_main_icon.gameObject.SetActive( true );
				if (m_type == TYPE.Batch) {
					int num = GetBatchNum();
					if (0 < num) {
						SetBatchNum (m_main_icon, num);
					}else {
						m_main_icon.gameObject.SetActive( false );
					}
				}else if (m_type == TYPE.Lock) {
					// With two sub items and one locked, the count is 1, not 2, so the main icon
					// hides; with both locked it shows and the main button is greyed.
					if (m_sub_show_count == SubItemNum) {
						SetMainBtnDisabledColor(true);
					}else {
						m_main_icon.gameObject.SetActive( false );
					}
				}
			}
		}
		/// <summary>
		/// メインのアイコンを表示
		/// </summary>
		public void ShowMain(){
			Show( -1, 0 );
		}

		/// <summary>
		/// 指定のアイコンを非表示
		/// </summary>
		public void Hide(int sub_idx) {
			if (m_type == TYPE.None) {
				return;
			}
			if (IsSubLink (sub_idx)) {
				if (m_sub_icon[sub_idx] != null && m_sub_icon_visible[sub_idx]) {
					m_sub_icon[sub_idx].gameObject.SetActive(false);
					m_sub_icon_visible[sub_idx] = false;
					m_sub_icon_batch[sub_idx] = 0;
					m_sub_show_count--;
					if (m_type == TYPE.Lock) {
						SetSubBtnDisabledColor(false, sub_idx );
					}
				}else if (m_main_icon == null) {
					m_sub_icon_visible[sub_idx] = false;
					m_sub_icon_batch[sub_idx] = 0;
				}
			}

			if (m_main_icon != null) {
				if (m_type == TYPE.Batch) {
					SetBatchNum (m_main_icon, GetBatchNum ());
				}
				// The main icon hides when no sub icon is active, when the call targets the main
				// icon (negative index), or, for Lock, when not every sub item is locked.
				if (m_sub_show_count == 0 || sub_idx < 0 || (m_type == TYPE.Lock && m_sub_show_count != SubItemNum)) {
					m_main_icon.gameObject.SetActive( false );
					if (m_type == TYPE.Lock) {
						SetMainBtnDisabledColor(false);
					}
				}
			}
		}
		/// <summary>
		/// メインのアイコンを非表示
		/// </summary>
		public void HideMain() {
			Hide (-1);
		}

		public void AllHide() {
			if (m_type == TYPE.None) {
				return;
			}
			if (m_sub_link != null) {
				// Only visible sub icons are hidden, and each Hide also re-evaluates the main
				// icon.
				for (int i=0; i<m_sub_icon_visible.Length; ++i) {
					if (m_sub_icon_visible[i]) {
						Hide (i);
					}
				}
			}else {
				HideMain();
			}
		}
		
		private string GetPopIconPath() {
			// The prefab name is "Menu_Pop" plus the type as two digits; for example, Lock (6)
			// gives "Menu_Pop06".
			string path = string.Format("{0}{1:D2}", "Menu_Pop", (int)type);
			return path;
		}
		private void CreatePopIcon(GameObject link, Action<GameObject> create_callback) {
			UIMgr.create2DAsync(GetPopIconPath(), link.transform, create_callback, this);
		}


		private void CreateMainPopIcon() {
			//メインはもう生成しておく
			CreatePopIcon( m_main_link, (obj)=>{
				if (obj == null) {
					return;
				}
				m_main_icon = obj;
				// The main icon starts hidden, then the sub requests recorded before it existed
				// are replayed through Show.
				m_main_icon.gameObject.SetActive(false);
				if (m_sub_link != null) {
					for (int i = 0, n = m_sub_link.Length; i < n; ++i) {
						if (m_sub_icon_visible[i]) {
							m_sub_icon_visible[i] = false;
							Show(i, m_sub_icon_batch[i]);
						}
					}
				}
			});
		}

		private void SetBtnDisabledColor(bool b, UIButton btn) {
			if (btn == null) {
				return;
			}

			// A true b greys the button and marks it disabled but leaves its collider enabled;
			// false restores the default colour captured in Awake.
			Color color = b ? m_disabled_color : m_default_color;

			btn.isEnabled = !b;
			btn.collider.enabled = true;
			btn.defaultColor = color;
			btn.hover = color;
			btn.pressed = color;
			btn.UpdateColor( !b, false );
		}
		private void SetMainBtnDisabledColor(bool b) {
			if (m_main_btn == null) {
				return;
			}

			SetBtnDisabledColor (b, m_main_btn);
		}
		private void SetSubBtnDisabledColor(bool b, int sub_idx) {
			if (m_sub_btn == null) {
				return;
			}
			if (m_sub_btn.Length <= sub_idx) {
				return;
			}

			SetBtnDisabledColor (b, m_sub_btn[sub_idx]);
		}
	}
}

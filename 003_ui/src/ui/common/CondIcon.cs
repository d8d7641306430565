/*
 * Shows a character's status conditions in a fixed row of sprite slots, and when there are more
 * conditions than slots it pages through them with an in clip and an out clip. setCond stores the
 * full list. Each frame CondIconController calls update with the clip name and time of one shared
 * base icon, so every registered icon flips pages in step. checkUpdate decides whether a new clip
 * should start, and playAnimation picks the next page with getShowList and passes it to setImage
 * in CondImage. Clips play at zero speed, so their time moves only through update.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ui.common {

//--------------------------------------------------------------------------
// @brief UI共通コンポネント状態
//--------------------------------------------------------------------------
public class CondIcon : CondImage {
	private static readonly string IN_ANIM_NAME  = "Party_CondIcon_In_00";					// IN時アニメーション名称
	private static readonly string OUT_ANIM_NAME = "Party_CondIcon_Out_00";					// OUT時アニメーション名称

	/// <summary>
	/// Set by setCond when the list grows from fitting the slots to overflowing them; checkUpdate
	/// consumes it once by restarting from the first page.
	/// </summary>
	protected bool m_is_update = false;														// 更新中か
	protected bool m_is_enable = false;														// 表示中か
	/// <summary>
	/// True after an in clip was started; update uses it to alternate between the in and out clips.
	/// </summary>
	protected bool m_is_in     = false;														// IN再生中か
	protected bool m_is_init   = false;														// 初期化済みか

	/// <summary>
	/// Full condition list as last given to setCond; m_cond in the base class holds only the page
	/// currently on screen.
	/// </summary>
	protected List<uint> m_cond_list = new List<uint>();									// 状態アイコンリスト
	protected List<uint> m_show_list = new List<uint>();									// 表示する状態アイコンリスト

	protected string m_anim_name = string.Empty;											// 再生中のアニメーション名称

	//--------------------------------------------------------------------------
	// @brief 現在のアニメーション名
	//--------------------------------------------------------------------------
	public string animation_name {
		get { return m_anim_name; }
	}

	//--------------------------------------------------------------------------
	// @brief 現在のアニメーション時間
	//--------------------------------------------------------------------------
	public float animation_time {
		// Reads the current clip's time, or 0 when no clip name is set; the controller adds the
		// frame delta to the base icon's value to drive every icon.
		get { return (!string.IsNullOrEmpty(m_anim_name) ? animation[m_anim_name].time : 0.0f); }
	}

	//--------------------------------------------------------------------------
	// @brief クリア
	// @set member.m_cond_list
	//--------------------------------------------------------------------------
	public void clear() {
		// Empties the full list, stops the clips and, through setImage(null), hides every slot;
		// unlike reset it leaves the flags and the clip name as they are.
		if(m_cond_list != null) {
			m_cond_list.Clear();
		}
		animation.Stop();
		setImage(null);
	}

	//--------------------------------------------------------------------------
	// @brief 初期化
	// @set member.m_is_init
	//--------------------------------------------------------------------------
	public void initialize() {
		// Runs only once; setCond also calls it on first use if nobody else has.
		if(m_is_init) {
			return;
		}

		// Activates this object and its children before the widget refresh; the children are
		// hidden again right after it.
		enable(true);

		WidgetChildColorChange widget = gameObject.GetComponent<WidgetChildColorChange>();
		if(widget != null) {
			widget.updateWidgetList(true);
		}

		foreach(Transform t in transform) {
			if(t != null) {
				t.gameObject.SetActive(false);
			}
		}

		// Registering with the controller is what gives this icon its per-frame update calls.
		CondIconController t_mng = TMonoBehaviourSingleton<CondIconController>.Instance;
		if(t_mng != null) {
			t_mng.add(this);
		}

		reset();
		m_is_init = true;
	}

	//--------------------------------------------------------------------------
	// @brief 有効化設定
	// @param[in] enable  有効にするかどうか
	// @set member.m_is_enable
	//--------------------------------------------------------------------------
	public void enable(bool enable) {
		// Toggles the children and this object, unlike enable(int), which only changes the flag.
		foreach(Transform t in transform) {
			if(t != null) {
				t.gameObject.SetActive(enable);
			}
		}

		gameObject.SetActive(enable);
		m_is_enable = enable;
	}

	//--------------------------------------------------------------------------
	// @brief 有効化設定(HP0なら無効にする)
	// @param[in] hp
	// @set member.m_is_enable
	//--------------------------------------------------------------------------
	public void enable(int hp) {
		// Zero or negative hp disables the icon without deactivating objects; reset hides the
		// children and clears the shown page but keeps the full list.
		m_is_enable = (hp <= 0 ? false : true);
		if(!m_is_enable) {
			reset();
		}
	}

	//--------------------------------------------------------------------------
	// @brief 状態値を設定
	// @param[in] cond_list  状態リスト
	// @set member.m_is_update, member.m_cond_list
	//--------------------------------------------------------------------------
	public void setCond(List<uint> cond_list) {
		if(m_cond_list == null) {
			return;
		}

		if(!m_is_init) {
			initialize();
		}

		// While the icon is disabled the new list is dropped, not queued.
		if(!m_is_enable) {
			return;
		}

		// Example with 3 slots: going from 2 conditions to 5 sets the flag, while going from 4 to
		// 5 does not, because the icon is already paging.
		m_is_update = (m_cond_list.Count <= getImgListCount()) && (cond_list.Count > getImgListCount());
		m_cond_list.Clear();
		m_cond_list.AddRange(cond_list);
	}

	//--------------------------------------------------------------------------
	// @brief 状態値有無
	// @return  表示枠より多い状態値が設定されているかどうか
	//--------------------------------------------------------------------------
	public bool isCond() {
		if(m_cond_list == null) {
			return false;
		}
		return (m_cond_list.Count > getImgListCount());
	}

	//--------------------------------------------------------------------------
	// @brief 更新
	// @param[in] anim_name  再生するアニメーション名
	// @param[in] time       再生時間
	//--------------------------------------------------------------------------
	public void update(string anim_name, float time) {
		// Name and time come from the base icon, so this icon jumps to the same frame; the time is
		// written only if this icon has a clip of that name.
		m_anim_name = anim_name;
		AnimationState state = animation[m_anim_name];
		if(state != null) {
			state.time = time;
		}

		// A new clip starts only when checkUpdate finds the icon overflowing and its clip no
		// longer playing; in and out then alternate.
		if(!checkUpdate()) {
			return;
		}

		if(m_is_in) {
			playAnimation(OUT_ANIM_NAME);
		}
		else {
			playAnimation(IN_ANIM_NAME);
		}
	}

	//--------------------------------------------------------------------------
	// @brief リセット
	// @set member.m_anim_name, member.m_cond, member.m_is_update, member.m_is_in
	//--------------------------------------------------------------------------
	public void reset() {
		// m_cond_list is left untouched, so a later update can rebuild the page from it.
		m_anim_name = string.Empty;

		m_cond.Clear();
		m_is_update = false;
		m_is_in     = false;
		animation.Stop();

		foreach(Transform t in transform) {
			if(t != null) {
				t.gameObject.SetActive(false);
			}
		}
	}

	//--------------------------------------------------------------------------
	// @brief 更新チェック(アニメーション再生中のチェック)
	// @return  更新可能かどうか
	// @sa animation.isPlaying
	//--------------------------------------------------------------------------
	protected bool checkUpdate() {
		// Returns true only when the icon is enabled, shows something, has more conditions than
		// slots and its clip has stopped; every other branch settles the display itself and
		// returns false.
		if(!m_is_enable) {
			return false;
		}

		if(m_is_update) {
			// Clearing the shown page makes getShowList start again from the first conditions; the
			// in clip is forced to its last frame only when no shared clip is running yet,
			// otherwise the next update joins it.
			m_cond.Clear();
			if(string.IsNullOrEmpty(m_anim_name)) {
				playAnimation(IN_ANIM_NAME, true);
			}
			m_is_update = false;
			return false;
		}
		else if(isApply()) {
			// The conditions now fit the slots, so all of them are shown at the end of the in
			// clip. The base role is given up so the controller can pick another overflowing icon,
			// and the icon is fully reset when no conditions are left.
			if(!isCond()) {
				playAnimation(IN_ANIM_NAME, true);

				CondIconController t_mng = TMonoBehaviourSingleton<CondIconController>.Instance;
				if(t_mng != null && t_mng.getBase() == this) {
					t_mng.resetBase();
				}
				if(m_cond_list.Count <= 0) {
					reset();
				}
				return false;
			}
		}
		else {
			// Nothing is on screen yet, so the icon joins the current shared clip, jumping to its
			// end when the list fits so that no paging is seen.
			if(m_cond_list.Count > 0) {
				playAnimation(m_anim_name, !isCond());
			}
			return false;
		}

		return !animation.isPlaying;
	}

	//--------------------------------------------------------------------------
	// @brief アニメーション再生
	// @param[in] name    再生アニメーション名
	// @param[in] is_end  終端表示するかどうか
	//--------------------------------------------------------------------------
	protected bool playAnimation(string name, bool is_end = false) {
		// An empty name falls back to the in clip, which is what happens while no base icon is
		// running.
		if(string.IsNullOrEmpty(name)) {
			name = IN_ANIM_NAME;
		}

		m_is_in = (name == IN_ANIM_NAME);
		// A new page is chosen only when an in clip starts or nothing is on screen, so an out clip
		// fades the current page rather than the next one.
		if(m_is_in || !isApply()) {
			setImage(getShowList());
		}

		animation.Stop();

		AnimationState state = animation[name];
		// Zero speed stops the clip from advancing by itself; update sets its time every frame.
		state.speed = 0.0f;
		m_anim_name = name;

		// is_end jumps to the final frame by setting the time to the clip length.
		if(is_end && animation.Play(name)) {
			state.time = state.length;
			return true;
		}
		else {
			return animation.Play(name);
		}
	}

	//--------------------------------------------------------------------------
	// @brief 表示アイコン取得(リストに存在しない表示データを取得する)
	// @return  表示アイコンリスト
	//--------------------------------------------------------------------------
	protected List<uint> getShowList() {
		// Builds the next page from m_cond_list, the slot count c and the page now held in m_cond.
		// Each slot takes the entry c positions after an entry that is shown now. When that entry
		// lies where the list wraps past its end, the slot keeps the entry in plain list order
		// from the start instead.
		if(m_cond_list == null || m_cond == null || m_show_list == null) {
			return null;
		}

		m_show_list.Clear();

		uint tmp   = 0;
		int  index = 0;
		int  num   = m_cond_list.Count;

		// No conditions gives an empty page, which setImage turns into all slots hidden.
		if(num <= 0) {
			return m_show_list;
		}

		// Example with c=3 and the list A,B,C,D,E. With nothing shown, the page is A,B,C. With
		// A,B,C shown, A leads to D and B leads to E, and the loop stops once E, the last entry,
		// is in. With D,E shown, D sits at j=3, which is at least num-c=2, so the defaults A,B,C
		// are used again.
		for(int i = 0, c = getImgListCount(); i < c; ++i) {
			if(m_show_list.Contains(m_cond_list[num-1])) {
				break;
			}

			tmp = m_cond_list[i % num];
			for(int j = 0; j < num; ++j) {
				index = (j + c) % num;
				if(m_cond.Contains(m_cond_list[j]) && !m_show_list.Contains(m_cond_list[index])) {
					if(j >= num-c) {
						break;
					}
					tmp = m_cond_list[index];
					break;
				}
			}
			m_show_list.Add(tmp);
		}

		return m_show_list;
	}
}

}

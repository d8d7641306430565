/*
 * Shows a list of numeric condition values in a fixed set of sprite slots, naming each sprite from
 * a base name plus the value written as three digits. setImage copies the values and redraws the
 * slots. isApply and getImgListCount tell subclasses such as CondIcon whether anything is shown
 * and how many slots exist.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ui.common {

//--------------------------------------------------------------------------
// @brief UI共通コンポネント状態
//--------------------------------------------------------------------------
public class CondImage : INSMonoBehaviour {
	[SerializeField]
	protected List<UISprite> m_img = new List<UISprite>(); 									// 状態アイコン画像

	/// <summary>
	/// Values currently on screen, one per slot in order; any values beyond the slot count are not
	/// drawn.
	/// </summary>
	protected List<uint> m_cond = new List<uint>();											// 状態アイコンリスト

	protected string m_img_base_name = string.Empty;										// 画像基準名称

	//--------------------------------------------------------------------------
	// @brief 状態値を設定
	// @param[in] cond  状態
	// @set member.m_cond
	//--------------------------------------------------------------------------
	public void setImage(List<uint> cond) {
		if(m_cond != null) {
			m_cond.Clear();
		}

		if(cond != null) {
			m_cond.AddRange(cond);
		}

		updateImage();
	}

	//--------------------------------------------------------------------------
	// @brief 画像を更新
	//--------------------------------------------------------------------------
	protected virtual void updateImage() {
		if(m_img == null || m_cond == null) {
			return;
		}

		// The base name is taken once, from the first slot's sprite name minus its last three
		// characters. For example, a name ending in "_005" gives a base ending in "_", and the
		// value 12 then draws "..._012". If there is no first slot, nothing is drawn.
		if(string.IsNullOrEmpty(m_img_base_name)) {
			if(m_img.Count <= 0 || m_img[0] == null) {
				return;
			}
			m_img_base_name = m_img[0].spriteName.Substring(0, m_img[0].spriteName.Length - 3);
		}

		for(int i = 0, c = m_img.Count; i < c; ++i) {
			if(m_img[i] == null) {
				continue;
			}

			// Slots past the end of the list are hidden; a value of 0 hides its slot but still
			// renames the sprite.
			if(i >= m_cond.Count) {
				if(m_img[i] != null) {
					m_img[i].gameObject.SetActive(false);
				}
			}
			else {
				m_img[i].gameObject.SetActive(m_cond[i] != 0);
				m_img[i].spriteName = string.Format("{0}{1:d3}", m_img_base_name, m_cond[i]);
			}
		}
	}

	//--------------------------------------------------------------------------
	// @brief 状態適用有無
	// @return  適用するかどうか
	//--------------------------------------------------------------------------
	protected bool isApply() {
		bool ret = false;
		if(m_cond == null || m_img == null) {
			return ret;
		}

		// True when any shown value is above 0; an empty list gives false.
		foreach(uint cond in m_cond) {
			if(cond > 0) {
				ret = true;
			}
		}

		return ret;
	}

	//--------------------------------------------------------------------------
	// @brief 状態数の取得
	// @return  表示する状態数
	//--------------------------------------------------------------------------
	protected int getImgListCount() {
		if(m_img == null) {
			return 0;
		}
		return m_img.Count;
	}
}

}

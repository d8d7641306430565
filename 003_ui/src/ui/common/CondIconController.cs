/*
 * Keeps the registered CondIcon objects and drives them from a single per-frame Update so that
 * their paging clips stay in step. It picks as base the first registered icon whose conditions
 * overflow its slots, and it keeps that icon until the icon calls resetBase. Each frame every icon
 * receives the base's clip name and its clip time advanced by the frame delta. With no base, every
 * icon receives an empty name and a time of 0.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ui.common {
	//--------------------------------------------------------------------------
	// @brief CondIcon管理クラス
	//--------------------------------------------------------------------------
	public class CondIconController : TMonoBehaviourSingleton<CondIconController> {
		/// <summary>
		/// Set by searchBase and cleared only through resetBase; CondIcon releases it when its own
		/// list stops overflowing.
		/// </summary>
		private CondIcon       m_base     = null;
		private List<CondIcon> m_cond_list = new List<CondIcon>();

		public CondIcon  getBase() { return m_base; }

		//--------------------------------------------------------------------------
		// @brief 初期化
		// @return  実行結果
		// @set member.m_cond_list
		//--------------------------------------------------------------------------
		public bool initialize() {
			// Only forgets the icons; unlike clear it does not reset them.
			m_cond_list.Clear();
			return true;
		}

		//--------------------------------------------------------------------------
		// @brief 更新
		//--------------------------------------------------------------------------
		public void Update() {
			searchBase();

			// The time is advanced here rather than by the clips themselves, because CondIcon
			// plays them at zero speed.
			float  time = (m_base == null ? 0.0f : m_base.animation_time + Time.deltaTime);
			string name = (m_base == null ? string.Empty : m_base.animation_name);

			foreach(CondIcon item in m_cond_list) {
				if(item != null) {
					item.update(name, time);
				}
			}
		}

		//--------------------------------------------------------------------------
		// @brief クリア
		// @set member.m_cond_list
		//--------------------------------------------------------------------------
		public void clear() {
			foreach(CondIcon item in m_cond_list) {
				if(item == null) {
					continue;
				}
				item.clear();
			}
			m_cond_list.Clear();
		}

		//--------------------------------------------------------------------------
		// @brief 管理配列に追加
		// @param[in] item                追加アイテム
		// @set member.m_cond_list
		//--------------------------------------------------------------------------
		public void add(CondIcon item) {
			// Duplicates are ignored, so an icon added twice is still updated only once per frame.
			if(!m_cond_list.Contains(item)) {
				m_cond_list.Add(item);
			}
		}

		//--------------------------------------------------------------------------
		// @brief 管理配列から削除
		// @param[in] item                削除アイテム
		// @set member.m_cond_list
		//--------------------------------------------------------------------------
		public void remove(CondIcon item) {
			if(m_cond_list.Contains(item)) {
				m_cond_list.Remove(item);
			}
		}

		//--------------------------------------------------------------------------
		// @brief 基準削除
		// @set member.m_base
		//--------------------------------------------------------------------------
		public void resetBase() {
			m_base = null;
		}

		//--------------------------------------------------------------------------
		// @brief 基準捜索
		// @set member.m_base
		//--------------------------------------------------------------------------
		private void searchBase() {
			// An existing base is kept even if its list changes, until it calls resetBase.
			if(m_base != null) {
				return;
			}

			foreach(CondIcon item in m_cond_list) {
				// Registration order decides: the first icon with more conditions than slots
				// becomes the base.
				if(item == null || !item.isCond()) {
					continue;
				}
				m_base = item;
				break;
			}
		}
	}
}

/*
 * Shows queued popups one at a time per kind. add appends an object to the NORMAL or ERROR queue.
 * On each update call, a kind keeps its current popup while the object is active; otherwise the
 * popup is destroyed if marked auto-delete and the next queued object is opened. The two kinds run
 * independently, so one popup of each can show together.
 */
using System.Collections.Generic;
using UnityEngine;


public class PopupUIMgr : TSingleton<PopupUIMgr> {
	public enum KIND : int {
		NORMAL = 0,
		ERROR,
		sizeof_KIND,
	}
	
	private class PopupUI {
		public GameObject obj = null;
		public bool is_autodelete = false;
	}

	private bool m_initialized = false;

	/// <summary>
	/// Indexed by KIND; sizeof_KIND is only the count.
	/// </summary>
	private List<PopupUI>[] m_popupui_lists = new List<PopupUI>[(int)KIND.sizeof_KIND];
	private PopupUI[] m_popupuis = new PopupUI[(int)KIND.sizeof_KIND];

	public PopupUIMgr() : base() {
	}

	public bool initialize() {
		for(int i=0; i<(int)KIND.sizeof_KIND; i++) {
			// clear returns at once here because m_initialized is still false.
			clear((KIND)i);
			m_popupui_lists[i] = new List<PopupUI>();
		}
		m_initialized = true;
		return true;
	}

	public void update() {
		if(!m_initialized) {
			return;
		}
		for(int i=0; i<(int)KIND.sizeof_KIND; i++) {
			PopupUI popupui = m_popupuis[i];
			if(popupui != null) {
				if(popupui.obj != null) {
					if(popupui.obj.activeSelf) {
						// An active current popup also blocks dequeuing for its kind.
						continue;
					}
				}
				if(popupui.is_autodelete) {
					GameObject.Destroy(popupui.obj);
				}
				m_popupuis[i] = null;
			}
			List<PopupUI> lists = m_popupui_lists[i];
			if(lists.Count > 0) {
				m_popupuis[i] = lists[0];
				lists.RemoveAt(0);
				_open(m_popupuis[i].obj);
			}
		}
	}

	/// <summary>
	/// Destroys only the auto-delete entries, but empties the queue and the current slot either
	/// way.
	/// </summary>
	public void clear(KIND kind) {
		if(!m_initialized) {
			return;
		}
		int kind_int = (int)kind;
		List<PopupUI> lists = m_popupui_lists[kind_int];
		for(int i=0; i<lists.Count; i++) {
			PopupUI data = lists[i];
			if(data.is_autodelete) {
				GameObject.Destroy(data.obj);
			}
		}
		lists.Clear();
		PopupUI data_2 = m_popupuis[kind_int];
		if(data_2 != null) {
			if(data_2.is_autodelete) {
				GameObject.Destroy(data_2.obj);
			}
		}
		m_popupuis[kind_int] = null;
	}

	public void add(GameObject popupui_obj, KIND kind = KIND.NORMAL, bool is_autodelete = false) {
		if(!m_initialized) {
			return;
		}
		List<PopupUI> lists = m_popupui_lists[((int)kind)];
		PopupUI data = new PopupUI();
		data.obj = popupui_obj;
		data.is_autodelete = is_autodelete;
		lists.Add(data);
	}

	private void _open(GameObject popupui_obj) {
		if(popupui_obj == null) {
			return ;
		}
		ui.cmn.CmnWindowBase window = popupui_obj.GetComponent<ui.cmn.CmnWindowBase>();
		if(window != null) {
			if(window.isOpen) {
				return;
			}
			window.Open();
		}
		else {
			if(popupui_obj.activeSelf) {
				return;
			}
			popupui_obj.SetActive(true);
		}
	}
}

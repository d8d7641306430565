/*
 * Story menu entry holding new and lock overlays, otherwise using base behavior.
 */
using UnityEngine;

// item : my quest
namespace menu {
	public class Menu_StoryItem : Menu_Item {

		[SerializeField] private Menu_Pop	m_pop_new;
		[SerializeField] private Menu_Pop	m_pop_lock;

	}
}

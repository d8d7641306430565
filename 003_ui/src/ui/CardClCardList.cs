/*
 * A DynamicList that also treats a press on a card as a press on the list. sendPressEvent and
 * sendReleaseEvent set m_is_card_press and forward to onPress and onRelease. updateTarget and
 * runScroll then treat the list as pressed, so it follows the pointer. The left and right buttons
 * step item_index by one.
 */
namespace ui
{
	namespace common
	{
		public class CardClCardList : DynamicList
		{
			protected bool m_is_card_press;

			public virtual void sendPressEvent ()
			{
				m_is_card_press = true;
				onPress ();
			}

			public virtual void sendReleaseEvent ()
			{
				m_is_card_press = false;
				onRelease ();
			}

			override protected void updateTarget ()
			{
				// While the scrollbar thumb is held, the target is left as it is.
				if (m_scrollbar != null) {
					if (m_scrollbar.thumb != null) {
						if (m_scrollbar.thumb.is_press) {
							return;
						}
					}
				}
				if (isScroll ()) {
					if (m_is_press || m_is_card_press) {
						updateTargetPress ();
					} else if (is_snap) {
						snapItem ();
					} else {
						setTarget (m_target, true);
					}
				}
			}

			// 動かす
			override protected void runScroll()
			{
				if (m_is_press || m_is_card_press || m_is_skip) {
					setScrollPos (m_target);
				} else {
					// Without a press, each frame moves by MOVE_SCALE times the remaining offset,
					// capped at m_speed_limit when that is nonzero. For example, with a limit of
					// 20, a scaled step of length 50 becomes 20, and a step of length 1 or less
					// snaps straight to the target.
					UnityEngine.Vector3 v = m_target - getScrollPos();
					v *= MOVE_SCALE;
					if (m_speed_limit != 0) {
						if (v.sqrMagnitude > m_speed_limit * m_speed_limit) {
							v.Normalize ();
							v *= m_speed_limit;
						}
					}
					if (v.sqrMagnitude > 1) {
						setScrollPos (getScrollPos () + v);
					} else {
						setScrollPos (m_target);
					}
				}
			}

			protected void OnLeftButton (UnityEngine.GameObject button)
			{
				setItemIndex (item_index - 1, true);
			}

			protected void OnRightButton (UnityEngine.GameObject button)
			{
				setItemIndex (item_index + 1, true);
			}
			}
		}
	}

/*
 * A base component for an element placed inside a clip area. It keeps a layout size and a hit size
 * in unscaled local units, and reports both multiplied by the transform's local scale. It also
 * reads and writes the local position. On Awake it reuses a BoxCollider already on the object or
 * adds one, then sizes it from the hit size. The input notifications are empty virtual hooks, and
 * update forwards to updateItem so subclasses can override either one.
 */
using UnityEngine;

namespace ui
{
    namespace common
    {
        // クリップ要素
        public class CtrlClipItem : INSMonoBehaviour
        {
            [SerializeField]
            protected Vector2 m_size;           // サイズ
            [SerializeField]
            protected Vector2 m_hit_size;       // BC更新判定アイテム、サイズ
            protected BoxCollider m_boxcolider;
            Transform m_transform;

            // サイズ
            public Vector3 size
            {
                // The value is scaled by the transform's local scale, but the setter stores the
                // raw x and y. With a scale of 2, setting a width of 50 reads back as 100.
                get { return (new Vector3(m_size.x * transform.localScale.x, m_size.y * transform.localScale.y, 0.0f)); }
                set { m_size.Set(value.x, value.y); }
            }

            // ヒットサイズ
            public Vector3 hit_size
            {
                // The hit size is scaled like size on read. The setter stores unscaled values and
                // resizes the collider with them, so the collider stays in local units.
                get { return (new Vector3(m_hit_size.x * transform.localScale.x, m_hit_size.y * transform.localScale.y, 0.0f)); }
                set {
						m_hit_size.Set( value.x, value.y );
						if(m_boxcolider != null)
						{
							m_boxcolider.size = new Vector3( m_hit_size.x, m_hit_size.y, 0.0f );
						}
					}
            }

            // 座標
            public Vector3 pos
            {
                get
                {
                    // The transform cache is filled here as well as in Awake, so pos works
                    // whichever of the two runs first.
                    if(m_transform == null)
                    {
                        m_transform = transform;
                    }
                    return ( m_transform.localPosition );
                }
                set
                {
                    if(m_transform == null)
                    {
                        m_transform = transform;
                    }
					m_transform.localPosition = value;
				}
            }

            public Vector3 pivot_revise_ToTopLeft
            {
                get
                {
                    Vector3 lsize = size;
                    // This is the offset from the centre to the top-left corner of the scaled
                    // size. A 100 by 40 item gives (-50, 20, 0).
                    Vector3 ret = new Vector3( -( lsize.x * 0.5f ), ( lsize.y * 0.5f ), lsize.z );
                    return ret;
                }
            }

			// 起動
			protected virtual void Awake()
			{
                if(m_transform == null)
                {
                    m_transform = transform;
                }
				if(m_boxcolider == null)
				{
					m_boxcolider = gameObject.GetComponent<BoxCollider>();
					if(m_boxcolider == null)
					{
						m_boxcolider = gameObject.AddComponent<BoxCollider>();
					}
				}
				if(m_boxcolider != null)
				{
					// The Vector2 hit size converts to a Vector3 with zero depth.
					m_boxcolider.size = m_hit_size;
				}
			}

			// 更新
			public virtual void update()
			{
				updateItem();
			}

			// クリック通知
			public virtual void notifyClick( bool b )
			{
			}

			// マウスオーバー通知
			public virtual void notifyMouseOver()
			{
			}

			// マウスアウト通知
			public virtual void notifyMouseOut()
			{
			}

			// プレス通知
			public virtual void notifyPress( bool b )
			{
			}

			// リリース通知
			public virtual void notifyRelease( bool b )
			{
			}

			// ダブルクリック通知
			public virtual void notifyDoubleClick( bool b )
			{
			}

			// スクロール通知
			public virtual void notifyScroll()
			{
			}

			// アイテム更新
			protected virtual bool updateItem()
			{
				// The base version reports success. DynamicListItem treats true as a finished
				// refresh and records its index.
				return ( true );
			}
		}
	}
}

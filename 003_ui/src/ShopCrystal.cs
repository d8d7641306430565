/*
 * Holds the crystal shop panel's scroll list and scroll bar and exposes both read-only to the code
 * that fills and scrolls them.
 */
using UnityEngine;
using ui.common;

public class ShopCrystal : UI_InOutObject
{
    // スクロールリスト
    [SerializeField]
    private DynamicPicker m_list = null;
    public DynamicPicker list {
        get { return m_list; }
    }

    // スクロールバー
    [SerializeField]
    private ScrollBar m_scroll_bar = null;
    public ScrollBar scroll_bar {
        get { return m_scroll_bar; }
    }
}

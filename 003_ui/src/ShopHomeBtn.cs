/*
 * On click, calls ReturnHome on the Shop assigned through instance, which must be set before the
 * first click.
 */
using proto;
using UnityEngine;

public class ShopHomeBtn : UI_InOutObject
{
    // Shopインスタンス
    private Shop m_instance;
    public Shop instance {
        set { m_instance = value; }
    }

    // ボタンクリック処理
    private void onClick()
    {
        m_instance.ReturnHome();
    }
}

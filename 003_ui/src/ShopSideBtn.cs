/*
 * On click, calls PurchaseCrystal on the assigned Shop instance.
 */
using proto;
using UnityEngine;

public class ShopSideBtn : UI_InOutObject
{
    // Shopインスタンス
    public Shop instance { private get; set; }

    // ボタンクリック処理
    private void onClick()
    {
        instance.PurchaseCrystal();
    }
}

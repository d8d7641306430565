using proto;
using UnityEngine;

/// <summary>
/// 情報表示
/// </summary>
public class ShopInfo02 : UI_InOutObject
{
    // クリスタル保有数
    [SerializeField]
    private UILabel m_crystal_num = null;

    // クリスタル保有数を設定
    // num 個数
    public void SetCrystalNum(int num)
    {
        // The crystal count is shown as plain digits, with no grouping.
        m_crystal_num.text = num.ToString();
    }
}

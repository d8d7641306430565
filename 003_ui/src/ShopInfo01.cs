using proto;
using UnityEngine;

/// <summary>
/// 情報表示
/// </summary>
public class ShopInfo01 : UI_InOutObject
{
}

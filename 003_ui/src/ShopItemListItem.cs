/*
 * Fills one row of the item shop list from ShopMgr's item_shop_data_list at the row's index: icon,
 * name, crystal price, stock, description, owned count and an optional sales-period deadline. The
 * icon prefab is created asynchronously on first use and reused on later updates, and m_item_id
 * carries the latest id into the creation callback. When the entry has a sales period, Update
 * compares it with server time every frame and greys the purchase button once the deadline passes.
 * A click forwards the row index to ShopMgr to buy.
 */
using proto;
using System;
using UnityEngine;

/// <summary>
/// アイテム商品１レコード
/// </summary>
public class ShopItemListItem : ui.common.DynamicPickerItem
{
    // 購入ボタンスプライト
    [SerializeField]
    private UISprite m_purchase_btn = null;

    // アイテム保有数
    [SerializeField]
    private UILabel m_possession_num = null;

    // クリスタル金額
    [SerializeField]
    private UILabel m_crystal_num = null;

    // アイテム名
    [SerializeField]
    private UILabel m_item_name = null;

    // 期間限定テキスト
    [SerializeField]
    private UILabel m_limit_text = null;

    // 期間限定日付(表示)
    [SerializeField]
    private UILabel m_limit_date = null;

    // 期間限定時間(表示)
    [SerializeField]
    private UILabel m_limit_time = null;

    // 期間限定時間(内部)
    private DateTime m_limit_timer;

    // 期間限定か
    private bool m_is_limit = false;

    // 在庫
    [SerializeField]
    private UILabel m_stock_num = null;

    // 商品説明文
    [SerializeField]
    private UILabel m_explanatory_text = null;

    // アイテムアイコンの連結オブジェクト
    [SerializeField]
    private GameObject m_item_icon_link = null;
    /// <summary>
    /// Stays null until the asynchronous creation callback finds the component, and is destroyed
    /// together with this row in OnDestroy.
    /// </summary>
    ui.common.ItemIcon10_01 m_item_icon = null;

    // 商品データ
    private ShopMgr.ItemShopData m_item_info = null;

    // アイテムID
    private int m_item_id = -1;

    protected override void OnDestroy()
    {
        // Destroys the icon object that this row created asynchronously.
        if( m_item_icon != null )
        {
            Destroy( m_item_icon.gameObject );
            m_item_icon = null;
        }
        base.OnDestroy();
    }

    private void Update()
    {
        // Polls the sales-period deadline every frame. UpdateTimer does nothing for rows with no
        // period or whose deadline has already been handled.
        UpdateTimer();
    }

    public override void notifyClick(bool b)
    {
        base.notifyClick(b);
    }

    // アイテム更新処理
    protected override bool updateItem()
    {
        ShopMgr shop_mgr = ServiceLocator<ShopMgr>.Instance;
        // Returns false when the index is past the end of the list or the entry is null.
        // m_item_info is stored before the null check, so a null entry also clears it, and
        // UpdateTimer then stops checking.
        if (shop_mgr.item_shop_data_list.Count <= index) { return false; }
        m_item_info = shop_mgr.item_shop_data_list[index];
        if (m_item_info == null) { return false; }

        // アイテムアイコン設定
        SetItemIcon(  m_item_info.info.pictid );

        // アイテム名設定
        SetItemName(m_item_info.info.lineup_name);

        // クリスタル金額設定
        SetCrystal(m_item_info.info.price);

        // 在庫数設定
        SetStockNum(m_item_info.info.stock_remain_num, m_item_info.info.stock_type );

        // 説明文設定
        SetExplanatoryText(m_item_info.info.note);

        // アイテム保有数設定
        SetPossessionNum( m_item_info.info.item_num );

        // 期間限定
        SetLimit();

        return true;
    }

    /// <summary>
    /// 購入ボタンの状態を設定
    /// </summary>
    private void SetBtn(bool enabled)
    {
        string spriteName = m_purchase_btn.spriteName;
        m_purchase_btn.spriteName = string.Format("{0}{1:D2}", spriteName.Substring(0, spriteName.Length - 2), enabled ? 0 : 2);
    }


    // 保有数を設定
    private void SetPossessionNum(int num)
    {
        m_possession_num.text = num.ToString();
    }

    // クリスタル金額を設定
    private void SetCrystal(int num)
    {
        m_crystal_num.text = num.ToString();
    }

    // アイテム名を設定
    private void SetItemName(string name)
    {
        m_item_name.text = name;
    }

    private void SetLimit()
    {
        // Re-enabled on every update so that a button greyed for an earlier entry does not carry
        // over. An expired deadline disables it again through the UpdateTimer call in
        // SetLimitTimer.
        SetBtn( true );

        if (m_item_info.is_sales_period)
        {
            SetLimitTimer();
        }
        else
        {
            m_limit_text.gameObject.SetActive(false);
            m_limit_date.gameObject.SetActive(false);
            m_limit_time.gameObject.SetActive(false);
        }
    }

    private void SetLimitTimer()
    {
        // Clears the expiry latch so the new deadline gets checked, shows the three labels, and
        // checks expiry at once instead of waiting for the next frame.
        m_is_limit = false;
        m_limit_text.gameObject.SetActive(true);
        m_limit_date.gameObject.SetActive(true);
        m_limit_time.gameObject.SetActive(true);
        SetLimitDate(m_item_info.sales_period.Year, m_item_info.sales_period.Month, m_item_info.sales_period.Day);
        SetLimitTime(m_item_info.sales_period.Hour, m_item_info.sales_period.Minute);
        UpdateTimer();
    }
    private void SetLimitDate(int year, int month, int day)
    {
        // The year is unpadded, while the month and day are zero-padded to two digits and all
        // three are joined with slashes.
        m_limit_date.text = string.Format("{0:D}/{1:D2}/{2:D2}", year, month, day);
    }
    private void SetLimitTime(int hour, int min)
    {
        // Hour 9 and minute 5 give 09:05.
        m_limit_time.text = string.Format("{0:D2}:{1:D2}", hour, min);
    }

    // 在庫表示
    private void SetStockNum(int num, int stock_type)
    {
        // Stock type 0 hides the stock label. Any other type picks a format string from the shop
        // string table by that type and inserts the remaining count.
        if (stock_type != 0)
        {
            m_stock_num.gameObject.SetActive(true);
            m_stock_num.text = string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 20, stock_type), num);
        }
        else
        {
            m_stock_num.gameObject.SetActive(false);
        }
    }

    // 説明文表示
    private void SetExplanatoryText(string text)
    {
        m_explanatory_text.text = text;
    }

    // アイテムアイコン設定
    private void SetItemIcon(int item_id)
    {
        // Stored first so that whichever path applies the icon, now or in the creation callback,
        // uses the latest id.
        m_item_id = item_id;
        if (m_item_icon == null)
        {
            // On first use, creates the icon prefab under the link object, and OnItemIconCreate2D
            // applies the id when it arrives.
            UIMgr.create2DAsync("Item/Item10_01", m_item_icon_link.transform, OnItemIconCreate2D, this);
        }
        else
        {
            OnSetItemIcon();
        }
    }

    private void OnItemIconCreate2D(GameObject obj)
    {
        // A failed creation or a missing ItemIcon10_01 component leaves m_item_icon null, so the
        // next SetItemIcon call tries to create the icon again.
        if (obj == null)
        {
            return;
        }

        m_item_icon = obj.GetComponent<ui.common.ItemIcon10_01>();
        if (m_item_icon == null)
        {
            return;
        }

        OnSetItemIcon();
    }

    private void OnSetItemIcon()
    {
        // Item id 0 hides the icon. Any other id shows it and loads its picture.
        m_item_icon.gameObject.SetActive(m_item_id != 0);
        if( m_item_icon.gameObject.activeSelf )
        {
            m_item_icon.setImageFromPictID(m_item_id);
        }
    }

    private void UpdateTimer()
    {
        if (m_item_info != null && m_item_info.is_sales_period && m_is_limit == false)
        {
            // Once server time reaches the deadline, the button is disabled and m_is_limit
            // latches, so this fires once per SetLimitTimer call.
            if (m_item_info.sales_period <= TSingleton<SVTime>.getInstance.GetNow())
            {
                m_is_limit = true;

                SetBtn(false);
            }
        }
    }

    // ボタンクリック処理
    private void onClick()
    {
        // Does nothing until updateItem has stored an entry, and the purchase itself is addressed
        // by row index.
        if (m_item_info != null)
        {
            ServiceLocator<ShopMgr>.Instance.ItemShopBuy(index);
        }
    }
}

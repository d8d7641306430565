/*
 * Fills one row of the crystal product list from StoreMgr's item_list, using the row index
 * inherited from the picker item. updateItem reads the entry at that index and writes its title
 * and formatted price into the labels. It then starts an asynchronous icon load, and the callback
 * sets the background texture. A click forwards the same index to ShopMgr to start a purchase.
 */
using proto;
using System;
using UnityEngine;

/// <summary>
/// クリスタル商品１レコード
/// </summary>
public class ShopCrystalListItem : ui.common.DynamicPickerItem
{
    // 背景テクスチャ
    [SerializeField]
    private UITexture m_item_texture = null;

    // 購入ボタンスプライト
    [SerializeField]
    private UISprite m_purchase_btn = null;

    // 購入ボタン当たり判定
    [SerializeField]
    private BoxCollider m_purchase_btn_box = null;

    // 購入ボタンラベル
    [SerializeField]
    private UILabel[] m_purchase_btn_label = null;

    // 購入内容
    [SerializeField]
    private UILabel m_name = null;

    // 購入価格
    [SerializeField]
    private UILabel m_price = null;

    // Use this for initialization
    protected void Start()
    {
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    // アイテム更新処理
    protected override bool updateItem()
    {
        // Returns false and leaves the labels untouched when StoreMgr is not registered, when the
        // index is past the end of item_list or when the entry is null. Otherwise it fills the row
        // and returns true.
        StoreMgr store_mgr = ServiceLocator<StoreMgr>.getInstance;
        if (store_mgr == null) { return false; }
        if (store_mgr.item_list.Count <= index) { return false; }
        if (store_mgr.item_list[index] == null) { return false; }

        StoreMgr.ItemData item = store_mgr.item_list[index];

        // 商品名設定
        SetName(item.title);

        // 商品単価設定
        SetPrice(item.formattedPrice);

        // アイテム画像設定
        SetImage(item.info);

        return true;
    }

    /// <summary>
    /// 購入ボタンの状態を設定
    /// </summary>
    private void SetBtn(bool enabled)
    {
        // Replaces the last two characters of the sprite name with 00 when enabled or 02 when
        // disabled, so a name ending in 01 becomes ...00 or ...02. The name must have at least two
        // characters.
        string spriteName = m_purchase_btn.spriteName;
        m_purchase_btn.spriteName = string.Format("{0}{1:D2}", spriteName.Substring(0, spriteName.Length - 2), enabled ? 0 : 2);

        // 当たり判定を設定
        m_purchase_btn_box.enabled = enabled;

        // ラベルを設定
        m_purchase_btn_label[0].gameObject.SetActive(enabled);
        m_purchase_btn_label[1].gameObject.SetActive(!enabled);
    }

    // 商品名を設定
    private void SetName(string name)
    {
        m_name.text = name;
    }

    // 価格を設定
    private void SetPrice(string price)
    {
        m_price.text = price;
    }

    // 画像を設定
    private void SetImage(proto.PurchaseProductInfo info)
    {
		// The texture arrives later in OnSetImage, not before this method returns.
		TextureMgr.loadItemIconAsyncFromPictID( 10050, 1, 0, OnSetImage, this );
    }

	/// <summary>
	/// 画像を設定後.
	/// </summary>
	private void OnSetImage(Texture2D texture)
	{
		// A null texture leaves the previous background in place.
		if (texture == null) { return; }
		m_item_texture.mainTexture = texture;
	}

    // ボタンクリック処理
    private void onClick()
    {
        // Buys the product at this row's index, and does nothing when no ShopMgr is registered.
        ShopMgr shop_mgr = ServiceLocator<ShopMgr>.getInstance;
        if (shop_mgr != null)
        {
            shop_mgr.PurchaseCrystal(index);
        }
    }
}

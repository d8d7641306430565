/*
 * Fills three result-screen labels: the name and held amount of the currency the gacha used, and
 * the player's card count against the card cap.
 */
using proto;
using UnityEngine;

public class GachaResultInfo : INSMonoBehaviour
{
    [SerializeField]
    UILabel havePayNameLabel;
    [SerializeField]
    UILabel havePayPointLabel;
    [SerializeField]
    UILabel haveCardNumLabel;

    public void UpdateDisp(UserInfo user_info, ItemCache item_cache, PAY_TYPE pay_type, int pay_typeid)
    {
        switch (pay_type) {
            case PAY_TYPE.FP:       // 絆ポイント
                // Pay types other than FP, COIN and ITEM leave both currency labels unchanged.
                this.havePayNameLabel.text = StrTable.getString(StrTable.MAIN_ID.GACHA, 30, 0, new object[0]);
                this.havePayPointLabel.text = user_info.fp.ToString();
                break;
            case PAY_TYPE.COIN:     // クリスタル
                this.havePayNameLabel.text = StrTable.getString(StrTable.MAIN_ID.GACHA, 30, 1, new object[0]);
                // Crystals are paid plus free coin, as in the money display.
                this.havePayPointLabel.text = (user_info.coin + user_info.coin_free).ToString();
                break;
            case PAY_TYPE.ITEM:     // アイテム
                ItemCsvData item_csv = TSingleton<ItemDataContainer>.getInstance.getItemCsvData(pay_typeid);
                this.havePayNameLabel.text = item_csv.name;
                this.havePayPointLabel.text = item_cache.GetHaveItemNumFromID(pay_typeid).ToString();
                break;
        }

        // Below the cap, such as 99 of 100, uses string 10; at or over the cap, such as 100 of
        // 100, uses string 11.
        if (user_info.card_num < user_info.card_max) {
            this.haveCardNumLabel.text = StrTable.format(210, 50, 10, new object[] { user_info.card_num, user_info.card_max});
        } else {
            this.haveCardNumLabel.text = StrTable.format(210, 50, 11, new object[] { user_info.card_num, user_info.card_max });
        }
    }
}

/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// アイテムショップ一覧取得
   /// </summary>
   public class ItemShopShowReceiveData
   {
      /// <summary>
      /// アイテムショップ商品一覧
      /// </summary>
      public ItemShopLineupInfo[]   lineup;
   }

   /// <summary>
   /// アイテム購入
   /// </summary>
   public class ItemShopBuyReceiveData
   {
      /// <summary>
      /// 報酬で獲得したアイテム.
      /// </summary>
      public ItemInfo[]   items;
      /// <summary>
      /// ショップ報酬がプレゼント箱に格納されていれば1.
      /// </summary>
      public sbyte   is_item_in_present_box;
      /// <summary>
      /// プレイヤーの保持しているコイン数(通常)
      /// </summary>
      public int   coin;
      /// <summary>
      /// プレイヤーの保持しているコイン数(無料)
      /// </summary>
      public int   coin_free;
   }

   /// <summary>
   /// イベントショップ一覧取得
   /// </summary>
   public class EventShopShowReceiveData
   {
      /// <summary>
      /// 購入されているアイテムのリスト
      /// </summary>
      public EventShopInfo[]   shops;
   }

   /// <summary>
   /// イベント購入
   /// </summary>
   public class EventShopBuyReceiveData
   {
      /// <summary>
      /// オプショナル. エラーコード.
      /// </summary>
      public int   res_code;
      /// <summary>
      /// オプショナル. エラーメッセージ.
      /// </summary>
      public string   res_str;
      /// <summary>
      /// 購入した交換ラインナップ名
      /// </summary>
      public string   buy_lineup_name;
      /// <summary>
      /// 購入金額
      /// </summary>
      public int   buy_price;
      /// <summary>
      /// 購入されているアイテムのリスト
      /// </summary>
      public EventShopInfo[]   shops;
      /// <summary>
      /// Starts as an empty ItemInfo, so it is non-null when the key is absent. This reply also
      /// declares res_code and res_str, the same names used in CommonReceiveData.
      /// </summary>
      public ItemInfo   use_item = new ItemInfo();
   }
}

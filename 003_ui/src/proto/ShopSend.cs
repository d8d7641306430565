/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// アイテムショップ一覧取得
   /// </summary>
   public class ItemShopShowSendData
   {
   }

   /// <summary>
   /// アイテム購入
   /// </summary>
   public class ItemShopBuySendData
   {
      /// <summary>
      /// アイテムショップ商品ID
      /// </summary>
      public int   item_shop_lineupid;
   }

   /// <summary>
   /// イベントショップ一覧取得
   /// </summary>
   public class EventShopShowSendData
   {
      /// <summary>
      /// イベントID
      /// </summary>
      public int   eventid;
   }

   /// <summary>
   /// イベント購入
   /// </summary>
   public class EventShopBuySendData
   {
      /// <summary>
      /// イベントショップ商品ID
      /// </summary>
      public int   event_shop_lineupid;
   }
}

/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// アイテム一覧取得
   /// </summary>
   public class ItemShowSendData
   {
      /// <summary>
      /// アイテムタイプ
      /// </summary>
      public int   item_type;
   }

   /// <summary>
   /// アイテム使用
   /// </summary>
   public class ItemUseSendData
   {
      /// <summary>
      /// アイテムID
      /// </summary>
      public int   itemid;
   }

   /// <summary>
   /// アイテム交換
   /// </summary>
   public class ItemExchangeSendData
   {
      /// <summary>
      /// アイテムID
      /// </summary>
      public int   itemid;
   }
}

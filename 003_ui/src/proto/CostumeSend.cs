/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// コスチューム一覧表示
   /// </summary>
   public class CostumeShowSendData
   {
   }

   /// <summary>
   /// コスチューム着用設定
   /// </summary>
   public class CostumeSetSendData
   {
      /// <summary>
      /// アーサータイプ, 光:0, 影:1
      /// </summary>
      public sbyte   arthur_type;
      /// <summary>
      /// コスチュームID
      /// </summary>
      public int   costumeid;
   }
}

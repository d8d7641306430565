/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// コスチューム一覧表示
   /// </summary>
   public class CostumeShowReceiveData
   {
      /// <summary>
      /// costumeid
      /// 所持コスチュームID
      /// </summary>
      public int[]   costumeids;
   }

   /// <summary>
   /// コスチューム着用設定
   /// </summary>
   public class CostumeSetReceiveData
   {
      /// <summary>
      /// Uses the same values as the request: 0 for light, 1 for shadow.
      /// </summary>
      public sbyte   arthur_type;
      /// <summary>
      /// コスチュームID
      /// </summary>
      public int   costumeid;
   }
}

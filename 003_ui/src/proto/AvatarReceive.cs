/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// アバターパーツ一覧表示
   /// </summary>
   public class AvatarPartsShowReceiveData
   {
      /// <summary>
      /// avatar_partsid
      /// 所持アバターパーツID
      /// </summary>
      public int[]   avatar_partsids;
   }

   /// <summary>
   /// アバターパーツ着用設定
   /// </summary>
   public class AvatarPartsSetReceiveData
   {
   }
}

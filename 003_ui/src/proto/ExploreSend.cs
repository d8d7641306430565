/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// 探索開始
   /// </summary>
   public class ExploreStartSendData
   {
      /// <summary>
      /// アーサーの種類(0:光,1:影)
      /// </summary>
      public sbyte   arthur_type;
      /// <summary>
      /// 使用デッキインデックス
      /// </summary>
      public sbyte   deck_idx;
   }

   /// <summary>
   /// 探索終了
   /// </summary>
   public class ExploreEndSendData
   {
   }
}

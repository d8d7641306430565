/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// プレゼント
   /// </summary>
   public class PresentBoxShowSendData
   {
   }

   /// <summary>
   /// プレゼント受取
   /// </summary>
   public class PresentBoxRecvSendData
   {
      /// <summary>
      /// 受取指定したpresentid.
      /// </summary>
      public long   presentid;
   }

   /// <summary>
   /// プレゼント一括受取
   /// </summary>
   public class PresentBoxMultiRecvSendData
   {
   }
}

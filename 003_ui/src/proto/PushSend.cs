/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// プッシュ通知設定表示
   /// </summary>
   public class ShowPushOptionSendData
   {
   }

   /// <summary>
   /// プッシュ通知設定更新
   /// </summary>
   public class UpdPushOptionSendData
   {
      /// <summary>
      /// 通知設定情報
      /// </summary>
      public PushOption   option = new PushOption();
   }
}

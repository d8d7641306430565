/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// プッシュ通知設定表示
   /// </summary>
   public class ShowPushOptionReceiveData
   {
      /// <summary>
      /// プッシュ通知設定情報
      /// </summary>
      public PushOption   option = new PushOption();
   }

   /// <summary>
   /// プッシュ通知設定更新
   /// </summary>
   public class UpdPushOptionReceiveData
   {
   }
}

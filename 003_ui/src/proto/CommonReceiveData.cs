/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// 全APIのフッタ
   /// </summary>
   public class CommonReceiveData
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
      /// オプショナル. お問い合わせ数、受取可能ギフト数、フレンド申請数、フレンド参戦受付可能数、フレンド未読メッセージ数を返却する.
      /// </summary>
      public HomeNotificationInfo[]   notification;
   }
}

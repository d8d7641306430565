/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// 全APIの頭に必要な共通ヘッダ
   /// </summary>
   public class CommonSendData
   {
   }
}

/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// 管理コマンド実行リクエスト
   /// </summary>
   public class AdminCmdReceiveData
   {
   }

   /// <summary>
   /// サーバ処理試験用.
   /// </summary>
   public class TestReceiveData
   {
      /// <summary>
      /// type:number  試験用データ
      /// </summary>
      public TestInfo[]   test_data;
   }
}

/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// 管理コマンド実行リクエスト
   /// </summary>
   public class AdminCmdSendData
   {
      /// <summary>
      /// 実行するコマンド文字列
      /// </summary>
      public string   cmd;
   }

   /// <summary>
   /// サーバ処理試験用.
   /// </summary>
   public class TestSendData
   {
      /// <summary>
      /// 試験用データ
      /// </summary>
      public TestInfo[]   test_data;
   }
}

/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// 招待コード入力
   /// </summary>
   public class InviteCodeEnterSendData
   {
      /// <summary>
      /// 検索したいプレイヤーのinviteid
      /// </summary>
      public string   inviteid;
   }

   /// <summary>
   /// シリアルコード入力
   /// </summary>
   public class SerialCodeEnterSendData
   {
      /// <summary>
      /// 入力するシリアルコードが紐づけられているシリアルコードラインナップのlineupid値.
      /// </summary>
      public int   lineupid;
      /// <summary>
      /// 入力されたシリアルコード
      /// </summary>
      public string   serialcode;
   }
}

/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// プレイヤー検索
   /// </summary>
   public class FriendSearchSendData
   {
      /// <summary>
      /// 検索したいプレイヤーのinviteid
      /// </summary>
      public string   inviteid;
   }

   /// <summary>
   /// フレンド一覧情報取得
   /// </summary>
   public class FriendShowSendData
   {
   }

   /// <summary>
   /// フレンド申請を送る
   /// </summary>
   public class FriendRequestSendData
   {
      /// <summary>
      /// 申請を送るuserid配列.
      /// </summary>
      public int[]   userids;
   }

   /// <summary>
   /// フレンド申請を許可して、フレンド成立
   /// </summary>
   public class FriendAgreeSendData
   {
      /// <summary>
      /// 申請を許可するuserid.
      /// </summary>
      public int   userid;
   }

   /// <summary>
   /// 友達を削除する
   /// </summary>
   public class FriendRemoveSendData
   {
      /// <summary>
      /// 友達関係削除をするuserid
      /// </summary>
      public int   userid;
   }

   /// <summary>
   /// フレンド申請を拒否
   /// </summary>
   public class FriendRejectSendData
   {
      /// <summary>
      /// 申請拒否するuserid.
      /// </summary>
      public int   userid;
   }

   /// <summary>
   /// プロフィール表示
   /// </summary>
   public class UserProfileShowSendData
   {
      /// <summary>
      /// 表示するプレイヤーのuserid.
      /// </summary>
      public int   userid;
   }
}

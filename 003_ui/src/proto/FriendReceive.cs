/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// プレイヤー検索
   /// </summary>
   public class FriendSearchReceiveData
   {
      /// <summary>
      /// 検索結果
      /// </summary>
      public FriendUserInfo[]   user;
   }

   /// <summary>
   /// フレンド一覧情報取得
   /// </summary>
   public class FriendShowReceiveData
   {
      /// <summary>
      /// 最大フレンド数
      /// </summary>
      public int   friend_max;
      /// <summary>
      /// フレンド一覧
      /// </summary>
      public FriendUserInfo[]   friends;
      /// <summary>
      /// 申請を送ってるフレンド一覧
      /// </summary>
      public FriendUserInfo[]   request_users;
   }

   /// <summary>
   /// フレンド申請を送る
   /// </summary>
   public class FriendRequestReceiveData
   {
      /// <summary>
      /// 申請が送られたユーザー
      /// </summary>
      public int[]   request_userids;
   }

   /// <summary>
   /// フレンド申請を許可して、フレンド成立
   /// </summary>
   public class FriendAgreeReceiveData
   {
   }

   /// <summary>
   /// 友達を削除する
   /// </summary>
   public class FriendRemoveReceiveData
   {
   }

   /// <summary>
   /// フレンド申請を拒否
   /// </summary>
   public class FriendRejectReceiveData
   {
   }

   /// <summary>
   /// プロフィール表示
   /// </summary>
   public class UserProfileShowReceiveData
   {
      /// <summary>
      /// プロフィール情報
      /// </summary>
      public UserProfileInfo   profile = new UserProfileInfo();
   }
}

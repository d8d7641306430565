/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// アプリのレビューリクエストを送れるかを返す
   /// </summary>
   public class AppReviewReceiveData
   {
      /// <summary>
      /// アプリのレビューリクエストを一度でも送ったならば1.
      /// </summary>
      public sbyte   is_reviewed;
   }

   /// <summary>
   /// ユーザバフ効果リクエスト
   /// </summary>
   public class UserBuffExecReceiveData
   {
      /// <summary>
      /// ミッションで増加した開放ボス一覧
      /// </summary>
      public TeamBattleBossInfo[]   unlock_bosses;
      /// <summary>
      /// 最大所持数が増加したアイテム. 0→1
      /// </summary>
      public ItemInfo[]   update_items;
   }

   /// <summary>
   /// ミッション一覧表示リクエスト
   /// </summary>
   public class MissionShowReceiveData
   {
      /// <summary>
      /// Null, not empty, when the response has no missions key, so check it before iterating.
      /// Which missions appear depends on is_reward in MissionShowSendData.
      /// </summary>
      public MissionInfo[]   missions;
   }

   /// <summary>
   /// ミッション報酬受取リクエスト
   /// </summary>
   public class MissionRewardReceiveData
   {
      /// <summary>
      /// 報酬を受け取った、報酬権利獲得中ミッションからパージしたミッション情報
      /// </summary>
      public MissionInfo[]   reward_missions;
      /// <summary>
      /// 報酬を受け取ったミッション情報配列. is_rewardが1の時のみ有効
      /// </summary>
      public MissionInfo[]   receive_missions;
   }

   /// <summary>
   /// チュートリアル進捗報告
   /// </summary>
   public class TutorialProgressReceiveData
   {
   }
}

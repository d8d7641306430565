/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// アプリのレビューリクエストを送れるかを返す
   /// </summary>
   public class AppReviewSendData
   {
   }

   /// <summary>
   /// ユーザバフ効果リクエスト
   /// </summary>
   public class UserBuffExecSendData
   {
      /// <summary>
      /// ユーザバフID
      /// </summary>
      public int   user_buff_id;
   }

   /// <summary>
   /// ミッション一覧表示リクエスト
   /// </summary>
   public class MissionShowSendData
   {
      /// <summary>
      /// 不定形リクエストを補足して、報酬権利獲得中ミッションを抽出するために使う.(0: 報酬受取対象のミッションを該当しない, ※理由はクライアント側で報酬権利付与中のミッションに注目した時、リザルト報酬配列を取得できなくて更新不可能になるから.)
      /// </summary>
      public int   is_reward;
   }

   /// <summary>
   /// ミッション報酬受取リクエスト
   /// </summary>
   public class MissionRewardSendData
   {
      /// <summary>
      /// ミッションIDの配列.
      /// </summary>
      public int[]   missionids;
   }

   /// <summary>
   /// チュートリアル進捗報告
   /// </summary>
   public class TutorialProgressSendData
   {
      /// <summary>
      /// 進捗したステップのstepid
      /// </summary>
      public sbyte   stepid;
      /// <summary>
      /// 遊んでいる端末がモバイルならばモデル名
      /// </summary>
      public string   model;
   }
}

/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// プレゼント
   /// </summary>
   public class PresentBoxShowReceiveData
   {
      /// <summary>
      /// プレゼント配列
      /// </summary>
      public PresentBoxInfo[]   presents;
      /// <summary>
      /// 受取済みプレゼントの履歴配列. 受取したプレゼント配列はプレゼント配列には含まれない
      /// </summary>
      public PresentBoxInfo[]   histories;
   }

   /// <summary>
   /// プレゼント受取
   /// </summary>
   public class PresentBoxRecvReceiveData
   {
      /// <summary>
      /// 獲得した報酬情報
      /// </summary>
      public ResultRewardInfo[]   result_rewards;
      /// <summary>
      /// カードの獲得によりカードレベル、カードスキルレベルが上限に達した時に退化したカードが返却される.
      /// </summary>
      public CardInfo[]   new_cards;
      /// <summary>
      /// 退化したカードが登録したことがないカードだった場合に返却されるスタックカード.
      /// </summary>
      public CardStackInfo[]   new_stack_cards;
      /// <summary>
      /// 獲得したアイテム
      /// </summary>
      public ItemInfo[]   new_items;
      /// <summary>
      /// 以下、受取処理を行なったプレゼントid一覧
      /// </summary>
      public long[]   presentid;
      /// <summary>
      /// 受取処理を試験したが、ステータスが振り込み未対応であった、プレゼント配列に該当なし、リザルト報酬受け取り条件不足でリザルト報酬の処理が1つも実行できなかった等の事情があった受取対象にしていたプレゼントid一覧.
      /// </summary>
      public long[]   failed_presentid;
      /// <summary>
      /// Starts as an empty UserInfo, so it stays non-null when the response omits it. IDs in
      /// failed_presentid were tried but not received.
      /// </summary>
      public UserInfo   user = new UserInfo();
   }

   /// <summary>
   /// プレゼント一括受取
   /// </summary>
   public class PresentBoxMultiRecvReceiveData
   {
      /// <summary>
      /// 獲得した報酬情報
      /// </summary>
      public ResultRewardInfo[]   result_rewards;
      /// <summary>
      /// カードの獲得によりカードレベル、カードスキルレベルが上限に達した時に退化したカードが返却される.
      /// </summary>
      public CardInfo[]   new_cards;
      /// <summary>
      /// 退化したカードが登録したことがないカードだった場合に返却されるスタックカード.
      /// </summary>
      public CardStackInfo[]   new_stack_cards;
      /// <summary>
      /// 獲得したアイテム
      /// </summary>
      public ItemInfo[]   new_items;
      /// <summary>
      /// 以下、受取処理を行なったプレゼントid一覧
      /// </summary>
      public long[]   presentid;
      /// <summary>
      /// 受取処理を試験したが、ステータスが振り込み未対応であった、プレゼント配列に該当なし、リザルト報酬受け取り条件不足でリザルト報酬の処理が1つも実行できなかった等の事情があった受取対象にしていたプレゼントid一覧.
      /// </summary>
      public long[]   failed_presentid;
      /// <summary>
      /// Same shape as the single-present reply. The bulk request sends no IDs, so presentid and
      /// failed_presentid are the only record of which presents were handled.
      /// </summary>
      public UserInfo   user = new UserInfo();
   }
}

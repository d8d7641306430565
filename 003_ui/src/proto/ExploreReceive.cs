/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// 探索開始
   /// </summary>
   public class ExploreStartReceiveData
   {
      /// <summary>
      /// 現在のアクションPoint
      /// </summary>
      public int   ap;
      /// <summary>
      /// アクションPoint上限
      /// </summary>
      public int   ap_max;
      /// <summary>
      /// 次のAPが加算されるまでの時間
      /// </summary>
      public int   ap_next_sec;
      /// <summary>
      /// アーサーの種類(0:光,1:影)
      /// </summary>
      public sbyte   arthur_type;
      /// <summary>
      /// リーダーカードID. 0:リーダーなし
      /// </summary>
      public int   leader_cardid;
      /// <summary>
      /// stage_rarity*100+event_rarity
      /// 戦場レアリティ
      /// </summary>
      public int   floor_rarity;
      /// <summary>
      /// 戦場情報
      /// </summary>
      public ExploreStageInfo   stage = new ExploreStageInfo();
      /// <summary>
      /// 戦場でパーティ編成している他プレイヤーのアバターデータ. 言語対応.
      /// </summary>
      public AvatarInfo   avatar = new AvatarInfo();
      /// <summary>
      /// 発生したイベント配列.
      /// </summary>
      public ExploreEventInfo[]   events;
   }

   /// <summary>
   /// 探索終了
   /// </summary>
   public class ExploreEndReceiveData
   {
      /// <summary>
      /// 獲得したリザルト報酬
      /// </summary>
      public ResultRewardInfo[]   result_rewards;
      /// <summary>
      /// type:card_num, 報酬デッキカードの最終状態
      /// </summary>
      public CardInfo[]   deck_cards;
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
      /// リザルト報酬が全て受取済みならば1を返す
      /// </summary>
      public sbyte   is_result_reward_in_present_box;
      /// <summary>
      /// 探索終了時点で達成しているクリア条件一覧
      /// </summary>
      public UnlockNotificationInfo[]   unlock_notice;
      /// <summary>
      /// ユーザ情報
      /// </summary>
      public UserInfo   user = new UserInfo();
   }
}

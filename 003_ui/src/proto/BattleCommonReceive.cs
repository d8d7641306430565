/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// ささやき戦場、クエスト戦場、迷宮戦場、ボス戦場の戦場一覧取得
   /// </summary>
   public class StoryMainShowReceiveData
   {
      /// <summary>
      /// ストーリー戦場配列
      /// </summary>
      public StoryMainSectionInfo[]   sections;
   }

   /// <summary>
   /// ストーリー戦場開始リクエスト
   /// </summary>
   public class StoryMainStartReceiveData
   {
      /// <summary>
      /// 開始時のHP
      /// </summary>
      public int   hp;
      /// <summary>
      /// HP上限
      /// </summary>
      public int   hp_max;
      /// <summary>
      /// 初期コスト
      /// </summary>
      public int   cost_initial;
      /// <summary>
      /// 乱数シード的なヤツ
      /// </summary>
      public int   seed;
   }

   /// <summary>
   /// メインストーリー戦場終了リクエスト
   /// </summary>
   public class StoryMainEndReceiveData
   {
      /// <summary>
      /// 初クリア報酬
      /// </summary>
      public ResultRewardInfo[]   clear_rewards;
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
      /// 初クリア報酬がプレゼント箱に格納されていれば1
      /// </summary>
      public sbyte   is_clear_reward_in_present_box;
      /// <summary>
      /// 戦場終了時点で達成しているクリア条件一覧
      /// </summary>
      public UnlockNotificationInfo[]   unlock_notice;
      /// <summary>
      /// ユーザ情報
      /// </summary>
      public UserInfo   user = new UserInfo();
   }

   /// <summary>
   /// ささやき戦場、クエスト戦場、迷宮戦場、ボス戦場の戦場一覧取得
   /// </summary>
   public class StorySubShowReceiveData
   {
      /// <summary>
      /// サブストーリー戦場タイプ配列
      /// </summary>
      public StorySubTypeInfo[]   types;
   }

   /// <summary>
   /// ストーリー戦場開始リクエスト
   /// </summary>
   public class StorySubStartReceiveData
   {
      /// <summary>
      /// 開始時のHP
      /// </summary>
      public int   hp;
      /// <summary>
      /// HP上限
      /// </summary>
      public int   hp_max;
      /// <summary>
      /// 初期コスト
      /// </summary>
      public int   cost_initial;
      /// <summary>
      /// 乱数シード的なヤツ
      /// </summary>
      public int   seed;
   }

   /// <summary>
   /// サブストーリー戦場終了リクエスト
   /// </summary>
   public class StorySubEndReceiveData
   {
      /// <summary>
      /// 初クリア報酬
      /// </summary>
      public ResultRewardInfo[]   clear_rewards;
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
      /// 初クリア報酬がプレゼント箱に格納されていれば1
      /// </summary>
      public sbyte   is_clear_reward_in_present_box;
      /// <summary>
      /// クエスト戦場終了時点で達成しているクリア条件一覧
      /// </summary>
      public UnlockNotificationInfo[]   unlock_notice;
      /// <summary>
      /// ユーザ情報
      /// </summary>
      public UserInfo   user = new UserInfo();
   }
}

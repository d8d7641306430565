/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// アイテム一覧取得
   /// </summary>
   public class ItemShowReceiveData
   {
      /// <summary>
      /// type:itemid
      /// アイテム一覧
      /// </summary>
      public ItemInfo[]   items;
   }

   /// <summary>
   /// アイテム使用
   /// </summary>
   public class ItemUseReceiveData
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
      /// 現在のBP
      /// </summary>
      public int   bp;
      /// <summary>
      /// BP上限
      /// </summary>
      public int   bp_max;
      /// <summary>
      /// 次のBPが加算されるまでの時間
      /// </summary>
      public int   bp_next_sec;
      /// <summary>
      /// Starts as an empty ItemInfo, so it stays non-null when the response leaves out the key.
      /// </summary>
      public ItemInfo   item = new ItemInfo();
   }

   /// <summary>
   /// アイテム交換
   /// </summary>
   public class ItemExchangeReceiveData
   {
      /// <summary>
      /// type:*:reward情報:member1:member2:member3
      /// 交換ショップリザルト報酬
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
      /// アイテム交換リザルト報酬が全て受取済みならば1を返す
      /// </summary>
      public sbyte   is_reward_in_present_box;
      /// <summary>
      /// user and use_item both start as empty instances, so callers can read them without a null
      /// check even when the server omits them.
      /// </summary>
      public UserInfo   user = new UserInfo();
      /// <summary>
      /// Named use_item, not item as in the use reply. The JSON key follows the field name.
      /// </summary>
      public ItemInfo   use_item = new ItemInfo();
   }
}

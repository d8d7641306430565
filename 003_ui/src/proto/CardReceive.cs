/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// Array fields have no initializer, so any key missing from the response leaves them null
   /// rather than empty. Check them before iterating.
   /// </summary>
   public class CardShowReceiveData
   {
      /// <summary>
      /// mycards:group_id:*cardid:*uniqid
      /// カード配列.
      /// </summary>
      public CardInfo[]   cards;
      /// <summary>
      /// 複数の同じスタックしているカード配列.
      /// </summary>
      public CardStackInfo[]   stack_cards;
      /// <summary>
      /// デッキ配列.
      /// </summary>
      public DeckInfo[]   decks;
   }

   /// <summary>
   /// Same fields as CardShowReceiveData, plus avatars.
   /// </summary>
   public class CardShow2ReceiveData
   {
      /// <summary>
      /// mycards:group_id:*cardid:*uniqid
      /// カード配列.
      /// </summary>
      public CardInfo[]   cards;
      /// <summary>
      /// 複数の同じスタックしているカード配列.
      /// </summary>
      public CardStackInfo[]   stack_cards;
      /// <summary>
      /// デッキ配列.
      /// </summary>
      public DeckInfo[]   decks;
      /// <summary>
      /// アバター配列.
      /// </summary>
      public AvatarInfo[]   avatars;
   }

   /// <summary>
   /// base_card starts as an empty CardInfo, so it stays non-null when the response leaves the key
   /// out.
   /// </summary>
   public class CardFusionReceiveData
   {
      /// <summary>
      /// 所持しているゴールドの数
      /// </summary>
      public int   gold;
      /// <summary>
      /// card_id:card_num
      /// カード数.
      /// </summary>
      public int   card_num;
      /// <summary>
      /// デッキ配列.
      /// </summary>
      public DeckInfo[]   decks;
      /// <summary>
      /// 強化成功タイプ. 0:通常, 1:大成功
      /// </summary>
      public int   success_type;
      /// <summary>
      /// スタック解除したカード.
      /// </summary>
      public CardInfo   base_card = new CardInfo();
   }

   /// <summary>
   /// Same shape as the fusion reply, with reward in place of success_type.
   /// </summary>
   public class CardEvolutionReceiveData
   {
      /// <summary>
      /// 所持しているゴールドの数
      /// </summary>
      public int   gold;
      /// <summary>
      /// card_id:card_num
      /// カード数.
      /// </summary>
      public int   card_num;
      /// <summary>
      /// デッキ配列.
      /// </summary>
      public DeckInfo[]   decks;
      /// <summary>
      /// スタック解除したカード.
      /// </summary>
      public CardInfo   base_card = new CardInfo();
      /// <summary>
      /// 進化結果の報酬.
      /// </summary>
      public ResultRewardInfo   reward = new ResultRewardInfo();
   }

   /// <summary>
   /// Reports the gold gained in get_gold, not the gold total that the fusion and evolution replies
   /// return.
   /// </summary>
   public class CardSellReceiveData
   {
      /// <summary>
      /// card_id:card_num
      /// カード数.
      /// </summary>
      public int   card_num;
      /// <summary>
      /// 獲得したゴールド数.
      /// </summary>
      public int   get_gold;
      /// <summary>
      /// デッキ配列.
      /// </summary>
      public DeckInfo[]   decks;
   }

   public class CardLockReceiveData
   {
   }

   public class CardUnlockReceiveData
   {
   }

   public class CardCollectionShowReceiveData
   {
      /// <summary>
      /// 所持しているカードのページデータ
      /// </summary>
      public CardCollectionPageInfo[]   pages;
      /// <summary>
      /// 発見済みカードの合計(最大25枚/1ページ)
      /// </summary>
      public int   find_card_num;
      /// <summary>
      /// 全体のカード数
      /// </summary>
      public int   find_card_max;
   }

   /// <summary>
   /// Returns cards and decks but no stack_cards, unlike the show replies.
   /// </summary>
   public class CardDeckSetReceiveData
   {
      /// <summary>
      /// mycards:group_id:*cardid:*uniqid
      /// カード配列.
      /// </summary>
      public CardInfo[]   cards;
      /// <summary>
      /// デッキ配列.
      /// </summary>
      public DeckInfo[]   decks;
   }
}

/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// ガチャ一覧表示
   /// </summary>
   public class GachaShowReceiveData
   {
      /// <summary>
      /// ガチャ一覧
      /// </summary>
      public GachaInfo[]   gacha_list;
      /// <summary>
      /// バナー一覧
      /// </summary>
      public HomeBannerInfo[]   banners;
   }

   /// <summary>
   /// ガチャを引く
   /// </summary>
   public class GachaPlayReceiveData
   {
      /// <summary>
      /// 排出率. 理由. 0:通常排出, 1:一時排出上昇, 2:天井
      /// </summary>
      public sbyte[]   expectancy;
      /// <summary>
      /// type:uniqid, 獲得したカード.
      /// </summary>
      public CardInfo[]   cards;
      /// <summary>
      /// カードが上限に達したために退化したカードが分解された時、次に登録したことにないカードだた場合スタックカードが返却される.
      /// </summary>
      public CardStackInfo[]   stack_cards;
      /// <summary>
      /// ガチャ情報配列
      /// </summary>
      public GachaInfo[]   gacha_list;
      /// <summary>
      /// ガチャ直接受取特典報酬
      /// </summary>
      public RewardInfo[]   gift_direct;
      /// <summary>
      /// ガチャプレゼント箱受取特典報酬
      /// </summary>
      public RewardInfo[]   gift_present;
      /// <summary>
      /// 1行1報酬(カード除く)
      /// </summary>
      public ResultRewardInfo[]   rewards;
      /// <summary>
      /// type:*:member1:member2:member3. プレゼント箱に入ったガチャリザルト報酬配列(カード除く)
      /// </summary>
      public ResultRewardInfo[]   present_box_cards;
      /// <summary>
      /// ガチャで獲得した報酬がプレゼント箱に格納されていれば1.
      /// </summary>
      public sbyte   is_reward_in_present_box;
      /// <summary>
      /// ガチャで獲得したお金を含んだプレイヤーの所持金.
      /// </summary>
      public UserInfo   user = new UserInfo();
      /// <summary>
      /// This field has no doc, but its name must still match the response key. The initializer
      /// keeps it non-null if that key is absent.
      /// </summary>
      public ItemInfo   item = new ItemInfo();
   }

   /// <summary>
   /// ガチャ上限リセット
   /// </summary>
   public class GachaBoxResetReceiveData
   {
      /// <summary>
      /// Initialized, so it stays non-null when the reply leaves the key out.
      /// </summary>
      public GachaInfo   gacha = new GachaInfo();
   }
}

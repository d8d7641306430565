/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// 売り場表示
   /// </summary>
   public class GalbeliaPurchaseProductShowReceiveData
   {
      /// <summary>
      /// 商品リスト(売り場に出ていないものは返却されない)
      /// </summary>
      public PurchaseProductGalbeliaInfo[]   products;
      /// <summary>
      /// 購入ステータスがまだ購入前のマーケット商品配列
      /// </summary>
      public string[]   uncommited_product_ids;
      /// <summary>
      /// 獲得した報酬
      /// </summary>
      public RewardInfo[]   reward;
      /// <summary>
      /// 次に返送に加算するマーケットコイン数
      /// </summary>
      public int   galbelia_coin;
      /// <summary>
      /// プレイヤーの保持しているコイン数(通常)
      /// </summary>
      public int   coin;
      /// <summary>
      /// プレイヤーの保持しているコイン数(無料)
      /// </summary>
      public int   coin_free;
      /// <summary>
      /// 月額制アイテム[プレミアムカード]により設定されている購入上限額.(会員属性データに保管されている上限設定値のみでは処理できないため)
      /// </summary>
      public int   limit_currency;
      /// <summary>
      /// オプショナル. 初回購入ボーナスの対象か判定. ボーナス対象ならばボーナスの有効期限(unixtime)、ボーナス対象外ならば0.
      /// </summary>
      public int   bonus_end_time;
      /// <summary>
      /// 月額制ショップ
      /// </summary>
      public MonthryPurchaseInfo   monthry_purchase = new MonthryPurchaseInfo();
   }

   /// <summary>
   /// 購入完了通知
   /// </summary>
   public class GalbeliaPurchaseProductCompleteReceiveData
   {
      /// <summary>
      /// 獲得した報酬
      /// </summary>
      public RewardInfo[]   reward;
      /// <summary>
      /// 次に返送に加算するマーケットコイン数
      /// </summary>
      public int   galbelia_coin;
      /// <summary>
      /// プレイヤーの保持しているコイン数(通常)
      /// </summary>
      public int   coin;
      /// <summary>
      /// プレイヤーの保持しているコイン数(無料)
      /// </summary>
      public int   coin_free;
      /// <summary>
      /// 月額制アイテム[プレミアムカード]により設定されている購入上限額.(会員属性データに保管されている上限設定値のみでは処理できないため)
      /// </summary>
      public int   limit_currency;
      /// <summary>
      /// オプショナル. 初回購入ボーナスの対象か判定. ボーナス対象ならばボーナスの有効期限(unixtime)、ボーナス対象外ならば0.
      /// </summary>
      public int   bonus_end_time;
      /// <summary>
      /// 月額制ショップ
      /// </summary>
      public MonthryPurchaseInfo   monthry_purchase = new MonthryPurchaseInfo();
   }
}

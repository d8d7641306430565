/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// 購入既知情報取得
   /// </summary>
   public class PurchaseCheckReceiveData
   {
      /// <summary>
      /// 月額制アイテムにより設定されている購入上限額.(会員属性データに保管されている上限設定値のみでは処理できないため)
      /// </summary>
      public int   limit_currency;
      /// <summary>
      /// この端末で初めて購入する場合は1, 購入歴がある端末ならば0を返す.
      /// </summary>
      public sbyte   is_bonus;
      /// <summary>
      /// オプショナル. ボーナス購入の期限. is_bonus:0の時は0を返す.
      /// </summary>
      public int   bonus_end_time;
      /// <summary>
      /// 月額制ショップ
      /// </summary>
      public MonthryPurchaseInfo   monthry_purchase = new MonthryPurchaseInfo();
   }

   /// <summary>
   /// 商材一覧取得
   /// </summary>
   public class AppStorePurchaseProductShowReceiveData
   {
      /// <summary>
      /// 商品リスト(売り場に出ていないものは返却されない)
      /// </summary>
      public PurchaseProductInfo[]   products;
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
   public class AppStorePurchaseProductCompleteReceiveData
   {
      /// <summary>
      /// 獲得したアイテム情報
      /// </summary>
      public RewardInfo[]   reward;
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
   /// 商材一覧取得
   /// </summary>
   public class GooglePlayPurchaseProductShowReceiveData
   {
      /// <summary>
      /// 商品リスト(売り場に出ていないものは返却されない)
      /// </summary>
      public PurchaseProductInfo[]   products;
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
   public class GooglePlayPurchaseProductCompleteReceiveData
   {
      /// <summary>
      /// 獲得したアイテム情報
      /// </summary>
      public RewardInfo[]   reward;
      /// <summary>
      /// プレイヤーの保持しているコイン数(通常)
      /// </summary>
      public int   coin;
      /// <summary>
      /// プレイヤーの保持しているコイン数(無料)
      /// </summary>
      public int   coin_free;
      /// <summary>
      /// UUID. コンシューマブル商材の場合返却. 商材情報にtoken付与対象かを含むので、それを参照して返すものを決めている.
      /// </summary>
      public string[]   token;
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
   /// 商品購入復元通知
   /// </summary>
   public class GooglePlayPurchaseProductRestoreReceiveData
   {
      /// <summary>
      /// 獲得したアイテム情報
      /// </summary>
      public RewardInfo[]   reward;
      /// <summary>
      /// プレイヤーの保持しているコイン数(通常)
      /// </summary>
      public int   coin;
      /// <summary>
      /// プレイヤーの保持しているコイン数(無料)
      /// </summary>
      public int   coin_free;
      /// <summary>
      /// 0:正規購入処理済み, 1:消費漏れがあったと認識し、正規な項目発行処理を成功させてから消費アイテムを消費させた, 2:消費漏れがあったと認識し、正規な項目発行処理を失敗したから消費アイテムを消費させた
      /// </summary>
      public int[]   res_code;
      /// <summary>
      /// UUID. コンシューマブル商材の場合返却. 商材情報にtoken付与対象かを含むので、それを参照して返すものを決めている.
      /// </summary>
      public string[]   token;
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
   /// コイン消費
   /// </summary>
   public class CoinUseReceiveData
   {
      /// <summary>
      /// 消費したコインの種類 1 = 通常, 2 = 無料
      /// </summary>
      public int   type;
      /// <summary>
      /// ユーザ情報
      /// </summary>
      public UserInfo   user = new UserInfo();
   }

   /// <summary>
   /// 生年月日入力リクエスト
   /// </summary>
   public class PurchaseLimitSetBirthDateReceiveData
   {
      /// <summary>
      /// 月額制ショップ
      /// </summary>
      public MonthryPurchaseInfo   monthry_purchase = new MonthryPurchaseInfo();
   }
}

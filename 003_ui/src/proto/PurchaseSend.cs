/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// 購入既知情報取得
   /// </summary>
   public class PurchaseCheckSendData
   {
   }

   /// <summary>
   /// 商材一覧取得
   /// </summary>
   public class AppStorePurchaseProductShowSendData
   {
   }

   /// <summary>
   /// 購入完了通知
   /// </summary>
   public class AppStorePurchaseProductCompleteSendData
   {
      /// <summary>
      /// 購入したい商品id値. コインも含む.
      /// </summary>
      public int   price;
      /// <summary>
      /// AppStoreから送られてくるAPI呼び出し情報
      /// </summary>
      public AppStorePurchaseBillInfo   bill = new AppStorePurchaseBillInfo();
   }

   /// <summary>
   /// 商材一覧取得
   /// </summary>
   public class GooglePlayPurchaseProductShowSendData
   {
   }

   /// <summary>
   /// 購入完了通知
   /// </summary>
   public class GooglePlayPurchaseProductCompleteSendData
   {
      /// <summary>
      /// 購入したい商品id値. コインも含む.
      /// </summary>
      public int   price;
      /// <summary>
      /// GooglePlayから送られてくるAPI呼び出し情報(消費商品ならば消費API呼び出し情報)
      /// </summary>
      public GooglePlayPurchaseBillInfo   bill = new GooglePlayPurchaseBillInfo();
   }

   /// <summary>
   /// 商品購入復元通知
   /// </summary>
   public class GooglePlayPurchaseProductRestoreSendData
   {
      /// <summary>
      /// GooglePlayから送られてくるAPI呼び出し情報(非消費商品ならば所持情報取得済み内容を、消費商品ならば未消費キューにある商品配列を返却)
      /// </summary>
      public GooglePlayPurchaseBillInfo[]   bill;
      /// <summary>
      /// 課金トランザクションを突破したが、必要コイン処理を失敗して現在失敗扱いになっている消費アイテムの原価.
      /// </summary>
      public int[]   price;
   }

   /// <summary>
   /// コイン消費
   /// </summary>
   public class CoinUseSendData
   {
      /// <summary>
      /// 消費するコインの種類 1 = 通常, 2 = 無料
      /// </summary>
      public int   type;
   }

   /// <summary>
   /// 生年月日入力リクエスト
   /// </summary>
   public class PurchaseLimitSetBirthDateSendData
   {
      /// <summary>
      /// 生まれた年
      /// </summary>
      public short   year;
      /// <summary>
      /// 生まれた月(1～12)
      /// </summary>
      public sbyte   month;
   }
}

/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// 売り場表示
   /// </summary>
   public class GalbeliaPurchaseProductShowSendData
   {
      /// <summary>
      /// 端末のsite_session_id
      /// </summary>
      public string   sitesessionid;
      /// <summary>
      /// 端末が持っている購入ハッシュ値
      /// </summary>
      public string   purchase_hash;
   }

   /// <summary>
   /// 購入完了通知
   /// </summary>
   public class GalbeliaPurchaseProductCompleteSendData
   {
      /// <summary>
      /// 端末のsite_session_id
      /// </summary>
      public string   sitesessionid;
      /// <summary>
      /// 端末が持っている購入ハッシュ値
      /// </summary>
      public string   purchase_hash;
      /// <summary>
      /// 購入完了した商品ID値. 購入ステータスとして変更する(完了した後にペイロードを返却する必要があるらしいので).
      /// </summary>
      public string   product_id;
   }
}

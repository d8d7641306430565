namespace proto
{
    /// <summary>
    ///  商品情報
    /// </summary>
    public class PurchaseProductInfo
    {
        /// <summary>
        /// アプリ内課金ID
        /// </summary>
        public string productid;
        /// <summary>
        /// アプリ内課金名
        /// </summary>
        public string product_name;
        /// <summary>
        /// 課金種別（浮草のみ）
        /// </summary>
        public int service_type;
        /// <summary>
        /// 商品種別（浮草のみ）
        /// </summary>
        public int product_type;
        /// <summary>
        /// 商品ID(プロテクト用などに使用）（浮草のみ）
        /// </summary>
        public int product_type_id;
        /// <summary>
        /// 商品付与数（浮草のみ）
        /// </summary>
        public int product_type_num;
        /// <summary>
        /// おまけ商品種別（浮草のみ）
        /// </summary>
        public int free_product_type;
        /// <summary>
        /// おまけ商品数（浮草のみ）
        /// </summary>
        public int free_product_type_num;
        /// <summary>
        /// 商品価格（浮草のみ）
        /// </summary>
        public int product_price;
        /// <summary>
        /// 商品価格（文字表示）（浮草のみ）
        /// </summary>
        public string product_formatted_price;
        /// <summary>
        /// 通貨コード（浮草のみ）
        /// </summary>
        public int currency_code;
    }

    /// <summary>
    /// product_base is pre-allocated. The name and price at the top level are the values returned
    /// by the external service.
    /// </summary>
    public class PurchaseProductGalbeliaInfo
    {
        /// <summary>
        ///  SQEXから返される商品名
        /// </summary>
        public string product_name;   
        /// <summary>
        /// SQEXから返される価格
        /// </summary>
        public int price;             
        /// <summary>
        /// SQEXから返される商品情報
        /// </summary>
        public PurchaseProductInfo product_base = new PurchaseProductInfo();
    }

    /// <summary>
    /// App Store課金情報（一回分）
    /// </summary>
    public class AppStorePurchaseBillInfo
    {
        /// <summary>
        ///  アプリ内課金ID（iTunesに登録しているID)
        /// </summary>
        public string productid;
        /// <summary>
        /// 課金トランザクションID
        /// </summary>
        public string transactionid;
        /// <summary>
        ///  レシート情報(Base64エンコード）
        /// </summary>
        public string receipt;
    }

    /// <summary>
    /// App Storeから返されるレシート
    /// </summary>
    public class AppStorePurchaseReceipt
    {
        /// <summary>
        /// Every receipt field, including quantity and the millisecond dates, is a string and has
        /// to be parsed before any arithmetic.
        /// </summary>
        public string quantity;
        public string product_id;
        public string transaction_id;
        public string purchase_date;
        public string purchase_date_ms;
        public string original_transaction_id;
        public string original_purchase_date;
        public string original_purchase_date_ms;
        public string app_item_id;
        public string version_external_identifier;
        public string bid;
        public string bvrs;
    }

    /// <summary>
    /// App Store レシート検査
    /// </summary>
    public class AppStorePurchaseReceiptVerify
    {
        /// <summary>
        ///  アプリ内課金検査有効機フラグ
        /// </summary>
        public int status;
        /// <summary>
        /// App Store受領結果
        /// </summary>
        public AppStorePurchaseReceipt receipt = new AppStorePurchaseReceipt();
    }

    /// <summary>
    /// Google Play課金情報（一回分）
    /// </summary>
    public class GooglePlayPurchaseBillInfo
    {
        /// <summary>
        ///  署名（Google Playから受け取った文字列をそのまま送信する）
        /// </summary>
        public string signature;
        /// <summary>
        /// レシート（Google Playから受け取った文字列をそのまま送信する）
        /// </summary>
        public string receipt;
    }

    /// <summary>
    /// Google Play レシート
    /// </summary>
    public class GooglePlayPurchaseReceipt
    {
        /// <summary>
        /// オーダーID
        /// </summary>
        public string orderId;
        /// <summary>
        /// パッケージ名
        /// </summary>
        public string packageName;
        /// <summary>
        /// プロダクトID
        /// </summary>
        public string productId;
        /// <summary>
        /// 購入時間（この時間以降の課金のみ　初回は購入時間は無い）
        /// </summary>
        public long purchaseTime;
        /// <summary>
        /// 購入時間＝０固定
        /// </summary>
        public int purchaseState;    
        /// <summary>
        /// デベロッパーペイロード
        /// </summary>
        public string developerPayload;
        /// <summary>
        /// トークン
        /// </summary>
        public string purchaseToken;
    }

    /// <summary>
    /// 月初課金情報
    /// </summary>
    public class MonthryPurchaseInfo
    {
        /// <summary>
        ///  onthレロベント上で最も抽選回数が大きいガチャの通常抽選回数
        /// </summary>
        public int now_currency;
        /// <summary>
        /// マスタで設定されたガチャの通常抽選回数
        /// </summary>
        public int max_currency;
    }

    /// <summary>
    /// Common result envelope. errcode sits alongside result and the message rmes.
    /// </summary>
    public class GalbeliaCommonResult
    {
        public int result;
        public string rmes;
        public int errcode;        
    }

    public class GalbeliaGetCSIDFromSession
    {
        public int result;
        public int status;
        public int csid;
        public int mbr;
        public int isstop;
    }
    
    public class GalbeliaGetUserPointCSID
    {
        public int result;
        public int hpoint;        
    }
    
    public class GalbeliaChkTransaction
    {
        public int result;
        public int status;
        /// <summary>
        /// tranid is a long to match the other transaction records. receiptid and productid are
        /// strings.
        /// </summary>
        public long tranid;
        public string receiptid;
        public string productid;
        public string buydate;
        /// <summary>
        /// cnt is a string and needs parsing before it is used as a count.
        /// </summary>
        public string cnt;
    }

    public class GalbeliaStartTransaction
    {
        public int result;   
        public int status;
        public long tranid;
    }
    
    public class GalbeliaEndTransaction
    {
        public int result;
    }
    
    /// <summary>
    /// buystatus is reported separately from result, so both need checking.
    /// </summary>
    public class GalbeliaUsePointPruductId
    {
        public int result;
        public int buystatus;
        public string receiptid; 
        public string buydate;         
    }

}

namespace proto
{
    #region People API
    /// <summary>
    /// ブリッジ専用人情報
    /// </summary>
    public class BridgePeopleInfo
    {
        /// <summary>
        /// ブリッジ内部でのユーザハッシュ
        /// </summary>
        public int nativeUserId;
        /// <summary>
        /// ゲームID
        /// </summary>
        public int gameId;
        /// <summary>
        /// 端末種別
        /// </summary>
        public int deviceType;
        /// <summary>
        /// 紹介者のネイティブユーザID
        /// </summary>
        public int inviteNativeUserId;
        /// <summary>
        /// APPLEプッシュ通知 端末識別ID
        /// </summary>
        public string iosDeviceToken;
        /// <summary>
        /// ANDROIDプッシュ通知 端末識別ID
        /// </summary>
        public string androidRegistrationId;

        /// <summary>
        /// Separate from tagName, which holds the game's tag.
        /// </summary>
        public string nativeTagName;

        // ---- COMMON 情報 ----
        /// <summary>
        /// ゲームユーザID
        /// </summary>
        public int userId;
        /// <summary>
        /// ゲームユーザネーム
        /// </summary>
        public string nickName;
        /// <summary>
        /// ゲームのタグ名 ( 4桁の数字と区切りの - の文字列で設定される値 例.1234-5678 )
        /// </summary>
        public string tagName;
        /// <summary>
        /// 性別
        /// </summary>
        public int sex;
        /// <summary>
        /// ユーザ画像URL
        /// </summary>
        public string thumbnailUrl;
        /// <summary>
        /// ひと言
        /// </summary>
        public string introduction;

        /// <summary>
        /// int channel value.
        /// </summary>
        public int channel;     // チャンネル
    }
    #endregion

    #region logger api
    /// <summary>
    /// コイン購入ログ情報
    /// </summary>
    public class BridgeLoggerCoinDepositInfo
    {
        /// <summary>
        /// 増減コイン数
        /// </summary>
        public int coin;

        /// <summary>
        /// 増減した要因
        /// </summary>
        public string depositName;

        /// <summary>
        /// 増減した結果
        /// </summary>
        public int depositType;

        /// <summary>
        /// 支払いした手段
        /// </summary>
        public int paymentType;

        /// <summary>
        /// IP
        /// </summary>
        public string createIpAddress;

        /// <summary>
        /// 発生時刻
        /// </summary>
        public string createAt;
    }
    /// <summary>
    /// コイン消費ログ情報
    /// </summary>
    public class BridgeLoggerCoinPaymentInfo
    {
        /// <summary>
        /// 減コイン数
        /// </summary>
        public int coin;

        /// <summary>
        /// 減した要因
        /// </summary>
        public string paymentName;

        /// <summary>
        /// 増減した結果
        /// </summary>
        public int depositType;

        /// <summary>
        /// 支払いした手段
        /// </summary>
        public int paymentType;

        /// <summary>
        /// IP
        /// </summary>
        public string createIpAddress;

        /// <summary>
        /// 発生時刻
        /// </summary>
        public string createAt;
    }


    #endregion
}

namespace proto
{
    /// <summary>
    /// ユーザープロフィール
    /// </summary>
    public class UserProfile
    {
        /// <summary>
        ///  ユーザーハッシュ
        /// </summary>
        public string id;
        /// <summary>
        /// ユーザーニックネーム
        /// </summary>
        public string nickname;

        /// <summary>
        /// Platform profile strings passed through as received.
        /// </summary>
        public string region;
        public string subregion;
        public string userType;

        public string userHash;
        public string userGrade; 
    }

    /// <summary>
    /// ユーザープロフィールレスポンス
    /// </summary>
    public class UserProfileResponse
    {
        public UserProfile entry = new UserProfile();
    }
    /// <summary>
    /// フレンド一覧
    /// </summary>
    public class FriendProfile
    {
        /// <summary>
        ///  ユーザーハッシュ
        /// </summary>
        public string id; 
        /// <summary>
        /// ユーザーニックネーム
        /// </summary>
        public string nickname;
        /// <summary>
        /// サムネールURL
        /// </summary>
        public string thumbnailUrl; 
    }

    public class OpenSocialFriendListResponse
    {
        public FriendProfile[] entry;
        /// <summary>
        /// Paging values arrive as strings, so parse them before doing arithmetic.
        /// </summary>
        public string startIndex;
        public string totalResults;
        public string itemsPerPage;
    }

    /// <summary>
    /// フレンド一覧レスポンス
    /// </summary>
    public class FriendProfileResponse
    {
        public FriendProfile[] entry;
        public string startIndex;
        public string totalResults;
        public string itemsPerPage;

    }

    // OpenSocialPayment
    /// <summary>
    /// アイテム
    /// </summary>
    public class OpenSocialPaymentItem
    {
        /// <summary>
        /// 課金ＩＤ
        /// </summary>
        public string itemId;
        /// <summary>
        /// 課金ＩＤ名
        /// </summary>
        public string itemName;
        /// <summary>
        /// 価格 ※常に0
        /// </summary>
        public int unitPrice;
        /// <summary>
        /// 購入数
        /// </summary>
        public int quantity;
    }
    /// <summary>
    /// 課金確認Object
    /// </summary>
    public class OpenSocialPayment
    {
        /// <summary>
        /// 購入ID
        /// </summary>
        public string paymentId;
        /// <summary>
        /// 状態
        /// </summary>
        public string status;
        /// <summary>
        /// SNSプラットフォーム
        /// </summary>
        public string platform;
        /// <summary>
        /// アイテム
        /// </summary>
        public OpenSocialPaymentItem paymentItems = new OpenSocialPaymentItem();
    }

    /// <summary>
    /// 課金確認レスポンス
    /// </summary>
    public class OpenSocialPaymentResponse
    {
        /// <summary>
        /// 課金確認Object
        /// </summary>
        public OpenSocialPayment[] entry;
    }

    public class OpenSocialUrl
    {
        public string value;
    }

    /// <summary>
    /// Empty by design. An array of these serializes as empty entries.
    /// </summary>
    public class OpenSocialAttr
    {
    }

    public class OpenSocialMessageSend
    {
        public string title;
        public string body;
        /// <summary>
        /// Recipient ids. The array must be assigned before sending.
        /// </summary>
        public string[] recipients; // 受信者一覧
        public OpenSocialUrl[] urls;
        public OpenSocialAttr[] attrs;
    }

    public class OpenSocialInspectionMessage
    {
        public string textId;
        public string appId;
        public string authorId;
        public string ownerId;
        public string data;
        public string status;
    }

    public class OpenSocialInspectionMessageResponse
    {
        public OpenSocialInspectionMessage[] entry;
    }

    /// <summary>
    /// 無視リスト情報
    /// </summary>
    public class OpenSocialIgnore
    {
        /// <summary>
        ///  ユーザーハッシュ
        /// </summary>
        public string id;
        /// <summary>
        /// ID固定
        /// </summary>
        public string ignorelistId; 
    }


    /// <summary>
    /// 無視リスト情報レスポンス
    /// </summary>
    public class OpenSocialIgnoreListResponse
    {
        public OpenSocialIgnore[] entry;
        public string startIndex;
        public string totalResults;
        public string itemsPerPage;
    }
    /// <summary>
    /// 無視リスト情報レスポンス（配列）
    /// </summary>
    public class OpenSocialIgnoreResponse
    {
        public OpenSocialIgnore[] entry;
    }
    /// <summary>
    /// 無視リスト情報レスポンス（配列なし）
    /// </summary>
    public class OpenSocialIgnoreResponseNone
    {
        /// <summary>
        /// entry is a plain string here, for replies with no array. OpenSocialIgnoreResponse covers
        /// the array form.
        /// </summary>
        public string entry;
    }
}

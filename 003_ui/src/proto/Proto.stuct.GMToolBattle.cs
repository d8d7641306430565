/*
 * Records for presents, push settings, GMTool login bonus and campaign schedules, gacha lineup
 * rates and battle payloads. Each campaign record pairs an id and name with a
 * GMToolCampaignScheduleInfo created by its initializer, and the daily login bonus holds separate
 * normal and premium GMToolLoginBonusInfo objects. UserBattleInfo is built from a DeckBattleInfo
 * of CardBattleInfo entries plus an AvatarBattleInfo, with BattlePartnerInfo, UserBattleLogInfo
 * and the drop records beside it; BattlesvForkRequest and BattlesvForkResponse carry a room
 * request and the host, port and room that answer it.
 */
namespace proto
{
    public class PresentBoxInfo
    {
        public long presentid;
        /// <summary>
        /// add_elapsed_sec and limit_tm are uint, so neither can be negative.
        /// </summary>
        public uint add_elapsed_sec;    // 第二引数へのデータ追加が行われてから経過した秒数
        public uint limit_tm; // 有効期限
        public string comment;
        public RewardInfo reward = new RewardInfo();
    }
    public class PushOption
    {
        /// <summary>
        /// Bits combine by OR: 0x01 | 0x08 = 0x09 leaves only the special and recovery notices on.
        /// </summary>
        public int enable_flag; // 以下も全て共用。 0(0x00)は全てOFF
        /* 
            デフォルトは全て有効
            0x01: PUSH_OPTION_KIND_SPECIAL    /// /特別通知
            0x02: PUSH_OPTION_KIND_EVENT      // 開催中のイベント残せ2h切ったときの通知
            0x04: PUSH_OPTION_KIND_QUEST      // 開催中クエスト残3h切ったときの通知
            0x08: PUSH_OPTION_KIND_RECOVER    // イデア回復 AP全回復時、BP全回復時
         */
    }

    // ログインボーナス表示用情報
    public class GMToolLoginBonusInfo
    {
        public string normal_comment;
        public string premium_comment;
        public RewardInfo reward = new RewardInfo();    //プレミアム会員でない人用の報酬情報
        
    }
    public class GMToolLoginBonusDailyInfo
    {
        public int login_bonus_dailyid; // ログインボーナスマスタの ID
        public int weekday;             // 曜日(0:日曜日..., 0=0x00000000000000000000000000000001,0...0,0...0)
        public GMToolLoginBonusInfo normal = new GMToolLoginBonusInfo();  // 通常ログインボーナスの情報
        public GMToolLoginBonusInfo premium = new GMToolLoginBonusInfo(); // プレミアム会員向けログインボーナスの情報
    }

    public class GMToolLoginBonusScheduleCycleInfo
    {
        /// <summary>
        /// This cycle uses int fields, while GMToolCampaignScheduleInfo holds its cycle parts as
        /// strings.
        /// </summary>
        public int sec;     // 開催サイクル(秒)
        public int min;     // 開催サイクル(分)
        public int hour;    // 開催サイクル(時)
        public int weekday; // 曜日指定（ONになっている曜日で開催）
    }
    public class GMToolLoginBonusScheduleInfo
    {
        public int scheduleid;          // ID
        public int term_begin;          // 開始時刻（ISO8601で表現可能な時間形式)
        public int term_end;            // 終了時刻（ISO8601で表現可能な時間形式)
        public int appear_min;          // 表示終了まで（分）表示設定が終了しても開始条件達成中はシステム上有効有効
        public GMToolLoginBonusScheduleCycleInfo cycle = new GMToolLoginBonusScheduleCycleInfo(); // 開始条件
    }

    public class GMToolLoginBonusBeginnerInfo
    {
        public int login_bonus_beginnerid;  // ID
        public int term_begin;              // 開始時刻（ISO8601で表現可能な時間形式)
        public int term_end;                // 終了時刻（ISO8601で表現可能な時間形式)
        /// <summary>
        /// One GMToolLoginBonusInfo per day in order with no day number stored, so the array
        /// position is the only day marker.
        /// </summary>
        public GMToolLoginBonusInfo[] login_bonus;   // ログインボーナス報酬 一日目から順次開始日の値を登録する 二日目の情報など 日付は存在しない
    
    }

    /// <summary>
    /// Embedded as schedule, through an initializer, in each of the seven campaign records that
    /// follow.
    /// </summary>
    public class GMToolCampaignScheduleInfo
    {
        public int term_begin;          // 開始時刻（ISO8601で表現可能な時間形式)
        public int term_end;            // 終了時刻（ISO8601で表現可能な時間形式)
        public string cycle_sec;  // 開始条件：秒       条件指定
        public string cycle_min;  // 開始条件：分       条件指定
        public string cycle_hour; // 開始条件：時       条件指定
        public string cycle_weekday;    // 開始条件：曜日（ONになっている曜日で開催技) 条件指定
        public int appear_min;          // 表示終了まで（分）表示設定が終了しても開始条件達成中はシステム上有効有効
    }

    public class GMToolCampaignExploreStageScheduleInfo
    {
        public int id;       // 探索ステージID
        public string name;  // 探, 捜も指定可能 ※結局未使用のDB項目。。

        public GMToolCampaignScheduleInfo schedule = new GMToolCampaignScheduleInfo();

    }

    public class GMToolCampaignTeamBattleScheduleInfo
    {
        public int id;                  // バトルID
        public string name;             // 決戦
        public GMToolCampaignScheduleInfo schedule = new GMToolCampaignScheduleInfo();
    }

    public class GMToolCampaignTeamBattleBossGroupBonusScheduleInfo
    {
        public int id;                           // ボスレベルID
        public string name;                      // ハードモードに適用されるか、殲滅戦に適用されるか
        public int goldup_rate;
        public int expup_rate;
        public int bpcut_rate;
        public int is_drop_bonus;                 // ドロップレートアップを開始するか
        public GMToolCampaignScheduleInfo schedule = new GMToolCampaignScheduleInfo();
    }
    
    public class GMToolCampaignSyntheScheduleInfo
    {
        public int id;                  // 開催するキャンペーンの ID
        public string name;             // ドレスアップ
        public int normal_rate;
        public int big_rate;
        public int hyper_rate;
        public int skill_lvup_rate;
        public GMToolCampaignScheduleInfo schedule = new GMToolCampaignScheduleInfo();
    }

    public class GMToolCampaignShopScheduleInfo
    {
        public int id;                  // 開催するキャンペーンの ID
        public string name;             // ショップ
        public GMToolCampaignScheduleInfo schedule = new GMToolCampaignScheduleInfo();
    }

    public class GMToolCampaignGachaScheduleInfo
    {
        public int id;                  // ガチャ ID
        public string name;             // ガチャ
        public GMToolCampaignScheduleInfo schedule = new GMToolCampaignScheduleInfo();
    }

    public class GMToolCampaignSerialCodeScheduleInfo
    {
        public int id;                  // ガチャ ID
        public sbyte is_only_once;       // 初回か
        public string name;             // コード一致
        public string campaign_name;    // campaign
        public GMToolCampaignScheduleInfo schedule = new GMToolCampaignScheduleInfo();
    }
    
    public class GMToolCSVDataViewInfo
    {
        public string[] fields;
    }

    public class GMToolHomeBannerInfo
    {
        public int home_banner_type;       // バナーの種類(1: コンテンツ接続用、2:外部接続用、3<->4 自動ログインした状態でWebbrowserを開く)
        public string image_url;           // バナーのイメージ下側 URL
        public string open_url;            // バナーの押下時に開く URL (プロトコルの指定のみありえるのでその場合は何もしない) HTTP/HTTPS/SSL
        public string infomation;        // バナーの有効期限内で表示される情報 (限定アイテムスプライト名/説明文言)
        public int scheduleid;
        public int term_begin;          // バナーの開示終了時間（コンテンツ接続時間外で 開く開催終了だった場合は、開く表示自体はさせるが、起動をキャンセルする）
        public int term_end;            // バナーの開示終了時間（コンテンツ接続時間外で 開く開催終了だった場合は、開く表示自体はさせるが、起動をキャンセルする）
    }

    public class GMToolCampaignGachaLineupCardInfo
    {
        public int cardid; // 対象カードID
        /// <summary>
        /// Within the stated 0 to 9999 range, 2500 stands for a 25% chance; lv and fame are shorts.
        /// </summary>
        public int rate; // ガチャで具現化される確率(0-9999)
        public short lv;
        public short fame;
    }
    public class GMToolCampaignGachaLineupInfo
    {
        public int gachaid; // 対象ガチャID
        public int lineupid;
        public GMToolCampaignGachaLineupCardInfo[] cards;
    }

    /// <summary>
    /// Card as sent into battle: unlike CardInfo it has lv as a short and no uniqid or stats.
    /// </summary>
    public class CardBattleInfo
    {
        public int cardid;
        public short lv;
        public short[] skill_lv;
        public int love;
        public int fame;
    }
    public class DeckBattleInfo
    {
        public CardBattleInfo[] cards;
        /// <summary>
        /// An sbyte, as in DeckInfo.
        /// </summary>
        public sbyte leader_card_idx;
        public sbyte deck_rank;
    }
    public class AvatarBattleInfo
    {
        public int costumeid;   // バトル用のデータには存在しない
        /// <summary>
        /// Same int[] shape as AvatarPartsDeckInfo.avatar_partsids.
        /// </summary>
        public int[] avatar_partsids;
    }
    /// <summary>
    /// One user's battle payload: stats, continue counters, coins, and a deck and avatar created by
    /// their initializers.
    /// </summary>
    public class UserBattleInfo
    {
        public int userid;
        public string name;
        public sbyte arthur_type;
        public sbyte job_type;
        public int hp;
        public int atkp;
        public int intp;
        public int mndp;
        public int lv;
        public int clear_failed_count;  // バトル敗退後のリトライ回数
        public int not_return_count;    // 決戦1セット毎に加算され、0に戻した後の経過したセット数
        public int coin;                // 所持コイン
        public int coin_free;           // 所持フリーコイン
        public int is_unlimited_free_continue;  // 0: 通常コンティニュー、1: 無料コンティニュー->完全無料、2:無料コンティニュー->課金済み
        public int free_continue_remain;    // 無料コンティニュー残数
        public sbyte is_mydeck;   // マイデッキとして登録された状態のデッキか
        public DeckBattleInfo deck = new DeckBattleInfo();
        public AvatarBattleInfo avatar = new AvatarBattleInfo();
    }

    //パートナーズ決戦用：相手パートナー情報
    public class BattlePartnerInfo
    {
        public int userid;
        public sbyte arthur_type;       // アーサータイプ（0:乙女化ガウェイン～6:乙女化メルラン、7:マーリンベース）
        public sbyte deck_rank;         // デッキ選抜位
        public int leader_cardid;      // リーダーカードID
        public int leader_card_lv;      // リーダーカード Lv
        public int leader_card_fame;    // リーダーカード 名声
        public int nameid;             // 称号ID
        /// <summary>
        /// is_online and is_mydeck are sbyte flags; UserBattleLogInfo carries is_online as well.
        /// </summary>
        public sbyte is_online;       // オンラインステータス(0:offline, 1:online)
        public sbyte is_mydeck;   // マイデッキとして登録された状態のデッキか
        public sbyte is_first_matching; // 初回マッチングか
    }

    public class UserBattleLogInfo
    {
        public int userid;
        public int lv;
        public sbyte arthur_type;
        public sbyte job_type;
        public sbyte deck_rank;
        public sbyte is_online;
    }
    //--- バトルドロップ関連 (event/battle.txt)    
    public class DropRewardInfo
    {
        /// <summary>
        /// type picks the reward kind; card_lv, card_fame and card_skill_lv sit beside the generic
        /// num and reward_typeid.
        /// </summary>
        public int type;                // 報酬種別(1:カード、2:通常報酬、3:フレンドポイント報酬)

        public int num;                 // 個数
        public int reward_typeid;       // マスタの ID( reward_*)
        public short card_lv;
        public short card_fame;
        public short[] card_skill_lv;
    }

    /// <summary>
    /// Drops grouped under one enemy_partyid, as a DropRewardInfo array.
    /// </summary>
    public class BattleDropInfo
    {
        public int enemy_partyid;
        public DropRewardInfo[] drops;
    }
    
    //マルチクランDS用
    public class BattlesvForkRequest
    {
        public string comment;  // ソロではルームコメントが来るがマルチ用ではUNUSED
    }
    /// <summary>
    /// Answer to a fork request: the host and ushort port to connect to, and roomid as a long like
    /// TeamBattleRoomInfo.roomid.
    /// </summary>
    public class BattlesvForkResponse
    {
        public string host;
        public ushort port;
        public long roomid;
    }
}

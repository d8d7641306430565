/*
 * Plain data records for the protocol: each class is a set of public fields with no constructors,
 * and they nest so one reply can carry user, card, deck, partner, reward, gacha, exploration, team
 * battle, story, login bonus, quest, shop, mission and notification state as a single tree.
 * RewardInfo is the shared leaf that reward-bearing records embed, either directly or through
 * ResultRewardInfo. Single nested objects are created by field initializers and so start non-null,
 * while arrays and strings start null until filled. Most yes/no values are sbyte rather than bool,
 * and TeamBattleBossInfo is the only class here with methods.
 */
namespace proto
{
    /// <summary>
    /// One element of the revision array in ConnectReceiveData; each entry carries its own revision
    /// number and branches string, so a reply can list more than one.
    /// </summary>
    public class RevisionInfo
    {
        public int revision;
        public string branches;
    }

    /// <summary>
    /// Four base stats held in the UserInfo.jobs array; the same hp, atkp, intp and mndp quartet
    /// recurs on cards, partners, profiles and battle records.
    /// </summary>
    public class JobInfo
    {
        public int hp;
        public int atkp;
        public int intp;
        public int mndp;
    }

    public class UserInfo
    {
        /// <summary>
        /// userid is the int key that FriendUserInfo, PartnerInfo, RankingInfo and the battle
        /// records also carry.
        /// </summary>
        public int userid;
        public string name;
        public sbyte first_arthur_type;
        public int arthur_rank;
        public int lv;
        public int exp;
        public int now_lv_exp;     // 現在の LV　に到達するのに必要な経験値
        public int next_lv_exp;    // 次の LV　に到達するのに必要な経験値
        public int fame;
        /// <summary>
        /// leader_card_uniqid has the long type of CardInfo.uniqid and leader_cardid the int type
        /// of CardInfo.cardid, so the record names the leader card in both forms.
        /// </summary>
        public long leader_card_uniqid;
        public int leader_cardid;
        public string comment;
        public int ap;
        public int ap_max;
        public int ap_next_sec;    // AP が回復するまでの残り秒数
        public int ap_heal_sec;    // AP が 1 回復する秒数
        public int bp;
        public int bp_max;
        public int bp_next_sec;    // BP が回復するまでの残り秒数
        public int bp_heal_sec;    // BP が 1 回復する秒数
        public int card_max_extend;
        /// <summary>
        /// With card_num as the count held and card_max as the cap, 95 held against a cap of 100
        /// leaves room for 5 more.
        /// </summary>
        public int card_num;       //　現在所持数
        public int card_max;       //　所持上限
        public int card_extend_limit;
        public int friend_max;
        public int friend_max_extend;
        public int friend_extend_limit;
        /// <summary>
        /// gold, fp, coin and coin_free are separate int balances; UserBattleInfo has its own coin
        /// and coin_free fields.
        /// </summary>
        public int gold;
        public int fp;
        public int coin;
        public int coin_free;

        public sbyte enter_state; // ゲームの進捗
        public sbyte navi_type;
        public string inviteid;
        public sbyte premium_service_grade; // リワードシステムの会員ランク（0:非会員、1～4：一般会員、5～6：プレミアム会員）
        public JobInfo[] jobs;
        /// <summary>
        /// deck_max_per_arthur is an int, while DeckInfo.idx, which numbers decks, is an sbyte.
        /// </summary>
        public int deck_max_per_arthur;
        public string tag_name;

    }

    /// <summary>
    /// Carries only a costume ID; PartnerDeckInfo.avatar and PvpEnemyDeckInfo.avatars each start as
    /// a new instance of this class.
    /// </summary>
    public class AvatarInfo 
    {
        public int costumeid;
    }
    /// <summary>
    /// Arrives as elements of HomeShowReceiveData.fp_reward; each pairs a count of invited users
    /// with the friend points it yields.
    /// </summary>
    public class FPRewardInfo
    {
        public int from_user_num;  // 紹介したユーザ数
        public int get_fp;         // 取得できるフレンドポイント数
    }

    public class PassiveInfo
    {
        public int hp;
        public int atkp;
    }

    /// <summary>
    /// One owned card. uniqid is a long, the same type as DeckInfo.card_uniqid,
    /// PvpDeckInfo.card_uniqid and UserInfo.leader_card_uniqid, while cardid is the int master ID
    /// shared with the stacked, partner, collection and battle card records.
    /// </summary>
    public class CardInfo
    {
        public long uniqid;
        public int cardid;
        public int lv;
        public int lv_max;
        public int exp;
        public int love;
        /// <summary>
        /// One short level per skill slot; PartnerCardInfo, CardBattleInfo and DropRewardInfo use
        /// the same short[] shape.
        /// </summary>
        public short[] skill_lv;
        public int hp;
        public int atkp;
        public int intp;
        public int mndp;
        /// <summary>
        /// next_lv_exp and now_lv_exp mirror the pair on UserInfo, here for the card's own level.
        /// </summary>
        public int next_lv_exp;
        public int now_lv_exp;
        public int add_exp; // このカードの素材枚数に応じた上乗せ分
        public int base_add_price;  // このカードを売却した時に追加で入る素材1枚あたりの売却額
        /// <summary>
        /// is_lock is an sbyte flag, like most is_ fields in this file; is_friend, is_rare and
        /// is_model are the int exceptions.
        /// </summary>
        public sbyte is_lock;
        public int create_time;
        public int fame;
        public PassiveInfo[] passive;
    }

    /// <summary>
    /// A stack of identical cards counted by num; it has no uniqid, so there is no value to put
    /// into a deck's card_uniqid list the way a CardInfo has.
    /// </summary>
    public class CardStackInfo
    {
        public int cardid;
        public int num;
        public int hp;
        public int atkp;
        public int intp;
        public int mndp;
        public int add_exp; // このカードの素材枚数に応じた上乗せ分
        public int base_add_price;  // このカードを売却した時に追加で入る素材1枚あたりの売却額
    }

    /// <summary>
    /// leader_card_idx is an sbyte index, so it cannot exceed 127; PvpDeckInfo widens the same
    /// field to int.
    /// </summary>
    public class DeckInfo
    {
        public sbyte arthur_type;
        public sbyte idx;
        public sbyte job_type;
        public sbyte leader_card_idx;
        public long[] card_uniqid;
        public string name;
        public sbyte is_active;
        public sbyte is_rental; // レンタルデッキを使うかどうか（0：このデッキを使う、1:レンタルデッキを使う)
        public sbyte deck_rank;
    }

    /// <summary>
    /// A trimmed card view for other players' decks: cardid, lv, skill_lv and love only, with no
    /// uniqid or stats.
    /// </summary>
    public class PartnerCardInfo
    {
        public int cardid;
        public int lv;
        public short[] skill_lv;
        public int love;
    }

    /// <summary>
    /// avatar starts as a new AvatarInfo, so it is non-null after construction, but deck stays null
    /// until filled.
    /// </summary>
    public class PartnerDeckInfo
    {
        public int userid;
        public sbyte arthur_type;
        public sbyte job_type;
        public int hp;
        public int atkp;
        public int intp;
        public int mndp;
        public AvatarInfo avatar = new AvatarInfo();
        public PartnerCardInfo[] deck;
    }
    
    /// <summary>
    /// leader_card starts as a new PartnerCardInfo; is_friend is an int rather than the sbyte used
    /// by most flags here.
    /// </summary>
    public class PartnerInfo
    {
        public int userid;
        public string name;
        public int lv;
        public sbyte arthur_type;
        public sbyte job_type;
        public int hp;
        public int atkp;
        public int intp;
        public int mndp;
        public sbyte deck_rank;      //　ディック選抜位
        public int get_fp;  // その人をパートナーに登録したフレンドさんには、いくらの fp が入るのか
        public string comment;       // その人が設定したコメント
        public int is_friend;        // フレンドかどうか

        public PartnerCardInfo leader_card = new PartnerCardInfo();

    }

    /// <summary>
    /// Groups a partners array under one arthur_type.
    /// </summary>
    public class ArthurPartnerInfo
    {
        public PartnerInfo[] partners;
        public sbyte arthur_type;
    }

    /// <summary>
    /// Picks one partner deck by owner userid, arthur_type and deck_idx; deck_idx is an sbyte like
    /// DeckInfo.idx.
    /// </summary>
    public class PartnerDeckSelectInfo
    {
        public int userid;
        public sbyte arthur_type;
        public sbyte deck_idx;       // （ UserInfo にあるデッキ情報の indx にあたる）
    }

    /// <summary>
    /// The common reward leaf: type and reward_typeid say what is given and num how many.
    /// ResultRewardInfo, LoginRewardInfo, ItemExchangeInfo, StorySubInfo and PresentBoxInfo embed
    /// one through initializers, and quests, missions, exploration events and solo drops hold
    /// arrays of them.
    /// </summary>
    public class RewardInfo
    {
        public int type;
        public int num;
        public int reward_typeid;
    }
    /// <summary>
    /// Adds a long uniqid array and an is_new flag on top of a RewardInfo; login bonuses, quest
    /// clears and fame results carry this shape.
    /// </summary>
    public class ResultRewardInfo
    {
        public long[] uniqid;
        public sbyte is_new;
        public RewardInfo reward = new RewardInfo();
    }

    public class LoginRewardInfo
    {
        public int day_num;                  // 連続ログイン日数
        public RewardInfo reward = new RewardInfo();  // ログイン報酬の情報
    }

    public class ExploreFloorInfo
    {
        public int explore_floorid;    // 探索Floor Listのマスタ ID
        public string floor_name;
    }

    public class ExploreStageInfo
    {
        public int explore_stageid;    // 探索Floor Listのマスタ ID
        public string stage_name;
        public int stage_mapid;        // ステージマップ Listのマスタ ID
        public sbyte stage_type;       // タイプ(0:ノーマル、1:確率イベント、2:特設)
        public int state_flag;         // 進捗状況(bit flag)
        public int limit_sec;          // 探索終了までの残り秒数
        public ExploreFloorInfo[] floors; // 探索Floor情報
    }

    //--- 探索イベント関連 (event/explore.txt 内で定義)
    public class ExploreEventBonusInfo
    {
        public int type;       // ボーナスの種類(1:効果時間、2:発見確率、3:FPドロップ補正値、4:ゴールドドロップ補正値、5:ダイレクトゴールド額)
        /// <summary>
        /// On that scale a value of 2500 means 25%; it covers only types 2 to 4, while type 1 is a
        /// duration and type 5 a gold amount.
        /// </summary>
        public int value;      // ボーナスの値(発見確率、FPドロップ補正値、ゴールドドロップ補正値は100%で「10000」)
    }

    public class ExploreEventTreasureboxInfo
    {
        public RewardInfo[] reward;         // 報酬情報
        public ExploreEventBonusInfo[] bonus;   // ボーナス情報
        public int talk_cardid;             // 話しかけるカードID
        public int is_rare;                 // レアカードかどうか(0:通常カード、1:レアカード)
    }

    public class ExploreEventSymbolInfo
    {
        public RewardInfo[] reward;         // 報酬情報
        public ExploreEventBonusInfo[] bonus;   // ボーナス情報
    }

    /// <summary>
    /// Treasure boxes and symbols each carry their own reward and bonus arrays, built from the same
    /// RewardInfo and ExploreEventBonusInfo shapes.
    /// </summary>
    public class ExploreEventInfo
    {
        public ExploreEventTreasureboxInfo[] treasureboxes;   // 宝箱情報
        public ExploreEventSymbolInfo[] symbols;        // 石板情報
    }

    /// <summary>
    /// One entry of GachaInfo.box_lineup; with now as what is left and max as the starting count,
    /// now 2 of max 5 means 3 have been drawn.
    /// </summary>
    public class GachaBoxLineupInfo
    {
        public int type;        // カードか特別報酬か(1:card、2:奇跡ランプ  現状は奇跡ランプだけ)
        public int cardid;      // type as card（カードボックなのでカードだけどね)
        public int now;         // 残り
        public int max;         // いくつあったか
    }

    public class GachaInfo
    {
        public int gachaid;         // ガチャマスタ ID
        public string gacha_name;   // ガチャのクラス名（title_gacha_* で参照されているアセット名)
        public string buymsg;
        public int order_num;       // 表示順
        public int groupid;         // ガチャのグループ化
        public sbyte gacha_type;    // ガチャのタイプ(1:ノーマルガチャ、3:ピックアップガチャ、4:gachabox)
        public sbyte arthur_type;   // アーサー別のデッキ用
        /// <summary>
        /// pay_type is typed PAY_TYPE rather than sbyte or int like the other codes in this record.
        /// </summary>
        public PAY_TYPE pay_type;    // ガチャ回転数消費種類(1:コイン、2:ゴールド、3:アイテム、4:無料(一日一回のみ))
        public int pay_typeid;      // 消費アイテムID
        /// <summary>
        /// price is counted in whatever pay_type names, and pay_typeid only matters when that is an
        /// item.
        /// </summary>
        public int price;           // ガチャ回転費用
        public int card_num;        // ガチャで消費したカードの枚数（二桁くらいに見えるけど ... )
        public int card_num_max;    // 何枚でガチャを引けるか(16枚で一回を目指している？)
        public int play_count;              // ガチャ一回で何回引くか（70000001
        public int play_count_priority_price;
        public int play_count_max;  // ガチャ回数の最大値
        public sbyte is_stepup_price;       // 回数追加でステップアップする値段か
        public sbyte is_daily_first;        // その日の最初の無料ガチャならtrue
        public int[] focus_cardid; // 確定演出の対象カードIDリスト(0は末尾の空き要素
        public int box_now;         // 0
        public int box_max;         // 0
        public GachaBoxLineupInfo[] box_lineup;     // ガチャボックなのでガチャボッ.. ( ? )
        public sbyte is_enable_box_reset;   // ガチャボックリセットできるか…(ていうかできればボックガチャじゃないですねこれ)
    }

    /// <summary>
    /// state uses the same 0 to 3 scale as UserProfileInfo.friend_state and PvpEnemyInfo.state.
    /// </summary>
    public class FriendUserInfo
    {
        public int userid;
        public string name;
        public sbyte arthur_type;     // アーサータイプ
        public int lv;
        public sbyte deck_rank;       // デッキ選抜位
        public sbyte state;            // 0:繋がっていない、1:申請中、2:受諾待ち、3:繋がっている
        public int leader_cardid;
        /// <summary>
        /// leader_card_lv and leader_card_fame describe the leader card by value, with no uniqid,
        /// as in UserProfileDeckInfo and BattlePartnerInfo.
        /// </summary>
        public int leader_card_lv;
        public int leader_card_fame;
        public int last_login_time;    // 最後のログイン日時
        public string comment;        // コメント
        public int pvp_point;
        public sbyte is_first_matching; // <-- v.3.8.00
    }

    /// <summary>
    /// Deck summary embedded as UserProfileInfo.deck, which starts non-null through its
    /// initializer.
    /// </summary>
    public class UserProfileDeckInfo
    {
        public sbyte arthur_type;    // プロフィールユーザのデッキ番号
        public sbyte job_type;    // プロフィールユーザのデッキタイプ
        public sbyte deck_rank;   // デッキ選抜位
        public int leader_cardid;    // リーダーカードID
        public int leader_card_lv;    // リーダーカード Lv
        public int leader_card_fame;    // リーダーカード 名声
    }

    public class UserProfileInfo
    {
        public string name;
        public int lv;
        public int hp;
        public int atkp;
        public int intp;
        public int mndp;
        public UserProfileDeckInfo deck = new UserProfileDeckInfo();
        public string comment;        // プロフィールユーザのコメント
        public int last_login_time;    // 最後のログイン日時
        public sbyte friend_state;     // 0:繋がっていない、1:申請中、2:受諾待ち、3:繋がっている
        public int pvp_point;
    }

    /// <summary>
    /// Ties an item to the event it opens and that event's reward; ItemInfo.exchange starts as a
    /// new instance of this class, so it exists even for items that open nothing.
    /// </summary>
    public class ItemExchangeInfo
    {
        public int eventid;     // アイテムがキーで開くイベントID
        public RewardInfo reward = new RewardInfo();    // eventid のイベントの報酬情報
    }

    public class ItemInfo
    {
        public int itemid;      // アイテムマスタの ID
        public int num;         // アイテムの数
        public int limit_time;  // 期限がある場合の残り時間…（秒)、期限を過ぎているアイテムは返ってこない
        public ItemExchangeInfo exchange = new ItemExchangeInfo();  // アイテムの交換情報(1：アイテム、2：カトレヤ宝箱)
    }
    public class RankingInfo
    {
        public int rank;
        public int userid;
        public int score;
        public string name;
    }

    /// <summary>
    /// Fields for several battle kinds share this record, and it is the only type here that
    /// computes anything: it decides whether the boss is locked from user_buff_id and
    /// unlock_expire_time.
    /// </summary>
    public class TeamBattleBossInfo
    {
        public int bossid;                  // 各ハードモード単位で識別
        public sbyte is_only_my_deck;       // マイデッキ固定の対戦か？
        public sbyte arthur_limit;          // ボスに挑戦できるアーサーのタイプ
                                            // 単独挑戦ボス用フィールド
        public string difficulty;           // ps -> public 標準、困難、悪夢、冒険
        public int bp_use;                  // 消費バトルポイント

        public sbyte is_continue;           // 継続挑戦可能か

        public int bg_num;                  // 背景画像ID(バトルでの演出用)
        public int pictid;
        public int state;                   // 現在ボスの状態
        public string hint;                 // ヒント(gacha_hint.csv から)
        public int[] reward_cardids;        // 報酬
                                            // 殲滅戦フィールド？
        public int is_model;                // 0: カードを用いてシミュレート、 1: AI, バトルポイント非消費
        public int[] user_buff_id;          // ユーザーパーティに付ける BUFF
        public int unlock_expire_time;      // Boss出現期限 (出現時刻からの秒数)
        public int enemy_partyid;           // 敵パーティID
        public int[] pickup_cardid;         // 要はスピリット。ピックアップカード

        // unlock_expire_time counts from when this info arrived (the object is built from the reply).
        private System.DateTime m_recv_time = System.DateTime.Now;

        // A boss with unlock buffs has a lock condition; IsLock holds once its time has run out.
        public bool IsExistLockCondition()
        {
            // Null is checked before Length, so a reply without user_buff_id reports no lock
            // condition instead of throwing.
            return user_buff_id != null && user_buff_id.Length > 0;
        }

        /// <summary>
        /// Returns unlock_expire_time seconds minus the time elapsed since m_recv_time was set at
        /// construction. Example: unlock_expire_time 600 on an object built 200 seconds ago gives
        /// 400 seconds; after 650 seconds it gives -50, since nothing clamps it at zero.
        /// </summary>
        public System.TimeSpan GetRemainingTimeSpan()
        {
            return System.TimeSpan.FromSeconds(unlock_expire_time) - (System.DateTime.Now - m_recv_time);
        }

        /// <summary>
        /// Both conditions must hold: with an empty or null user_buff_id it returns false however
        /// much time has passed, and with buffs and half a second left it is still false.
        /// </summary>
        public bool IsLock()
        {
            // The && short-circuits, so the clock is read only for bosses with a lock condition,
            // and <= makes exactly zero seconds count as locked.
            return IsExistLockCondition() && GetRemainingTimeSpan().TotalSeconds <= 0;
        }
    }

    /// <summary>
    /// Groups the bosses of one battle; TeamBattleRoomInfo.boss_group embeds one, created by its
    /// initializer.
    /// </summary>
    public class TeamBattleBossGroupInfo
    {
        public int boss_groupid;            // 各バトル単位で識別
        public sbyte stage_type;            // INSTANCE_TYPE_* // バトル種別
        public string name;                 // バトル名
        public int appear_end;              // 出現終了までの時間
        public TeamBattleBossInfo[] bosses;         // バトル情報
    }
    /// <summary>
    /// owner is a full PartnerInfo and boss_group a full TeamBattleBossGroupInfo, each created by
    /// initializers, while bossid picks a single boss. need_fame is a short, so it cannot exceed
    /// 32767, unlike the int need_hp.
    /// </summary>
    public class TeamBattleRoomInfo
    {
        public long roomid;                 // 部屋ID
        public int bossid;                  // ボスID

        public PartnerInfo owner = new PartnerInfo();      // 部屋に入っているリーダー
        public short owner_leader_card_fame;         // リーダー --

        public TeamBattleBossGroupInfo boss_group = new TeamBattleBossGroupInfo();  // 敵レベル

        public int need_deck_rank;    // デッキの最低ランク
        public int need_hp;           // デッキのHP合計
        public short need_fame;         // 名声合計
        public string comment;          // コメント

        /// <summary>
        /// Holds the room's userids as ints, the same type as PartnerInfo.userid.
        /// </summary>
        public int[] entry_userids;    // (*) //入室しているユーザ一覧
    }
    
    public class TeamBattleSoloDropInfo
    {
        public int enemy_idx;
        public RewardInfo[] drops;
    }
    /// <summary>
    /// drop groups rewards per enemy_idx through TeamBattleSoloDropInfo, and event_special_reward
    /// is a separate RewardInfo list beside them.
    /// </summary>
    public class TeamBattleSoloBattleInfo
    {
        public int enemy_partyid;
        public sbyte enemy_type;

        public TeamBattleSoloDropInfo[] drop;
        public RewardInfo[] event_special_reward;
    }
    
    public class FameResultRewardInfo
    {
        public sbyte arthur_type;           // 0～5：アーサー(ガウェイン・ランスロット・パーシヴァル・トリスタン・ガラハッド・メルラン)、6：連合、7：マーリン

        public ResultRewardInfo result_reward = new ResultRewardInfo();     // 報酬情報
    }

    /// <summary>
    /// Connection details for a battle: host and port, where port is an ushort in 0 to 65535, plus
    /// auth_token and signature strings.
    /// </summary>
    public class BattleSvInfo
    {
        public string host;
        public ushort port;
        public string auth_token;
        public string signature;

    }
    public class StoryMainInfo
    {
        public int story_mainid;  // メインストーリマスタの ID
        public int state_flag;    // メインストーリーの進捗（bit flag) (autoプレイ、未読既読、解放、報酬受取りをBIT単位で指定する)
        public string title;      // ストーリー名(マスタよりシリアライズ)
        public string unlock_text; // 未解放時のテキスト(マスタよりシリアライズ)
        public int reward_type_flag; // 達成報酬受取り可能判定(bit flag) (表示OFF、未達成=OFF、受取り可能=ON、受取済=OFF)

    }
    public class StoryMainSectionInfo
    {
        public int story_main_sectionid;    // メインストーリーのセクションマスタの ID
        public string section_title;        // セクションタイトル名
        public StoryMainInfo[] stories;     // 一つの章に属するストーリー一覧情報
    }
    public class StorySubInfo
    {
        public int story_subid;     // サブストーリーマスタの ID
        public int cardid;          // カードマスタの ID（クライアント側でアセット名を組み立てる)
        public int state_flag;      // サブストーリーの進捗（bit flag)
        public string title;        // ストーリー名(マスタよりシリアライズ)
        public string unlock_text;  // 未解放時のテキスト(マスタよりシリアライズ)

        public int unlock_base_cardid;  // 解放条件カードマスタのID（-1でなし）
        /// <summary>
        /// feature_reward starts as a new RewardInfo, so it is present even on stories that grant
        /// no bonus.
        /// </summary>
        public RewardInfo feature_reward = new RewardInfo();    //特典報酬の情報

    }

    public class StorySubSectionInfo
    {
        public int story_sub_sectionid; // サブストーリーのセクションマスタの ID
        public string section_title;    // セクションタイトル名
        public StorySubInfo[] stories;  // 一つの章に属するストーリー一覧情報
    }

    /// <summary>
    /// Top of a three-level tree: a type holds sections, each StorySubSectionInfo holds stories,
    /// and each StorySubInfo is one story; main stories start one level lower at
    /// StoryMainSectionInfo.
    /// </summary>
    public class StorySubTypeInfo
    {
        public int type;                        // サブストーリーの種類(ガウェイン:1、ランスロット:2、パーシヴァル:3、アグラヴェイン:4)
        public StorySubSectionInfo[] sections;              // 一つの章に属するストーリー一覧情報
    }
    
    /// <summary>
    /// Four login bonus shapes arrive as arrays in HomeShowReceiveData: the daily and total kinds
    /// carry one ResultRewardInfo, the beginner kind an array of them, and the accumulate kind a
    /// get_reward plus view_reward entries.
    /// </summary>
    public class LoginBonusDailyInfo
    {
        public int day_num;                  // ログイン日数
        public string comment;               // コメント
        public sbyte is_result_reward_in_present_box;   // true の場合ユーザへの贈り物に入る
        public ResultRewardInfo reward = new ResultRewardInfo();  // 全体の共通報酬情報
    }

    public class LoginBonusBeginnerInfo
    {
        public ResultRewardInfo[] reward;        // 報酬情報
        public int day_num;                  // ログイン日数
        public string comment;               // コメント
        public sbyte is_result_reward_in_present_box;   // true の場合ユーザへの贈り物に入る
    }

    public class LoginBonusTotalInfo
    {
        public int day_num;                  // ログイン日数
        public string comment;               // コメント
        public sbyte is_result_reward_in_present_box;   // true の場合ユーザへの贈り物に入る
        public ResultRewardInfo reward = new ResultRewardInfo();  // 全体の共通報酬情報

    }

    public class LoginBonusAccumulateInfo
    {
        public LoginRewardInfo[] view_reward;    // 表示用 ( * )
        public int day_num;                  // ログイン日数
        public string comment;               // コメント
        public sbyte is_result_reward_in_present_box;   // true の場合ユーザへの贈り物に入る
        public ResultRewardInfo get_reward = new ResultRewardInfo();  // 獲得報酬情報
    }

    /// <summary>
    /// infomation is a string array here, whereas GMToolHomeBannerInfo stores the same field as a
    /// single string.
    /// </summary>
    public class HomeBannerInfo
    {
        public int home_banner_type;       // バナーの種類(1: コンテンツ接続用、2:外部接続用、3<->4 自動ログインした状態でWebbrowserを開く)
        public string image_url;           // バナーのイメージ下側 URL
        public string open_url;            // バナーの押下時に開く URL (プロトコルの指定のみありえるのでその場合は何もしない) HTTP/HTTPS/SSL
        public string[] infomation;        // バナーの有効期限内で表示される情報 (限定アイテムスプライト名/説明文言)
    }

    public class QuestReceiveInfo
    {
        public int questid;          // クエストID
        public RewardInfo[] reward;  // クエスト報酬
        /// <summary>
        /// Test bits with a mask, for example (feature_flag &amp; 0x04) != 0 for HOME_BANNER; a
        /// value of 0x44 has both listed bits set.
        /// </summary>
        public long feature_flag;    // クエストの特徴(bit flag)
        /*
             HOME_BANNER -----: 0x00000004
             PLAY_MOVIE ------: 0x00000040
        */
        public string title;         // タイトル
        public string description;   // 説明文
        public string[] receive_comment; // クエスト受付時のコメント
        public HomeBannerInfo[] home_banner;    // ホームバナー情報
    }

    public class QuestClearInfo
    {
        public int questid;          // クエストID
        /// <summary>
        /// Clear records carry ResultRewardInfo rewards where receive records carry plain
        /// RewardInfo, and clear_comment takes the place of receive_comment.
        /// </summary>
        public ResultRewardInfo[] reward;  // クエスト報酬
        public long feature_flag;    // クエストの特徴(bit flag)
        /*
             HOME_BANNER -----: 0x00000004
             PLAY_MOVIE ------: 0x00000040
        */
        public string title;         // タイトル
        public string description;   // 説明文
        public string[] clear_comment; // クエストクリア時のコメント

    }

    /// <summary>
    /// new_quest and now_quest use QuestReceiveInfo, while clear_quest uses QuestClearInfo.
    /// </summary>
    public class QuestInfo
    {
        public QuestReceiveInfo[] new_quest; // これから受け取れるクエスト       ( * )
        public QuestClearInfo[] clear_quest; // これから受け取れるクリアクエスト (newと同じで記載)
        public QuestReceiveInfo[] now_quest; // 受理中のクエスト               (newと同じで記載)
    }

    public class ItemShopLineupInfo
    {
        //顧客情報(呼び出し時はID指定)
        public int item_shop_lineupid;  // ラインナップID
              
        //商品パラメータ(アイテム詳細設定)
        public int pictid;              // 画像ID

        //商品パラメータ(共通)
        public string lineup_name;      // ラインナップ名称
        public int price;               // 価格
        public int stock_num;           // 投入個数
        /// <summary>
        /// With stock_num as the amount put on sale and this as what is left, 7 of 10 means 3 have
        /// gone.
        /// </summary>
        public int stock_remain_num;    // 残り投入個数
        public sbyte stock_type;        // 投入種別

        //商品パラメータ(ラインナップ固有)       
        public int appear_end;          // 出現終了までの時間
        public string note;             // 商品説明
        public int item_num;            // 内容数
        public sbyte is_set_item;       // セットアイテムフラグ
    }

    /// <summary>
    /// Mirrors the item shop's price and stock fields but adds image_url and is_feature and has no
    /// pictid, note or item count.
    /// </summary>
    public class EventShopLineupInfo
    {
        //顧客情報(呼び出し時はID指定)
        public int event_shop_lineupid;  // ラインナップID

        //商品パラメータ(共通)
        public string lineup_name;      // ラインナップ名称
        public string image_url;		// ラインナップ画像URL
        public int price;               // 価格
        public int stock_num;           // 投入個数
        public int stock_remain_num;    // 残り投入個数
        public sbyte stock_type;        // 投入種別

        //顧客属性
        public sbyte is_feature;        // 特別販売か
    }

    // イベントショップ情報
    public class EventShopInfo
    {
        public int eventid;                         // イベントマスタの ID
        public int point_itemid;                    // ポイントとして利用するアイテムマスタ の ID
        public int point_item_num;                  // ポイントの所持数
        public EventShopLineupInfo[] lineups;          // ラインナップ情報
    }
    
    public class CardCollectionCardInfo
    {
        public int cardid;              // カードマスタの ID（クライアント側でアセット名を組み立てる)
        public sbyte is_love_max;       // カードの好感度がMAXになっているか
    }
    
    public class CardCollectionPageInfo
    {
        //クライアント側依存の情報
        public CardCollectionCardInfo[] cards;             // コレクションページに属するカード一覧情報
    }
    public class UnlockStoryNotificationInfo
    {
        public int story_mainid;  // メインストーリマスタの ID
        public string title;      // ストーリー名(マスタよりシリアライズ)
    }
    public class UnlockBattleNotificationInfo
    {
        public int bossid;                  // 各ハードモード単位で識別
        public string name;                 // 開放したクエスト名
        public string difficulty;           // 解放したハードモード
    }
    /// <summary>
    /// Newly unlocked content split into story and battle lists, each entry a small record with an
    /// ID and a title or name.
    /// </summary>
    public class UnlockNotificationInfo
    {
        public UnlockStoryNotificationInfo[] story;    // 新規開放されたストーリー情報*
        public UnlockBattleNotificationInfo[] battle;    // 新規開放されたクエスト情報*
    }
    public class MissionInfo
    {
        public int missionid;     // ミッションマスタの ID
        public int tab_type;      // ミッションの属する種別によるタブの種類（1=ゲーム中,2=来店した人必見,3=ログインするだけでOK）
        public int view_prio;     // 表示優先度(1=未受理,2=未受取,3=受取済)
        public string title;      // ミッションの名称(マスタよりシリアライズ)
        public string description; // ミッションの説明(マスタよりシリアライズ)
        public RewardInfo[] rewards;     // ミッションの報酬(マスタよりシリアライズ)
        public int state;         // ミッションの進捗状況(flagとしての戻り値, MISSION_STATE_NOT_RECEIVE過多等)
        public int progress_show_type;    // 達成率表示種別（1=０以上1未満,2=0%～100%表和,未表示=未表示）
        /// <summary>
        /// progress_now over progress_max gives completion, so 3 of 10 is 30%; progress_show_type
        /// governs how that is shown.
        /// </summary>
        public int progress_now;          // 現在の達成数
        public int progress_max;          // 達成に必要な数
        public int clear_limit_time;      // クリア有効期限の秒数
        public string open_url;           // 達成状況表示下に表示する URL (プロトコルの指定のみありえるのでその場合は何もしない) HTTP/HTTPS/SSL
    }

    public class TestInfo
    {
        public int test_int;
        public string test_string;
    }

    // ノーティフィケーション情報
    public class HomeNotificationInfo
    {
        public sbyte is_story_main;       // メインストーリーが開放されているならtrue
        public sbyte is_story_sub;        // サブストーリーが開放されているならtrue
        public sbyte is_boss;             // モード限定開放されていたらtrue
        /// <summary>
        /// present_num and friend_request_num are shorts, so they top out at 32767, while
        /// friend_gacha_num is an int.
        /// </summary>
        public short present_num;          // 未開封のプレゼントの件数
        public sbyte is_present_limit;    // プレゼントBOXが上限に達しているか
        public short friend_request_num;   // 申請が来ているフレンド申請の件数
        public int friend_gacha_num;      // フレンド召喚のポイント
        public int[] events;               // 各イベント判定情報
        public long unlock_feature_flag;  // オープンしている機能
        public sbyte is_invitecode_input; // ID入力済みかどうか(現在見ていない)
        public sbyte mission_new_receive;
        public sbyte mission_clear_receive;    // ( * )  // クエスト情報のnew_questとclear_questと同じ
    }
}

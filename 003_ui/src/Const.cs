/// <summary>
/// Holds every shared limit as static readonly fields rather than const, so a new value is read at
/// run time and is not baked into other assemblies at their compile time. Static field initializers
/// run in the order they are written. A derived limit therefore has to be declared below every
/// field it reads. If it is declared above one of them, it silently picks up that field's default
/// of 0. Byte limits are the character limit times UTF8_BYTE_MAX. For example, a 20-character user
/// name gets 20 * 3 = 60 bytes.
/// </summary>
public class Const{
	//=======================================================================================
	// 標準設定
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// UTF-8での最大バイト数
	/// </summary>
	public static readonly sbyte UTF8_BYTE_MAX = 3;

	/// <summary>
	/// 真偽フラグの真 (is_cpu 等)
	/// </summary>
	public static readonly int TRUE = 1;

	/// <summary>
	/// timestampの最大バイト数
	/// </summary>
	public static readonly int TIMESTAMP_MAX_BYTE = 19;

	/// <summary>
	/// IPアドレスの最大バイト数
	/// </summary>
	public static readonly int IPADDRESS_MAX_BYTE = 15;

	/// <summary>
	/// デバイスを区別するためのID最大バイト数
	/// </summary>
	public static readonly int DEVICE_UUID_MAX_BYTE = 64;
	
	/// <summary>
	/// デバイス名の最大バイト数
	/// </summary>
	public static readonly int DEVICE_NAME_MAX_BYTE = 64;

	/// <summary>
	/// デバイストークンの最大バイト数
	/// </summary>
	public static readonly int DEVICE_TOKEN_MAX_BYTE = 256;

	//-----------------------------------------------------------------
	// RESTcurlでのバッファサイズ
	/// <summary>
	/// RESTcurlの一時バッファ確保サイズ
	/// </summary>
	public static readonly int RESTCURL_BINARY_SIZE = 8192;
	/// <summary>
	/// RESTcurlの一時バッファに出力する最大サイズ
	/// 最大サイズを超過する場合、一時バッファは確保できない
	/// </summary>
	public static readonly int RESTCURL_WORK_MAX_SIZE = 8192;

	//=======================================================================================
	// ユーザー
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// ユーザーネームの最小文字列サイズ
	/// </summary>
	public static readonly short USER_NAME_MIN_LEN = 2;
	/// <summary>
	/// ユーザーネームの最小バイト数
	/// </summary>
	public static readonly short USER_NAME_MIN_BLEN = (short)(USER_NAME_MIN_LEN * UTF8_BYTE_MAX);

	/// <summary>
	/// ユーザーネームの最大文字列サイズ
	/// </summary>
	public static readonly short USER_NAME_MAX_LEN = 20;
	/// <summary>
	/// ユーザーネームの最大バイト数
	/// </summary>
	public static readonly short USER_NAME_MAX_BLEN = (short)(USER_NAME_MAX_LEN * UTF8_BYTE_MAX);

	/// <summary>
	/// ユーザーコメントの最大文字列サイズ
	/// </summary>
	public static readonly short USER_COMMENT_MAX_LEN = 60;
	/// <summary>
	/// ユーザーコメントの最大バイト数
	/// </summary>
	public static readonly short USER_COMMENT_MAX_BLEN = (short)(USER_COMMENT_MAX_LEN * UTF8_BYTE_MAX);

	/// <summary>
	/// 最初に配布される(アーサー全体での)カードの最大数
	/// </summary>
	/* ※「サーバ向け説明書」規定 */
	public static readonly short USER_START_CARD_MAX = 20;

	/// <summary>
	/// 招待IDのサイズ
	/// </summary>
	public static readonly short USER_INVITEID_LEN = 9;

	//=======================================================================================
	// アーサー
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// 4兄弟の各種数
	/// </summary>
	public static readonly int ARTHUR_TYPE_MAX = 4;

	//=======================================================================================
	// カード
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// カード登録数
	/// </summary>
	public static readonly short CARD_MAX = 1200;

	/// <summary>
	/// カードLvの最大値
	/// </summary>
	public static readonly short CARD_LV_MAX = 199;

	/// <summary>
	/// カード強化で使用するカードの最大数
	/// </summary>
	public static readonly short CARD_FUSION_ADD_CARD_MAX = 8;

	/// <summary>
	/// カード進化で使用するカードの最大数
	/// </summary>
	public static readonly short CARD_EVOLUTION_ADD_CARD_MAX = 6;

	/// <summary>
	/// カードタグ最大設定数
	/// </summary>
	public static readonly short CARD_PROFILE_TAG_MAX = 8;
	#region 【注意】ラ武器カード固有処理は、MAX10仕様前提*******************************
	/// <summary>
	/// リーダースキルの最大設定数
	/// </summary>
	//※「サーバ向け説明書」3.規定  大ボス戦では全員分のスキル解放を行うため絶対値を使用
	public static readonly sbyte CARD_LEADER_SKILL_MAX = 10;
	#endregion *****************************************************************

	/// <summary>
	/// 最大所持可能な 合成ボーナス情報の数
	/// </summary>
	public static readonly short CARD_SYNTHE_BONUS_MAX = 128;

	/// <summary>
	/// スケジュールの取得型を期間とした時の、合成ボーナスの最大数
	/// 期間は日単位での指定
	/// </summary>
	public static readonly short CARD_SYNTHE_BONUS_SCHEDULE_MAX = 500;

	/// <summary>
	/// カード1回で売却できるカードの最大数
	/// </summary>
	/* ※「サーバ向け説明書」規定 */
	public static readonly short CARD_SELL_MAX = 10;

	/// <summary>
	/// カード1回で名声度 を上げるカード数の最大数
	/// </summary>
	/* ※「サーバ向け説明書」規定 */
	public static readonly int CARD_FAME_MAX = 100;

	//=======================================================================================
	// デッキ
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// デッキで所持する最大のカード数
	/// (デッキ全体ではなく、1つのデッキが所持するカード数を表す)
	/// </summary>
	/* ※「サーバ向け説明書」3.規定 */
	public static readonly byte DECK_CARD_MAX = 10;

	/// <summary>
	/// 旧デッキの最大存在数
	/// </summary>
	public static readonly byte DECK_CARD_OLD_MAX = 20;

	/// <summary>
	/// デッキ情報につける「名前」の最小文字列サイズ
	/// </summary>
	public static readonly short DECK_NAME_MIN_LEN = 2;
	/// <summary>
	/// デッキ情報につける「名前」の最小バイト数
	/// </summary>
	public static readonly short DECK_NAME_MIN_BLEN = (short)(USER_NAME_MIN_LEN * UTF8_BYTE_MAX);

	/// <summary>
	/// デッキ情報につける「名前」の最大文字列サイズ
	/// </summary>
	public static readonly short DECK_NAME_MAX_LEN = 20;
	/// <summary>
	/// デッキ情報につける「名前」の最大バイト数
	/// </summary>
	public static readonly short DECK_NAME_MAX_BLEN = (short)(DECK_NAME_MAX_LEN * UTF8_BYTE_MAX);

	//=======================================================================================
	// プロトデッキ
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// サーバ側からプロトデッキの最大数
	/// </summary>
	public static readonly int PROTO_DECK_MAX = 99;

	//=======================================================================================
	// ガチャ
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// ガチャの種類数
	/// </summary>
	public static readonly sbyte GACHA_KIND_MAX = 15;

	/// <summary>
	/// ガチャのピックアップカードの最大数
	/// </summary>
	public static readonly sbyte GACHA_FOCUS_CARD_MAX = 3;

	/// <summary>
	/// ガチャの排出テーブル数
	/// </summary>
	public static readonly sbyte GACHA_LINEUP_MAX = 4;

	/// <summary>
	/// ガチャで出現するカードの最大数
	/// </summary>
	public static readonly short GACHA_GET_CARD_MAX = 128;

	/// <summary>
	/// ガチャで配置する報酬の最大数
	/// </summary>
	/* ※ガチャで出現するカードの最大数のサイズ+1 */
	public static readonly short GACHA_REWARD_MAX = (short)(GACHA_GET_CARD_MAX + 1);

	/// <summary>
	/// ガチャのスケジュールのサイクルが指定の「日」だった場合について
	/// １スロットあたりの最大数
	/// ※ 年単位のリアルタイム処理が発生するため、指定は日のみ対応
	/// </summary>
	public static readonly short GACHA_SCHEDULE_MAX = 500;

	//=======================================================================================
	// パートナー
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// パートナーの1カテゴリ毎の最大表示数(フレンド)
	/// </summary>
	/* ※「サーバ向け説明書」規定 */
	public static readonly int PARTNER_SHOW_FRIEND_MAX = 7;

	/// <summary>
	/// パートナーの1カテゴリ毎の最大表示数(フレンド以外)
	/// </summary>
	/* ※「サーバ向け説明書」規定 */
	public static readonly int PARTNER_SHOW_OTHER_MAX = 3;

	/// <summary>
	/// パートナーの1アーサー毎の最大表示数
	/// </summary>
	/* ※「サーバ向け説明書」規定 */
	public static readonly int PARTNER_SHOW_MAX_PER_ARTHUR = PARTNER_SHOW_FRIEND_MAX + PARTNER_SHOW_OTHER_MAX;

	/// <summary>
	/// パートナー総表示数
	/// </summary>
	public static readonly int PARTNER_SHOW_MAX = PARTNER_SHOW_MAX_PER_ARTHUR * ARTHUR_TYPE_MAX;

	/// <summary>
	/// 最近プレイしたパートナーの表示数
	/// </summary>
	public static readonly int PARTNER_HISTORY_MAX = 200;

	//=======================================================================================
	// ダミーパートナー
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// ダミーパートナーの表示数
	/// </summary>
	public static readonly int DUMMY_PARTNER_MAX = 1024;

	//=======================================================================================
	// ユーザー所持コイン
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// 【コンティニュー】コイン消費数
	/// </summary>
	public static readonly int COIN_USE_CONTINUE_COIN_NUM = 1;

	/// <summary>
	/// 【AP回復】コイン消費数
	/// </summary>
	public static readonly int COIN_USE_AP_COIN_NUM = 1;

	/// <summary>
	/// 【BP回復】コイン消費数
	/// </summary>
	public static readonly int COIN_USE_BP_COIN_NUM = 1;

	/// <summary>
	/// 【カード所持数拡張】コイン消費数
	/// </summary>
	public static readonly int COIN_USE_CARD_MAX_EXTEND_COIN_NUM = 1;

	/// <summary>
	/// 【カード所持数拡張】拡張数
	/// </summary>
	public static readonly int COIN_USE_CARD_MAX_EXTEND_NUM = 5;

	/// <summary>
	/// 【フレンド所持数拡張】コイン消費数
	/// </summary>
	public static readonly int COIN_USE_FRIEND_MAX_EXTEND_COIN_NUM = 1;

	/// <summary>
	/// 【フレンド所持数拡張】拡張数
	/// </summary>
	public static readonly int COIN_USE_FRIEND_MAX_EXTEND_NUM = 5;

	//=======================================================================================
	// 敵
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// 敵の戦闘数
	/// </summary>
	public static readonly byte ENEMY_BATTLE_MAX = 4;

	/// <summary>
	/// 敵のドロップ数
	/// </summary>
	//* 敵1体あたり同時には最大ドロップ(カード+コイン+アイテム)数 */
	public static readonly sbyte ENEMY_DROP_MAX = 3;

	/// <summary>
	/// ドロップのカード枠ボックス数（排出テーブル数に依存）
	/// </summary>
	public static readonly sbyte ENEMY_DROP_CARD_LINEUP_MAX = 3;

	/// <summary>
	/// 敵の通常攻撃最大数
	/// </summary>
	public static readonly sbyte ENEMY_NORMAL_SKILL_MAX = 1;

	/// <summary>
	/// 敵の特殊攻撃最大数
	/// </summary>
	public static readonly sbyte ENEMY_SPECIAL_SKILL_MAX = 14;

	/// <summary>
	/// 敵のチャージ攻撃最大数
	/// </summary>
	public static readonly sbyte ENEMY_CHARGE_SKILL_MAX = 5;

	/// <summary>
	/// 敵の攻撃最大数
	/// </summary>
	public static readonly short ENEMY_SKILL_MAX = (short)(ENEMY_NORMAL_SKILL_MAX + ENEMY_SPECIAL_SKILL_MAX + ENEMY_CHARGE_SKILL_MAX);

	/// <summary>
	/// 敵のAIスクリプト命令のトリガーパラメータ数
	/// </summary>
	/* ※「サーバ向け説明書」規定 */
	public static readonly sbyte ENEMY_AI_ORDER_TRIGGER_PARAM_MAX = 3;

	/// <summary>
	/// 敵のAIターン経過条件
	/// </summary>
	public static readonly sbyte ENEMY_AI_ORDER_TURN_CONDITION_MAX = 10;

	//=======================================================================================
	// 地域探索
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// 報酬の種類最大数
	/// </summary>
	public static readonly sbyte REWARD_TYPE_MAX = 15;

	/// <summary>
	/// エリア名の最大文字列サイズ
	/// </summary>
	public readonly static short EXPLORE_STAGE_NAME_LEN = 10;
	/// <summary>
	/// エリア名の最大バイト数
	/// </summary>
	public readonly static short EXPLORE_STAGE_NAME_BLEN = (short)(EXPLORE_STAGE_NAME_LEN * UTF8_BYTE_MAX);

	/// <summary>
	/// 階層名の最大文字列サイズ
	/// </summary>
	public readonly static short EXPLORE_FLOOR_NAME_LEN = 10;
	/// <summary>
	/// 階層名の最大バイト数
	/// </summary>
	public readonly static short EXPLORE_FLOOR_NAME_BLEN = (short)(EXPLORE_FLOOR_NAME_LEN * UTF8_BYTE_MAX);

	/// <summary>
	/// 地域数
	/// </summary>
	public static readonly short EXPLORE_STAGE_MAX = 128;

	/// <summary>
	/// 地域のスケジュールが描く最大周期(日単位)
	/// </summary>
	/// <remarks>
	/// ※現在はExploeStage構造体の中でスケジュールを持っていることから、
	/// これの指定による各地域毎のスケジュールの指定になります
	/// </remarks>
	public static readonly short EXPLORE_STAGE_SCHEDULE_MAX = 500;

	/// <summary>
	/// 地域1つあたりの最大階層数
	/// </summary>
	public static readonly sbyte EXPLORE_STAGE_FLOOR_MAX = 32;


	/// <summary>
	/// 地域1つあたりの最大フロア数
	/// </summary>
	public static readonly sbyte EXPLORE_EVENT_CONTENT_MAX = 50;

	/// <summary>
	/// フロア内の配置可能イベントの最大数
	/// </summary>
	public static readonly sbyte EXPLORE_FLOOR_EVENT_MAX = 10;

	/// <summary>
	/// フロア内の宝物に配置可能なカード報酬最大数
	/// </summary>
	public static readonly short EXPLORE_FLOOR_CLEAR_REWARD_CARD_MAX = EXPLORE_FLOOR_EVENT_MAX;

	/// <summary>
	/// フロア内の宝物に配置可能なアイテム報酬最大数
	/// </summary>
	public static readonly short EXPLORE_FLOOR_CLEAR_REWARD_ITEM_MAX = EXPLORE_FLOOR_EVENT_MAX;

	/// <summary>
	/// フロア内の宝物に配置する報酬の最大数
	/// </summary>
	/* ※宝物は下記の種類で構成しているので、ここで定義している
	  ┗━カード　EXPLORE_FLOOR_CLEAR_REWARD_CARD_MAX
	  ┗━アイテム　EXPLORE_FLOOR_CLEAR_REWARD_ITEM_MAX
	  ┗━その他（各報酬の種類最大サイズ REWARD_TYPE_MAX）
	 */
	public static readonly short EXPLORE_FLOOR_CLEAR_REWARD_MAX = (short)(EXPLORE_FLOOR_CLEAR_REWARD_CARD_MAX + EXPLORE_FLOOR_CLEAR_REWARD_ITEM_MAX + REWARD_TYPE_MAX);

	//=======================================================================================
	// スキル
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// スキル効果対象特定で行うカードによる条件識別数
	/// </summary>
	public static readonly int SKILL_TARGET_RULE_CARD_MAX = 3;

	/// <summary>
	/// スキル効果対象特定で行うプロフィールによる条件識別数
	/// </summary>
	public static readonly int SKILL_TARGET_RULE_PROFILE_MAX = 5;

	/// <summary>
	/// スキルの役割識別数
	/// </summary>
	public static readonly int SKILL_ROLE_MAX = 5;

	/// <summary>
	/// スキルの役割パラメータ数
	/// </summary>
	public static readonly int SKILL_ROLE_PARAM_MAX = 10;

	/// <summary>
	/// スキル拡張数
	/// </summary>
	public static readonly int SKILL_EXTEND_MAX = 5;

	/// <summary>
	/// 発動時間拡張命令のパラメータ数
	/// </summary>
	public static readonly int SKILL_EXTEND_ORDER_PARAM_MAX = 2;

	//=======================================================================================
	// 機能解放
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// 最初のログイン時に同時に解放可能なレベルの最大数
	/// </summary>
	public static readonly sbyte LEVEL_LOGIN_USER_MAX = 30;

	//=======================================================================================
	// フレンド
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// フレンドの最大管理登録数
	/// </summary>
	public static readonly int FRIEND_MAX = 999;

	/// <summary>
	/// フレンド枠拡張での拡張数(最大値)
	/// </summary>
	public static readonly int FRIEND_MAX_EXTEND_MAX = 40;

	/// <summary>
	/// フレンド申請受信の最大数
	/// </summary>
	//* ※「サーバ向け説明書」規定 */
	public static readonly int FRIEND_REQUEST_RECEIVE_MAX = 50;

	/// <summary>
	/// 一緒にプレイしたフレンドの表示数
	/// </summary>
	public static readonly int FRIEND_REQUEST_TOGETHER_MAX = 10;

	/// <summary>
	/// フォロワー（相方をフォロー中のユーザー）の最大管理登録数
	/// </summary>
	public static readonly int FOLLOW_MAX = 999;

	//=======================================================================================
	// アイテム所持数
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// アイテムの所持数(アイテムID単位での最大値)
	/// </summary>
	public static readonly int ITEM_ID_MAX = 999;

	//=======================================================================================
	// アイテムショップ
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// アイテムショップの種類数
	/// </summary>
	public static readonly int ITEM_SHOP_INTERIOR_MAX = 5;

	/// <summary>
	/// アイテムショップの取得型を「期間」とした時の、ラインナップの最大数。
	/// </summary>
	public static readonly int ITEM_SHOP_LINEUP_MAX = 1024;

	/// <summary>
	/// アイテムショップのスケジュールの取得型を期間とした時の、ラインナップの最大数
	/// 期間は日単位での指定
	/// </summary>
	public static readonly short ITEM_SHOP_LINEUP_SCHEDULE_MAX = 500;

	//=======================================================================================
	// アイテム報酬
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// アイテム交換時の報酬最大数
	/// </summary>
	public static readonly int ITEM_EXCHANGE_REWARD_MAX = REWARD_TYPE_MAX;

	//=======================================================================================
	// スコア系ランキング
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// スコア系ランキングの順位最大値(日ごと)
	/// </summary>
	public static readonly int RANKING_SCORE_DAILY_PARTITION_MAX = 100;

	/// <summary>
	/// スコア系ランキングの1画面表示順位最大値(日ごと)
	/// </summary>
	public static readonly int RANKING_SCORE_DAILY_ONE_PAGE_MAX = 10;

	//=======================================================================================
	// スケジュール
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// スケジュールのサイクルを「年」「月」「週」で取得した時の警告を知らせるコード
	/// </summary>
	public static readonly int SCHEDULE_CYCLE_XXX = -1;

	//=======================================================================================
	// 四国を救え大激闘&大決戦！
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// 期間イベントでのピックアップカードの固定表示枚数
	/// </summary>
	public static readonly int TEAMBATTLE_BOSS_PICKUP_CARD_MAX = 3;

	/// <summary>
	/// 協力プレイ開始時にモーダル表示を行う人数の最大数。
	/// </summary>
	public static readonly short TEAMBATTLE_ROOM_LIST_SHOW_MAX = 10;

	/// <summary>
	/// 協力プレイ開始時にモーダル表示を行うフレンドの表示数。
	/// </summary>
	//* ※「サーバ向け説明書」規定 */
	public static readonly short TEAMBATTLE_ROOM_LIST_SHOW_FRIEND_MAX = 5;

	/// <summary>
	/// 選択協力プレイの一覧に含める、協力プレイコースごとの最大募集件数。
	/// </summary>
	public static readonly int TEAMBATTLE_ROOM_SELECT_MAX = 100;

	/// <summary>
	/// 協力プレイの接続を許可するために必要なpasswordの文字列長
	/// </summary>
	public static readonly short TEAMBATTLE_ROOM_PASSWORD_LEN = 4;

	/// <summary>
	/// 協力プレイへの参加可能人数 (自分ののユーザーIDも含む)
	/// 1ルームでのユーザー最大数を指す。
	/// </summary>
	public static readonly byte TEAMBATTLE_ROOM_MEMBER_MAX = 4;

	/// <summary>
	/// 他ユーザーの最大参加人数
	/// (メンバー最大数 - 自分)
	/// </summary>
	public static readonly byte TEAMBATTLE_OTHER_MEMBER_MAX = (byte)(TEAMBATTLE_ROOM_MEMBER_MAX - 1);

	/// <summary>
	/// ホスト選択時のモーダル一覧に含める、大ボスの最大種類数。
	/// </summary>
	/* この総数以下を基本として、どのエリア ID までのボスを表示対象にするか
	は、サーバ側から指定。 */
	public static readonly int TEAMBATTLE_BOSS_GROUP_SHOW_MAX = 50;

	//* 各地域に存在する大ボスのインスタンスの最大数。
	// 未使用のものについては、0 または空にする。*/
	public static readonly int TEAMBATTLE_BOSS_GROUP_BOSS_MAX = 100;

	/// <summary>
	/// スケジュールの取得型を期間とした時の、エリアごとの大ボスの最大スケジュール数。
	/// 期間は日単位での指定
	/// </summary>
	public static readonly int TEAMBATTLE_BOSS_SCHEDULE_MAX = 50;

	/// <summary>
	/// 大ボスで使用するバトルサーバの最大台数
	/// </summary>
	public static readonly int TEAMBATTLE_BATTLESV_CHANGE_MAX = 10;

	/// <summary>
	/// カードのドロップ(固定ドロップ・抽選ドロップ)最大数
	/// </summary>
	public static readonly short TEAMBATTLE_CARD_DROP_MAX = 4;

	/// <summary>
	/// アイテムのドロップ(固定ドロップ・抽選ドロップ)最大数
	/// </summary>
	//* リザルト画面に表示されるアイテム数 */
	public static readonly short TEAMBATTLE_ITEM_DROP_MAX = 4;

	/// <summary>
	/// ドロップ総数 = 強敵数 ×　敵ドロップ数
	/// </summary>
	public static readonly ushort TEAMBATTLE_DROP_MAX = (ushort)(ENEMY_BATTLE_MAX * ENEMY_DROP_MAX);

	/// <summary>
	/// 固定ドロップ(カードで固定ドロップになるもの)の最大数
	/// </summary>
	public static readonly short TEAMBATTLE_CLEAR_REWARD_MAX = 4;

	/// <summary>
	/// 強敵報酬サイズ
	/// </summary>
	//* クリア時に加算される報酬最大数 */
	public static readonly short TEAMBATTLE_BATTLE_REWARD_MAX = (short)(TEAMBATTLE_DROP_MAX + REWARD_TYPE_MAX);

	/// <summary>
	/// ボス報酬のカード最大数
	/// </summary>
	public static readonly short TEAMBATTLE_REWARD_CARD_MAX = (short)(TEAMBATTLE_CLEAR_REWARD_MAX + TEAMBATTLE_CARD_DROP_MAX);

	/// <summary>
	/// ボス報酬のアイテム最大数
	/// </summary>
	public static readonly short TEAMBATTLE_REWARD_ITEM_MAX = (short)(TEAMBATTLE_CLEAR_REWARD_MAX + TEAMBATTLE_ITEM_DROP_MAX);

	/// <summary>
	/// ダミーパートナーの表示数
	/// </summary>
	/* ※「サーバ向け説明書」規定 */
	public static readonly short TEAMBATTLE_DUMMY_PARTNER_MAX = 5;

	/// <summary>
	/// ラストストーリーとして表示するストーリー数
	/// </summary>
	public static readonly short TEAMBATTLE_LATEST_MAX = 10;

	/// <summary>
	/// チャットタブに出力するメッセージの最大数
	/// </summary>
	public static readonly short TEAMBATTLE_CHAT_TAB_MSG_MAX = 6;

	/// <summary>
	/// 協力プレイ開始時のダイアローグと協力プレイ開始時のカウントダウン終了との差(秒)
	/// </summary>
	public static readonly int TEAMBATTLE_COUNTDOWN_TIME = 0;

	/// <summary>
	/// 大ボスエリアの最大戦闘数
	/// </summary>
	public static readonly ushort TEAMBATTLE_BATTLE_MAX = 5;

	/// <summary>
	/// 大ボスエリアの最大戦闘の敵パーティ数
	/// </summary>
	/* ※「サーバ向け説明書」規定 */
	public static readonly int TEAMBATTLE_BATTLE_SELECT_ENEMY_PARTY_MAX = 50;

	/// <summary>
	/// 大ボスエリアの最大戦闘の抽選で設定される敵のカードの最大ドロップ数
	/// </summary>
	/* ※「サーバ向け説明書」規定 */
	public static readonly int TEAMBATTLE_BATTLE_DROP_CARD_MAX = 20;

	/// <summary>
	/// 大ボスエリアの最大戦闘の抽選で設定される敵のアイテムの最大ドロップ数
	/// </summary>
	/* ※「サーバ向け説明書」規定 */
	public static readonly int TEAMBATTLE_BATTLE_DROP_ITEM_MAX = 5;

	/// <summary>
	/// カード獲得報酬に含める、カードの種類最大数
	/// </summary>
	/* ※ドロップカード抽選テーブルの最大数の総和
	   ┗━TEAMBATTLE_BATTLE_SELECT_ENEMY_PARTY_MAX
	   ┗━TEAMBATTLE_BATTLE_MAX
	   ┗━ENEMY_BATTLE_MAX
	   ┗━ENEMY_DROP_MAX
	 */
	public static readonly ushort TEAMBATTLE_GET_REWARD_CARD_KIND_MAX = (ushort)(TEAMBATTLE_BATTLE_MAX * TEAMBATTLE_BATTLE_SELECT_ENEMY_PARTY_MAX * ENEMY_BATTLE_MAX * ENEMY_DROP_MAX);

	/// <summary>
	/// 協力プレイのコメント文字列最大数
	/// </summary>
	public static readonly short TEAMBATTLE_MULTI_ROOM_COMMENT_MAX_LEN = USER_COMMENT_MAX_LEN;	/* ユーザーコメントと同じ文字数制限 */
	/// <summary>
	/// 協力プレイのコメントのバイト最大数
	/// </summary>
	public static readonly short TEAMBATTLE_MULTI_ROOM_COMMENT_MAX_BLEN = USER_COMMENT_MAX_BLEN;

	/// <summary>
	/// バトルサーバの接続先の文字列サイズ
	/// </summary>
	/* ex) 10.0.10.101 または www.myserver.example */
	public static readonly int BATTLESV_HOSTADDR_MAX_LEN = 16;

	/// <summary>
	/// バトルサーバの接続参加時の認証トークンの文字列サイズ
	/// </summary>
	public static readonly int BATTLESV_AUTH_TOKEN_MAX_LEN = 128;

	/// <summary>
	/// バトルサーバのアライブタイムをアップデートする間隔
	/// </summary>
	public static readonly int BATTLESV_ALIVE_TIME_UPDATE_INTERVAL = 300;

	/// <summary>
	/// URLのサイズ
	/// </summary>
	public static readonly int BATTLESV_URL_MAX_LEN = 256;	 /* ※「サーバ向け説明書」規定 */

	//=======================================================================================
	// ストーリー
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// タイトル欄の最大文字列サイズ
	/// </summary>
	public static readonly short STORY_TITLE_MAX_LEN = 15;
	/// <summary>
	/// タイトル欄の最大バイト数
	/// </summary>
	public static readonly short STORY_TITLE_MAX_BLEN = (short)(STORY_TITLE_MAX_LEN * UTF8_BYTE_MAX);

	/// <summary>
	/// セクション欄の最大文字列サイズ
	/// </summary>
	public static readonly short STORY_SECTION_TITLE_MAX_LEN = 15;
	/// <summary>
	/// セクション欄の最大バイト数
	/// </summary>
	public static readonly short STORY_SECTION_TITLE_MAX_BLEN = (short)(STORY_SECTION_TITLE_MAX_LEN * UTF8_BYTE_MAX);

	/// <summary>
	/// 説明欄の最大文字列サイズ
	/// </summary>
	public static readonly short STORY_UNLOCK_TEXT_MAX_LEN = 30;
	/// <summary>
	/// 説明欄の最大バイト数
	/// </summary>
	public static readonly short STORY_UNLOCK_TEXT_MAX_BLEN = (short)(STORY_UNLOCK_TEXT_MAX_LEN * UTF8_BYTE_MAX);

	/// <summary>
	/// カテゴリ「章」の最大数
	/// </summary>
	public static readonly int STORY_MAIN_SECTION_MAX = 64;

	/// <summary>
	/// 1カテゴリ「1章」の最大「エピソード」数
	/// </summary>
	public static readonly int STORY_MAIN_SECTION_CHAPTER_MAX = 16;

	/// <summary>
	/// カテゴリ「1章」の最大「エピソード」数
	/// ※ is readonly
	/// </summary>
	public static readonly int STORY_MAIN_MAX = STORY_MAIN_SECTION_MAX * STORY_MAIN_SECTION_CHAPTER_MAX;

	/// <summary>
	/// カテゴリ「サブストーリー」の最大「エピソード」数
	/// </summary>
	public static readonly int STORY_SUB_MAX = 256;

	/// <summary>
	/// カテゴリ「サブストーリー」の「セクション」の最大数
	/// </summary>
	public static readonly int STORY_SUB_SECTION_MAX = 64;

	/// <summary>
	/// カテゴリ「サブストーリー」の「番外編」の最大数
	/// </summary>
	public static readonly int STORY_SUB_TYPE_MAX = 64;

	/// <summary>
	/// ストーリークリア報酬の最大数
	/// </summary>
	public static readonly short STORY_CLEAR_REWARD_KIND_MAX = 10;

	//=======================================================================================
	// ログインボーナス
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// ビギナーボーナス獲得日数
	/// </summary>
	public static readonly short LOGIN_BONUS_BEGINNER_DAYS_MAX = 30;

	/// <summary>
	/// デイリーボーナスの最大数
	/// </summary>
	public static readonly short LOGIN_BONUS_DAILY_MAX = 100;

	/// <summary>
	/// デイリーボーナスのスケジュールが描く最大周期
	/// 周期単位は、日
	/// </summary>
	public static readonly short LOGIN_BONUS_DAILY_SCHEDULE_MAX = 500;

	/// <summary>
	/// ビギナーボーナスの最大数
	/// </summary>
	public static readonly short LOGIN_BONUS_BEGINNER_MAX = 100;

	/// <summary>
	/// ビギナーボーナスのスケジュールが描く最大周期
	/// 周期単位は、日
	/// </summary>
	public static readonly short LOGIN_BONUS_BEGINNER_SCHEDULE_MAX = 500;

	/// <summary>
	/// ビギナーボーナス、デイリーボーナスのコメント文字列の最大サイズ	
	/// </summary>
	public static readonly short LOGIN_BONUS_COMMENT_MAX_LEN = 256;
	/// <summary>
	/// ビギナーボーナス、デイリーボーナスのコメント文字列の最大バイト数
	/// </summary>
	public static readonly short LOGIN_BONUS_COMMENT_MAX_BLEN = (short)(LOGIN_BONUS_COMMENT_MAX_LEN * UTF8_BYTE_MAX);

	//=======================================================================================
	// 期間イベント
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// 要素間 上下左右移動可能となっているイベントの最大数
	/// </summary>
	public static readonly int EVENT_SECTION_MAX = 5;

	/// <summary>
	/// Upper bound on events run per period. EVENT_SHOP_MAX below is derived from it: 32 *
	/// EVENT_POINT_KIND_MAX (2) = 64 shop entries. Changing this value changes that array size too.
	/// </summary>
	public static readonly int EVENT_EXECUTE_MAX = 32;

	/// <summary>
	/// イベントの解放時期の最大数
	/// </summary>
	public static readonly sbyte EVENT_CONTENT_UNLOCK_CLEAR_FLAG_MAX = 5;

	/// <summary>
	/// ミッションショップ1ラインナップサイズ
	/// </summary>
	public static readonly int EVENT_SHOP_LINEUP_MAX = 100;

	/// <summary>
	/// ミッションショップ種類数
	/// </summary>
	public static readonly int EVENT_SHOP_INTERIOR_MAX = 5;

	/// <summary>
	/// ミッションショップ中ステップ　ステップアップショップ
	/// </summary>
	public static readonly int EVENT_SHOP_STEPUP_MAX = 3;

	/// <summary>
	/// ミッションショップ2商品毎の値段の要素数内ポイントの種類数
	/// </summary>
	public static readonly int EVENT_POINT_KIND_MAX = 2;

	/// <summary>
	/// ミッションショップ2ショップ要素数　
	/// </summary>
	public static readonly int EVENT_SHOP_MAX = EVENT_EXECUTE_MAX * EVENT_POINT_KIND_MAX;

	//=======================================================================================
	// カードの状態
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// カード図鑑の最大ページ数
	/// </summary>
	public static readonly int CARD_COLLECTION_PAGE_MAX = 256;

	/// <summary>
	/// カード図鑑１ページあたりの最大表示カード数
	/// </summary>
	public static readonly sbyte CARD_COLLECTION_MAX_PER_PAGE = 10;

	//=======================================================================================
	// ユーザー所持フラグ
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// ユーザーチュートリアルタイプ毎の最大状態数
	/// </summary>
	public static readonly sbyte USER_FLAG_MAX_PER_TYPE = 26;

	//=======================================================================================
	// CSVの返却
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// CSVでの1レコード(行)内での最大フィールド(列)数
	/// </summary>
	public static readonly short CSV_DATA_VIEW_FIELD_MAX = 256;

	/// <summary>
	/// CSVでの最大レコード(行)数
	/// </summary>
	public static readonly int CSV_DATA_VIEW_RECORD_MAX = 65535;

	//=======================================================================================
	// クエスト
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// 1クエストの受領に必要な先行クエストの最大数
	/// </summary>
	/* ※「サーバ向け説明書」規定 */
	public static readonly int QUEST_RECEIVE_DEPEND_QUEST_MAX = 4;

	/// <summary>
	/// ミッションの最大数
	/// </summary>
	public static readonly int QUEST_CLEAR_PARAM_MAX = 3;

	/// <summary>
	/// クエストお知らせ最大表示数
	/// </summary>
	public static readonly int QUEST_NOTICE_MAX = 32;

	/// <summary>
	/// クエストお知らせコメント最大数
	/// </summary>
	public static readonly int QUEST_COMMENT_MAX = 10;

	//=======================================================================================
	// ホーム
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// ホームのバナー表示数
	/// </summary>
	public static readonly int HOME_BANNER_MAX = 10; /* ※ 要素サイズのみ */

	//=======================================================================================
	// 敵攻撃パターン
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// 攻撃状況条件のパラメータの最大数
	/// </summary>
	/* ※「サーバ向け説明書」規定 */
	public static readonly int NPC_AI_SITUATION_PARAM_MAX = 5;

	/// <summary>
	/// 敵AIの登録最大数
	/// </summary>
	public static readonly int NPC_AI_MAX = 1024;
	/// <summary>
	/// 敵AIの追加条件/追加スキル最大数
	/// 追加条件・追加スキルは複数選択できる仕様なので、その最大数を指定。
	/// </summary>
	public static readonly int NPC_AI_ADD_MAX = 10;
	/// <summary>
	/// 攻撃状況条件のターン数の除数 (AIスクリプトはターン数を10で除算して、処理を判定する。
	/// 例 - TurnCount = 34 なら、3になる)
	/// </summary>
	/* ※「サーバ向け説明書」規定 */
	public static readonly int NPC_AI_SITUATION_TURN_DIVISOR = 10;

	//=======================================================================================
	// ヘイト
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// ヘイトリミット値（最大値）
	/// </summary>
	public static readonly int HATE_LIMIT_MAX = 1000000;

	//=======================================================================================
	// フィールドスキル
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// テーブルに設定できるフィールドスキルの最大数
	/// </summary>
	public static readonly int FIELD_SKILL_MAX = 3;

	//=======================================================================================
	// ミッション報酬
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// ミッション報酬一括受領リクエスト毎の報酬最大数
	/// </summary>
	//* ※「サーバ向け説明書」規定 */
	public static readonly int MISSION_REWARD_MULTI_RECV_MAX = 20;

	//=======================================================================================
	// 最初に取得する情報
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// 最初に取得する情報
	/// 最初に大ボス参加する場合に取得するプレイヤーの最大数
	/// </summary>
	/* ※「サーバ向け説明書」規定 */
	public static readonly int FIRST_MATCHING_MAX = 100;

	//=======================================================================================
	// バトル用
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// アバターの名前の最大文字列サイズ
	/// </summary>
	public static readonly sbyte MODEL_NAME_MAX_LEN = 32;

	/// <summary>
	/// アバターの名前の最大バイト数
	/// </summary>
	public static readonly sbyte MODEL_NAME_MAX_BLEN = (sbyte)(MODEL_NAME_MAX_LEN * UTF8_BYTE_MAX);

	//=======================================================================================
	// バトル用
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// バトルのキャラクター1人につき最大所持パラメータ数
	/// </summary>
	public static readonly int ATTR_BASE_MAX = 10;

	/// <summary>
	/// マルチアタック対応パラメータがマルチアタック扱いになるヒット回数
	/// </summary>
	public static readonly short MULTI_ATTR_JOIN_MAX = 2;

	//=======================================================================================
	// バトルアタッチメント
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// アバターに所持できるコスチュームの最大数
	/// </summary>
	public static readonly int COSTUME_MAX = 100;

	/// <summary>
	/// パーツマスタの登録最大数
	/// </summary>
	public static readonly int AVATAR_PARTS_MAX = 100;

	/// <summary>
	/// アバターパーツデッキ  アーサーごとに保存可能な数
	/// </summary>
	public static readonly sbyte AVATAR_PARTS_DECK_MAX_PER_ARTHUR = 1;

	/// <summary>
	/// アバターパーツデッキの全アーサー合計の保存可能な数
	/// </summary>
	public static readonly int AVATAR_PARTS_DECK_MAX = ARTHUR_TYPE_MAX * AVATAR_PARTS_DECK_MAX_PER_ARTHUR;

	//=======================================================================================
	// サーバ同士のやりとり
	//---------------------------------------------------------------------------------------
	// REST(OpenSocialの代替)で行うサーバ通信

	/// <summary>
	/// サーバ間に渡すパラメータの最大バイト数
	/// </summary>
	public static readonly int BRIDGE_PEOPLE_DEVICE_TOKEN_LEN = 255;
	/// <summary>
	/// Byte bound for the device token passed between servers: 255 characters * 3 = 765 bytes.
	/// </summary>
	public static readonly int BRIDGE_PEOPLE_DEVICE_TOKEN_BLEN = BRIDGE_PEOPLE_DEVICE_TOKEN_LEN * UTF8_BYTE_MAX;

	/// <summary>
	/// タグ名の文字列サイズ
	/// </summary>
	public static readonly int BRIDGE_PEOPLE_TAG_NAME_LEN = 12;
	/// <summary>
	/// 12 characters * 3 = 36 bytes for a tag name.
	/// </summary>
	public static readonly int BRIDGE_PEOPLE_TAG_NAME_BLEN = BRIDGE_PEOPLE_TAG_NAME_LEN * UTF8_BYTE_MAX;

	/// <summary>
	/// ニックネームの文字列サイズ
	/// </summary>
	public static readonly int BRIDGE_PEOPLE_NICK_NAME_LEN = 12;
	/// <summary>
	/// 12 characters * 3 = 36 bytes for a nickname, the same size as the tag name. The two are kept
	/// separate so either can change alone.
	/// </summary>
	public static readonly int BRIDGE_PEOPLE_NICK_NAME_BLEN = BRIDGE_PEOPLE_NICK_NAME_LEN * UTF8_BYTE_MAX;

	/// <summary>
	/// URLの文字列サイズ
	/// </summary>
	public static readonly int BRIDGE_PEOPLE_URL_LEN = 128;
	/// <summary>
	/// 128 characters * 3 = 384 bytes for a URL field.
	/// </summary>
	public static readonly int BRIDGE_PEOPLE_URL_BLEN = BRIDGE_PEOPLE_URL_LEN * UTF8_BYTE_MAX;

	/// <summary>
	/// 自由欄の文字列サイズ
	/// </summary>
	public static readonly int BRIDGE_PEOPLE_INTRODUCTION_LEN = 65535;
	/// <summary>
	/// 65535 characters * 3 = 196605 bytes. This is past the ushort range, so it needs int. Any
	/// buffer or length field sized from it must also be int-wide.
	/// </summary>
	public static readonly int BRIDGE_PEOPLE_INTRODUCTION_BLEN = BRIDGE_PEOPLE_INTRODUCTION_LEN * UTF8_BYTE_MAX;

	/// <summary>
	/// 課金ポイントするサイズ
	/// </summary>
	public static readonly int BRIDGE_COIN_DEPOSIT_NAME_LEN = 64;
	/// <summary>
	/// 64 characters * 3 = 192 bytes for the deposit name.
	/// </summary>
	public static readonly int BRIDGE_COIN_DEPOSIT_NAME_BLEN = BRIDGE_COIN_DEPOSIT_NAME_LEN * UTF8_BYTE_MAX;

	/// <summary>
	/// 課金商品購入するサイズ
	/// </summary>	
	public static readonly int BRIDGE_COIN_PAYMENT_NAME_LEN = 64;
	/// <summary>
	/// 64 characters * 3 = 192 bytes for the payment name. It is kept apart from the deposit name
	/// even though the size is the same.
	/// </summary>
	public static readonly int BRIDGE_COIN_PAYMENT_NAME_BLEN = BRIDGE_COIN_PAYMENT_NAME_LEN * UTF8_BYTE_MAX;

	//=======================================================================================
	// 招待チェック
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// 自分のinvite長
	/// </summary>
	public static readonly int INVITEID_MAX = 9;	/* ※「サーバ向け説明書」規定 */

	/// <summary>
	/// 他人のinvite長(?)
	/// </summary>
	/* ※「サーバ向け説明書」規定 */
	public static readonly int INVITECODE_RECV_SETPUP_MAX = 30;

	/// <summary>
	/// コード受付を解放するレベル
	/// </summary>
	/* ※「サーバ向け説明書」規定 */
	public static readonly int INVITECODE_UNLOCK_LV = 20;

	//=======================================================================================
	// OpenSocial
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// OAuth認証で使う定数
	/// </summary>
	public static readonly string OAUTH_CONSUMER_KEY = "oauth_consumer_key";
	/// <summary>
	/// OAuth 1.0 protocol parameter names. They go into the request and into the signature base
	/// string exactly as written here, so the spelling and case must not change.
	/// </summary>
	public static readonly string OAUTH_CONSUMER_SECRET = "oauth_consumer_secret";
	/// <summary>
	/// Per-request nonce parameter name.
	/// </summary>
	public static readonly string OAUTH_NONCE = "oauth_nonce";
	/// <summary>
	/// Timestamp parameter name. In OAuth 1.0 its value is seconds since the Unix epoch.
	/// </summary>
	public static readonly string OAUTH_TIMESTAMP = "oauth_timestamp";
	/// <summary>
	/// Parameter name that says which signature method was used.
	/// </summary>
	public static readonly string OAUTH_SIGNATURE_METHOD = "oauth_signature_method";
	/// <summary>
	/// Version parameter name.
	/// </summary>
	public static readonly string OAUTH_VERSION = "oauth_version";
	/// <summary>
	/// Token parameter name.
	/// </summary>
	public static readonly string OAUTH_TOKEN = "oauth_token";
	/// <summary>
	/// Parameter name under which the computed signature itself is sent. It is left out of the base
	/// string that the signature is computed over.
	/// </summary>
	public static readonly string OAUTH_SIGNATURE = "oauth_signature";
	/// <summary>
	/// Body hash parameter name, from the OAuth body hash extension. It lets a request body that is
	/// not form-encoded be covered by the signature.
	/// </summary>
	public static readonly string OAUTH_BODY_HASH = "oauth_body_hash";

	/// <summary>
	/// フレンド数上限 / ＯpenSocialで一度に取りに行けるフレンド数上限
	/// </summary>
	public static readonly int OPENSOCIAL_PEOPLE_MAX_CNT = 100;

	/// <summary>
	/// フレンド数上限
	/// </summary>
	public static readonly int OPENSOCIAL_FRIENDLIST_MAX_CNT = 100;

	/// <summary>
	/// ユーザーIDの文字サイズ
	/// </summary>
	public static readonly int OPENSOCIAL_USERID_MAX = 32;
	/// <summary>
	/// ユーザーIDの最大バイト数
	/// </summary>
	public static readonly int OPENSOCIAL_USERID_MAX_BYTE = OPENSOCIAL_USERID_MAX * UTF8_BYTE_MAX;

	/// <summary>
	/// ユーザーネームの文字サイズ
	/// </summary>
	public static readonly int OPENSOCIAL_DISPLAYNAME_MAX = 1024;
	/// <summary>
	/// ユーザーネームの最大バイト数
	/// </summary>
	public static readonly int OPENSOCIAL_DISPLAYNAME_MAX_BYTE = OPENSOCIAL_DISPLAYNAME_MAX * UTF8_BYTE_MAX;

	/// <summary>
	/// ユーザーのサムネイル画像のURLの文字サイズ
	/// </summary>
	public static readonly int OPENSOCIAL_THUMBNAILURL_MAX = 256;
	/// <summary>
	/// ユーザーのサムネイル画像のURLの最大バイト数
	/// </summary>
	public static readonly int OPENSOCIAL_THUMBNAILURL_MAX_BYTE = OPENSOCIAL_THUMBNAILURL_MAX * UTF8_BYTE_MAX;

	/// <summary>
	/// 地域の文字サイズ
	/// </summary>
	public static readonly int OPENSOCIAL_REGION_MAX = 1024;
	/// <summary>
	/// 地域の最大バイト数
	/// </summary>
	public static readonly int OPENSOCIAL_REGION_MAX_BYTE = OPENSOCIAL_REGION_MAX * UTF8_BYTE_MAX;

	/// <summary>
	/// ユーザー種別の文字サイズ
	/// </summary>
	public static readonly int OPENSOCIAL_USER_TYPE_MAX = 1024;
	/// <summary>
	/// ユーザー種別の最大バイト数
	/// </summary>
	public static readonly int OPENSOCIAL_USER_TYPE_MAX_BYTE = OPENSOCIAL_USER_TYPE_MAX * UTF8_BYTE_MAX;

	/// <summary>
	/// ユーザーハッシュの文字サイズ
	/// </summary>
	public static readonly int OPENSOCIAL_USER_HASH_MAX = 1024;
	/// <summary>
	/// ユーザーハッシュの最大バイト数
	/// </summary>
	public static readonly int OPENSOCIAL_USER_HASH_MAX_BYTE = OPENSOCIAL_USER_HASH_MAX * UTF8_BYTE_MAX;

	/// <summary>
	/// ユーザーランクの文字サイズ
	/// </summary>
	public static readonly int OPENSOCIAL_USER_GRADE_MAX = 1024;
	/// <summary>
	/// ユーザーランクの最大バイト数
	/// </summary>
	public static readonly int OPENSOCIAL_USER_GRADE_MAX_BYTE = OPENSOCIAL_USER_GRADE_MAX * UTF8_BYTE_MAX;

	/// <summary>
	/// メール送信数上限
	/// </summary>
	public static readonly int OPENSOCIAL_MESSAGE_SEND_MAX = 20;

	/// <summary>
	/// メールタイトルの文字サイズ
	/// </summary>
	public static readonly int OPENSOCIAL_MESSAGE_TITLE_MAX = 13;
	/// <summary>
	/// メールタイトルの最大バイト数
	/// </summary>
	public static readonly int OPENSOCIAL_MESSAGE_TITLE_MAX_BYTE = OPENSOCIAL_MESSAGE_TITLE_MAX * UTF8_BYTE_MAX;

	/// <summary>
	/// メール本文の文字サイズ
	/// </summary>
	public static readonly int OPENSOCIAL_MESSAGE_BODY_MAX = 50;
	/// <summary>
	/// メール本文の最大バイト数
	/// </summary>
	public static readonly int OPENSOCIAL_MESSAGE_BODY_MAX_BYTE = OPENSOCIAL_MESSAGE_BODY_MAX * UTF8_BYTE_MAX;

	/// <summary>
	/// フォロワー数上限
	/// </summary>
	public static readonly int OPENSOCIAL_IGNORELIST_MAX_CNT = 20;

	/// <summary>
	/// 商品IDの文字列サイズ
	/// </summary>
	public static readonly int OPENSOCIAL_ITEMID_MAX = 64;
	/// <summary>
	/// 商品IDの最大バイト数
	/// </summary>
	public static readonly int OPENSOCIAL_ITEMID_MAX_BYTE = OPENSOCIAL_ITEMID_MAX * UTF8_BYTE_MAX;

	/// <summary>
	/// 商品名の文字列サイズ　
	/// </summary>
	public static readonly int OPENSOCIAL_ITEMNAME_MAX = 64;
	/// <summary>
	/// 商品名の最大バイト数
	/// </summary>
	public static readonly int OPENSOCIAL_ITEMNAME_MAX_BYTE = OPENSOCIAL_ITEMNAME_MAX * UTF8_BYTE_MAX;

	//=======================================================================================
	// プレゼントボックス　
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// プレゼントボックスの最大数
	/// </summary>
	public static readonly int PRESENT_BOX_MAX = 500;

	/// <summary>
	/// プレゼント受取済みボックスの最大数
	/// </summary>
	public static readonly int PRESENT_BOX_HISTORY_MAX = 100;

	/// <summary>
	/// プレゼントボックスのコメント文字列
	/// </summary>
	public static readonly int PRESENT_BOX_COMMENT_MAX = 44;

	/// <summary>
	/// プレゼントボックスのコメント文字列のバイト数
	/// </summary>
	public static readonly int PRESENT_BOX_COMMENT_MAX_BYTE = PRESENT_BOX_COMMENT_MAX * UTF8_BYTE_MAX;

	/// <summary>
	/// 一括受け取りの最大数
	/// </summary>
	public static readonly int PRESENT_BOX_MULTI_RECV_MAX = 20;

	//=======================================================================================
	// 購入　課金系
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// 商品数の上限
	/// </summary>
	public static readonly int PURCHASE_PRODUCT_MAX = 128;

	/// <summary>
	/// 商品IDの文字列サイズ
	/// </summary>
	public static readonly int PURCHASE_PRODUCTID_MAX_LEN = 256;

	/// <summary>
	/// 商品名の文字列サイズ
	/// </summary>
	public static readonly int PURCHASE_PRODUCT_NAME_LEN = 256;

	/// <summary>
	/// 領収書データの文字列サイズ
	/// </summary>
	/* ※「サーバ向け説明書」規定 */
	public static readonly int PURCHASE_BILL_RECEIPT_JSON_MAX_LEN = 4096;

	/// <summary>
	/// 決済IDの文字列サイズ
	/// </summary>
	/* ※「サーバ向け説明書」規定 */
	public static readonly int PURCHASE_PAYMENTID_MAX_LEN = 256;

	/// <summary>
	/// 商品の最大金額
	/// </summary>
	public static readonly int PURCHASE_PRODUCT_PRICE_MAX = 100000;

	//* AppStoreのTransaction_ID(UUID) */
	//* 非公開API(quantity)   AppStore */
	//* 非公開API(product_date)   AppStore */
	public static readonly int APPSTORE_TRANSACTIONID_MAX_LEN = PURCHASE_PAYMENTID_MAX_LEN;
	/// <summary>
	/// Length bound for the quantity field read from an App Store receipt.
	/// </summary>
	public static readonly int APPSTORE_QUANTITY_MAX_LEN = 32;
	/// <summary>
	/// Length bound for the product date field read from an App Store receipt.
	/// </summary>
	public static readonly int APPSTORE_PRODUCT_DATE_MAX_LEN = 64;
	/// <summary>
	/// A count, not a string length like its neighbours.
	/// </summary>
	public static readonly int APPSTORE_UNVERIFIED_RECEIPT_PROCESS_MAX = 1;

	/// <summary>
	/// Google Playの文字列サイズ
	/// </summary>
	//* http://developer.android.com/google/play/billing/billing_reference.html#billing-result-table-etc */
	//* 暗号化して 344 byte、署名 256 byte→base64でエンコードしているが、丸め込んで512 */
	public static readonly int GOOGLEPLAY_SIGNATURE_MAX_LEN = 512;

	/// <summary>
	/// Same 512 bound as the signature.
	/// </summary>
	public static readonly int GOOGLEPLAY_TOKEN_MAX_LEN = 512;

	/// <summary>
	/// Shares PURCHASE_PAYMENTID_MAX_LEN (256) with APPSTORE_TRANSACTIONID_MAX_LEN. Raising the
	/// payment ID length raises the order ID and transaction ID bounds together.
	/// </summary>
	public static readonly int GOOGLEPLAY_ORDERID_MAX_LEN = PURCHASE_PAYMENTID_MAX_LEN;

	/// <summary>
	/// Google Playのパッケージ名サイズ
	/// </summary>
	public static readonly int GOOGLEPLAY_PACKAGE_MAX_LEN = 128;

	/// <summary>
	/// Google PlayのdeveloperPayloadサイズ
	/// </summary>
	public static readonly int GOOGLEPLAY_DEV_PAYLOAD_MAX_LEN = 128;

	//=======================================================================================
	// プッシュ通知
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// 開発用URLのトークンの最大数
	/// </summary>
	public static readonly int PUSHMESSAGE_MAX = 100;

	/// <summary>
	/// 開発用URLのトークンの文字列サイズ
	/// </summary>
	public static readonly int PUSHMESSAGE_MAX_BYTE = PUSHMESSAGE_MAX * UTF8_BYTE_MAX;

	/// <summary>
	/// 開発用URLのトークンの行の最大数
	/// </summary>
	//* バージョン / push 送信 / サーバー情報 */
	public static readonly int PUSHMESSAGE_LINE_MAX = 4;

	/// <summary>
	/// 開発用URLのトークンの最大バイト数
	/// </summary>
	public static readonly int PUSHMESSAGE_TOKEN_MAX_BYTE = 256;

	//=======================================================================================
	// シリアルコード
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// シリアルコードの文字列サイズ
	/// </summary>
	/* ※「サーバ向け説明書」規定 */
	public static readonly int SERIALCODE_LEN_MAX = 16;
	/// <summary>
	/// シリアルコードの最大バイト数
	/// </summary>
	public static readonly int SERIALCODE_LEN_MAX_BYTE = SERIALCODE_LEN_MAX;

	/// <summary>
	/// シリアルコードのギフトの最大数
	/// </summary>
	public static readonly sbyte SERIALCODE_GIFT_STEPUP_MAX = 10;

	/// <summary>
	/// シリアルコードのコンプリートギフトの最大数
	/// </summary>
	public static readonly sbyte SERIALCODE_COMPLETE_GIFT_ID_MAX = 5;

	/// <summary>
	/// シリアルコードのコンプリートギフトのカウント数の最大数
	/// </summary>
	public static readonly int SERIALCODE_COMPLETE_COUNT_LIST_MAX = 100;

	/// <summary>
	/// スケジュールのサイクルが指定の「日」だった場合における
	/// シリアルコードの１スロットあたりの最大数
	/// </summary>
	public static readonly int SERIALCODE_SCHEDULE_MAX = 500;

	//=======================================================================================
	// バトル5
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// バトルコンディションID1つあたり行動できる行動者の最大数
	/// </summary>
	public static readonly sbyte BATTLE_MEMBER_BUFF_MAX = 32;

	/// <summary>
	/// 敵AIの行動パターンの最大数
	/// </summary>
	/* ※「サーバ向け説明書」規定 */
	public static readonly int BATTLE_ENEMY_AI_PATTERN_NUM = 10;

	/// <summary>
	/// バトル5のカードデッキ最大数
	/// </summary>
	/* ※「サーバ向け説明書」規定 */
	public static readonly sbyte BATTLE5_CARD_DECK_MAX = 10;

	/// <summary>
	/// バトル5の1ターン毎のカード手札数
	/// </summary>
	public static readonly sbyte BATTLE5_CARD_HAND_MAX = 5;

	/// <summary>
	/// バトル5の1面のパーティに登録可能なユーザーの数
	/// </summary>
	/* ※「サーバ向け説明書」規定 */
	public static readonly sbyte BATTLE5_USER_MAX = 4;

	/// <summary>
	/// バトル5の1面のパーティに登録可能なカードの数(PvPのプレイヤーのパーティ登録最大数)
	/// </summary>
	/* ※「サーバ向け説明書」規定 */
	public static readonly sbyte BATTLE5_PVP_USER_MAX = 8;

	/// <summary>
	/// 最大敵人数
	/// </summary>
	public static readonly sbyte BATTLE5_ENEMY_MAX = 4;

	/// <summary>
	/// 以下の配列定義のサイズ定義用
	/// バトル5の1面のパーティに登録可能なユーザーの数 *
	/// バトル5のカードデッキ最大数
	/// </summary>
	//* 独自定義 */
	public static readonly int BATTLE5_TEAM_DECK_MAX = BATTLE5_USER_MAX * BATTLE5_CARD_DECK_MAX;

	/// <summary>
	/// バトル5の敵の「誰が」「誰に」「通常、特殊、チャージ（直近3つの）」行動を保存できる最大数
	/// </summary>
	//* 独自定義 */
	public static readonly int BATTLE5_ENEMY_ACTION_MAX = 20;

	/// <summary>
	/// バトル5の「カードスキルx倍」の最大適用ターン数
	/// </summary>
	/* ※「サーバ向け説明書」規定 */
	public static readonly int BATTLE5_HELP_CARD_SKILL_EXEC_TURN_MAX = 10;

	/// <summary>
	/// バトル5の認証検証(ハッシュ値)に必要なターン数上限
	/// </summary>
	/* ※「サーバ向け説明書」規定 */
	public static readonly int BATTLE5_VERIFY_TURN_MAX = 100;

	/// <summary>
	/// バトル5の「attr_base」「attr_plus」「hp」「hp_max」パラメータの最大値
	/// </summary>
	/* ※「サーバ向け説明書」規定 */
	public static readonly int BATTLE5_USER_PARAM_MAX = 99999;

	/// <summary>
	/// バトル5「パラメータ改善」 ある程度高いライン
	/// </summary>
	/* ※一人当たりに設定される値(HP) */
	public static readonly int BATTLE5_USER_MAX_HP_HIGH = 999999;

	/// <summary>
	/// バトル5「パラメータ改善」 HP管理ありの低いライン
	/// </summary>
	/* ※一人当たりに設定される値(HP) */
	public static readonly int BATTLE5_USER_MAX_HP_LOW = 500;

	/// <summary>
	/// バトル5でカードにつけられるコストの最大数
	/// </summary>
	/* ※「サーバ向け説明書」規定 */
	public static readonly int BATTLE5_MEMBER_COST_MAX = 10;

	/// <summary>
	/// バトル5で配置できるカードの枚数
	/// </summary>
	/* ※「サーバ向け説明書」規定 */
	public static readonly sbyte BATTLE5_PLAY_CARD_MAX = 5;
	/// <summary>
	/// バトル5の1（チーム）PTの配置最大数
	/// </summary>
	public static readonly int BATTLE5_TEAM_PLAY_CARD_MAX = BATTLE5_USER_MAX * BATTLE5_PLAY_CARD_MAX;	/* 味方1PTの配置最大数 */

	/// <summary>
	/// バトル5の1（PvP）PTの配置最大数
	/// </summary>
	//* 上と同じ（プレイヤー同士の対人戦の方） */
	public static readonly int BATTLE5_PVP_USER_PLAY_CARD_MAX = BATTLE5_PVP_USER_MAX * BATTLE5_PLAY_CARD_MAX;	/* PvPで選択できる配置数 */
}

/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// ソロプレイ用ボス一覧取得
   /// </summary>
   public class TeamBattleSoloShowReceiveData
   {
      /// <summary>
      /// 標準ボスグループ一覧配列
      /// </summary>
      public TeamBattleBossGroupInfo[]   normal_groups;
      /// <summary>
      /// イベントボスグループ一覧配列
      /// </summary>
      public TeamBattleBossGroupInfo[]   event_groups;
      /// <summary>
      /// パートナーのアーサー配列
      /// </summary>
      public ArthurPartnerInfo[]   arthurs;
   }

   /// <summary>
   /// ソロプレイ開始
   /// </summary>
   public class TeamBattleSoloStartReceiveData
   {
      /// <summary>
      /// パートナーのデッキ配列
      /// </summary>
      public PartnerDeckInfo[]   partner_deck;
      /// <summary>
      /// 乱数シード
      /// </summary>
      public int   seed;
      /// <summary>
      /// 戦闘情報配列
      /// </summary>
      public TeamBattleSoloBattleInfo[]   battles;
      /// <summary>
      /// 無制限フリーコンティニューが有効ならば1
      /// </summary>
      public sbyte   is_unlimited_free_continue;
      /// <summary>
      /// 無制限フリーコンティニュー称号のレベル
      /// </summary>
      public int   unlimited_free_continue_lv;
      /// <summary>
      /// フリーコンティニュー残り回数
      /// </summary>
      public int   free_continue_remain;
      /// <summary>
      /// 初期コスト
      /// </summary>
      public int   cost_initial;
   }

   /// <summary>
   /// ソロプレイコンティニュー
   /// </summary>
   public class TeamBattleSoloContinueReceiveData
   {
      /// <summary>
      /// プレイヤーの保持しているコイン数(通常)
      /// </summary>
      public int   coin;
      /// <summary>
      /// プレイヤーの保持しているコイン数(無料)
      /// </summary>
      public int   coin_free;
      /// <summary>
      /// フリーコンティニュー残り回数
      /// </summary>
      public int   free_continue_remain;
   }

   /// <summary>
   /// オンラインマルチ用ルーム生成リクエスト
   /// </summary>
   public class TeamBattleMultiRoomCreateReceiveData
   {
      /// <summary>
      /// 無制限フリーコンティニューが有効ならば1
      /// </summary>
      public sbyte   is_unlimited_free_continue;
      /// <summary>
      /// 無制限フリーコンティニュー称号のレベル (コンティニュー回数によって称号レベルが上がっていく)
      /// </summary>
      public int   unlimited_free_continue_lv;
      /// <summary>
      /// フリーコンティニュー残り回数
      /// </summary>
      public int   free_continue_remain;
      /// <summary>
      /// 探索開始したゲームサーバの接続情報
      /// </summary>
      public BattleSvInfo   battlesv = new BattleSvInfo();
   }

   /// <summary>
   /// マルチプレイ用ボス一覧取得
   /// </summary>
   public class TeamBattleMultiShowReceiveData
   {
      /// <summary>
      /// 標準ボスグループ一覧配列
      /// </summary>
      public TeamBattleBossGroupInfo[]   normal_groups;
      /// <summary>
      /// イベントボスグループ一覧配列
      /// </summary>
      public TeamBattleBossGroupInfo[]   event_groups;
   }

   /// <summary>
   /// ルーム検索
   /// </summary>
   public class TeamBattleMultiRoomSearchReceiveData
   {
      /// <summary>
      /// ルーム配列
      /// </summary>
      public TeamBattleRoomInfo[]   rooms;
   }

   /// <summary>
   /// ルーム検索
   /// </summary>
   public class TeamBattleMultiRoomSearchArthurTypeReceiveData
   {
      /// <summary>
      /// アーサーの種類(0:光,1:影)
      /// </summary>
      public sbyte   arthur_type;
      /// <summary>
      /// 募集中ルーム数(自分が選択した属性も含めての数)
      /// </summary>
      public sbyte   matching_room_num;
   }

   /// <summary>
   /// ルーム検索
   /// </summary>
   public class TeamBattleMultiRoomSearchForStressReceiveData
   {
      /// <summary>
      /// 見つけたroomid
      /// </summary>
      public long   roomid;
      /// <summary>
      /// アーサーの種類(0:光,1:影)
      /// </summary>
      public sbyte   arthur_type;
   }

   /// <summary>
   /// ルーム入室
   /// </summary>
   public class TeamBattleMultiRoomEnterReceiveData
   {
      /// <summary>
      /// 無制限フリーコンティニューが有効ならば1
      /// </summary>
      public sbyte   is_unlimited_free_continue;
      /// <summary>
      /// 無制限フリーコンティニュー称号のレベル (コンティニュー回数によって称号レベルが上がっていく)
      /// </summary>
      public int   unlimited_free_continue_lv;
      /// <summary>
      /// フリーコンティニュー残り回数
      /// </summary>
      public int   free_continue_remain;
      /// <summary>
      /// 探索開始したゲームサーバの接続情報
      /// </summary>
      public BattleSvInfo   battlesv = new BattleSvInfo();
   }

   /// <summary>
   /// 戦闘リザルト報酬受取(招集かけていない場合はこれで強制退出になる)
   /// </summary>
   public class TeamBattleResultReceiveData
   {
      /// <summary>
      /// 獲得リザルト報酬(type:cardは含んでいない)
      /// </summary>
      public ResultRewardInfo[]   result_rewards;
      /// <summary>
      /// 初回クリア報酬(結果はresult_rewardsに飛ぶ)
      /// </summary>
      public ResultRewardInfo[]   clear_rewards;
      /// <summary>
      /// ルーム内でキラ♪を選択した結果の報酬
      /// </summary>
      public FameResultRewardInfo[]   fame_rewards;
      /// <summary>
      /// 退出者を含めないルーム参加者全員の最新カードデータ
      /// </summary>
      public CardInfo[]   deck_cards;
      /// <summary>
      /// カードの獲得によりカードレベル、カードスキルレベルが上限に達した時に退化したカードが返却される.
      /// </summary>
      public CardInfo[]   new_cards;
      /// <summary>
      /// 退化したカードが登録したことがないカードだった場合に返却されるスタックカード.
      /// </summary>
      public CardStackInfo[]   new_stack_cards;
      /// <summary>
      /// 獲得したアイテム
      /// </summary>
      public ItemInfo[]   new_items;
      /// <summary>
      /// 1以上のリザルト報酬(resut_rewards, clear_rewards, fame_rewardsの合計)がプレゼント箱に格納されていれば1.
      /// </summary>
      public sbyte   is_result_reward_in_present_box;
      /// <summary>
      /// 初回クリア報酬がプレゼント箱に格納されていれば1
      /// </summary>
      public sbyte   is_clear_reward_in_present_box;
      /// <summary>
      /// キラ♪報酬がプレゼント箱に格納されていれば1
      /// </summary>
      public sbyte   is_fame_reward_in_present_box;
      /// <summary>
      /// ルーム参加者リスト
      /// </summary>
      public FriendUserInfo[]   members;
      /// <summary>
      /// ルーム参加者の現在のオンライン状態(0:オフライン, 1:オンライン)
      /// </summary>
      public sbyte[]   members_is_online;
      /// <summary>
      /// 探索終了時点で達成しているクリア条件一覧
      /// </summary>
      public UnlockNotificationInfo[]   unlock_notice;
      /// <summary>
      /// ユーザ情報
      /// </summary>
      public UserInfo   user = new UserInfo();
   }
}

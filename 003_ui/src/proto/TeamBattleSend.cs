/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// ソロプレイ用ボス一覧取得
   /// </summary>
   public class TeamBattleSoloShowSendData
   {
   }

   /// <summary>
   /// ソロプレイ開始
   /// </summary>
   public class TeamBattleSoloStartSendData
   {
      /// <summary>
      /// ボスID
      /// </summary>
      public int   bossid;
      /// <summary>
      /// アーサーの種類(0:光,1:影)
      /// </summary>
      public sbyte   deck_arthur_type;
      /// <summary>
      /// 使用デッキインデックス
      /// </summary>
      public sbyte   deck_arthur_type_idx;
      /// <summary>
      /// パートナーのデッキ選択配列
      /// </summary>
      public PartnerDeckSelectInfo[]   partner_deck_selects;
   }

   /// <summary>
   /// ソロプレイ終了
   /// </summary>
   public class TeamBattleSoloEndSendData
   {
      /// <summary>
      /// 進行度
      /// </summary>
      public int   progress;
      /// <summary>
      /// クリアしたか否か(0:失敗、1:成功)
      /// </summary>
      public sbyte   is_clear;
      /// <summary>
      /// 入力コマンド配列
      /// </summary>
      public string[]   input_cmd;
      /// <summary>
      /// 倒した敵のビット配列
      /// </summary>
      public int[]   enemy_dead_bit;
   }

   /// <summary>
   /// ソロプレイコンティニュー
   /// </summary>
   public class TeamBattleSoloContinueSendData
   {
      /// <summary>
      /// 支払方法
      /// </summary>
      public sbyte   pay_type;
      /// <summary>
      /// 進行度
      /// </summary>
      public int   progress;
      /// <summary>
      /// 入力コマンド配列
      /// </summary>
      public string[]   input_cmd;
      /// <summary>
      /// 倒した敵のビット配列
      /// </summary>
      public int[]   enemy_dead_bit;
   }

   /// <summary>
   /// オンラインマルチ用ルーム生成リクエスト
   /// </summary>
   public class TeamBattleMultiRoomCreateSendData
   {
      /// <summary>
      /// ボスID
      /// </summary>
      public int   bossid;
      /// <summary>
      /// アーサーの種類(0:光,1:影)
      /// </summary>
      public sbyte   deck_arthur_type;
      /// <summary>
      /// 使用デッキインデックス
      /// </summary>
      public sbyte   deck_arthur_type_idx;
      /// <summary>
      /// ルームタイプ
      /// </summary>
      public sbyte   room_type;
      /// <summary>
      /// 合言葉. ルームタイプがパスワード有りの時のみ有効
      /// </summary>
      public string   pass;
      /// <summary>
      /// デッキレート. ルームタイプがランク限定の時のみ有効
      /// </summary>
      public sbyte   deck_rank;
      /// <summary>
      /// キラ♪HP設定値. 0:設定なし
      /// </summary>
      public int   hp;
      /// <summary>
      /// キラ♪フレーム数設定値. 0:設定なし
      /// </summary>
      public short   fame;
      /// <summary>
      /// 入室メッセージ
      /// </summary>
      public string   comment;
   }

   /// <summary>
   /// マルチプレイ用ボス一覧取得
   /// </summary>
   public class TeamBattleMultiShowSendData
   {
   }

   /// <summary>
   /// ルーム検索
   /// </summary>
   public class TeamBattleMultiRoomSearchSendData
   {
      /// <summary>
      /// アーサーの種類(0:光,1:影)
      /// </summary>
      public sbyte   deck_arthur_type;
      /// <summary>
      /// 使用デッキインデックス
      /// </summary>
      public sbyte   deck_arthur_type_idx;
      /// <summary>
      /// ボスID
      /// </summary>
      public int   bossid;
      /// <summary>
      /// 検索キーを合言葉指定するときに利用する.
      /// </summary>
      public string   pass;
   }

   /// <summary>
   /// ルーム検索
   /// </summary>
   public class TeamBattleMultiRoomSearchArthurTypeSendData
   {
   }

   /// <summary>
   /// ルーム検索
   /// </summary>
   public class TeamBattleMultiRoomSearchForStressSendData
   {
   }

   /// <summary>
   /// ルーム入室
   /// </summary>
   public class TeamBattleMultiRoomEnterSendData
   {
      /// <summary>
      /// 入室したいルームのroomid.
      /// </summary>
      public long   roomid;
      /// <summary>
      /// アーサーの種類(0:光,1:影)
      /// </summary>
      public sbyte   deck_arthur_type;
      /// <summary>
      /// 使用デッキインデックス
      /// </summary>
      public sbyte   deck_arthur_type_idx;
   }

   /// <summary>
   /// 戦闘リザルト報酬受取(招集かけていない場合はこれで強制退出になる)
   /// </summary>
   public class TeamBattleResultSendData
   {
      /// <summary>
      /// ルームID
      /// </summary>
      public long   roomid;
   }
}

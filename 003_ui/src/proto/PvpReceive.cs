/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// オススメ相手リクエスト
   /// </summary>
   public class PvpShowReceiveData
   {
      /// <summary>
      /// 0:勝ち, 1:負け
      /// </summary>
      public int   result;
      /// <summary>
      /// PVPポイント
      /// </summary>
      public int   pvp_point;
      /// <summary>
      /// バトル可能チャレンジ回数
      /// </summary>
      public int   challenge;
   }

   /// <summary>
   /// PVP戦場開始リクエスト
   /// </summary>
   public class PvpStartReceiveData
   {
      /// <summary>
      /// 0:成功, 1:失敗
      /// </summary>
      public int   result;
      /// <summary>
      /// バトルの一意キー(TeamBattleSoloやTeamBattleMultiは別のものを使用)
      /// </summary>
      public int   btluid;
      /// <summary>
      /// 戦場id
      /// </summary>
      public int   fieldid;
      /// <summary>
      /// ジミックid
      /// </summary>
      public int   gimmickid;
      /// <summary>
      /// 初期コスト
      /// </summary>
      public int   cost_initial;
      /// <summary>
      /// 乱数シード的なヤツ
      /// </summary>
      public int   seed;
      /// <summary>
      /// PVP相手のデッキ情報
      /// </summary>
      public PvpEnemyDeckInfo[]   pvp_enemy_deck;
      /// <summary>
      /// Starts as an empty PvpEnemyInfo, so it stays non-null when the key is absent. Read result
      /// first, because 0 means success and 1 means failure.
      /// </summary>
      public PvpEnemyInfo   enemy_info = new PvpEnemyInfo();
   }

   /// <summary>
   /// PVPバトル開始リクエスト
   /// </summary>
   public class DebugPvpStartReceiveData
   {
      /// <summary>
      /// 0:成功, 1:失敗
      /// </summary>
      public int   result;
      /// <summary>
      /// バトルの一意キー(TeamBattleSoloやTeamBattleMultiは別のものを使用)
      /// </summary>
      public int   btluid;
      /// <summary>
      /// 戦場id
      /// </summary>
      public int   fieldid;
      /// <summary>
      /// ジミックid
      /// </summary>
      public int   gimmickid;
      /// <summary>
      /// 初期コスト
      /// </summary>
      public int   cost_initial;
      /// <summary>
      /// 乱数シード的なヤツ
      /// </summary>
      public int   seed;
      /// <summary>
      /// PVP相手のデッキ情報
      /// </summary>
      public PvpEnemyDeckInfo[]   pvp_enemy_deck;
      /// <summary>
      /// Declares the same fields as PvpStartReceiveData, and enemy_info is likewise non-null by
      /// default.
      /// </summary>
      public PvpEnemyInfo   enemy_info = new PvpEnemyInfo();
   }

   /// <summary>
   /// PVPバトル終了リクエスト
   /// </summary>
   public class PvpEndReceiveData
   {
      /// <summary>
      /// 0:正常, 1:異常
      /// </summary>
      public int   result;
      /// <summary>
      /// 変更前PVPポイント
      /// </summary>
      public int   bf_pvp_point;
      /// <summary>
      /// 変更後PVPポイント(同値でも0は入らない)
      /// </summary>
      public int   af_pvp_point;
      /// <summary>
      /// チャレンジ回数
      /// </summary>
      public int   challenge;
   }
}

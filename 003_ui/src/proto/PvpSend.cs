/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// オススメ相手リクエスト
   /// </summary>
   public class PvpShowSendData
   {
   }

   /// <summary>
   /// PVP戦場開始リクエスト
   /// </summary>
   public class PvpStartSendData
   {
      /// <summary>
      /// 0:チャレンジ, 1:リベンジ
      /// </summary>
      public int   type;
      /// <summary>
      /// Left null unless assigned, and LitJson then writes JSON null for this key.
      /// </summary>
      public PvpDeckInfo[]   pvp_my_deck;
   }

   /// <summary>
   /// PVPバトル開始リクエスト
   /// </summary>
   public class DebugPvpStartSendData
   {
      /// <summary>
      /// 0:チャレンジ, 1:リベンジ
      /// </summary>
      public int   type;
      /// <summary>
      /// This request sends both decks, so the client decides the enemy side.
      /// </summary>
      public PvpDeckInfo[]   pvp_my_deck;
      public PvpDeckInfo[]   pvp_enemy_deck;
   }

   /// <summary>
   /// PVPバトル終了リクエスト
   /// </summary>
   public class PvpEndSendData
   {
      /// <summary>
      /// 戦場ID
      /// </summary>
      public int   btluid;
      /// <summary>
      /// 勝敗フラグ 0:アタッカーの負け, 1:アタッカーの勝ち
      /// </summary>
      public sbyte   is_win;
      /// <summary>
      /// 入力コマンド配列
      /// </summary>
      public string[]   input_cmd;
   }
}

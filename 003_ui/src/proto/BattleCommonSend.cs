/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// ささやき戦場、クエスト戦場、迷宮戦場、ボス戦場の戦場一覧取得
   /// </summary>
   public class StoryMainShowSendData
   {
   }

   /// <summary>
   /// ストーリー戦場開始リクエスト
   /// </summary>
   public class StoryMainStartSendData
   {
      /// <summary>
      /// メインストーリーID
      /// </summary>
      public int   story_mainid;
   }

   /// <summary>
   /// メインストーリー戦場終了リクエスト
   /// </summary>
   public class StoryMainEndSendData
   {
      /// <summary>
      /// クリアしたか否か(0:失敗、1:成功)
      /// </summary>
      public sbyte   is_clear;
   }

   /// <summary>
   /// ささやき戦場、クエスト戦場、迷宮戦場、ボス戦場の戦場一覧取得
   /// </summary>
   public class StorySubShowSendData
   {
   }

   /// <summary>
   /// ストーリー戦場開始リクエスト
   /// </summary>
   public class StorySubStartSendData
   {
      /// <summary>
      /// サブストーリーID
      /// </summary>
      public int   story_subid;
   }

   /// <summary>
   /// サブストーリー戦場終了リクエスト
   /// </summary>
   public class StorySubEndSendData
   {
      /// <summary>
      /// クリアしたか否か(0:失敗、1:成功)
      /// </summary>
      public sbyte   is_clear;
   }
}

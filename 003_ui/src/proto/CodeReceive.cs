/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// 招待コード入力
   /// </summary>
   public class InviteCodeEnterReceiveData
   {
   }

   /// <summary>
   /// シリアルコード入力
   /// </summary>
   public class SerialCodeEnterReceiveData
   {
      /// <summary>
      /// 入力されたシリアルコードの景品が受け取れる状態なら1.
      /// </summary>
      public sbyte   gift_received;
      /// <summary>
      /// 次に景品受け取れる回数.
      /// </summary>
      public int   next_gift_count;
      /// <summary>
      /// 入力したシリアルコードのラインナップ名.
      /// </summary>
      public string   lineup_name;
   }
}

/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// ガチャ一覧表示
   /// </summary>
   public class GachaShowSendData
   {
   }

   /// <summary>
   /// ガチャを引く
   /// </summary>
   public class GachaPlaySendData
   {
      /// <summary>
      /// ガチャID
      /// </summary>
      public int   gachaid;
      /// <summary>
      /// 支払方法
      /// </summary>
      public PAY_TYPE   pay_type;
      /// <summary>
      /// リザルト検証用ハッシュ.
      /// </summary>
      public string   gacha_hash;
   }

   /// <summary>
   /// ガチャ上限リセット
   /// </summary>
   public class GachaBoxResetSendData
   {
      /// <summary>
      /// ガチャID
      /// </summary>
      public int   gachaid;
   }
}

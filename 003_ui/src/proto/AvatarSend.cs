/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// アバターパーツ一覧表示
   /// </summary>
   public class AvatarPartsShowSendData
   {
   }

   /// <summary>
   /// アバターパーツ着用設定
   /// </summary>
   public class AvatarPartsSetSendData
   {
      /// <summary>
      /// アバターパーツ着用設定配列. パーツIDはAvatarPartsInfoのavatarsから拾うこと.
      /// </summary>
      public AvatarPartsDeckInfo[]   avatar_parts;
   }
}

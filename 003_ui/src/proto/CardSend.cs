/*** 自動生成ファイルです. 直接編集しないでください ***/

namespace proto
{
   /// <summary>
   /// Fusion request. Fields are public, so LitJson writes each one under its own name; renaming a
   /// field changes the JSON key the server reads.
   /// </summary>
   public class CardFusionSendData
   {
      /// <summary>
      /// 強化先カードのuniqid.
      /// </summary>
      public long   base_uniqid;
      /// <summary>
      /// 強化素材カードのuniqid.
      /// </summary>
      public long[]   add_uniqids;
      /// <summary>
      /// 強化素材カードのcardid.
      /// </summary>
      public int[]   add_cardids;
   }

   /// <summary>
   /// Evolution request. Unlike fusion, it also names the target card in to_cardid.
   /// </summary>
   public class CardEvolutionSendData
   {
      /// <summary>
      /// 進化先のカードのuniqid.
      /// </summary>
      public long   base_uniqid;
      /// <summary>
      /// 進化後のカードのcardid.
      /// </summary>
      public int   to_cardid;
      /// <summary>
      /// 進化素材カードのuniqid.
      /// </summary>
      public long[]   add_uniqids;
      /// <summary>
      /// 進化素材カードのcardid.
      /// </summary>
      public int[]   add_cardids;
   }

   public class CardSellSendData
   {
      /// <summary>
      /// カードのuniqid.
      /// </summary>
      public long[]   uniqids;
      /// <summary>
      /// カードのcardid.
      /// </summary>
      public int[]   cardids;
   }

   /// <summary>
   /// Has no fields, so it serializes as an empty JSON object.
   /// </summary>
   public class CardShow2SendData
   {
   }

   public class CardLockSendData
   {
      /// <summary>
      /// カードのuniqid.
      /// </summary>
      public long   uniqid;
   }

   public class CardUnlockSendData
   {
      /// <summary>
      /// カードのuniqid.
      /// </summary>
      public long   uniqid;
   }

   public class CardCollectionShowSendData
   {
   }

   public class CardDeckSetSendData
   {
      /// <summary>
      /// デッキ配列.
      /// </summary>
      public DeckInfo[]   decks;
   }
}

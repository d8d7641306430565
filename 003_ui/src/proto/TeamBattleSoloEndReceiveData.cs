namespace proto
{
   /// <summary>
   /// Reply to TeamBattleSoloEnd: the rewards, the cards and items gained, the partners and the
   /// user after the battle (parsed in ProtoGen.TeamBattleSolo.cs, read by ResultMgr).
   /// </summary>
   public class TeamBattleSoloEndReceiveData
   {
      public ResultRewardInfo[]   result_rewards;
      public ResultRewardInfo[]   clear_rewards;
      public FameResultRewardInfo[]   fame_rewards;
      public CardInfo[]   deck_cards;
      public CardInfo[]   new_cards;
      public CardStackInfo[]   new_stack_cards;
      public ItemInfo[]   new_items;
      public FriendUserInfo[]   partners;
      public sbyte   is_result_reward_in_present_box;
      public sbyte   is_clear_reward_in_present_box;
      public sbyte   is_fame_reward_in_present_box;
      public UnlockNotificationInfo[]   unlock_notice;
      public UserInfo   user = new UserInfo();
   }
}

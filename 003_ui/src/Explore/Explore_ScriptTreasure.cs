namespace Explore
{
	/// <summary>
	/// Treasure box stage action: stops the run, plays the treasure script for the current event,
	/// then counts the event and goes on as any event end does.
	/// </summary>
	public class Explore_ScriptTreasure : Explore_ActionBase
	{
		static readonly string SCRIPT_TREASURE_RANK = "treasure_rank";
		static readonly string SCRIPT_REWARD_TYPE = "reward_type";
		static readonly string SCRIPT_REWARD_ID = "reward_id";
		static readonly string SCRIPT_ITEMNUM = "item_num";

		protected proto.ExploreEventTreasureboxInfo treasure
		{
			get
			{
				// Only the first treasure box of the current event is used; null when it has none.
				if(eventInfo != null && eventInfo.treasureboxes != null && 0 < eventInfo.treasureboxes.Length) {
					return eventInfo.treasureboxes[0];
				}
				return null;
			}
		}

		public override void Init()
		{
			stopRandAnim(true);
			ChangePlayerAnimation(ModelCmnAnimData.ANIMATION_TYPE.stand, (res) =>
			{
				ScriptStart();
			});
		}

		//---------------------
		//宝箱スクリプト開始
		//-------------------------------
		private void ScriptStart()
		{
			proto.ExploreEventTreasureboxInfo info = treasure;
			if(info == null) {
				ScriptEndCallback(null);
				return;
			}
			ExploreScriptor scriptor = TSingleton<ScriptorMgr>.getInstance.createScriptor<ExploreScriptor>("Explore_ScriptTreasure");
			scriptor.loadCSV("script/explore/treasure");

			//スクリプト変数設定
			scriptor.setValue(SCRIPT_LEADER_ID, new ScriptorVariableInt(info.talk_cardid));
			scriptor.setValue(SCRIPT_TREASURE_RANK, new ScriptorVariableInt((int)((info.is_rare == 0) ? EXPLORE_TREASURE_RANK.NORMAL : EXPLORE_TREASURE_RANK.RARE)));
			if(info.reward != null && 0 < info.reward.Length) {
				scriptor.setValue(SCRIPT_REWARD_TYPE, new ScriptorVariableInt(info.reward[0].type));
				scriptor.setValue(SCRIPT_REWARD_ID, new ScriptorVariableInt(info.reward[0].reward_typeid));
				scriptor.setValue(SCRIPT_ITEMNUM, new ScriptorVariableInt(info.reward[0].num));
			}
			scriptor.AddSignalFunc("AddReward", notifySignalAddReward);

			//スクリプト開始
			scriptor.start(true, ScriptEndCallback);
		}

		//------------------------------------
		//スクリプト終了時のコールバック
		//------------------------------------
		public void ScriptEndCallback(ScriptorBase scriptor)
		{
			// The next event is looked up before this one is counted, as the dash does.
			bool is_last = (EXPLORE_EVENT_TYPE.NONE == nextEventType);
			this.eventCount += 1;
			ChangeAction(is_last ? EXPLORE_STAGE_ACTION.End : EXPLORE_STAGE_ACTION.Run);
		}

		void notifySignalAddReward(ScriptorBase scriptor)
		{
			proto.ExploreEventTreasureboxInfo info = treasure;
			if(info != null && info.reward != null) {
				foreach(proto.RewardInfo reward_info in info.reward) {
					AddReward(reward_info);
				}
			}
		}
	}
}

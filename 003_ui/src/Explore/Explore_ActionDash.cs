/*
 * Runs the dash stage of an exploration: a dash-in camera, a raised animation rate with the dash
 * animation, then a one-second timed loop for each event. When a loop ends, a symbol event starts
 * a reward script and moves straight on. A treasure box hands control to the Treasure action with
 * a dash-out camera, and running out of events leads to End. Reward scripts run alongside later
 * loops, and m_symbol_count tracks how many are still open. Before leaving symbol events the code
 * parks in ScriptWait until those scripts finish. m_reward_list holds each script's reward so that
 * its signals can find it by index.
 */
namespace Explore {
	public class Explore_ActionDash : Explore_ActionBase {
		/// <summary>
		/// Wait: the dash-in camera is playing. Change: a dash loop is about to start. Loop:
		/// m_update_time counts down each frame. ScriptWait: idle until open symbol scripts finish.
		/// None: inactive.
		/// </summary>
		enum UPDATE_TYPE : int {
			Wait = 0,
			Change,
			Loop,
			ScriptWait,
			None
		}
		const float c_change_rate = 2.0f;
		const float c_change_sec = 0.25f;
		const float c_dash_sec = 1.0f;
		/// <summary>
		/// Time into each one-second loop at which m_perception_callback fires: it runs once the
		/// time left drops to 1.0 - 0.8 = 0.2 seconds.
		/// </summary>
		const float c_perception_sec = 0.8f;

		float m_update_time;
		UPDATE_TYPE m_updateType;

		Explore_ConcertLine m_concert_line;
		System.Action m_perception_callback;
		/// <summary>
		/// Number of symbol scripts started and not yet ended; ScriptSymbolGet raises it and
		/// ScriptEndCallback lowers it.
		/// </summary>
		int m_symbol_count;

		static readonly string SCRIPT_REWARD_ID = "reward_id";
		static readonly string SCRIPT_ITEMNUM = "item_num";
		static readonly string SCRIPT_REWARD_TYPE = "reward_type";
		static readonly string SYMBOL_GOLD_EFF = "ef_Exp_EventSymbolGold";
		static readonly string SYMBOL_BP_EFF = "ef_Exp_EventSymbolBp";
		static readonly string SYMBOL_EXP_EFF = "ef_Exp_EventSymbolExp";
		static readonly string SYMBOL_CARD_EFF_01 = "ef_Exp_EventSymbolCard01";
		static readonly string SYMBOL_CARD_EFF_02 = "ef_Exp_EventSymbolCard02";
		static readonly string SYMBOL_CARD_EFF_03 = "ef_Exp_EventSymbolCard03";
		/// <summary>
		/// First symbol of the stage's current event, or null when there is no stage, no event or
		/// no symbol.
		/// </summary>
		protected proto.ExploreEventSymbolInfo symbol
		{
			get
			{
				Explore_StageAction stageAction = TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance;
				if(stageAction != null && stageAction.eventInfo != null && stageAction.eventInfo.symbols != null && 0 < stageAction.eventInfo.symbols.Length) {
					return stageAction.eventInfo.symbols[0];
				}
				return null;
			}
		}
		/// <summary>
		/// First reward of the current symbol; it follows the current event, so each use reads it
		/// afresh.
		/// </summary>
		protected proto.RewardInfo reward
		{
			get
			{
				proto.ExploreEventSymbolInfo symbol_info = symbol;
				if(symbol_info != null) {
					return symbol_info.reward[0];
				}
				return null;
			}
		}
		/// <summary>
		/// Rewards in the order their scripts started; each script's reward_id is the index of its
		/// reward here.
		/// </summary>
		System.Collections.Generic.List<proto.RewardInfo> m_reward_list = new System.Collections.Generic.List<proto.RewardInfo>();

		protected override void Awake()
		{
			m_updateType = UPDATE_TYPE.None;
			m_perception_callback = null;
			m_concert_line = null;
		}
		public override void Init()
		{
			// EventChangeAnimation is passed to the dash-in camera animation, and it only acts
			// while the state is Wait, which is set next.
			ChangeCameraAnimation(EXPLORE_CAMERA_ANIM.dashin, EventChangeAnimation);
			ChangeUpdate(UPDATE_TYPE.Wait);

			// The dash line effect loads asynchronously, so Exit ends it only if it was attached
			// by then.
			TSingleton<EffectMgr>.Instance.create2DAsync("ef_Exp_DashLine", Global.ANCHOR.C, Global.LAYER.N, 0f, (effect) =>
			{
				if(effect != null) {
					m_concert_line = effect.AddComponent<Explore_ConcertLine>();
				}
			});

			m_reward_list.Clear();
		}
		public override void Exec()
		{
			switch(m_updateType) {
				case UPDATE_TYPE.Loop: UpdateLoop(); break;
				default: break;
			}
		}
		public override void Exit()
		{
			// Resetting to None makes late EndCallback and ScriptEndCallback calls do nothing,
			// since both check the state.
			m_reward_list.Clear();
			ChangeUpdate(UPDATE_TYPE.None);
			if(m_concert_line != null) {
				m_concert_line.CallEnd();
				m_concert_line = null;
			}
		}
		public override void EventChangeAnimation()
		{
			switch(m_updateType) {
				case UPDATE_TYPE.Wait:
					ChangeUpdate(UPDATE_TYPE.Change);
					// If ChangeRate accepts the change (rate 2 over 0.25 s, with EndCallback
					// passed along), the dash animation fades in over the same 0.25 s; otherwise
					// EndCallback starts the loop directly.
					if(ChangeRate(c_change_rate, c_change_sec, EndCallback)) {
						ChangePlayerAnimation(ModelCmnAnimData.ANIMATION_TYPE.dash, null, null, c_change_sec);
					} else {
						EndCallback();
					}
					break;
			}
		}
		void UpdateLoop()
		{
			// Count the loop time down; the perception callback fires once, about 0.8 s in, when
			// 0.2 s or less remain.
			if(0.0f < m_update_time) {
				m_update_time -= UnityEngine.Time.deltaTime;
				if(m_perception_callback != null && m_update_time <= c_dash_sec - c_perception_sec) {
					m_perception_callback();
					m_perception_callback = null;
				}
			} else {
				// bOutEvent stays true only for a treasure box, the one case that leaves the dash
				// with a dash-out camera.
				bool bOutEvent = true;
				switch(eventType) {
					case EXPLORE_EVENT_TYPE.SYMBOL:
						bOutEvent = false;
						// The symbol's script runs alongside, and NextEvent goes on without
						// waiting for it.
						ScriptSymbolGet();
						NextEvent();
						break;
					case EXPLORE_EVENT_TYPE.TREASUREBOX: ChangeAction(EXPLORE_STAGE_ACTION.Treasure); break;
					default: bOutEvent = false; NextEvent(); break;
				}
				if(bOutEvent) {
					ChangeCameraAnimation(EXPLORE_CAMERA_ANIM.dashout);
				}
			}
		}
		/// <summary>
		/// Starts a one-second loop, but only from Change; NextEvent sets Change first, so this
		/// also restarts the loop for the next event.
		/// </summary>
		void EndCallback()
		{
			switch(m_updateType) {
				case UPDATE_TYPE.Change:
					m_perception_callback = PerceptionCallback;
					m_update_time = c_dash_sec;
					ChangeUpdate(UPDATE_TYPE.Loop);
					break;
			}
		}
		/// <summary>
		/// Runs during the loop: for a treasure box event it plays the event mark's animation
		/// before the loop ends.
		/// </summary>
		void PerceptionCallback()
		{
			switch(eventType) {
				case EXPLORE_EVENT_TYPE.TREASUREBOX:
					if(event_mark != null) {
						event_mark.CallAnimation();
					}
					break;
			}
		}
		void ChangeUpdate(UPDATE_TYPE type)
		{
			m_updateType = type;
		}

		/// <summary>
		/// Returns false when the current symbol has no reward. reward_id is the index the reward
		/// is about to take in m_reward_list, e.g. 0 for the first symbol since Init and 1 for the
		/// next; notifySignalEffect and notifySignalAddReward use it to find the reward.
		/// </summary>
		bool ScriptSymbolGet()
		{
			if(reward == null) {
				return false;
			}

			ExploreScriptor scriptor = TSingleton<ScriptorMgr>.getInstance.createScriptor<ExploreScriptor>("Explore_ScriptSymbol");
			string path = "script/explore/symbol_item";
			// Card and card stack rewards use the card script, and every other type uses the item
			// script.
			switch((REWARD_TYPE)reward.type) {
				case REWARD_TYPE.CARD:
				case REWARD_TYPE.CARD_STACK:
					path = "script/explore/symbol_card";
					break;
				case REWARD_TYPE.ITEM:
				default:
					path = "script/explore/symbol_item";
					break;
			}
			scriptor.loadCSV(path);
			scriptor.setValue(SCRIPT_REWARD_ID, new ScriptorVariableInt(m_reward_list.Count));
			scriptor.setValue(SCRIPT_ITEMNUM, new ScriptorVariableInt(reward.num));
			scriptor.setValue(SCRIPT_REWARD_TYPE, new ScriptorVariableInt(reward.type));
			m_reward_list.Add(reward);
			scriptor.AddSignalFunc("PlayEffect", notifySignalEffect);
			scriptor.AddSignalFunc("AddReward", notifySignalAddReward);
			scriptor.start(true, ScriptEndCallback);
			m_symbol_count++;
			return true;
		}
		/// <summary>
		/// Moves on only if NextEvent had parked in ScriptWait and this was the last open script;
		/// during Loop, the next loop end handles it.
		/// </summary>
		void ScriptEndCallback(ScriptorBase scriptor)
		{
			m_symbol_count--;
			if(m_updateType == UPDATE_TYPE.ScriptWait && m_symbol_count <= 0) {
				NextEvent();
			}
		}
		/// <summary>
		/// With no next event, it waits for open scripts or goes to End. A next event other than a
		/// symbol also waits for open scripts, while a symbol, or no open scripts, restarts the
		/// loop. Returns that wait skip the increment, so ScriptEndCallback's later call counts the
		/// event once.
		/// </summary>
		void NextEvent()
		{
			if(EXPLORE_EVENT_TYPE.NONE == nextEventType) {
				if(0 < m_symbol_count) {
					ChangeUpdate(UPDATE_TYPE.ScriptWait);
					return;
				} else {
					ChangeAction(EXPLORE_STAGE_ACTION.End);
				}
			} else {
				if(EXPLORE_EVENT_TYPE.SYMBOL != nextEventType && 0 < m_symbol_count) {
					ChangeUpdate(UPDATE_TYPE.ScriptWait);
					return;
				} else {
					ChangeUpdate(UPDATE_TYPE.Change);
					EndCallback();
				}
			}
			// This runs after EndCallback, so the loop just started reads eventType for the new
			// count when it ends.
			this.eventCount += 1;
		}

		void notifySignalEffect(ScriptorBase scriptor)
		{
			ScriptorVariableInt id = scriptor.getValue<ScriptorVariableInt>(SCRIPT_REWARD_ID);
			proto.RewardInfo reward_info = m_reward_list[id.getInt()];
			if(reward_info != null) {
				// Gold is the effect for items and for any type not listed below.
				string effect = SYMBOL_GOLD_EFF;
				switch((REWARD_TYPE)reward_info.type) {
					case REWARD_TYPE.BP:
						effect = SYMBOL_BP_EFF;
						break;
					case REWARD_TYPE.CARD:
					case REWARD_TYPE.CARD_STACK:
						// For cards, reward_typeid holds the rarity: gold rank uses effect 03,
						// silver uses 02, and any other rank uses 01.
						RARITY reward_rarity = (RARITY)reward_info.reward_typeid;
						CARD_RARITYRANK rarity_rank = CardMgr.convRarity2RarityRank(reward_rarity);
						switch(rarity_rank) {
							case CARD_RARITYRANK.GOLD:
								effect = SYMBOL_CARD_EFF_03;
								break;
							case CARD_RARITYRANK.SILVER:
								effect = SYMBOL_CARD_EFF_02;
								break;
							default:
								effect = SYMBOL_CARD_EFF_01;
								break;
						}
						break;
					case REWARD_TYPE.EXP:
						effect = SYMBOL_EXP_EFF;
						break;
					default: break;
				}
				// Once loaded, the effect is placed at the player's fixed pose.
				TSingleton<EffectMgr>.Instance.create3DAsync(effect, null, 0, (effect_obj) =>
				{
					if(effect_obj != null) {
						TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance.LinkPlayerEffect(effect_obj);
					}
				});
			}
		}
		void notifySignalAddReward(ScriptorBase scriptor)
		{
			ScriptorVariableInt id = scriptor.getValue<ScriptorVariableInt>(SCRIPT_REWARD_ID);
			proto.RewardInfo reward_info = m_reward_list[id.getInt()];
			AddReward(reward_info);
		}
	}
}

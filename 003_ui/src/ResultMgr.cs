/*
 * Turns the server's end-of-play replies into one result snapshot and also applies the reply to
 * the player's global state. During play, other code fills TempInfo. A *Send method copies that
 * state into a request for ProtoMgr. The matching on* handler deletes save data and stops at an
 * error dialog if res_code is negative. Otherwise a set*Data method builds a ResultData subclass,
 * stores it in m_res_data, pushes the new user info and cards into GameMgr and CardMgr, and picks
 * the result scene. initialize must run first, because clear leaves m_temp_info null and the
 * team-battle and PvP paths read it.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using System.Linq;
using proto;
using proto_cl;

public class ResultMgr : TSingleton<ResultMgr>
{
	/// <summary>
	/// Replaced as a whole by each set*Data call; it is null after initialize or clear until a
	/// result arrives.
	/// </summary>
	private ResultData m_res_data;
	/// <summary>
	/// Created only by initialize; clear sets it back to null, and the team battle set*Data methods
	/// and every *Send method dereference it.
	/// </summary>
	private TempInfo m_temp_info;

	public ResultData res_data { get { return m_res_data; } }
	public TempInfo temp_info { get { return m_temp_info; } }

	/// <summary>
	/// Set by the initialize overloads before the shared build runs, so setFameBonus can branch on
	/// it; solo and team battles share TeamBattleResultData and differ only by this value.
	/// </summary>
	public enum RESULT_KIND
	{
		EXPLORE, 
		SOLOBATTLE,
		TEAMBATTLE,
		STORY_MAIN,
		STORY_SUB,
		PVP,
	}

	/// <summary>
	/// Play state gathered before the end request: progress, input_cmds and enemy_dead_bits feed
	/// the solo end request, battle_id, is_win and input_cmds feed PvP, room_id feeds the team
	/// result request, and boss_name is copied into the team battle result.
	/// </summary>
	public class TempInfo
	{
		//ターンバトルのコマンド入力リスト
		public int progress;
		public string[] input_cmds;
		public int[] enemy_dead_bits;
		//PvP用
		public int battle_id;
		//チームバトル用
		public long room_id = -1;
		public string boss_name = string.Empty;
		public bool is_win = true;
	}

	/// <summary>
	/// Each set* method allocates a fresh section, so a section a subclass never sets stays null;
	/// for example PvP fills only arthur.
	/// </summary>
	public class ResultData
	{
		public class BONUS
		{
			public ResultRewardInfo[] rewards;
			public bool is_send_present;
		}

		/// <summary>
		/// now is computed on the client as old plus the summed gold rewards, not read from the
		/// server's new user info.
		/// </summary>
		public class MONEY
		{
			public int get_money;

			public struct VALUE
			{
				public int	money;
			}
			public VALUE old;
			public VALUE now;
		}

		public class BP
		{
			public int get_bp;
		}

		public class EXP
		{
			public int get_exp;

			public struct VALUE
			{
				public int		lv;			// lv
				public int		nextlv_exp;	// 次のレベルアップまでに必要な経験値
				public int		lv_exp;		// lv_expにnextlv_expを足した、レベル％計算用の値
				public float	expper;		// パーセンテージ
				public int		hp;
				public int		bp;
				public int		friend;
			}
			public VALUE old;
			public VALUE now;
		}

		public class DROP
		{
			public ResultRewardInfo[] rewards;
			public bool[] is_opens;
			public bool[] is_news;
			public ARTHUR_TYPE[] arthur_types;
		}

		public class LOVE
		{
			public long leader_idx;
			public int get_love;

			public struct VALUE
			{
				public CardInfo[] cards;
			}
			public VALUE old;
			public VALUE now;

			public LOVE()
			{
				leader_idx = -1;
				get_love = 0;

				old.cards = null;
				now.cards = null;
			}
		}

		public class ARTHUR
		{
			public ARTHUR_TYPE select_arthur_type;
			public int costume_id;
		}

		public class FRIEND
		{
			public FriendUserInfo[] members;
			public int fp;
		}

		public class UNLOCK
		{
			public List<INFO> info_list = new List<INFO>();

			public enum TYPE
			{
				NONE = 		0,
				BATTLE =	1,
				STORY = 	2,
			}

			public struct INFO
			{
				public TYPE type;
				public int id;
				public string msg;
			}
		}

		public RESULT_KIND kind;
		public BONUS bonus;
		public MONEY money;
		public BP bp;
		public EXP exp;
		public DROP drop;
		public LOVE love;
		public ARTHUR arthur;
		public FRIEND friend;
		public UNLOCK unlock;

		/// <summary>
		/// Keeps the caller's array reference as is; explore passes null rewards, so bonus exists
		/// but holds no rewards there.
		/// </summary>
		protected void setBonus(ResultRewardInfo[] rewards, bool is_send_present)
		{
			bonus = new BONUS();

			bonus.rewards = rewards;
			bonus.is_send_present = is_send_present;
		}

		/// <summary>
		/// Sums num over GOLD entries only. Example: rewards GOLD 100, EXP 50, GOLD 30 with
		/// old_money 1000 give get_money 130 and now 1130; null rewards give 0 and now equals old.
		/// </summary>
		protected void setMoney(ResultRewardInfo[] rewards, int old_money)
		{
			money = new MONEY();

			int get_money = 0;
			if(rewards != null)
			{
				for(int i = 0; i < rewards.Length; ++i)
				{
					ResultRewardInfo info = rewards[i];

					if(info.reward.type != (sbyte)REWARD_TYPE.GOLD)
							continue;

					get_money += info.reward.num;
				}
			}

			money.get_money = get_money;
			money.old.money = old_money;
			money.now.money = money.old.money + money.get_money;
		}

		/// <summary>
		/// get_bp starts at the int default 0, so null rewards and a reward list without BP entries
		/// both leave it at 0.
		/// </summary>
		protected void setBP(ResultRewardInfo[] rewards)
		{
			bp = new BP();

			if(rewards == null)
				bp.get_bp = 0;
			else
			{
				var c = from info in rewards
						where info.reward.type == (sbyte)REWARD_TYPE.BP
						select info;
				foreach(var info in c)
				{
					bp.get_bp += info.reward.num;
				}
			}
		}

		/// <summary>
		/// Sums EXP rewards, then takes level values from the two snapshots. The ref parameters are
		/// only read here.
		/// </summary>
		protected void setExp(ResultRewardInfo[] rewards, ref UserInfo old_user_info, ref UserInfo now_user_info)
		{
			exp = new EXP();

			int get_exp = 0;
			if(rewards != null)
			{
				for(int i = 0; i < rewards.Length; ++i)
				{
					ResultRewardInfo info = rewards[i];

					if(info.reward.type != (sbyte)REWARD_TYPE.EXP)
							continue;

					get_exp += info.reward.num;
				}
			}

			exp.get_exp = get_exp;

			exp.old.lv = old_user_info.lv;
			exp.old.nextlv_exp = old_user_info.next_lv_exp;
			// lv_exp is exp gained in this level plus exp still needed, i.e. the level's full
			// span. Example: now_lv_exp 30 and next_lv_exp 70 give lv_exp 100 and expper 1 −
			// 70/100 = 0.3.
			exp.old.lv_exp = old_user_info.now_lv_exp + old_user_info.next_lv_exp;
			exp.old.expper = 1.0f;
			// A zero span would divide by zero, so expper keeps the full-bar value 1.0 in that
			// case.
			if(exp.old.lv_exp != 0)
				exp.old.expper = Mathf.Clamp(1.0f - ((float)exp.old.nextlv_exp / (float)exp.old.lv_exp), 0.0f, 1.0f);
			exp.old.bp = old_user_info.bp_max;
			exp.old.friend = old_user_info.friend_max;

			exp.now.lv = now_user_info.lv;
			exp.now.nextlv_exp = now_user_info.next_lv_exp;
			exp.now.lv_exp = now_user_info.now_lv_exp + now_user_info.next_lv_exp;
			exp.now.expper = 1.0f;
			if(exp.now.lv_exp != 0)
				exp.now.expper = Mathf.Clamp(1.0f - ((float)exp.now.nextlv_exp / (float)exp.now.lv_exp), 0.0f, 1.0f);
			exp.now.bp = now_user_info.bp_max;
			exp.now.friend = now_user_info.friend_max;
		}

		/// <summary>
		/// Keeps only the four card reward types. Stackable cards with the same reward_typeid are
		/// merged into one entry, and three parallel arrays of the same length are built.
		/// </summary>
		protected void setDrop(ResultRewardInfo[] rewards)
		{
			drop = new DROP();

			// スタックカードを纏める.
			List<ResultRewardInfo> idx_list = new	List<ResultRewardInfo> ();

			if (rewards != null) {
				for (int i = 0; i < rewards.Length; ++i) {
					var reward = rewards [i];

					int type = reward.reward.type;
					if (type != (sbyte)REWARD_TYPE.CARD
						&& type != (sbyte)REWARD_TYPE.CARD_STACK
						&& type != (sbyte)REWARD_TYPE.ARTHUR_CARD 
						&& type != (sbyte)REWARD_TYPE.SUPPORT_CARD
					) {
						continue;
					}

					// スタックになっている 同じリストがあれば数量を統合する。
					ResultRewardInfo stack_info = idx_list.Find (
						                      info => info.reward.reward_typeid == reward.reward.reward_typeid
					                      );
					// Example: [CARD id 5 num 1, CARD id 5 num 2, CARD id 9 num 1] with id 5
					// stackable becomes [id 5 num 3, id 9 num 1]; if id 5 is not stackable, both
					// entries stay separate.
					if (stack_info != null && ServiceLocator<CardMgr>.getInstance.isStackCard(reward.reward.reward_typeid)) {
						stack_info.reward.num += reward.reward.num;
					} else {
						idx_list.Add (reward);
					}
				}
			}
			drop.rewards = idx_list.ToArray();
				
			// is_opens starts all false and arthur_types all NULL; is_news turns true only for
			// CARD or CARD_STACK entries whose is_new is nonzero.
			drop.is_opens = new bool[drop.rewards.Length];
			drop.is_news = new bool[drop.rewards.Length];
			drop.arthur_types = new ARTHUR_TYPE[drop.rewards.Length];
			for(int i = 0; i < drop.rewards.Length; ++i)
			{
				ResultRewardInfo info = drop.rewards[i];

				drop.is_opens[i] = false;
				drop.is_news[i] = false;

				drop.arthur_types[i] = ARTHUR_TYPE.NULL;

				switch((REWARD_TYPE)info.reward.type)
				{
					case REWARD_TYPE.CARD:
					case REWARD_TYPE.CARD_STACK:
						if(info.is_new != 0)
							drop.is_news[i] = true;
						break;
				}
			}
		}

		/// <summary>
		/// old_cards must not be null, since its Length is read. The loop writes clones back into
		/// that same array, so the caller's array ends up holding the clones, while now_cards is
		/// kept by reference.
		/// </summary>
		protected void setLove(ResultRewardInfo[] rewards, int leader_card_idx, CardInfo[] old_cards, CardInfo[] now_cards)
		{
			love = new LOVE();

			int get_love = 0;
			if(rewards != null)
			{
				for(int i = 0; i < rewards.Length; ++i)
				{
					ResultRewardInfo info = rewards[i];

					if(info.reward.type != (sbyte)REWARD_TYPE.LOVE)
							continue;

					get_love += info.reward.num;
				}
			}

			love.get_love = get_love;
			love.leader_idx = leader_card_idx;
			love.old.cards = old_cards;
			for(int i = 0; i < love.old.cards.Length; ++i)
			{
				love.old.cards[i] = CardUtility.CloneCardInfo(love.old.cards[i]);
			}
			love.now.cards = now_cards;
		}

		/// <summary>
		/// The base only allocates an empty ARTHUR; each subclass override fills the type and
		/// costume from the manager that owns them.
		/// </summary>
		protected virtual void setArthur()
		{
			arthur = new ARTHUR();
		}

		/// <summary>
		/// fp is the sum of FRIEND reward nums; members keeps the caller's array by reference.
		/// </summary>
		protected void setFriend(ResultRewardInfo[] rewards, FriendUserInfo[] members)
		{
			friend = new FRIEND();

			int get_fp = 0;
			if(rewards != null)
			{
				for(int i = 0; i < rewards.Length; ++i)
				{
					ResultRewardInfo info = rewards[i];

					if(info.reward.type != (sbyte)REWARD_TYPE.FRIEND)
							continue;

					get_fp += info.reward.num;
				}
			}

			friend.members = members;
			friend.fp = get_fp;
		}

		/// <summary>
		/// info_list is created with the section, so it is empty rather than null when the notice
		/// array is null. For each notice, story entries are added before battle entries.
		/// </summary>
		protected void setUnlock(UnlockNotificationInfo[] unlock_notice)
		{
			unlock = new UNLOCK();

			if(unlock_notice != null)
			{
				foreach(var info in unlock_notice)
				{
					if(info.story != null)
					{
						foreach(var story in info.story)
						{
							// Splits the id's decimal digits. Example: story_mainid 10203 gives
							// chapter (10203/100)%100 = 2 and section 3.
							int chapter	= (story.story_mainid / 100) % 100;
							int section	= story.story_mainid % 100;

							var unlock_info = new UNLOCK.INFO();

							unlock_info.type = UNLOCK.TYPE.STORY;
							unlock_info.id = story.story_mainid;
							unlock_info.msg = StrTable.format(StrTable.MAIN_ID.RESULT, 1, 2, chapter, section, story.title);

							unlock.info_list.Add(unlock_info);
						}
					}
					if(info.battle != null)
					{
						foreach(var battle in info.battle)
						{
							var unlock_info = new UNLOCK.INFO();

							unlock_info.type = UNLOCK.TYPE.BATTLE;
							unlock_info.id = battle.bossid;
							unlock_info.msg = StrTable.format(StrTable.MAIN_ID.RESULT, 1, 4, battle.name, battle.difficulty);

							unlock.info_list.Add(unlock_info);
						}
					}
				}
			}

		}

	}

	public class ExploreResultData : ResultData
	{
		public class EXPLORE
		{
			public string stage = string.Empty;
			public string floor = string.Empty;
		}

		public EXPLORE explore;

		/// <summary>
		/// user_info is the snapshot taken before GameMgr is updated and data.user is the new one,
		/// so setExp compares them. Stage and floor come from ExploreMgr's current exec data.
		/// </summary>
		public bool initialize(ref ExploreEndReceiveData data, ref UserInfo user_info)
		{
			kind = RESULT_KIND.EXPLORE;

			ExploreMgr explore_mgr			= ServiceLocator<ExploreMgr>.Instance;
			ExploreMgr.ExploreExecuteData explore_exec_data = explore_mgr.exec_data;

			explore = new EXPLORE();
			explore.stage = explore_exec_data.stage_name;
			explore.floor = explore_exec_data.floor_name;

			setBonus(null, false);
			setMoney (data.result_rewards, user_info.gold);
			setBP    (data.result_rewards);
			setExp   (data.result_rewards, ref user_info, ref data.user);
			setDrop  (data.result_rewards);
			setArthur();
			setUnlock(data.unlock_notice);

			return true;
		}

		/// <summary>
		/// Arthur type and costume come from the data used to enter the explore, not from CardMgr.
		/// </summary>
		protected override void setArthur()
		{
			arthur = new ARTHUR();

			arthur.select_arthur_type = (ARTHUR_TYPE)ServiceLocator<ExploreMgr>.Instance.exec_data.enter_data.arthur_type;
			arthur.costume_id = ServiceLocator<ExploreMgr>.Instance.exec_data.enter_data.avatar.costumeid;
		}
	}

	public class TeamBattleResultData : ResultData
	{
		public class TEAM_BATTLE
		{
			public string boss = string.Empty;
		}

		public class FAME
		{
			public FameResultRewardInfo[] rewards;
			/// <summary>
			/// One flag per arthur type, indexed by type − 1.
			/// </summary>
			public bool[] npc_flags = new bool[Const.ARTHUR_TYPE_MAX];
		}

		public TEAM_BATTLE team_battle;
		public FAME fame;

		/// <summary>
		/// Shared build for solo and team battles. It never sets kind, so both wrappers set it
		/// first. friends feeds both the fame flags and the friend section, and each sbyte present
		/// flag counts as true when nonzero.
		/// </summary>
		public bool initialize(ref ResultRewardInfo[] clear_rewards, sbyte is_send_present_clear_rewards,
		                       ref ResultRewardInfo[] result_rewards, sbyte is_send_present_result_rewards,
		                       ref FameResultRewardInfo[] fame_rewards, sbyte is_send_present_fame_rewards,
		                       ref FriendUserInfo[] friends, ref UnlockNotificationInfo[] unlock_notice,
		                       ref UserInfo old_user_info, ref UserInfo now_user_info,
							   ref string boss_name,
							   sbyte[]	is_online_flags)
		{
			team_battle = new TEAM_BATTLE();
			team_battle.boss = boss_name;
			
			setBonus(clear_rewards, (is_send_present_clear_rewards == 0 ? false : true));

			setMoney (result_rewards, old_user_info.gold);
			setBP    (result_rewards);
			setExp   (result_rewards, ref old_user_info, ref now_user_info);
			setDrop  (result_rewards);
			setFameBonus(fame_rewards, friends, is_online_flags);
			setArthur();
			setFriend(result_rewards, friends);
			setUnlock(unlock_notice);
			return true;
		}

		/// <summary>
		/// Passes null online flags, so setFameBonus leaves every slot except the player's own
		/// marked as NPC.
		/// </summary>
		public bool initialize(ref TeamBattleSoloEndReceiveData data, ref UserInfo user_info, ref string boss_name)
		{
			kind = RESULT_KIND.SOLOBATTLE;
			return initialize(ref data.clear_rewards, data.is_clear_reward_in_present_box,
		                 		ref data.result_rewards, data.is_result_reward_in_present_box,
		                 		ref data.fame_rewards, data.is_fame_reward_in_present_box,
		                 		ref data.partners, ref data.unlock_notice, 
		                 		ref user_info, ref data.user, ref boss_name, null);
		}

		public bool initialize(ref TeamBattleResultReceiveData data, ref UserInfo user_info, ref string boss_name)
		{
			kind = RESULT_KIND.TEAMBATTLE;
			return initialize(ref data.clear_rewards, data.is_clear_reward_in_present_box, 
			                  ref data.result_rewards, data.is_result_reward_in_present_box, 
			                  ref data.fame_rewards, data.is_fame_reward_in_present_box,
			                  ref data.members, ref data.unlock_notice, 
			                  ref user_info, ref data.user, ref boss_name, data.members_is_online);
		}

		/// <summary>
		/// Marks every arthur slot as NPC, then clears the player's own deck type. In team battles
		/// each member's slot is true only when that member's online flag is 0. Example: player
		/// type 2 clears index 1; a member of type 3 with flag 1 clears index 2, and a member of
		/// type 4 with flag 0 sets index 3 true.
		/// </summary>
		private void setFameBonus(FameResultRewardInfo[] fame_rewards, FriendUserInfo[] friend_infos, sbyte[] is_online_flags)
		{
			fame = new FAME();
			fame.rewards = fame_rewards;
			for(int i = 0; i < fame.npc_flags.Length; ++i)
			{
				fame.npc_flags[i] = true;
			}
			fame.npc_flags[ServiceLocator<CardMgr>.getInstance.select_deck_arthur_type -1] = false;
			switch(kind) {
				case RESULT_KIND.TEAMBATTLE:
					// When flags are given, friend_infos must be non-null and no longer than the
					// flags, and every arthur_type must be 1-based within the array, or indexing
					// throws.
					if (is_online_flags != null) {
						for(int i = 0; i < friend_infos.Length; ++i)
						{
							fame.npc_flags[friend_infos[i].arthur_type -1] = (is_online_flags[i] == 0);
						}
					}
					break;
			}
		}

		protected override void setArthur()
		{
			arthur = new ARTHUR();

			arthur.select_arthur_type = (ARTHUR_TYPE)ServiceLocator<CardMgr>.getInstance.select_deck_arthur_type;
			// avatars is indexed by deck arthur type − 1, so the type must be at least 1.
			arthur.costume_id = ServiceLocator<CardMgr>.getInstance.avatars[(int)arthur.select_arthur_type - 1].costumeid;
		}

	}

	public class StoryResultData : ResultData
	{
		public StoryResultData()
		{
		}

		/// <summary>
		/// One clear_rewards array feeds every section. The bonus shows only its FRIEND and ITEM
		/// entries, while money, BP, exp and drops filter their own types from the full array.
		/// </summary>
		public bool initialize(ref ResultRewardInfo[] clear_rewards, sbyte is_send_present,
			ref UnlockNotificationInfo[] unlock_notice,
			ref UserInfo old_user_info, ref UserInfo now_user_info)
		{
			setBonus(getBonusRewards(clear_rewards), (is_send_present == 0 ? false : true));
			setMoney (clear_rewards, old_user_info.gold);
			setBP    (clear_rewards);
			setExp   (clear_rewards, ref old_user_info, ref now_user_info);
			setDrop  (clear_rewards);
			setArthur();
			setUnlock(unlock_notice);
			return true;
		}

		public bool initialize(ref StoryMainEndReceiveData data, ref UserInfo user_info)
		{
			kind = RESULT_KIND.STORY_MAIN;
			return initialize(ref data.clear_rewards, data.is_clear_reward_in_present_box,  
				ref data.unlock_notice,  
				ref user_info, ref data.user);
		}

		public bool initialize(ref StorySubEndReceiveData data, ref UserInfo user_info)
		{
			kind = RESULT_KIND.STORY_SUB;
			return initialize(ref data.clear_rewards, data.is_clear_reward_in_present_box,  
				ref data.unlock_notice,  
				ref user_info, ref data.user);
		}

		/// <summary>
		/// Returns a new array, empty when rewards is null, in the same order as the input.
		/// </summary>
		protected ResultRewardInfo[] getBonusRewards(ResultRewardInfo[] rewards)
		{
			List<ResultRewardInfo> idx_list = new List<ResultRewardInfo>();

			if(rewards != null)
			{
				for(int i = 0; i < rewards.Length; ++i)
				{
					ResultRewardInfo reward = rewards[i];

					int reward_type = reward.reward.type;
					if(reward_type != (sbyte)REWARD_TYPE.FRIEND && 
					   reward_type != (sbyte)REWARD_TYPE.ITEM)
							continue;

					idx_list.Add(reward);
				}
			}
			return idx_list.ToArray();
		}

		protected override void setArthur()
		{
			arthur = new ARTHUR();

			arthur.select_arthur_type = (ARTHUR_TYPE)ServiceLocator<CardMgr>.getInstance.select_deck_arthur_type;
			arthur.costume_id = ServiceLocator<CardMgr>.getInstance.avatars[(int)arthur.select_arthur_type - 1].costumeid;
		}
	}

	public class PvPResultData : ResultData
	{
		public class PVP
		{
			public int bf_pvp_point;
			public int af_pvp_point;
		}

		/// <summary>
		/// Allocated at construction, so initialize only writes the before and after point values
		/// into it.
		/// </summary>
		public PVP pvp = new PVP();

		public PvPResultData()
		{
		}

		/// <summary>
		/// Sets only the PvP points and arthur; bonus, money, exp, drop and the other sections stay
		/// null.
		/// </summary>
		public bool initialize(ref PvpEndReceiveData data)
		{
			kind = RESULT_KIND.PVP;

			pvp.af_pvp_point = data.af_pvp_point;
			pvp.bf_pvp_point = data.bf_pvp_point;
			setArthur();
			return true;
		}

		protected override void setArthur()
		{
			arthur = new ARTHUR();

			arthur.select_arthur_type = (ARTHUR_TYPE)ServiceLocator<CardMgr>.getInstance.select_deck_arthur_type;
			arthur.costume_id = ServiceLocator<CardMgr>.getInstance.avatars[(int)arthur.select_arthur_type - 1].costumeid;
		}
	}

	public ResultMgr()
	{
	}

	/// <summary>
	/// Hides the base initialize with new. It clears old results and makes a fresh TempInfo, which
	/// the Send methods and team-battle result paths need.
	/// </summary>
	public new bool initialize()
	{
		clear();

		m_temp_info = new TempInfo();

		return true;
	}

	/// <summary>
	/// Drops both results before deleting the singleton instance.
	/// </summary>
	public new void release()
	{
		clear();

		TSingleton<ResultMgr>.delete();
	}

	public void clear()
	{
		m_res_data = null;
		m_temp_info = null;
	}

	/// <summary>
	/// The order matters. new_stack_cards go to CardMgr first so setDrop's isStackCard check knows
	/// them. The old user info is read and the result built before setUserInfo replaces it with
	/// data.user. Deck cards are updated before new cards are added.
	/// </summary>
	public void setExploreEndData(ref ExploreEndReceiveData data)
	{
		ExploreResultData wk_data = new ExploreResultData();

		CardMgr card_mgr = ServiceLocator<CardMgr>.getInstance;
		GameMgr game_mgr = TSingleton<GameMgr>.getInstance;

		var user_info = game_mgr.user_info;

		card_mgr.addCardStackInfo(data.new_stack_cards);
		
		wk_data.initialize(ref data, ref user_info);
		
		m_res_data = wk_data;

		game_mgr.setUserInfo(ref data.user);

		if(data.deck_cards != null)
		{
			for(int i = 0; i < data.deck_cards.Length; ++i)
			{
				card_mgr.updateCardInfo(data.deck_cards[i]);
			}
		}

		card_mgr.addCardInfo(data.new_cards);
	}

	public void setTeamBattleResultData(ref TeamBattleSoloEndReceiveData data)
	{
		TeamBattleResultData wk_data = new TeamBattleResultData();

		CardMgr card_mgr = ServiceLocator<CardMgr>.getInstance;
		GameMgr game_mgr = TSingleton<GameMgr>.getInstance;

		var user_info = game_mgr.user_info;

		card_mgr.addCardStackInfo(data.new_stack_cards);
		
		// boss_name is taken from TempInfo, so initialize must have run and the battle code must
		// have set it.
		wk_data.initialize(ref data, ref user_info, ref m_temp_info.boss_name);
		
		m_res_data = wk_data;

		game_mgr.setUserInfo(ref data.user);

		if(data.deck_cards != null)
		{
			for(int i = 0; i < data.deck_cards.Length; ++i)
			{
				card_mgr.updateCardInfo(data.deck_cards[i]);
			}
		}

		card_mgr.addCardInfo(data.new_cards);
	}

	public void setTeamBattleResultData(ref TeamBattleResultReceiveData data)
	{
		TeamBattleResultData wk_data = new TeamBattleResultData();
	
		CardMgr card_mgr = ServiceLocator<CardMgr>.getInstance;
		GameMgr game_mgr = TSingleton<GameMgr>.getInstance;
	
		var user_info = game_mgr.user_info;
	
		card_mgr.addCardStackInfo(data.new_stack_cards);
		
		wk_data.initialize(ref data, ref user_info, ref m_temp_info.boss_name);
		
		m_res_data = wk_data;
	
		game_mgr.setUserInfo(ref data.user);
	
		if(data.deck_cards != null)
		{
			for(int i = 0; i < data.deck_cards.Length; ++i)
			{
				card_mgr.updateCardInfo(data.deck_cards[i]);
			}
		}
	
		card_mgr.addCardInfo(data.new_cards);
	}
	
	public void setStoryEndData(ref StoryMainEndReceiveData data)
	{
		// Replaces a null reward list with an empty array on the reply itself before it is used.
		if(data.clear_rewards == null)
			data.clear_rewards = new ResultRewardInfo[0];

		StoryResultData wk_data = new StoryResultData();
		
		CardMgr card_mgr = ServiceLocator<CardMgr>.getInstance;
		GameMgr game_mgr = TSingleton<GameMgr>.getInstance;
		
		var user_info = game_mgr.user_info;

		card_mgr.addCardStackInfo(data.new_stack_cards);
		
		wk_data.initialize(ref data, ref user_info);
		
		m_res_data = wk_data;

		game_mgr.setUserInfo(ref data.user);
		card_mgr.addCardInfo(data.new_cards);
		// Reports with StoryMgr's current story_id, on the main-story path only.
		reportStoryAchievement(TSingleton<StoryMgr>.getInstance.story_id);
	}

	/// <summary>
	/// Does nothing unless an achievement id maps to the story and the platform is Android. It
	/// authenticates the local user through Unity's Social API and, on success, reports 100 percent
	/// progress. Both steps are callbacks, and their results are only logged.
	/// </summary>
	private void reportStoryAchievement(int story_id)
	{
		Dbg.Log("CANDY :: Start reportStoryAchievement!!");
		string AchievementId = Global.getStoryAchieveId(story_id);
		if ( AchievementId != string.Empty &&
		    TSingleton<GlobalData>.Instance.Utype == (int)PLATFORM_TYPE.ANDROID) {
			Social.localUser.Authenticate((bool success) => {
				if (success) {
					Social.ReportProgress(AchievementId, 100.0, (bool success_report) => {
						Dbg.Log("CANDY :: RESULT :: " + story_id + "(" + success_report + ")");
					});
				}
			});
		}
	}

	/// <summary>
	/// Same flow as reportStoryAchievement, keyed by boss id.
	/// </summary>
	private void reportBattleAchievement(int bossId)
	{
		Dbg.Log("CANDY :: Start reportBattleAchievement!!");
		string AchievementId = Global.getBattleAchieveId(bossId);
		if ( AchievementId != string.Empty &&
		    TSingleton<GlobalData>.Instance.Utype == (int)PLATFORM_TYPE.ANDROID) {
			Social.localUser.Authenticate((bool success) => {
				if (success) {
					Social.ReportProgress(AchievementId, 100.0, (bool success_report) => {
						Dbg.Log("CANDY :: RESULT :: " + bossId + "(" + success_report + ")");
					});
				}
			});
		}
	}
	
	/// <summary>
	/// Same as the main-story path except that no deck cards are updated and no achievement is
	/// reported.
	/// </summary>
	public void setStoryEndData(ref StorySubEndReceiveData data)
	{
		if(data.clear_rewards == null)
			data.clear_rewards = new ResultRewardInfo[0];

		StoryResultData wk_data = new StoryResultData();
		
		CardMgr card_mgr = ServiceLocator<CardMgr>.getInstance;
		GameMgr game_mgr = TSingleton<GameMgr>.getInstance;
		
		var user_info = game_mgr.user_info;

		card_mgr.addCardStackInfo(data.new_stack_cards);

		wk_data.initialize(ref data, ref user_info);
		
		m_res_data = wk_data;

		game_mgr.setUserInfo(ref data.user);
		card_mgr.addCardInfo(data.new_cards);
	}
	
	/// <summary>
	/// Touches no user or card state; it only stores the point values.
	/// </summary>
	public void setPvPData(ref PvpEndReceiveData data)
	{
		PvPResultData wk_data = new PvPResultData();
		wk_data.initialize(ref data);
		m_res_data = wk_data;
	}

	public void TeamBattleSoloEndSend()
	{
		ProtoMgr api_mgr = ProtoMgr.Instance;

		var send_data = new TeamBattleSoloEndSendData();
	
		// is_clear is always sent as 1, and the command list and dead-enemy bits are the arrays
		// held in TempInfo.
		send_data.progress = m_temp_info.progress;
		send_data.is_clear = 1;
		send_data.input_cmd = m_temp_info.input_cmds;
	    send_data.enemy_dead_bit = m_temp_info.enemy_dead_bits;

		api_mgr.TeamBattleSoloEndSend(send_data);
	}

	/// <summary>
	/// The save data is deleted before res_code is checked, so it is gone even when the reply is an
	/// error. A negative code opens the error dialog and returns with no result data and no scene
	/// change.
	/// </summary>
	public void onTeamBattleSoloEnd(ref TeamBattleSoloEndReceiveData data, CommonReceiveData cmndata)
	{
		// データ削除
		TSingleton<SaveDataMgr>.getInstance.deleteSaveData();

		if(cmndata.res_code < 0)
		{
			// エラー処理
			TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(ref cmndata, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
			return;
		}

		setTeamBattleResultData(ref data);
		// Uses the boss selected in TeamBtMgr, read after the result data has been stored.
		reportBattleAchievement(TSingleton<TeamBtMgr>.getInstance.mp_select_boss_info.bossid);
		TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID((int)scene.SCENE_ID.SCENE_RESULT);
	}

	public void TeamBattleResultSend()
	{
		ProtoMgr api_mgr = ProtoMgr.Instance;

		var send_data = new TeamBattleResultSendData();

		// room_id keeps its default of -1 if the battle code never set it.
		send_data.roomid = m_temp_info.room_id;

		api_mgr.TeamBattleResultSend(send_data);
	}
	
	public void onTeamBattleResult(ref TeamBattleResultReceiveData data, CommonReceiveData cmndata)
	{
		// データ削除
		TSingleton<SaveDataMgr>.getInstance.deleteSaveData();
	
		if(cmndata.res_code < 0)
		{
			// エラー処理
			TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(ref cmndata, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
			return;
		}

		setTeamBattleResultData(ref data);
		reportBattleAchievement(TSingleton<TeamBtMgr>.getInstance.mp_select_boss_info.bossid);
		TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID((int)scene.SCENE_ID.SCENE_RESULT);
	}
	
	public void PvPEndSend()
	{
		ProtoMgr api_mgr = ProtoMgr.Instance;
		
		var send_data = new PvpEndSendData();
		send_data.btluid = m_temp_info.battle_id;
		// The bool is sent as 1 for a win and 0 otherwise.
		send_data.is_win = (sbyte)(m_temp_info.is_win? 1 : 0);
		send_data.input_cmd = m_temp_info.input_cmds;
		
		api_mgr.PvpEndSend(send_data);
	}
	
	/// <summary>
	/// Same error handling as the team handlers; on success it stores the PvP points and moves to
	/// the result scene.
	/// </summary>
	public void onPvpEnd(ref PvpEndReceiveData data, CommonReceiveData cmndata)
	{
		// データ削除
		TSingleton<SaveDataMgr>.getInstance.deleteSaveData();
		
		if(cmndata.res_code < 0)
		{
			// エラー処理
			TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(ref cmndata, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
			return;
		}
		
		setPvPData(ref data);

		TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID((int)scene.SCENE_ID.SCENE_RESULT);
	}
}

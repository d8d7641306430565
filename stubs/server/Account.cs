// Stand-in for the game's server: the small in-memory user (account, a few cards and items) the actions answer from.
using System;
using System.Collections.Generic;

namespace StandInServer
{
	public sealed class Card
	{
		public long uniqid;
		public int cardid;
		public int lv = 1;
		public int exp;
		// when it was made (Unix time in seconds, as the client reads it: 32 bits)
		public long create_time = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	// A point (AP, BP) that comes back one every heal_sec, counted from when it fell below its max.
	public sealed class Points
	{
		public readonly int max, heal_sec;
		int m_now;
		DateTime m_from;
		public Points(int max, int heal_sec) { m_now = this.max = max; this.heal_sec = heal_sec; }
		public int now
		{
			get { return m_now >= max ? m_now : Math.Min(max, m_now + (int)((DateTime.UtcNow - m_from).TotalSeconds / heal_sec)); }
			set
			{
				m_from = DateTime.UtcNow.AddSeconds(now < max ? -(DateTime.UtcNow - m_from).TotalSeconds % heal_sec : 0);
				m_now = value;
			}
		}
		// Seconds until the next point comes back (0 at the max).
		public int nextSec() { return now < max ? heal_sec - (int)((DateTime.UtcNow - m_from).TotalSeconds % heal_sec) : 0; }
	}

	public sealed class Item
	{
		public int itemid;
		public int num;
	}

	/// <summary>
	/// One device (uuid) on the server. A login makes the account; the game user in it exists only
	/// once UserCreate has named it (Connect answers is_user 0 until then).
	/// </summary>
	public sealed partial class Account
	{
		// Card ids of the master data (card CSV); the first is the leader.
		public static readonly int[] STARTER_CARDS = { 10010010, 10020010, 10020050, 10030010, 10040010, 10050010, 10060010, 10070010, 10080010, 10090010, 10100010, 10110010, 10120010 };
		// Item ids of the master data (item CSV) with their counts: AP and BP potions, a boss key.
		public static readonly int[,] STARTER_ITEMS = { { 1, 5 }, { 2, 3 }, { 4, 1 } };
		public const int JOB_HP = 1000;

		public readonly string uuid;
		public readonly int userid;
		public readonly string authid;
		public string sess_key;
		// The last login (Unix time); before one, when the account was made.
		public long login_time = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

		public bool created;
		public string name = string.Empty;
		public sbyte arthur_type;
		public int lv = 1;
		public int exp;
		public int gold = 10000;
		public int fp = 100;
		public int coin;
		public int coin_free = 50;
		// AP and BP come back on a clock (Points).
		public const int AP_HEAL_SEC = 300, BP_HEAL_SEC = 1200;
		public readonly Points ap_points = new Points(20, AP_HEAL_SEC), bp_points = new Points(3, BP_HEAL_SEC);
		public int ap { get { return ap_points.now; } set { ap_points.now = value; } }
		public int bp { get { return bp_points.now; } set { bp_points.now = value; } }
		public int ap_max { get { return ap_points.max; } }
		public int bp_max { get { return bp_points.max; } }
		public sbyte navi_type = 1;
		public string comment = string.Empty;
		public long leader_card_uniqid;
		public long unlock_feature_flag;
		public int tutorial_step;
		public int story_mainid;
		// days logged in and the last day (UTC) a login bonus was given
		public int login_days;
		public DateTime bonus_day;
		// the first login's quest cleared has been told (HomeShow's quests)
		public bool first_quest_told;
		public readonly List<Card> cards = new List<Card>();
		public readonly List<Item> items = new List<Item>();
		long m_next_uniqid = 1;

		public Account(string uuid, int userid)
		{
			this.uuid = uuid;
			this.userid = userid;
			// also the invite id: nine characters, as the friend search takes it
			authid = "inv" + userid.ToString("D6");
		}

		/// <summary>Makes the game user: name, first hero, the starter cards and items.</summary>
		public void create(string name, sbyte arthur_type)
		{
			created = true;
			this.name = name;
			this.arthur_type = arthur_type;
			unlock_feature_flag = 0x7FFFFFFF;
			cards.Clear();
			foreach (int cardid in STARTER_CARDS) cards.Add(new Card { uniqid = m_next_uniqid++, cardid = cardid });
			leader_card_uniqid = cards[0].uniqid;
			items.Clear();
			for (int i = 0; i < STARTER_ITEMS.GetLength(0); i++) items.Add(new Item { itemid = STARTER_ITEMS[i, 0], num = STARTER_ITEMS[i, 1] });
		}

		public int card_max { get { return 100 + card_max_extend; } }

		public Card leaderCard()
		{
			foreach (Card c in cards) if (c.uniqid == leader_card_uniqid) return c;
			return cards.Count > 0 ? cards[0] : null;
		}

		public long naviUnlockFlag() { return (1L << 1) | (1L << 2) | (1L << navi_type); }

		// friend requests waiting for this user's answer (friend state 2)
		int friendRequests()
		{
			int n = 0;
			foreach (int state in friend_states.Values) if (state == 2) n++;
			return n;
		}

		/// <summary>UserInfo as the client's HomeShow/UserCreate replies read it (every field).</summary>
		// Exp gained: each 100 x level of it is a level up; exp is what stands into the level.
		public void addExp(int gained)
		{
			exp += gained;
			while (exp >= 100 * lv) exp -= 100 * lv++;
		}

		public Dictionary<string, object> UserInfo()
		{
			Card leader = leaderCard();
			List<object> jobs = new List<object>();
			for (int i = 0; i <= 4; i++)
			{
				jobs.Add(new Dictionary<string, object> { { "hp", JOB_HP }, { "atkp", 100 }, { "intp", 100 }, { "mndp", 100 } });
			}
			return new Dictionary<string, object> {
				{ "userid", userid },
				{ "name", name },
				{ "first_arthur_type", arthur_type },
				{ "arthur_rank", 1 },
				{ "lv", lv },
				{ "exp", exp },
				{ "now_lv_exp", exp },
				{ "next_lv_exp", 100 * lv - exp },
				{ "fame", 0 },
				{ "leader_card_uniqid", leader != null ? leader.uniqid : 0 },
				{ "leader_cardid", leader != null ? leader.cardid : 0 },
				{ "comment", comment },
				{ "ap", ap },
				{ "ap_max", ap_max },
				{ "ap_next_sec", ap_points.nextSec() },
				{ "ap_heal_sec", AP_HEAL_SEC },
				{ "bp", bp },
				{ "bp_max", bp_max },
				{ "bp_next_sec", bp_points.nextSec() },
				{ "bp_heal_sec", BP_HEAL_SEC },
				{ "card_max_extend", card_max_extend },
				{ "card_num", cards.Count },
				{ "card_max", card_max },
				{ "card_extend_limit", 200 },
				{ "friend_max", 20 + friend_max_extend },
				{ "friend_max_extend", friend_max_extend },
				{ "friend_extend_limit", 50 },
				{ "gold", gold },
				{ "fp", fp },
				{ "coin", coin },
				{ "coin_free", coin_free },
				{ "enter_state", 0 },
				{ "navi_type", navi_type },
				{ "inviteid", authid },
				{ "premium_service_grade", 0 },
				{ "jobs", jobs },
				{ "deck_max_per_arthur", 3 },
				{ "tag_name", string.Empty },
			};
		}

		/// <summary>The HomeNotificationInfo each successful reply's header carries: the badges' counts and news (a story not
		/// cleared, a boss not fought, the missions not shown yet) computed from the account.</summary>
		public Dictionary<string, object> Notification()
		{
			return new Dictionary<string, object> {
				{ "is_story_main", GameServer.storyNew(story_main_cleared, true) },
				{ "is_story_sub", GameServer.storyNew(story_sub_cleared, false) },
				{ "is_boss", GameServer.bossNew(this) },
				{ "present_num", presents.Count },
				{ "is_present_limit", 0 },
				{ "friend_request_num", friendRequests() },
				{ "friend_gacha_num", fp / GameServer.FRIEND_GACHA_FP },
				{ "events", new List<object>() },
				{ "unlock_feature_flag", unlock_feature_flag },
				{ "is_invitecode_input", 0 },
				{ "mission_new_receive", missions_seen ? 0 : 1 },
				{ "mission_clear_receive", GameServer.missionsCleared(this) },
			};
		}
	}
}

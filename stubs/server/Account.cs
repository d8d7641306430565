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

		public bool created;
		public string name = string.Empty;
		public sbyte arthur_type;
		public int lv = 1;
		public int exp;
		public int gold = 10000;
		public int fp = 100;
		public int coin;
		public int coin_free = 50;
		public int ap = 20, ap_max = 20;
		public int bp_max = 3;
		// BP comes back one point every BP_HEAL_SEC, counted from when it fell below its max.
		public const int BP_HEAL_SEC = 1200;
		int m_bp = 3;
		DateTime m_bp_from;
		public int bp
		{
			get { return m_bp >= bp_max ? m_bp : Math.Min(bp_max, m_bp + (int)((DateTime.UtcNow - m_bp_from).TotalSeconds / BP_HEAL_SEC)); }
			set
			{
				m_bp_from = DateTime.UtcNow.AddSeconds(bp < bp_max ? -(DateTime.UtcNow - m_bp_from).TotalSeconds % BP_HEAL_SEC : 0);
				m_bp = value;
			}
		}
		// Seconds until the next point comes back (0 at the max).
		int bpNextSec() { return bp < bp_max ? BP_HEAL_SEC - (int)((DateTime.UtcNow - m_bp_from).TotalSeconds % BP_HEAL_SEC) : 0; }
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
				{ "ap_next_sec", 0 },
				{ "ap_heal_sec", 300 },
				{ "bp", bp },
				{ "bp_max", bp_max },
				{ "bp_next_sec", bpNextSec() },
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

		/// <summary>The HomeNotificationInfo each successful reply's header carries.</summary>
		public Dictionary<string, object> Notification()
		{
			return new Dictionary<string, object> {
				{ "is_story_main", 0 },
				{ "is_story_sub", 0 },
				{ "is_boss", 0 },
				{ "present_num", presents.Count },
				{ "is_present_limit", 0 },
				{ "friend_request_num", friendRequests() },
				{ "friend_gacha_num", fp / GameServer.FRIEND_GACHA_FP },
				{ "events", new List<object>() },
				{ "unlock_feature_flag", unlock_feature_flag },
				{ "is_invitecode_input", 0 },
				{ "mission_new_receive", 0 },
				{ "mission_clear_receive", 0 },
			};
		}
	}
}

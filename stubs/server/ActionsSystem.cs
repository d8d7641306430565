// Stand-in for the game's server: the actions the web view sends (serial code, invite code, app review).
using System;
using System.Collections.Generic;

namespace StandInServer
{
	public sealed partial class GameServer
	{
		// SV_ERR values the web page shows (the client passes res_str on; -606 adds the page's bridge link)
		public const int ERR_SERIALCODE_INVALID = -600;
		public const int ERR_SERIALCODE_USED = -601;
		public const int ERR_INVITECODE_INVALID = -605;
		public const int ERR_INVITECODE_DONE = -606;

		/// <summary>The serial codes the server knows: code -> { lineup name, gold the present gives }.</summary>
		public readonly Dictionary<string, KeyValuePair<string, int>> SerialCodes = new Dictionary<string, KeyValuePair<string, int>> {
			{ "STANDIN-0001", new KeyValuePair<string, int>("Launch campaign", 3000) },
		};
		// codes each user has entered; the user whose invite code each user entered; users that sent a review
		readonly Dictionary<int, HashSet<string>> m_serial_used = new Dictionary<int, HashSet<string>>();
		readonly Dictionary<int, int> m_invited_by = new Dictionary<int, int>();
		readonly HashSet<int> m_reviewed = new HashSet<int>();

		void registerSystemActions()
		{
			Actions["SerialCodeEnter"] = SerialCodeEnter;
			Actions["InviteCodeEnter"] = InviteCodeEnter;
			Actions["AppReview"] = AppReview;
		}

		// A known code, once a user: its gift goes to the present box.
		Reply SerialCodeEnter(Account account, Dictionary<string, object> param)
		{
			string code = Str(param, "serialcode") ?? string.Empty;
			KeyValuePair<string, int> lineup;
			if (!SerialCodes.TryGetValue(code.Trim(), out lineup)) return Reply.Error(ERR_SERIALCODE_INVALID, "This serial code is not valid.");
			HashSet<string> used;
			if (!m_serial_used.TryGetValue(account.userid, out used)) m_serial_used[account.userid] = used = new HashSet<string>();
			if (!used.Add(code.Trim())) return Reply.Error(ERR_SERIALCODE_USED, "This serial code has been used already.");
			long id = 1;
			foreach (long[] p in account.presents) id = Math.Max(id, p[0] + 1);
			account.presents.Add(new long[] { id, REWARD_GOLD, 0, lineup.Value, DateTimeOffset.UtcNow.ToUnixTimeSeconds() });
			account.present_comments[id] = lineup.Key;
			return Reply.Ok(new Dictionary<string, object> { { "gift_received", 1 }, { "next_gift_count", 0 }, { "lineup_name", lineup.Key } });
		}

		// Another user's invite code (UserInfo.inviteid), one a user.
		Reply InviteCodeEnter(Account account, Dictionary<string, object> param)
		{
			if (m_invited_by.ContainsKey(account.userid)) return Reply.Error(ERR_INVITECODE_DONE, "An invite code has been entered already.");
			string inviteid = Str(param, "inviteid");
			foreach (Account other in Accounts.Values)
			{
				if (other == account || !other.created || other.authid != inviteid) continue;
				m_invited_by[account.userid] = other.userid;
				return Reply.Ok(null);
			}
			return Reply.Error(ERR_INVITECODE_INVALID, "No user has this invite code.");
		}

		Reply AppReview(Account account, Dictionary<string, object> param)
		{
			bool before = !m_reviewed.Add(account.userid);
			return Reply.Ok(new Dictionary<string, object> { { "is_reviewed", before ? 1 : 0 } });
		}
	}
}

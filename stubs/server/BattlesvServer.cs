// Stand-in for the game's battle server: the team-battle rooms over TCP on 127.0.0.1, in the client's TbpClient framing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace StandInServer
{
	/// <summary>
	/// Wire format, as TbpClient writes and parses it: UTF-8 text, one message is a method line
	/// "Method{", then body lines (comma-separated fields), then a line that is exactly "}".
	/// "Ping" is answered with "Pong". The other messages go to the connection's room (BattlesvRoom).
	///
	/// The API actions hand a user in: Issue(ticket) returns the reply field `battlesv`
	/// ({host, port, auth_token, signature}); the client then connects and sends
	/// RoomCreateRequest or RoomEnterRequest with that token and signature.
	/// </summary>
	public sealed class BattleServer : IDisposable
	{
		// SV_ERR values the client knows for battle server replies
		public const int ERR_NONE = 0;
		public const int ERR_FAILED = -1;
		public const int ERR_ARTHUR_TYPE_FILL = -3202;
		public const string ARTHUR_TYPE_FILL_STR = "the hero type is held";
		public const int ERR_VERIFY = -3205;
		public const int ERR_INTERNAL = -3300;
		public const int ERR_ROOM_FULL = -3301;
		public const int ERR_ROOM_NOT_FOUND = -3302;
		public const int ERR_PASSWORD = -3303;
		public const int ERR_ROOM_ENTER_FAILED = -3304;
		public const int ERR_COMEBACK = -3305;

		public const string HOST = "127.0.0.1";

		/// <summary>Seconds of RoomCountdownStart before RoomCountdownFinish.</summary>
		public int CountdownSec = 3;
		/// <summary>Milliseconds between the computer-run members joining a room (and before a computer host starts).</summary>
		public int BotDelayMs = 1000;
		/// <summary>Computer-run members join a player's room until it holds this many members; the countdown fills the rest.</summary>
		public int BotFillTo = 3;

		/// <summary>A continue was paid for: userid, coin, coin_free, free_continue_remain left (the API side keeps its account in step).</summary>
		public Action<int, int, int, int> ContinuePaid;
		/// <summary>A room's battle ended: roomid, BATTLE_END (1 user win, 2 enemy win), userids of the players in it.</summary>
		public Action<long, int, int[]> RoomFinished;
		public Action<string> Log;

		internal readonly object m_lock = new object();
		readonly Dictionary<string, BattlesvTicket> m_tickets = new Dictionary<string, BattlesvTicket>();
		readonly Dictionary<long, BattlesvRoom> m_rooms = new Dictionary<long, BattlesvRoom>();
		long m_next_roomid = 1001;
		int m_next_botid = 800001;      // apart from the ids of the players and of the friend players (900001..)
		static readonly Random s_random = new Random();

		TcpListener m_listener;
		volatile bool m_running;

		public int Port { get; private set; }

		/// <summary>Listens on 127.0.0.1:port (0 picks a free port) and returns the port.</summary>
		public int Start(int port)
		{
			m_listener = new TcpListener(IPAddress.Loopback, port);
			m_listener.Start();
			Port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
			m_running = true;
			Thread thread = new Thread(acceptLoop) { IsBackground = true, Name = "stand-in battle server" };
			thread.Start();
			log("battle server on " + HOST + ":" + Port);
			return Port;
		}

		public void Stop()
		{
			m_running = false;
			if (m_listener != null) m_listener.Stop();
			m_listener = null;
			lock (m_lock)
			{
				foreach (BattlesvRoom room in new List<BattlesvRoom>(m_rooms.Values)) room.closeAll();
				m_rooms.Clear();
			}
		}

		public void Dispose() { Stop(); }

		#region API side
		/// <summary>
		/// Registers the user who may connect next and returns the API reply field `battlesv`.
		/// The same user gets a fresh token each time.
		/// </summary>
		public Dictionary<string, object> Issue(BattlesvTicket ticket)
		{
			lock (m_lock)
			{
				ticket.auth_token = Guid.NewGuid().ToString("N");
				ticket.signature = Guid.NewGuid().ToString("N").Substring(0, 16);
				m_tickets[ticket.auth_token] = ticket;
			}
			return new Dictionary<string, object> {
				{ "host", HOST },
				{ "port", Port },
				{ "auth_token", ticket.auth_token },
				{ "signature", ticket.signature },
			};
		}

		/// <summary>Rooms waiting for members: same boss (0: any), not started, a seat free, and the password when one is given.</summary>
		public List<BattlesvRoom> FindRooms(int bossid, string pass)
		{
			List<BattlesvRoom> list = new List<BattlesvRoom>();
			lock (m_lock)
			{
				foreach (BattlesvRoom room in m_rooms.Values)
				{
					if (bossid != 0 && room.bossid != bossid) continue;
					if (!room.isOpen()) continue;
					if (!string.IsNullOrEmpty(pass) && room.pass != pass) continue;
					if (string.IsNullOrEmpty(pass) && !string.IsNullOrEmpty(room.pass)) continue;
					list.Add(room);
				}
			}
			return list;
		}

		public BattlesvRoom FindRoom(long roomid)
		{
			lock (m_lock)
			{
				BattlesvRoom room;
				return m_rooms.TryGetValue(roomid, out room) ? room : null;
			}
		}

		/// <summary>A room hosted by a computer-run member, so that a room search finds one (its hero type left free); it starts once a player is in.</summary>
		public BattlesvRoom OpenComputerRoom(int bossid, BattlesvStage[] stages, bool is_continue, int free_type = 0)
		{
			lock (m_lock)
			{
				BattlesvRoom room = new BattlesvRoom(this, m_next_roomid++, bossid, stages, is_continue);
				m_rooms[room.roomid] = room;
				room.addComputer(true, false, free_type);
				log("room " + room.roomid + " opened by a computer-run host (boss " + bossid + ")");
				return room;
			}
		}
		#endregion

		#region connections
		void acceptLoop()
		{
			while (m_running)
			{
				TcpClient client;
				try { client = m_listener.AcceptTcpClient(); }
				catch (Exception) { break; }
				BattlesvConn conn = new BattlesvConn(this, client);
				Thread thread = new Thread(conn.readLoop) { IsBackground = true, Name = "battle server connection" };
				thread.Start();
			}
		}

		/// <summary>One message from a connection (called on its reader thread).</summary>
		internal void dispatch(BattlesvConn conn, string method, List<string> lines)
		{
			string[] f = fields(lines);
			lock (m_lock)
			{
				try
				{
					switch (method)
					{
					case "Ping": conn.send("Pong", string.Empty); return;
					case "Test":
					case "Test2": conn.send("MessageTest", string.Join("\n", lines)); return;
					case "AdminCmd": log("AdminCmd " + string.Join(" ", lines)); return;
					case "RoomCreateRequest": roomCreateRequest(conn, f); return;
					case "RoomEnterRequest": roomEnterRequest(conn, f); return;
					case "Comeback": comeback(conn, f); return;
					}
					if (conn.room == null)
					{
						log("not in a room: " + method);
						return;
					}
					conn.room.recv(conn, method, f);
				}
				catch (Exception e)
				{
					log("error in " + method + ": " + e);
				}
			}
		}

		internal void closed(BattlesvConn conn)
		{
			lock (m_lock)
			{
				if (conn.room != null) conn.room.leave(conn);
			}
		}

		/// <summary>The body's fields, lines joined by commas; missing fields read as empty.</summary>
		static string[] fields(List<string> lines)
		{
			List<string> f = new List<string>();
			foreach (string line in lines) f.AddRange(line.Split(','));
			return f.ToArray();
		}

		internal static string at(string[] f, int i) { return i < f.Length ? f[i] : string.Empty; }
		internal static int num(string[] f, int i) { int n; return int.TryParse(at(f, i), out n) ? n : 0; }

		/// <summary>The ticket for this user, token and signature; used once.</summary>
		BattlesvTicket takeTicket(int userid, string token, string signature)
		{
			BattlesvTicket t;
			if (!m_tickets.TryGetValue(token, out t)) return null;
			if (t.member.userid != userid || t.signature != signature) return null;
			m_tickets.Remove(token);
			return t;
		}

		// RoomCreateRequest: userid,bossid,room_type,room_pass,need_deck_rank,need_hp,need_fame,auth_token,signature
		void roomCreateRequest(BattlesvConn conn, string[] f)
		{
			BattlesvTicket t = takeTicket(num(f, 0), at(f, 7), at(f, 8));
			if (t == null)
			{
				conn.send("RoomCreateRequestResult", ERR_VERIFY + ",authentication failed");
				return;
			}
			if (conn.room != null) conn.room.leave(conn);
			BattlesvRoom room = new BattlesvRoom(this, m_next_roomid++, num(f, 1), t.stages, t.is_continue);
			room.room_type = num(f, 2);
			room.pass = at(f, 3);
			room.need_deck_rank = num(f, 4);
			room.need_hp = num(f, 5);
			room.need_fame = num(f, 6);
			room.comment = t.comment ?? string.Empty;
			m_rooms[room.roomid] = room;
			log("room " + room.roomid + " created by user " + t.member.userid + " (boss " + room.bossid + ")");
			room.enter(conn, t, "RoomCreateRequestResult");
		}

		// RoomEnterRequest: userid,roomid,arthur_type,room_pass,auth_token,signature
		void roomEnterRequest(BattlesvConn conn, string[] f)
		{
			BattlesvTicket t = takeTicket(num(f, 0), at(f, 4), at(f, 5));
			if (t == null)
			{
				conn.send("RoomEnterRequestResult", ERR_VERIFY + ",authentication failed");
				return;
			}
			long roomid;
			long.TryParse(at(f, 1), out roomid);
			BattlesvRoom room;
			if (!m_rooms.TryGetValue(roomid, out room))
			{
				conn.send("RoomEnterRequestResult", ERR_ROOM_NOT_FOUND + ",the room is gone");
				return;
			}
			int err = room.canEnter(t.member, at(f, 3));
			if (err != ERR_NONE)
			{
				conn.send("RoomEnterRequestResult", err + "," + (err == ERR_ROOM_FULL ? "the room is full" : err == ERR_PASSWORD ? "wrong password" : err == ERR_ARTHUR_TYPE_FILL ? ARTHUR_TYPE_FILL_STR : "the room's conditions are not met"));
				return;
			}
			if (conn.room != null) conn.room.leave(conn);
			room.enter(conn, t, "RoomEnterRequestResult");
		}

		// Comeback: userid,roomid,comeback_token,progress
		void comeback(BattlesvConn conn, string[] f)
		{
			long roomid;
			long.TryParse(at(f, 1), out roomid);
			BattlesvRoom room;
			if (!m_rooms.TryGetValue(roomid, out room))
			{
				conn.send("RoomComebackFailed", ERR_COMEBACK + ",the battle has ended");
				return;
			}
			room.comeback(conn, num(f, 0), at(f, 2));
		}

		internal void removeRoom(BattlesvRoom room)
		{
			m_rooms.Remove(room.roomid);
		}

		internal int nextBotId() { return m_next_botid++; }

		internal static string newToken() { return Guid.NewGuid().ToString("N").Substring(0, 12); }

		internal static int random(int max) { lock (s_random) return s_random.Next(max); }

		/// <summary>Runs the action under the server lock after a delay (room timers).</summary>
		internal void later(int ms, Action action)
		{
			Task.Delay(ms).ContinueWith(_ =>
			{
				if (!m_running) return;
				lock (m_lock)
				{
					try { action(); }
					catch (Exception e) { log("timer error: " + e); }
				}
			});
		}

		internal void log(string s)
		{
			Action<string> l = Log;
			if (l != null) l("[battlesv] " + s);
		}
		#endregion
	}

	/// <summary>One client connection: reads framed messages, writes them in the same framing.</summary>
	public sealed class BattlesvConn
	{
		readonly BattleServer m_server;
		readonly TcpClient m_client;
		readonly NetworkStream m_stream;
		readonly object m_write_lock = new object();
		volatile bool m_closed;

		internal BattlesvRoom room;
		internal BattlesvSeat seat;

		internal BattlesvConn(BattleServer server, TcpClient client)
		{
			m_server = server;
			m_client = client;
			m_stream = client.GetStream();
		}

		public bool closed { get { return m_closed; } }

		internal void readLoop()
		{
			StreamReader reader = new StreamReader(m_stream, new UTF8Encoding(false));
			string method = null;
			List<string> lines = new List<string>();
			try
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					if (method == null)
					{
						// a method line must end in "{", as the client's parser requires
						if (!line.EndsWith("{") || line.Length < 2)
						{
							m_server.log("bad method line: " + line);
							break;
						}
						method = line.Substring(0, line.Length - 1);
						lines.Clear();
					}
					else if (line == "}")
					{
						m_server.dispatch(this, method, new List<string>(lines));
						method = null;
					}
					else
					{
						lines.Add(line);
					}
				}
			}
			catch (Exception) { }
			close();
			m_server.closed(this);
		}

		/// <summary>Writes "Method{\n" + body lines + "}\n"; a body without a final newline gets one.</summary>
		internal void send(string method, string body)
		{
			if (m_closed) return;
			string text = method + "{\n";
			if (!string.IsNullOrEmpty(body)) text += body + (body.EndsWith("\n") ? string.Empty : "\n");
			text += "}\n";
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			try
			{
				lock (m_write_lock)
				{
					m_stream.Write(bytes, 0, bytes.Length);
					m_stream.Flush();
				}
			}
			catch (Exception)
			{
				close();
			}
		}

		internal void close()
		{
			if (m_closed) return;
			m_closed = true;
			try { m_client.Close(); } catch (Exception) { }
		}
	}

	/// <summary>What a room shows of a member (the RoomMember fields) and what the battle uses.</summary>
	public sealed class BattlesvMember
	{
		public int userid;
		public string name = string.Empty;
		public int lv = 1;
		public int arthur_type = 1;       // ARTHUR_TYPE, 1..4
		public int job_type = 1;          // JOB_TYPE, 1..4
		public int hp_max = 1000;
		public int atkp = 100;
		public int intp = 100;
		public int mndp = 100;
		public int leader_cardid;
		public int leader_fame;
		public int leader_lv = 1;
		public int deck_rank;             // DECK_RANK, F = 0
		public int costume_id;
	}

	/// <summary>One battle of a room: the enemy party the client shows (RoomCountdownFinish) and the enemies' hp and attack the server plays with.</summary>
	public sealed class BattlesvStage
	{
		public int enemy_partyid;
		public int enemy_type = 1;        // ENEMY_TYPE: MOB 0, BOSS 1
		public int[] enemy_hp = { 3000 }; // ENEMY1.. (at most 4)
		public int enemy_atk = 150;
	}

	/// <summary>What the API side knows of a user it sends to the battle server.</summary>
	public sealed class BattlesvTicket
	{
		public BattlesvMember member = new BattlesvMember();
		/// <summary>The battles of a room this user creates (one boss battle when left null).</summary>
		public BattlesvStage[] stages;
		public string comment = string.Empty;
		public bool is_continue = true;
		public bool is_unlimited_free_continue;
		public int free_continue_remain;
		public int coin;
		public int coin_free;
		public string auth_token;
		public string signature;
	}

	public sealed partial class GameServer
	{
		BattleServer m_battlesv;

		/// <summary>The battle server, started on a free loopback port on first use.</summary>
		public BattleServer Battlesv
		{
			get
			{
				lock (m_lock)
				{
					if (m_battlesv == null)
					{
						m_battlesv = new BattleServer();
						m_battlesv.Log = s => log(s);
						m_battlesv.ContinuePaid = battlesvContinuePaid;
						m_battlesv.Start(0);
					}
					return m_battlesv;
				}
			}
		}

		/// <summary>
		/// The reply field `battlesv` of TeamBattleMultiRoomCreate / TeamBattleMultiRoomEnter for this account, the hero type and
		/// the leader card of its deck (stages: the battles of a room it creates; null gives one boss battle).
		/// </summary>
		public Dictionary<string, object> BattlesvFor(Account account, int arthur_type, Card leader, BattlesvStage[] stages, bool is_continue)
		{
			BattlesvTicket t = new BattlesvTicket {
				member = new BattlesvMember {
					userid = account.userid, name = account.name, lv = account.lv,
					arthur_type = Math.Max(1, arthur_type), job_type = Math.Max(1, arthur_type),
					hp_max = Account.JOB_HP, leader_cardid = leader != null ? leader.cardid : 0, leader_lv = leader != null ? leader.lv : 1,
				},
				stages = stages, is_continue = is_continue, comment = account.comment, free_continue_remain = TEAM_FREE_CONTINUE,
				coin = account.coin, coin_free = account.coin_free,
			};
			return Battlesv.Issue(t);
		}

		/// <summary>TeamBattleRoomInfo of a waiting room as TeamBattleMultiRoomSearch replies carry it (boss_group: the boss's TeamBattleBossGroupInfo).</summary>
		public static Dictionary<string, object> BattlesvRoomInfo(BattlesvRoom room, object boss_group)
		{
			BattlesvMember o = room.owner ?? new BattlesvMember();
			List<object> ids = new List<object>();
			foreach (int id in room.userids) ids.Add(id);
			return new Dictionary<string, object> {
				{ "roomid", room.roomid },
				{ "bossid", room.bossid },
				{ "owner", new Dictionary<string, object> {
					{ "userid", o.userid }, { "name", o.name }, { "lv", o.lv }, { "arthur_type", o.arthur_type }, { "job_type", o.job_type },
					{ "hp", o.hp_max }, { "atkp", o.atkp }, { "intp", o.intp }, { "mndp", o.mndp }, { "deck_rank", o.deck_rank },
					{ "get_fp", 0 }, { "comment", string.Empty }, { "is_friend", 0 },
					{ "leader_card", new Dictionary<string, object> { { "cardid", o.leader_cardid }, { "lv", o.leader_lv }, { "love", 0 } } },
				} },
				{ "owner_leader_card_fame", o.leader_fame },
				{ "boss_group", boss_group },
				{ "need_deck_rank", room.need_deck_rank },
				{ "need_hp", room.need_hp },
				{ "need_fame", room.need_fame },
				{ "comment", room.comment },
				{ "entry_userids", ids },
			};
		}

		/// <summary>A continue paid on the battle server takes the crystals from the account too.</summary>
		void battlesvContinuePaid(int userid, int coin, int coin_free, int free_continue_remain)
		{
			lock (m_lock)
			{
				foreach (Account a in Accounts.Values)
				{
					if (a.userid != userid) continue;
					a.coin = coin;
					a.coin_free = coin_free;
				}
			}
		}
	}
}

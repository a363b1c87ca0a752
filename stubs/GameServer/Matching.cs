// Stand-in for the game server's match-making: the single queue (2v2, 4v4), the team, squad and practice rooms with
// their invitations, the match confirmation (bots of the server fill the missing places and accept), then 5900 and the battle.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	// The commands of a kind of room: the team (58xx), the squad (5850 + the same offsets) and the practice room (583x).
	public class RoomKind
	{
		public string Name, IdField;
		public int Size, BattleType;
		public int Create, Joined, Ship, Map, Ready, Invite, Answer, Invited, Error, Kick, Join, Leave, Dissolved, MatchOn, MatchOff;
	}

	public class Seat
	{
		public Player Player;
		public int ArmId;	// -1: no ship chosen yet
		public int Ready;
	}

	public class Room
	{
		public RoomKind Kind;
		public int Id;
		public Player Leader;
		public int MapId;	// 0: a random map
		public List<Seat> Seats = new List<Seat>();
		public Dictionary<long, long> Invited = new Dictionary<long, long>();	// invited player -> inviter
		public QueueEntry Entry;	// while the room is matching
	}

	// A single player, or a team or squad room, waiting in a pool for opponents.
	public class QueueEntry
	{
		public int Type;	// 22: 2v2, 44: 4v4 (singles and teams), 88: squads
		public Room Room;
		public List<Seat> Seats = new List<Seat>();
		public int ShipType;
		public DateTime Since;
		public PendingMatch Match;	// while its match is being confirmed
	}

	public class PendingMatch
	{
		public int MapId, BattleType;
		public Room Room;	// a practice room's match
		public List<QueueEntry> Entries = new List<QueueEntry>();
		public List<Seat> Seats = new List<Seat>();
		public Dictionary<long, int> State = new Dictionary<long, int>();
		public DateTime BotsAt, Deadline, StartAt;
	}

	public partial class Server
	{
		// Milliseconds: the wait before bots fill a match, the time to confirm, the count-down from all confirmed to 5900.
		public int BotWait = 3000, ConfirmTime = 15000, CombatDelay = 3000;
		public const int SquadPool = 88;
		public const int SquadRoomTime = 600000;

		static readonly RoomKind TeamRoom = new RoomKind { Name = "team", IdField = "teamId", Size = 4, BattleType = 1, Create = 5802, Joined = 5803,
			Ship = 5804, Map = 5805, Ready = 5806, Invite = 5807, Answer = 5808, Invited = 5809, Error = 5810, Kick = 5811, Join = 5812, Leave = 5813,
			Dissolved = 5814, MatchOn = 5815, MatchOff = 5816 };
		static readonly RoomKind SquadRoom = new RoomKind { Name = "squad", IdField = "squadId", Size = 4, BattleType = 2, Create = 5852, Joined = 5853,
			Ship = 5854, Map = 5855, Ready = 5856, Invite = 5857, Answer = 5858, Invited = 5859, Error = 5860, Kick = 5861, Join = 5862, Leave = 5863,
			Dissolved = 5864, MatchOn = 5865, MatchOff = 5866 };
		static readonly RoomKind PracticeRoom = new RoomKind { Name = "practice room", IdField = "roomId", Size = 8, BattleType = 0, Create = 5830, Joined = 5831,
			Invite = 5832, Ship = 5833, Map = 5834, Ready = 5835, Answer = 5836, Kick = 5837, Leave = 5838, Invited = 5839, Join = 5840, Error = 5841 };

		List<Room> rooms = new List<Room>();
		List<QueueEntry> queue = new List<QueueEntry>();
		List<PendingMatch> matches = new List<PendingMatch>();
		int nextRoomId = 1;
		Timer matchTimer;
		Random random = new Random();

		void RegisterMatching()
		{
			handlers[5800] = Queue5800;
			handlers[5801] = Unqueue5801;
			handlers[5891] = Confirm5891;
			foreach(RoomKind k in new RoomKind[] { TeamRoom, SquadRoom, PracticeRoom }) {
				RoomKind kind = k;
				handlers[k.Create] = (c, req, reply) => CreateRoom(kind, c.Player, req, reply);
				handlers[k.Ship] = (c, req, reply) => ChangeShip(kind, c.Player, req, reply);
				handlers[k.Map] = (c, req, reply) => ChangeMap(kind, c.Player, req, reply);
				handlers[k.Ready] = (c, req, reply) => Ready(kind, c.Player, req, reply);
				handlers[k.Invite] = (c, req, reply) => Invite(kind, c.Player, req, reply);
				handlers[k.Answer] = (c, req, reply) => Answer(kind, c.Player, req, reply);
				handlers[k.Kick] = (c, req, reply) => Kick(kind, c.Player, req, reply);
				handlers[k.Leave] = (c, req, reply) => LeaveRoom(kind, c.Player, req, reply);
			}
			matchTimer = new Timer(MatchTick, null, 200, 200);
		}

		// ---- lookups ----

		int ShipType(int armId)
		{
			JsonObject ship = World.Find("ships", "shipId", armId);
			return ship == null ? -1 : Json.Int(ship, "shipType");
		}

		Room RoomOf(Player p)
		{
			foreach(Room r in rooms)
				if(SeatOf(r.Seats, p) != null)
					return r;
			return null;
		}

		static Seat SeatOf(List<Seat> seats, Player p)
		{
			foreach(Seat s in seats)
				if(s.Player == p)
					return s;
			return null;
		}

		QueueEntry EntryOf(Player p)
		{
			foreach(QueueEntry e in queue)
				if(SeatOf(e.Seats, p) != null)
					return e;
			return null;
		}

		PendingMatch MatchOf(Player p)
		{
			foreach(PendingMatch m in matches)
				if(SeatOf(m.Seats, p) != null)
					return m;
			return null;
		}

		bool Busy(Player p)
		{
			return RoomOf(p) != null || EntryOf(p) != null || MatchOf(p) != null || p.BattleId != 0;
		}

		// A seat of the match for an idle bot of the server sailing a ship of that type; a new bot when all are busy.
		void AddBot(PendingMatch m, int shipType)
		{
			Player bot = null;
			foreach(Player p in World.ById.Values)
				if(p.Bot && p.BattleId == 0 && MatchOf(p) == null && SeatOf(m.Seats, p) == null) {
					bot = p;
					break;
				}
			if(bot == null) {
				int n = 1;
				while(World.ByName.ContainsKey("bot" + n))
					n++;
				bot = World.Login("bot" + n);
				bot.Bot = true;
				bot.NickName = "Bot " + n;
			}
			Seat s = new Seat();
			s.Player = bot;
			s.Ready = 1;
			foreach(OwnedShip ship in bot.Ships)
				if(ShipType(ship.ShipId) == shipType)
					s.ArmId = ship.ShipId;
			m.Seats.Add(s);
		}

		int RandomMap()
		{
			JsonArray maps = World.Table("maps");
			return maps.Count == 0 ? 0 : Json.Int(maps[random.Next(maps.Count)], "mapId");
		}

		// ---- messages ----

		static void Fill(JsonObject reply, JsonObject msg)
		{
			foreach(KeyValuePair<string, JsonNode> kv in msg)
				if(kv.Key != "cmd")
					reply[kv.Key] = kv.Value == null ? null : kv.Value.DeepClone();
		}

		// The message to the players of the seats (a copy each), but the one excepted.
		void PushSeats(List<Seat> seats, JsonObject msg, Player except)
		{
			foreach(Seat s in seats)
				if(s.Player != except && !s.Player.Bot)
					Push(s.Player, (JsonObject)msg.DeepClone());
		}

		JsonObject SeatJson(Seat s)
		{
			Player p = s.Player;
			return new JsonObject { ["playerId"] = p.Id, ["nickName"] = p.NickName, ["armId"] = s.ArmId, ["armType"] = ShipType(s.ArmId),
				["level"] = World.LevelOf(p.Exp), ["prepare"] = s.Ready };
		}

		JsonArray SeatList(Room r, bool ships)
		{
			JsonArray a = new JsonArray();
			foreach(Seat s in r.Seats)
				a.Add(ships ? new JsonObject { ["playerId"] = s.Player.Id, ["armId"] = s.ArmId } : new JsonObject { ["playerId"] = s.Player.Id, ["prepare"] = s.Ready });
			return a;
		}

		JsonObject RoomMsg(Room r, int cmd)
		{
			JsonObject m = Msg(cmd);
			m[r.Kind.IdField] = r.Id;
			return m;
		}

		// Matching started or stopped (5815/5816, 5865/5866): both kinds name the room teamId.
		static JsonObject MatchingMsg(Room r, int cmd)
		{
			JsonObject m = Msg(cmd);
			m["teamId"] = r.Id;
			return m;
		}

		// ---- rooms ----

		// The room of that kind the player is in (and the request names, when it names one).
		Room RoomFor(RoomKind kind, Player p, JsonObject req, JsonObject reply)
		{
			Room r = RoomOf(p);
			if(r == null || r.Kind != kind || (Json.Has(req, "teamId") && Json.Int(req, "teamId") != r.Id)) {
				Fail(reply, "You are not in that " + kind.Name + ".");
				return null;
			}
			return r;
		}

		void CreateRoom(RoomKind kind, Player p, JsonObject req, JsonObject reply)
		{
			int arm = Json.Int(req, "armId");
			int squad = SquadOf(p) == null ? 0 : SquadOf(p).Id;
			if(Busy(p))
				Fail(reply, "You are in a room or a queue already.");
			else if(p.Ship(arm) == null)
				Fail(reply, "You have no such ship.");
			else if(kind == SquadRoom && squad == 0)
				Fail(reply, "Join a squad first.");
			else if(kind == SquadRoom && rooms.Exists(delegate(Room o) { return o.Kind == SquadRoom && o.Id == squad; }))
				Fail(reply, "Your squad's room is open already: ask its leader for an invitation.");
			else {
				Room r = new Room();
				r.Kind = kind;
				r.Id = kind == SquadRoom ? squad : nextRoomId++;
				r.Leader = p;
				Seat s = new Seat();
				s.Player = p;
				s.ArmId = arm;
				r.Seats.Add(s);
				rooms.Add(r);
				reply[kind.IdField] = r.Id;
				if(kind == SquadRoom) {
					Fill(reply, SeatJson(s));
					reply["leaderId"] = p.Id;
					reply["mapId"] = 0;
					reply["destroyTime"] = SquadRoomTime;
				}
			}
		}

		void ChangeShip(RoomKind kind, Player p, JsonObject req, JsonObject reply)
		{
			Room r = RoomFor(kind, p, req, reply);
			int arm = Json.Int(req, "armId");
			if(r == null)
				return;
			if(p.Ship(arm) == null)
				Fail(reply, "You have no such ship.");
			else if(r.Entry != null || MatchOf(r.Leader) != null)
				Fail(reply, "The " + kind.Name + " is matching.");
			else {
				Seat s = SeatOf(r.Seats, p);
				s.ArmId = arm;
				JsonObject m = RoomMsg(r, kind.Ship);
				m["playerId"] = p.Id;
				m["armId"] = arm;
				m["playerList"] = SeatList(r, true);
				Fill(reply, m);
				PushSeats(r.Seats, m, p);
			}
		}

		void ChangeMap(RoomKind kind, Player p, JsonObject req, JsonObject reply)
		{
			Room r = RoomFor(kind, p, req, reply);
			int map = Json.Int(req, "mapId");
			if(r == null)
				return;
			if(r.Leader != p)
				Fail(reply, "Only the leader chooses the map.");
			else if(map != 0 && World.Find("maps", "mapId", map) == null)
				Fail(reply, "There is no map " + map + ".");
			else if(r.Entry != null || MatchOf(r.Leader) != null)
				Fail(reply, "The " + kind.Name + " is matching.");
			else {
				r.MapId = map;
				JsonObject m = Msg(kind.Map);
				m["mapId"] = map;
				Fill(reply, m);
				PushSeats(r.Seats, m, p);
			}
		}

		// A member gets ready or not; the leader starts matching (the practice room: the match) or stops it.
		void Ready(RoomKind kind, Player p, JsonObject req, JsonObject reply)
		{
			Room r = RoomFor(kind, p, req, reply);
			if(r == null)
				return;
			Seat self = SeatOf(r.Seats, p);
			if(MatchOf(p) != null) {
				Fail(reply, "The match is being confirmed.");
				return;
			}
			if(r.Leader == p && r.Entry != null)
				StopMatching(r);
			else if(r.Leader == p) {
				string why = StartRefusal(r);
				if(why != null) {
					Fail(reply, why);
					return;
				}
				if(kind == PracticeRoom)
					MatchPractice(r);
				else {
					QueueEntry e = new QueueEntry();
					e.Type = kind == SquadRoom ? SquadPool : 44;
					e.Room = r;
					e.Seats = r.Seats;
					e.ShipType = ShipType(self.ArmId);
					e.Since = DateTime.Now;
					r.Entry = e;
					queue.Add(e);
					PushSeats(r.Seats, MatchingMsg(r, kind.MatchOn), null);
					Broadcast(e.Type);
				}
			} else if(r.Entry != null) {
				Fail(reply, "The " + kind.Name + " is matching.");
				return;
			} else if(self.ArmId <= 0) {
				Fail(reply, "Choose a ship before you get ready.");
				return;
			} else
				self.Ready = 1 - self.Ready;
			JsonObject m = Msg(kind.Ready);
			m["playerId"] = p.Id;
			m["prepare"] = self.Ready;
			m["playerList"] = SeatList(r, false);
			Fill(reply, m);
			PushSeats(r.Seats, m, p);
		}

		string StartRefusal(Room r)
		{
			int type = ShipType(SeatOf(r.Seats, r.Leader).ArmId);
			int[] sides = new int[2];
			foreach(Seat s in r.Seats) {
				if(s.ArmId <= 0)
					return s.Player.NickName + " has no ship.";
				if(s.Player != r.Leader && s.Ready == 0)
					return s.Player.NickName + " is not ready.";
				if(r.Kind != PracticeRoom && ShipType(s.ArmId) != type)
					return "The whole " + r.Kind.Name + " sails the leader's kind of ship.";
				sides[ShipType(s.ArmId) == 1 ? 1 : 0]++;
			}
			if(r.Kind != PracticeRoom && r.Seats.Count < r.Kind.Size)
				return "The " + r.Kind.Name + " sails when it holds " + r.Kind.Size + " captains.";
			if(r.Kind == PracticeRoom && (sides[0] > r.Kind.Size / 2 || sides[1] > r.Kind.Size / 2))
				return "A side holds " + r.Kind.Size / 2 + " ships at most.";
			return null;
		}

		void StopMatching(Room r)
		{
			queue.Remove(r.Entry);
			int type = r.Entry.Type;
			r.Entry = null;
			PushSeats(r.Seats, MatchingMsg(r, r.Kind.MatchOff), null);
			Broadcast(type);
		}

		void Invite(RoomKind kind, Player p, JsonObject req, JsonObject reply)
		{
			Room r = RoomFor(kind, p, req, reply);
			Player t;
			if(r == null)
				return;
			if(!World.ById.TryGetValue(Json.Long(req, "targetId"), out t))
				Fail(reply, "There is no such captain.");
			else if(t.Conn == null)
				Fail(reply, t.NickName + " is not online.");
			else if(Busy(t))
				Fail(reply, t.NickName + " is busy.");
			else if(r.Seats.Count >= kind.Size)
				Fail(reply, "The " + kind.Name + " is full.");
			else if(kind == SquadRoom && (SquadOf(t) == null || SquadOf(t).Id != r.Id))
				Fail(reply, t.NickName + " is not in your squad.");
			else {
				r.Invited[t.Id] = p.Id;
				JsonObject m = RoomMsg(r, kind.Invited);
				m["playerId"] = p.Id;
				m["nickName"] = p.NickName;
				m["time"] = DateTime.Now.ToString("HH:mm");
				m["mapId"] = r.MapId;
				Push(t, m);
			}
		}

		// The invited player's answer (sure 1: joins, with no ship chosen yet; 0: the inviter is told).
		void Answer(RoomKind kind, Player p, JsonObject req, JsonObject reply)
		{
			int id = Json.Int(req, Json.Has(req, "teamId") ? "teamId" : (Json.Has(req, "roomId") ? "roomId" : "squadId"));
			Room r = rooms.Find(delegate(Room o) { return o.Kind == kind && o.Id == id && o.Invited.ContainsKey(p.Id); });
			if(r == null) {
				Fail(reply, "The invitation has expired.");
				return;
			}
			Player inviter = World.ById[r.Invited[p.Id]];
			r.Invited.Remove(p.Id);
			if(Json.Int(req, "sure") != 1) {
				JsonObject no = Msg(kind.Error);
				no["playerId"] = p.Id;
				no["msg"] = p.NickName + " has declined your invitation.";
				Push(inviter, no);
			} else if(Busy(p))
				Fail(reply, "You are in a room or a queue already.");
			else if(r.Seats.Count >= kind.Size)
				Fail(reply, "The " + kind.Name + " is full.");
			else if(r.Entry != null || MatchOf(r.Leader) != null)
				Fail(reply, "The " + kind.Name + " is matching.");
			else {
				Seat s = new Seat();
				s.Player = p;
				s.ArmId = -1;
				r.Seats.Add(s);
				JsonObject joined = RoomMsg(r, kind.Joined);
				Fill(joined, SeatJson(s));
				joined["leaderId"] = r.Leader.Id;
				joined["mapId"] = r.MapId;
				PushSeats(r.Seats, joined, p);
				JsonObject m = RoomMsg(r, kind.Join);
				m["leaderId"] = r.Leader.Id;
				m["mapId"] = r.MapId;
				m["msg"] = "You have joined the " + kind.Name + " of " + r.Leader.NickName + ".";
				JsonArray list = new JsonArray();
				foreach(Seat o in r.Seats)
					list.Add(SeatJson(o));
				m["playerList"] = list;
				Push(p, m);
			}
		}

		void Kick(RoomKind kind, Player p, JsonObject req, JsonObject reply)
		{
			Room r = RoomFor(kind, p, req, reply);
			Player t;
			if(r == null)
				return;
			World.ById.TryGetValue(Json.Long(req, "targetId"), out t);
			if(r.Leader != p)
				Fail(reply, "Only the leader can remove a member.");
			else if(t == null || t == p || SeatOf(r.Seats, t) == null)
				Fail(reply, "That captain is not a member you can remove.");
			else if(r.Entry != null || MatchOf(p) != null)
				Fail(reply, "The " + kind.Name + " is matching.");
			else {
				JsonObject m = RoomMsg(r, kind.Kick);
				m["playerId"] = t.Id;
				m["msg"] = t.NickName + " was removed from the " + kind.Name + ".";
				PushSeats(r.Seats, m, p);
				r.Seats.Remove(SeatOf(r.Seats, t));
				Fill(reply, m);
			}
		}

		void LeaveRoom(RoomKind kind, Player p, JsonObject req, JsonObject reply)
		{
			Room r = RoomFor(kind, p, req, reply);
			if(r == null)
				return;
			if(MatchOf(p) != null)
				Fail(reply, "The match is being confirmed.");
			else
				Fill(reply, Leave(r, p));
		}

		// The player leaves the room: the others are told; a team or squad goes with its leader, a practice room passes to the next.
		JsonObject Leave(Room r, Player p)
		{
			if(r.Entry != null)
				StopMatching(r);
			r.Seats.Remove(SeatOf(r.Seats, p));
			JsonObject m = RoomMsg(r, r.Kind.Leave);
			m["playerId"] = p.Id;
			if(r.Leader == p && (r.Kind != PracticeRoom || r.Seats.Count == 0)) {
				rooms.Remove(r);
				m["msg"] = "You have left; the " + r.Kind.Name + " is dissolved.";
				JsonObject gone = RoomMsg(r, r.Kind.Dissolved);
				gone["msg"] = r.Leader.NickName + " has left; the " + r.Kind.Name + " is dissolved.";
				if(r.Kind.Dissolved != 0)
					PushSeats(r.Seats, gone, null);
				return m;
			}
			if(r.Leader == p)
				r.Leader = r.Seats[0].Player;
			m["leaderId"] = r.Leader.Id;
			m["msg"] = p.NickName + " has left the " + r.Kind.Name + ".";
			PushSeats(r.Seats, m, null);
			return m;
		}

		// ---- the single queue ----

		void Queue5800(Connection c, JsonObject req, JsonObject reply)
		{
			Player p = c.Player;
			int type = Json.Has(req, "type") ? Json.Int(req, "type") : 44;
			int arm = Json.Int(req, "armId");
			if(type != 22 && type != 44)
				Fail(reply, "There is no battle of type " + type + ".");
			else if(Busy(p))
				Fail(reply, "You are in a room or a queue already.");
			else if(p.Ship(arm) == null)
				Fail(reply, "You have no such ship.");
			else {
				QueueEntry e = new QueueEntry();
				e.Type = type;
				Seat s = new Seat();
				s.Player = p;
				s.ArmId = arm;
				s.Ready = 1;
				e.Seats.Add(s);
				e.ShipType = ShipType(arm);
				e.Since = DateTime.Now;
				queue.Add(e);
				reply["state"] = 1;
				reply["msg"] = "You are in the queue.";
				Broadcast(type);
			}
		}

		void Unqueue5801(Connection c, JsonObject req, JsonObject reply)
		{
			QueueEntry e = EntryOf(c.Player);
			if(e == null || e.Room != null)
				Fail(reply, "You are not in the queue.");
			else if(e.Match != null)
				Fail(reply, "The match is being confirmed.");
			else {
				queue.Remove(e);
				Broadcast(e.Type);
			}
		}

		// The waiting players of a pool are told who waits (5540; the squads: their numbers, 5899).
		void Broadcast(int type)
		{
			List<QueueEntry> waiting = queue.FindAll(delegate(QueueEntry e) { return e.Type == type && e.Match == null; });
			JsonObject m;
			if(type == SquadPool) {
				int[] sides = new int[2];
				foreach(QueueEntry e in waiting)
					sides[e.ShipType == 1 ? 1 : 0] += TeamSize;
				foreach(QueueEntry e in waiting) {
					m = Msg(5899);
					m["dpn"] = sides[0];
					m["spn"] = sides[1];
					m["time"] = (long)(DateTime.Now - e.Since).TotalMilliseconds;
					PushSeats(e.Seats, m, null);
				}
				return;
			}
			JsonArray singles = new JsonArray();
			JsonArray teams = new JsonArray();
			foreach(QueueEntry e in waiting) {
				long time = new DateTimeOffset(e.Since).ToUnixTimeMilliseconds();
				if(e.Room == null)
					singles.Add(new JsonObject { ["playerId"] = e.Seats[0].Player.Id, ["nickName"] = e.Seats[0].Player.NickName, ["type"] = e.ShipType, ["time"] = time });
				else {
					JsonArray members = new JsonArray();
					foreach(Seat s in e.Seats)
						members.Add(new JsonObject { ["playerId"] = s.Player.Id, ["nickName"] = s.Player.NickName });
					teams.Add(new JsonObject { ["teamId"] = e.Room.Id, ["leaderId"] = e.Room.Leader.Id, ["type"] = e.ShipType, ["time"] = time, ["teamMemberList"] = members });
				}
			}
			m = Msg(5540);
			m["personalList"] = singles;
			m["teamList"] = teams;
			m["waitTime1"] = BotWait;
			m["waitTime2"] = 2 * BotWait;
			foreach(QueueEntry e in waiting)
				PushSeats(e.Seats, m, null);
		}

		const int TeamSize = 4;

		// ---- matches ----

		void MatchTick(object state)
		{
			List<KeyValuePair<Connection, JsonObject>> after;
			lock(World) {
				if(listener == null)
					return;
				try {
					MatchStep();
				} catch(Exception e) {
					Console.WriteLine("[game] match-making failed: " + e);
				}
				after = new List<KeyValuePair<Connection, JsonObject>>(pushes);
				pushes.Clear();
			}
			foreach(KeyValuePair<Connection, JsonObject> p in after)
				p.Key.Send(p.Value);
		}

		void MatchStep()
		{
			// players gone offline leave their queues and rooms
			foreach(QueueEntry e in queue.ToArray())
				if(e.Room == null && e.Match == null && e.Seats[0].Player.Conn == null) {
					queue.Remove(e);
					Broadcast(e.Type);
				}
			foreach(Room r in rooms.ToArray())
				foreach(Seat s in r.Seats.ToArray())
					if(s.Player.Conn == null && MatchOf(s.Player) == null && rooms.Contains(r))
						Leave(r, s.Player);
			TryMatch(22);
			TryMatch(44);
			TryMatch(SquadPool);
			DateTime now = DateTime.Now;
			foreach(PendingMatch m in matches.ToArray()) {
				if(m.StartAt != DateTime.MinValue) {
					if(now >= m.StartAt)
						Begin(m);
				} else if(now >= m.Deadline) {
					List<Player> late = new List<Player>();
					foreach(Seat s in m.Seats)
						if(m.State[s.Player.Id] != 1)
							late.Add(s.Player);
					Decline(m, late);
				} else if(now >= m.BotsAt && m.BotsAt != DateTime.MinValue) {
					m.BotsAt = DateTime.MinValue;
					foreach(Seat s in m.Seats)
						if(s.Player.Bot)
							m.State[s.Player.Id] = 1;
					PushSeats(m.Seats, StatesMsg(m), null);
					AllConfirmed(m);
				}
			}
		}

		// Matches the oldest waiting entries of a pool, warships against submarines; once the oldest has waited
		// BotWait, bots fill the places that lack players.
		void TryMatch(int type)
		{
			int half = type == 22 ? 2 : 4;
			List<QueueEntry> waiting = queue.FindAll(delegate(QueueEntry e) { return e.Type == type && e.Match == null; });
			if(waiting.Count == 0)
				return;
			List<QueueEntry>[] sides = { new List<QueueEntry>(), new List<QueueEntry>() };
			int[] counts = new int[2];
			foreach(QueueEntry e in waiting) {
				int side = e.ShipType == 1 ? 1 : 0;
				int n = e.Room != null ? TeamSize : 1;
				if(counts[side] + n <= half) {
					sides[side].Add(e);
					counts[side] += n;
				}
			}
			if((counts[0] < half || counts[1] < half) && (DateTime.Now - waiting[0].Since).TotalMilliseconds < BotWait)
				return;
			PendingMatch m = new PendingMatch();
			m.BattleType = type == SquadPool ? SquadRoom.BattleType : TeamRoom.BattleType;
			List<long> matched = new List<long>();
			for(int side = 0; side < 2; side++) {
				int seats = 0;
				foreach(QueueEntry e in sides[side]) {
					e.Match = m;
					m.Entries.Add(e);
					foreach(Seat s in e.Seats) {
						m.Seats.Add(s);
						matched.Add(s.Player.Id);
					}
					seats += e.Seats.Count;
					for(int i = e.Seats.Count; e.Room != null && i < TeamSize; i++, seats++)
						AddBot(m, side);
					if(e.Room != null && e.Room.MapId != 0)
						m.MapId = e.Room.MapId;
				}
				for(; seats < half; seats++)
					AddBot(m, side);
			}
			if(m.MapId == 0)
				m.MapId = RandomMap();
			StartConfirm(m);
			JsonObject gone = Msg(5542);
			JsonArray ids = new JsonArray();
			foreach(long id in matched)
				ids.Add(id);
			gone["playerIds"] = ids;
			foreach(QueueEntry e in queue)
				if(e.Type == type && e.Match == null)
					PushSeats(e.Seats, gone, null);
			Broadcast(type);
		}

		// A practice room's match: its members, a bot on a side that nobody sails.
		void MatchPractice(Room r)
		{
			PendingMatch m = new PendingMatch();
			m.BattleType = PracticeRoom.BattleType;
			m.Room = r;
			m.MapId = r.MapId != 0 ? r.MapId : RandomMap();
			int[] sides = new int[2];
			foreach(Seat s in r.Seats) {
				m.Seats.Add(s);
				sides[ShipType(s.ArmId) == 1 ? 1 : 0]++;
			}
			for(int side = 0; side < 2; side++)
				if(sides[side] == 0)
					AddBot(m, side);
			StartConfirm(m);
		}

		void StartConfirm(PendingMatch m)
		{
			foreach(Seat s in m.Seats)
				m.State[s.Player.Id] = 0;
			m.BotsAt = DateTime.Now.AddMilliseconds(300);
			m.Deadline = DateTime.Now.AddMilliseconds(ConfirmTime);
			m.StartAt = DateTime.MinValue;
			matches.Add(m);
			JsonObject found = Msg(5890);
			found["time"] = ConfirmTime;
			found["desList"] = Cards(m, 0);
			found["subList"] = Cards(m, 1);
			PushSeats(m.Seats, found, null);
		}

		JsonArray Cards(PendingMatch m, int shipType)
		{
			JsonArray a = new JsonArray();
			foreach(Seat s in m.Seats) {
				if(ShipType(s.ArmId) != shipType)
					continue;
				Player p = s.Player;
				OwnedShip ship = p.Ship(s.ArmId);
				JsonArray medals = new JsonArray();
				if(ship != null)
					foreach(long[] md in ship.Medals)
						medals.Add(new JsonObject { ["medalId"] = (int)md[0], ["time"] = md[1] });
				a.Add(new JsonObject { ["playerId"] = p.Id, ["avatar"] = p.Gravatar, ["nickName"] = p.NickName, ["level"] = World.LevelOf(p.Exp),
					["armId"] = s.ArmId, ["medalList"] = medals, ["defaultMedal"] = ship == null || ship.CurMedalId == 0 ? -1 : ship.CurMedalId });
			}
			return a;
		}

		JsonObject StatesMsg(PendingMatch m)
		{
			JsonObject msg = Msg(5891);
			msg["time"] = Math.Max(0, (long)(m.Deadline - DateTime.Now).TotalMilliseconds);
			JsonArray[] lists = { new JsonArray(), new JsonArray() };
			foreach(Seat s in m.Seats)
				lists[ShipType(s.ArmId) == 1 ? 1 : 0].Add(new JsonObject { ["playerId"] = s.Player.Id, ["state"] = m.State[s.Player.Id] });
			msg["desList"] = lists[0];
			msg["subList"] = lists[1];
			return msg;
		}

		void Confirm5891(Connection c, JsonObject req, JsonObject reply)
		{
			Player p = c.Player;
			PendingMatch m = MatchOf(p);
			if(m == null || m.StartAt != DateTime.MinValue) {
				Fail(reply, "There is no match to confirm.");
				return;
			}
			if(Json.Int(req, "confirm") == 1) {
				m.State[p.Id] = 1;
				JsonObject states = StatesMsg(m);
				Fill(reply, states);
				PushSeats(m.Seats, states, p);
				AllConfirmed(m);
			} else {
				m.State[p.Id] = 2;
				Fill(reply, StatesMsg(m));
				Decline(m, new List<Player> { p });
			}
		}

		void AllConfirmed(PendingMatch m)
		{
			foreach(int state in m.State.Values)
				if(state != 1)
					return;
			m.StartAt = DateTime.Now.AddMilliseconds(CombatDelay);
			JsonObject all = Msg(5892);
			all["confirmed"] = 1;
			all["result"] = 1;
			all["time"] = CombatDelay;
			PushSeats(m.Seats, all, null);
		}

		// Those who declined (or let the time pass) stop matching; the others go back to their pools.
		void Decline(PendingMatch m, List<Player> decliners)
		{
			matches.Remove(m);
			List<List<Seat>> groups = new List<List<Seat>>();
			foreach(QueueEntry e in m.Entries) {
				e.Match = null;
				groups.Add(e.Seats);
			}
			if(m.Room != null)
				groups.Add(m.Room.Seats);
			foreach(List<Seat> g in groups) {
				bool stop = m.Room != null;
				foreach(Player d in decliners)
					stop |= SeatOf(g, d) != null;
				JsonObject end = Msg(5892);
				end["confirmed"] = 0;
				end["result"] = stop ? 0 : 1;
				PushSeats(g, end, null);
				QueueEntry e = m.Entries.Find(delegate(QueueEntry o) { return o.Seats == g; });
				if(stop && e != null) {
					queue.Remove(e);
					if(e.Room != null) {
						e.Room.Entry = null;
						PushSeats(e.Room.Seats, MatchingMsg(e.Room, e.Room.Kind.MatchOff), null);
					}
				}
			}
			foreach(QueueEntry e in m.Entries)
				Broadcast(e.Type);
		}

		// All confirmed and counted down: the rooms and queue entries are done, the battle starts (its 5104 first), then 5900.
		void Begin(PendingMatch m)
		{
			matches.Remove(m);
			JsonArray[] lists = { new JsonArray(), new JsonArray() };
			List<Player> players = new List<Player>();
			foreach(Seat s in m.Seats) {
				Player p = s.Player;
				lists[ShipType(s.ArmId) == 1 ? 1 : 0].Add(new JsonObject { ["playerId"] = p.Id, ["armId"] = s.ArmId, ["nickName"] = p.NickName,
					["level"] = World.LevelOf(p.Exp), ["winCount"] = p.WinCount, ["battleCount"] = p.BattleCount });
				p.BattleShip = s.ArmId;
				players.Add(p);
			}
			foreach(QueueEntry e in m.Entries) {
				queue.Remove(e);
				if(e.Room != null)
					rooms.Remove(e.Room);
			}
			if(m.Room != null)
				rooms.Remove(m.Room);
			StartBattle(players, m.MapId, m.BattleType);
			JsonObject start = Msg(5900);
			start["battleId"] = players[0].BattleId;
			start["mapId"] = m.MapId;
			start["destroyerList"] = lists[0];
			start["submarineList"] = lists[1];
			PushSeats(m.Seats, start, null);
		}
	}
}

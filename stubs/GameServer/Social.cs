// Stand-in for the game server's social commands: chat (5400) and team voice (5409), the rank lists (5410-5412), squads (6200-6212).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class Squad
	{
		public int Id;
		public string Name;
		public long LeaderId;
		public List<long> Members = new List<long>();
		public HashSet<long> Invited = new HashSet<long>();
		public DateTime DisbandAt = DateTime.MaxValue;	// MaxValue: not disbanding

		public bool Disbanding { get { return DisbandAt != DateTime.MaxValue; } }
	}

	public partial class Server
	{
		public List<Squad> Squads = new List<Squad>();
		public static readonly TimeSpan DisbandDelay = TimeSpan.FromHours(24);	// time the leader has to cancel a disbanding
		int nextSquadId = 101;	// after the squads of world.json

		void RegisterSocial()
		{
			handlers[5200] = PlayerInfoWithSquad5200;
			handlers[5400] = Chat5400;
			handlers[5409] = Voice5409;
			handlers[5410] = RankPage5410;
			handlers[5411] = RankByRank5411;
			handlers[5412] = RankByName5412;
			handlers[6200] = SquadCreate6200;
			handlers[6201] = SquadView6201;
			handlers[6202] = SquadDisband6202;
			handlers[6203] = SquadCancelDisband6203;
			handlers[6205] = SquadInvite6205;
			handlers[6207] = SquadAnswer6207;
			handlers[6208] = SquadKick6208;
			handlers[6210] = SquadLeave6210;
		}

		// ---- chat ----

		// The online players a message on this channel reaches (10 more for voice): 1 private, 2 the sender's side of its battle, 3 its battle, 4 everyone.
		public List<Player> ChannelMembers(Player from, int channel)
		{
			List<Player> to = new List<Player>();
			channel %= 10;
			foreach(Player p in World.ById.Values) {
				if(p.Conn == null || p.Blacks.Contains(from.Id))
					continue;
				if(channel == 4 || (from.BattleId != 0 && p.BattleId == from.BattleId && (channel == 3 || (channel == 2 && Side(p) == Side(from)))))
					to.Add(p);
			}
			return to;
		}

		int Side(Player p)
		{
			Battle b;
			if(Battles.TryGetValue(p.BattleId, out b))
				foreach(BattleUnit u in b.Units)
					if(u.P == p)
						return u.Camp;
			return -1;
		}

		// Private: to the target (by id, or by the typed name), which the sender has shown itself; else to the channel, the sender's copy as the reply.
		void Chat5400(Connection c, JsonObject req, JsonObject reply)
		{
			Player p = c.Player;
			int channel = Json.Int(req, "channelId");
			string text = Json.Str(req, "message").Trim();
			if(text.Length == 0) {
				Fail(reply, "The message is empty.");
				return;
			}
			JsonObject m = new JsonObject { ["channelId"] = channel, ["playerId"] = p.Id, ["gravatar"] = p.Gravatar, ["nickName"] = p.NickName,
				["message"] = text, ["messageType"] = Json.Int(req, "messageType") };
			if(channel == 1) {
				Player target;
				if(!World.ById.TryGetValue(Json.Long(req, "targetId"), out target))
					target = World.ByNick(Json.Str(req, "targetName"));
				if(target == null || target.Conn == null) {
					Fail(reply, "That player is not online.");
					return;
				}
				m["targetId"] = target.Id;
				m["cmd"] = 5400;
				if(!target.Blacks.Contains(p.Id))
					Push(target, m);
				reply.Remove("cmd");	// no reply: the sender's chat list holds its own private message already
				return;
			}
			List<Player> to = ChannelMembers(p, channel);
			if(!to.Contains(p)) {
				Fail(reply, channel == 4 ? "You cannot speak on this channel." : "You are not in a battle.");
				return;
			}
			foreach(KeyValuePair<string, JsonNode> f in m)
				reply[f.Key] = f.Value.DeepClone();
			foreach(Player o in to)
				if(o != p) {
					JsonObject copy = (JsonObject)m.DeepClone();
					copy["cmd"] = 5400;
					Push(o, copy);
				}
		}

		// A voice clip already on the voice server (its URL), to the sender's side of its battle.
		void Voice5409(Connection c, JsonObject req, JsonObject reply)
		{
			Player p = c.Player;
			if(!Json.Str(req, "voice").StartsWith(Http.Url("WW2_ChatServer/voice/"))) {
				Fail(reply, "The voice message is not on the voice server.");
				return;
			}
			if(p.BattleId == 0) {
				Fail(reply, "You are not in a battle.");
				return;
			}
			JsonObject m = new JsonObject { ["channelId"] = 12, ["playerId"] = p.Id, ["nickName"] = p.NickName,
				["time"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), ["voice"] = Json.Str(req, "voice"), ["len"] = Json.Str(req, "len") };
			foreach(KeyValuePair<string, JsonNode> f in m)
				reply[f.Key] = f.Value.DeepClone();
			foreach(Player o in ChannelMembers(p, 12))
				if(o != p) {
					JsonObject copy = (JsonObject)m.DeepClone();
					copy["cmd"] = 5409;
					Push(o, copy);
				}
		}

		// ---- rank lists: 0 warship, 1 submarine (wins of that kind), 110 team (pairs who fought together), 119 personal (experience) ----

		public class TeamRecord
		{
			public Player A, B;
			public int Battles, Wins;
		}

		public List<TeamRecord> TeamRecords = new List<TeamRecord>();

		// For the battle's settlement: a pair of players of one side and the outcome.
		public void RecordTeamBattle(Player a, Player b, bool won)
		{
			TeamRecord r = null;
			foreach(TeamRecord t in TeamRecords)
				if((t.A == a && t.B == b) || (t.A == b && t.B == a))
					r = t;
			if(r == null) {
				r = new TeamRecord { A = a, B = b };
				TeamRecords.Add(r);
			}
			r.Battles++;
			if(won)
				r.Wins++;
		}

		// The whole list of a rank type, best first, each with its rank (equal scores share one) and fields that Prot5410 reads.
		List<JsonObject> RankList(int type)
		{
			List<KeyValuePair<long, JsonObject>> rows = new List<KeyValuePair<long, JsonObject>>();
			if(type == 110) {
				foreach(TeamRecord t in TeamRecords)
					rows.Add(new KeyValuePair<long, JsonObject>(3 * t.Wins + (t.Battles - t.Wins), new JsonObject { ["ids"] = t.A.Id + "," + t.B.Id,
						["names"] = t.A.NickName + " & " + t.B.NickName, ["integral"] = 3 * t.Wins + (t.Battles - t.Wins), ["battleCount"] = t.Battles, ["winCount"] = t.Wins }));
			} else {
				foreach(Player p in World.ById.Values) {
					JsonObject o = new JsonObject { ["playerId"] = p.Id, ["nickName"] = p.NickName };
					if(type == 119) {
						o["exp"] = p.Exp;
						rows.Add(new KeyValuePair<long, JsonObject>(p.Exp, o));
					} else {
						int battles = type == 0 ? p.DestroyerBattleCount : p.SubmarineBattleCount;
						int wins = type == 0 ? p.DestroyerWinCount : p.SubmarineWinCount;
						o["battleCount"] = battles;
						o["winCount"] = wins;
						if(battles > 0)
							rows.Add(new KeyValuePair<long, JsonObject>(wins, o));
					}
				}
			}
			rows.Sort(delegate(KeyValuePair<long, JsonObject> a, KeyValuePair<long, JsonObject> b) { return b.Key.CompareTo(a.Key); });
			List<JsonObject> list = new List<JsonObject>();
			for(int i = 0; i < rows.Count; i++) {
				long rank = i > 0 && rows[i].Key == rows[i - 1].Key ? Json.Long(list[i - 1], "rank") : i + 1;
				rows[i].Value["rank"] = rank;
				rows[i].Value["currRank"] = rank;
				list.Add(rows[i].Value);
			}
			return list;
		}

		void RankReply(JsonObject req, JsonObject reply, List<JsonObject> list, int page)
		{
			int perPage = Math.Max(1, Json.Int(req, "itemCount"));
			int total = Math.Max(1, (list.Count + perPage - 1) / perPage);
			page = Math.Min(Math.Max(1, page), total);
			JsonArray rows = new JsonArray();
			for(int i = (page - 1) * perPage; i < list.Count && i < page * perPage; i++)
				rows.Add(list[i].DeepClone());
			reply["rankType"] = Json.Int(req, "rankType");
			reply["currPage"] = page;
			reply["totalPage"] = total;
			reply["count"] = list.Count;
			reply["rankList"] = rows;
		}

		void RankPage5410(Connection c, JsonObject req, JsonObject reply)
		{
			RankReply(req, reply, RankList(Json.Int(req, "rankType")), Json.Int(req, "currPage"));
		}

		// The page holding the first row of that rank.
		void RankByRank5411(Connection c, JsonObject req, JsonObject reply)
		{
			List<JsonObject> list = RankList(Json.Int(req, "rankType"));
			long rank = Json.Long(req, "seachRank");
			for(int i = 0; i < list.Count; i++)
				if(Json.Long(list[i], "rank") == rank) {
					RankReply(req, reply, list, i / Math.Max(1, Json.Int(req, "itemCount")) + 1);
					return;
				}
			Fail(reply, "No one holds rank " + rank + " in this list.");
		}

		// The page holding the first row whose name (a team's: one of its names) is the one asked, letter case aside.
		void RankByName5412(Connection c, JsonObject req, JsonObject reply)
		{
			List<JsonObject> list = RankList(Json.Int(req, "rankType"));
			string name = Json.Str(req, "seachName").Trim();
			for(int i = 0; i < list.Count; i++) {
				string names = Json.Has(list[i], "names") ? Json.Str(list[i], "names") : Json.Str(list[i], "nickName");
				foreach(string n in names.Split(new string[] { " & " }, StringSplitOptions.None))
					if(string.Equals(n, name, StringComparison.OrdinalIgnoreCase)) {
						RankReply(req, reply, list, i / Math.Max(1, Json.Int(req, "itemCount")) + 1);
						return;
					}
			}
			Fail(reply, "No one named " + name + " is in this list.");
		}

		// ---- squads ----

		// The squad of the player; a squad whose disbanding time has come is gone.
		public Squad SquadOf(Player p)
		{
			Squads.RemoveAll(delegate(Squad s) { return s.DisbandAt <= DateTime.Now; });
			foreach(Squad s in Squads)
				if(s.Members.Contains(p.Id))
					return s;
			return null;
		}

		Squad SquadById(int id)
		{
			foreach(Squad s in Squads)
				if(s.Id == id && s.DisbandAt > DateTime.Now)
					return s;
			return null;
		}

		void PushToSquad(Squad s, Player except, JsonObject msg)
		{
			foreach(long id in s.Members)
				if(except == null || id != except.Id)
					Push(World.ById[id], (JsonObject)msg.DeepClone());
		}

		JsonObject SquadMsg(string text)
		{
			JsonObject m = Msg(6212);
			m["msg"] = text;
			return m;
		}

		// 5200 as the load chain has it, with the player's squad.
		void PlayerInfoWithSquad5200(Connection c, JsonObject req, JsonObject reply)
		{
			PlayerInfo5200(c, req, reply);
			Squad s = SquadOf(c.Player);
			reply["isHaveSquad"] = s != null ? 1 : 0;
			reply["squadId"] = s != null ? s.Id : 0;
		}

		// The client's rules (letters, digits and '_', 4 to 16 wide, wide letters counting two), and a name no squad bears.
		public string SquadNameError(string name)
		{
			int width = 0;
			foreach(char ch in name) {
				if(!char.IsLetterOrDigit(ch) && ch != '_')
					return "A squad name holds letters, digits and '_' only.";
				width += ch > 127 ? 2 : 1;
			}
			if(width < 4 || width > 16)
				return "A squad name is 4 to 16 letters long.";
			foreach(JsonNode n in World.Table("squads"))
				if(string.Equals(Json.Str(n, "name"), name, StringComparison.OrdinalIgnoreCase))
					return "A squad of that name exists.";
			foreach(Squad s in Squads)
				if(string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase))
					return "A squad of that name exists.";
			return null;
		}

		void SquadCreate6200(Connection c, JsonObject req, JsonObject reply)
		{
			string name = Json.Str(req, "squadName").Trim();
			string error = SquadOf(c.Player) != null ? "You are in a squad already." : SquadNameError(name);
			if(error != null) {
				Fail(reply, error);
				return;
			}
			Squad s = new Squad { Id = nextSquadId++, Name = name, LeaderId = c.Player.Id };
			s.Members.Add(c.Player.Id);
			Squads.Add(s);
			reply["squadId"] = s.Id;
		}

		void SquadView6201(Connection c, JsonObject req, JsonObject reply)
		{
			Squad s = SquadById(Json.Int(req, "squadId"));
			if(s == null) {
				Fail(reply, "There is no such squad.");
				return;
			}
			reply["squadId"] = s.Id;
			reply["squadName"] = s.Name;
			reply["leaderId"] = s.LeaderId;
			reply["isDisbanding"] = s.Disbanding ? 1 : 0;
			if(s.Disbanding) {
				reply["disbandTime"] = s.DisbandAt.ToString("yyyy-MM-dd HH:mm");
				return;
			}
			// the world starts empty each run, so all of its battles are this week's
			int[] sum = new int[6];
			JsonArray players = new JsonArray();
			foreach(long id in s.Members) {
				Player p = World.ById[id];
				int[] n = { p.DestroyerWinCount + p.SubmarineWinCount, p.DestroyerBattleCount + p.SubmarineBattleCount - p.DestroyerWinCount - p.SubmarineWinCount,
					p.DestroyerWinCount, p.DestroyerBattleCount - p.DestroyerWinCount, p.SubmarineWinCount, p.SubmarineBattleCount - p.SubmarineWinCount };
				JsonObject o = new JsonObject { ["playerId"] = p.Id, ["nickName"] = p.NickName, ["level"] = World.LevelOf(p.Exp), ["icon"] = p.Gravatar,
					["state"] = (int)(p.Conn == null ? 0 : (p.BattleId != 0 ? 2 : 1)) };
				Counts(o, n);
				players.Add(o);
				for(int i = 0; i < 6; i++)
					sum[i] += n[i];
			}
			Counts(reply, sum);
			string[] kinds = { "total", "war", "sub" };
			for(int k = 0; k < 3; k++) {
				int wins = sum[2 * k], rank = 1;
				foreach(JsonNode n in World.Table("squads"))
					if(Json.Int(n, k == 0 ? "win" : kinds[k] + "win") > wins)
						rank++;
				foreach(Squad o in Squads)
					if(o != s && SquadWins(o, k) > wins)
						rank++;
				reply[kinds[k] + "Ranking"] = rank;
				reply[kinds[k] + "RankingFloat"] = 0;
				reply[kinds[k] + "Lv"] = 1 + wins / 10;
			}
			reply["playerList"] = players;
		}

		// Wins of a squad's members: k 0 all, 1 warship, 2 submarine.
		int SquadWins(Squad s, int k)
		{
			int wins = 0;
			foreach(long id in s.Members) {
				Player p = World.ById[id];
				wins += (k != 2 ? p.DestroyerWinCount : 0) + (k != 1 ? p.SubmarineWinCount : 0);
			}
			return wins;
		}

		// n: total, war and sub wins and defeats, in pairs; as the week's too.
		static void Counts(JsonObject o, int[] n)
		{
			string[] kinds = { "total", "war", "sub" };
			for(int k = 0; k < 3; k++) {
				o[kinds[k] + "VictoryNum"] = n[2 * k];
				o[kinds[k] + "DefeatNum"] = n[2 * k + 1];
				string week = k == 0 ? "week" : kinds[k] + "Week";
				o[week + "VictoryNum"] = n[2 * k];
				o[week + "DefeatNum"] = n[2 * k + 1];
			}
		}

		// The leader's squad, else a failed reply.
		Squad LeadersSquad(Connection c, JsonObject reply)
		{
			Squad s = SquadOf(c.Player);
			if(s == null || s.LeaderId != c.Player.Id) {
				Fail(reply, "Only the squad's leader can do that.");
				return null;
			}
			return s;
		}

		void SquadDisband6202(Connection c, JsonObject req, JsonObject reply)
		{
			Squad s = LeadersSquad(c, reply);
			if(s == null)
				return;
			s.DisbandAt = DateTime.Now + DisbandDelay;
			PushToSquad(s, c.Player, Msg(6204));
		}

		void SquadCancelDisband6203(Connection c, JsonObject req, JsonObject reply)
		{
			Squad s = LeadersSquad(c, reply);
			if(s == null)
				return;
			if(!s.Disbanding) {
				Fail(reply, "The squad is not being disbanded.");
				return;
			}
			s.DisbandAt = DateTime.MaxValue;
			PushToSquad(s, c.Player, SquadMsg("The squad " + s.Name + " is no longer being disbanded."));
		}

		// An invitation (6206) to the player of that name, who answers by 6207.
		void SquadInvite6205(Connection c, JsonObject req, JsonObject reply)
		{
			Squad s = LeadersSquad(c, reply);
			if(s == null)
				return;
			Player p = World.ByNick(Json.Str(req, "nickName").Trim());
			string error = p == null || p.Conn == null ? "No player of that name is online." : (SquadOf(p) != null ? p.NickName + " is in a squad already." : null);
			if(error != null) {
				Fail(reply, error);
				return;
			}
			s.Invited.Add(p.Id);
			JsonObject m = Msg(6206);
			m["squadId"] = s.Id;
			m["squadName"] = s.Name;
			m["time"] = DateTime.Now.ToString("HH:mm");
			m["leaderId"] = s.LeaderId;
			m["leaderName"] = c.Player.NickName;
			Push(p, m);
		}

		// The answer to an invitation: roomId is the squad, sure 1 joins it.
		void SquadAnswer6207(Connection c, JsonObject req, JsonObject reply)
		{
			Squad s = SquadById(Json.Int(req, "roomId"));
			if(s == null || !s.Invited.Remove(c.Player.Id)) {
				Fail(reply, "The invitation is no longer valid.");
				return;
			}
			Player leader = World.ById[s.LeaderId];
			if(Json.Int(req, "sure") != 1) {
				Push(leader, SquadMsg(c.Player.NickName + " declined to join " + s.Name + "."));
				reply["squadId"] = 0;
				reply["msg"] = "";
				return;
			}
			if(SquadOf(c.Player) != null) {
				Fail(reply, "You are in a squad already.");
				return;
			}
			JsonObject joined = Msg(6211);
			joined["playerId"] = c.Player.Id;
			joined["nickName"] = c.Player.NickName;
			joined["level"] = World.LevelOf(c.Player.Exp);
			joined["icon"] = c.Player.Gravatar;
			joined["state"] = c.Player.BattleId != 0 ? 2 : 1;
			PushToSquad(s, null, joined);
			s.Members.Add(c.Player.Id);
			reply["squadId"] = s.Id;
			reply["msg"] = "You joined the squad " + s.Name + ".";
		}

		void SquadKick6208(Connection c, JsonObject req, JsonObject reply)
		{
			Squad s = LeadersSquad(c, reply);
			if(s == null)
				return;
			long target = Json.Long(req, "targetId");
			if(target == c.Player.Id || !s.Members.Contains(target)) {
				Fail(reply, "That player is not a member you can remove.");
				return;
			}
			JsonObject left = Msg(6209);
			left["playerId"] = target;
			left["msg"] = World.ById[target].NickName + " was removed from the squad " + s.Name + ".";
			PushToSquad(s, c.Player, left);
			s.Members.Remove(target);
		}

		void SquadLeave6210(Connection c, JsonObject req, JsonObject reply)
		{
			Squad s = SquadOf(c.Player);
			if(s == null || s.LeaderId == c.Player.Id) {
				Fail(reply, s == null ? "You are not in a squad." : "The leader disbands the squad instead of leaving it.");
				return;
			}
			s.Members.Remove(c.Player.Id);
			JsonObject left = Msg(6209);
			left["playerId"] = c.Player.Id;
			left["msg"] = c.Player.NickName + " left the squad " + s.Name + ".";
			PushToSquad(s, null, left);
		}
	}
}

// Stand-in for the game server's lobby commands beyond the load chain: the notices on entering the lobby, the squad ranking (5420).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		HashSet<Connection> noticed = new HashSet<Connection>();

		// Entering the lobby (5535, 5530), then, once a connection, the world's notices as system messages of the board (5400 on channel 0).
		void EnterLobbyWithNotices(Connection c, JsonObject req, JsonObject reply)
		{
			EnterLobby5535(c, req, reply);
			if(!noticed.Add(c))
				return;
			foreach(JsonNode n in World.Table("notices")) {
				JsonObject m = Msg(5400);
				m["channelId"] = 0;
				m["playerId"] = 0;
				m["nickName"] = "";
				m["messageType"] = 0;
				m["message"] = n.GetValue<string>();
				Push(c.Player, m);
			}
		}

		// A page of the squads (those of world.json and those the players made) by their wins of the kind asked: 200 all, 201 warship, 202 submarine.
		void SquadRank5420(Connection c, JsonObject req, JsonObject reply)
		{
			int type = Json.Int(req, "rankType");
			string kind = type == 201 ? "war" : (type == 202 ? "sub" : "");
			List<JsonObject> squads = new List<JsonObject>();
			foreach(JsonNode n in World.Table("squads"))
				squads.Add(new JsonObject { ["id"] = Json.Int(n, "id"), ["name"] = Json.Str(n, "name"), ["level"] = Json.Int(n, "level"),
					["win"] = Json.Int(n, kind + "win"), ["lose"] = Json.Int(n, kind + "lose") });
			foreach(Squad q in Squads) {
				if(q.DisbandAt <= DateTime.Now)
					continue;
				int win = 0, battles = 0;
				foreach(long id in q.Members) {
					Player p = World.ById[id];
					win += (type != 202 ? p.DestroyerWinCount : 0) + (type != 201 ? p.SubmarineWinCount : 0);
					battles += (type != 202 ? p.DestroyerBattleCount : 0) + (type != 201 ? p.SubmarineBattleCount : 0);
				}
				squads.Add(new JsonObject { ["id"] = q.Id, ["name"] = q.Name, ["level"] = 1 + win / 10, ["win"] = win, ["lose"] = battles - win });
			}
			squads.Sort(delegate(JsonObject a, JsonObject b) { return Json.Int(b, "win").CompareTo(Json.Int(a, "win")); });
			int perPage = Math.Max(1, Json.Int(req, "itemCount"));
			int total = Math.Max(1, (squads.Count + perPage - 1) / perPage);
			int page = Math.Min(Math.Max(1, Json.Int(req, "currPage")), total);
			JsonArray list = new JsonArray();
			for(int i = (page - 1) * perPage; i < squads.Count && i < page * perPage; i++) {
				squads[i]["rank"] = i + 1;
				list.Add(squads[i]);
			}
			reply["currPage"] = page;
			reply["totalPage"] = total;
			reply["count"] = squads.Count;
			reply["rankType"] = type;
			reply["rankList"] = list;
		}
	}
}

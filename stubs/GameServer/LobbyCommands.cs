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

		// A page of the squads (the "squads" table of the world) by their wins of the kind asked: 200 all, 201 warship, 202 submarine.
		void SquadRank5420(Connection c, JsonObject req, JsonObject reply)
		{
			int type = Json.Int(req, "rankType");
			string kind = type == 201 ? "war" : (type == 202 ? "sub" : "");
			List<JsonNode> squads = new List<JsonNode>(World.Table("squads"));
			squads.Sort(delegate(JsonNode a, JsonNode b) { return Json.Int(b, kind + "win").CompareTo(Json.Int(a, kind + "win")); });
			int perPage = Math.Max(1, Json.Int(req, "itemCount"));
			int total = Math.Max(1, (squads.Count + perPage - 1) / perPage);
			int page = Math.Min(Math.Max(1, Json.Int(req, "currPage")), total);
			JsonArray list = new JsonArray();
			for(int i = (page - 1) * perPage; i < squads.Count && i < page * perPage; i++) {
				JsonNode s = squads[i];
				list.Add(new JsonObject { ["id"] = Json.Int(s, "id"), ["rank"] = i + 1, ["name"] = Json.Str(s, "name"), ["level"] = Json.Int(s, "level"),
					["win"] = Json.Int(s, kind + "win"), ["lose"] = Json.Int(s, kind + "lose") });
			}
			reply["currPage"] = page;
			reply["totalPage"] = total;
			reply["count"] = squads.Count;
			reply["rankType"] = type;
			reply["rankList"] = list;
		}
	}
}

// Stand-in for the game server's data: the static tables of world.json and the players met while it runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class OwnedShip
	{
		public int ShipId;
		public int Expeditions;
		public int CurMedalId;
		public List<long[]> Medals = new List<long[]>();	// {medalId, time}
	}

	public class Player
	{
		public long Id;
		public string UserName;
		public string NickName;
		public int Gravatar;
		public int Reputation;
		public int Exp;
		public int Money;
		public int Gem;
		public int BattleCount, WinCount, EscapeCount;
		public int DestroyerBattleCount, DestroyerWinCount, SubmarineBattleCount, SubmarineWinCount;
		public long BattleId;	// the battle it is in (0: none); a login during one is a reconnection
		public bool Welcomed;
		public bool Bot;	// a stand-in opponent the server plays
		public int BattleShip;	// the ship it sails in its next battle (match-making sets it; 0: its first ship)
		public Dictionary<int, int> Props = new Dictionary<int, int>();
		public List<OwnedShip> Ships = new List<OwnedShip>();
		public List<long> Friends = new List<long>();
		public List<long> Blacks = new List<long>();
		public Connection Conn;	// null while offline

		public int PropCount(int id)
		{
			int n;
			return Props.TryGetValue(id, out n) ? n : 0;
		}

		public void AddProp(int id, int count)
		{
			int n = PropCount(id) + count;
			if(n > 0)
				Props[id] = n;
			else
				Props.Remove(id);
		}

		public OwnedShip Ship(int shipId)
		{
			foreach(OwnedShip s in Ships)
				if(s.ShipId == shipId)
					return s;
			return null;
		}
	}

	public class World
	{
		public JsonObject Data;
		public Dictionary<string, Player> ByName = new Dictionary<string, Player>();
		public Dictionary<long, Player> ById = new Dictionary<long, Player>();
		public List<string> Feedback = new List<string>();
		public HashSet<string> CreditedOrders = new HashSet<string>();
		public HashSet<string> AcknowledgedOrders = new HashSet<string>();
		long nextId = 10001;

		public World(JsonObject data)
		{
			Data = data;
		}

		// world.json beside the program, else the copy built into this assembly (when it is embedded in another process).
		public static World Load(string path)
		{
			if(path == null)
				path = Path.Combine(AppContext.BaseDirectory, "world.json");
			if(File.Exists(path))
				return new World(JsonNode.Parse(File.ReadAllText(path)).AsObject());
			using(Stream s = typeof(World).Assembly.GetManifestResourceStream("world.json"))
				return new World(JsonNode.Parse(s).AsObject());
		}

		public JsonArray Table(string name)
		{
			return Data[name] as JsonArray ?? new JsonArray();
		}

		public JsonObject Find(string table, string idField, int id)
		{
			foreach(JsonNode n in Table(table))
				if(Json.Int(n, idField) == id)
					return n.AsObject();
			return null;
		}

		public int Setting(string name)
		{
			return Json.Int(Data["settings"], name);
		}

		public Player Login(string userName)
		{
			Player p;
			if(ByName.TryGetValue(userName, out p))
				return p;
			JsonNode start = Data["start"];
			p = new Player();
			p.Id = nextId++;
			p.UserName = userName;
			p.NickName = userName;
			p.Exp = Json.Int(start, "exp");
			p.Money = Json.Int(start, "money");
			p.Gem = Json.Int(start, "gem");
			p.Gravatar = Json.Int(start, "gravatar");
			foreach(JsonNode s in start["ships"].AsArray()) {
				OwnedShip ship = new OwnedShip();
				ship.ShipId = (int)Json.Num(s);
				p.Ships.Add(ship);
			}
			foreach(JsonNode prop in start["props"].AsArray())
				p.AddProp(Json.Int(prop, "id"), Json.Int(prop, "count"));
			ByName[userName] = p;
			ById[p.Id] = p;
			return p;
		}

		public Player ByNick(string nick)
		{
			foreach(Player p in ById.Values)
				if(p.NickName == nick)
					return p;
			return null;
		}

		// 5119's "exp" is the total experience that reaching the level takes.
		public int LevelOf(int exp)
		{
			int level = 1;
			foreach(JsonNode l in Table("levels"))
				if(Json.Int(l, "exp") <= exp && Json.Int(l, "level") > level)
					level = Json.Int(l, "level");
			return level;
		}
	}
}

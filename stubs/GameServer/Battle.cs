// Stand-in for the game server's battle: 5104, the turns (5107, 5105, 5106), flags, war information, exit, reconnection, the settlement 5118.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	public class BattleUnit
	{
		public Player P;
		public int ShipId, Camp, Hp, MaxHp, Op, MaxOp, State, Kills, Hurt, Spy, Attacks;
		public float X, Y, DirX, DirY = 1;
		public bool Dead, Left, Ready;
		public JsonArray Frames;	// the key frames submitted this turn (null: not yet)
		public JsonObject Result;	// its result of the key frame at hand
		public Dictionary<int, int> Cd = new Dictionary<int, int>();	// skill -> key frames since its last use
		public Dictionary<int, int> Used = new Dictionary<int, int>();	// pay skill -> uses this battle
		public List<int> Arms = new List<int>();
	}

	public class Battle
	{
		public long Id;
		public int MapId, Type, Ring, State, Winner = -1;	// State: 1 operate, 2 replay
		public DateTime Started, PhaseEnd;
		public List<BattleUnit> Units = new List<BattleUnit>();
		public JsonArray Flags = new JsonArray();
		public Dictionary<Player, JsonObject> Last5106 = new Dictionary<Player, JsonObject>();
		public Timer Timer;
	}

	public partial class Server
	{
		// Battle timing (ms); tests shorten them.
		public int KeyTime = 5000, OperateTime = 30000, WaitTime = 10000, LastRing = 10, PayLimit = 3;
		public Dictionary<long, Battle> Battles = new Dictionary<long, Battle>();
		long nextBattleId = 7001;

		void RegisterBattle()
		{
			handlers[5105] = Submit5105;
			handlers[5401] = Flag5401;
			handlers[5408] = WarInfo5408;
			handlers[5502] = Exit5502;
			handlers[5407] = Exit5502;	// the battle's return to the main menu (GameGUI.toMainMenu) leaves it the same way
			handlers[5531] = Reconnect5531;
			handlers[5901] = Ready5901;
			Handler lobby = handlers[5530];
			handlers[5530] = delegate(Connection c, JsonObject req, JsonObject reply) { lobby(c, req, reply); BackToBattle(c.Player); };
		}

		// Called by match-making for a confirmed match (before its 5900): the battle of these players (bots included) on this map.
		// Warships are camp 0, submarines camp 1; a player sails its BattleShip (else its first ship).
		internal void StartBattle(List<Player> players, int mapId, int battleType)
		{
			Battle b = new Battle();
			b.Id = nextBattleId++;
			b.MapId = mapId;
			b.Type = battleType;
			b.Started = DateTime.Now;
			int[] placed = new int[2];
			foreach(Player p in players) {
				BattleUnit u = new BattleUnit();
				u.P = p;
				u.ShipId = p.BattleShip != 0 ? p.BattleShip : (p.Ships.Count > 0 ? p.Ships[0].ShipId : 1001);
				JsonObject ship = World.Find("ships", "shipId", u.ShipId);
				u.Camp = Json.Int(ship, "shipType") == 1 ? 1 : 0;
				u.MaxHp = u.Hp = Json.Int(ship, "shipHp");
				u.MaxOp = u.Op = Json.Int(ship, "shipOp");
				int n = placed[u.Camp]++;
				u.X = (n % 2 == 0 ? 1 : -1) * 15 * ((n + 1) / 2);
				u.Y = u.Camp == 0 ? -20 : 20;
				u.DirY = u.Camp == 0 ? 1 : -1;
				foreach(JsonNode st in ship["stateArray"].AsArray())
					foreach(JsonNode a in st["arms"].AsArray())
						if(!u.Arms.Contains((int)Json.Num(a)))
							u.Arms.Add((int)Json.Num(a));
				foreach(int a in u.Arms)
					u.Cd[a] = Json.Int(Skill(a), "skillCDKey");
				p.BattleId = b.Id;
				b.Units.Add(u);
			}
			Battles[b.Id] = b;
			foreach(BattleUnit u in b.Units)
				Push(u.P, Start5104(b, u.P));
			b.PhaseEnd = DateTime.Now.AddMilliseconds(WaitTime);
			b.Timer = new Timer(delegate { Tick(b); }, null, WaitTime, Timeout.Infinite);
		}

		// A battle's messages reach only the units that haven't left it.
		void Push(BattleUnit u, JsonObject msg)
		{
			if(!u.Left)
				Push(u.P, msg);
		}

		JsonObject Skill(int id)
		{
			return World.Find("skills", "skillId", id);
		}

		JsonObject ShipState(BattleUnit u)
		{
			foreach(JsonNode st in World.Find("ships", "shipId", u.ShipId)["stateArray"].AsArray())
				if(Json.Int(st, "state") == u.State)
					return st.AsObject();
			return null;
		}

		JsonObject Start5104(Battle b, Player to)
		{
			JsonObject m = Msg(5104);
			JsonArray players = new JsonArray();
			int mine = 0;
			BattleUnit me = Unit(b, to);
			foreach(BattleUnit u in b.Units) {
				JsonArray arms = new JsonArray();
				for(int i = 0; i < u.Arms.Count; i++) {
					JsonObject s = Skill(u.Arms[i]);
					int pay = Json.Int(s, "payType");
					arms.Add(new JsonObject { ["skillId"] = u.Arms[i], ["order"] = i, ["payType"] = pay, ["count"] = pay == 1 ? PayLimit : 0 });
				}
				players.Add(new JsonObject { ["playerId"] = u.P.Id, ["shipId"] = u.ShipId, ["camp"] = u.Camp, ["x"] = Milli(u.X), ["y"] = Milli(u.Y), ["shipHp"] = u.Hp, ["arms"] = arms });
				if(me != null && u.Camp == me.Camp)
					mine++;
			}
			m["playerCount"] = b.Units.Count;
			m["mapW"] = 200000;
			m["mapH"] = 200000;
			m["selfSideCount"] = mine;
			m["time"] = (long)(b.Started - DateTime.UnixEpoch).TotalMilliseconds;
			m["waitTime"] = WaitTime;
			m["keyTime"] = KeyTime;
			m["shipToIslindId"] = 0;
			m["players"] = players;
			return m;
		}

		static int Milli(float f)
		{
			return (int)Math.Round(f * 1000);
		}

		BattleUnit Unit(Battle b, Player p)
		{
			foreach(BattleUnit u in b.Units)
				if(u.P == p)
					return u;
			return null;
		}

		Battle BattleOf(Player p)
		{
			Battle b;
			return p != null && Battles.TryGetValue(p.BattleId, out b) ? b : null;
		}

		// A player's combat scene is up (5901); the first turn starts when every player's is, or after the wait.
		void Ready5901(Connection c, JsonObject req, JsonObject reply)
		{
			Battle b = BattleOf(c.Player);
			if(b == null)
				return;
			Unit(b, c.Player).Ready = true;
			reply["time"] = Math.Max(0, (int)(b.PhaseEnd - DateTime.Now).TotalMilliseconds);
			foreach(BattleUnit u in b.Units)
				if(!u.Ready && !u.P.Bot && u.P.Conn != null)
					return;
			if(b.State == 0)
				NextTurn(b);
		}

		// The battle's clock: the wait before the first turn, a turn's time out, the end of a replay.
		void Tick(Battle b)
		{
			List<KeyValuePair<Connection, JsonObject>> out_;
			lock(World) {
				if(DateTime.Now < b.PhaseEnd.AddMilliseconds(-50))
					return;	// a tick that waited while the first turn's early start (5901) moved the end
				if(b.State == 1)
					Resolve(b);
				else if(b.Winner == -1 && Battles.ContainsKey(b.Id))
					NextTurn(b);
				out_ = new List<KeyValuePair<Connection, JsonObject>>(pushes);
				pushes.Clear();
			}
			foreach(KeyValuePair<Connection, JsonObject> p in out_)
				p.Key.Send(p.Value);
		}

		// An operate phase keeps its full time, whoever has submitted: the client submits by itself 2 s before its end.
		void NextTurn(Battle b)
		{
			b.State = 1;
			b.PhaseEnd = DateTime.Now.AddMilliseconds(OperateTime);
			foreach(BattleUnit u in b.Units) {
				u.Frames = null;
				if(u.P.Bot && !u.Dead)
					u.Frames = BotFrames(b, u);
			}
			foreach(BattleUnit u in b.Units)
				Push(u, new JsonObject { ["cmd"] = 5107, ["state"] = 1, ["ring"] = b.Ring, ["time"] = OperateTime });
			b.Timer.Change(OperateTime, Timeout.Infinite);
		}

		// A stand-in opponent sails a short way toward the nearest enemy.
		JsonArray BotFrames(Battle b, BattleUnit u)
		{
			BattleUnit target = null;
			foreach(BattleUnit e in b.Units)
				if(e.Camp != u.Camp && !e.Dead && (target == null || Dist(u, e.X, e.Y) < Dist(u, target.X, target.Y)))
					target = e;
			JsonArray points = new JsonArray();
			float dx = target == null ? u.DirX : target.X - u.X, dy = target == null ? u.DirY : target.Y - u.Y;
			float len = Math.Max(0.001f, (float)Math.Sqrt(dx * dx + dy * dy));
			for(int i = 0; i <= 4; i++)
				points.Add(new JsonObject { ["x"] = (int)Math.Round((u.X + dx / len * i) * 100), ["y"] = (int)Math.Round((u.Y + dy / len * i) * 100) });
			return new JsonArray { new JsonObject { ["keyType"] = 1, ["pointArray"] = points } };
		}

		static float Dist(BattleUnit u, float x, float y)
		{
			return (float)Math.Sqrt((u.X - x) * (u.X - x) + (u.Y - y) * (u.Y - y));
		}

		// A player's key frames of the turn (the latest submission counts), played when the turn's time is up.
		void Submit5105(Connection c, JsonObject req, JsonObject reply)
		{
			Battle b = BattleOf(c.Player);
			if(b == null || b.State != 1) {
				Fail(reply, "There is no turn to submit to.");
				return;
			}
			BattleUnit u = Unit(b, c.Player);
			u.Frames = new JsonArray();
			foreach(JsonNode f in req["keyFrameArr"] as JsonArray ?? new JsonArray())
				if(Json.Has(f, "keyType") && u.Frames.Count < 4)
					u.Frames.Add(f.DeepClone());
			reply["time"] = (long)(b.PhaseEnd - DateTime.Now).TotalMilliseconds;
		}

		// Whether the unit may use the skill now: one of its arms, in a state it allows, out of cooldown, in stock.
		bool CanUse(BattleUnit u, JsonObject s)
		{
			int id = Json.Int(s, "skillId");
			if(s == null || !u.Arms.Contains(id) || u.Cd[id] < Json.Int(s, "skillCDKey"))
				return false;
			bool stateOk = false;
			foreach(JsonNode st in s["stateArray"].AsArray())
				stateOk |= (int)Json.Num(st) == u.State;
			if(Json.Int(s, "payType") == 1) {
				int used;
				u.Used.TryGetValue(id, out used);
				if(used >= PayLimit || u.P.PropCount(Json.Int(s, "itemId")) <= 0)
					return false;
			}
			return stateOk;
		}

		// The replay of a turn: key frame k of every unit acts on the positions at its start, then the ships move.
		void Resolve(Battle b)
		{
			b.State = 2;
			int keys = 1;
			foreach(BattleUnit u in b.Units)
				if(u.Frames != null)
					keys = Math.Max(keys, u.Frames.Count);
			Dictionary<BattleUnit, JsonArray> results = new Dictionary<BattleUnit, JsonArray>();
			foreach(BattleUnit u in b.Units)
				results[u] = new JsonArray();
			Dictionary<BattleUnit, int> found = new Dictionary<BattleUnit, int>();
			for(int k = 0; k < keys; k++) {
				List<KeyValuePair<BattleUnit, JsonObject>> acts = new List<KeyValuePair<BattleUnit, JsonObject>>();
				foreach(BattleUnit u in b.Units) {
					if(u.Dead || u.Left) {
						if(k == 0)
							results[u].Add(new JsonObject { ["skillId"] = -1, ["isDie"] = 1, ["buoys"] = new JsonArray() });
						continue;
					}
					JsonObject f = u.Frames != null && k < u.Frames.Count ? u.Frames[k].AsObject() : null;
					JsonObject s = f == null ? null : Skill(Json.Int(f, "keyType"));
					if(s == null || !CanUse(u, s))
						s = Skill(2);	// not allowed or nothing planned: the ship holds its place
					JsonObject r = new JsonObject { ["skillId"] = Json.Int(s, "skillId"), ["isDie"] = 0, ["buoys"] = new JsonArray(),
						["oldHp"] = u.Hp, ["oldOp"] = u.Op, ["wasHit"] = new JsonArray(), ["pointX"] = Milli(u.X), ["pointY"] = Milli(u.Y) };
					results[u].Add(r);
					u.Result = r;
					acts.Add(new KeyValuePair<BattleUnit, JsonObject>(u, f));
					foreach(int a in u.Arms)
						u.Cd[a] = u.Cd[a] + 1;
					u.Cd[Json.Int(s, "skillId")] = 0;
				}
				foreach(KeyValuePair<BattleUnit, JsonObject> a in acts)
					Act(b, a.Key, a.Value, a.Key.Result, found);
				foreach(KeyValuePair<BattleUnit, JsonObject> a in acts) {
					BattleUnit u = a.Key;
					JsonObject r = u.Result;
					int anoxia = Json.Int(ShipState(u), "anoxia");
					u.Op = Math.Max(0, Math.Min(u.MaxOp, u.Op - anoxia));
					r["hp"] = u.Hp;
					r["op"] = u.Op;
					r["curshipState"] = u.State;
					r["directionX"] = Milli(u.DirX);
					r["directionY"] = Milli(u.DirY);
				}
				foreach(KeyValuePair<BattleUnit, JsonObject> a in acts)
					if(a.Key.Hp <= 0 && !a.Key.Dead) {
						a.Key.Dead = true;
						a.Key.Result["isDie"] = 1;
					}
			}
			int[] alive = new int[2];
			foreach(BattleUnit u in b.Units)
				if(!u.Dead && !u.Left)
					alive[u.Camp]++;
			bool last = b.Ring + 1 >= LastRing;
			int winType = 2;
			if(alive[1] == 0) {
				b.Winner = 0;
				winType = 1;
			} else if(alive[0] == 0) {
				b.Winner = 1;
				winType = 0;
			} else if(last)
				b.Winner = alive[1] > alive[0] ? 1 : 0;
			int aniTime = keys * KeyTime;
			b.PhaseEnd = DateTime.Now.AddMilliseconds(aniTime);
			foreach(BattleUnit to in b.Units) {
				JsonArray units = new JsonArray();
				foreach(BattleUnit u in b.Units) {
					JsonArray rs = (JsonArray)results[u].DeepClone();
					int seen = FindType(to, u, found);
					for(int i = 0; i < rs.Count; i++)
						if(Json.Has(rs[i], "hp") && seen == -1)
							rs[i] = new JsonObject { ["skillId"] = -1, ["isDie"] = Json.Int(rs[i], "isDie"), ["buoys"] = new JsonArray() };
						else if(Json.Has(rs[i], "hp"))
							rs[i]["findType"] = seen;
					units.Add(new JsonObject { ["playerId"] = u.P.Id, ["shipId"] = u.ShipId, ["shipType"] = u.Camp, ["results"] = rs });
				}
				JsonObject m = new JsonObject { ["cmd"] = 5106, ["playerCount"] = b.Units.Count, ["aniTime"] = aniTime, ["winner"] = b.Winner, ["overFrame"] = b.Winner == -1 ? 0 : keys, ["units"] = units };
				b.Last5106[to.P] = m;
				Push(to, m);
			}
			b.Ring++;
			if(b.Winner != -1)
				End(b, winType);
			else
				b.Timer.Change(aniTime + 500, Timeout.Infinite);
		}

		// What the viewer sees of a unit: 0 in sight, 1 found by a sonar, 2 heard by a buoy, -1 hidden under water
		// (sent as a key frame of skill -1, all that the client shows of it: nothing).
		static int FindType(BattleUnit viewer, BattleUnit u, Dictionary<BattleUnit, int> found)
		{
			if(viewer.Camp == u.Camp || u.State == 0)
				return 0;
			int f;
			return found.TryGetValue(u, out f) ? f : -1;
		}

		// One key frame's skill: a move follows the drawn path as far as the speed allows; a shot hurts the enemies within
		// its radius of the aimed point (guns and torpedoes only the ones at the surface or periscope depth); a sonar or
		// a buoy finds the enemies within its radius; dive and float change the depth; repair and oxygen refill.
		void Act(Battle b, BattleUnit u, JsonObject f, JsonObject r, Dictionary<BattleUnit, int> found)
		{
			JsonObject s = Skill(Json.Int(r, "skillId"));
			int way = Json.Int(s, "skillWay");
			float tx = f == null ? 0 : Json.Int(f, "x") / 1000f, ty = f == null ? 0 : Json.Int(f, "y") / 1000f;
			if(way == 0 || way == 12 || way == 8) {
				JsonArray moved = new JsonArray();
				if(way != 12 && f != null && f["pointArray"] is JsonArray)
					Move(u, f["pointArray"].AsArray(), Json.Int(ShipState(u), "speed") / 1000f * KeyTime / 1000f, moved);
				r["speed"] = Json.Int(ShipState(u), "speed");
				r["moveArray"] = moved;
				return;
			}
			if(way == 1 || way == 2 || way == 17 || way == 15 || way == 16 || way == 14 || way == 21) {
				u.Attacks++;
				r["state"] = 1;
				r["isHit"] = 0;
				r["x"] = Milli(tx);
				r["y"] = Milli(ty);
				if(way == 21 || Dist(u, tx, ty) > Json.Int(s, "skillAtkRadius") / 1000f + 1 && way != 14)
					return;
				foreach(BattleUnit e in b.Units) {
					bool reach = way == 15 || way == 16 || way == 14 || e.State <= 1;
					float within = (Json.Int(s, "hurtRadius") + Json.Int(World.Find("ships", "shipId", e.ShipId), "shipR")) / 1000f;
					if(e.Camp == u.Camp || e.Dead || e.Left || e.Hp <= 0 || !reach || Dist(e, tx, ty) > within)
						continue;
					int dmg = Math.Min(e.Hp, Json.Int(s, "skillAtk"));
					e.Hp -= dmg;
					u.Hurt += dmg;
					if(e.Hp <= 0)
						u.Kills++;
					r["isHit"] = 1;
					r["playerId"] = e.P.Id;
					r["x"] = Milli(e.X);
					r["y"] = Milli(e.Y);
					((JsonArray)e.Result["wasHit"]).Add(new JsonObject { ["playerId"] = u.P.Id, ["distance"] = Milli(Dist(u, e.X, e.Y)), ["skillId"] = Json.Int(s, "skillId"), ["hp"] = dmg, ["oxygen"] = 0, ["otherHp"] = e.Hp, ["baoJi"] = 0, ["heJi"] = 0 });
				}
				return;
			}
			r["state"] = 1;
			r["isHit"] = 0;
			r["x"] = Milli(u.X);
			r["y"] = Milli(u.Y);
			if(way == 4)
				u.State = Math.Min(3, u.State + 1);
			else if(way == 6)
				u.State = 3;
			else if(way == 3)
				u.State = Math.Max(0, u.State - 1);
			else if(way == 19)
				u.Hp = Math.Min(u.MaxHp, u.Hp + Json.Int(s, "skillAtk"));
			else if(way == 18)
				u.Op = Math.Min(u.MaxOp, u.Op + Json.Int(s, "skillAtk"));
			else if(way == 5 || way == 11) {
				float cx = way == 5 ? u.X : tx, cy = way == 5 ? u.Y : ty;
				foreach(BattleUnit e in b.Units)
					if(e.Camp != u.Camp && !e.Dead && Dist(e, cx, cy) <= Json.Int(s, way == 5 ? "skillAtkRadius" : "hurtRadius") / 1000f) {
						found[e] = way == 5 ? 1 : 2;
						u.Spy++;
					}
			}
			if(Json.Int(s, "payType") == 1) {
				int used;
				u.Used.TryGetValue(Json.Int(s, "skillId"), out used);
				u.Used[Json.Int(s, "skillId")] = used + 1;
				u.P.AddProp(Json.Int(s, "itemId"), -1);
			}
		}

		// Along the path (points in world units x100) from the ship's place, as far as the distance allowed.
		static void Move(BattleUnit u, JsonArray path, float budget, JsonArray moved)
		{
			moved.Add(new JsonObject { ["x"] = (int)Math.Round(u.X * 100), ["y"] = (int)Math.Round(u.Y * 100) });
			foreach(JsonNode p in path) {
				if(!Json.Has(p, "x"))
					continue;
				float px = Json.Int(p, "x") / 100f, py = Json.Int(p, "y") / 100f;
				float d = Dist(u, px, py);
				if(d < 0.001f)
					continue;
				float step = Math.Min(d, budget);
				u.DirX = (px - u.X) / d;
				u.DirY = (py - u.Y) / d;
				u.X = Math.Max(-100, Math.Min(100, u.X + u.DirX * step));
				u.Y = Math.Max(-100, Math.Min(100, u.Y + u.DirY * step));
				budget -= step;
				moved.Add(new JsonObject { ["x"] = (int)Math.Round(u.X * 100), ["y"] = (int)Math.Round(u.Y * 100) });
				if(budget <= 0)
					break;
			}
		}

		// The settlement (5118) to everyone, from what happened: kills, damage dealt, finds, coins and experience credited;
		// each player's battle (and win) counts under the kind of ship it sailed, for the rank lists.
		void End(Battle b, int winType)
		{
			b.Timer.Dispose();
			Battles.Remove(b.Id);
			JsonArray teams = new JsonArray();
			for(int camp = 0; camp < 2; camp++) {
				JsonArray list = new JsonArray();
				int kills = 0, left = 0;
				foreach(BattleUnit u in b.Units) {
					if(u.Camp != camp)
						continue;
					bool won = camp == b.Winner;
					int coin = (won ? 100 : 50) + 20 * u.Kills, exp = (won ? 60 : 30) + 10 * u.Kills;
					int beforeExp = u.P.Exp, beforeLevel = World.LevelOf(u.P.Exp);
					if(!u.Left) {
						u.P.Money += coin;
						u.P.Exp += exp;
					} else
						coin = exp = 0;
					u.P.BattleCount++;
					if(camp == 0)
						u.P.DestroyerBattleCount++;
					else
						u.P.SubmarineBattleCount++;
					if(won) {
						u.P.WinCount++;
						if(camp == 0)
							u.P.DestroyerWinCount++;
						else
							u.P.SubmarineWinCount++;
					}
					u.P.BattleId = 0;
					kills += u.Kills;
					if(!u.Dead && !u.Left)
						left++;
					list.Add(new JsonObject { ["playerId"] = u.P.Id, ["armId"] = u.ShipId, ["beforeLevel"] = beforeLevel, ["level"] = World.LevelOf(u.P.Exp), ["camp"] = camp,
						["coin"] = coin, ["exp"] = exp, ["beforeExp"] = beforeExp, ["nickName"] = u.P.NickName, ["online"] = u.P.Conn != null && !u.Left ? 1 : 0,
						["alive"] = u.Dead ? 0 : 1, ["bExpx2"] = 0, ["bMoneyx2"] = 0, ["hurt"] = u.Hurt, ["durable"] = u.Hp, ["spy"] = u.Spy, ["attack"] = u.Attacks });
				}
				teams.Add(new JsonObject { ["type"] = camp, ["merLeft"] = 0, ["merDied"] = 0, ["kill"] = kills, ["result"] = camp == b.Winner ? "win" : "lose", ["leftPlayer"] = left, ["list"] = list });
			}
			foreach(BattleUnit u in b.Units)
				Push(u, new JsonObject { ["cmd"] = 5118, ["useTime"] = (long)(DateTime.Now - b.Started).TotalMilliseconds, ["battleType"] = b.Type, ["winType"] = winType, ["hasSquad"] = 0, ["team"] = teams.DeepClone() });
		}

		// A flag laid (or taken away) by a player: back to it and to its team-mates, of its kind (5120's flagType); kept with
		// the camp that laid it, for a reconnection.
		void Flag5401(Connection c, JsonObject req, JsonObject reply)
		{
			Battle b = BattleOf(c.Player);
			if(b == null) {
				Fail(reply, "You are not in a battle.");
				return;
			}
			BattleUnit me = Unit(b, c.Player);
			JsonObject flag = new JsonObject { ["flagId"] = Json.Int(req, "flagId"), ["playerId"] = c.Player.Id, ["x"] = Json.Int(req, "x"), ["y"] = Json.Int(req, "y"), ["type"] = Json.Int(World.Find("flags", "flagId", Json.Int(req, "flagId")), "flagType"), ["effective"] = Json.Int(req, "effective") };
			for(int i = b.Flags.Count - 1; i >= 0; i--)
				if(Json.Long(b.Flags[i], "playerId") == c.Player.Id && Json.Int(b.Flags[i], "flagId") == Json.Int(req, "flagId"))
					b.Flags.RemoveAt(i);
			if(Json.Int(req, "effective") == 1) {
				b.Flags.Add(flag.DeepClone());
				b.Flags[b.Flags.Count - 1]["camp"] = me.Camp;
			}
			foreach(KeyValuePair<string, JsonNode> kv in flag)
				reply[kv.Key] = kv.Value.DeepClone();
			foreach(BattleUnit u in b.Units)
				if(u.Camp == me.Camp && u != me) {
					JsonObject m = (JsonObject)flag.DeepClone();
					m["cmd"] = 5401;
					Push(u, m);
				}
		}

		// The war information: turns left and every unit, with its hit points shown to its own side only.
		void WarInfo5408(Connection c, JsonObject req, JsonObject reply)
		{
			Battle b = BattleOf(c.Player);
			if(b == null) {
				Fail(reply, "You are not in a battle.");
				return;
			}
			BattleUnit me = Unit(b, c.Player);
			JsonArray list = new JsonArray();
			foreach(BattleUnit u in b.Units)
				list.Add(new JsonObject { ["playerId"] = u.P.Id, ["armId"] = u.ShipId, ["nickName"] = u.P.NickName, ["state"] = u.Dead ? 1 : (u.Left ? 2 : 0), ["killCount"] = u.Kills,
					["hp"] = u.Camp == me.Camp ? u.Hp : 0, ["maxHp"] = u.MaxHp });
			reply["merchantShipLeft"] = 0;
			reply["boutLeft"] = LastRing - b.Ring;
			reply["unitInfoList"] = list;
		}

		// Leaving mid-battle (5502, or 5407 back to the main menu): the ship is out (as if sunk); the others play on.
		void Exit5502(Connection c, JsonObject req, JsonObject reply)
		{
			Battle b = BattleOf(c.Player);
			reply["playerId"] = c.Player.Id;
			reply["msg"] = "";
			if(b == null)
				return;
			Unit(b, c.Player).Left = true;
			c.Player.EscapeCount++;
			c.Player.BattleId = 0;
		}

		// Back in the lobby while a battle goes on (a reconnection): the battle's 5104 and 5900 again.
		void BackToBattle(Player p)
		{
			Battle b = BattleOf(p);
			if(b == null)
				return;
			Push(p, Start5104(b, p));
			JsonObject m = new JsonObject { ["cmd"] = 5900, ["battleId"] = b.Id, ["mapId"] = b.MapId };
			for(int camp = 0; camp < 2; camp++) {
				JsonArray list = new JsonArray();
				foreach(BattleUnit u in b.Units)
					if(u.Camp == camp)
						list.Add(new JsonObject { ["playerId"] = u.P.Id, ["armId"] = u.ShipId, ["nickName"] = u.P.NickName, ["level"] = World.LevelOf(u.P.Exp), ["winCount"] = u.P.WinCount, ["battleCount"] = u.P.BattleCount });
				m[camp == 0 ? "destroyerList" : "submarineList"] = list;
			}
			Push(p, m);
		}

		// The state of the battle for a player who came back: phase, turn, time left, cooldowns, pay skills left, flags, the sunk;
		// then the last replay again.
		void Reconnect5531(Connection c, JsonObject req, JsonObject reply)
		{
			Battle b = BattleOf(c.Player);
			if(b == null) {
				Fail(reply, "The battle is over.");
				return;
			}
			BattleUnit me = Unit(b, c.Player);
			JsonArray cds = new JsonArray(), pays = new JsonArray(), players = new JsonArray();
			foreach(int a in me.Arms) {
				JsonObject s = Skill(a);
				cds.Add(new JsonObject { ["skillId"] = a, ["surT"] = Math.Max(0, Json.Int(s, "skillCDKey") - me.Cd[a]) });
				if(Json.Int(s, "payType") == 1) {
					int used;
					me.Used.TryGetValue(a, out used);
					pays.Add(new JsonObject { ["skillId"] = a, ["surC"] = PayLimit - used });
				}
			}
			JsonArray flags = new JsonArray();
			foreach(JsonNode f in b.Flags)
				if(Json.Int(f, "camp") == me.Camp)
					flags.Add(f.DeepClone());
			foreach(BattleUnit u in b.Units)
				players.Add(new JsonObject { ["playerId"] = u.P.Id, ["die"] = u.Dead ? 1 : 0 });
			reply["battleState"] = b.State;
			reply["curBout"] = Math.Max(0, b.State == 1 ? b.Ring : b.Ring - 1);
			reply["boutTime"] = Math.Max(0, (int)(b.PhaseEnd - DateTime.Now).TotalMilliseconds);
			reply["cdSkills"] = cds;
			reply["paySkills"] = pays;
			reply["flags"] = flags;
			reply["playerList"] = players;
			JsonObject last = b.Last5106.ContainsKey(c.Player) ? (JsonObject)b.Last5106[c.Player].DeepClone()
				: new JsonObject { ["cmd"] = 5106, ["playerCount"] = 0, ["aniTime"] = 0, ["winner"] = -1, ["overFrame"] = 0, ["units"] = new JsonArray() };
			Push(c.Player, last);
		}
	}
}

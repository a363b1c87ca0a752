// Stand-in for the game server's command handlers: one method per cmd, each reply holding the fields that src/Prot{N}.cs reads.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		const string ShipFields = "shipId:n shipName:s keyNum:n shipOp:n shipR:n shipHp:n shipType:n superShipType:n modelId:n sellPrice:n needLevel:n armor:n sunderArmor:n fatalProbability:n structure:n shipFeature:n property1:s ability1:n property2:s ability2:n property3:s ability3:n shipQualityType:n";
		const string StateFields = "state:n stateName:s anoxia:n dodge:n hit:n speed:n veerSpeed:n scoutScope:n basalScope:n scope:n defense:n arms:a";
		const string SkillFields = "skillId:n skillRelation:n stateArray:a skillWay:n skillType:n skillName:s des:s skillDes:s skillAtk:n skillAtk1:n skillAtk2:n skillAtk3:n skillAtkRadius:n hurtRadius:n keyNum:n speed:n skillRunKey:n skillCDKey:n imageId:n effectId:n payType:n itemId:n buffSkillArray:a";
		const string IslandFields = "barrierId:n barrierX:n barrierY:n barrierAngle:n barrierScale:n";
		const string PropFields = "id:n name:s type:n des:s sellPrice:n storeType:n imgId:s coolDown:n duration:n";
		const string GoodsFields = "id:n propId:n name:s type:n des:s price:n imgId:s sellType:n count:n durationTime:n order:n overPrice:n promotions:n storageCount:n inBattle:n";
		const string ShipGoodsFields = "goodsId:n shipId:n name:s type:n des:s moneyPrice:n diamondPrice:n imgId:s sellType:n needLevel:n durationTime:n order:n overMoneyPrice:n overDiamondPrice:n promotions:n";
		const string ChargeFields = "itemId:n itemName:s price:d name:s promotions:n diamondCount:n description:s order:n imgId:s";

		void Register()
		{
			handlers[5500] = Login5500;
			handlers[5109] = Ships5109;
			handlers[5110] = Skills5110;
			handlers[5111] = Maps5111;
			handlers[5113] = Props5113;
			handlers[5119] = Levels5119;
			handlers[5120] = Flags5120;
			handlers[5133] = Medals5133;
			handlers[5536] = Texts5536;
			handlers[5200] = PlayerInfo5200;
			handlers[5201] = Items5201;
			handlers[5204] = Docks5204;
			handlers[5402] = Relations5402;
			handlers[6001] = Shop6001;
			handlers[6003] = ShipShop6003;
			handlers[5535] = EnterLobbyWithNotices;
			handlers[5530] = EnterLobbyWithNotices;
			handlers[5209] = Ack;
			handlers[5510] = Exit5510;
			handlers[5205] = Rename5205;
			handlers[5403] = AddRelation5403;
			handlers[5404] = RemoveRelation5404;
			handlers[5503] = Feedback5503;
			handlers[5420] = SquadRank5420;
			handlers[6002] = BuyGoods6002;
			handlers[6004] = BuyShip6004;
			handlers[6100] = ChargeItems6100;
			handlers[6101] = Pay6101;
			handlers[6102] = Pay6102;
			RegisterSocial();
			RegisterBattle();
			RegisterMatching();
		}

		void Ack(Connection c, JsonObject req, JsonObject reply)
		{
		}

		// Login by user name; a player is made on the first one. A ticket (b, m, h) from the HTTP directory must be the one it gave.
		void Login5500(Connection c, JsonObject req, JsonObject reply)
		{
			string user = Json.Str(req, "username").Trim();
			if(user.Length == 0) {
				Fail(reply, "The user name is empty.");
				return;
			}
			if(Json.Str(req, "b").Length > 0 && !Http.CheckTicket(Json.Str(req, "b"), Json.Long(req, "m"), Json.Str(req, "h"), user)) {
				Fail(reply, "The login ticket is not valid; please log in again.");
				return;
			}
			bool known = World.ByName.ContainsKey(user);
			Player p = World.Login(user);
			if(!known) {
				p.Money += Json.Int(World.Data["welcomeGift"], "money");	// the new account's welcome gift, told by 6005 in the lobby
				p.Gem += Json.Int(World.Data["welcomeGift"], "gem");
			}
			if(p.Conn != null && p.Conn != c) {
				JsonObject kick = Msg(5510);
				kick["codeState"] = 1;
				kick["msg"] = "This account has logged in elsewhere.";
				p.Conn.Send(kick);
				p.Conn.Player = null;
				p.Conn.Close();
			}
			if(c.Player != null && c.Player != p && c.Player.Conn == c)
				c.Player.Conn = null;
			c.Player = p;
			p.Conn = c;
			reply["playerId"] = p.Id;
			reply["username"] = p.UserName;
			reply["msg"] = (known ? "Welcome back, " : "Welcome, ") + p.NickName + ".";
			reply["bulletinUrl"] = Http.Url("bulletin");
			reply["helpUrl"] = Http.Url("help");
			reply["connectType"] = p.BattleId != 0 ? 1 : 0;
		}

		void Ships5109(Connection c, JsonObject req, JsonObject reply)
		{
			JsonArray ships = new JsonArray();
			foreach(JsonNode s in World.Table("ships")) {
				JsonObject o = Json.Shape(s, ShipFields);
				JsonArray states = new JsonArray();
				HashSet<long> arms = new HashSet<long>();
				foreach(JsonNode st in s["stateArray"].AsArray()) {
					states.Add(Json.Shape(st, StateFields));
					foreach(JsonNode a in st["arms"].AsArray())
						arms.Add(Json.Num(a));
				}
				o["skillNum"] = arms.Count;
				o["stateArray"] = states;
				ships.Add(o);
			}
			reply["armArray"] = ships;
		}

		void Skills5110(Connection c, JsonObject req, JsonObject reply)
		{
			JsonArray skills = new JsonArray();
			foreach(JsonNode s in World.Table("skills")) {
				JsonObject o = Json.Shape(s, SkillFields);
				if(!Json.Has(s, "skillType"))
					o["skillType"] = Json.Int(s, "skillWay");	// the kind of key it is (enumKeyType), as its way
				skills.Add(o);
			}
			reply["skillArray"] = skills;
		}

		void Maps5111(Connection c, JsonObject req, JsonObject reply)
		{
			JsonArray maps = new JsonArray();
			foreach(JsonNode m in World.Table("maps")) {
				JsonObject o = Json.Shape(m, "mapId:n img:n name:s weather:s des:s");
				JsonArray islands = new JsonArray();
				foreach(JsonNode i in m["islands"].AsArray())
					islands.Add(Json.Shape(i, IslandFields));
				o["islands"] = islands;
				maps.Add(o);
			}
			reply["mapList"] = maps;
		}

		void Props5113(Connection c, JsonObject req, JsonObject reply)
		{
			reply["props"] = ShapeAll("props", PropFields);
		}

		void Levels5119(Connection c, JsonObject req, JsonObject reply)
		{
			reply["levels"] = ShapeAll("levels", "level:n exp:n");
		}

		void Flags5120(Connection c, JsonObject req, JsonObject reply)
		{
			reply["intervalTime"] = World.Setting("flagIntervalTime");
			reply["flagList"] = ShapeAll("flags", "flagId:n flagType:n");
		}

		void Medals5133(Connection c, JsonObject req, JsonObject reply)
		{
			reply["propList"] = ShapeAll("medals", "medalId:n medalType:n medalName:s medalDes:s");
		}

		// The texts by language, with their version (the client keeps a cache and compares versions).
		void Texts5536(Connection c, JsonObject req, JsonObject reply)
		{
			JsonObject texts = World.Data["localization"].AsObject();
			foreach(KeyValuePair<string, JsonNode> kv in texts)
				reply[kv.Key] = kv.Value.DeepClone();
		}

		JsonArray ShapeAll(string table, string fields)
		{
			JsonArray a = new JsonArray();
			foreach(JsonNode n in World.Table(table))
				a.Add(Json.Shape(n, fields));
			return a;
		}

		void PlayerInfo5200(Connection c, JsonObject req, JsonObject reply)
		{
			Player p = c.Player;
			int level = World.LevelOf(p.Exp);
			reply["nickname"] = p.NickName;
			reply["gravatar"] = p.Gravatar;
			reply["reputation"] = p.Reputation;
			reply["money"] = p.Money;
			reply["gem"] = p.Gem;
			reply["battleCount"] = p.BattleCount;
			reply["winCount"] = p.WinCount;
			reply["escapeCount"] = p.EscapeCount;
			reply["destroyerBattleCount"] = p.DestroyerBattleCount;
			reply["destroyerWinCount"] = p.DestroyerWinCount;
			reply["submarineBattleCount"] = p.SubmarineBattleCount;
			reply["submarineWinCount"] = p.SubmarineWinCount;
			reply["empiricalCount"] = p.Exp;
			reply["empirical"] = p.Exp;	// the lobby shows it against the total that the next level takes (5119)
			reply["level"] = level;
			reply["leagueId"] = 0;
			reply["leagueName"] = "";
			reply["goldQuicken"] = "";
			reply["expQuicken"] = "";
			reply["dRank"] = Rank(p, true);
			reply["sRank"] = Rank(p, false);
			reply["isHaveSquad"] = 0;
			reply["squadId"] = 0;
		}

		// 1 + the players with more wins of that kind; 0 (not ranked) before a battle of that kind.
		long Rank(Player p, bool destroyer)
		{
			if((destroyer ? p.DestroyerBattleCount : p.SubmarineBattleCount) == 0)
				return 0;
			int wins = destroyer ? p.DestroyerWinCount : p.SubmarineWinCount;
			long rank = 1;
			foreach(Player o in World.ById.Values)
				if((destroyer ? o.DestroyerWinCount : o.SubmarineWinCount) > wins)
					rank++;
			return rank;
		}

		void Items5201(Connection c, JsonObject req, JsonObject reply)
		{
			JsonArray props = new JsonArray();
			foreach(KeyValuePair<int, int> kv in c.Player.Props)
				props.Add(new JsonObject { ["id"] = kv.Key, ["count"] = kv.Value });
			reply["props"] = props;
		}

		void Docks5204(Connection c, JsonObject req, JsonObject reply)
		{
			JsonArray docks = new JsonArray();
			foreach(OwnedShip s in c.Player.Ships) {
				JsonArray medals = new JsonArray();
				foreach(long[] m in s.Medals)
					medals.Add(new JsonObject { ["medalId"] = (int)m[0], ["time"] = m[1] });
				docks.Add(new JsonObject { ["playerId"] = c.Player.Id, ["armId"] = s.ShipId, ["expeditions"] = s.Expeditions, ["curMedalId"] = s.CurMedalId, ["medalList"] = medals });
			}
			reply["data"] = docks;
		}

		void Relations5402(Connection c, JsonObject req, JsonObject reply)
		{
			FillRelations(c.Player, reply);
		}

		void FillRelations(Player p, JsonObject reply)
		{
			JsonArray buddies = new JsonArray();
			foreach(long id in p.Friends) {
				Player f = World.ById[id];
				buddies.Add(new JsonObject { ["targetId"] = f.Id, ["targetNickName"] = f.NickName, ["gravatar"] = f.Gravatar, ["state"] = f.Conn != null ? 1 : 0 });
			}
			JsonArray blacks = new JsonArray();
			foreach(long id in p.Blacks)
				blacks.Add(new JsonObject { ["targetId"] = id, ["targetNickName"] = World.ById[id].NickName });
			reply["buddyMaxSize"] = World.Setting("buddyMaxSize");
			reply["buddyList"] = buddies;
			reply["blackMaxSize"] = World.Setting("blackMaxSize");
			reply["blackList"] = blacks;
		}

		void Shop6001(Connection c, JsonObject req, JsonObject reply)
		{
			JsonArray shop = new JsonArray();
			foreach(JsonNode g in World.Table("shop")) {
				JsonObject o = Json.Shape(g, GoodsFields);
				o["storageCount"] = c.Player.PropCount(Json.Int(g, "propId"));	// what the player holds of it
				shop.Add(o);
			}
			reply["shop"] = shop;
		}

		void ShipShop6003(Connection c, JsonObject req, JsonObject reply)
		{
			JsonArray shop = new JsonArray();
			foreach(JsonNode g in World.Table("shipShop")) {
				JsonObject o = Json.Shape(g, ShipGoodsFields);
				JsonObject ship = World.Find("ships", "shipId", Json.Int(g, "shipId"));
				o["name"] = Json.Str(ship, "shipName");
				o["type"] = Json.Int(ship, "shipType");
				shop.Add(o);
			}
			reply["shipShop"] = shop;
		}

		// Entering the lobby (5530 after a reconnection): a new player's welcome gift (credited at 5500) is told by a 6005 notice.
		void EnterLobby5535(Connection c, JsonObject req, JsonObject reply)
		{
			Player p = c.Player;
			if(p.Welcomed)
				return;
			p.Welcomed = true;
			JsonNode gift = World.Data["welcomeGift"];
			JsonObject notice = Msg(6005);
			notice["msg"] = string.Format(Json.Str(gift, "msg"), p.NickName, Json.Int(gift, "money"), Json.Int(gift, "gem"));
			Push(p, notice);
		}

		void Exit5510(Connection c, JsonObject req, JsonObject reply)
		{
			reply["msg"] = "Goodbye, " + c.Player.NickName + ".";
			c.Player.Conn = null;
			c.Player = null;
		}

		// Rename with a rename card: 4 to 16 columns (a wide character takes two), letters, digits and '_', not taken.
		void Rename5205(Connection c, JsonObject req, JsonObject reply)
		{
			Player p = c.Player;
			string nick = Json.Str(req, "nickName").Trim();
			int card = Json.Int(req, "propId") > 0 ? Json.Int(req, "propId") : World.Setting("renameCard");
			int width = 0;
			bool valid = true;
			foreach(char ch in nick) {
				width += ch < 0x80 ? 1 : 2;
				valid &= char.IsLetterOrDigit(ch) || ch == '_';
			}
			if(nick.Length == 0)
				Fail(reply, "The new name is empty.");
			else if(width < 4 || width > 16)
				Fail(reply, "A name takes 4 to 16 letters (a wide character counts as two).");
			else if(!valid)
				Fail(reply, "A name may hold letters, digits and '_' only.");
			else if(nick == p.NickName)
				Fail(reply, "That is your name already.");
			else if(World.ByNick(nick) != null)
				Fail(reply, "The name " + nick + " is taken.");
			else if(card != World.Setting("renameCard") || p.PropCount(card) < 1)
				Fail(reply, "A rename card is needed.");
			else {
				p.AddProp(card, -1);
				p.NickName = nick;
				reply["nickName"] = nick;
			}
		}

		// The other player of a relationship request: by targetId, else by nickName / targetNickName.
		Player Target(JsonObject req)
		{
			Player t;
			if(World.ById.TryGetValue(Json.Long(req, "targetId"), out t))
				return t;
			string nick = Json.Str(req, Json.Has(req, "nickName") ? "nickName" : "targetNickName").Trim();
			return World.ByNick(nick);
		}

		// Relationship type 1: friend, 2: black list.
		void AddRelation5403(Connection c, JsonObject req, JsonObject reply)
		{
			Player p = c.Player;
			Player t = Target(req);
			int type = Json.Has(req, "type") ? Json.Int(req, "type") : (Json.Has(req, "relationShip") ? Json.Int(req, "relationShip") : 1);
			List<long> list = type == 2 ? p.Blacks : p.Friends;
			if(t == null)
				Fail(reply, "There is no such captain.");
			else if(t == p)
				Fail(reply, "You cannot add yourself.");
			else if(type != 1 && type != 2)
				Fail(reply, "Unknown relationship " + type + ".");
			else if(list.Contains(t.Id))
				Fail(reply, t.NickName + (type == 1 ? " is your friend already." : " is on your black list already."));
			else if(list.Count >= World.Setting(type == 1 ? "buddyMaxSize" : "blackMaxSize"))
				Fail(reply, "Your list is full.");
			else {
				(type == 1 ? p.Blacks : p.Friends).Remove(t.Id);
				list.Add(t.Id);
				reply["targetId"] = t.Id;
				reply["type"] = type;
				if(type == 1) {
					JsonObject notice = Msg(6005);
					notice["msg"] = p.NickName + " has added you as a friend.";
					Push(t, notice);
				}
			}
		}

		// Removes the player from the friends (type 1), the black list (type 2) or both (no type).
		void RemoveRelation5404(Connection c, JsonObject req, JsonObject reply)
		{
			Player p = c.Player;
			Player t = Target(req);
			int type = Json.Has(req, "type") ? Json.Int(req, "type") : Json.Int(req, "relationShip");
			bool removed = false;
			if(t != null && type != 2)
				removed |= p.Friends.Remove(t.Id);
			if(t != null && type != 1)
				removed |= p.Blacks.Remove(t.Id);
			if(!removed)
				Fail(reply, t == null ? "There is no such captain." : t.NickName + " is not on your list.");
			else
				reply["targetId"] = t.Id;
		}

		void Feedback5503(Connection c, JsonObject req, JsonObject reply)
		{
			string text = Json.Str(req, "feedback").Trim();
			if(text.Length == 0)
				Fail(reply, "The feedback is empty.");
			else if(text.Length > 1000)
				Fail(reply, "The feedback is longer than 1000 letters.");
			else {
				World.Feedback.Add(c.Player.UserName + ": " + text);
				Console.WriteLine("[game] feedback from " + c.Player.UserName + ": " + text);
				reply["msg"] = "Thank you, " + c.Player.NickName + ": your feedback (" + text.Length + " letters) has been received.";
			}
		}

		// Pays price from money (0) or diamonds (1); false if they do not suffice.
		static bool Pay(Player p, int currency, int price)
		{
			if((currency == 1 ? p.Gem : p.Money) < price)
				return false;
			if(currency == 1)
				p.Gem -= price;
			else
				p.Money -= price;
			return true;
		}

		static string CurrencyName(int currency)
		{
			return currency == 1 ? "diamonds" : "gold";
		}

		// resultType 0: bought, 1: the money or diamonds do not suffice, 2: refused.
		void BuyGoods6002(Connection c, JsonObject req, JsonObject reply)
		{
			Player p = c.Player;
			JsonObject g = World.Find("shop", "id", Json.Int(req, "goodsId"));
			int count = Math.Clamp(Json.Int(req, "count"), 1, 999);
			int result = 0;
			string msg;
			if(g == null) {
				result = 2;
				msg = "There are no goods " + Json.Int(req, "goodsId") + ".";
			} else if(Json.Long(req, "battleId") != 0 && Json.Int(g, "inBattle") == 0) {
				result = 2;
				msg = Json.Str(g, "name") + " cannot be bought during a battle.";
			} else {
				int promo = Json.Int(g, "promotions");
				int price = count * Json.Int(g, promo == 1 || promo == 3 ? "overPrice" : "price");
				int currency = Json.Int(g, "sellType");
				if(currency == 2)
					currency = Json.Has(req, "sellType") ? Json.Int(req, "sellType") : (p.Money >= price ? 0 : 1);
				if(!Pay(p, currency, price)) {
					result = 1;
					msg = "Not enough " + CurrencyName(currency) + ": " + price + " needed, " + (currency == 1 ? p.Gem : p.Money) + " held.";
				} else {
					p.AddProp(Json.Int(g, "propId"), count * Math.Max(1, Json.Int(g, "count")));
					msg = "Bought " + count + " x " + Json.Str(g, "name") + " for " + price + " " + CurrencyName(currency) + ".";
				}
			}
			reply["resultType"] = result;
			reply["msg"] = msg;
			reply["gem"] = p.Gem;
			reply["money"] = p.Money;
		}

		// Buys a ship of the ship store with money (sellType 0) or diamonds (1); a refusal comes as msg.
		void BuyShip6004(Connection c, JsonObject req, JsonObject reply)
		{
			Player p = c.Player;
			JsonObject g = World.Find("shipShop", "goodsId", Json.Int(req, "goodsId"));
			if(g == null) {
				Fail(reply, "There is no ship for sale as goods " + Json.Int(req, "goodsId") + ".");
				return;
			}
			int shipId = Json.Int(g, "shipId");
			string name = Json.Str(World.Find("ships", "shipId", shipId), "shipName");
			int sellType = Json.Int(g, "sellType");
			int currency = sellType == 2 ? (Json.Int(req, "sellType") == 1 ? 1 : 0) : sellType;
			bool over = Json.Int(g, "promotions") == 1 || Json.Int(g, "promotions") == 3;
			int price = Json.Int(g, currency == 1 ? (over ? "overDiamondPrice" : "diamondPrice") : (over ? "overMoneyPrice" : "moneyPrice"));
			string msg;
			if(p.Ship(shipId) != null)
				msg = "The " + name + " is in your fleet already.";
			else if(World.LevelOf(p.Exp) < Json.Int(g, "needLevel"))
				msg = "The " + name + " needs level " + Json.Int(g, "needLevel") + ".";
			else if(!Pay(p, currency, price))
				msg = "Not enough " + CurrencyName(currency) + " for the " + name + ": " + price + " needed.";
			else {
				OwnedShip s = new OwnedShip();
				s.ShipId = shipId;
				p.Ships.Add(s);
				msg = "The " + name + " joins your fleet for " + price + " " + CurrencyName(currency) + ".";
			}
			reply["msg"] = msg;
			reply["gem"] = p.Gem;
			reply["money"] = p.Money;
		}

		void ChargeItems6100(Connection c, JsonObject req, JsonObject reply)
		{
			reply["items"] = ShapeAll("charge", ChargeFields);
		}

		// Billing is not served. A Google Play purchase is taken as paid only when its token is Google's signature
		// of it (the billing stand-in signs only a purchase that a test paid), purchaseState 0, of the item named;
		// each order is acknowledged (6102), then credited (6101) once. Anything else (an App Store receipt
		// included, which nothing here can verify) is answered unpaid.
		bool MarkedPaid(JsonObject req)
		{
			JsonObject item = World.Find("charge", "itemId", Json.Int(req, "itemId"));
			return item != null && Json.Str(item, "itemName") == Json.Str(req, "productId") && Json.Has(req, "purchaseState")
				&& Json.Int(req, "purchaseState") == 0 && SignedByGooglePlay(req);
		}

		void Pay6102(Connection c, JsonObject req, JsonObject reply)
		{
			if(!MarkedPaid(req))
				Fail(reply, "The purchase is not paid.");
			else
				World.AcknowledgedOrders.Add(Json.Str(req, "orderId"));
		}

		void Pay6101(Connection c, JsonObject req, JsonObject reply)
		{
			Player p = c.Player;
			JsonObject item = World.Find("charge", "itemId", Json.Int(req, "itemId"));
			string order = Json.Str(req, "orderId");
			int gems = 0;
			string msg;
			if(item == null)
				msg = "There is no charge item " + Json.Int(req, "itemId") + ".";
			else if(!MarkedPaid(req) || !World.AcknowledgedOrders.Contains(order))
				msg = "The purchase is not paid; no diamonds were credited.";
			else if(World.CreditedOrders.Contains(order))
				msg = "The order " + order + " was credited already.";
			else {
				World.CreditedOrders.Add(order);
				gems = Json.Int(item, "diamondCount");
				p.Gem += gems;
				msg = gems + " diamonds were credited.";
			}
			reply["payResult"] = gems > 0 ? 1 : 0;
			reply["itemId"] = Json.Int(req, "itemId").ToString();
			reply["gem"] = gems;
			reply["retain"] = p.Gem;
			reply["mag"] = msg;
		}
	}
}

using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

// The battle: turns, moves and skills, flags, war information, exit and the settlement, through the combat scene and the server stand-in.
public class BattleTests
{
	/// <summary>
	/// Scene path of the message box clone; Start and Reconnect wait for it to appear and press its
	/// _btn1.
	/// </summary>
	const string Box = "UIRoot/WSMessageBoxPrefab(Clone)";

	// A 2v2 battle reached through the queue, the player on this ship, the server's bots filling the other places.
	static GameServer.Player Start (Harness h, string name, int ship)
	{
		// Lowered server timings for this queued battle, so that the wait for bots, the combat
		// delay and a turn all end well inside the RunUntil timeouts used below.
		h.Server.BotWait = 300;
		h.Server.CombatDelay = 300;
		h.Server.KeyTime = 1000;
		h.Server.OperateTime = 4000;
		h.LoginToLobby (name);
		// After login the lobby raises the message box; its first button is pressed before the
		// ship chooser is used.
		Assert.True (h.RunUntil (() => Engine.Find (Box) != null));
		h.Do ("send " + Box + "/_btn1 OnClick");
		// The ship slot is set straight on the UserInfo component rather than by touch; Mode0 and
		// the start button then queue the player.
		Engine.Find ("UserInfo").GetComponent<UserInfo> ().setChooseShipPosition (ship);
		h.Do ("send UserInfo/_chooseButtonController/Mode0 OnClick");
		h.Do ("send UserInfo/_chooseButtonController/_startButton OnClick");
		// Any scene whose name starts with Combat_ is accepted here, since the queue picks the
		// map; the 1v1 Start waits for Combat_Ice by name.
		Assert.True (h.RunUntil (() => Application.loadedLevelName.StartsWith ("Combat_"), 10f));
		Operate (h);
		return h.Server.World.ByName [name];
	}

	// A 1v1 battle against a bot on the given ship, started as match-making starts it; the lobby's 5530 brings its 5900.
	static GameServer.BattleUnit Start (Harness h, string name, int ship, int botShip, params GameServer.Player[] mates)
	{
		h.Server.KeyTime = 1000;
		h.Server.OperateTime = 4000;
		h.LoginToLobby (name);
		// info6001 being set shows the lobby's data has arrived, so the player now exists in the
		// server world.
		Assert.True (h.RunUntil (() => Game.getGame ().info6001 != null));
		GameServer.Player me = h.Server.World.ByName [name];
		// The bot is created, both ships are set and the battle is started under the World lock,
		// so server code that takes the same lock sees the players only once the battle is set up.
		lock (h.Server.World) {
			GameServer.Player bot = h.Server.World.Login ("Bot_" + name);
			bot.Bot = true;
			bot.BattleShip = botShip;
			me.BattleShip = ship;
			List<GameServer.Player> players = new List<GameServer.Player> { me, bot };
			players.AddRange (mates);
			// StartBattle is private, so it is reached by reflection with the players list, then
			// the arguments 1 and 0 as its signature takes them.
			typeof(GameServer.Server).GetMethod ("StartBattle", BindingFlags.Instance | BindingFlags.NonPublic).Invoke (h.Server, new object[] { players, 1, 0 });
		}
		// The battle exists only on the server so far; the client sends cmd 5530 itself, and the
		// load of Combat_Ice that follows shows the battle reached the client.
		JSONObject back = new JSONObject (JSONObject.Type.OBJECT);
		back.AddField ("cmd", 5530);
		Game.getGame ().getRequest ().SendGet (back);
		Assert.True (h.RunUntil (() => Application.loadedLevelName == "Combat_Ice", 5f));
		Operate (h);
		return Enemy (h, name);
	}

	// The nearest enemy of the player (a bot).
	static GameServer.BattleUnit Enemy (Harness h, string name)
	{
		// The search runs in the player's own battle, found through the player's BattleId.
		GameServer.BattleUnit me = Unit (h, name), near = null;
		// Keeps the unit of the other camp whose X is closest to the player's; only X counts, and
		// a tie keeps the first unit found. With the player at X 0 and enemies at 5 and -3, the
		// one at -3 wins (3 < 5). The result is null if no unit has another camp.
		foreach (GameServer.BattleUnit u in h.Server.Battles [me.P.BattleId].Units)
			if (u.Camp != me.Camp && (near == null || Mathf.Abs (u.X - me.X) < Mathf.Abs (near.X - me.X)))
				near = u;
		return near;
	}

	// The operate phase has begun. The waits while planning are in game time: the client submits by itself 2 s before the
	// turn's end (Server.OperateTime), and the harness runs frames faster than real time.
	static void Operate (Harness h)
	{
		// Waits up to 20 s for the operate state, then lets 0.3 s of game time pass before the
		// test acts.
		Assert.True (h.RunUntil (() => Game.getGame ().gameState == GameStateType.GAME_STATE_TYPE_OPERATE, 20f));
		h.Do ("wait 0.3");
	}

	// A finger on the sea at a world point, as the main camera shows it.
	static void Touch (Harness h, string phase, Vector3 world)
	{
		// The harness's touch command takes screen coordinates, so the world point is projected
		// through the main camera first.
		Vector3 p = Camera.main.WorldToScreenPoint (world);
		h.Do ("touch " + phase + " " + p.x + " " + p.y);
	}

	static GameObject Ship (Harness h, string name)
	{
		// Scene ships are named "Ship_" plus the server's player id, which links the GameObject to
		// the server's Player.
		return Engine.Find ("Ship_" + h.Server.World.ByName [name].Id);
	}

	static GameServer.BattleUnit Unit (Harness h, string name)
	{
		// Looks through every battle on the server and returns the first unit whose player has
		// this name, or null if none does.
		foreach (GameServer.Battle b in h.Server.Battles.Values)
			foreach (GameServer.BattleUnit u in b.Units)
				if (u.P.UserName == name)
					return u;
		return null;
	}

	static void DrawPath (Harness h, Vector3 from, Vector3 step, int steps)
	{
		// A began touch, then one moved touch per step at from + step × i, then ended at the last
		// point. For step (0,0,2) and 4 steps the finger goes to z+2, z+4, z+6 and z+8 and lifts
		// at z+8.
		Touch (h, "began", from);
		for (int i = 1; i <= steps; i++)
			Touch (h, "moved", from + step * i);
		Touch (h, "ended", from + step * steps);
	}

	// A skill of the pie menu, by its name.
	static UIButtonMessage SkillButton (string skill)
	{
		// Finds the skill's "Name" label among the pie menu's labels and returns the button
		// component on its parent; it returns null when no skill has that text, and UseSkill would
		// then throw.
		foreach (UILabel l in Engine.Find ("UIRoot/BottomRight/Skills").GetComponentsInChildren<UILabel> ())
			if (l.text == skill && l.name == "Name")
				return l.transform.parent.GetComponent<UIButtonMessage> ();
		return null;
	}

	static void UseSkill (Harness h, string skill)
	{
		SkillButton (skill).SendMessage ("OnClick");
		// Gives the menu 0.1 s of game time to react to the click.
		h.Do ("wait 0.1");
	}

	static void Send (string json)
	{
		// Sends a raw command through the client's request channel, bypassing the UI.
		Game.getGame ().getRequest ().SendGet (new JSONObject (json));
	}

	static string Text (string path)
	{
		return Engine.Find (path).GetComponent<UILabel> ().text;
	}

	// The player's (or a unit's) key frames in the latest replay.
	static System.Collections.ArrayList MyKeys ()
	{
		// The player's own key list is the one whose _playId equals the client's playid.
		return Keys (Game.getGame ().playid);
	}

	static System.Collections.ArrayList Keys (long id)
	{
		// Searches the latest replay (info5106) only; returns null when the id has no entry there.
		foreach (sProt5106List l in Game.getGame ().info5106._playerList)
			if (l._playId == id)
				return l._keyList;
		return null;
	}

	static void Submit (Harness h)
	{
		// Presses Submit; the next line confirms the TipView that the press raises.
		h.Do ("send UIRoot/BottomRight/Submit OnClick");
		((TipView)Object.FindObjectOfType (typeof(TipView))).SendMessage ("sure");
	}

	// The player's submission, then these key frames in its place (the latest submission of a turn counts).
	static void Submit (Harness h, string frames)
	{
		Submit (h);
		Send ("{\"cmd\":5105,\"keyFrameArr\":" + frames + "}");
	}

	// The turn is played when its time is up.
	static void SubmitAndReplay (Harness h)
	{
		// The replay in hand is kept so that only a new info5106 object ends the wait below.
		sProt5106 before = Game.getGame ().info5106;
		Submit (h);
		Assert.True (h.RunUntil (() => Game.getGame ().info5106 != before, 10f));
		// The condition never holds, so this runs frames for the whole span, 0.2 × _time / 1000 s:
		// for a _time of 5000 that is 1 s of the replay's playback.
		h.RunUntil (() => false, 0.2f * Game.getGame ().info5106._time / 1000f);
	}

	[Fact]
	public void APathDrawnByTouchMovesTheShipInTheReplay ()
	{
		using (Harness h = new Harness ()) {
			Start (h, "Cap", 1001);
			GameObject ship = Ship (h, "Cap");
			Vector3 start = ship.transform.position;
			// Draws a path of four 2-unit steps straight along world z, 8 units in all.
			DrawPath (h, start, new Vector3 (0, 0, 2), 4);
			SubmitAndReplay (h);
			GameServer.BattleUnit u = Unit (h, "Cap");
			// The server's Y runs along the scene's z, so the unit should have moved between 5.9
			// and 8.1 along the drawn line; the client's ship must then reach the server's
			// position within 0.3.
			Assert.InRange (u.Y - start.z, 5.9f, 8.1f);
			Assert.True (h.RunUntil (() => Vector3.Distance (ship.transform.position, new Vector3 (u.X, 0, u.Y)) < 0.3f, 5f));
		}
	}

	[Fact]
	public void ATorpedoAimedAtAnOpponentInRangeDamagesIt ()
	{
		using (Harness h = new Harness ()) {
			// The player sails 2001 against a bot on 1001; the returned unit is that bot as the
			// server holds it.
			GameServer.BattleUnit enemy = Start (h, "Sub", 2001, 1001);
			UseSkill (h, "Torpedo");
			// Aims at the bot's server position, X and Y put on the world's x and z.
			Vector3 target = new Vector3 (enemy.X, 0, enemy.Y);
			Touch (h, "began", target);
			Touch (h, "ended", target);
			// Sure confirms the aim before the turn is submitted.
			h.Do ("send UIRoot/BottomRight/Sure OnClick");
			SubmitAndReplay (h);
			// The server takes 400 from the bot's Hp, and the client's ShipHealth must come to the
			// same value after the replay.
			Assert.Equal (enemy.MaxHp - 400, enemy.Hp);
			ShipHealth health = Engine.Find ("Ship_" + enemy.P.Id).GetComponent<ShipHealth> ();
			Assert.True (h.RunUntil (() => health.CurHp == enemy.MaxHp - 400, 5f));
		}
	}

	[Fact]
	public void ADiveTakesTheSubmarineDown ()
	{
		using (Harness h = new Harness ()) {
			Start (h, "Diver", 2001, 1001);
			UseSkill (h, "Dive");
			SubmitAndReplay (h);
			// After the turn the server's unit has State 1, and the client's ship must reach
			// underWater.
			Assert.Equal (1, Unit (h, "Diver").State);
			Assert.True (h.RunUntil (() => Ship (h, "Diver").GetComponent<ShipController> ().shipState == State.underWater, 5f));
		}
	}

	[Fact]
	public void AFlagPlacedShowsForTheTeam ()
	{
		using (Harness h = new Harness ())
		using (TcpClient mate = new TcpClient ("127.0.0.1", h.Server.Port)) {
			StreamWriter w = new StreamWriter (mate.GetStream ());
			StreamReader r = new StreamReader (mate.GetStream ());
			// With a receive timeout, a missing line fails the test after 5 s instead of blocking
			// it.
			mate.ReceiveTimeout = 5000;
			w.AutoFlush = true;
			w.Write ("{\"cmd\":5500,\"username\":\"Mate\"}\n");
			h.Server.WaitTime = 300;
			// Reads the reply to Mate's login (5500) before Mate's ship is set, so that Mate
			// exists in the world.
			r.ReadLine ();
			h.Server.World.ByName ["Mate"].BattleShip = 1001;
			// Mate is passed as an extra player, so the battle holds the player, the bot and Mate.
			Start (h, "Flagger", 1001, 2001, h.Server.World.ByName ["Mate"]);
			// Mate places flag 2 over its own socket; the player's client must show flagGui2 for
			// it.
			w.Write ("{\"cmd\":5401,\"flagId\":2,\"x\":5000,\"y\":-10000,\"effective\":1}\n");
			Assert.True (h.RunUntil (() => Engine.Find ("UIRoot/Display/flagGui2") != null));
			Assert.Contains ("Mate[fffac8] Defend here!", h.Do ("tree"));	// flag 2 is a defence flag (5120's flagType 1)
			Assert.NotNull (Object.FindObjectOfType (typeof(signupCom)));
			// The player chooses flag 1 and places it with a touch at world point (10, 0, 0).
			h.Do ("send GameGUI/flags/1 OnClick");
			Touch (h, "began", new Vector3 (10, 0, 0));
			Touch (h, "ended", new Vector3 (10, 0, 0));
			string line;
			// Skips Mate's incoming lines until a 5401 for flag 1 arrives; that is the player's
			// flag relayed to the teammate.
			while (!(line = r.ReadLine ()).Contains ("\"cmd\":5401") || !line.Contains ("\"flagId\":1")) { }
			Assert.Contains ("\"effective\":1", line);
		}
	}

	[Fact]
	public void TheFogClearsAroundOwnShipsAndASubmergedEnemyIsHiddenUntilASonarFindsIt ()
	{
		using (Harness h = new Harness ()) {
			GameServer.BattleUnit enemy = Start (h, "Seer", 1001, 2001);
			// Reads the fog texture's alpha: 0 at pixel (16, 13), where the fog is clear, and 1 at
			// (16, 19).
			Texture2D fog = (Texture2D)Engine.Find ("WarFog").renderer.material.mainTexture;
			Assert.Equal (0f, fog.GetPixel (16, 13).a);
			Assert.Equal (1f, fog.GetPixel (16, 19).a);
			// The bot's server State is set to 2 directly, between turns, while its ship is still
			// visible to the client.
			enemy.State = 2;
			ShipController seen = Engine.Find ("Ship_" + enemy.P.Id).GetComponent<ShipController> ();
			Assert.True (seen.isVisible);
			SubmitAndReplay (h);
			// In the next replay the bot's first key frame has keyType -1, and its ship must then
			// turn invisible on the client.
			Assert.Equal (-1, ((sProt5106KeyList)Keys (enemy.P.Id) [0])._keyType);
			Assert.True (h.RunUntil (() => !seen.isVisible, 5f));
			Operate (h);
			UseSkill (h, "Sonar");
			SubmitAndReplay (h);
			// After the player's Sonar, the bot's first key frame in the replay carries _findType
			// 1.
			Assert.Equal (1, ((sProt5106KeyList)Keys (enemy.P.Id) [0])._findType);
			Assert.True (h.RunUntil (() => !Engine.Find ("Ship_" + enemy.P.Id).GetComponent<ShipController> ().isVisible));
		}
	}

	[Fact]
	public void TheWarInformationListsTheUnits ()
	{
		using (Harness h = new Harness ()) {
			Start (h, "Info", 1001, 2001);
			h.Do ("send UIRoot/TopRight/WarInfor OnClick");
			// A 1v1 battle gives two WarInforCell rows, the player's and the bot's.
			Assert.Equal (2, Object.FindObjectsOfType (typeof(WarInforCell)).Length);
			string tree = h.Do ("tree");
			Assert.Contains ("label \"Info\"", tree);
			Assert.Contains ("label \"1000/1000\"", tree);
			Assert.Contains ("label \"Bot_Info\"", tree);
		}
	}

	[Fact]
	public void TheLastTurnEndsWithTheSettlementOfWhatHappenedThenTheLobby ()
	{
		using (Harness h = new Harness ()) {
			// With LastRing 1 the first turn is the last one, so the settlement follows it;
			// _round_num below shows "1".
			h.Server.LastRing = 1;
			GameServer.BattleUnit enemy = Start (h, "Loser", 2001, 1001);
			int money = h.Server.World.ByName ["Loser"].Money;
			// One key frame with keyType 21 at the bot's position. Positions go to the server in
			// thousandths, truncated by the int cast: X 3.5 is sent as 3500.
			Submit (h, "[{\"keyType\":21,\"state\":1,\"x\":" + (int)(enemy.X * 1000) + ",\"y\":" + (int)(enemy.Y * 1000) + "}]");
			Assert.True (h.RunUntil (() => Object.FindObjectOfType (typeof(WarSettlement_Tab_L_self)) != null, 15f));
			// The server credits 50 money, and the settlement's own tab shows 50 money and 30
			// experience.
			Assert.Equal (money + 50, h.Server.World.ByName ["Loser"].Money);
			WarSettlement_Tab_L_self self = (WarSettlement_Tab_L_self)Object.FindObjectOfType (typeof(WarSettlement_Tab_L_self));
			Assert.Equal ("50", self._money.text);
			Assert.Equal ("30", self._exp.text);
			Assert.Equal ("1", Text ("UIRoot/Settlement/_round_num"));
			h.Do ("send UIRoot/Settlement/Tabs/C OnClick");
			WarSettlement_Tab_C_content sides = (WarSettlement_Tab_C_content)Object.FindObjectOfType (typeof(WarSettlement_Tab_C_content));
			// On the C tab the warship side shows a win and the submarine side a loss.
			Assert.Equal ("WarState_WarSucceed", sides._shipResult.spriteName);
			Assert.Equal ("WarState_WarFail", sides._subResult.spriteName);
			h.Do ("send UIRoot/Settlement/Tabs/R OnClick");
			// The R tab lists the 400 damage dealt.
			Assert.Contains ("label \"400\"", h.Do ("tree"));
			h.Do ("send UIRoot/Settlement/Close OnClick");
			Assert.True (h.RunUntil (() => Application.loadedLevelName == "ScreenUserInfo"));
			// the battle counts in the rank lists under the ship sailed: the bot's warship win, the player's submarine loss
			Assert.True (h.RunUntil (() => Game.getGame ().info5200._sRank == 1 && Game.getGame ().info5200._wRank == 0));
			// Opens the rank view; RankNames holding only "Bot_Loser" means the list has a single
			// entry.
			h.Do ("send UserInfo/_leftPopupButtonController/Rank OnClick");
			Assert.True (h.RunUntil (() => RankNames () == "Bot_Loser"));
			// After chooseRankType 3 the list holds only the player.
			h.Do ("send UserInfo/motherAnchor/RankView(Clone) chooseRankType 3");
			Assert.True (h.RunUntil (() => RankNames () == "Loser"));
		}
	}

	// A friend added from the settlement's table (5403, then 5402) leaves the rows in the order shown.
	[Fact]
	public void TheSettlementTableKeepsItsOrderWhenAFriendIsAdded ()
	{
		using (Harness h = new Harness ()) {
			h.Server.LastRing = 1;
			Start (h, "Pal", 2001, 1001);
			// Submits with no key frames; LastRing 1 makes this turn end the battle.
			Submit (h);
			Assert.True (h.RunUntil (() => Object.FindObjectOfType (typeof(WarSettlement_Tab_L_self)) != null, 15f));
			h.Do ("send UIRoot/Settlement/Tabs/R OnClick");
			// Captures the rows' order before the friend is added.
			string rows = RowNames ();
			foreach (WarSettlement_Tab_R_item row in Object.FindObjectsOfType (typeof(WarSettlement_Tab_R_item)))
				if (row._playerName.text == "Bot_Pal")
					row.SendMessage ("AddFriendClick");
			// Waits until the client's player info counts the bot as a friend, then gives the
			// table 0.2 s to re-sort before comparing.
			Assert.True (h.RunUntil (() => Game.getGame ()._wsPlayerInfo.IsMyFriend (h.Server.World.ByName ["Bot_Pal"].Id)));
			h.Do ("wait 0.2");
			Assert.Equal (rows, RowNames ());
		}
	}

	static string RowNames ()
	{
		string names = "";
		// Joins the names in the order the rows are children of the table, each followed by "|":
		// rows A and B give "A|B|".
		foreach (WarSettlement_Tab_R_item row in ((WarSettlement_Tab_R)Object.FindObjectOfType (typeof(WarSettlement_Tab_R))).GetComponentsInChildren<WarSettlement_Tab_R_item> ())
			names += row._playerName.text + "|";
		return names;
	}

	static string RankNames ()
	{
		RankView view = (RankView)Object.FindObjectOfType (typeof(RankView));
		// Returns "" while no RankView exists, so the RunUntil callers keep waiting until the view
		// is built.
		return view == null ? "" : string.Join ("|", SocialTests.Names (view));
	}

	[Fact]
	public void ExitingMidBattleReturnsToTheLobby ()
	{
		using (Harness h = new Harness ()) {
			Start (h, "Quitter", 1001, 2001);
			// Opens the settings, calls exitBattle and confirms its TipView.
			h.Do ("send UIRoot/TopRight/Setting OnClick");
			((SettingView)Object.FindObjectOfType (typeof(SettingView))).exitBattle ();
			((TipView)Object.FindObjectOfType (typeof(TipView))).SendMessage ("sure");
			Assert.True (h.RunUntil (() => Application.loadedLevelName == "ScreenUserInfo"));
			// The server has cleared the player's battle id and counted one escape.
			Assert.Equal (0, h.Server.World.ByName ["Quitter"].BattleId);
			Assert.Equal (1, h.Server.World.ByName ["Quitter"].EscapeCount);
		}
	}

	// GameGUI.toMainMenu tells the server that the player leaves the battle (5407), and its answer goes back to the lobby.
	[Fact]
	public void ReturningToTheMainMenuLeavesTheBattle ()
	{
		using (Harness h = new Harness ()) {
			Start (h, "Homer", 1001, 2001);
			// GameGUI's toMainMenu is called directly; the server must clear the BattleId.
			h.Do ("send GameGUI toMainMenu");
			Assert.True (h.RunUntil (() => h.Server.World.ByName ["Homer"].BattleId == 0, 5f));
			// The unit stays in the battle's list marked Left, which is why Unit still finds it.
			Assert.True (Unit (h, "Homer").Left);
			Assert.True (h.RunUntil (() => Application.loadedLevelName == "ScreenUserInfo", 5f));
		}
	}

	// The client submits by itself 2 s before a turn's end (GameGUI.AutoSubmit): a turn that all have submitted is played at its end.
	[Fact]
	public void AnOperatePhaseKeepsItsFullTimeWhenAllHaveSubmitted ()
	{
		using (Harness h = new Harness ()) {
			Start (h, "Early", 1001, 2001);
			// PhaseEnd is the server's end of this operate phase, in wall-clock time, like
			// RunUntil's deadline.
			System.DateTime end = h.Server.Battles [Unit (h, "Early").P.BattleId].PhaseEnd;
			Submit (h);
			// Frames being set on the server unit shows the submission arrived.
			Assert.True (h.RunUntil (() => Unit (h, "Early").Frames != null));
			// Until 0.5 s before the phase ends no replay may arrive, even though the only player
			// has submitted; within 5 s after that it must.
			h.RunUntil (() => Game.getGame ().info5106 != null, (float)(end - System.DateTime.Now).TotalSeconds - 0.5f);
			Assert.Null (Game.getGame ().info5106);
			Assert.True (h.RunUntil (() => Game.getGame ().info5106 != null, 5f));
		}
	}

	[Fact]
	public void ATurnTakesAtMostFourKeyFrames ()
	{
		using (Harness h = new Harness ()) {
			Start (h, "Four", 1001, 2001);
			Vector3 start = Ship (h, "Four").transform.position;
			// A 20-step path, yet the client's frame manager keeps only 4 key frames.
			DrawPath (h, start, new Vector3 (0, 0, 2), 20);
			Assert.Equal (4, Game.getGame ().gameGUI.frameMgr.keyFrameCount ());
			// Five frames sent raw; the replay returns 4, so the server also keeps at most four.
			Submit (h, "[{\"keyType\":2},{\"keyType\":2},{\"keyType\":2},{\"keyType\":2},{\"keyType\":2}]");
			Assert.True (h.RunUntil (() => Game.getGame ().info5106 != null));
			Assert.Equal (4, MyKeys ().Count);
		}
	}

	[Fact]
	public void ASkillInCooldownIsNotUsedAgain ()
	{
		using (Harness h = new Harness ()) {
			GameServer.BattleUnit enemy = Start (h, "Cool", 2001, 1001);
			// Torpedo confirmed with Sure and no aim; its button is disabled from then on.
			UseSkill (h, "Torpedo");
			h.Do ("send UIRoot/BottomRight/Sure OnClick");
			Assert.False (SkillButton ("Torpedo").enabled);
			// The same shot, sent twice in one turn.
			string shot = "{\"keyType\":21,\"state\":1,\"x\":" + (int)(enemy.X * 1000) + ",\"y\":" + (int)(enemy.Y * 1000) + "}";
			Submit (h, "[" + shot + "," + shot + "]");
			Assert.True (h.RunUntil (() => Game.getGame ().info5106 != null));
			// The Hp falls by one shot's 400 only, and the second key frame comes back with
			// keyType 2 instead of 21.
			Assert.Equal (enemy.MaxHp - 400, enemy.Hp);
			Assert.Equal (2, ((sProt5106KeyList)MyKeys () [1])._keyType);
		}
	}

	[Fact]
	public void ASkillOutOfStockIsNotUsedAndIsBoughtInBattle ()
	{
		using (Harness h = new Harness ()) {
			// The player is created on the server before Start, and its count of prop 201 is
			// changed by -2.
			h.Server.World.Login ("Broke").AddProp (201, -2);
			Start (h, "Broke", 1002, 2001);
			// With the prop out of stock, the Repair button calls buyTool instead of selecting the
			// skill.
			Assert.Equal ("buyTool", SkillButton ("Repair").functionName);
			// A raw key frame of keyType 9 comes back in the replay as keyType 2.
			Submit (h, "[{\"keyType\":9,\"state\":1,\"x\":0,\"y\":0}]");
			Assert.True (h.RunUntil (() => Game.getGame ().info5106 != null));
			Assert.Equal (2, ((sProt5106KeyList)MyKeys () [0])._keyType);
			Operate (h);
			// Clicking the button and confirming buys the prop in battle; the button goes back to
			// OnSelect and the server holds 3 of prop 201.
			SkillButton ("Repair").SendMessage ("OnClick");
			((TipView)Object.FindObjectOfType (typeof(TipView))).SendMessage ("sure");
			Assert.True (h.RunUntil (() => SkillButton ("Repair").functionName == "OnSelect"));
			Assert.Equal (3, h.Server.World.ByName ["Broke"].PropCount (201));
		}
	}

	[Fact]
	public void ASkillOutOfStockWhoseToolTheStoreLacksInBattleStillGetsItsButton ()
	{
		using (Harness h = new Harness ()) {
			h.Server.World.Login ("Lack").AddProp (201, -2);
			h.Server.World.Find ("shop", "id", 4) ["inBattle"] = 0;	// the repair kits, not sold in battle
			Start (h, "Lack", 1002, 2001);
			// The button still calls buyTool, even though the store row is not sold in battle.
			Assert.True (h.RunUntil (() => SkillButton ("Repair").functionName == "buyTool", 2f));
			SkillButton ("Repair").SendMessage ("OnClick");
			// Clicking it brings up the message box with the title "store not item".
			Assert.True (h.RunUntil (() => Engine.Find (Box) != null, 2f));
			Assert.Equal ("store not item", Engine.Find (Box).GetComponent<WSMessageBox> ()._lbTitle.text);
		}
	}

	[Fact]
	public void AReconnectionRestoresTheBattle ()
	{
		using (Harness h = new Harness ()) {
			GameServer.BattleUnit enemy = Start (h, "Back", 2001, 1001);
			// Torpedo at the bot and flag 3 are both sent in the first turn, so the reconnection
			// has a cooldown, a flag and damage to restore.
			Submit (h, "[{\"keyType\":21,\"state\":1,\"x\":" + (int)(enemy.X * 1000) + ",\"y\":" + (int)(enemy.Y * 1000) + "}]");
			Send ("{\"cmd\":5401,\"flagId\":3,\"x\":1000,\"y\":2000,\"effective\":1}");
			h.Server.OperateTime = 600000;	// the next turn outlasts the reconnection, however slow
			Assert.True (h.RunUntil (() => Game.getGame ().info5106 != null));
			Operate (h);
			Reconnect (h, "Back");
			// After the reconnection the client's cooldown for skill 21 equals the server unit's
			// Cd[21], and the bout counter reads 1.
			Assert.Equal (Unit (h, "Back").Cd [21], Game.getGame ().getTempSkillCDkey (21)._skillCurCDkeyNum);
			Assert.Equal (1, Game.getGame ().info5531._curBout);
			Assert.True (h.RunUntil (() => Engine.Find ("UIRoot/Display/flagGui3") != null));
			// The bot's health bar must come to the server's Hp.
			Assert.True (h.RunUntil (() => Ship (h, "Bot_Back").GetComponent<ShipHealth> ().CurHp == enemy.Hp));
		}
	}

	// Player ids beyond 32 bits: a flag that a reconnection (5531) restores keeps its owner.
	[Fact]
	public void AFlagRestoredByAReconnectionKeepsItsOwnerWithALongId ()
	{
		using (Harness h = new Harness ()) {
			// The world's private nextId is set beyond 32 bits, so the next player created gets a
			// long id.
			typeof(GameServer.World).GetField ("nextId", BindingFlags.Instance | BindingFlags.NonPublic).SetValue (h.Server.World, 5000000001L);
			Start (h, "Far", 1001, 2001);
			Send ("{\"cmd\":5401,\"flagId\":3,\"x\":1000,\"y\":2000,\"effective\":1}");
			h.Server.OperateTime = 600000;
			Assert.True (h.RunUntil (() => Game.getGame ().info5106 != null));
			Operate (h);
			Reconnect (h, "Far");
			Assert.True (h.RunUntil (() => Engine.Find ("UIRoot/Display/flagGui3") != null));
			// The restored flag's label names the player as its owner.
			Assert.Equal ("Far", ((signupCom)Object.FindObjectOfType (typeof(signupCom))).label.text);
		}
	}

	// The connection drops; the box's button goes back to the login, which brings back the battle: its state (5531) and its
	// last replay (5106) restore the turn.
	static void Reconnect (Harness h, string name)
	{
		// Closing the server's side of the connection makes the client raise the disconnection
		// box.
		h.Server.World.ByName [name].Conn.Close ();
		Assert.True (h.RunUntil (() => Engine.Find (Box) != null));
		h.Do ("send " + Box + "/_btn1 OnClick");
		Assert.True (h.RunUntil (() => Application.loadedLevelName == "Login"));
		// The login scene gets 0.2 s before the name is typed.
		h.Do ("wait 0.2");
		h.Do ("type Login/input " + name);
		h.Do ("send Login loginText");
		// Waits up to 60 s for the battle scene, the restored state (info5531) and the operate
		// phase all at once.
		Assert.True (h.RunUntil (() => Application.loadedLevelName == "Combat_Ice" && Game.getGame ().info5531 != null
			&& Game.getGame ().gameState == GameStateType.GAME_STATE_TYPE_OPERATE, 60f));
	}
}

/*
 * Runs match-making end to end. Ann plays through the lobby scene in the harness, while other
 * captains are Client objects that log in over TCP, send one JSON request per line and keep every
 * message the server pushes. A test steps Ann through the mode buttons, queue hall, rooms and
 * confirmation. It drives the clients' side with Mate, Accept and raw requests, and most tests end
 * by checking Game's info5900 for the battle that starts. The harness runs Ann's frames while a
 * client waits, so both sides progress together.
 */
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// Match-making: the single queue, the team, squad and practice rooms, the confirmation, through the player's scenes
// and the server stand-in; a second player is a plain client of the server (JSON lines).
public class MatchTests
{
	const string Views = "UserInfo/motherAnchor/";
	const string Box = "UIRoot/WSMessageBoxPrefab(Clone)";

	// A second player: a plain client of the server stand-in, logged in by name, keeping what the server sends.
	sealed class Client : System.IDisposable
	{
		TcpClient tcp;
		StreamWriter writer;
		/// <summary>
		/// The reader thread fills this list and the test thread reads it, so every access takes
		/// its lock. Nothing is removed, so messages of one cmd are told apart by their order.
		/// </summary>
		List<JsonObject> got = new List<JsonObject> ();
		public long Id;

		public Client (Harness h, string name)
		{
			tcp = new TcpClient ("127.0.0.1", h.Server.Port);
			// UTF8Encoding(false) writes no byte order mark ahead of the first request.
			writer = new StreamWriter (tcp.GetStream (), new UTF8Encoding (false));
			StreamReader reader = new StreamReader (tcp.GetStream (), Encoding.UTF8);
			System.Threading.Thread t = new System.Threading.Thread (() => {
				// Any exception, such as the stream closing when the client is disposed, ends the
				// thread quietly.
				try {
					string line;
					// Each line holds one JSON object; the loop ends when the server closes the
					// connection.
					while ((line = reader.ReadLine ()) != null)
						lock (got)
							got.Add (JsonNode.Parse (line).AsObject ());
				} catch (System.Exception) {
				}
			});
			// A background thread does not keep the test process alive once the tests end.
			t.IsBackground = true;
			t.Start ();
			// The login reply (5500) carries the player id the server gave this name.
			Id = Send (h, new JsonObject { ["cmd"] = 5500, ["username"] = name }) ["playerId"].GetValue<long> ();
		}

		// Sends the request and answers its reply.
		public JsonObject Send (Harness h, JsonObject req)
		{
			int cmd = req ["cmd"].GetValue<int> ();
			// The count is taken before writing, so the reply returned is the first cmd message
			// after those already held, not an earlier push of the same cmd.
			int seen = Count (cmd);
			writer.Write (req.ToJsonString () + "\n");
			writer.Flush ();
			return Next (h, cmd, seen);
		}

		public int Count (int cmd)
		{
			lock (got)
				return got.FindAll (m => m ["cmd"].GetValue<int> () == cmd).Count;
		}

		// The message of that cmd after the first `seen` ones, the player's frames running meanwhile.
		public JsonObject Next (Harness h, int cmd, int seen)
		{
			// Fails, naming the cmd, if RunUntil gives up before one more message of that cmd
			// arrives.
			Assert.True (h.RunUntil (() => Count (cmd) > seen), "no " + cmd);
			lock (got)
				return got.FindAll (m => m ["cmd"].GetValue<int> () == cmd) [seen];
		}

		public void Dispose ()
		{
			tcp.Close ();
		}
	}

	// The test login up to the lobby, its welcome notice dismissed; the server's bots come quickly.
	static Harness Enter (string name, System.Action<GameServer.Server> setup = null)
	{
		Harness h = new Harness ();
		// Both delays are set before the login; tests that need the queue hall to stay open raise
		// BotWait again afterwards.
		h.Server.BotWait = 500;
		h.Server.CombatDelay = 500;
		// setup runs before Ann logs in, so any squads or players it adds are there when the lobby
		// loads.
		if (setup != null)
			setup (h.Server);
		h.LoginToLobby (name);
		Assert.True (h.RunUntil (() => Engine.Find (Box) != null));
		h.Do ("send " + Box + "/_btn1 OnClick");
		Assert.True (h.RunUntil (() => Engine.Find (Box) == null, 2f));
		return h;
	}

	// The lobby's mode button (0: 2v2, 1: 4v4, 2: team, 3: practice, 4: squad), then start.
	static void Mode (Harness h, int button)
	{
		h.Do ("send UserInfo/_chooseButtonController/Mode" + button + " OnClick");
		h.Do ("send UserInfo/_chooseButtonController/_startButton OnClick");
	}

	// The confirmation shows; it confirms by itself, asking nothing.
	static void Confirm (Harness h)
	{
		Assert.True (h.RunUntil (() => Engine.Find (Views + "ConfirmVS(Clone)") != null));
		Assert.Null (Engine.Find (Box));
	}

	[Fact]
	public void SingleQueueShowsTheHallThenBotsFillTheMatchAndTheBattleStarts ()
	{
		using (Harness h = Enter ("Ann")) {
			// 2000 keeps the match from filling before the hall and its count of one warship can
			// be seen.
			h.Server.BotWait = 2000;
			Mode (h, 0);
			Assert.True (h.RunUntil (() => Engine.Find (Views + "QueueHallUI(Clone)") != null));
			Assert.True (h.RunUntil (() => Engine.Find (Views + "QueueHallUI(Clone)/_warCountLabel").GetComponent<UILabel> ().text == "1"));
			Assert.Contains ("Ann[-] (W)", h.Do ("tree"));
			Confirm (h);
			Assert.True (h.RunUntil (() => Game.getGame ().info5900 != null));
			System.Collections.ArrayList subs = Game.getGame ().info5900._submarineList;
			Assert.Equal (2, subs.Count);
			Assert.NotEqual (((sProt5900ShipItem)subs [0])._playerId, ((sProt5900ShipItem)subs [1])._playerId);
			Assert.True (h.Server.World.ByName ["Ann"].BattleId != 0);
		}
	}

	static string Text (string path)
	{
		return Engine.Find (path).GetComponent<UILabel> ().text;
	}

	// The lobby's social view, opened by the room to invite: its first friend invited.
	static void InviteFirstFriend (Harness h, string room)
	{
		// onInvite -1 on the room opens the social view. The wait needs Bob in its list, since
		// Friend added him to Ann's friends.
		h.Do ("send " + room + " onInvite -1");
		Assert.True (h.RunUntil (() => Engine.Find (Views + "SocialView(Clone)") != null && Text (Views + "SocialView(Clone)/listLabel").Contains ("Bob")));
		h.Do ("send " + Views + "SocialView(Clone) select 0");
		h.Do ("send " + Views + "SocialView(Clone) invite");
	}

	static Client Friend (Harness h, string name)
	{
		Client c = new Client (h, name);
		// The World object is locked around the change, serializing it with other code that locks
		// the same object.
		lock (h.Server.World)
			h.Server.World.ByName ["Ann"].Friends.Add (c.Id);
		return c;
	}

	// A captain invited into the room (team 5800, squad 5850) by one already in it: accepts, takes a warship and gets ready.
	static Client Mate (Harness h, Client member, int kind, long roomId, string name)
	{
		Client c = new Client (h, name);
		// For kind 5800 the requests are 5807 invite, 5809 the pushed invitation, 5808 the answer,
		// 5804 the ship and 5806 ready. For 5850 they are 5857, 5859, 5858, 5854 and 5856.
		string id = kind == 5800 ? "teamId" : "squadId";
		member.Send (h, new JsonObject { ["cmd"] = kind + 7, [id] = roomId, ["targetId"] = c.Id });
		// Index 0 is used since this client is new and has had no invitation yet.
		c.Next (h, kind + 9, 0);
		// The answer names the inviting member and the room, with sure 1 to accept.
		c.Send (h, new JsonObject { ["cmd"] = kind + 8, ["playerId"] = member.Id, [id] = roomId, ["sure"] = 1 });
		c.Send (h, new JsonObject { ["cmd"] = kind + 4, [id] = roomId, ["armId"] = 1001 });
		c.Send (h, new JsonObject { ["cmd"] = kind + 6, [id] = roomId });
		return c;
	}

	// The clients in the match found accept it.
	static void Accept (Harness h, params Client[] clients)
	{
		foreach (Client c in clients) {
			// Index 0 is the first 5890 each client got, so each client accepts the first match
			// found.
			c.Next (h, 5890, 0);
			c.Send (h, new JsonObject { ["cmd"] = 5891, ["confirm"] = 1 });
		}
	}

	[Fact]
	public void ChangingShipRequeuesAndCancellingTheQueueClosesTheHall ()
	{
		using (Harness h = Enter ("Ann")) {
			string hall = Views + "QueueHallUI(Clone)";
			// 60000 keeps bots away for the whole test, so the counts reflect Ann alone.
			h.Server.BotWait = 60000;
			Mode (h, 1);
			Assert.True (h.RunUntil (() => Engine.Find (hall) != null && Text (hall + "/_warCountLabel") == "1"));
			// the hall's clock moves in the frames, not on its timer's thread
			string used = Text (hall + "/_useTimeLabel");
			System.Threading.Thread.Sleep (1500);
			Assert.Equal (used, Text (hall + "/_useTimeLabel"));
			Assert.True (h.RunUntil (() => Text (hall + "/_useTimeLabel") != used, 1f));
			h.Do ("send " + hall + "/_shipButton OnClick");
			h.Do ("send " + Views + "ShipChooseView(Clone)/NextButton OnClick");
			h.Do ("send " + Views + "ShipChooseView(Clone)/SureButton OnClick");
			// Choosing the next ship moves Ann from the warship count to the submarine count.
			Assert.True (h.RunUntil (() => Text (hall + "/_subCountLabel") == "1" && Text (hall + "/_warCountLabel") == "0"));
			h.Do ("send " + Views + "QueueHallUI(Clone)/_exitButton OnClick");
			Assert.True (h.RunUntil (() => Engine.Find (Views + "QueueHallUI(Clone)") == null));
			// Starting again after the exit opens a new hall, so the cancel left nothing that
			// blocks a second queue.
			Mode (h, 1);
			Assert.True (h.RunUntil (() => Engine.Find (Views + "QueueHallUI(Clone)") != null));
		}
	}

	[Fact]
	public void TeamRoomTakesAnInvitedPlayerWhoChangesShipIsKickedThenTheFullReadyTeamIsMatched ()
	{
		using (Harness h = Enter ("Ann"))
		using (Client bob = Friend (h, "Bob")) {
			string team = Views + "TeamView(Clone)";
			TeamBattleRoom room = Engine.Find ("UserInfo").GetComponent<TeamBattleRoom> ();
			Mode (h, 2);
			Assert.True (h.RunUntil (() => Engine.Find (team) != null));
			InviteFirstFriend (h, team);
			JsonObject invited = bob.Next (h, 5809, 0);
			Assert.Equal ("Ann", invited ["nickName"].GetValue<string> ());
			// The answer copies playerId and teamId from the invitation and says sure 1.
			bob.Send (h, new JsonObject { ["cmd"] = 5808, ["playerId"] = invited ["playerId"].GetValue<long> (), ["teamId"] = invited ["teamId"].GetValue<int> (), ["sure"] = 1 });
			// 5812 lists the room's players, Ann and Bob.
			Assert.Equal (2, bob.Next (h, 5812, 0) ["playerList"].AsArray ().Count);
			Assert.True (h.RunUntil (() => h.Do ("tree").Contains ("label \"Bob\"")));
			bob.Send (h, new JsonObject { ["cmd"] = 5804, ["teamId"] = room._roomId, ["armId"] = 1001 });
			Assert.True (h.RunUntil (() => room.GetPlayer (bob.Id)._shipId == 1001));
			// Carl is invited by Bob, a member, not by Ann, and comes in with a ship and ready.
			using (Client carl = Mate (h, bob, 5800, room._roomId, "Carl")) {
				// Clicking Bob's entry asks to kick him, and the box's first button confirms. Bob
				// then receives 5811 with his own id.
				h.Do ("send " + team + " onClickContent " + bob.Id);
				Assert.True (h.RunUntil (() => Engine.Find (Box) != null));
				h.Do ("send " + Box + "/_btn1 OnClick");
				Assert.Equal (bob.Id, bob.Next (h, 5811, 0) ["playerId"].GetValue<long> ());
				Assert.True (h.RunUntil (() => room.GetPlayer (bob.Id) == null && !h.Do ("tree").Contains ("label \"Bob\"")));
				// With Bob gone the team is not full and ready, so start stays disabled.
				Assert.False (Engine.Find (team + "/startBtn").collider.enabled);
				using (Client dan = Mate (h, carl, 5800, room._roomId, "Dan"))
				using (Client eve = Mate (h, carl, 5800, room._roomId, "Eve")) {
					// Ann, Carl, Dan and Eve make four, all ready, which enables start; the battle
					// then lists four warships.
					Assert.True (h.RunUntil (() => Engine.Find (team + "/startBtn").collider.enabled));
					h.Do ("send " + team + "/startBtn OnClick");
					Assert.True (h.RunUntil (() => Engine.Find (Views + "QueueHallUI(Clone)") != null));
					Confirm (h);
					// Ann confirms on her own, and the three clients must accept too.
					Accept (h, carl, dan, eve);
					Assert.True (h.RunUntil (() => Game.getGame ().info5900 != null));
					Assert.Equal (4, Game.getGame ().info5900._warShipList.Count);
				}
			}
		}
	}

	[Fact]
	public void PracticeRoomWithAnInvitedSubmarineStartsItsMatch ()
	{
		using (Harness h = Enter ("Ann"))
		using (Client bob = Friend (h, "Bob")) {
			string view = Views + "PractiseView(Clone)";
			PracticeBattleRoom room = Engine.Find ("UserInfo").GetComponent<PracticeBattleRoom> ();
			Mode (h, 3);
			Assert.True (h.RunUntil (() => Engine.Find (view) != null));
			InviteFirstFriend (h, view);
			JsonObject invited = bob.Next (h, 5839, 0);
			// Bob answers 5836 with the invitation's room id, picks ship 2001 with 5833 and gets
			// ready with 5835.
			bob.Send (h, new JsonObject { ["cmd"] = 5836, ["playerId"] = invited ["playerId"].GetValue<long> (), ["roomId"] = invited ["roomId"].GetValue<int> (), ["sure"] = 1 });
			bob.Send (h, new JsonObject { ["cmd"] = 5833, ["armId"] = 2001 });
			bob.Send (h, new JsonObject { ["cmd"] = 5835, ["teamId"] = room._roomId });
			Assert.True (h.RunUntil (() => room.GetPlayer (bob.Id) != null && room.GetPlayer (bob.Id)._isReady == 1));
			Assert.Equal (Localization.instance.Get ("PractiseWar_Start"), Text (view + "/startBtn/startLabel"));
			h.Do ("send " + view + "/startBtn OnClick");
			// Bob accepts before Ann's confirmation is checked; Ann needs no step of her own.
			Accept (h, bob);
			Confirm (h);
			Assert.True (h.RunUntil (() => Game.getGame ().info5900 != null));
			// Bob's 5900 and Ann's info5900 carry the same battle id, so both are in one battle.
			Assert.Equal (bob.Next (h, 5900, 0) ["battleId"].GetValue<long> (), Game.getGame ().info5900._battleId);
			Assert.Single (Game.getGame ().info5900._submarineList);
		}
	}

	[Fact]
	public void ASquadMemberJoinsTheLeadersRoomByInvitationGetsReadyAndTheSquadIsMatchedAgainstBots ()
	{
		using (Harness h = Enter ("Ann", delegate(GameServer.Server server) {
			// The squad is made on the server before Ann logs in. Bob comes first, so LeaderId is
			// his id; Ann, Carl and Dan are members, and the squad's id is 7.
			GameServer.Squad squad = new GameServer.Squad { Id = 7, Name = "Wolves" };
			foreach (string name in new string[] { "Bob", "Ann", "Carl", "Dan" })
				squad.Members.Add (server.World.Login (name).Id);
			squad.LeaderId = squad.Members [0];
			server.Squads.Add (squad);
		}))
		using (Client bob = new Client (h, "Bob")) {
			const string pop = "Notification/notifyViewContainer/NotifyView(Clone)";
			string team = Views + "TeamView(Clone)";
			// Bob picks a ship with 5852, then invites Ann by her player id with 5857.
			bob.Send (h, new JsonObject { ["cmd"] = 5852, ["armId"] = 1001 });
			bob.Send (h, new JsonObject { ["cmd"] = 5857, ["targetId"] = Game.getGame ().playid });
			Assert.True (h.RunUntil (() => Engine.Find (pop) != null));
			Assert.StartsWith ("Bob invite you to join his squad battle.", Text (pop + "/tipLabel"));
			h.Do ("send " + pop + " ok");
			Assert.True (h.RunUntil (() => Engine.Find (team) != null));
			SquadBattleRoom room = Engine.Find ("UserInfo").GetComponent<SquadBattleRoom> ();
			Assert.Equal (bob.Id, room._leaderId);
			// Carl and Dan come in through Bob with squad id 7, each with a ship and ready.
			using (Client carl = Mate (h, bob, 5850, 7, "Carl"))
			using (Client dan = Mate (h, bob, 5850, 7, "Dan")) {
				// Ann clicking her own entry opens the ship choice, and Sure takes the ship shown,
				// expected to be 1001.
				h.Do ("send " + team + " onClickContent " + Game.getGame ().playid);
				h.Do ("send " + Views + "ShipChooseView(Clone)/SureButton OnClick");
				Assert.True (h.RunUntil (() => room.MyBattlePlayer ()._shipId == 1001 && Engine.Find (team + "/startBtn").collider.enabled));
				h.Do ("send " + team + "/startBtn OnClick");
				Assert.True (h.RunUntil (() => room.MyBattlePlayer ()._isReady == 1));
				// Bob sends 5856 once Ann is ready, and the matching wait view then shows four
				// warships waiting.
				bob.Send (h, new JsonObject { ["cmd"] = 5856 });
				Assert.True (h.RunUntil (() => Engine.Find (Views + "MatchingWaitUI(Clone)") != null && Game.getGame ().info5899 != null));
				Assert.Equal ("4", Text (Views + "MatchingWaitUI(Clone)/_warWaitNum"));
				Confirm (h);
				Accept (h, bob, carl, dan);
				Assert.True (h.RunUntil (() => Game.getGame ().info5900 != null));
				Assert.Equal (4, Game.getGame ().info5900._submarineList.Count);
			}
		}
	}

	[Fact]
	public void OnlyTheLeaderKicksAndAMemberGetsReadyOnlyWithAShip ()
	{
		// No lobby scene is used; both captains are plain clients.
		using (Harness h = new Harness ())
		using (Client ann = new Client (h, "Ann"))
		using (Client bob = new Client (h, "Bob")) {
			// 5802 with a ship makes Ann's team and returns its id.
			int teamId = ann.Send (h, new JsonObject { ["cmd"] = 5802, ["armId"] = 1001 }) ["teamId"].GetValue<int> ();
			ann.Send (h, new JsonObject { ["cmd"] = 5807, ["teamId"] = teamId, ["targetId"] = bob.Id });
			bob.Next (h, 5809, 0);
			bob.Send (h, new JsonObject { ["cmd"] = 5808, ["playerId"] = ann.Id, ["teamId"] = teamId, ["sure"] = 1 });
			// Bob, a member, cannot kick Ann (-1). He cannot get ready without a ship either, nor
			// can Ann as leader get ready.
			Assert.Equal (-1, bob.Send (h, new JsonObject { ["cmd"] = 5811, ["teamId"] = teamId, ["targetId"] = ann.Id }) ["codeState"].GetValue<int> ());
			Assert.Equal (-1, bob.Send (h, new JsonObject { ["cmd"] = 5806, ["teamId"] = teamId }) ["codeState"].GetValue<int> ());
			Assert.Equal (-1, ann.Send (h, new JsonObject { ["cmd"] = 5806, ["teamId"] = teamId }) ["codeState"].GetValue<int> ());
			bob.Send (h, new JsonObject { ["cmd"] = 5804, ["teamId"] = teamId, ["armId"] = 1001 });
			JsonObject ready = bob.Send (h, new JsonObject { ["cmd"] = 5806, ["teamId"] = teamId });
			Assert.Equal (1, ready ["prepare"].GetValue<int> ());
			// This is Ann's second 5806. Index 0 was the reply to her own refused ready and index
			// 1 is the push of Bob's, where playerList[1] is Bob with prepare 1.
			Assert.Equal (1, ann.Next (h, 5806, 1) ["playerList"].AsArray () [1] ["prepare"].GetValue<int> ());
			Assert.Equal (1, ann.Send (h, new JsonObject { ["cmd"] = 5811, ["teamId"] = teamId, ["targetId"] = bob.Id }) ["codeState"].GetValue<int> ());
			// Index 1 is used because Bob's first 5811 was the reply to his own refused kick.
			Assert.Equal (bob.Id, bob.Next (h, 5811, 1) ["playerId"].GetValue<long> ());
		}
	}

	[Fact]
	public void TheMatchIsConfirmedAtOnceAndAnotherCaptainsRefusalSendsItBackToTheQueue ()
	{
		using (Harness h = Enter ("Ann"))
		using (Client bob = new Client (h, "Bob")) {
			h.Server.BotWait = 2000;
			Mode (h, 0);
			Assert.True (h.RunUntil (() => Engine.Find (Views + "QueueHallUI(Clone)") != null));
			// Bob joins the queue with a 5800 of type 22 and ship 2001, to be matched with Ann.
			bob.Send (h, new JsonObject { ["cmd"] = 5800, ["type"] = 22, ["armId"] = 2001 });
			Confirm (h);
			JsonObject states;
			// Reads Bob's 5891 messages in order until one lists Ann's state as 1, so Bob refuses
			// only after Ann has confirmed.
			int seen = 0;
			do
				states = bob.Next (h, 5891, seen++);
			while (!states.ToJsonString ().Contains ("{\"playerId\":" + Game.getGame ().playid + ",\"state\":1}"));
			bob.Send (h, new JsonObject { ["cmd"] = 5891, ["confirm"] = 0 });
			Assert.True (h.RunUntil (() => Engine.Find (Views + "ConfirmVS(Clone)") == null));
			// The 5892 result sends Ann back to the pool, and her queue hall stays open.
			Assert.Equal (Prot5892Result.BackToPool, Game.getGame ().info5892._result);
			Assert.NotNull (Engine.Find (Views + "QueueHallUI(Clone)"));
		}
	}
}

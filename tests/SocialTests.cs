/*
 * Checks chat, voice messages, rank lists, notifications and squads from two sides at once. Ann
 * acts through the lobby scene, while Peer objects log other captains in over TCP and send JSON
 * lines. Peer.Wait takes the first message of a cmd not yet taken, so repeated waits read that
 * cmd's messages in arrival order. Box reads and dismisses one message box per call, so a test
 * that expects a prompt and then a result calls it twice. Some tests also build battles, squads or
 * blacklists on the harness's server and check its records.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// Chat, voice, rank lists, notifications and squads: the player in the lobby, and a second player as a plain client of the server stand-in.
public class SocialTests
{
	const string Chat = "UserInfo/motherAnchor/ChatView(Clone)";

	// The other player: logged in on its own connection; it keeps what the server sends it.
	sealed class Peer : IDisposable
	{
		public readonly long Id;
		readonly TcpClient client;
		readonly StreamWriter writer;
		/// <summary>
		/// The reader thread fills this list, and Wait removes what it returns, so each message is
		/// taken at most once.
		/// </summary>
		readonly List<JsonObject> got = new List<JsonObject> ();

		public Peer (Harness h, string name)
		{
			client = new TcpClient ("127.0.0.1", h.Server.Port);
			writer = new StreamWriter (client.GetStream (), new UTF8Encoding (false));
			StreamReader reader = new StreamReader (client.GetStream (), Encoding.UTF8);
			// Reads one JSON object per line until the connection closes. An exception, such as
			// from the stream closed by Dispose, ends the thread quietly.
			new System.Threading.Thread (() => {
				try {
					string line;
					while ((line = reader.ReadLine ()) != null)
						lock (got)
							got.Add (JsonNode.Parse (line).AsObject ());
				} catch (Exception) {
				}
			}) { IsBackground = true }.Start ();
			Send (new JsonObject { ["cmd"] = 5500, ["username"] = name });
			// Wait consumes the login reply, so later waits for 5500 see only later messages.
			Id = (long)Wait (h, 5500) ["playerId"];
		}

		public void Send (JsonObject msg)
		{
			// A request is written without waiting; callers use Wait for any reply.
			writer.Write (msg.ToJsonString () + "\n");
			writer.Flush ();
		}

		// The first message of that cmd not taken yet, running the player's frames meanwhile.
		public JsonObject Wait (Harness h, int cmd)
		{
			JsonObject found = null;
			// Each pass holds the lock while scanning. Removing the match and returning at once
			// keeps the foreach from going on over the changed list.
			h.RunUntil (() => {
				lock (got)
					foreach (JsonObject m in got)
						if ((int)m ["cmd"] == cmd) {
							got.Remove (m);
							found = m;
							return true;
						}
				return false;
			}, 5f);
			// found stays null if five seconds pass with no match, which fails the test here.
			Assert.NotNull (found);
			return found;
		}

		public void Dispose ()
		{
			client.Close ();
		}
	}

	static Harness Lobby (string name)
	{
		Harness h = new Harness ();
		h.LoginToLobby (name);
		// Besides the chat view, the welcome box must show, and Box dismisses it, so each test
		// starts with no box open.
		Assert.True (h.RunUntil (() => Engine.Find (Chat) != null));
		Assert.StartsWith ("Welcome", Box (h));
		return h;
	}

	// The text of the message box that shows, after pressing its first button.
	static string Box (Harness h)
	{
		const string box = "UIRoot/WSMessageBoxPrefab(Clone)";
		// Waits for a box to appear, so a call also covers messages that arrive some frames after
		// the action.
		Assert.True (h.RunUntil (() => Engine.Find (box) != null));
		string text = Engine.Find (box + "/_lbMsg").GetComponent<UILabel> ().text;
		h.Do ("send " + box + "/_btn1 OnClick");
		// The box must be gone before returning, so the next call does not read the same box.
		Assert.True (h.RunUntil (() => Engine.Find (box) == null, 2f));
		return text;
	}

	[Fact]
	public void WorldMessagesReachTheOtherPlayerBothWaysAndPrivateOnesTheOneNamed ()
	{
		using (Harness h = Lobby ("Ann"))
		using (Peer bob = new Peer (h, "Bob")) {
			bob.Send (new JsonObject { ["cmd"] = 5400, ["channelId"] = 4, ["messageType"] = 0, ["battleId"] = 0, ["message"] = "Ahoy from Bob" });
			Assert.Equal ("Ahoy from Bob", (string)bob.Wait (h, 5400) ["message"]);	// its own copy
			Assert.True (h.RunUntil (() => h.Do ("tree").Contains ("Ahoy from Bob")));
			h.Do ("type " + Chat + "/chatInput Ahoy from Ann");
			h.Do ("send " + Chat + " sendChat");
			// Bob's next 5400 is Ann's message, as his own copy was already taken.
			Assert.Equal ("Ahoy from Ann", (string)bob.Wait (h, 5400) ["message"]);
			Assert.True (h.RunUntil (() => h.Do ("tree").Contains ("Ahoy from Ann")));
			// the private channel's name prompt, cancelled and left empty, goes back to the world channel
			foreach (string leave in new string[] { "cancel", "sure" }) {
				h.Do ("send " + Chat + " OnSelectChannel 0");
				h.Do ("send UserInfo/motherAnchor/TipViewInput(Clone) " + leave);
				Assert.True (h.RunUntil (() => Engine.Find ("UserInfo/motherAnchor/TipViewInput(Clone)") == null, 2f));
				Assert.Equal (Localization.instance.Get ("Chat_World"), Engine.Find (Chat + "/channelLabel").GetComponent<UILabel> ().text);
			}
			// a private message to a name typed in the TipViewInput
			h.Do ("send " + Chat + " OnSelectChannel 0");
			h.Do ("type UserInfo/motherAnchor/TipViewInput(Clone)/input Bob");
			h.Do ("send UserInfo/motherAnchor/TipViewInput(Clone) sure");
			h.Do ("type " + Chat + "/chatInput Just you, Bob");
			h.Do ("send " + Chat + " sendChat");
			JsonObject whisper = bob.Wait (h, 5400);
			// The whisper arrives on channel 1, the same channel Bob answers on with Ann's id as
			// the target.
			Assert.Equal (1, (int)whisper ["channelId"]);
			Assert.Equal ("Just you, Bob", (string)whisper ["message"]);
			bob.Send (new JsonObject { ["cmd"] = 5400, ["channelId"] = 1, ["targetId"] = Game.getGame ().playid, ["messageType"] = 0, ["message"] = "Got it" });
			Assert.True (h.RunUntil (() => h.Do ("tree").Contains ("Got it")));
			Assert.Equal (1, Game.getGame ().ChatList.FindAll (c => c._message == "Just you, Bob").Count);
			// the private channel picked again and its prompt cancelled: back to the world channel, not to the prompt
			h.Do ("send " + Chat + " OnSelectChannel 0");
			h.Do ("send UserInfo/motherAnchor/TipViewInput(Clone) cancel");
			Assert.True (h.RunUntil (() => Engine.Find ("UserInfo/motherAnchor/TipViewInput(Clone)") == null, 2f));
			Assert.Equal (Localization.instance.Get ("Chat_World"), Engine.Find (Chat + "/channelLabel").GetComponent<UILabel> ().text);
		}
	}

	/// <summary>
	/// Creates a named child of root carrying a T component, so the test can hand VoiceBubble each
	/// part it uses.
	/// </summary>
	static T Part<T> (GameObject root, string name) where T : Component
	{
		GameObject g = new GameObject (name);
		g.transform.parent = root.transform;
		return g.AddComponent<T> ();
	}

	static ChatCell VoiceCell (string who)
	{
		// Finds the first chat cell whose text contains who and whose voice animation is shown, so
		// text-only messages are skipped.
		foreach (OWTableViewCell c in Engine.Find (Chat).GetComponent<ChatView> ().chatTable.getCells ())
			if (((ChatCell)c).contentLabel.text.Contains (who) && ((ChatCell)c).voiceAni.gameObject.activeSelf)
				return (ChatCell)c;
		return null;
	}

	[Fact]
	public void ARecordedVoiceMessageIsUploadedSentToTheTeamAndPlayedBack ()
	{
		using (Harness h = Lobby ("Ann"))
		using (Peer bob = new Peer (h, "Bob")) {
			// both in one battle, on one side; the battle's voice bubble
			h.Server.World.ByName ["Ann"].BattleId = h.Server.World.ByName ["Bob"].BattleId = 1;
			Game.getGame ().info5900 = new sProt5900 { _battleId = 1 };
			GameObject v = new GameObject ("Voice");
			VoiceBubble vb = v.AddComponent<VoiceBubble> ();
			vb._btRecord = Part<UISprite> (v, "_btRecord").gameObject;
			vb._recordProgress = Part<Transform> (v, "_recordProgress");
			vb._lbCount = Part<UILabel> (v, "_lbCount");
			vb._lbName = Part<UILabel> (v, "_lbName");
			vb._bubble = Part<UISprite> (v, "_bubble").gameObject.AddComponent<UIImageButton> ();
			vb._speakerIcon = Part<UISprite> (v, "_speakerIcon");
			// Runs frames for 0.1 seconds so the new bubble is set up before messages are sent to
			// it.
			h.RunUntil (() => false, 0.1f);
			h.Do ("send Voice OnPressRecord");
			h.Do ("wait 2");
			h.Do ("send Voice OnReleaseRecord");
			JsonObject voice = bob.Wait (h, 5409);
			Assert.Equal ("Ann", (string)voice ["nickName"]);
			// len is the recorded length as text: 2 after the two-second wait.
			Assert.Equal ("2", (string)voice ["len"]);
			// The voice field is the address the clip was uploaded to; its bytes are fetched and
			// decompressed.
			byte[] clip = CompressionHelper.DeCompress (new System.Net.Http.HttpClient ().GetByteArrayAsync ((string)voice ["voice"]).Result);
			// The length must fall between 44 plus 1.9 times SAMPLE_RATE and 44 plus 2.2 times
			// SAMPLE_RATE, a window around the two seconds recorded.
			Assert.InRange (clip.Length, 44 + AudioTool.SAMPLE_RATE * 1.9, 44 + AudioTool.SAMPLE_RATE * 2.2);
			// Bob sends it back: Ann's bubble shows it, plays it (auto-play is on) and hides when it has played
			PlayerPrefs.SetInt ("BFVOICE_AUTOPLAY", 1);
			// DeepClone is needed because a JsonNode can belong to only one parent, and
			// voice["voice"] is still part of the received object.
			bob.Send (new JsonObject { ["cmd"] = 5409, ["battleId"] = 1, ["channelId"] = 12, ["messageType"] = 1, ["len"] = "2", ["voice"] = voice ["voice"].DeepClone () });
			Assert.True (h.RunUntil (() => vb._lbName.text == "Bob" && vb._bubble.normalSprite == "bf_voice_playing"));
			// The name fades to alpha 0 within four seconds, after the two-second clip has played.
			Assert.True (h.RunUntil (() => vb._lbName.alpha == 0f, 4f));
			// the chat lists it too; its play button downloads and plays it
			ChatCell cell = null;
			Assert.True (h.RunUntil (() => (cell = VoiceCell ("[Bob]")) != null));
			cell.voiceAni.gameObject.SendMessage ("OnClick");
			// The button is disabled at once while its clip downloads and plays, and enabled again
			// within four seconds.
			Assert.False (cell.voiceAni.ubm.enabled);
			Assert.True (h.RunUntil (() => cell.voiceAni.ubm.enabled, 4f));
			// the bubble tapped while the message still downloads: it is dropped, and nothing plays it later
			bob.Send (new JsonObject { ["cmd"] = 5409, ["battleId"] = 1, ["channelId"] = 12, ["messageType"] = 1, ["len"] = "2", ["voice"] = voice ["voice"].DeepClone () });
			Assert.True (h.RunUntil (() => vb._lbName.alpha == 1f && vb._bubble.normalSprite == "bf_voice_playing"));
			h.Do ("send Voice OnBubbleClick");
			h.Do ("wait 1");
			// A dropped download that still played later would leave Finish pending on the player;
			// one second after the tap there is none.
			Assert.False (Engine.Find ("AudioTool").GetComponent<AudioTool.Player> ().IsInvoking ("Finish"));
		}
	}

	const string Rank = "UserInfo/motherAnchor/RankView(Clone)";

	// Twenty captains with 1..20 warship wins of 20 battles, Ann in the lobby with the warship rank list open.
	static Harness RankList (out RankView view)
	{
		// Captains Cap01 to Cap20 each have 20 battles, and CapNN wins NN of them, so Cap20 ranks
		// first.
		Harness h = Lobby ("Ann");
		for (int i = 1; i <= 20; i++) {
			GameServer.Player p = h.Server.World.Login ("Cap" + i.ToString ("00"));
			p.DestroyerBattleCount = 20;
			p.DestroyerWinCount = i;
		}
		h.Do ("send UserInfo/_leftPopupButtonController/Rank OnClick");
		Assert.True (h.RunUntil (() => Engine.Find (Rank) != null));
		view = Engine.Find (Rank).GetComponent<RankView> ();
		// An out parameter cannot be used inside a lambda, so the wait reads a local copy.
		RankView v = view;
		// Pages of 15 split the 20 captains into 2, so the first page reads 1/2.
		Assert.True (h.RunUntil (() => v.pageLabel.text.EndsWith (":1/2")));
		return h;
	}

	internal static List<string> Names (RankView view)
	{
		List<string> names = new List<string> ();
		foreach (OWTableViewCell c in view.rankTable.getCells ())
			names.Add (((RankCell)c).nameLabel.text);
		return names;
	}

	void Search (Harness h, string how, string text)
	{
		h.Do ("send " + Rank + " " + how);
		h.Do ("type UserInfo/motherAnchor/TipViewInput(Clone)/input " + text);
		h.Do ("send UserInfo/motherAnchor/TipViewInput(Clone) sure");
	}

	[Fact]
	public void RankListsPageAndFindAPlayerByRankAndByName ()
	{
		RankView view;
		using (Harness h = RankList (out view)) {
			// Rank r belongs to the captain with 21 - r wins.
			Assert.Equal (15, Names (view).Count);
			Assert.Equal ("Cap20", Names (view) [0]);
			h.Do ("send " + Rank + " nextPage");
			Assert.True (h.RunUntil (() => view.pageLabel.text.EndsWith (":2/2")));
			Assert.Equal (new List<string> { "Cap05", "Cap04", "Cap03", "Cap02", "Cap01" }, Names (view));
			h.Do ("send " + Rank + " lastPage");
			Assert.True (h.RunUntil (() => view.pageLabel.text.EndsWith (":1/2")));
			// Rank 18 is on page 2, which holds ranks 16 to 20, at index 2. Since 21 - 18 = 3,
			// that is Cap03, highlighted by chooseBg.
			Search (h, "searchRank", "18");
			Assert.True (h.RunUntil (() => view.pageLabel.text.EndsWith (":2/2")));
			RankCell found = (RankCell)view.rankTable.getCells () [2];
			Assert.Equal ("Cap03", found.nameLabel.text);
			Assert.True (found.chooseBg.activeSelf);
			// The search is expected to ignore case: cap19 finds Cap19, which follows Cap20 on the
			// single page.
			Search (h, "searchName", "cap19");	// by name the client asks pages of 20
			Assert.True (h.RunUntil (() => view.pageLabel.text.EndsWith (":1/1")));
			Assert.Equal ("Cap19", Names (view) [1]);
			h.Do ("send " + Rank + " chooseRankType 3");
			// Rank type 3 leaves the list empty, so the empty label shows.
			Assert.True (h.RunUntil (() => view.emptyLabel.gameObject.active));
		}
	}

	[Fact]
	public void ARankSearchWithNoHitIsRefusedAndKeepsThePage ()
	{
		RankView view;
		using (Harness h = RankList (out view)) {
			Search (h, "searchName", "Nobody");
			Assert.True (h.RunUntil (() => h.Do ("tree").Contains ("No one named Nobody is in this list.")));
			// Only 20 ranks exist, so rank 21 has no holder, and the page and order stay as they
			// were before the searches.
			Search (h, "searchRank", "21");
			Assert.True (h.RunUntil (() => h.Do ("tree").Contains ("No one holds rank 21 in this list.")));
			Assert.EndsWith (":1/2", view.pageLabel.text);
			Assert.Equal ("Cap20", Names (view) [0]);
		}
	}

	const string Squad = "UserInfo/motherAnchor/SquadView(Clone)";
	const string Input = "UserInfo/motherAnchor/TipViewInput(Clone)";

	static string SquadLabel ()
	{
		return Engine.Find ("UserInfo/_playerInfor/_suqadName").GetComponent<UILabel> ().text;
	}

	static string Members ()
	{
		return Engine.Find (Squad + "/_playerNum").GetComponent<UILabel> ().text;
	}

	[Fact]
	public void ASquadIsCreatedViewedJoinedByInvitationAndLeft ()
	{
		using (Harness h = Lobby ("Ann"))
		using (Peer bob = new Peer (h, "Bob")) {
			h.Do ("send UserInfo/_leftPopupButtonController/Squad OnClick");
			h.Do ("type " + Input + "/input Sea Dogs");
			// Sea Dogs has a space, so creation is refused with the input error and no squad
			// exists on the server.
			h.Do ("send " + Input + " sure");
			Assert.Equal (Localization.instance.Get ("Squad_Create_Input_Error"), Box (h));
			Assert.Empty (h.Server.Squads);
			h.Do ("send UserInfo/_leftPopupButtonController/Squad OnClick");
			h.Do ("type " + Input + "/input Sea_Dogs");
			h.Do ("send " + Input + " sure");
			Assert.Equal (Localization.instance.Get ("Squad_Create_Success_Message"), Box (h));
			Assert.True (h.RunUntil (() => SquadLabel () == "Sea_Dogs"));
			h.Do ("send UserInfo/_leftPopupButtonController/Squad OnClick");
			Assert.True (h.RunUntil (() => Engine.Find (Squad) != null));
			// A new squad shows its creator alone, 1 of 6.
			Assert.Contains ("1/6", Members ());
			h.Do ("type " + Squad + "/_input Bob");
			h.Do ("send " + Squad + " OnClickInvitation");
			JsonObject invite = bob.Wait (h, 6206);
			Assert.Equal ("Sea_Dogs", (string)invite ["squadName"]);
			Assert.Equal (Localization.instance.Get ("Squad_View_Invitation_Message"), Box (h));
			// Bob's head image is set on the server before he accepts, and it is expected back as
			// the icon of his squad entry.
			h.Server.World.ByName ["Bob"].Gravatar = 3;
			// The answer copies leaderId and squadId from the invitation into playerId and roomId,
			// with sure 1.
			bob.Send (new JsonObject { ["cmd"] = 6207, ["playerId"] = invite ["leaderId"].DeepClone (), ["roomId"] = invite ["squadId"].DeepClone (), ["sure"] = 1 });
			Assert.Equal ((int)invite ["squadId"], (int)bob.Wait (h, 6207) ["squadId"]);
			Assert.True (h.RunUntil (() => Members ().Contains ("2/6")));
			Assert.Equal (3, Game.getGame ()._wsSquadInfo._squadPlayerList.Find (p => p._playId == bob.Id)._icon);	// the joined member's head image
			// a member's chat button opens a private chat with it
			h.Do ("send " + Squad + "/_but_tab_r OnClick");
			foreach (SquadViewPlayerInfoCell c in Engine.Find (Squad).GetComponentsInChildren<SquadViewPlayerInfoCell> ())
				if (c._label0.text == "Bob")
					c._butChat.SendMessage ("OnClick");
			h.Do ("type " + Chat + "/chatInput Welcome aboard");
			h.Do ("send " + Chat + " sendChat");
			JsonObject whisper = bob.Wait (h, 5400);
			Assert.Equal (1, (int)whisper ["channelId"]);
			Assert.Equal ("Welcome aboard", (string)whisper ["message"]);
			// 6210 from Bob leaves the squad; the count falls back to 1/6 and the server keeps one
			// member.
			bob.Send (new JsonObject { ["cmd"] = 6210 });
			Assert.True (h.RunUntil (() => Members ().Contains ("1/6")));
			Assert.Single (h.Server.Squads [0].Members);
			// invited again, then removed by the leader; the squad disbanded, and the disbanding cancelled
			h.Do ("send " + Squad + " OnClickInvitation");
			// Box takes the invitation message this time without checking it.
			Box (h);
			invite = bob.Wait (h, 6206);
			bob.Send (new JsonObject { ["cmd"] = 6207, ["playerId"] = invite ["leaderId"].DeepClone (), ["roomId"] = invite ["squadId"].DeepClone (), ["sure"] = 1 });
			Assert.True (h.RunUntil (() => Members ().Contains ("2/6")));
			foreach (SquadViewPlayerInfoCell c in Engine.Find (Squad).GetComponentsInChildren<SquadViewPlayerInfoCell> ())
				if (c._label0.text == "Bob")
					c._butDelete.SendMessage ("OnClick");
			// The first Box call reads the kick prompt and confirms it. Bob then gets 6209 with
			// his own id, and the second call shows the result.
			Assert.Equal (string.Format (Localization.instance.Get ("Squad_View_KickOutPlayer_Prompt"), "Bob"), Box (h));
			Assert.Equal (bob.Id, (long)bob.Wait (h, 6209) ["playerId"]);
			Assert.Equal (Localization.instance.Get ("Squad_View_KickOutPlayer_message"), Box (h));
			h.Do ("send " + Squad + " OnClickDisbanding");
			// Disbanding also shows a prompt, confirmed by Box, and then its result; the server
			// marks the squad as disbanding rather than removing it.
			Assert.Equal (Localization.instance.Get ("Squad_View_Disbanding_Prompt"), Box (h));
			Assert.Equal (Localization.instance.Get ("Squad_View_Disbanding_Message"), Box (h));
			Assert.True (h.Server.Squads [0].Disbanding);
			h.Do ("send UserInfo/_leftPopupButtonController/Squad OnClick");
			Box (h);	// cancel the disbanding?
			Assert.Equal (Localization.instance.Get ("Squad_View_CancelDisbanding_Message"), Box (h));
			Assert.False (h.Server.Squads [0].Disbanding);
		}
	}

	[Fact]
	public void TeamAndSquadInvitationsShowInTheNotificationsAndASquadOneIsAccepted ()
	{
		using (Harness h = Lobby ("Ann"))
		using (Peer bob = new Peer (h, "Bob")) {
			const string pop = "Notification/notifyViewContainer/NotifyView(Clone)";
			// a squad invitation
			bob.Send (new JsonObject { ["cmd"] = 6200, ["squadName"] = "Wolf_Pack" });
			bob.Send (new JsonObject { ["cmd"] = 6205, ["nickName"] = "Ann" });
			Assert.True (h.RunUntil (() => Engine.Find (pop) != null));
			Assert.Contains ("join his squad Wolf_Pack", Engine.Find (pop + "/tipLabel").GetComponent<UILabel> ().text);
			h.Do ("send " + pop + " ok");
			Assert.Equal ("You joined the squad Wolf_Pack.", Box (h));
			Assert.True (h.RunUntil (() => SquadLabel () == "Wolf_Pack"));
			// Bob, who made the squad, is told of the join by a 6211 that carries Ann's name.
			Assert.Equal ("Ann", (string)bob.Wait (h, 6211) ["nickName"]);
			// and left
			h.Do ("send UserInfo/_leftPopupButtonController/Squad OnClick");
			Assert.True (h.RunUntil (() => Engine.Find (Squad) != null));
			// For a member, OnClickDisbanding leaves the squad. Bob then gets 6209 with Ann's id,
			// and her squad label shows --.
			h.Do ("send " + Squad + " OnClickDisbanding");
			Assert.Equal (Localization.instance.Get ("Squad_View_ExitSquad_Prompt"), Box (h));
			Assert.Equal (Localization.instance.Get ("Squad_View_ExitSquad_Success_Prompt"), Box (h));
			Assert.Equal (Game.getGame ().playid, (long)bob.Wait (h, 6209) ["playerId"]);
			Assert.True (h.RunUntil (() => SquadLabel () == "--"));
			// a team invitation as match-making pushes it, refused (5808 with sure 0)
			h.Server.World.ByName ["Ann"].Conn.Send (new JsonObject { ["cmd"] = 5809, ["codeState"] = 1, ["playerId"] = bob.Id, ["nickName"] = "Bob", ["time"] = "12:00", ["teamId"] = 3, ["mapId"] = 1 });
			Assert.True (h.RunUntil (() => Engine.Find (pop) != null));
			Assert.StartsWith ("Bob invite you to join his team.", Engine.Find (pop + "/tipLabel").GetComponent<UILabel> ().text);
			Assert.Contains ("Bob invite you to join his team.", h.Do ("tree"));
			h.Do ("send " + pop + " cancel");
			Assert.True (h.RunUntil (() => Engine.Find (pop) == null));
		}
	}

	[Fact]
	public void MessagesReachOnlyTheirChannelsPlayersAndTheChatTabsShowOnlyTheirChannels ()
	{
		using (Harness h = Lobby ("Ann"))
		using (Peer bob = new Peer (h, "Bob"))
		using (Peer cid = new Peer (h, "Cid"))
		using (Peer dan = new Peer (h, "Dan")) {
			GameServer.World w = h.Server.World;
			// Battle 9 holds Bob and Dan on camp 0 and Cid on camp 1; Cid also blocks Bob.
			GameServer.Battle b = new GameServer.Battle { Id = 9 };
			foreach (string n in new string[] { "Bob", "Cid", "Dan" }) {
				w.ByName [n].BattleId = 9;
				b.Units.Add (new GameServer.BattleUnit { P = w.ByName [n], Camp = n == "Cid" ? 1 : 0 });
			}
			h.Server.Battles [9] = b;
			w.ByName ["Cid"].Blacks.Add (bob.Id);
			// Channel 2 from Bob reaches his camp, Bob and Dan. Channel 3 from Dan reaches all
			// three in the battle, and channel 14 reaches all four logged in, Ann included.
			// Channel 4 from Bob reaches three, leaving out Cid.
			Assert.Equal (new string[] { "Bob", "Dan" }, h.Server.ChannelMembers (w.ByName ["Bob"], 2).ConvertAll (p => p.NickName).ToArray ());
			Assert.Equal (new string[] { "Bob", "Cid", "Dan" }, h.Server.ChannelMembers (w.ByName ["Dan"], 3).ConvertAll (p => p.NickName).ToArray ());
			Assert.Equal (4, h.Server.ChannelMembers (w.ByName ["Dan"], 14).Count);
			Assert.Equal (3, h.Server.ChannelMembers (w.ByName ["Bob"], 4).Count);	// not to Cid, who blocks Bob
			bob.Send (new JsonObject { ["cmd"] = 5400, ["channelId"] = 2, ["messageType"] = 0, ["battleId"] = 9, ["message"] = "Team only" });
			Assert.Equal ("Team only", (string)dan.Wait (h, 5400) ["message"]);
			// the lobby's chat tabs: 0 all, 1 team, 2 private, 3 system
			foreach (int channel in new int[] { 4, 2, 1, 0, 12 })
				Game.getGame ().AddChat (new sProt5400 { _channelId = channel, _playerNickName = "X", _message = "on " + channel });
			ChatView chat = Engine.Find (Chat).GetComponent<ChatView> ();
			string[] shown = { "on 4|on 2|on 1|on 0|on 12", "on 2|on 12", "on 1", "on 0" };
			for (int tab = 0; tab < 4; tab++) {
				h.Do ("send " + Chat + " chooseChatType " + tab);
				// A short wait lets the table reload for the chosen tab.
				h.Do ("wait 0.1");
				List<string> texts = new List<string> ();
				foreach (OWTableViewCell c in chat.chatTable.getCells ()) {
					string t = ((ChatCell)c).contentLabel.text;
					// Only the added messages are kept, each cut to its text from on, so a text
					// ending X: on 4 gives on 4.
					if (t.Contains (": on "))
						texts.Add (t.Substring (t.IndexOf (": on ") + 2));
				}
				Assert.Equal (shown [tab], string.Join ("|", texts));
			}
		}
	}

	[Fact]
	public void SquadNamesAreFourToSixteenWideOfLettersDigitsAndUnderscoresAndUnique ()
	{
		using (Harness h = new Harness ())
		using (Peer bob = new Peer (h, "Bob")) {
			GameServer.Server s = h.Server;
			// Sea_Dogs is 8 wide, and 海狼 is 4: two wide letters at 2 each.
			Assert.Null (s.SquadNameError ("Sea_Dogs"));
			Assert.Null (s.SquadNameError ("海狼"));			// wide letters count two
			// Too narrow: 海 is 2 and Abc is 3, both under 4. Too wide: the next name has 17
			// letters. Sea Dogs has a space.
			Assert.NotNull (s.SquadNameError ("海"));
			Assert.NotNull (s.SquadNameError ("Abc"));
			Assert.NotNull (s.SquadNameError ("Abcdefghijklmnopq"));
			Assert.NotNull (s.SquadNameError ("Sea Dogs"));
			bob.Send (new JsonObject { ["cmd"] = 6200, ["squadName"] = "Sea_Dogs" });
			Assert.Equal (1, (int)bob.Wait (h, 6200) ["codeState"]);
			// The name check ignores case, so SEA_DOGS clashes with Sea_Dogs.
			Assert.Equal ("A squad of that name exists.", s.SquadNameError ("SEA_DOGS"));
			bob.Send (new JsonObject { ["cmd"] = 6200, ["squadName"] = "Other_Dogs" });
			// Bob already made Sea_Dogs, so a second squad is refused with errInfo.
			Assert.Equal ("You are in a squad already.", (string)bob.Wait (h, 6200) ["errInfo"]);
		}
	}
}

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
		readonly List<JsonObject> got = new List<JsonObject> ();

		public Peer (Harness h, string name)
		{
			client = new TcpClient ("127.0.0.1", h.Server.Port);
			writer = new StreamWriter (client.GetStream (), new UTF8Encoding (false));
			StreamReader reader = new StreamReader (client.GetStream (), Encoding.UTF8);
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
			Id = (long)Wait (h, 5500) ["playerId"];
		}

		public void Send (JsonObject msg)
		{
			writer.Write (msg.ToJsonString () + "\n");
			writer.Flush ();
		}

		// The first message of that cmd not taken yet, running the player's frames meanwhile.
		public JsonObject Wait (Harness h, int cmd)
		{
			JsonObject found = null;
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
		Assert.True (h.RunUntil (() => Engine.Find (Chat) != null));
		return h;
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
			Assert.Equal ("Ahoy from Ann", (string)bob.Wait (h, 5400) ["message"]);
			Assert.True (h.RunUntil (() => h.Do ("tree").Contains ("Ahoy from Ann")));
			// a private message to a name typed in the TipViewInput
			h.Do ("send " + Chat + " OnSelectChannel 0");
			h.Do ("type UserInfo/motherAnchor/TipViewInput(Clone)/input Bob");
			h.Do ("send UserInfo/motherAnchor/TipViewInput(Clone) sure");
			h.Do ("type " + Chat + "/chatInput Just you, Bob");
			h.Do ("send " + Chat + " sendChat");
			JsonObject whisper = bob.Wait (h, 5400);
			Assert.Equal (1, (int)whisper ["channelId"]);
			Assert.Equal ("Just you, Bob", (string)whisper ["message"]);
			bob.Send (new JsonObject { ["cmd"] = 5400, ["channelId"] = 1, ["targetId"] = Game.getGame ().playid, ["messageType"] = 0, ["message"] = "Got it" });
			Assert.True (h.RunUntil (() => h.Do ("tree").Contains ("Got it")));
			Assert.Equal (1, Game.getGame ().ChatList.FindAll (c => c._message == "Just you, Bob").Count);
		}
	}

	static T Part<T> (GameObject root, string name) where T : Component
	{
		GameObject g = new GameObject (name);
		g.transform.parent = root.transform;
		return g.AddComponent<T> ();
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
			h.RunUntil (() => false, 0.1f);
			h.Do ("send Voice OnPressRecord");
			h.Do ("wait 1.5");
			h.Do ("send Voice OnReleaseRecord");
			JsonObject voice = bob.Wait (h, 5409);
			Assert.Equal ("Ann", (string)voice ["nickName"]);
			Assert.Equal ("2", (string)voice ["len"]);
			byte[] clip = CompressionHelper.DeCompress (new System.Net.Http.HttpClient ().GetByteArrayAsync ((string)voice ["voice"]).Result);
			Assert.InRange (clip.Length, 44 + AudioTool.SAMPLE_RATE * 1.4, 44 + AudioTool.SAMPLE_RATE * 2);
			// Bob sends it back: Ann's bubble shows it, plays it (auto-play is on) and hides when it has played
			PlayerPrefs.SetInt ("BFVOICE_AUTOPLAY", 1);
			bob.Send (new JsonObject { ["cmd"] = 5409, ["battleId"] = 1, ["channelId"] = 12, ["messageType"] = 1, ["len"] = "2", ["voice"] = voice ["voice"].DeepClone () });
			Assert.True (h.RunUntil (() => vb._lbName.text == "Bob" && vb._bubble.normalSprite == "bf_voice_playing"));
			Assert.True (h.RunUntil (() => vb._lbName.alpha == 0f, 4f));
			Assert.Contains (Game.getGame ().ChatList, c => c._playerId == bob.Id && c._voiceURL == (string)voice ["voice"]);
		}
	}

	const string Rank = "UserInfo/motherAnchor/RankView(Clone)";

	// Twenty captains with 1..20 warship wins of 20 battles, Ann in the lobby with the warship rank list open.
	static Harness RankList (out RankView view)
	{
		Harness h = Lobby ("Ann");
		for (int i = 1; i <= 20; i++) {
			GameServer.Player p = h.Server.World.Login ("Cap" + i.ToString ("00"));
			p.DestroyerBattleCount = 20;
			p.DestroyerWinCount = i;
		}
		h.Do ("send UserInfo/_leftPopupButtonController/Rank OnClick");
		Assert.True (h.RunUntil (() => Engine.Find (Rank) != null));
		view = Engine.Find (Rank).GetComponent<RankView> ();
		RankView v = view;
		Assert.True (h.RunUntil (() => v.pageLabel.text.EndsWith (":1/2")));
		return h;
	}

	static List<string> Names (RankView view)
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
			Assert.Equal (15, Names (view).Count);
			Assert.Equal ("Cap20", Names (view) [0]);
			h.Do ("send " + Rank + " nextPage");
			Assert.True (h.RunUntil (() => view.pageLabel.text.EndsWith (":2/2")));
			Assert.Equal (new List<string> { "Cap05", "Cap04", "Cap03", "Cap02", "Cap01" }, Names (view));
			h.Do ("send " + Rank + " lastPage");
			Assert.True (h.RunUntil (() => view.pageLabel.text.EndsWith (":1/2")));
			Search (h, "searchRank", "18");
			Assert.True (h.RunUntil (() => view.pageLabel.text.EndsWith (":2/2")));
			RankCell found = (RankCell)view.rankTable.getCells () [2];
			Assert.Equal ("Cap03", found.nameLabel.text);
			Assert.True (found.chooseBg.activeSelf);
			Search (h, "searchName", "cap19");	// by name the client asks pages of 20
			Assert.True (h.RunUntil (() => view.pageLabel.text.EndsWith (":1/1")));
			Assert.Equal ("Cap19", Names (view) [1]);
			h.Do ("send " + Rank + " chooseRankType 3");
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
			Search (h, "searchRank", "21");
			Assert.True (h.RunUntil (() => h.Do ("tree").Contains ("No one holds rank 21 in this list.")));
			Assert.EndsWith (":1/2", view.pageLabel.text);
			Assert.Equal ("Cap20", Names (view) [0]);
		}
	}
}

using System;
using System.IO;
using UnityEngine;
using Xunit;

// The normal start through the sign-in SDK and the self-service directory (cmd 1000, then 5500), and the
// account actions of the lobby: bind an e-mail, clear or change the password, log out, switch account.
public class AccountTests
{
	const string LoginUI = "Login/_NGUI_Anchor/LoginUI(Clone)";
	const string Lobby = "UserInfo/motherAnchor/";

	// The normal start: the logo video, the intro skipped with two touches, then "Login" with _loginType INIT.
	static void Start (Harness h)
	{
		h.Boot ("Logo");
		Assert.True (h.RunUntil (() => Application.loadedLevelName == "Matinee", 5f));
		UILabel skip = Engine.Find ("Matinee/_skipLable").GetComponent<UILabel> ();
		h.Do ("touch began 640 360");
		h.Do ("touch ended 640 360");
		Assert.True (h.RunUntil (() => skip.color.a > 0.5f, 1f));
		h.Do ("touch began 640 360");
		h.Do ("touch ended 640 360");
		Assert.True (h.RunUntil (() => Application.loadedLevelName == "Login", 1f));
	}

	// The player quits and starts again on the same phone (its PlayerPrefs gone too if reinstalled).
	static void Restart (Harness h, bool reinstalled)
	{
		Game.getGame ().DisconnectSocket ();
		// Clears the private static _game so the restart does not reuse the instance of the
		// earlier run; the socket is closed first, while that instance is still reachable.
		typeof(Game).GetField ("_game", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue (null, null);
		if (reinstalled)
			File.Delete (Path.Combine (Application.persistentDataPath, "PlayerPrefs.txt"));
		Start (h);
	}

	static void ToLobby (Harness h)
	{
		Assert.True (h.RunUntil (() => Application.loadedLevelName == "LoadResource"));
		// Written once LoadResource is reached, because the key holds the playid, and before
		// ScreenUserInfo loads.
		PlayerPrefs.SetInt ("FirstInGameStep_" + Game.getGame ().playid, (int)QuitFlag.QF_FirstBattle);
		Assert.True (h.RunUntil (() => Application.loadedLevelName == "ScreenUserInfo", 20f));
	}

	// Until the lobby shows the player's data.
	static void Settle (Harness h)
	{
		Assert.True (h.RunUntil (() => Engine.Find ("UserInfo/_playerInfor/_playerName").GetComponent<UILabel> ().text == Game.getGame ()._wsPlayerInfo._nickName));
	}

	static WSMessageBox Box (string text)
	{
		foreach (WSMessageBox b in UnityEngine.Object.FindObjectsOfType (typeof(WSMessageBox)))
			if (b._lbMsg.text.Contains (text))
				return b;
		return null;
	}

	// Waits for the message box showing this text and presses its first (0) or second (1) button.
	static void Answer (Harness h, string text, int button = 0)
	{
		WSMessageBox box = null;
		// The lambda assigns box, so the box found is the one pressed below; the assertion message
		// names the missing text.
		Assert.True (h.RunUntil (() => (box = Box (text)) != null, 5f), "no message box \"" + text + "\"");
		box.gameObject.SendMessage (button == 0 ? "OnButton1" : "OnButton2");
		// Waits for the box to be destroyed: a destroyed UnityEngine.Object compares equal to
		// null.
		Assert.True (h.RunUntil (() => box == null, 2f));
	}

	static string Text (string key)
	{
		return Localization.instance.Get (key);
	}

	static void Fill (Harness h, string ui, string[] fields, params string[] values)
	{
		// Fields and values pair by index: fewer values than fields throws
		// IndexOutOfRangeException, and extra values are ignored. Each "type" must answer with an
		// empty string.
		for (int i = 0; i < fields.Length; i++)
			Assert.Equal ("", h.Do ("type " + ui + "/" + fields [i] + " " + values [i]));
		// The login screen confirms with _button_1; the lobby forms confirm with _buttonSure.
		h.Do ("send " + ui + "/" + (ui.EndsWith ("LoginUI(Clone)") ? "_button_1" : "_buttonSure") + " OnClick");
	}

	static readonly string[] Mail = { "_email", "_passwold" };
	static readonly string[] Bind = { "_email", "_password", "_password2" };
	static readonly string[] Change = { "_password", "_password2", "_password3" };

	[Fact]
	public void NormalStartSignsInWithTheDeviceAccountAndLaterStartsKeepIt ()
	{
		using (Harness h = new Harness ()) {
			Start (h);
			Assert.True (h.RunUntil (() => Application.loadedLevelName == "LoadResource"));
			string id = Game.getGame ().dranenexUser._dranenex_id;
			long playid = Game.getGame ().playid;
			Assert.Equal (h.Server.World.ByName [id].Id, playid);
			Assert.Equal (id, PlayerPrefs.GetString ("dranenex_id"));
			string file = DranenexUser.DranenexIdFilePath (LoginSDKUI.SOURCEAREA);
			// The account-id file must not hold the id as plain text, yet LoadAndroidDranenexId
			// has to read it back.
			Assert.DoesNotContain (id, File.ReadAllText (file));
			Assert.Equal (id, DranenexUser.LoadAndroidDranenexId (LoginSDKUI.SOURCEAREA)._dranenex_id);
			// The first restart keeps PlayerPrefs and the second deletes them; both must give back
			// the same id and playid.
			for (int i = 0; i < 2; i++) {
				Restart (h, i == 1);
				Assert.True (h.RunUntil (() => Application.loadedLevelName == "LoadResource"));
				Assert.Equal (id, Game.getGame ().dranenexUser._dranenex_id);
				Assert.Equal (playid, Game.getGame ().playid);
			}
		}
	}

	[Fact]
	public void LobbyBindsClearsAndChangesThePasswordLogsOutAndSwitchesAccount ()
	{
		using (Harness h = new Harness ()) {
			Start (h);
			Assert.True (h.RunUntil (() => Application.loadedLevelName == "LoadResource"));
			ToLobby (h);
			Game.getGame ()._openScreenUserInfoType = OpenScreenUserInfoType.GAME_LOGIN_TYPE_LOGOUT_GAME_BACK;	// as back from a battle
			Answer (h, Text ("Login_1025"));	// the daily reminder to bind, answered with yes
			// Today's short date is stored once the reminder has been answered.
			Assert.Equal (DateTime.Now.ToShortDateString (), PlayerPrefs.GetString ("Dranenex_PromptData"));
			Fill (h, Lobby + "LoginRegistrationUI(Clone)", Bind, "ann@mail", "secret1", "secret1");
			// "ann@mail" is refused with Login_1002, like "rex@mail" in the bind cases; the full
			// address below is accepted.
			Answer (h, Text ("Login_1002"));
			Fill (h, Lobby + "LoginRegistrationUI(Clone)", Bind, "ann@mail.example", "secret1", "secret1");
			Answer (h, Text ("Login_1006"));
			Assert.True (h.RunUntil (() => Engine.Find (Lobby + "LoginRegistrationUI(Clone)") == null, 1f));
			Assert.Equal ("ann@mail.example", DranenexUser.LoadAndroidDranenexId (LoginSDKUI.SOURCEAREA)._dranenex_wsmail);

			Settle (h);
			h.Do ("send UserInfo showPlayerDetail");
			Assert.Contains ("label \"ann@mail.example\"", h.Do ("tree"));
			h.Do ("send " + Lobby + "PlayerInforView(Clone) clearPW");
			Answer (h, Text ("Login_1031"));
			Assert.Equal ("", Game.getGame ().dranenexUser._dranenex_wsPassword);
			h.Do ("send " + Lobby + "PlayerInforView(Clone) modifyPW");
			// Only runs frames for 0.1 s, so the form opened by modifyPW exists before its fields
			// are typed.
			h.RunUntil (() => false, 0.1f);
			Fill (h, Lobby + "LoginModifPasswold(Clone)", Change, "wrong11", "secret2", "secret2");
			Answer (h, "old password is wrong");
			// "secret1" is the password set at binding, so only this attempt passes the
			// old-password check.
			Fill (h, Lobby + "LoginModifPasswold(Clone)", Change, "secret1", "secret2", "secret2");
			Answer (h, Text ("Login_1007"));

			long playid = Game.getGame ().playid;
			h.Do ("send " + Lobby + "PlayerInforView(Clone) logout");
			Answer (h, Text ("Login_1008"));
			Assert.True (h.RunUntil (() => Application.loadedLevelName == "Login" && Engine.Find (LoginUI) != null));
			Assert.Equal (GameLoginType.GAME_LOGIN_TYPE_LOGOUT, Game.getGame ()._loginType);
			Assert.True (h.RunUntil (() => h.Do ("tree").Contains ("input \"ann@mail.example\""), 1f));	// from the account-id file
			Fill (h, LoginUI, Mail, "ann@mail.example", "secret1");
			// After the change, the old password "secret1" is refused.
			Answer (h, "Wrong e-mail or password");
			Fill (h, LoginUI, Mail, "ann@mail.example", "secret2");
			ToLobby (h);
			Assert.Equal (playid, Game.getGame ().playid);
			Assert.Equal ("secret2", PlayerPrefs.GetString ("dranenex_wsPassword"));	// kept for the next start
			Settle (h);

			h.Do ("send UserInfo showPlayerDetail");
			h.Do ("send " + Lobby + "PlayerInforView(Clone) changeAccount");
			Assert.True (h.RunUntil (() => Engine.Find (Lobby + "LoginUI(Clone)") != null, 1f));
			Fill (h, Lobby + "LoginUI(Clone)", Mail, "ann@mail.example", "secret2");
			// Signing in from the lobby's own LoginUI goes back through the Login scene with
			// _loginType SWITCH; the same credentials keep the same playid.
			Assert.True (h.RunUntil (() => Application.loadedLevelName == "Login", 2f));
			Assert.Equal (GameLoginType.GAME_LOGIN_TYPE_SWITCH, Game.getGame ()._loginType);
			Assert.True (h.RunUntil (() => Application.loadedLevelName == "LoadResource"));
			Assert.Equal (playid, Game.getGame ().playid);
		}
	}

	[Fact]
	public void BindingAndPasswordChangeRefuseWhatTheRulesForbid ()
	{
		using (Harness h = new Harness ()) {
			h.LoginToLobby ("Rex");
			Settle (h);
			h.Do ("send UserInfo showPlayerDetail");
			h.Do ("send " + Lobby + "PlayerInforView(Clone) regist");
			h.RunUntil (() => false, 0.1f);
			// Each row gives the e-mail, the password, its repeat and the key of the expected
			// message. The rows run in turn on the same open form, and only the last one is valid,
			// so it has to stay last.
			string[][] binds = {
				new string[] { "", "secret1", "secret1", "Login_1000" },
				new string[] { "rex@mail", "secret1", "secret1", "Login_1002" },
				new string[] { "rex mail@mail.example", "secret1", "secret1", "Login_1002" },
				new string[] { "rex@mail.example", "", "", "Login_1001" },
				new string[] { "rex@mail.example", "abc12", "abc12", "Login_1009" },
				new string[] { "rex@mail.example", "pass word", "pass word", "Login_1009" },
				new string[] { "rex@mail.example", "secret1", "secret2", "Login_1003" },
				new string[] { "rex@mail.example", "secret1", "secret1", "Login_1006" },
			};
			foreach (string[] c in binds) {
				Fill (h, Lobby + "LoginRegistrationUI(Clone)", Bind, c [0], c [1], c [2]);
				Answer (h, Text (c [3]));
			}
			h.Do ("send " + Lobby + "PlayerInforView(Clone) modifyPW");
			h.RunUntil (() => false, 0.1f);
			// "secret1" is the password bound by the last row above. Worked lengths: the
			// five-character "abc12" and "short" are refused, the seven-character "secret1" is
			// accepted, and "pass word" is refused for its space. A new password equal to the old
			// one gets Login_1033.
			string[][] changes = {
				new string[] { "", "secret2", "secret2", "Login_1001" },
				new string[] { "secret1", "short", "short", "Login_1009" },
				new string[] { "secret1", "secret2", "secret3", "Login_1003" },
				new string[] { "secret1", "secret1", "secret1", "Login_1033" },
				new string[] { "secret1", "secret2", "secret2", "Login_1007" },
			};
			foreach (string[] c in changes) {
				Fill (h, Lobby + "LoginModifPasswold(Clone)", Change, c [0], c [1], c [2]);
				Answer (h, Text (c [3]));
			}
		}
	}

	// The directory answers update type 1 (recommended: Cancel plays on) or 2 (forced: Update opens the page and quits).
	[Theory]
	[InlineData ("1.0.6", "1.0.0", 1)]
	[InlineData ("1.0.6", "1.0.6", 0)]
	public void DirectoryAsksForAnUpdateWhenTheClientIsBehind (string latest, string least, int button)
	{
		using (Harness h = new Harness ()) {
			h.Server.World.Data ["client"] ["version"] = latest;
			h.Server.World.Data ["client"] ["minVersion"] = least;
			Start (h);
			Answer (h, "Version " + latest, button);
			// Equal versions make the update forced: the first button quits, and the sign-in never
			// happens, so the server holds no account for the id.
			if (least == latest) {
				Assert.True (h.RunUntil (() => Engine.QuitRequested, 1f));
				Assert.False (h.Server.World.ByName.ContainsKey (Game.getGame ().dranenexUser._dranenex_id));
			} else
				Assert.True (h.RunUntil (() => Application.loadedLevelName == "LoadResource"));
		}
	}
}

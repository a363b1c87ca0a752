/*
 * Drives the game's first scenes through a test harness. Each test boots a scene, feeds touches or
 * messages with h.Do, and polls with RunUntil until a condition holds or its time runs out. The
 * tests follow the path from the logo to login, the server menu that switches to the test login,
 * the login that registers the typed name with the harness server, and the download that ends in
 * the lobby. Each Harness lives in a using block, so it is disposed when the test ends.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The start, the test-server menu, the test login and the data download, through the player's scenes.
public class StartTests
{
	[Fact]
	public void LogoVideoThenIntroSkippedWithTwoTouchesReachesLogin ()
	{
		using (Harness h = new Harness ()) {
			h.Boot ("Logo");
			// The logo scene moves on to Matinee by itself within five seconds, and the persistent
			// GameDontDestroy object must exist by then.
			Assert.True (h.RunUntil (() => Application.loadedLevelName == "Matinee", 5f));
			Assert.NotNull (Engine.Find ("GameDontDestroy"));
			UILabel skip = Engine.Find ("Matinee/_skipLable").GetComponent<UILabel> ();
			h.Do ("touch began 640 360");
			h.Do ("touch ended 640 360");
			// The first tap does not leave Matinee; it only fades in the _skipLable label. The
			// second tap leaves for Login.
			Assert.True (h.RunUntil (() => skip.color.a > 0.5f, 1f));
			Assert.Equal ("Matinee", Application.loadedLevelName);
			h.Do ("touch began 640 360");
			h.Do ("touch ended 640 360");
			Assert.True (h.RunUntil (() => Application.loadedLevelName == "Login", 1f));
		}
	}

	[Fact]
	public void ServerMenuShowsTheVersionAndOpensTheTestLogin ()
	{
		using (Harness h = new Harness ()) {
			h.Boot ("ServerChoose");
			// A condition that is never true just runs the scene for 0.1 seconds, so the menu can
			// build its labels before the tree is read.
			h.RunUntil (() => false, 0.1f);
			Assert.Contains ("label \"" + Game.getGame ().GameVersionCode + "\"", h.Do ("tree"));
			h.Do ("send ServerChoose zhang9999");
			Assert.True (h.RunUntil (() => Application.loadedLevelName == "Login", 1f));
			// Sending zhang9999 to the menu selects the test login type, and Login then shows its
			// _testUI panel.
			Assert.Equal (GameLoginType.GAME_LOGIN_TYPE_TEST, Game.getGame ()._loginType);
			Assert.True (Engine.Find ("Login/_testUI").active);
		}
	}

	[Fact]
	public void TestLoginSendsTheTypedNameAndLoadsTheData ()
	{
		using (Harness h = new Harness ()) {
			h.Boot ("ServerChoose");
			h.Do ("send ServerChoose zhang9999");
			h.Do ("wait 0.2");
			h.Do ("type Login/input Tom");
			h.Do ("send Login loginText");
			Assert.True (h.RunUntil (() => Application.loadedLevelName == "LoadResource"));
			Assert.True (h.Server.World.ByName.ContainsKey ("Tom"));
			// Logging in creates the player on the harness server, stores the name for the next
			// start and takes the server's id as playid.
			Assert.Equal ("Tom", PlayerPrefs.GetString ("LastLoginUserName"));
			Assert.Equal (h.Server.World.ByName ["Tom"].Id, Game.getGame ().playid);
		}
	}

	[Fact]
	public void DataDownloadEndsInTheLobbyWithThePlayersFigures ()
	{
		using (Harness h = new Harness ()) {
			h.LoginToLobby ("Ann");
			GameServer.Player p = h.Server.World.ByName ["Ann"];
			Assert.True (h.RunUntil (() => h.Do ("tree").Contains ("label \"" + p.NickName + "\"")));
			string tree = h.Do ("tree");
			Assert.Contains (string.Format (Localization.instance.Get ("PlayerInf_LV"), 1), tree);
			Assert.Contains (string.Format (Localization.instance.Get ("PlayerInf_MoneyNew"), p.Money), tree);
			Assert.Contains (string.Format (Localization.instance.Get ("PlayerInf_DimondNew"), p.Gem), tree);
			// The download leaves an English cache file in the temporary cache folder.
			Assert.True (File.Exists (Path.Combine (Application.temporaryCachePath, "cache_en.dat")));
		}
	}
}

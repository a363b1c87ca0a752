/*
 * Plays the tutorials, the web-view command bridge, the back key, the pause time-out and a few
 * sample scenes through the test harness. Taps, drags and messages go through h.Do. Results are
 * read from the UI tree text, from the TutorialController step, from the harness server's world,
 * or from console output captured in a StringWriter. Private members of GameDontDestroy are
 * reached by reflection, so the pause timer can be ticked by hand.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The tutorials, the web-view bridge, the back key and the pause time-out, the sample and test scenes.
public class TutorialTests
{
	/// <summary>
	/// Reads the step of the first TutorialController found in the scene. The tests compare it
	/// before and after taps to see which actions advance a tutorial.
	/// </summary>
	static int Step ()
	{
		return ((TutorialController)UnityEngine.Object.FindObjectOfType (typeof(TutorialController))).CurrentStep;
	}

	static void Tap (Harness h, int x, int y)
	{
		// A tap is a began and ended pair at the same point, followed by 0.3 seconds so the
		// tutorial can react before the next assertion.
		h.Do ("touch began " + x + " " + y);
		h.Do ("touch ended " + x + " " + y);
		h.Do ("wait 0.3");
	}

	// The ship is at the bottom of the sea view, the flag at its top, the target up right.
	static void DrawPathToTheFlag (Harness h)
	{
		h.Do ("touch began 640 173");
		// The moved events between began and ended make this a drawn path rather than a tap.
		h.Do ("touch moved 640 300");
		h.Do ("touch moved 640 547");
		h.Do ("touch ended 640 547");
		h.Do ("wait 0.3");
	}

	[Fact]
	public void FirstGameGoesFromTheDataDownloadThroughTutorialOneBackToTheLobby ()
	{
		using (Harness h = new Harness ()) {
			PlayerPrefs.DeleteAll (); // the run folder, and so a player's first-game mark, is shared by the tests of a run
			h.Boot ("ServerChoose");
			h.Do ("send ServerChoose zhang9999");
			h.Do ("wait 0.2");
			h.Do ("type Login/input Newcomer");
			h.Do ("send Login loginText");
			// A name with no first-game mark goes straight into tutorial one after the download
			// instead of the lobby. Twenty seconds covers the whole download.
			Assert.True (h.RunUntil (() => Application.loadedLevelName == "Tutorial_01_Phone", 20f));
			Assert.True (h.RunUntil (() => h.Do ("tree").Contains ("Welcome aboard, Captain!"), 2f));
			Tap (h, 640, 360);
			Tap (h, 640, 360);
			Tap (h, 640, 360);
			DrawPathToTheFlag (h);
			Assert.Contains ("sprite SkillSign_102", h.Do ("tree"));
			Tap (h, 640, 360);
			Assert.Contains ("Touch the enemy target", h.Do ("tree"));
			Tap (h, 640, 360);
			// Tapping the target at 765,485 fires at it. Afterwards the tree shows skill sign 101
			// and a 200/300 label.
			Tap (h, 765, 485);
			string tree = h.Do ("tree");
			Assert.Contains ("sprite SkillSign_101", tree);
			Assert.Contains ("label \"200/300\"", tree);
			Tap (h, 640, 360);
			Tap (h, 640, 360);
			Assert.True (h.RunUntil (() => Application.loadedLevelName == "ScreenUserInfo", 2f));
			Assert.Equal (OpenScreenUserInfoType.OPEN_SCREENUSERINFO_TYPE_TUTORIAL_BACK, Game.getGame ()._openScreenUserInfoType);
			// Finishing tutorial one leaves FirstToturialStep at 8 and returns to the lobby marked
			// as a tutorial return.
			Assert.Equal (8, PlayerPrefs.GetInt ("FirstToturialStep"));
		}
	}

	[Fact]
	public void TutorialsTwoAndThreeStartAndTheSettingWindowLeavesForTheLobby ()
	{
		using (Harness h = new Harness ()) {
			h.LoginToLobby ("Ann");
			h.Do ("send UserInfo startGame");
			((StageView)UnityEngine.Object.FindObjectOfType (typeof(StageView))).chooseTutorial ("1");
			// Choosing tutorial "1" on the stage view loads Tutorial_02_Phone.
			Assert.True (h.RunUntil (() => Application.loadedLevelName == "Tutorial_02_Phone", 2f));
			Assert.True (h.RunUntil (() => h.Do ("tree").Contains ("you command a submarine"), 2f));

			// Tutorial three is loaded directly, without going through the stage view.
			Application.LoadLevel ("Tutorial_03_Phone");
			Assert.True (h.RunUntil (() => h.Do ("tree").Contains ("hunts submarines with its sonar"), 2f));
			h.Do ("send UIRoot/Setting OnClick");
			Tap (h, 640, 360);
			// While the setting window is open, a tap does not advance the tutorial, so it stays
			// at step 0.
			Assert.Equal (0, Step ());
			h.Do ("send UIRoot/TutorialSetting(Clone)/Home OnClick");
			Assert.True (h.RunUntil (() => Application.loadedLevelName == "ScreenUserInfo", 2f));
			Assert.Equal (OpenScreenUserInfoType.OPEN_SCREENUSERINFO_TYPE_TUTORIAL_BACK, Game.getGame ()._openScreenUserInfoType);
		}
	}

	// A step waits for its own action: the target cannot be fired at, nor the path drawn from elsewhere, before their turn.
	[Fact]
	public void TutorialStepsGoInTheirOrder ()
	{
		using (Harness h = new Harness ()) {
			h.Boot ("Tutorial_01");
			h.Do ("wait 0.2");
			Assert.Equal (0, Step ());
			Tap (h, 765, 485);
			Tap (h, 640, 360);
			// The target tap and the first center tap leave step 0 unchanged. Only the second
			// center tap reaches step 1.
			Assert.Equal (0, Step ());
			Tap (h, 640, 360);
			Assert.Equal (1, Step ());
			Tap (h, 765, 485);
			// A drag from the left edge is not taken as the path and shows no skill sign. Only the
			// drag from the ship moves the tutorial to step 2.
			h.Do ("touch began 100 100");
			h.Do ("touch moved 100 600");
			h.Do ("touch ended 100 600");
			Assert.Equal (1, Step ());
			Assert.DoesNotContain ("sprite SkillSign", h.Do ("tree"));
			DrawPathToTheFlag (h);
			Assert.Equal (2, Step ());
		}
	}

	// Tutorial two's torpedo aim, in a scene that gives it no range circle, still fires and goes on.
	[Fact]
	public void ATorpedoAimWithNoRangeCircleFiresAndGoesOn ()
	{
		using (Harness h = new Harness ()) {
			h.Boot ("Tutorial_02");
			// Clearing _range before the scene's first update gives the aim no range circle.
			Engine.Find ("Aim").GetComponent<TutorialPaoAim> ()._range = null;
			h.Do ("wait 0.2");
			Tap (h, 640, 360);
			Tap (h, 640, 360);
			Tap (h, 640, 360);
			DrawPathToTheFlag (h);
			// Step 4 arrives on its own after the path is drawn, so the test polls for it for up
			// to fifteen seconds.
			Assert.True (h.RunUntil (() => Step () == 4, 15f));
			Tap (h, 640, 360);
			Tap (h, 640, 360);
			Assert.Equal (5, Step ());
			// At step 5, a tap on the target fires the torpedo, the step moves on, and skill sign
			// 201 shows.
			Tap (h, 765, 485);
			Assert.True (h.RunUntil (() => Step () > 5, 2f));
			Assert.Contains ("sprite SkillSign_201", h.Do ("tree"));
		}
	}

	[Fact]
	public void WebViewMessagesOpenTheDockAddAFriendAndBrowse ()
	{
		using (Harness h = new Harness ()) {
			// Bob is logged in on the server first, so his nickname exists when the AddFriend
			// command names him.
			GameServer.Player bob = h.Server.World.Login ("Bob");
			h.LoginToLobby ("Ann");
			Assert.True (h.RunUntil (() => Game.getGame ().info6003 != null && Game.getGame ().info6003._goods.Count > 0));
			// This goods entry supplies the goods id sent with OpenStore and the ship id expected
			// back.
			sProt6003Item goods = (sProt6003Item)Game.getGame ().info6003._goods [1];

			// The callback takes a JSON command. AddFriend with a nickname makes the server add
			// that player to Ann's friends.
			h.Do ("send GameDontDestroy WebViewJavaScriptCallback {\"cmd\":\"AddFriend\",\"nickName\":\"" + bob.NickName + "\"}");
			Assert.True (h.RunUntil (() => h.Server.World.ByName ["Ann"].Friends.Contains (bob.Id)));

			// Console output is captured because the only visible effect of Browse here is the
			// OpenURL line it writes.
			StringWriter log = new StringWriter ();
			TextWriter stdout = Console.Out;
			Console.SetOut (log);
			// This payload is percent-encoded, and the bridge still reads the command and opens
			// its url.
			h.Do ("send GameDontDestroy WebViewJavaScriptCallback %7B%22cmd%22%3A%22Browse%22%2C%22url%22%3A%22http%3A%2F%2Fservice.example%2Fnews%22%7D");
			Console.SetOut (stdout);
			Assert.Contains ("OpenURL http://service.example/news", log.ToString ());

			h.Do ("send GameDontDestroy WebViewJavaScriptCallback {\"cmd\":\"OpenStore\",\"goodsId\":" + goods._goodsId + "}");
			// OpenStore sets ForcePositionShipId to the goods' ship id and then loads ShipRoom.
			Assert.Equal (goods._shipId, Game.getGame ().ForcePositionShipId);
			Assert.True (h.RunUntil (() => Application.loadedLevelName == "ShipRoom", 2f));
		}
	}

	[Fact]
	public void AnUnknownWebViewCommandDoesNothing ()
	{
		using (Harness h = new Harness ()) {
			h.LoginToLobby ("Ann");
			int friends = h.Server.World.ByName ["Ann"].Friends.Count;
			// An unknown cmd with every field filled, and an empty object, must leave the scene,
			// the ship id at -1, the friend count and the quit flag unchanged.
			h.Do ("send GameDontDestroy WebViewJavaScriptCallback {\"cmd\":\"Dance\",\"goodsId\":1,\"nickName\":\"Ann\",\"url\":\"http://x\"}");
			h.Do ("send GameDontDestroy WebViewJavaScriptCallback {}");
			// Half a second of running lets any delayed effect of the two messages show before the
			// checks.
			h.RunUntil (() => false, 0.5f);
			Assert.Equal ("ScreenUserInfo", Application.loadedLevelName);
			Assert.Equal (-1, Game.getGame ().ForcePositionShipId);
			Assert.Equal (friends, h.Server.World.ByName ["Ann"].Friends.Count);
			Assert.False (Engine.QuitRequested);
		}
	}

	[Fact]
	public void BackKeyAsksToQuit ()
	{
		using (Harness h = new Harness ()) {
			h.LoginToLobby ("Ann");
			// The back key is simulated by sending OnGameQuit with "back". It shows the exit
			// prompt instead of quitting at once.
			h.Do ("send GameDontDestroy OnGameQuit back");
			h.Do ("wait 0.2");
			Assert.Contains (Localization.instance.Get ("Public_Exit"), h.Do ("tree"));
		}
	}

	// The pause timer counts real seconds; its count is driven here one tick a call, as the timer's thread does.
	[Fact]
	public void PausedMoreThan120SecondsQuitsAndAResumeStartsTheCountAgain ()
	{
		using (Harness h = new Harness ()) {
			h.Boot ("ServerChoose");
			GameDontDestroy gdd = Engine.Find ("GameDontDestroy").GetComponent<GameDontDestroy> ();
			// UpdateTime is private and is called with two null arguments in place of the timer's
			// event arguments.
			MethodInfo tick = typeof(GameDontDestroy).GetMethod ("UpdateTime", BindingFlags.NonPublic | BindingFlags.Instance);
			h.Do ("send GameDontDestroy OnApplicationPause true");
			System.Timers.Timer timer = (System.Timers.Timer)typeof(GameDontDestroy).GetField ("_timer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue (gdd);
			Assert.True (timer.Enabled);
			// Pausing starts a timer that fires once every 1000 milliseconds.
			Assert.Equal (1000, timer.Interval);
			for (int i = 0; i < 100; i++)
				tick.Invoke (gdd, new object[] { null, null });
			h.Do ("send GameDontDestroy OnApplicationPause false");
			// Resuming after 100 ticks stops the timer.
			Assert.False (timer.Enabled);
			h.Do ("send GameDontDestroy OnApplicationPause true");
			for (int i = 0; i < 120; i++)
				tick.Invoke (gdd, new object[] { null, null });
			// If the count had carried over, 100 plus 120 ticks would be 220, past the limit. No
			// quit shows that the second pause started from zero.
			h.Do ("wait 0.3");
			Assert.False (Engine.QuitRequested);
			// The 121st tick passes 120 seconds and stops the timer. The quit request only shows
			// after the following wait.
			tick.Invoke (gdd, new object[] { null, null });
			Assert.False (timer.Enabled);
			h.Do ("wait 0.3");
			Assert.True (Engine.QuitRequested);
		}
	}

	[Fact]
	public void SampleScenesMoveAndRotateAndTheTableListsTenCells ()
	{
		using (Harness h = new Harness ()) {
			h.Boot ("iTweenSample");
			Vector3 p = Engine.Find ("Cube").transform.position;
			Quaternion r = Engine.Find ("Sphere").transform.rotation;
			h.Do ("wait 1");
			// After one second, the cube's x has grown by more than 0.5 and the sphere has turned
			// more than 10 degrees.
			Assert.True (Engine.Find ("Cube").transform.position.x > p.x + 0.5f);
			Assert.True (Quaternion.Angle (r, Engine.Find ("Sphere").transform.rotation) > 10f);

			Application.LoadLevel ("TableViewTest");
			h.Do ("wait 0.1");
			// The table view builds its ten cells as children of the table object.
			Assert.Equal (10, Engine.Find ("TableViewTest/tableView/table").transform.childCount);

			Application.LoadLevel ("SDKTest");
			StringWriter log = new StringWriter ();
			TextWriter stdout = Console.Out;
			Console.SetOut (log);
			// SDKTest's Main Camera answers AlertBackCall "0" by writing alertbackcall====0 to the
			// captured console.
			Engine.UnitySendMessage ("Main Camera", "AlertBackCall", "0");
			h.Do ("wait 0.1");
			Console.SetOut (stdout);
			Assert.Contains ("alertbackcall====0", log.ToString ());
		}
	}
}

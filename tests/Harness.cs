using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Runs the player's scenes against the server stand-in, both in the test's own process.
public sealed class Harness : IDisposable
{
	public readonly GameServer.Server Server;
	public readonly string RunDir;

	public Harness ()
	{
		Server = new GameServer.Server ();
		// Port 0 lets the system pick a free port for each server; Port then gives the one taken.
		Server.Start (0);
		Server.Http.Start (0);
		// A run directory of its own for each harness, deleted in Dispose.
		RunDir = Path.Combine (Path.GetTempPath (), "naval-test-" + Guid.NewGuid ().ToString ("N"));
		Environment.SetEnvironmentVariable ("GAME_SERVER", "127.0.0.1:" + Server.Port);
		Environment.SetEnvironmentVariable ("UNITY_HOSTS", "service.example=127.0.0.1:" + Server.Http.Port + ",voice.example=127.0.0.1:" + Server.Http.Port);
		Environment.SetEnvironmentVariable ("UNITY_RUN_DIR", RunDir);
		// The static Game is cleared so that this test's getGame builds a fresh one, not the
		// previous test's.
		typeof(Game).GetField ("_game", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue (null, null);
	}

	public void Boot (string scene)
	{
		PlayerHost.Boot (scene);
	}

	// Runs frames (at about real time, so that the socket's replies arrive) until the condition holds.
	public bool RunUntil (Func<bool> condition, float seconds = 30f)
	{
		DateTime end = DateTime.Now.AddSeconds (seconds);
		while (DateTime.Now < end) {
			if (condition ())
				return true;
			Engine.Frame (PlayerHost.FrameTime);
			Thread.Sleep (2);
		}
		// One last check when the time is up, so that a condition met during the last frame still
		// counts.
		return condition ();
	}

	public string Do (string command)
	{
		return PlayerHost.Execute (command, false);
	}

	// The test login of the test-server menu, up to the lobby, for a player who has played before.
	public void LoginToLobby (string name)
	{
		Boot ("ServerChoose");
		Do ("send ServerChoose zhang9999");
		Do ("wait 0.2");
		Do ("type Login/input " + name);
		Do ("send Login loginText");
		Assert.True (RunUntil (() => Application.loadedLevelName == "LoadResource"));
		// Set once playid is known after the login; QF_FirstBattle marks the player as having
		// played before.
		PlayerPrefs.SetInt ("FirstInGameStep_" + Game.getGame ().playid, (int)QuitFlag.QF_FirstBattle);
		Assert.True (RunUntil (() => Application.loadedLevelName == "ScreenUserInfo", 20f));
	}

	public void Dispose ()
	{
		Game.getGame ().DisconnectSocket ();
		Engine.Reset ();
		Server.Stop ();
		// A directory still in use may not delete; that is ignored.
		try {
			Directory.Delete (RunDir, true);
		} catch (IOException) {
		}
	}
}

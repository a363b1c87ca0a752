using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

// The start: `dotnet run --project Player -- [first scene]`. Reads one command a line from standard input.
public static class Program
{
	public static int Main (string[] args)
	{
		// this machine's server stand-in unless the settings say otherwise: no run calls the addresses that the scripts name
		if (string.IsNullOrEmpty (Environment.GetEnvironmentVariable ("GAME_SERVER")))
			Environment.SetEnvironmentVariable ("GAME_SERVER", "127.0.0.1:8888");
		if (string.IsNullOrEmpty (Environment.GetEnvironmentVariable ("UNITY_HOSTS")))
			Environment.SetEnvironmentVariable ("UNITY_HOSTS", "service.example=127.0.0.1:19999,voice.example=127.0.0.1:19999");
		PlayerHost.Boot (args.Length > 0 ? args [0] : "Logo");
		BlockingCollection<string> lines = new BlockingCollection<string> ();
		Thread reader = new Thread (() => {
			string l;
			while ((l = Console.In.ReadLine ()) != null)
				lines.Add (l);
			lines.Add ("quit");
		});
		reader.IsBackground = true;
		reader.Start ();
		while (!Engine.QuitRequested) {
			string line;
			if (lines.TryTake (out line)) {
				string output = PlayerHost.Execute (line, true);
				if (output.Length > 0)
					Console.WriteLine (output);
				continue;
			}
			PlayerHost.Wait (PlayerHost.FrameTime, true);
		}
		return 0;
	}
}

using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

// The start: `dotnet run --project Player -- [first scene]`. Reads one command a line from standard input.
public static class Program
{
	public static int Main (string[] args)
	{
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

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;

// The host's part that Unity's player plays on a phone: it registers the scenes, loads the first one,
// runs the frames and carries out the commands that a touch screen and the phone's plug-ins give.
public static class PlayerHost
{
	public const float FrameTime = 1f / 30f;

	public static void Boot (string firstScene)
	{
		Engine.Reset ();
		GooglePlayBilling.Register ();
		RuntimeHelpers_Load ();
		Engine.RegisterScenes (ScenesText ());
		Engine.LoadFirstScene (firstScene);
		Engine.Frame (0f);
	}

	static void RuntimeHelpers_Load ()
	{
		// the game's assembly is loaded before the scenes name its components
		typeof(Game).Assembly.GetTypes ();
	}

	public static string ScenesText ()
	{
		using (Stream s = typeof(PlayerHost).Assembly.GetManifestResourceStream ("Player.scenes.txt"))
		using (StreamReader r = new StreamReader (s))
			return r.ReadToEnd ();
	}

	// Runs frames for the given seconds of game time, at real time when paced.
	public static void Wait (float seconds, bool paced)
	{
		int frames = Math.Max (1, (int)Math.Round (seconds / FrameTime));
		for (int i = 0; i < frames && !Engine.QuitRequested; i++) {
			Engine.Frame (FrameTime);
			if (paced)
				Thread.Sleep ((int)(FrameTime * 1000));
		}
	}

	// The command, its GameObject path (in "..." when it holds a space), then the rest of the line in at most `rest` words.
	static string[] Words (string line, int rest)
	{
		line = line.Trim ();
		int end = line.IndexOf (' ');
		if (end < 0)
			return new string[] { line };
		List<string> words = new List<string> { line.Substring (0, end) };
		line = line.Substring (end).TrimStart ();
		int close = line.StartsWith ("\"") ? line.IndexOf ('"', 1) : -1;
		if (close > 0) {
			words.Add (line.Substring (1, close - 1));
			line = line.Substring (close + 1).TrimStart ();
		} else
			rest++;
		words.AddRange (line.Split (new char[] { ' ' }, rest, StringSplitOptions.RemoveEmptyEntries));
		return words.ToArray ();
	}

	// One command line: send, type, touch, tree, wait, quit. Answers what it prints. As on a phone, a frame
	// runs after each send, type and touch, so that a scene's Start comes before the next command reaches it.
	public static string Execute (string line, bool paced)
	{
		string[] parts = line.Trim ().Split (new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0)
			return "";
		switch (parts [0]) {
		case "send":
			{
				string[] args = Words (line, 2);
				if (args.Length < 3)
					return "usage: send <GameObject path> <method> [arg]";
				GameObject go = Engine.Find (args [1]);
				if (go == null)
					return "no GameObject " + args [1];
				// a touch can't reach a button whose collider the code disabled
				if ((args [2] == "OnClick" || args [2] == "OnPress") && go.collider != null && !go.collider.enabled)
					return "";
				Engine.SendPath (args [1], args [2], args.Length > 3 ? args [3] : null);
				Engine.Frame (FrameTime);
				return "";
			}
		case "type":
			{
				string[] args = Words (line, 1);
				if (args.Length < 2)
					return "usage: type <GameObject path> <text>";
				GameObject go = Engine.Find (args [1]);
				UIInput field = go == null ? null : go.GetComponent<UIInput> ();
				if (field == null)
					return "no UIInput at " + args [1];
				field.text = args.Length > 2 ? args [2] : "";
				Engine.Frame (FrameTime);
				return "";
			}
		case "touch":
			{
				string[] args = line.Trim ().Split (new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				TouchPhase phase;
				float x, y;
				if (args.Length < 4 || !Enum.TryParse (args [1], true, out phase) || !float.TryParse (args [2], out x) || !float.TryParse (args [3], out y))
					return "usage: touch <began|moved|ended> <x> <y>";
				Engine.Touch (phase, x, y);
				Engine.Frame (FrameTime);
				return "";
			}
		case "tree":
			return Engine.Tree ();
		case "wait":
			{
				float s;
				if (parts.Length < 2 || !float.TryParse (parts [1], out s))
					return "usage: wait <seconds>";
				Wait (s, paced);
				return "";
			}
		case "quit":
			Application.Quit ();
			return "";
		}
		return "unknown command " + parts [0];
	}
}

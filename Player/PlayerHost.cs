using System;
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

	// One command line: send, type, touch, tree, wait, quit. Answers what it prints.
	public static string Execute (string line, bool paced)
	{
		string[] parts = line.Trim ().Split (new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0)
			return "";
		switch (parts [0]) {
		case "send":
			{
				string[] args = line.Trim ().Split (new char[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
				if (args.Length < 3)
					return "usage: send <GameObject path> <method> [arg]";
				if (Engine.Find (args [1]) == null)
					return "no GameObject " + args [1];
				Engine.SendPath (args [1], args [2], args.Length > 3 ? args [3] : null);
				return "";
			}
		case "type":
			{
				if (parts.Length < 2)
					return "usage: type <GameObject path> <text>";
				GameObject go = Engine.Find (parts [1]);
				UIInput field = go == null ? null : go.GetComponent<UIInput> ();
				if (field == null)
					return "no UIInput at " + parts [1];
				field.text = parts.Length > 2 ? parts [2] : "";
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

// Stand-in for UnityEngine.Application: levels (Engine's registered scenes), paths under the run folder, URL, quit.
using System.IO;

namespace UnityEngine
{
	public sealed class AsyncOperation : YieldInstruction
	{
		internal bool done;
		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : 0f; } }
		protected internal override bool keepWaiting { get { return !done; } }
	}

	public static class Application
	{
		/// <summary>
		/// These are fixed values: it always reports a playing editor on macOS, whatever machine it
		/// runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.OSXEditor; } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return true; } }
		public static string loadedLevelName { get; internal set; }
		public static int loadedLevel { get; internal set; }

		public static string dataPath { get { return Folder("Data"); } }
		public static string persistentDataPath { get { return Folder("persistent"); } }
		public static string temporaryCachePath { get { return Folder("cache"); } }

		static string Folder(string name)
		{
			string path = Path.Combine(Engine.RunDirectory, name);
			Directory.CreateDirectory(path);
			return path;
		}

		public static void LoadLevel(string name) { Engine.RequestLevel(name, null); }
		public static void LoadLevel(int index) { LoadLevel(Engine.SceneName(index)); }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.RequestLevel(name, op);
			return op;
		}

		public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(Engine.SceneName(index)); }

		/// <summary>
		/// Only logs the URL, while Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

		public static void Quit() { Engine.QuitRequested = true; }
	}
}

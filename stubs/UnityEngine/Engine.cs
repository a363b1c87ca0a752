// Stand-in for the Unity player loop: the API that the Player program and the tests drive.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Engine
	{
		static List<string> sceneOrder = new List<string>();
		static Dictionary<string, List<string>> scenes = new Dictionary<string, List<string>>();
		static Dictionary<string, Func<object[], object>> android = new Dictionary<string, Func<object[], object>>();
		static string pendingLevel;
		static List<KeyValuePair<AsyncOperation, string>> pendingAsync = new List<KeyValuePair<AsyncOperation, string>>();
		static Dictionary<AsyncOperation, int> asyncFrame = new Dictionary<AsyncOperation, int>();
		static string runDir, resourcesDir;
		static bool quitSent, loading;
		static Queue<string[]> nativeMessages = new Queue<string[]>();

		public static bool QuitRequested { get; set; }

		// Where Application's data, persistent and cache folders live: UNITY_RUN_DIR, else ./run.
		public static string RunDirectory
		{
			get
			{
				if (runDir == null)
				{
					string env = Environment.GetEnvironmentVariable("UNITY_RUN_DIR");
					runDir = Path.GetFullPath(string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), "run") : env);
				}
				Directory.CreateDirectory(runDir);
				return runDir;
			}
			set { runDir = value; }
		}

		// The folder holding prefabs.txt and the text resources: found above the current and the program's folder.
		public static string ResourcesDirectory
		{
			get
			{
				if (resourcesDir == null)
					foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
						for (DirectoryInfo d = new DirectoryInfo(start); d != null && resourcesDir == null; d = d.Parent)
							if (File.Exists(Path.Combine(d.FullName, "Resources", "prefabs.txt"))) resourcesDir = Path.Combine(d.FullName, "Resources");
				return resourcesDir;
			}
			set { resourcesDir = value; Resources.Reset(); }
		}

		// Scene text: "[Name]" starts a scene, each following line is one root object (see Wiring.cs).
		public static void RegisterScenes(string text)
		{
			List<string> current = null;
			foreach (string raw in text.Split('\n'))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				if (line.StartsWith("[") && line.EndsWith("]"))
				{
					string name = line.Substring(1, line.Length - 2).Trim();
					current = new List<string>();
					if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
					scenes[name] = current;
				}
				else if (current != null) current.Add(line);
				else Debug.LogError("RegisterScenes: object line before any [Scene]: " + line);
			}
		}

		internal static string SceneName(int index) { return index >= 0 && index < sceneOrder.Count ? sceneOrder[index] : "#" + index; }

		public static void LoadFirstScene(string name) { Application.LoadLevel(name); }

		// LoadLevel: at once outside a frame, else at the end of the frame; LoadLevelAsync: at the start of the next frame.
		internal static void RequestLevel(string name, AsyncOperation op)
		{
			if (op != null)
			{
				pendingAsync.Add(new KeyValuePair<AsyncOperation, string>(op, name));
				asyncFrame[op] = Time.frameCount;
			}
			else if (Lifecycle.inFrame || loading) pendingLevel = name;
			else LoadNow(name);
		}

		static void LoadNow(string name)
		{
			List<string> lines;
			if (name == null || !scenes.TryGetValue(name, out lines))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered (Engine.RegisterScenes).");
				return;
			}
			foreach (GameObject root in Lifecycle.roots.ToArray())
				if (!root.dontDestroy) Lifecycle.DestroyNow(root);
			Application.loadedLevelName = name;
			Application.loadedLevel = sceneOrder.IndexOf(name);
			Time.levelLoadTime = Time.time;
			loading = true;
			try
			{
				List<GameObject> built;
				Lifecycle.suspended++;
				try { built = Wiring.BuildScene(lines); }
				finally { Lifecycle.suspended--; }
				foreach (GameObject root in built) Lifecycle.Activate(root);
			}
			finally { loading = false; }
		}

		/// <summary>
		/// Behaviours get only Start, Update and LateUpdate here; Unity also calls FixedUpdate and
		/// OnGUI and steps physics each frame, which this loop never does.
		/// </summary>
		public static void Frame(float deltaSeconds)
		{
			if (Lifecycle.inFrame) return;
			Lifecycle.inFrame = true;
			try
			{
				// The frame's length is whatever the caller passes, not time measured as in Unity.
				Time.Advance(deltaSeconds);
				foreach (KeyValuePair<AsyncOperation, string> p in pendingAsync.ToArray())
				{
					// An async load is built completely inside one Frame call and then marked
					// done; Unity loads in the background over an unknown number of frames.
					if (asyncFrame[p.Key] >= Time.frameCount) continue;
					pendingAsync.Remove(p);
					asyncFrame.Remove(p.Key);
					LoadNow(p.Value);
					p.Key.done = true;
				}
				Input.NextFrame();
				DeliverNativeMessages();
				foreach (MonoBehaviour mb in Lifecycle.behaviours.ToArray())
					if (Runs(mb) && !mb.started)
					{
						mb.started = true;
						Lifecycle.CallMagic(mb, "Start");
					}
				foreach (MonoBehaviour mb in Lifecycle.behaviours.ToArray())
					if (Runs(mb) && mb.started) Lifecycle.CallMagic(mb, "Update");
				Lifecycle.RunInvokes();
				Lifecycle.RunCoroutines(false);
				foreach (MonoBehaviour mb in Lifecycle.behaviours.ToArray())
					if (Runs(mb) && mb.started) Lifecycle.CallMagic(mb, "LateUpdate");
				Lifecycle.RunCoroutines(true);
				Lifecycle.RunDestroys();
				if (pendingLevel != null)
				{
					string level = pendingLevel;
					pendingLevel = null;
					LoadNow(level);
				}
				// In a built player Unity closes after OnApplicationQuit; here the message is sent
				// once and frames keep running until the caller stops calling Frame.
				if (QuitRequested && !quitSent)
				{
					quitSent = true;
					foreach (GameObject g in Lifecycle.AllObjects(true)) Lifecycle.Send(g, "OnApplicationQuit", null);
				}
			}
			finally { Lifecycle.inFrame = false; }
		}

		static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.enabledCalled && mb.enabled && mb.gameObject.activeInHierarchy; }

		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(1f / 30f); }

		// A finger on the screen; each queued event is seen by one frame.
		public static void Touch(TouchPhase phase, float x, float y) { Input.QueueTouch(phase, x, y); }

		public static void KeyDown(KeyCode key) { Input.QueueKey(key); }

		// What a phone plug-in does: SendMessage to the active GameObject of that name. As on a device, the
		// message is queued (from any thread) and delivered at the start of the next frame.
		public static void UnitySendMessage(string objectName, string method, string arg)
		{
			lock (nativeMessages) nativeMessages.Enqueue(new string[] { objectName, method, arg });
		}

		static void DeliverNativeMessages()
		{
			while (true)
			{
				string[] m;
				lock (nativeMessages)
				{
					if (nativeMessages.Count == 0) return;
					m = nativeMessages.Dequeue();
				}
				GameObject g = GameObject.Find(m[0]);
				if (g == null) Debug.LogError("UnitySendMessage: no active GameObject named " + m[0]);
				else g.SendMessage(m[1], m[2], SendMessageOptions.RequireReceiver);
			}
		}

		public static void SendPath(string path, string method, string arg)
		{
			GameObject g = Find(path);
			if (g == null) Debug.LogError("SendPath: no GameObject at " + path);
			else g.SendMessage(method, arg, SendMessageOptions.RequireReceiver);
		}

		// "Root/child/grand" (a leading "/" is allowed); "name[2]" is the third of same-named siblings;
		// active roots are preferred, inactive objects are found too.
		public static GameObject Find(string path)
		{
			string[] parts = path.TrimStart('/').Split('/');
			GameObject found = null;
			int rootIndex = 0;
			foreach (GameObject root in Lifecycle.roots.ToArray())
			{
				if (!Matches(root.name, parts[0]) || (parts[0].EndsWith("]") && rootIndex++ != Index(parts[0]))) continue;
				Transform t = root.transform;
				for (int i = 1; i < parts.Length && t != null; i++)
				{
					Transform next = null;
					int index = 0;
					foreach (Transform child in t)
						if (Matches(child.name, parts[i]) && index++ == Index(parts[i])) { next = child; break; }
					t = next;
				}
				if (t == null) continue;
				if (t.gameObject.activeInHierarchy) return t.gameObject;
				if (found == null) found = t.gameObject;
			}
			return found;
		}

		static int Index(string part)
		{
			int b = part.EndsWith("]") ? part.LastIndexOf('[') : -1;
			int n;
			return b > 0 && int.TryParse(part.Substring(b + 1, part.Length - b - 2), out n) ? n : 0;
		}

		static bool Matches(string name, string part)
		{
			if (name == part) return true;
			int b = part.EndsWith("]") ? part.LastIndexOf('[') : -1;
			return b > 0 && name == part.Substring(0, b);
		}

		// Every active GameObject, indented by depth, with its components' descriptions.
		public static string Tree()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GameObject root in Lifecycle.roots.ToArray())
				if (root.activeInHierarchy) Describe(root, 0, sb);
			return sb.ToString();
		}

		static void Describe(GameObject g, int depth, StringBuilder sb)
		{
			sb.Append(' ', depth * 2).Append(g.name);
			foreach (Component c in g.components.ToArray())
			{
				string d;
				try { d = c.Describe(); }
				catch (Exception e) { d = "error: " + e.Message; }
				if (d != null) sb.Append("  [").Append(d).Append(']');
			}
			sb.Append('\n');
			foreach (Transform t in g.transform.children.ToArray())
				if (t.go.activeSelf) Describe(t.go, depth + 1, sb);
		}

		public static void RegisterAndroidMethod(string method, Func<object[], object> handler) { android[method] = handler; }

		internal static object CallAndroid(string className, string method, object[] args)
		{
			Func<object[], object> handler;
			if (android.TryGetValue(method, out handler)) return handler(args);
			Debug.Log("AndroidJavaObject " + className + "." + method + ": no handler registered");
			return null;
		}

		internal static T Convert<T>(object value)
		{
			if (value == null) return default(T);
			if (value is T) return (T)value;
			try { return (T)System.Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture); }
			catch (Exception) { return default(T); }
		}

		// Everything gone, as at program start: objects, scenes, time, input, Android handlers, loaded resources.
		public static void Reset()
		{
			Lifecycle.Clear();
			sceneOrder.Clear();
			scenes.Clear();
			android.Clear();
			pendingLevel = null;
			pendingAsync.Clear();
			lock (nativeMessages) nativeMessages.Clear();
			asyncFrame.Clear();
			QuitRequested = false;
			quitSent = false;
			runDir = null;
			PlayerPrefs.Reload();
			Time.Reset();
			Input.Reset();
			Resources.Reset();
			Application.loadedLevelName = null;
			Application.loadedLevel = 0;
		}
	}
}

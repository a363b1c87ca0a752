// Stand-in for UnityEngine.Resources and TextAsset: text files of Resources/ and the lines of Resources/prefabs.txt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] _bytes = new byte[0];
		public string text { get { return Encoding.UTF8.GetString(_bytes); } set { _bytes = Encoding.UTF8.GetBytes(value ?? ""); } }
		public byte[] bytes { get { return _bytes; } internal set { _bytes = value; } }
	}

	public static class Resources
	{
		static Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static Dictionary<string, string> lines;
		static string linesFrom;

		internal static void Reset()
		{
			cache.Clear();
			lines = null;
		}

		public static Object Load(string path)
		{
			Object o;
			if (cache.TryGetValue(path, out o)) return o;
			string dir = Engine.ResourcesDirectory;
			if (dir == null) return null;
			foreach (string ext in new string[] { ".txt", ".json", ".bytes" })
			{
				string file = Path.Combine(dir, path + ext);
				if (!File.Exists(file)) continue;
				TextAsset t = new TextAsset();
				t.name = Path.GetFileName(path);
				t.bytes = File.ReadAllBytes(file);
				cache[path] = t;
				return t;
			}
			// If Resources/prefabs.txt does not exist, File.ReadAllLines in ReadPrefabs throws
			// here, while Unity's Resources.Load gives null for a path it cannot find.
			if (lines == null || linesFrom != dir) ReadPrefabs(dir);
			string line;
			if (!lines.TryGetValue(path, out line)) return null;
			o = Wiring.BuildResource(line);
			if (o != null) cache[path] = o;
			return o;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o = Load(path);
			if (o == null || systemTypeInstance.IsInstanceOfType(o)) return o;
			GameObject go = o as GameObject;
			if (go != null && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
			return null;
		}

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		static void ReadPrefabs(string dir)
		{
			lines = new Dictionary<string, string>();
			linesFrom = dir;
			foreach (string raw in File.ReadAllLines(Path.Combine(dir, "prefabs.txt")))
			{
				string l = raw.Trim();
				if (l.Length == 0 || l.StartsWith("#")) continue;
				string path = Wiring.RootPath(l);
				int hash = path.IndexOf('#');
				if (hash >= 0) path = path.Substring(0, hash).Trim();
				lines[path] = l;
			}
		}
	}
}

// Stand-in for UnityEngine.Debug: log lines to standard output; drawing is a no-op.
using System;

namespace UnityEngine
{
	public sealed class Debug
	{
		static readonly object s_Lock = new object();

		static void Write(string prefix, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			lock (s_Lock)
			{
				Console.Out.WriteLine(prefix + text);
				Console.Out.Flush();
			}
		}

		public static void Log(object message) { Write("", message); }
		/// <summary>
		/// The context is dropped here; Unity links the message to that object.
		/// </summary>
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }

		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void Break() { }

		/// <summary>
		/// Always true here; Unity gives false in non-development players.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
	}
}

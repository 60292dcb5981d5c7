// Stand-in for the engine's Debug (UnityEngine): each line goes to the console and to Player.Log.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static void Write(string line) { Console.WriteLine(line); Player.Log.Add(line); }
		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Write("Warning: " + message); }
		public static void LogError(object message) { Write("Error: " + message); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogException(Exception exception) { Write("Exception: " + exception); }
		public static void ClearDeveloperConsole() { }
	}
}

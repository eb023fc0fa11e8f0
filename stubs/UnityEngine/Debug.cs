// Stand-in for UnityEngine.Debug (Unity engine, not rebuilt): log messages go to standard output.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Console.WriteLine("Error: " + (message == null ? "Null" : message.ToString())); }
		// Lines are drawn only in the editor's scene view, which does not exist here.
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}
}

// Stand-in for UnityEngine.Application (Unity engine, not rebuilt): scene loading by name, quit and URL opening reported on standard output.
using System;

namespace UnityEngine
{
	public static class Application
	{
		public static string loadedLevelName { get { return Engine.loadedName; } }
		public static bool isEditor { get { return false; } }
		public static int targetFrameRate { get; set; } = -1;

		// Like the engine, the load happens at the end of the current (or next) frame, also when a host command asks for it.
		public static void LoadLevel(string name) { Engine.pendingLoad = name; }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			var op = new AsyncOperation();
			op.scene = name;
			Engine.loads.Add(op);
			return op;
		}

		public static void Quit()
		{
			Console.WriteLine("Application.Quit");
			EngineHost.QuitRequested = true;
			PlayerPrefs.Save();
		}

		public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL: " + url); }
	}
}

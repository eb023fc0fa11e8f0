// Stand-in for UnityEngine.Input (Unity engine, not rebuilt): axes, key presses and touches fed by EngineHost.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static readonly List<KeyCode> pendingKeys = new List<KeyCode>();
		internal static readonly Queue<Touch> pendingTouches = new Queue<Touch>();
		static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static Touch[] current = new Touch[0];

		public static float GetAxisRaw(string axisName) { float v; axes.TryGetValue(axisName, out v); return v; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		public static int touchCount { get { return current.Length; } }
		public static Touch[] touches { get { return (Touch[])current.Clone(); } }

		// Keys pressed since the last frame count for this frame only; one queued touch is seen per frame.
		internal static void BeginFrame()
		{
			keys = new HashSet<KeyCode>(pendingKeys);
			pendingKeys.Clear();
			current = pendingTouches.Count > 0 ? new[] { pendingTouches.Dequeue() } : new Touch[0];
		}
	}

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
		public Vector2 deltaPosition;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319
	}
}

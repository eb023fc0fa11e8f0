// Stand-in for Unity's Handheld, immediate-mode GUI, Analytics and Advertisements APIs (Unity engine, not rebuilt):
// nothing is shown; vibration, GUI button clicks, analytics events and ad views are reported on standard output.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Handheld
	{
		public static void Vibrate() { Console.WriteLine("Handheld.Vibrate"); }
	}

	public static class GUI
	{
		// True when the host clicked a button with this label for this frame; the click is reported.
		public static bool Button(Rect position, string text)
		{
			if (!EngineHost.ConsumeGuiClick(text)) return false;
			Console.WriteLine("GUI.Button: " + text);
			return true;
		}
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }

	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Console.WriteLine("Analytics.CustomEvent: " + customEventName + " {" + string.Join(",", eventData.Select(p => p.Key + "=" + Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture))) + "}");
			return AnalyticsResult.Ok;
		}
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	// Always ready; showing a placement reports a fully watched video.
	public static class Advertisement
	{
		public static bool IsReady() { return true; }
		public static bool IsReady(string placementId) { return true; }
		public static void Show(string placementId, ShowOptions showOptions)
		{
			Console.WriteLine("Advertisement.Show: " + placementId);
			if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(ShowResult.Finished);
		}
	}
}

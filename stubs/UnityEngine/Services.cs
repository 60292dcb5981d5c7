// Stand-in for the engine's Analytics, Advertisements and SceneManagement (UnityEngine.*): events and ads are recorded; an ad is ready only when the host says so.
using System;
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }

	public static class Analytics
	{
		// Every custom event sent, with its data (stand-in record).
		public static readonly List<KeyValuePair<string, IDictionary<string, object>>> Events = new List<KeyValuePair<string, IDictionary<string, object>>>();
		static Analytics() { Player.OnReset += Events.Clear; }

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
			Debug.Log("Analytics: " + customEventName);
			return AnalyticsResult.Ok;
		}
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool isInitialized { get; private set; }
		static Advertisement() { Player.OnReset += () => isInitialized = false; }

		public static void Initialize(string gameId, bool testMode = false)
		{
			isInitialized = true;
			Debug.Log("Ads initialized for " + gameId);
		}

		public static bool IsReady(string placementId = null) { return isInitialized && Player.AdReady; }

		// Shows at once when ready and answers Player.AdResult; otherwise answers Failed.
		public static void Show(string placementId = null, ShowOptions options = null)
		{
			ShowResult r = ShowResult.Failed;
			if (IsReady(placementId))
			{
				r = Player.AdResult;
				Debug.Log("Ad shown: " + placementId + ", " + r);
			}
			else Debug.LogError("Ad placement " + placementId + " is not ready");
			if (options != null && options.resultCallback != null) options.resultCallback(r);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	// Only the namespace is used (a script's using directive); a namespace needs a type to exist.
	public static class SceneManager { }
}

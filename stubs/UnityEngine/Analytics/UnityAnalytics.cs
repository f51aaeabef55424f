// Stand-in for the Unity engine (UnityEngine.Cloud.Analytics): records the calls for tests; no network. Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine.Cloud.Analytics
{
	public enum AnalyticsResult { Ok = 0, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

	// Events and the app id are cleared by Host.Reset.
	public static class UnityAnalytics
	{
		public static readonly List<KeyValuePair<string, Dictionary<string, object>>> Events = new List<KeyValuePair<string, Dictionary<string, object>>>();
		public static string AppId { get; private set; }

		static UnityAnalytics() { Host.Resetting += () => { Events.Clear(); AppId = null; }; }

		public static AnalyticsResult StartSDK(string appId)
		{
			AppId = appId;
			return AnalyticsResult.Ok;
		}

		// The data is copied as sent.
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Events.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName,
				eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData)));
			return AnalyticsResult.Ok;
		}
	}
}

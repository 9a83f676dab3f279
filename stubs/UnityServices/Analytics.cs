// Stand-in for Unity Analytics (UnityEngine.Analytics): records each custom event's name in a list and the log.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

	public static class Analytics
	{
		// Names of the events sent so far, in order.
		public static readonly List<string> Events = new List<string>();

		public static AnalyticsResult CustomEvent(string customEventName)
		{
			return CustomEvent(customEventName, null);
		}

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			if (string.IsNullOrEmpty(customEventName)) return AnalyticsResult.InvalidData;
			Events.Add(customEventName);
			Debug.Log("[analytics] " + customEventName);
			return AnalyticsResult.Ok;
		}
	}
}

// Stand-in for KHD's FlurryAnalytics (KHD Flurry plugin, not available here).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace KHD
{
	/// <summary>
	/// Each method only logs; nothing reaches Flurry.
	/// </summary>
	public class FlurryAnalytics : SingletonCrossSceneAutoCreate<FlurryAnalytics>
	{
		public void LogEventWithParameters(string eventName, Dictionary<string, string> parameters)
		{
			Debug.Log("Flurry: event " + eventName + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}");
		}

		public void LogEvent(string eventName, bool isTimed)
		{
			Debug.Log("Flurry: event " + eventName + (isTimed ? " (timed)" : ""));
		}

		public void EndTimedEvent(string eventName)
		{
			Debug.Log("Flurry: end timed event " + eventName);
		}

		public void SetUserId(string userId)
		{
			Debug.Log("Flurry: user id " + userId);
		}
	}
}

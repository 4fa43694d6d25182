// Stand-in for UnityEngine's Social API (a platform that never signs in) and Unity Analytics (logs) (Unity engine, not available here).
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		static readonly LocalPlatform platform = new LocalPlatform();

		public static ISocialPlatform Active { get { return platform; } }
		public static ILocalUser localUser { get { return platform.localUser; } }

		public static void LoadAchievements(Action<IAchievement[]> callback) { callback(new IAchievement[0]); }

		sealed class LocalPlatform : ISocialPlatform
		{
			readonly LocalUser user = new LocalUser();

			public ILocalUser localUser { get { return user; } }

			public void ReportProgress(string achievementID, double progress, Action<bool> callback)
			{
				Debug.Log("Social: ReportProgress " + achievementID + " " + progress + " (not signed in)");
				if (callback != null)
				{
					callback(false);
				}
			}

			public void ShowAchievementsUI() { Debug.Log("Social: ShowAchievementsUI (not signed in)"); }
		}

		sealed class LocalUser : ILocalUser
		{
			public string id { get { return "0"; } }
			public bool authenticated { get { return false; } }

			public void Authenticate(Action<bool> callback)
			{
				if (callback != null)
				{
					callback(false);
				}
			}
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowAchievementsUI();
	}

	public interface IUserProfile
	{
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok,
		NotInitialized,
		AnalyticsDisabled
	}

	public static class Analytics
	{
		/// <summary>
		/// Only logs the event and returns Ok; unlike Unity Analytics, nothing is sent anywhere.
		/// </summary>
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			var parts = new List<string>();
			if (eventData != null)
			{
				foreach (var p in eventData)
				{
					parts.Add(p.Key + "=" + p.Value);
				}
			}
			Debug.Log("Analytics: " + customEventName + " {" + string.Join(", ", parts) + "}");
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult SetUserId(string userId)
		{
			Debug.Log("Analytics: user " + userId);
			return AnalyticsResult.Ok;
		}
	}
}

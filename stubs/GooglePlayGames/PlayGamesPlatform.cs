// Stand-in for the Google Play Games SDK (GooglePlayGames, GooglePlayGames.BasicApi): once activated, Social signs in the local player while the device is online, and keeps reported achievements in memory.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		public static PlayGamesPlatform Instance { get; private set; }
		public static bool DebugLogEnabled;
		// Progress (percent) of each achievement the service accepted (stand-in record).
		public static readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();
		// The game's achievements as set up on the service; the host fills it (stand-in record).
		public static readonly List<IAchievementDescription> Descriptions = new List<IAchievementDescription>();
		static PlayGamesPlatform() { Player.OnReset += () => { Instance = null; DebugLogEnabled = false; Achievements.Clear(); Descriptions.Clear(); }; }

		readonly ILocalUser user = new LocalUser(true);
		public ILocalUser localUser { get { return user; } }

		public static void InitializeInstance(PlayGamesClientConfiguration configuration) { }

		public static PlayGamesPlatform Activate()
		{
			if (Instance == null) Instance = new PlayGamesPlatform();
			Social.Active = Instance;
			return Instance;
		}

		public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) { callback(Descriptions.ToArray()); }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool ok = user.authenticated;
			if (ok) Achievements[achievementID] = Math.Max(progress, Achievements.TryGetValue(achievementID, out double was) ? was : 0);
			if (DebugLogEnabled || !ok) Debug.Log("Play Games: achievement " + achievementID + " " + progress + (ok ? "" : " not reported, not signed in"));
			if (callback != null) callback(ok);
		}
	}
}

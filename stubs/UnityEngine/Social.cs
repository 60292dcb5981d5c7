// Stand-in for the engine's Social API (UnityEngine, UnityEngine.SocialPlatforms): calls go to the active platform; with none activated, or with no internet, sign-in fails.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
		bool underage { get; }
	}

	public interface IAchievementDescription
	{
		string id { get; }
		string title { get; }
		string unachievedDescription { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
	}

	// The person on this device; signs in only where a sign-in service is there and the device is online.
	internal class LocalUser : ILocalUser
	{
		readonly bool service;
		public LocalUser(bool service) { this.service = service; }
		public string userName { get { return authenticated ? Environment.UserName : ""; } }
		public string id { get { return authenticated ? "local" : "0"; } }
		public bool authenticated { get; private set; }
		public bool underage { get { return false; } }

		public void Authenticate(Action<bool> callback)
		{
			bool online = Application.internetReachability != NetworkReachability.NotReachable;
			authenticated = service && online;
			Debug.Log(authenticated ? "Social: signed in as " + userName : service ? "Social: sign-in failed, no internet" : "Social: no sign-in service");
			if (callback != null) callback(authenticated);
		}
	}

	// The platform in place before any is activated: no service behind it.
	public class Local : ISocialPlatform
	{
		readonly ILocalUser user = new LocalUser(false);
		public ILocalUser localUser { get { return user; } }
		public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) { callback(new IAchievementDescription[0]); }
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Debug.Log("Social: no service to report " + achievementID);
			if (callback != null) callback(false);
		}
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		public static ISocialPlatform Active = new Local();
		static Social() { Player.OnReset += () => Active = new Local(); }

		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) { Active.LoadAchievementDescriptions(callback); }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
	}
}

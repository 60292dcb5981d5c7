// Stand-in for the Facebook SDK's FB, AccessToken and result interfaces (Facebook.Unity); the delegates are the SDK's own in src/Facebook/Unity. Log-in grants the asked permissions to the local user; shares are recorded.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult { }

	public interface IShareResult : IResult
	{
		string PostId { get; }
	}

	class Result : ILoginResult, IShareResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public string PostId { get; set; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string UserId { get; private set; }
		public IEnumerable<string> Permissions { get; private set; }
		internal AccessToken(string userId, IEnumerable<string> permissions) { UserId = userId; Permissions = permissions; }
	}

	public static class FB
	{
		// Links shared through FeedShare, in order (stand-in record).
		public static readonly List<Uri> Shared = new List<Uri>();
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }
		static FB() { Player.OnReset += () => { Shared.Clear(); IsInitialized = false; AccessToken.CurrentAccessToken = null; }; }

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
		{
			IsInitialized = true;
			Debug.Log("FB initialized");
			// onHideUnity is ignored here, unlike the SDK, which calls it when its dialogs cover
			// the game.
			if (onInitComplete != null) onInitComplete();
		}

		public static void ActivateApp() { Debug.Log("FB app activated"); }

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			var r = new Result();
			if (!IsInitialized) r.Error = "FB.Init() has not been called";
			else
			{
				// Unlike the SDK's log-in dialog, this grants every asked permission at once to
				// user id "local", and Cancelled stays false.
				AccessToken.CurrentAccessToken = new AccessToken("local", new List<string>(permissions ?? new string[0]));
				Debug.Log("FB logged in");
			}
			if (callback != null) callback(r);
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
			Debug.Log("FB logged out");
		}

		public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
		{
			var r = new Result();
			if (!IsInitialized) r.Error = "FB.Init() has not been called";
			else
			{
				Shared.Add(link);
				r.PostId = "local_" + Shared.Count;
				Debug.Log("FB feed shared " + link);
			}
			if (callback != null) callback(r);
		}
	}
}

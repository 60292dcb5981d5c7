// Stand-in for the Steamworks SDK (Steamworks, SteamManager): with the Steam client running (Player.SteamRunning) stats calls succeed and raise their callbacks at once; without it they throw, as the SDK does.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
	public struct GameOverlayActivated_t { public byte m_bActive; }
	public struct UserStatsReceived_t { }
	public struct UserStatsStored_t { }
	public struct UserAchievementStored_t { }

	public class Callback<T>
	{
		public delegate void DispatchDelegate(T param);
		static readonly List<DispatchDelegate> handlers = new List<DispatchDelegate>();
		static Callback() { Player.OnReset += handlers.Clear; }

		public static Callback<T> Create(DispatchDelegate func)
		{
			handlers.Add(func);
			return new Callback<T>();
		}

		internal static void Raise(T value) { foreach (DispatchDelegate h in handlers.ToArray()) h(value); }
	}

	public static class SteamUserStats
	{
		// Calls the Steam client carried out, e.g. "RequestCurrentStats", "ResetAllStats(True)" (stand-in record).
		public static readonly List<string> Calls = new List<string>();
		static SteamUserStats() { Player.OnReset += Calls.Clear; }

		public static bool RequestCurrentStats()
		{
			if (!Player.SteamRunning) throw new System.InvalidOperationException("Steamworks is not initialized.");
			Calls.Add("RequestCurrentStats");
			Callback<UserStatsReceived_t>.Raise(new UserStatsReceived_t());
			return true;
		}

		// The client clears the stats (and achievements when asked) and reports them stored.
		public static bool ResetAllStats(bool bAchievementsToo)
		{
			if (!Player.SteamRunning) throw new System.InvalidOperationException("Steamworks is not initialized.");
			Calls.Add("ResetAllStats(" + bAchievementsToo + ")");
			Callback<UserStatsStored_t>.Raise(new UserStatsStored_t());
			return true;
		}
	}
}

public static class SteamManager
{
	public static bool Initialized { get { return Player.SteamRunning; } }
}

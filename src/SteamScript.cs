/*
 * Connects to Steam user stats through Steamworks.NET. Each entry point returns at once if
 * SteamManager is not initialized. OnEnable registers callbacks for overlay and stats events, and
 * Start asks Steam for the current stats, which come back asynchronously through
 * OnUserStatsReceived. The callback handlers currently do nothing.
 */
using UnityEngine;

public class SteamScript : MonoBehaviour {
	
	/// <summary>
	/// The callback objects are kept in fields so their registrations stay referenced for as long
	/// as this component exists.
	/// </summary>
	protected Steamworks.Callback<Steamworks.GameOverlayActivated_t> m_GameOverlayActivated;
	protected Steamworks.Callback<Steamworks.UserStatsReceived_t> m_UserStatsReceived;
	protected Steamworks.Callback<Steamworks.UserStatsStored_t> m_UserStatsStored;
	protected Steamworks.Callback<Steamworks.UserAchievementStored_t> m_UserAchievementStored;
	
	public void PrintDebugLog()
	{
		
	}

	public static void Reset(){
		if (!SteamManager.Initialized){
			return;
		}
		
		// The true argument also clears achievements along with the stats.
		Steamworks.SteamUserStats.ResetAllStats(true);
	
	}

	protected void Start () {
		if (!SteamManager.Initialized){return;}
		Steamworks.SteamUserStats.RequestCurrentStats();
		
		PrintDebugLog();
	}

	/// <summary>
	/// Called when the component becomes enabled and active.
	/// </summary>
	protected void OnEnable()
	{
		if (!SteamManager.Initialized)
			return;

		// Each enable creates new callback objects, replacing those from an earlier enable.
		m_GameOverlayActivated = Steamworks.Callback<Steamworks.GameOverlayActivated_t>.Create (OnGameOverlayActivated);
		m_UserStatsReceived = Steamworks.Callback<Steamworks.UserStatsReceived_t>.Create(OnUserStatsReceived);
		m_UserStatsStored = Steamworks.Callback<Steamworks.UserStatsStored_t>.Create(OnUserStatsStored);
		m_UserAchievementStored = Steamworks.Callback<Steamworks.UserAchievementStored_t>.Create(OnUserAchievementStored);
	}

	/// <summary>
	/// Raising game overlay
	/// </summary>
	/// <param name="pCallback">P callback.</param>
	protected void OnGameOverlayActivated( Steamworks.GameOverlayActivated_t pCallback){
		// A nonzero m_bActive means the overlay was opened, and zero means it was closed.
		if (pCallback.m_bActive!=0){
		}
		else{
		}
	}

	protected void OnUserStatsReceived( Steamworks.UserStatsReceived_t pCallback )
	{
	}

	protected void OnUserStatsStored( Steamworks.UserStatsStored_t pCallback )
	{
	}

	protected void OnUserAchievementStored( Steamworks.UserAchievementStored_t pCallback )
	{
	}
	

}

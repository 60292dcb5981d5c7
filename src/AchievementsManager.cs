/*
 * Reports an achievement to the platform's social service as fully done (100), uses the enum's
 * position to pick the id from ids, and logs whether the report succeeded.
 */
using UnityEngine;

/// <summary>
/// Достижения: отмечаются выполненными (100%).
/// </summary>
public static class AchievementsManager {
	public enum Achievement {
		DontTouchGlowBottle
	}

	// id по порядку Achievement
	private static readonly string[] ids = {
		GooglePlayGamesConstants.achievement_dont_touch_the_glow_bottle
	};

	public static void DoAchievement(Achievement achievement) {
		Social.ReportProgress(ids[(int)achievement], 100.0, success => Debug.Log("Achievement " + achievement + ": " + success));
	}
}

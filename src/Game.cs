/*
 * Wraps PlayerPrefs with typed getters and setters for the saved settings, flags and progress,
 * each with its own key and default.
 */
using UnityEngine;

public static class Game
{
	public static float GetVolumeSound() { return PlayerPrefs.GetFloat("VolumeSound", 1f); }
	public static void SetVolumeSound(float value) { PlayerPrefs.SetFloat("VolumeSound", value); }

	public static float GetVolumeMusic() { return PlayerPrefs.GetFloat("VolumeMusic", 1f); }
	public static void SetVolumeMusic(float value) { PlayerPrefs.SetFloat("VolumeMusic", value); }

	// номер сцены в билде, 0 - сохранённой сцены нет
	public static int GetCurrentScene() { return PlayerPrefs.GetInt("CurrentScene", 0); }
	public static void SetCurrentScene(int scene) { PlayerPrefs.SetInt("CurrentScene", scene); }

	public static int GetCurrentAct() { return PlayerPrefs.GetInt("CurrentAct", 0); }
	public static void SetCurrentAct(int act) { PlayerPrefs.SetInt("CurrentAct", act); }

	public static int GetOpenedScene() { return PlayerPrefs.GetInt("OpenedScene", 0); }
	// отметка открытых сцен только растёт
	public static void SetOpenedScene(int scene)
	{
		// With 8 saved, SetOpenedScene(5) writes nothing and SetOpenedScene(9) writes 9.
		if (GetOpenedScene() < scene)
			PlayerPrefs.SetInt("OpenedScene", scene);
	}

	public static int GetGlowingJarStatus() { return PlayerPrefs.GetInt("GlowingJar", 0); }
	public static void SetGlowingJarStatus(int status) { PlayerPrefs.SetInt("GlowingJar", status); }

	/// <summary>
	/// The default is 1, so a fresh install counts as the first run until SetIsFirstRunning stores
	/// 0.
	/// </summary>
	public static bool IsFirstRunning() { return PlayerPrefs.GetInt("FirstRunning", 1) == 1; }
	public static void SetIsFirstRunning() { PlayerPrefs.SetInt("FirstRunning", 0); }

	public static bool IsAlreadyRate() { return PlayerPrefs.GetInt("AlreadyRate", 0) == 1; }
	public static void SetIsAlreadyRate() { PlayerPrefs.SetInt("AlreadyRate", 1); }

	/// <summary>
	/// English is the default until a language is stored; ClerkGame reads and writes the language
	/// through this pair.
	/// </summary>
	public static string GetLanguage() { return PlayerPrefs.GetString("Language", "en"); }
	public static void SetLanguage(string language) { PlayerPrefs.SetString("Language", language); }

	// последняя глава (сцена 17) открыта
	public static bool IsGameOver() { return 17 <= GetOpenedScene(); }

	// только прогресс: громкость, язык и флаги остаются
	public static void ResetSaveData()
	{
		// The deleted keys return their defaults again: scene and act 0, no opened scene, and jar
		// status 0.
		PlayerPrefs.DeleteKey("CurrentScene");
		PlayerPrefs.DeleteKey("CurrentAct");
		PlayerPrefs.DeleteKey("OpenedScene");
		PlayerPrefs.DeleteKey("GlowingJar");
	}
}

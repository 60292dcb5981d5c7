/*
 * Serves localized strings by id for the language stored in Game. The language's text resource is
 * loaded lazily and only one language is cached at a time. GetText reloads the cache when the
 * current language differs from the cached one, and an unknown id gives an empty string.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ClerkGame
{
	// порядок как у картинок языков в MainMenu и окна выбора языка
	public static readonly string[] Languages = {"en", "ru"};

	private static Dictionary<int, string> texts;
	private static string textsLanguage;

	public static string GetCurrentLanguage()
	{
		return Game.GetLanguage();
	}

	public static void SetLanguage(string language)
	{
		Game.SetLanguage(language);
	}

	public static void SetNextLanguage()
	{
		int index = System.Array.IndexOf(Languages, GetCurrentLanguage());
		// The list cycles: en at index 0 gives ru, and ru at index 1 wraps to 0. A language not in
		// the list gives -1, which also picks index 0.
		SetLanguage(Languages[(index + 1) % Languages.Length]);
	}

	public static string GetText(int id)
	{
		string language = GetCurrentLanguage();
		if (language != textsLanguage)
			Load(language);
		string text;
		return texts.TryGetValue(id, out text) ? text : string.Empty;
	}

	// строки вида "id<TAB>текст", переводы строк записаны как \n
	private static void Load(string language)
	{
		texts = new Dictionary<int, string>();
		textsLanguage = language;
		foreach (string line in Resources.Load<TextAsset>("Texts/" + language).text.Split('\n'))
		{
			string[] parts = line.Split(new[] {'\t'}, 2);
			if (parts.Length == 2)
				texts[int.Parse(parts[0])] = parts[1];
		}
	}
}

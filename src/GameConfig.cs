using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's settings: where the language texts are and what PlayerPrefs key holds the chosen
/// language, the ads and shop numbers, and whether multiplayer is offered.
/// </summary>
public static class GameConfig
{
	public static string languagePlayerProfileKey = "Language";
	public static string languageFilePrefix = "Language_";
	public static string languageFolder = "Localization/";
	public static bool isMultiplayerEnabled = true;

	static Dictionary<string, int> config = new Dictionary<string, int>
	{
		{ "MinNextInterstitialTimeInMin", 3 },
		{ "TripFirstInterstitialTimeInMin", 10 },
		{ "TripNextInterstitialTimeInMin", 5 },
		{ "NoAdsFirstDay", 1 },
		{ "WatchRewardVideoAdDelayInMinutes", 60 },
		{ "WatchRewardVideoAdGold", 100 },
	};

	public static int GetConfigValueAsInt(string key)
	{
		int val;
		if (config.TryGetValue(key, out val))
			return val;
		Debug.Log("GameConfig: no value " + key);
		return 0;
	}

	static TextAsset LoadLanguage(string code)
	{
		if (string.IsNullOrEmpty(code))
			return null;
		return Resources.Load(languageFolder + languageFilePrefix + code, typeof(TextAsset)) as TextAsset;
	}

	public static bool HaveLanguageData(string code)
	{
		return LoadLanguage(code) != null;
	}

	/// <summary>
	/// The language file's text, or "" when the game ships no file for that code.
	/// </summary>
	public static string GetLanguageData(string code)
	{
		TextAsset asset = LoadLanguage(code);
		return asset != null ? asset.text : string.Empty;
	}
}

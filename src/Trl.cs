/*
 * Keeps the game's translation table in static state, which the first Has, Get or GetLanguage call
 * loads through Init. Init picks the language from the saved preference or the system language,
 * loads English and then that language, and saves the choice. SetLanguage and
 * SetDownloadedLanguage switch languages later, and Reload rebuilds from scratch. A change of the
 * device's system language between sessions discards the saved choice. Get falls back to returning
 * the key itself, so a missing entry shows its key instead of failing.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public partial class Trl : MonoBehaviour
{
	/// <summary>
	/// Set on every language load attempt and never cleared in this class, so other code can poll
	/// it for a language change.
	/// </summary>
	[NonSerialized]
	public static bool changed;
	[NonSerialized]
	private static Hashtable data;
	[NonSerialized]
	private static bool initialized;
	[NonSerialized]
	public static bool updatedChangedSystemLanguageID;
	[NonSerialized]
	private static string current = string.Empty;

	/// <summary>
	/// Maps Unity's system language to the two-letter codes used for language data; any language
	/// not listed gives "EN".
	/// </summary>
	public static string GetSystemLanguageID()
	{
		var systemLanguage = Application.systemLanguage;
		string result = "EN";
		if (systemLanguage == SystemLanguage.Afrikaans)
			result = "AF";
		else if (systemLanguage == SystemLanguage.Arabic)
			result = "AR";
		else if (systemLanguage == SystemLanguage.Basque)
			result = "BS";
		else if (systemLanguage == SystemLanguage.Belarusian)
			result = "BL";
		else if (systemLanguage == SystemLanguage.Bulgarian)
			result = "BG";
		else if (systemLanguage == SystemLanguage.Catalan)
			result = "CL";
		else if (systemLanguage == SystemLanguage.Chinese)
			result = "CH";
		else if (systemLanguage == SystemLanguage.Czech)
			result = "CZ";
		else if (systemLanguage == SystemLanguage.Danish)
			result = "DN";
		else if (systemLanguage == SystemLanguage.Dutch)
			result = "NL";
		else if (systemLanguage == SystemLanguage.English)
			result = "EN";
		else if (systemLanguage == SystemLanguage.Estonian)
			result = "ET";
		else if (systemLanguage == SystemLanguage.Faroese)
			result = "FA";
		else if (systemLanguage == SystemLanguage.Finnish)
			result = "FI";
		else if (systemLanguage == SystemLanguage.French)
			result = "FR";
		else if (systemLanguage == SystemLanguage.German)
			result = "GE";
		else if (systemLanguage == SystemLanguage.Greek)
			result = "GR";
		else if (systemLanguage == SystemLanguage.Hebrew)
			result = "IL";
		else if (systemLanguage == SystemLanguage.Icelandic)
			result = "IC";
		else if (systemLanguage == SystemLanguage.Indonesian)
			result = "IN";
		else if (systemLanguage == SystemLanguage.Italian)
			result = "IT";
		else if (systemLanguage == SystemLanguage.Japanese)
			result = "JP";
		else if (systemLanguage == SystemLanguage.Korean)
			result = "KO";
		else if (systemLanguage == SystemLanguage.Latvian)
			result = "LV";
		else if (systemLanguage == SystemLanguage.Lithuanian)
			result = "LT";
		else if (systemLanguage == SystemLanguage.Norwegian)
			result = "NO";
		else if (systemLanguage == SystemLanguage.Polish)
			result = "PL";
		else if (systemLanguage == SystemLanguage.Portuguese)
			result = "PT";
		else if (systemLanguage == SystemLanguage.Romanian)
			result = "RO";
		else if (systemLanguage == SystemLanguage.Russian)
			result = "RU";
		else if (systemLanguage == SystemLanguage.SerboCroatian)
			result = "SC";
		else if (systemLanguage == SystemLanguage.Slovak)
			result = "SK";
		else if (systemLanguage == SystemLanguage.Slovenian)
			result = "SL";
		else if (systemLanguage == SystemLanguage.Spanish)
			result = "ES";
		else if (systemLanguage == SystemLanguage.Swedish)
			result = "SE";
		else if (systemLanguage == SystemLanguage.Thai)
			result = "TH";
		else if (systemLanguage == SystemLanguage.Turkish)
			result = "TR";
		else if (systemLanguage == SystemLanguage.Ukrainian)
			result = "UA";
		else if (systemLanguage == SystemLanguage.Vietnamese)
			result = "VT";
		else if (systemLanguage == SystemLanguage.Hungarian)
			result = "HU";
		else
			result = "EN";
		return result;
	}

	/// <summary>
	/// Runs at most once per session. When the system language differs from the one stored last
	/// time, it deletes the saved language choice and the "syschecked" keys for both the old and
	/// the new system language, so GetCurrentLanguageCode falls back to the new system language.
	/// </summary>
	public static void UpdateChangedSystemLanguageID()
	{
		if (updatedChangedSystemLanguageID)
			return;
		updatedChangedSystemLanguageID = true;
		var systemLanguageID = GetSystemLanguageID();
		if (PlayerPrefs.HasKey("LastSystemLanguageID"))
		{
			string lastSystemLanguageID = PlayerPrefs.GetString("LastSystemLanguageID");
			if (lastSystemLanguageID != systemLanguageID)
			{
				PlayerPrefs.DeleteKey(GameConfig.languagePlayerProfileKey);
				PlayerPrefs.DeleteKey(GameConfig.languageFilePrefix + lastSystemLanguageID + "_" + "syschecked");
				PlayerPrefs.DeleteKey(GameConfig.languageFilePrefix + systemLanguageID + "_" + "syschecked");
			}
		}
		PlayerPrefs.SetString("LastSystemLanguageID", systemLanguageID);
	}

	/// <summary>
	/// Loads English and keeps its table, then loads lan fresh. It logs keys found only in lan and
	/// keys missing from lan with their English text. It then clears all state, so the next lookup
	/// runs Init again.
	/// </summary>
	public static void Test(string lan)
	{
		SetLanguage("EN", true, false);
		Hashtable english = data;
		data = null;
		initialized = false;
		current = string.Empty;
		SetLanguage(lan, true, false);
		int count = 0;
		string keys = string.Empty;
		foreach (DictionaryEntry entry in data)
		{
			if (!english.ContainsKey(entry.Key))
			{
				keys += entry.Key + "\n";
				count++;
			}
		}
		if (count > 0)
			Debug.Log("----------- loc" + lan + " - " + count + " extra keys:\n" + keys);
		keys = string.Empty;
		string full = string.Empty;
		count = 0;
		foreach (DictionaryEntry entry in english)
		{
			if (!data.ContainsKey(entry.Key))
			{
				keys += entry.Key + "\n";
				// Continuation lines of multi-line values are indented by one space in the dump.
				full += entry.Key + "=" + (entry.Value as string).Replace("\n", "\n ") + "\n";
				count++;
			}
		}
		if (count > 0)
			Debug.Log("----------- loc " + lan + " - " + count + " missing keys:\n" + keys + "\n\n----------- Full\n" + full);
		data = null;
		initialized = false;
		current = string.Empty;
	}

	public static bool LoadTestedLocalization()
	{
		return false;
	}

	public static void Init()
	{
		// LoadTestedLocalization always returns false, so only the else branch runs.
		if (LoadTestedLocalization())
			initialized = true;
		else
		{
			UpdateChangedSystemLanguageID();
			string currentLanguageCode = GetCurrentLanguageCode();
			// English is loaded first with duplicate reporting, then the chosen language only when
			// it differs.
			SetLanguage("EN", true, false);
			if (currentLanguageCode != "EN")
				SetLanguage(currentLanguageCode, false, false);
			PlayerPrefs.SetString(GameConfig.languagePlayerProfileKey, currentLanguageCode);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Returns the loaded language if there is one. Otherwise it uses the saved preference, or else
	/// the system language, replaced by "EN" when GameConfig has no data for it.
	/// </summary>
	public static string GetCurrentLanguageCode()
	{
		string result;
		if (current.Length > 0)
			result = current;
		else
		{
			string code = null;
			if (PlayerPrefs.HasKey(GameConfig.languagePlayerProfileKey))
				code = PlayerPrefs.GetString(GameConfig.languagePlayerProfileKey);
			else
				code = GetSystemLanguageID();
			if (!GameConfig.HaveLanguageData(code))
				code = "EN";
			result = code;
		}
		return result;
	}

	/// <summary>
	/// With initialized false, GetLanguage runs Init, which does the actual reload. The following
	/// SetLanguage then only saves the preference, because the private overload returns early when
	/// lan already equals current.
	/// </summary>
	public static void Reload()
	{
		Debug.Log("Trl.Reload()");
		initialized = false;
		data = null;
		SetLanguage(GetLanguage());
	}

	public static string GetLanguage()
	{
		if (!initialized)
			Init();
		return current;
	}

	public static void SetLanguage(string lan)
	{
		PlayerPrefs.SetString(GameConfig.languagePlayerProfileKey, lan);
		PlayerPrefs.Save();
		SetLanguage(lan, false, false);
	}

	/// <summary>
	/// Works before Init by loading English first; setIfIsCurrent forces a reload even when lan is
	/// already current, then every TranslatedText object, inactive ones included, is retranslated.
	/// </summary>
	public static void SetDownloadedLanguage(string lan, bool setInPrefs)
	{
		if (!initialized)
			SetLanguage("EN", true, false);
		if (setInPrefs)
		{
			PlayerPrefs.SetString(GameConfig.languagePlayerProfileKey, lan);
			PlayerPrefs.Save();
		}
		SetLanguage(lan, false, true);
		var objs = (TranslatedText[])Resources.FindObjectsOfTypeAll(typeof(TranslatedText));
		int index = 0;
		for (int length = objs.Length; index < length; index++)
			objs[index].Translate();
	}

	private static void SetLanguage(string lan, bool reportDuplicates, bool setIfIsCurrent)
	{
		if (initialized && (lan == current) && !setIfIsCurrent)
			return;
		// changed and initialized are set even when lan has no data; in that case current and the
		// table stay as before.
		changed = true;
		initialized = true;
		string languageData = GameConfig.GetLanguageData(lan);
		if (languageData.Length == 0)
			Debug.Log("Trl.SetLanguage " + lan + " no langauge data -> not changing");
		else
		{
			current = lan;
			// Chinese turns off MUI_data.lineBreak; every other language turns it on.
			if (current == "CH")
				MUI_data.lineBreak = false;
			else
				MUI_data.lineBreak = true;
			SetLanguageFromText(languageData, reportDuplicates);
		}
	}

	public static bool Has(string key)
	{
		if (!initialized)
			Init();
		return data.ContainsKey(key);
	}

	/// <summary>
	/// A missing key returns the key itself, so Get("foo") gives "foo" when no entry exists.
	/// </summary>
	public static string Get(string key)
	{
		if (!initialized)
			Init();
		string result;
		if (data.ContainsKey(key))
		{
			result = data[key] as string;
		}
		else
			result = key;
		return result;
	}
}
